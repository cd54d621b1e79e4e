// Stand-in for 10Tec's iGrid (TenTec.Windows.iGridLib): the grid's rows and columns, the header and the frozen area.
using System;
using System.Collections;
using System.Collections.Generic;

namespace TenTec.Windows.iGridLib
{
    public class iGRowCollection : IEnumerable
    {
        private readonly iGrid m_oGrid;
        private readonly List<iGRow> m_alRows = new List<iGRow>();

        internal iGRowCollection(iGrid Grid)
        {
            m_oGrid = Grid;
        }

        public int Count { get { return m_alRows.Count; } }

        public iGRow this[int Index] { get { return m_alRows[Index]; } }

        /// <summary>The row with that key.</summary>
        public iGRow this[string Key]
        {
            get
            {
                iGRow oRow = m_alRows.Find(r => r.Key == Key);
                if (oRow == null)
                    throw new ArgumentException("No row has the key " + Key);
                return oRow;
            }
        }

        public bool KeyExists(string Key)
        {
            return m_alRows.Exists(r => r.Key == Key);
        }

        internal int IndexOf(iGRow Row)
        {
            return m_alRows.IndexOf(Row);
        }

        /// <summary>A new row at the end, with a cell for each column.</summary>
        public iGRow Add()
        {
            return Insert(m_alRows.Count, null);
        }

        public iGRow Add(iGRowPattern Pattern)
        {
            return Insert(m_alRows.Count, Pattern);
        }

        /// <summary>A new row at Index, made after Pattern (when given).</summary>
        public iGRow Insert(int Index, iGRowPattern Pattern)
        {
            iGRow oRow = new iGRow(m_oGrid);
            foreach (iGCol oCol in m_oGrid.Cols)
            {
                oRow.CellList.Add(new iGCell(oRow, oCol));
            }
            if (Pattern != null)
                oRow.ApplyPattern(Pattern);
            m_alRows.Insert(Index, oRow);
            m_oGrid.SyncRows(Index < m_alRows.Count - 1);
            return oRow;
        }

        public void RemoveAt(int Index)
        {
            RemoveRange(Index, 1);
        }

        public void RemoveRange(int Index, int Count)
        {
            foreach (iGRow oRow in m_alRows.GetRange(Index, Count))
            {
                oRow.Grid = null;
            }
            m_alRows.RemoveRange(Index, Count);
            m_oGrid.SyncRows();
        }

        public void Clear()
        {
            RemoveRange(0, m_alRows.Count);
        }

        public IEnumerator GetEnumerator()
        {
            return m_alRows.ToArray().GetEnumerator();
        }
    }

    public class iGColCollection : IEnumerable
    {
        private readonly iGrid m_oGrid;
        private readonly List<iGCol> m_alCols = new List<iGCol>();

        internal iGColCollection(iGrid Grid)
        {
            m_oGrid = Grid;
        }

        public int Count { get { return m_alCols.Count; } }

        public iGCol this[int Index] { get { return m_alCols[Index]; } }

        public iGCol this[string Key]
        {
            get
            {
                iGCol oCol = m_alCols.Find(c => c.Key == Key);
                if (oCol == null)
                    throw new ArgumentException("No column has the key " + Key);
                return oCol;
            }
        }

        internal int IndexOf(iGCol Col)
        {
            return m_alCols.IndexOf(Col);
        }

        /// <summary>A new column at the end; every row gets a cell for it.</summary>
        public iGCol Add()
        {
            return Add(new iGCol(m_oGrid) { CellStyle = m_oGrid.DefaultCol.CellStyle, ColHdrStyle = m_oGrid.DefaultCol.ColHdrStyle });
        }

        public iGCol Add(string Key)
        {
            return Add(Key, string.Empty);
        }

        /// <summary>A new column with its own cell style (taking the default column's look).</summary>
        public iGCol Add(string Key, object Text)
        {
            iGCellStyle oDefault = m_oGrid.DefaultCol.CellStyle;
            iGCellStyle oStyle = new iGCellStyle();
            if (oDefault != null)
            {
                oStyle.BackColor = oDefault.BackColor;
                oStyle.Font = oDefault.Font;
                oStyle.TextAlign = oDefault.TextAlign;
            }
            iGCol oCol = new iGCol(null) { Key = Key, Text = Text, CellStyle = oStyle, ColHdrStyle = m_oGrid.DefaultCol.ColHdrStyle };
            oCol.Grid = m_oGrid;
            return Add(oCol);
        }

