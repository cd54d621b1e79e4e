using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>
    /// Handed to BeforeCreateNewQuoteForm: the quote about to be made and the quote it is made
    /// from (null for a fresh quote).
    /// </summary>
    public class BeforeCreateNewQuoteFormParameter
    {
        public BeforeCreateNewQuoteFormParameter(clsApplicationObject AppObject, clsQuotation NewQuote, clsQuotation ParentQuote)
        {
            this.AppObject = AppObject;
            this.NewQuote = NewQuote;
            this.ParentQuote = ParentQuote;
        }

        public clsApplicationObject AppObject { get; private set; }
        public clsQuotation NewQuote { get; private set; }
        public clsQuotation ParentQuote { get; private set; }
    }
}
