namespace ZALDETIA.QuickBooksMerchantServicesIntegration
{
    /// <summary>
    /// Fixed values of the QuickBooks Merchant Services (QBMS) transactions.
    /// </summary>
    public static class Constants
    {
        /// <summary>How QBMS writes a transaction's authorization time.</summary>
        public const string DatePattern = "yyyy-MM-ddTHH:mm:ss";
    }
}
