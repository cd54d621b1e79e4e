using System.Runtime.InteropServices;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// Windows user-interface calls; TerminalServer reads the remote-session metric from here.
    /// </summary>
    public static class UIHelper
    {
        [DllImport("user32.dll")]
        public static extern int GetSystemMetrics(int nIndex);

        /// <summary>Scales the widths of list view columns with the form (the About box's list).</summary>
        public static void ScaleListViewColumns(System.Windows.Forms.ListView.ColumnHeaderCollection Columns, System.Drawing.SizeF Factor)
        {
            foreach (System.Windows.Forms.ColumnHeader oColumn in Columns)
            {
                oColumn.Width = (int)System.Math.Round(oColumn.Width * Factor.Width);
            }
        }

        /// <summary>
        /// Lets a text block's tooltip open only when its text is cut off (the tooltip then shows the whole text).
        /// </summary>
        public static void TextBlock_ToolTipOpening(System.Windows.Controls.TextBlock TextBlock, System.Windows.Controls.ToolTipEventArgs e)
        {
            TextBlock.Measure(new System.Windows.Size(double.PositiveInfinity, double.PositiveInfinity));
            if (TextBlock.DesiredSize.Width <= TextBlock.ActualWidth)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// The themed style of the parent's styles, keyed "Target_Name" (e.g. "Button_Finish"); null when the
        /// parent has no styles or none under that key (the element keeps its default look).
        /// </summary>
        public static System.Windows.Style GetStyle(StyleTarget Target, string Name, System.Windows.ResourceDictionary Styles)
        {
            if (Styles == null)
                return null;
            string sKey = Target + "_" + Name;
            return Styles.Contains(sKey) ? Styles[sKey] as System.Windows.Style : null;
        }
    }
}
