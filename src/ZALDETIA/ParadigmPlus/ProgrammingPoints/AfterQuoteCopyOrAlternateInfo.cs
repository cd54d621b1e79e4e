using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>
    /// Handed to AfterQuoteCopy and AfterCreateAlternate: the quote copied (SelectedQuote) and
    /// the copy (NewQuote).
    /// </summary>
    public class AfterQuoteCopyOrAlternateInfo : BaseProgrammingPointParams
    {
        public AfterQuoteCopyOrAlternateInfo(clsApplicationObject appObject, clsQuotation selectedQuote, clsQuotation newQuote, bool keptOverriddenPrices)
            : base(appObject)
        {
            SelectedQuote = selectedQuote;
            NewQuote = newQuote;
            KeptOverriddenPrices = keptOverriddenPrices;
        }

        public clsQuotation SelectedQuote { get; private set; }
        public clsQuotation NewQuote { get; private set; }
        /// <summary>Whether overridden prices were kept on the copy.</summary>
        public bool KeptOverriddenPrices { get; private set; }
    }
}
