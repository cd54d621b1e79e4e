namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// The purchase order side of a line: the quantity ordered from the vendor.
    /// </summary>
    public class POLineItem
    {
        public float OrderQty { get; set; }

        public System.Guid POLineItemID { get; set; }
    }
}
