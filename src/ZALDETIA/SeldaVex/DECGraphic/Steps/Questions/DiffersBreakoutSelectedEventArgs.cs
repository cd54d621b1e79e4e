// Missing type of part 016 (the WPF configurator controls), written from its callers.
using System;

namespace ZALDETIA.SeldaVex.DECGraphic.Steps.Questions
{
    /// <summary>A unit of a differs question was selected.</summary>
    public class DiffersBreakoutSelectedEventArgs : EventArgs
    {
        public DiffersBreakoutSelectedEventArgs(int BreakoutIndex, bool FromInitialLoad)
        {
            this.BreakoutIndex = BreakoutIndex;
            this.FromInitialLoad = FromInitialLoad;
        }

        public int BreakoutIndex { get; private set; }
        public bool FromInitialLoad { get; private set; }
    }
}
