// Missing type written from its callers (the customer programming points PeldaRo, part 041).

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>What BeforePrintQuoteWarning asks of the caller.</summary>
    public class BeforePrintQuoteWarningResults
    {
        public bool SkipUpdatePK { get; set; }
    }
}
