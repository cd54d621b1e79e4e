// Missing type of part 016 (the WPF configurator controls), written from its callers.
using System;

namespace ZALDETIA.ParadigmPlus.UI
{
    /// <summary>The answer list lost the focus.</summary>
    public delegate void AnswerListLostFocusEventHandler(object sender, EventArgs e);
}
