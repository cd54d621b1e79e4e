// Stand-in for 10Tec's iGrid (TenTec.Windows.iGridLib): one row of the grid and its cells.
using System.Collections;
using System.Collections.Generic;

namespace TenTec.Windows.iGridLib
{
    public class iGRow
    {
        private bool m_bVisible = true;
        private int m_iHeight;
        private iGCellStyle m_oCellStyle = new iGCellStyle();

        internal iGRow(iGrid Grid)
        {
            this.Grid = Grid;
            m_iHeight = Grid.DefaultRowHeight;
            Cells = new iGRowCellCollection(this);
        }

        internal iGrid Grid { get; set; }
        internal List<iGCell> CellList = new List<iGCell>();

        public int Index { get { return Grid == null ? -1 : Grid.Rows.IndexOf(this); } }
        public string Key { get; set; }
        public object Tag { get; set; }
        public iGRowCellCollection Cells { get; private set; }
        public int Level { get; set; }
        public iGTreeButtonState TreeButton { get; set; }
        public iGRowType Type { get; set; }
        public bool Selectable { get; set; } = true;

        /// <summary>The text of a group row, shown across its first cell.</summary>
        public iGCell RowTextCell
        {
            get { return m_oRowTextCell ?? (m_oRowTextCell = new iGCell(this, null)); }
        }
        private iGCell m_oRowTextCell;

        /// <summary>Whether the rows below it of a deeper level show.</summary>
        public bool Expanded
        {
            get { return (TreeButton & iGTreeButtonState.Expanded) != 0; }
            set
            {
                TreeButton = value ? TreeButton | iGTreeButtonState.Expanded : TreeButton & ~iGTreeButtonState.Expanded;
                if (Grid == null)
                    return;
                for (int i = Index + 1; i < Grid.Rows.Count && Grid.Rows[i].Level > Level; i++)
                {
                    Grid.Rows[i].Visible = value;
                }
            }
        }

        internal void ApplyPattern(iGRowPattern Pattern)
        {
            Key = Pattern.Key;
            Level = Pattern.Level;
            TreeButton = Pattern.TreeButton;
            Type = Pattern.Type;
            Selectable = Pattern.Selectable;
            if (Pattern.CellStyle != null)
                m_oCellStyle = Pattern.CellStyle;
            if (Pattern.Height >= 0)
                m_iHeight = Pattern.Height;
        }

        public bool Visible
        {
            get { return m_bVisible; }
            set { m_bVisible = value; Grid?.ApplyRow(this); }
        }

        public int Height
        {
            get { return m_iHeight; }
            set { m_iHeight = value; Grid?.ApplyRow(this); }
        }

        /// <summary>The style of the row's cells (each row starts with its own).</summary>
        public iGCellStyle CellStyle
        {
            get { return m_oCellStyle; }
            set { m_oCellStyle = value; Grid?.ApplyRow(this); }
        }
    }

    /// <summary>The cells of a row, by column index or column key.</summary>
    public class iGRowCellCollection : IEnumerable
    {
        private readonly iGRow m_oRow;

        internal iGRowCellCollection(iGRow Row)
        {
            m_oRow = Row;
        }

        public int Count { get { return m_oRow.CellList.Count; } }

        public iGCell this[int ColIndex] { get { return m_oRow.CellList[ColIndex]; } }

        public iGCell this[string ColKey] { get { return m_oRow.CellList[m_oRow.Grid.Cols[ColKey].Index]; } }

        public IEnumerator GetEnumerator()
        {
            return m_oRow.CellList.GetEnumerator();
        }
    }
}
