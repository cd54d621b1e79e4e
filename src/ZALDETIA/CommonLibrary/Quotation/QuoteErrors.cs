// Missing type written from its callers (the customer programming points PeldaRo, part 041).
namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>The error found on a quote (clsQuotation.QuoteError).</summary>
    public enum QuoteErrors
    {
        NoError
    }
}
