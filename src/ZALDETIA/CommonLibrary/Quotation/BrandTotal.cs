namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// The totals of a quote's lines of one brand (what tiered promotions are measured on).
    /// </summary>
    public class BrandTotal
    {
        public int BrandID { get; set; }
        public float Quantity { get; set; }
        public double DealerTotal { get; set; }
        public double CustomerTotal { get; set; }
        public double ListTotal { get; set; }
    }
}
