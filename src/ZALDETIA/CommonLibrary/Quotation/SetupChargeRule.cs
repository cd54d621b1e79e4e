namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// A rule that adds a setup charge to a quote: lines whose extra fields hold a field named
    /// after the rule are summed, and the sum picks the price range. A sum below MinimumOrderQty
    /// is an error of the quote.
    /// </summary>
    public class SetupChargeRule
    {
        public string Name { get; set; } = string.Empty;
        public string Description { get; set; } = string.Empty;
        public SetupChargeRuleTypes SetupChargeRuleType { get; set; }
        /// <summary>Whether the charge's dealer price is discounted (else it is the list price).</summary>
        public bool Discount { get; set; }
        public float MinimumOrderQty { get; set; }
        public string MinimumOrderErrorMessage { get; set; }
        public SetupChargeRuleRangeList SetupChargeRuleRangeList { get; set; } = new SetupChargeRuleRangeList();
    }
}
