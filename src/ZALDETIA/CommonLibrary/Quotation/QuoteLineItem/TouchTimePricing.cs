// Missing type written from its callers (the customer programming points PeldaRo, part 041).
namespace ZALDETIA.CommonLibrary.Quotation.QuoteLineItem
{
    /// <summary>
    /// What a touch time costs for a crew size and rate type: Rate per Interval minutes, at least
    /// MinChargeFactor minutes charged, the minutes beyond MinChargeCutoff charged on top.
    /// </summary>
    public class TouchTimePricing
    {
        public float Rate { get; set; }
        public float Interval { get; set; }
        public float MinChargeFactor { get; set; }
        public int MinChargeCutoff { get; set; }
    }
}
