namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// A setup charge of the catalogue of charges (freight, minimum service, ...) that a quote can
    /// take on as a SetupCharge.
    /// </summary>
    public class CustomSetupCharge
    {
        public int CustomSetupChargeID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string ProductCode { get; set; }
        public CustomSetupChargeType CustomSetupChargeType { get; set; }
        public bool Active { get; set; }
        public double ListPrice { get; set; }
        public double DealerPrice { get; set; }
    }
}
