using System;
using System.Collections;
using System.Globalization;
using System.Windows.Forms;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// Sorts list view rows by the text of one column, read as the column's type (numbers and dates
    /// by value, the rest as text); text that does not read as the type sorts as text.
    /// </summary>
    public class ListViewItemComparer : IComparer
    {
        private readonly int m_iColumn;
        private readonly SortOrder m_eSortOrder;
        private readonly Type m_oType;

        public ListViewItemComparer(int Column, SortOrder SortOrder, Type ColumnType)
        {
            m_iColumn = Column;
            m_eSortOrder = SortOrder;
            m_oType = ColumnType;
        }

        public int Compare(object x, object y)
        {
            string sX = CellText((ListViewItem)x);
            string sY = CellText((ListViewItem)y);
            int iResult;
            if (m_oType == typeof(int) && long.TryParse(sX, out long lX) && long.TryParse(sY, out long lY))
                iResult = lX.CompareTo(lY);
            else if (m_oType == typeof(DateTime) && DateTime.TryParse(sX, out DateTime dtX) && DateTime.TryParse(sY, out DateTime dtY))
                iResult = dtX.CompareTo(dtY);
            else if ((m_oType == typeof(double) || m_oType == typeof(decimal)) && decimal.TryParse(sX, NumberStyles.Any, CultureInfo.CurrentCulture, out decimal mX) && decimal.TryParse(sY, NumberStyles.Any, CultureInfo.CurrentCulture, out decimal mY))
                iResult = mX.CompareTo(mY);
            else
                iResult = string.Compare(sX, sY, StringComparison.CurrentCulture);
            return m_eSortOrder == SortOrder.Descending ? -iResult : iResult;
        }

        private string CellText(ListViewItem Item)
        {
            return m_iColumn < Item.SubItems.Count ? Item.SubItems[m_iColumn].Text : string.Empty;
        }
    }
}
