// Missing type of part 016 (the WPF configurator controls), written from its callers.
using System;

namespace ZALDETIA.ParadigmPlus.DECGraphic.Steps.Questions
{
    /// <summary>The units a question asks to highlight in the drawing.</summary>
    public class UpdateDrawingClickedEventArgs : EventArgs
    {
        public System.Collections.Generic.List<Guid> UnitIDsForDrawing { get; set; }
    }
}
