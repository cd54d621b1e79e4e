using System.Collections.Generic;

namespace ZALDETIA.AutoloaderLib
{
    /// <summary>The brands of one PK version.</summary>
    public class BrandVersionList : List<BrandVersion>
    {
        public int PKVersion { get; set; }

        /// <summary>The IDs of the brands of a list; none for no list.</summary>
        public static List<int> GetBrandIDs(BrandVersionList Brands)
        {
            List<int> lstIDs = new List<int>();
            if (Brands != null)
            {
                foreach (BrandVersion oBrand in Brands)
                {
                    lstIDs.Add(oBrand.BrandID);
                }
            }
            return lstIDs;
        }
    }
}
