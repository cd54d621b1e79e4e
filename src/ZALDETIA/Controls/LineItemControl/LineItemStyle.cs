using System.Drawing;

namespace ZALDETIA.Controls.LineItemControl
{
    /// <summary>
    /// The look of a row: the background its drawings are painted on.
    /// </summary>
    public class LineItemStyle
    {
        public LineItemStyle()
        {
            BackColor = Color.White;
        }

        public Color BackColor { get; set; }
    }
}
