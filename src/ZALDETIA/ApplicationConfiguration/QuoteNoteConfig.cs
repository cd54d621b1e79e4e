// Missing type of the program's configuration, written from its callers (038, 041): the settings of one
// quote note tab (tab 1 is the general notes).
namespace ZALDETIA.ApplicationConfiguration
{
    public class QuoteNoteConfig
    {
        /// <summary>The longest general note allowed; 0 is unlimited.</summary>
        public int MaxCharactersForGeneralNotes { get; set; }

        /// <summary>Whether the tab shows on the quote (rather than only on lines).</summary>
        public bool VisibleAtQuoteLevel { get; set; }
    }
}
