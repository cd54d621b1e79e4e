// Missing type of part 016 (the WPF configurator controls), written from its callers.
using System;

namespace ZALDETIA.ParadigmPlus.UI
{
    /// <summary>The quote was cloned for price differences.</summary>
    public delegate void QuoteClonedEventHandler(object sender, QuoteClonedEventArgs e);
}
