// Stand-in for 10Tec's iGrid (TenTec.Windows.iGridLib): one column of the grid.
using System;

namespace TenTec.Windows.iGridLib
{
    public class iGCol
    {
        private object m_oText;
        private int m_iWidth = 100;
        private bool m_bVisible = true;
        private int m_iImageIndex = -1;
        private iGCellStyle m_oCellStyle;

        internal iGCol(iGrid Grid)
        {
            this.Grid = Grid;
        }

        internal iGrid Grid { get; set; }

        public int Index { get { return Grid == null ? -1 : Grid.Cols.IndexOf(this); } }
        public string Key { get; set; }
        public object Tag { get; set; }
        public iGColHdrStyle ColHdrStyle { get; set; }
        public iGSortType SortType { get; set; }

        public int MinWidth
        {
            get { return m_iMinWidth; }
            set { m_iMinWidth = value; if (m_iWidth < value) Width = value; else Grid?.ApplyCol(this); }
        }
        private int m_iMinWidth;

        /// <summary>Sizes the column to its header and cells (never below MinWidth).</summary>
        public void AutoWidth()
        {
            Grid?.AutoWidthCol(this);
        }

        /// <summary>The header text.</summary>
        public object Text
        {
            get { return m_oText ?? string.Empty; }
            set { m_oText = value; Grid?.ApplyCol(this); }
        }

        public int Width
        {
            get { return m_iWidth; }
            set { m_iWidth = value; Grid?.ApplyCol(this); }
        }

        public bool Visible
        {
            get { return m_bVisible; }
            set { m_bVisible = value; Grid?.ApplyCol(this); }
        }

        /// <summary>The style of the column's cells; a change of cell type rebuilds the column's view.</summary>
        public iGCellStyle CellStyle
        {
            get { return m_oCellStyle; }
            set
            {
                bool bKindChanged = (m_oCellStyle != null && m_oCellStyle.Type == iGCellType.CheckBox) != (value != null && value.Type == iGCellType.CheckBox);
                m_oCellStyle = value;
                if (Grid != null)
                {
                    if (bKindChanged) Grid.SyncCols(); else Grid.InvalidateView();
                }
            }
        }

        /// <summary>The image of the header style's image list shown in the header; -1 for none.</summary>
        public int ImageIndex
        {
            get { return m_iImageIndex; }
            set { m_iImageIndex = value; Grid?.InvalidateView(); }
        }

        /// <summary>The column's position on screen (0 is leftmost).</summary>
        public int Order
        {
            get { return Grid == null ? 0 : Grid.GetColOrder(this); }
            set
            {
                if (Grid == null || value < 0 || value >= Grid.Cols.Count)
                    throw new ArgumentOutOfRangeException("value");
                Grid.SetColOrder(this, value);
            }
        }
    }
}
