namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// A discount on the whole quote at dealer or customer level, either a percentage or a fixed
    /// amount. Pricing fills the Calculated values on each run.
    /// </summary>
    public class QuoteDiscount
    {
        public QuoteDiscount()
        {
            Name = string.Empty;
        }

        public int ID { get; set; }
        public string Name { get; set; }
        public QuoteDiscountPriceLevel PriceLevel { get; set; }
        public QuoteDiscountValueType ValueType { get; set; }

        /// <summary>
        /// The percentage (e.g. 2.5 for 2.5%) or the amount, as ValueType says.
        /// </summary>
        public decimal Value { get; set; }

        public bool IncludeCharges { get; set; }
        public bool IncludeSetupCharges { get; set; }

        public decimal CalculatedTotalPrice { get; set; }
        public decimal CalculatedPercentageFromFixedValue { get; set; }
        public decimal CalculatedDiscountTotal { get; set; }
        public decimal CalculatedDiscountTotalWithCharges { get; set; }
    }
}
