namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// A quote header field an outside request (QuoteInputData) changes.
    /// </summary>
    public enum QuoteHeaderFieldTypes
    {
        BillTo
    }
}
