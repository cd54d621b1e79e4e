namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// The price of a setup charge for summed quantities (or values) from Minimum to Maximum.
    /// </summary>
    public class SetupChargeRuleRange
    {
        public int Minimum { get; set; }
        public int Maximum { get; set; }
        public double Price { get; set; }
        public SetupChargePriceTypes SetupChargePriceType { get; set; }
        public SetupChargeDiscount setupChargeDiscount { get; set; } = new SetupChargeDiscount();
    }
}
