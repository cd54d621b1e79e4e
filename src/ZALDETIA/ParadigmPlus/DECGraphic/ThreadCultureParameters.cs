// Missing type of part 016 (the WPF configurator controls), written from its callers.
using System.Globalization;

namespace ZALDETIA.ParadigmPlus.DECGraphic
{
    /// <summary>The UI thread's cultures, handed to a background worker so that its texts and numbers match the screen.</summary>
    public class ThreadCultureParameters
    {
        public CultureInfo ThreadCulture { get; set; }
        public CultureInfo ThreadUICulture { get; set; }
    }
}