        public void AutoWidth()
        {
            foreach (iGCol oCol in m_alCols)
            {
                oCol.AutoWidth();
            }
        }

        public void AddRange(iGColPattern[] Patterns)
        {
            foreach (iGColPattern oPattern in Patterns)
            {
                iGCol oCol = new iGCol(null) { Key = oPattern.Key, Text = oPattern.Text, Width = oPattern.Width, CellStyle = oPattern.CellStyle, ColHdrStyle = oPattern.ColHdrStyle };
                oCol.Grid = m_oGrid;
                Add(oCol);
            }
        }

        private iGCol Add(iGCol Col)
        {
            m_alCols.Add(Col);
            foreach (iGRow oRow in m_oGrid.Rows)
            {
                oRow.CellList.Add(new iGCell(oRow, Col));
            }
            m_oGrid.SyncCols();
            return Col;
        }

        public void RemoveRange(int Index, int Count)
        {
            foreach (iGCol oCol in m_alCols.GetRange(Index, Count))
            {
                oCol.Grid = null;
            }
            m_alCols.RemoveRange(Index, Count);
            foreach (iGRow oRow in m_oGrid.Rows)
            {
                oRow.CellList.RemoveRange(Index, Count);
            }
            m_oGrid.SyncCols();
        }

        public IEnumerator GetEnumerator()
        {
            return m_alCols.ToArray().GetEnumerator();
        }
    }

    /// <summary>The style a new column takes.</summary>
    public class iGDefaultCol
    {
        public iGCellStyle CellStyle { get; set; }
        public iGColHdrStyle ColHdrStyle { get; set; }
    }

    /// <summary>The column header: its height and its cells (row 0 holds the columns' texts).</summary>
    public class iGHeader
    {
        private readonly iGrid m_oGrid;

        internal iGHeader(iGrid Grid)
        {
            m_oGrid = Grid;
        }

        public int Height
        {
            get { return m_oGrid.View.ColumnHeadersHeight; }
            set { m_oGrid.View.ColumnHeadersHeight = Math.Max(4, value); }
        }

        /// <summary>
        /// RowIndex is ignored in this stub, so every header row gives back the text of column
        /// ColIndex. iGrid itself can have several header rows, each with its own cells.
        /// </summary>
        public iGColHdr this[int RowIndex, int ColIndex] { get { return new iGColHdr(m_oGrid.Cols[ColIndex]); } }

        public iGHeader Cells { get { return this; } }
    }

    /// <summary>A header cell: its value is the column's text.</summary>
    public class iGColHdr
    {
        private readonly iGCol m_oCol;

        internal iGColHdr(iGCol Col)
        {
            m_oCol = Col;
        }

        public object Value
        {
            get { return m_oCol.Text; }
            set { m_oCol.Text = value; }
        }
    }

    /// <summary>The columns at the left and rows at the top that do not scroll.</summary>
    public class iGFrozenArea
    {
        private readonly iGrid m_oGrid;
        private int m_iColCount;
        private int m_iRowCount;

        internal iGFrozenArea(iGrid Grid)
        {
            m_oGrid = Grid;
        }

        public int ColCount
        {
            get { return m_iColCount; }
            set { m_iColCount = value; m_oGrid.SyncCols(); }
        }

        public int RowCount
        {
            get { return m_iRowCount; }
            set { m_iRowCount = value; m_oGrid.SyncRows(); }
        }
    }

    public class iGRowHeader
    {
        private readonly iGrid m_oGrid;

        internal iGRowHeader(iGrid Grid)
        {
            m_oGrid = Grid;
        }

        public bool Visible
        {
            get { return m_oGrid.View.RowHeadersVisible; }
            set { m_oGrid.View.RowHeadersVisible = value; }
        }
    }
}
