namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// The operation an outside request (QuoteInputData) asks the quote screen to make on a line.
    /// </summary>
    public enum LineEditRequestType
    {
        Edit,
        Delete,
        Copy,
        New,
        QuantityChange,
        CancelDeletedLine,
        SplitLine,
        ModifyQuoteHeader,
        EditCustomerCustomPricing
    }
}
