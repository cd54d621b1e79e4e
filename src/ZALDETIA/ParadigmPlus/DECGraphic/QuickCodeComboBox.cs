// Missing type of part 016 (the WPF configurator controls), written from its callers: the quick-code box, whose
// drop-down may be wider than the box itself (the quick-code preview is placed to its right).
using System.Windows.Controls;

namespace ZALDETIA.ParadigmPlus.DECGraphic
{
    public class QuickCodeComboBox : ComboBox
    {
        private double m_dDropDownWidth = double.NaN;

        /// <summary>The width of the drop-down list; the box's own width when not set.</summary>
        public double DropDownWidth
        {
            get { return double.IsNaN(m_dDropDownWidth) ? ActualWidth : m_dDropDownWidth; }
            set { m_dDropDownWidth = value; }
        }
    }
}
