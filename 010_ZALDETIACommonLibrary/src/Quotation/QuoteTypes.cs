namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// The kind of quote.
    /// </summary>
    public enum QuoteTypes
    {
    }
}
