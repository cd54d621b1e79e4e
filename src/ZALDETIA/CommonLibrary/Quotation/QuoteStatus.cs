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
        Acknowledged = 5,
        Booked = 6,
        Certified = 7,
        ConfirmationSent = 8,
        ContractAdjustment = 9,
        ContractPending = 10,
        Entered = 11,
        Held = 12,
        InProcess = 13,
        ManufacturerSpecialOrder = 14,
        OrderInvoiced = 15,
        OrderReceived = 16,
        SkeletonQuote = 17,
        Stock = 18,
        WORKFLOW_QUEUE = 19,
        // the states the line-item list (026) checks
        Open = 20,
        Engineering = 21,
        Closed = 22,
        // the state the quote-header add-on (036) checks
        Submitted = 23,
        // the spellings and the hold state the quote screen (009's MasterControlQoute) checks
        IsQuote = Quote,
        Received = OrderReceived,
        Invoiced = OrderInvoiced,
        ParadigmHold = 24,
        // the state the load-test wrapper (031) contracts a quote to
        Contracted = 25,
        Lockout = 26,
        Lost = 27
    }
}
