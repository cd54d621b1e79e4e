// Missing type of the drawing control (part 049), written from its callers in the WPF configurator controls (016):
// how a configurator's drawing control is set up when it is created.
using System.Drawing;

namespace ZALDETIA.Controls.RenderControl
{
    public class RenderControlConstructionParameters
    {
        public bool AllowRotation { get; set; }
        public bool MultiSelect { get; set; }
        public bool DisableHotSelect { get; set; }
        public Color HotColor { get; set; }
        public WindowFillOptions WindowFillOption { get; set; }
        public Color BackgroundColor { get; set; }
        public Color LineColorInsteadOfWhite { get; set; }
    }
}
