using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary.DealerVendor
{
    /// <summary>
    /// The configured dealer vendors.
    /// </summary>
    public class VendorDefinitionList : List<DealerVendorDefinition>
    {
        /// <summary>The vendor with the given ID; null when there is none.</summary>
        public DealerVendorDefinition GetVendor(int VendorID)
        {
            return Find(v => v.VendorID == VendorID);
        }
    }
}
