namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// The kind of quote.
    /// </summary>
    public enum QuoteTypes
    {
        Standard = 0,
        TwoStep = 1,
        // the kind the quote screen (009) names
        Special = 2
    }
}
