// Missing type written from its callers (the customer programming points PeldaRo, part 041).

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>What BeforeCreateAlternate asks of the caller.</summary>
    public class BeforeCreateAlternateResults
    {
        public bool IsSuccess { get; set; } = true;
        public bool HidePriceOverrideForm { get; set; }
    }
}
