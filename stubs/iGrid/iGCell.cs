// Stand-in for 10Tec's iGrid (TenTec.Windows.iGridLib): one cell of a row.
namespace TenTec.Windows.iGridLib
{
    public class iGCell
    {
        private object m_oValue;
        private iGCellStyle m_oStyle;

        internal iGCell(iGRow Row, iGCol Col)
        {
            this.Row = Row;
            this.Col = Col;
            ImageIndex = -1;
        }

        public iGRow Row { get; private set; }
        internal iGCol Col { get; set; }

        public int RowIndex { get { return Row.Index; } }
        public int ColIndex { get { return Col == null ? -1 : Col.Index; } }
        public string ColKey { get { return Col.Key; } }
        public string RowKey { get { return Row.Key; } }

        /// <summary>The cell's own drop-down list (else the row's or column's style's).</summary>
        public iGDropDownList DropDownControl { get; set; }

        internal iGDropDownList EffectiveDropDownControl
        {
            get
            {
                if (DropDownControl != null)
                    return DropDownControl;
                foreach (iGCellStyle oStyle in new[] { m_oStyle, Row.CellStyle, Col.CellStyle })
                {
                    if (oStyle != null && oStyle.DropDownControl != null)
                        return oStyle.DropDownControl;
                }
                return null;
            }
        }

        public object Value
        {
            get { return m_oValue; }
            set
            {
                m_oValue = value;
                Row.Grid?.InvalidateCell(this);
            }
        }

        /// <summary>The value as text; empty when there is none.</summary>
        public string Text
        {
            get { return m_oValue == null ? string.Empty : m_oValue.ToString(); }
        }

        /// <summary>The cell's own style; the row's and the column's apply where it sets nothing.</summary>
        public iGCellStyle Style
        {
            get { return m_oStyle; }
            set
            {
                m_oStyle = value;
                Row.Grid?.ApplyCellKind(this);
            }
        }

        /// <summary>The kind of cell from the cell's, row's or column's style.</summary>
        public iGCellType Type
        {
            get
            {
                foreach (iGCellStyle oStyle in new[] { m_oStyle, Row.CellStyle, Col.CellStyle })
                {
                    if (oStyle != null && oStyle.Type != iGCellType.NotSet)
                        return oStyle.Type;
                }
                return iGCellType.Text;
            }
        }

        public iGBool ReadOnly { get; set; }

        public iGBool Enabled { get; set; }

        /// <summary>The image of the style's image list shown in the cell; -1 for none.</summary>
        public int ImageIndex
        {
            get { return m_iImageIndex; }
            set
            {
                m_iImageIndex = value;
                Row?.Grid?.InvalidateCell(this);
            }
        }
        private int m_iImageIndex;

        /// <summary>Whether the cell takes edits: not when the cell, its row or its column says read-only, or it is disabled.</summary>
        internal bool IsReadOnly
        {
            get
            {
                if (Enabled == iGBool.False)
                    return true;
                foreach (iGBool b in new[] { ReadOnly, m_oStyle == null ? iGBool.NotSet : m_oStyle.ReadOnly,
                    Row.CellStyle == null ? iGBool.NotSet : Row.CellStyle.ReadOnly, Col.CellStyle == null ? iGBool.NotSet : Col.CellStyle.ReadOnly })
                {
                    if (b != iGBool.NotSet)
                        return b == iGBool.True;
                }
                return false;
            }
        }
    }
}
