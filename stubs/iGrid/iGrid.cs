// Stand-in for 10Tec's iGrid (TenTec.Windows.iGridLib.iGrid), the bought-in grid control that no registry
// serves. Own code: the grid keeps its rows, columns and cells itself and shows them through a
// WinForms DataGridView in virtual mode; only the members the attribute display form (034) and the SKU entry
// form (041) call. Group rows show their row text in the first cell; a cell's drop-down list is offered as the
// suggestions of its text box.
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
        private int m_iUpdateCount;
        private iGCell m_oRequestCurCell;
        private bool m_bInCurCellRequest;
        private Point m_oHotCell = new Point(-1, -1);
        private const int LevelIndent = 12;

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
            View.CellPainting += View_CellPaintingCustom;
            View.CellMouseEnter += (s, e) => m_oHotCell = new Point(e.ColumnIndex, e.RowIndex);
            View.CellMouseLeave += (s, e) =>
            {
                m_oHotCell = new Point(-1, -1);
                if (e.RowIndex >= 0 && e.ColumnIndex >= 0)
                    CellMouseLeave?.Invoke(this, new iGCellMouseEnterLeaveEventArgs(e.RowIndex, e.ColumnIndex, View.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, false)));
            };
            View.RowHeaderMouseClick += (s, e) => RowHdrClick?.Invoke(this, new iGRowHdrClickEventArgs(e.RowIndex));
            View.CellEnter += View_CellEnter;
            View.EditingControlShowing += View_EditingControlShowing;
            View.KeyDown += (s, e) => OnKeyDown(e);
            DefaultRow = new iGRowPattern { Height = DefaultRowHeight };
            RowHeader = new iGRowHeader(this);
        }

        public iGRowPattern DefaultRow { get; private set; }
        public iGRowHeader RowHeader { get; private set; }

        /// <summary>The current cell (while CurCellChangeRequest runs, the one being left); null when there is none.</summary>
        public iGCell CurCell
        {
            get
            {
                if (m_bInCurCellRequest)
                    return m_oRequestCurCell;
                Point p = View.CurrentCellAddress;
                return p.Y >= 0 && p.Y < Rows.Count && p.X >= 0 && p.X < Cols.Count ? this[p.Y, p.X] : null;
            }
            set
            {
                if (value == null)
                    View.CurrentCell = null;
                else
                    SetCurCell(value.RowIndex, value.ColIndex);
            }
        }

        /// <summary>The text box of the cell being edited (an empty one when no cell is).</summary>
        public TextBox TextBox
        {
            get { return View.EditingControl as TextBox ?? m_oNoTextBox; }
        }
        private readonly TextBox m_oNoTextBox = new TextBox();

        public ReadOnlyCollection<iGRow> SelectedRows
        {
            get
            {
                List<iGRow> alRows = new List<iGRow>();
                foreach (DataGridViewRow oRow in View.SelectedRows)
                {
                    if (oRow.Index < Rows.Count)
                        alRows.Add(Rows[oRow.Index]);
                }
                return alRows.AsReadOnly();
            }
        }

        public event iGBeforeCommitEditEventHandler BeforeCommitEdit;
        public event iGRequestEditEventHandler RequestEdit;
        public event iGCurCellChangeRequestEventHandler CurCellChangeRequest;
        public event EventHandler CurCellChanged;
        public event iGRequestAutoCompleteControlEventHandler RequestAutoCompleteControl;
        public event iGTextBoxKeyPressEventHandler TextBoxKeyPress;
        public event iGTextBoxFilterCharEventHandler TextBoxFilterChar;
        public event iGRowHdrClickEventHandler RowHdrClick;
        public event iGCellMouseEnterLeaveEventHandler CellMouseLeave;
        public event iGCustomDrawCellEventHandler CustomDrawCellForeground;
        public event iGCustomDrawRowHdrForegroundEventHandler CustomDrawRowHdrForeground;
        public event iGCustomDrawLevelIndentPartEventHandler CustomDrawLevelIndentPart;

        /// <summary>Stores the value being typed into the current cell.</summary>
        public void CommitEditCurCell()
        {
            View.EndEdit();
        }

        /// <summary>MoveRight moves to the next shown column; CancelEditOrSelection drops the edit and the selection.</summary>
        public void PerformAction(iGActions Action)
        {
            if ((Action & iGActions.CancelEditOrSelection) != 0)
            {
                View.CancelEdit();
                View.ClearSelection();
            }
            if ((Action & iGActions.MoveRight) != 0 && CurCell != null)
            {
                int iRow = CurCell.RowIndex;
                for (int c = CurCell.ColIndex + 1; c < Cols.Count; c++)
                {
                    if (Cols[c].Visible)
                    {
                        SetCurCell(iRow, c);
                        break;
                    }
                }
            }
        }

        /// <summary>Rows added between BeginUpdate and EndUpdate are shown at EndUpdate.</summary>
        public void BeginUpdate()
        {
            m_iUpdateCount++;
        }

        public void EndUpdate()
        {
            if (m_iUpdateCount > 0 && --m_iUpdateCount == 0)
                SyncRows(true);
        }

        /// <summary>Draws a row header glyph (the error sign) into the given area.</summary>
        public void DrawRowHdrGlyph(Graphics Graphics, iGRowHdrGlyph Glyph, int X, int Y, int Width, int Height)
        {
            int iSize = Math.Min(Math.Min(Width, Height), 16);
            Rectangle oArea = new Rectangle(X + (Width - iSize) / 2, Y + (Height - iSize) / 2, iSize, iSize);
            if (Glyph == iGRowHdrGlyph.Error || Glyph == iGRowHdrGlyph.ErrorCurCell)
                Graphics.DrawIcon(SystemIcons.Error, oArea);
            if (Glyph == iGRowHdrGlyph.CurCell || Glyph == iGRowHdrGlyph.ErrorCurCell)
                Graphics.DrawRectangle(Pens.Black, X, Y, Width - 1, Height - 1);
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
        /// <summary>
        /// The stub keeps this value but never reads it: group-row text always shows in column 0
        /// (see View_CellValueNeeded), whereas in iGrid this property sets the column at which row
        /// text starts.
        /// </summary>
        public int RowTextStartColNear { get; set; }
        public iGRowSelectionInCellModeTypes RowSelectionInCellMode { get; set; }

        public iGRowResizeMode RowResizeMode
        {
            get { return View.AllowUserToResizeRows ? iGRowResizeMode.Enabled : iGRowResizeMode.None; }
            set { View.AllowUserToResizeRows = value == iGRowResizeMode.Enabled; }
        }

        public iGSelectionMode SelectionMode
        {
            // The view keeps only an on/off MultiSelect flag, so after MultiSimple or
            // MultiExtended is set this reads back as MultiRangeExtended, whereas iGrid returns
            // the mode that was set.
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
                iGCell oCell = CurCell;
                if (oCell != null)
                    return oCell.Row;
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
        internal void SyncRows(bool All = false)
        {
            if (View.Columns.Count == 0 || m_iUpdateCount > 0)
                return;
            int iShown = View.RowCount;
            View.RowCount = Rows.Count;
            // a row added at the end is the only one to set up; otherwise all are
            for (int i = !All && Rows.Count == iShown + 1 ? iShown : 0; i < Rows.Count; i++)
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
            oViewCol.MinimumWidth = Math.Max(2, Col.MinWidth);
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

        internal void AutoWidthCol(iGCol Col)
        {
            int i = Col.Index;
            if (i < 0 || i >= View.Columns.Count)
                return;
            View.AutoResizeColumn(i, DataGridViewAutoSizeColumnMode.AllCells);
            Col.Width = Math.Max(View.Columns[i].Width, Col.MinWidth);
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
            if (e.ColumnIndex == 0 && oCell.Row.Type == iGRowType.ManualGroupRow)
            {
                e.Value = oCell.Row.RowTextCell.Value;
                return;
            }
            e.Value = oCell.Type == iGCellType.CheckBox ? (object)(oCell.Value is bool && (bool)oCell.Value) : oCell.Value;
        }

        private void View_CellValuePushed(object sender, DataGridViewCellValueEventArgs e)
        {
            iGCell oCell = this[e.RowIndex, e.ColumnIndex];
            iGBeforeCommitEditEventArgs oBefore = new iGBeforeCommitEditEventArgs(e.RowIndex, e.ColumnIndex, e.Value);
            BeforeCommitEdit?.Invoke(this, oBefore);
            if (oBefore.Result == iGEditResult.Cancel)
                return;
            oCell.Value = ToValueType(oBefore.NewValue, oCell);
            AfterCommitEdit?.Invoke(this, new iGAfterCommitEditEventArgs(e.RowIndex, e.ColumnIndex));
        }

        private void View_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            e.Cancel = ReadOnly || this[e.RowIndex, e.ColumnIndex].IsReadOnly;
            if (!e.Cancel && RequestEdit != null)
            {
                iGRequestEditEventArgs oArgs = new iGRequestEditEventArgs(e.RowIndex, e.ColumnIndex);
                RequestEdit(this, oArgs);
                e.Cancel = !oArgs.DoDefault;
            }
        }

        /// <summary>A typed text in the column's value type (the text as it is when it does not convert).</summary>
        private static object ToValueType(object Value, iGCell Cell)
        {
            Type oType = Cell.Col.CellStyle == null ? null : Cell.Col.CellStyle.ValueType;
            if (oType == null || Value == null || oType.IsInstanceOfType(Value))
                return Value;
            try
            {
                return Convert.ChangeType(Value, oType, System.Globalization.CultureInfo.CurrentCulture);
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException)
            {
                return Value;
            }
        }

        /// <summary>Asks the form before the current cell moves (CurCell is still the one left), then tells it the cell moved.</summary>
        private void View_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.RowIndex >= Rows.Count || e.ColumnIndex >= Cols.Count)
                return;
            if (CurCellChangeRequest != null)
            {
                m_bInCurCellRequest = true;
                try
                {
                    CurCellChangeRequest(this, new iGCurCellChangeRequestEventArgs(e.RowIndex, e.ColumnIndex));
                }
                finally
                {
                    m_bInCurCellRequest = false;
                }
            }
            m_oRequestCurCell = this[e.RowIndex, e.ColumnIndex];
            CurCellChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Hands the typed keys of the cell's text box to the form and offers its drop-down list's items.</summary>
        private void View_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            TextBox oTextBox = e.Control as TextBox;
            Point p = View.CurrentCellAddress;
            if (oTextBox == null || p.Y < 0 || p.Y >= Rows.Count || p.X >= Cols.Count)
                return;
            oTextBox.KeyPress -= TextBox_KeyPress;
            oTextBox.KeyPress += TextBox_KeyPress;
            iGCell oCell = this[p.Y, p.X];
            iGRequestAutoCompleteControlEventArgs oArgs = new iGRequestAutoCompleteControlEventArgs(p.Y, p.X) { Control = oCell.EffectiveDropDownControl };
            RequestAutoCompleteControl?.Invoke(this, oArgs);
            oTextBox.AutoCompleteMode = AutoCompleteMode.None;
            if (oArgs.Control != null)
            {
                AutoCompleteStringCollection oItems = new AutoCompleteStringCollection();
                foreach (object oItem in oArgs.Control.Items)
                {
                    if (oItem != null && oItem.ToString().Trim().Length > 0)
                        oItems.Add(oItem.ToString());
                }
                oTextBox.AutoCompleteCustomSource = oItems;
                oTextBox.AutoCompleteSource = AutoCompleteSource.CustomSource;
                oTextBox.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            }
        }

        private void TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            iGCell oCell = CurCell;
            if (oCell == null)
                return;
            iGTextBoxKeyPressEventArgs oArgs = new iGTextBoxKeyPressEventArgs(oCell.RowIndex, oCell.ColIndex, e.KeyChar);
            TextBoxKeyPress?.Invoke(this, oArgs);
            e.Handled = oArgs.Handled;
            if (!e.Handled && !char.IsControl(e.KeyChar) && TextBoxFilterChar != null)
            {
                iGTextBoxFilterCharEventArgs oFilter = new iGTextBoxFilterCharEventArgs(oCell.RowIndex, oCell.ColIndex, e.KeyChar);
                TextBoxFilterChar(this, oFilter);
                if (oFilter.Char == '\0')
                    e.Handled = true;
                else
                    e.KeyChar = oFilter.Char;
            }
        }

        /// <summary>Lets the form draw the row headers, the level indents of child rows and the cells it asked to draw.</summary>
        private void View_CellPaintingCustom(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.Handled || e.RowIndex < 0 || e.RowIndex >= Rows.Count || e.ColumnIndex >= Cols.Count)
                return;
            iGRow oRow = Rows[e.RowIndex];
            if (e.ColumnIndex < 0)
            {
                if (CustomDrawRowHdrForeground == null)
                    return;
                e.Paint(e.ClipBounds, DataGridViewPaintParts.All & ~DataGridViewPaintParts.ContentForeground);
                iGCustomDrawRowHdrForegroundEventArgs oArgs = new iGCustomDrawRowHdrForegroundEventArgs(e.Graphics, e.RowIndex, e.CellBounds);
                CustomDrawRowHdrForeground(this, oArgs);
                if (oArgs.DoDefault)
                    e.Paint(e.ClipBounds, DataGridViewPaintParts.ContentForeground);
                e.Handled = true;
                return;
            }
            iGCell oCell = this[e.RowIndex, e.ColumnIndex];
            iGCellStyle oColStyle = oCell.Col.CellStyle;
            if (oColStyle != null && (oColStyle.CustomDrawFlags & iGCustomDrawFlags.Foreground) != 0 && CustomDrawCellForeground != null)
            {
                e.Paint(e.ClipBounds, DataGridViewPaintParts.All & ~DataGridViewPaintParts.ContentForeground);
                iGControlState eState = m_oHotCell == new Point(e.ColumnIndex, e.RowIndex)
                    ? (Control.MouseButtons == MouseButtons.Left ? iGControlState.Pressed : iGControlState.Hot) : iGControlState.Normal;
                CustomDrawCellForeground(this, new iGCustomDrawCellEventArgs(e.Graphics, e.RowIndex, e.ColumnIndex, e.CellBounds, eState));
                e.Handled = true;
            }
            else if (e.ColumnIndex == 0 && oRow.Level > 0 && CustomDrawLevelIndentPart != null)
            {
                e.Paint(e.ClipBounds, DataGridViewPaintParts.All);
                for (int i = 0; i < oRow.Level; i++)
                {
                    Rectangle oPart = new Rectangle(e.CellBounds.X + i * LevelIndent, e.CellBounds.Y, LevelIndent, e.CellBounds.Height);
                    CustomDrawLevelIndentPart(this, new iGCustomDrawLevelIndentPartEventArgs(e.Graphics, e.RowIndex, i, oPart));
                }
                e.Handled = true;
            }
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
