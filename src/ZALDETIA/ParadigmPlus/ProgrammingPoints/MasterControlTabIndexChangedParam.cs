// Missing type written from its callers (the customer programming points PeldaRo, part 041).
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>Handed when the quote window moves from one tab to another.</summary>
    public class MasterControlTabIndexChangedParam : BaseQuoteProgrammingPointParams
    {
        public MasterControlTabIndexChangedParam(clsApplicationObject appObject, clsQuotation quote, QuoteTabs startingTab, QuoteTabs destinationTab)
            : base(appObject, quote)
        {
            StartingTab = startingTab;
            DestinationTab = destinationTab;
        }

        public QuoteTabs StartingTab { get; private set; }
        public QuoteTabs DestinationTab { get; private set; }
    }
}
