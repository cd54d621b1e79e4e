namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// Where a quote stands in order verification.
    /// </summary>
    public enum QuoteVerificationStatuses
    {
        NONE = 0,
        PENDING
    }
}
