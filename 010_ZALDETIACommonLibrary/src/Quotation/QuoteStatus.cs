namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// A quote's state, stored by number in Quotes.Status. Ordered is the spelling some callers use
    /// for Order.
    /// </summary>
    public enum QuoteStatus
    {
        Quote = 0,
        Order = 1,
        RevisionQuote = 2,
        RevisionOrder = 3,
        Processed = 4,
        Ordered = Order,
    }
}
