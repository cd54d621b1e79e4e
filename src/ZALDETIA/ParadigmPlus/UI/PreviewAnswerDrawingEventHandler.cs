// Missing type of part 016 (the WPF configurator controls), written from its callers.
using System;

namespace ZALDETIA.ParadigmPlus.UI
{
    /// <summary>The drawing previews an answer.</summary>
    public delegate void PreviewAnswerDrawingEventHandler(object sender, PreviewAnswerDrawingEventArgs e);
}
