namespace ZALDETIA.ParadigmPlus.ClientApplication.Helpers
{
    /// <summary>
    /// How an open quote came to be open.
    /// </summary>
    public enum CurrentQuoteSource
    {
        None,
        NewQuote,
        FindQuote
    }
}
