namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// The kind of quote a tablet made.
    /// </summary>
    public enum TabletQuoteType
    {
        None = 0,
        TabletSmartQuote = 1
    }
}
