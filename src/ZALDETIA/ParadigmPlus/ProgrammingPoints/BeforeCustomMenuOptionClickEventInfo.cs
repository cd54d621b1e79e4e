// Missing type written from its callers (the customer programming points PeldaRo, part 041).
using System.Collections.Generic;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>Handed before a custom menu option runs: the quotes open and the quote operations of the program.</summary>
    public class BeforeCustomMenuOptionClickEventInfo : BaseProgrammingPointParams
    {
        public BeforeCustomMenuOptionClickEventInfo(clsApplicationObject appObject, List<clsQuotation> currentQuotes, SimpleQuoteOperations simpleQuoteOperations)
            : base(appObject)
        {
            CurrentQuotes = currentQuotes;
            SimpleQuoteOperations = simpleQuoteOperations;
        }

        public List<clsQuotation> CurrentQuotes { get; private set; }
        public SimpleQuoteOperations SimpleQuoteOperations { get; private set; }
    }
}
