using System.Windows.Controls;
using ZALDETIA.ParadigmPlus.ProgrammingPoints;

namespace ZALDETIA.Controls.LineItemControl
{
    /// <summary>
    /// One column of the line-item header: whether it is shown, its grid column and splitter
    /// column, and where they stand in the header grid and in the price grid.
    /// </summary>
    public class WPFLineItemDisplayColumn
    {
        public WPFLineItemDisplayColumn(LineItemDisplayColumns column)
        {
            LineItemDisplayColumn = column;
            DisplayIndex = -1;
            DisplayIndexForPriceGrid = -1;
            SplitterDisplayIndex = -1;
            SplitterDisplayIndexForPriceGrid = -1;
        }

        public LineItemDisplayColumns LineItemDisplayColumn { get; private set; }
        public bool Visible { get; set; }
        public ColumnDefinition Column { get; set; }
        public ColumnDefinition SplitterColumn { get; set; }
        public int DisplayIndex { get; set; }
        public int DisplayIndexForPriceGrid { get; set; }
        public int SplitterDisplayIndex { get; set; }
        public int SplitterDisplayIndexForPriceGrid { get; set; }
    }
}
