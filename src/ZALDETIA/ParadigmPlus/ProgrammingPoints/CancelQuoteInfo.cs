namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>
    /// The quote being canceled or uncanceled and the function that changes its lines;
    /// RefreshQuote tells the caller to show the quote again.
    /// </summary>
    public class CancelQuoteInfo
    {
        public CancelQuoteInfo(ZALDETIA.CommonLibrary.Quotation.clsQuotation quote, ProcessCancelLinesFunction processLinesFunction)
        {
            Quote = quote;
            ProcessLinesFunction = processLinesFunction;
        }

        public ZALDETIA.CommonLibrary.Quotation.clsQuotation Quote { get; private set; }
        public ProcessCancelLinesFunction ProcessLinesFunction { get; private set; }
        public bool RefreshQuote { get; set; }
    }
}
