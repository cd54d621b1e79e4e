// Missing type written from its callers (the customer programming points PeldaRo, part 041).

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>What MasterControlTabIndexChanged asks of the caller.</summary>
    public class MasterControlTabIndexChangedResults
    {
        public bool RefreshLines { get; set; }
    }
}
