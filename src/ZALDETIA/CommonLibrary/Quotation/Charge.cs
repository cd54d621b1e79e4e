namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// An installation charge on a line item. The extended prices are for the whole line;
    /// pricing stores each quote discount share on the QuoteDiscount fields.
    /// </summary>
    public class Charge
    {
        public Charge()
        {
            ChargeName = string.Empty;
            Invoiceable = true;
        }

        public string ChargeName { get; set; }
        public double CustomerExtendedPrice { get; set; }
        public double DealerExtendedPrice { get; set; }
        public decimal CustomerExtendedPriceQuoteDiscount { get; set; }
        public decimal DealerExtendedPriceQuoteDiscount { get; set; }
        public bool Taxable { get; set; }
        public bool Deleted { get; set; }
        public bool Invoiceable { get; set; }
    }
}
