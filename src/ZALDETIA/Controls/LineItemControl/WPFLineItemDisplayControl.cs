using System.Windows.Controls;

namespace ZALDETIA.Controls.LineItemControl
{
    /// <summary>
    /// The control that draws one row's data (LineItemDisplayData.Parent). Dispose lets go of the
    /// row's data and cell controls.
    /// </summary>
    public class WPFLineItemDisplayControl : UserControl
    {
        public WPFLineItemDisplayControl(LineItemDisplayData data)
        {
            Data = data;
            DataContext = data;
            if (data != null)
                data.Parent = this;
        }

        public LineItemDisplayData Data { get; private set; }

        public void Dispose()
        {
            Content = null;
            DataContext = null;
            Data = null;
        }
    }
}
