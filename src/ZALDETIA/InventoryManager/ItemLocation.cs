/*
 * Holds one branch's stock figures and reorder settings for an item; the constructor makes the
 * four text fields empty strings, and every quantity starts at zero.
 */
namespace ZALDETIA.InventoryManager
{
    /// <summary>
    /// An item's stock and reorder settings at one branch (BranchID).
    /// </summary>
    public class ItemLocation
    {
        public ItemLocation()
        {
            Branch = "";
            ParentBranch = "";
            BinLocation = "";
            GLAccountNumber = "";
        }

        /// <summary>
        /// Branch and ParentBranch are text kept beside BranchID, with no check here that they
        /// agree.
        /// </summary>
        public int BranchID { get; set; }
        public string Branch { get; set; }
        /// <summary>
        /// AvailableQuantity is stored as given, not derived from the on-hand, committed or
        /// on-order figures beside it.
        /// </summary>
        public double AvailableQuantity { get; set; }
        public double QuantityOnHand { get; set; }
        public double CommittedQuantity { get; set; }
        public double WIPQuantity { get; set; }
        public double QuantityOnOrdered { get; set; }
        public double ScrapQuantity { get; set; }
        public string ParentBranch { get; set; }
        public string BinLocation { get; set; }
        public string GLAccountNumber { get; set; }
        public double FixedReorderQuantity { get; set; }
        public double UsagePerWeek { get; set; }
        public double ReorderPoint { get; set; }
        public double MinimumReorderQuantity { get; set; }
        public bool DefaultLocation { get; set; }
    }
}
