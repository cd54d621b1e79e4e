// Missing type of part 016 (the WPF configurator controls), written from its callers.
using System;

namespace ZALDETIA.SeldaVex.DECGraphic.Steps.Questions
{
    /// <summary>A unit of a differs question was selected.</summary>
    public delegate void DiffersBreakoutSelectedEventHandler(object sender, DiffersBreakoutSelectedEventArgs e);
}
