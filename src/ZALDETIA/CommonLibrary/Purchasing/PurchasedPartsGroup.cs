using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary.Purchasing
{
    /// <summary>
    /// The purchased parts that go on one purchase order line: all of one part (Code).
    /// </summary>
    public class PurchasedPartsGroup
    {
        public PurchasedPartsGroup()
        {
            Code = "";
            PurchasedParts = new List<PurchasedPart>();
        }

        public string Code { get; set; }
        public List<PurchasedPart> PurchasedParts { get; set; }

        /// <summary>True while the group is not yet on a purchase order.</summary>
        public bool IsNew { get; set; }

        /// <summary>The line's position on the purchase order, from 1.</summary>
        public int PartOrder { get; set; }
    }
}
