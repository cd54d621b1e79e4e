namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// The kind of quote.
    /// </summary>
    public enum QuoteTypes
    {
        Standard = 0,
        TwoStep = 1
    }
}
