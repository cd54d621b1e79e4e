namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// An insurance charge on a quote: a fixed customer price, or a percentage of the insured
    /// amount that UpdateInsuranceCharges turns into the customer price.
    /// </summary>
    public class InsuranceCharge
    {
        public InsuranceCharge()
        {
            PricingOptions = new PricingOptions();
        }

        public bool PercentageBased { get; set; }
        public double Percentage { get; set; }
        public double CustomerPrice { get; set; }
        public PricingOptions PricingOptions { get; set; }
    }
}
