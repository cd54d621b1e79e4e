// Stand-in for 10Tec's iGrid (TenTec.Windows.iGridLib.iGrid), the bought-in grid control that no registry
// serves. Own code: the grid keeps its rows, columns and cells itself and shows them through a
// WinForms DataGridView in virtual mode; only the members the attribute display form (034) calls.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TenTec.Windows.iGridLib
{
    public class iGrid : UserControl, ISupportInitialize
    {
        private bool m_bSyncing;

        public iGrid()
        {
            View = new DataGridView
            {
                Dock = DockStyle.Fill,
                VirtualMode = true,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                AllowUserToOrderColumns = true,
                RowHeadersVisible = false,
                ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.EnableResizing
            };
            DefaultRowHeight = View.RowTemplate.Height;
            Controls.Add(View);
            Rows = new iGRowCollection(this);
            Cols = new iGColCollection(this);
            Header = new iGHeader(this);
            FrozenArea = new iGFrozenArea(this);
            DefaultCol = new iGDefaultCol();
            BackColorEvenRows = Color.Empty;
            BackColorOddRows = Color.Empty;

            View.CellValueNeeded += View_CellValueNeeded;
            View.CellValuePushed += View_CellValuePushed;
            View.CellBeginEdit += View_CellBeginEdit;
            View.CurrentCellDirtyStateChanged += View_CurrentCellDirtyStateChanged;
            View.CellFormatting += View_CellFormatting;
            View.CellPainting += View_CellPainting;
            View.CellClick += (s, e) => { if (e.RowIndex >= 0) CellClick?.Invoke(this, new iGCellClickEventArgs(e.RowIndex, e.ColumnIndex)); };
            View.CellDoubleClick += (s, e) => { if (e.RowIndex >= 0) CellDoubleClick?.Invoke(this, new iGCellDoubleClickEventArgs(e.RowIndex, e.ColumnIndex)); };
            View.CellMouseEnter += (s, e) => { if (e.RowIndex >= 0) CellMouseEnter?.Invoke(this, new iGCellMouseEnterLeaveEventArgs(e.RowIndex, e.ColumnIndex)); };
            View.ColumnDisplayIndexChanged += (s, e) => { if (!m_bSyncing) ColOrderChanged?.Invoke(this, new iGColOrderChangedEventArgs(e.Column.Index)); };
        }

        /// <summary>The DataGridView that draws the grid.</summary>
        internal DataGridView View { get; private set; }
        internal int DefaultRowHeight { get; private set; }

        public iGRowCollection Rows { get; private set; }
        public iGColCollection Cols { get; private set; }
        public iGHeader Header { get; private set; }
        public iGFrozenArea FrozenArea { get; private set; }
        public iGDefaultCol DefaultCol { get; private set; }

        /// <summary>Whether no cell takes edits.</summary>
        public bool ReadOnly { get; set; }
        public Color BackColorEvenRows { get; set; }
        public Color BackColorOddRows { get; set; }
        public int RowTextStartColNear { get; set; }
        public iGRowSelectionInCellModeTypes RowSelectionInCellMode { get; set; }

        public iGRowResizeMode RowResizeMode
        {
            get { return View.AllowUserToResizeRows ? iGRowResizeMode.Enabled : iGRowResizeMode.None; }
            set { View.AllowUserToResizeRows = value == iGRowResizeMode.Enabled; }
        }

        public iGSelectionMode SelectionMode
        {
            get { return View.MultiSelect ? iGSelectionMode.MultiRangeExtended : iGSelectionMode.One; }
            set { View.MultiSelect = value != iGSelectionMode.One; }
        }

        /// <summary>The cell at row and column index.</summary>
        public iGCell this[int RowIndex, int ColIndex] { get { return Rows[RowIndex].Cells[ColIndex]; } }

        public iGrid Cells { get { return this; } }

        /// <summary>The row of the current cell; null when there is none.</summary>
        public iGRow CurRow
        {
            get
            {
                int iRow = View.CurrentCellAddress.Y;
                return iRow >= 0 && iRow < Rows.Count ? Rows[iRow] : null;
            }
        }

        /// <summary>Makes the cell the current one.</summary>
        public void SetCurCell(int RowIndex, int ColIndex)
        {
            View.CurrentCell = View.Rows[RowIndex].Cells[ColIndex];
        }

        public ReadOnlyCollection<iGCell> SelectedCells
        {
            get
            {
                List<iGCell> alCells = new List<iGCell>();
                foreach (DataGridViewCell oCell in View.SelectedCells)
                {
                    alCells.Add(this[oCell.RowIndex, oCell.ColumnIndex]);
                }
                return alCells.AsReadOnly();
            }
        }

        public event iGAfterCommitEditEventHandler AfterCommitEdit;
        public event iGCellClickEventHandler CellClick;
        public event iGCellDoubleClickEventHandler CellDoubleClick;
        public event iGCellMouseEnterLeaveEventHandler CellMouseEnter;
        public event iGColOrderChangedEventHandler ColOrderChanged;

        public void BeginInit() { }
        public void EndInit() { }

        #region Model to view
        /// <summary>Rebuilds the view's columns from the grid's columns (a check box column where the style asks).</summary>
        internal void SyncCols()
        {
            m_bSyncing = true;
            try
            {
                View.Rows.Clear();
                View.Columns.Clear();
                foreach (iGCol oCol in Cols)
                {
                    DataGridViewColumn oViewCol = oCol.CellStyle != null && oCol.CellStyle.Type == iGCellType.CheckBox
                        ? (DataGridViewColumn)new DataGridViewCheckBoxColumn() : new DataGridViewTextBoxColumn();
                    oViewCol.SortMode = DataGridViewColumnSortMode.NotSortable;
                    View.Columns.Add(oViewCol);
                    ApplyCol(oCol);
                }
            }
            finally
            {
                m_bSyncing = false;
            }
            SyncRows();
        }

        /// <summary>Gives the view as many rows as the grid (none while there are no columns).</summary>
        internal void SyncRows()
        {
            if (View.Columns.Count == 0)
                return;
            int iShown = View.RowCount;
            View.RowCount = Rows.Count;
            // a row added at the end is the only one to set up; otherwise all are
            for (int i = Rows.Count == iShown + 1 ? iShown : 0; i < Rows.Count; i++)
            {
                ApplyRow(Rows[i]);
            }
            for (int i = 0; i < View.Columns.Count; i++)
            {
                View.Columns[i].Frozen = i < FrozenArea.ColCount;
            }
        }

        internal void ApplyCol(iGCol Col)
        {
            int i = Col.Index;
            if (i < 0 || i >= View.Columns.Count)
                return;
            DataGridViewColumn oViewCol = View.Columns[i];
            oViewCol.HeaderText = Col.Text.ToString();
            oViewCol.Width = Math.Max(oViewCol.MinimumWidth, Col.Width);
            oViewCol.Visible = Col.Visible;
        }

        internal void ApplyRow(iGRow Row)
        {
            int i = Row.Index;
            if (i < 0 || i >= View.Rows.Count)
                return;
            DataGridViewRow oViewRow = View.Rows[i];
            oViewRow.Height = Math.Max(oViewRow.MinimumHeight, Row.Height);
            oViewRow.Frozen = i < FrozenArea.RowCount;
            try
            {
                oViewRow.Visible = Row.Visible;
            }
            catch (InvalidOperationException)
            {
                // the row of the current cell stays shown
            }
            foreach (iGCell oCell in Row.Cells)
            {
                ApplyCellKind(oCell);
            }
            View.InvalidateRow(i);
        }

        /// <summary>Puts a check box (or text) cell in the view where the cell's type asks for it.</summary>
        internal void ApplyCellKind(iGCell Cell)
        {
            int r = Cell.RowIndex, c = Cell.ColIndex;
            if (r < 0 || r >= View.Rows.Count || c < 0 || c >= View.Columns.Count)
                return;
            bool bCheckBox = Cell.Type == iGCellType.CheckBox;
            DataGridViewRow oViewRow = View.Rows[r];
            if (bCheckBox != oViewRow.Cells[c] is DataGridViewCheckBoxCell)
            {
                oViewRow.Cells[c] = bCheckBox ? (DataGridViewCell)new DataGridViewCheckBoxCell() : new DataGridViewTextBoxCell();
            }
        }

        internal void InvalidateCell(iGCell Cell)
        {
            int r = Cell.RowIndex, c = Cell.ColIndex;
            if (r >= 0 && r < View.Rows.Count && c >= 0 && c < View.Columns.Count)
                View.InvalidateCell(c, r);
        }

        internal void InvalidateView()
        {
            View.Invalidate();
        }

        internal int GetColOrder(iGCol Col)
        {
            int i = Col.Index;
            return i >= 0 && i < View.Columns.Count ? View.Columns[i].DisplayIndex : i;
        }

        internal void SetColOrder(iGCol Col, int Order)
        {
            int i = Col.Index;
            if (i < 0 || i >= View.Columns.Count)
                return;
            m_bSyncing = true;
            try
            {
                View.Columns[i].DisplayIndex = Order;
            }
            finally
            {
                m_bSyncing = false;
            }
        }
        #endregion

        #region View to model
        private void View_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            if (e.RowIndex >= Rows.Count || e.ColumnIndex >= Cols.Count)
                return;
            iGCell oCell = this[e.RowIndex, e.ColumnIndex];
            e.Value = oCell.Type == iGCellType.CheckBox ? (object)(oCell.Value is bool && (bool)oCell.Value) : oCell.Value;
        }

        private void View_CellValuePushed(object sender, DataGridViewCellValueEventArgs e)
        {
            iGCell oCell = this[e.RowIndex, e.ColumnIndex];
            oCell.Value = e.Value;
            AfterCommitEdit?.Invoke(this, new iGAfterCommitEditEventArgs(e.RowIndex, e.ColumnIndex));
        }

        private void View_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            e.Cancel = ReadOnly || this[e.RowIndex, e.ColumnIndex].IsReadOnly;
        }

        /// <summary>A check box edit is stored at once, as in the real grid.</summary>
        private void View_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (View.IsCurrentCellDirty && View.CurrentCell is DataGridViewCheckBoxCell)
                View.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        private void View_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.RowIndex < 0 || e.RowIndex >= Rows.Count || e.ColumnIndex >= Cols.Count)
                return;
            iGCell oCell = this[e.RowIndex, e.ColumnIndex];
            Color oBack = Color.Empty;
            Font oFont = null;
            foreach (iGCellStyle oStyle in new[] { oCell.Style, oCell.Row.CellStyle, oCell.Col.CellStyle })
            {
                if (oStyle == null)
                    continue;
                if (oBack.IsEmpty) oBack = oStyle.BackColor;
                if (oFont == null) oFont = oStyle.Font;
            }
            if (oBack.IsEmpty)
                oBack = e.RowIndex % 2 == 0 ? BackColorEvenRows : BackColorOddRows;
            if (!oBack.IsEmpty)
                e.CellStyle.BackColor = oBack;
            if (oFont != null)
                e.CellStyle.Font = oFont;
        }

        /// <summary>Draws the image of a cell or column header after the cell itself.</summary>
        private void View_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.ColumnIndex < 0 || e.ColumnIndex >= Cols.Count || e.RowIndex >= Rows.Count)
                return;
            ImageList oImages;
            int iImage;
            if (e.RowIndex < 0)
            {
                iGCol oCol = Cols[e.ColumnIndex];
                oImages = oCol.ColHdrStyle == null ? null : oCol.ColHdrStyle.ImageList;
                iImage = oCol.ImageIndex;
            }
            else
            {
                iGCell oCell = this[e.RowIndex, e.ColumnIndex];
                oImages = null;
                foreach (iGCellStyle oStyle in new[] { oCell.Style, oCell.Row.CellStyle, oCell.Col.CellStyle })
                {
                    if (oImages == null && oStyle != null) oImages = oStyle.ImageList;
                }
                iImage = oCell.ImageIndex;
            }
            if (oImages == null || iImage < 0 || iImage >= oImages.Images.Count)
                return;
            e.Paint(e.ClipBounds, DataGridViewPaintParts.All);
            Image oImage = oImages.Images[iImage];
            e.Graphics.DrawImage(oImage, e.CellBounds.Right - oImage.Width - 2, e.CellBounds.Top + 1);
            e.Handled = true;
        }
        #endregion
    }
}
