using System.Windows.Forms.Integration;

namespace ZALDETIA.Controls.LineItemControl
{
    /// <summary>
    /// Puts the WPF line-item list on a Windows Forms screen (the quote screen, 009).
    /// </summary>
    public class WPFLineItemControlHost : ElementHost
    {
        public WPFLineItemControlHost()
        {
            LineItemContainer = new WPFLineItemContainer();
            Child = LineItemContainer;
        }

        public WPFLineItemContainer LineItemContainer { get; private set; }
    }
}
