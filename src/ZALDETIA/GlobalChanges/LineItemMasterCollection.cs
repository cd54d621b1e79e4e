using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.GlobalChanges
{
    /// <summary>
    /// A line item master waiting for a global change.
    /// </summary>
    public class LineItemMasterCollection
    {
        public clsLineItemMaster lim;
    }
}
