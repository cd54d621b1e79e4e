using System.Collections.Generic;
using ZALDETIA.ParadigmPlus.ProgrammingPoints;

namespace ZALDETIA.User
{
    /// <summary>
    /// The widths the user gave the columns of the line-item list in one of its views.
    /// </summary>
    public class LineItemControlColumnList : Dictionary<LineItemDisplayColumns, LineItemControlColumn>
    {
        /// <summary>Keeps the width of a column, adding the column when it has none yet.</summary>
        public void SetWidthForColumn(LineItemDisplayColumns Column, double Width)
        {
            LineItemControlColumn oColumn;
            if (!TryGetValue(Column, out oColumn))
            {
                oColumn = new LineItemControlColumn();
                Add(Column, oColumn);
            }
            oColumn.Width = Width;
        }
    }
}
