// Missing type of part 016 (the WPF configurator controls), written from its callers.
using System;

namespace ZALDETIA.ParadigmPlus.UI
{
    /// <summary>An answer was picked.</summary>
    public delegate bool SelectAnswerEventHandler(object sender, SelectAnswerEventArgs e);
}
