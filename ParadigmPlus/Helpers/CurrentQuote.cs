using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.ProgrammingPoints;

namespace ZALDETIA.ParadigmPlus.ClientApplication.Helpers
{
    /// <summary>
    /// A quote open in the main window: where it came from and its lock when opened.
    /// </summary>
    public struct CurrentQuote
    {
        public clsQuotation oCurrentOpenQuote;
        public CurrentQuoteSource eCurrentQuoteSource;
        public OpenedLockStatus eOpenedLockStatus;
    }
}
