// Missing type of part 016 (the WPF configurator controls), written from its callers: a unit (window or mull) the
// user can pick in the drawing of the step-by-step configurator.
using System;

namespace ZALDETIA.ParadigmPlus.DECGraphic.Steps
{
    public class SelectableUnitInformation
    {
        public Guid ID { get; set; }
        public string DisplayName { get; set; }
        public string ToolTip { get; set; }
    }
}
