// Missing type written from its callers (the customer programming points PeldaRo, part 041).
namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>The runtime settings of one notes tab (one per tab, in tab order).</summary>
    public class NoteRuntimeInformation
    {
        public bool IsVisible { get; set; }
    }
}
