/*
 * Shows a quote's purchase-order lines in a WinForms grid and turns the user's edits into events
 * for the host. Initialize sets the rights and the status choices, then DisplayQuote builds one
 * row per line item and tags each row with its master and line item. The cell, key and mouse
 * handlers read that tag back and raise the matching event; the control itself only reads the
 * quote. The m_bLoading flag is shared by DisplayQuote, ResetLineItem and the handlers, and keeps
 * values the control writes from being reported as user edits.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.ParadigmPlus.ProgrammingPoints;

namespace ZALDETIA.Controls.LineItemControl
{
    /// <summary>
    /// The PO grid of the quote screen: one row per line item with its master's quote quantity,
    /// the PO quantity, the PO status and the reorder flag. Edits are handed to the quote screen
    /// through the events; a refused edit is rolled back with ResetLineItem. A customer may
    /// replace it with a subclass named in the application configuration.
    /// </summary>
    public class LineItemControlPO : UserControl
    {
        /// <summary>
        /// Cell and column lookups throughout the control go by these names, so a renamed column
        /// must keep its constant in step; being public, other code can reach the same cells.
        /// </summary>
        public const string ColNumber = "colNumber";
        public const string ColDescription = "colDescription";
        public const string ColQuoteQty = "colQuoteQty";
        public const string ColPOQty = "colPOQty";
        public const string ColStatus = "colStatus";
        public const string ColReorder = "colReorder";

        /// <summary>
        /// True while the control itself writes cells or rows; CellValueChanged and
        /// SelectionChanged return early then, so a refill raises no update, quantity or selection
        /// event.
        /// </summary>
        private bool m_bLoading;

        public event OnUpdateLineItemMasterHandler OnUpdateLineItemMaster;
        public event OnRefreshLineItemMasters RefreshLineItemMasters;
        public event OnSelectLineItemMasterHandler OnSelectLineItemMaster;
        public event OnDeleteLineItemMasterHandler OnDeleteLineItemMaster;
        public event OnPOQtyChanged POQtyChanged;
        public event OnQuoteSetDirtyHandler QuoteSetDirty;
        public event POLineItemEventHandler POLineItemDragOut;
        public event EventHandler ReorderFlagChecked;

        public LineItemControlPO()
        {
            // Users can neither add nor delete rows, and only one full row can be selected, which
            // SelectedLineItemMaster relies on when it reads SelectedRows[0].
            Grid = new DataGridView { Name = "gridPO", Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect, MultiSelect = false };
            Grid.Columns.Add(new DataGridViewTextBoxColumn { Name = ColNumber, HeaderText = "#", ReadOnly = true, Width = 40 });
            Grid.Columns.Add(new DataGridViewTextBoxColumn { Name = ColDescription, HeaderText = "Description", ReadOnly = true, AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill });
            Grid.Columns.Add(new DataGridViewTextBoxColumn { Name = ColQuoteQty, HeaderText = "Qty", Width = 60 });
            Grid.Columns.Add(new DataGridViewTextBoxColumn { Name = ColPOQty, HeaderText = "PO Qty", Width = 60 });
            Grid.Columns.Add(new DataGridViewComboBoxColumn { Name = ColStatus, HeaderText = "Status", DisplayMember = "Name", ValueMember = "ID", Width = 120 });
            Grid.Columns.Add(new DataGridViewCheckBoxColumn { Name = ColReorder, HeaderText = "Reorder", Width = 60 });
            Grid.CellValueChanged += Grid_CellValueChanged;
            // A check box click only marks the cell dirty; committing at once makes
            // CellValueChanged fire right away instead of when the cell loses focus, so the
            // reorder event follows each click.
            Grid.CurrentCellDirtyStateChanged += (s, e) => { if (Grid.CurrentCell is DataGridViewCheckBoxCell) Grid.CommitEdit(DataGridViewDataErrorContexts.Commit); };
            Grid.SelectionChanged += Grid_SelectionChanged;
            Grid.KeyDown += Grid_KeyDown;
            Grid.MouseMove += Grid_MouseMove;
            // Swallows grid data errors, such as a status value missing from the combo's list,
            // instead of throwing.
            Grid.DataError += (s, e) => e.ThrowException = false;
            Controls.Add(Grid);
        }

        public DataGridView Grid { get; private set; }
        public clsQuotation Quote { get; private set; }
        /// <summary>Limited view: the quote quantity and status are read-only; Admin: everything may be edited.</summary>
        public bool Limited { get; private set; }
        public bool Admin { get; private set; }
        public bool AllowBACPriceOverride { get; private set; }
        public clsApplicationObject AppObject { get; private set; }
        public AProgrammingPoints ProgrammingPoints { get; private set; }
        public object CustomLineItemData { get; private set; }

        public virtual void Initialize(bool Limited, POLineItemStatusCodeList StatusCodes, bool Admin, bool AllowBACPriceOverride, clsApplicationObject AppObject, AProgrammingPoints ProgrammingPoints, object CustomLineItemData)
        {
            // Admin overrides the limited view: Limited true with Admin true gives this.Limited
            // false, so the columns stay editable and Delete works.
            this.Limited = Limited && !Admin;
            this.Admin = Admin;
            this.AllowBACPriceOverride = AllowBACPriceOverride;
            this.AppObject = AppObject;
            this.ProgrammingPoints = ProgrammingPoints;
            this.CustomLineItemData = CustomLineItemData;
            ((DataGridViewComboBoxColumn)Grid.Columns[ColStatus]).DataSource = StatusCodes ?? new POLineItemStatusCodeList();
            Grid.Columns[ColQuoteQty].ReadOnly = this.Limited;
            Grid.Columns[ColStatus].ReadOnly = this.Limited;
        }

        /// <summary>Shows the quote's lines: a row per line item (a master without lines gets one row).</summary>
        public virtual void DisplayQuote(clsQuotation Quote)
        {
            this.Quote = Quote;
            // The flag stays set through Clear and every AddRow, and the finally block resets it,
            // also after the early return for a null quote, which leaves the grid empty.
            m_bLoading = true;
            try
            {
                Grid.Rows.Clear();
                if (Quote == null)
                    return;
                foreach (clsLineItemMaster oLIM in Quote.LineItemMasters)
                {
                    // A master without line items still gets one row with a null line item; a
                    // master with three items gets three rows, each showing the master's number
                    // and quantity.
                    if (oLIM.LineItems.Count == 0)
                        AddRow(oLIM, null);
                    foreach (clsLineItem oLI in oLIM.LineItems)
                        AddRow(oLIM, oLI);
                }
            }
            finally
            {
                m_bLoading = false;
            }
        }

        private void AddRow(clsLineItemMaster LIM, clsLineItem LI)
        {
            int i = Grid.Rows.Add();
            // Every handler casts Tag back to this exact tuple type, so a row added any other way
            // would make those casts fail.
            Grid.Rows[i].Tag = new Tuple<clsLineItemMaster, clsLineItem>(LIM, LI);
            FillRow(Grid.Rows[i]);
        }

        private void FillRow(DataGridViewRow Row)
        {
            var oTag = (Tuple<clsLineItemMaster, clsLineItem>)Row.Tag;
            Row.Cells[ColNumber].Value = oTag.Item1.NumberForDisplay;
            Row.Cells[ColDescription].Value = oTag.Item2 != null ? oTag.Item2.Description : string.Empty;
            Row.Cells[ColQuoteQty].Value = oTag.Item1.Quantity.ToString(CultureInfo.CurrentCulture);
            // Both quantity cells start from the master's quantity, written in the current
            // culture, the same culture the handler's TryParse uses; the description is empty for
            // a row without a line item, and the reorder box starts cleared.
            Row.Cells[ColPOQty].Value = oTag.Item1.Quantity.ToString(CultureInfo.CurrentCulture);
            Row.Cells[ColReorder].Value = false;
        }

        /// <summary>Puts the row of the line item back to the values of the quote (an edit that was refused).</summary>
        public virtual void ResetLineItem(Guid LineItemID)
        {
            // Saves the earlier flag instead of clearing it at the end, so a call made while
            // loading is under way leaves the flag as it was; FillRow's writes below then raise no
            // events.
            bool bOldLoading = m_bLoading;
            m_bLoading = true;
            try
            {
                foreach (DataGridViewRow oRow in Grid.Rows)
                {
                    var oTag = (Tuple<clsLineItemMaster, clsLineItem>)oRow.Tag;
                    // Matches by line item ID, and each matching row is refilled; rows without a
                    // line item count as Guid.Empty, so a call with Guid.Empty refills every such
                    // row.
                    if ((oTag.Item2 != null ? oTag.Item2.LineItemID : Guid.Empty) == LineItemID)
                    {
                        Tuple<clsLineItemMaster, clsLineItem> oCurrent = oTag;
                        // Swaps in the quote's current master with the same ID, so the refilled
                        // row shows the master's present quantity; if the quote has no master with
                        // that ID, the old one stays.
                        if (Quote != null && Quote.GetLineItemMaster(oTag.Item1.LineItemMasterID) != null)
                            oCurrent = new Tuple<clsLineItemMaster, clsLineItem>(Quote.GetLineItemMaster(oTag.Item1.LineItemMasterID), oTag.Item2);
                        oRow.Tag = oCurrent;
                        FillRow(oRow);
                    }
                }
            }
            finally
            {
                m_bLoading = bOldLoading;
            }
        }

        private void Grid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Skips values the control writes itself and header cells, whose row index is -1.
            if (m_bLoading || e.RowIndex < 0)
                return;
            DataGridViewRow oRow = Grid.Rows[e.RowIndex];
            var oTag = (Tuple<clsLineItemMaster, clsLineItem>)oRow.Tag;
            string sColumn = Grid.Columns[e.ColumnIndex].Name;
            Guid gLineItemID = oTag.Item2 != null ? oTag.Item2.LineItemID : Guid.Empty;

            if (sColumn == ColQuoteQty || sColumn == ColPOQty)
            {
                float fQuoteQty, fPOQty;
                // Both cells must parse in the current culture; if either fails, for example "abc"
                // or an empty cell, the row is refilled from the quote and no event goes out.
                if (!float.TryParse(Convert.ToString(oRow.Cells[ColQuoteQty].Value), NumberStyles.Float, CultureInfo.CurrentCulture, out fQuoteQty)
                    || !float.TryParse(Convert.ToString(oRow.Cells[ColPOQty].Value), NumberStyles.Float, CultureInfo.CurrentCulture, out fPOQty))
                {
                    ResetLineItem(gLineItemID);
                    return;
                }
                // Sends both quantities with the master and the line's configurator type, which is
                // None for a row without a line item.
                if (POQtyChanged != null)
                    POQtyChanged(Quote, oTag.Item1, fQuoteQty, fPOQty, oTag.Item2 != null ? oTag.Item2.ConfiguratorType : ConfiguratorTypes.None);
            }
            else if (sColumn == ColStatus)
            {
                // Only the master and line item IDs go out, not the chosen status, which stays in
                // the cell.
                if (OnUpdateLineItemMaster != null)
                    OnUpdateLineItemMaster(oTag.Item1.LineItemMasterID, gLineItemID);
            }
            else if (sColumn == ColReorder)
            {
                // Fires on every change of the box, checked or cleared, then marks the quote dirty
                // with false as the argument.
                if (ReorderFlagChecked != null)
                    ReorderFlagChecked(this, EventArgs.Empty);
                if (QuoteSetDirty != null)
                    QuoteSetDirty(false);
            }
        }

        private void Grid_SelectionChanged(object sender, EventArgs e)
        {
            // Reports Guid.Empty when no row is selected.
            if (m_bLoading || OnSelectLineItemMaster == null)
                return;
            OnSelectLineItemMaster(SelectedLineItemMaster != null ? SelectedLineItemMaster.LineItemMasterID : Guid.Empty);
        }

        private void Grid_KeyDown(object sender, KeyEventArgs e)
        {
            // Delete asks the host to remove the selected master, and is ignored in the limited
            // view or without a selection; F5 asks for a refresh of the masters.
            if (e.KeyCode == Keys.Delete && !Limited && SelectedLineItemMaster != null && OnDeleteLineItemMaster != null)
            {
                OnDeleteLineItemMaster(Quote, SelectedLineItemMaster);
            }
            else if (e.KeyCode == Keys.F5 && RefreshLineItemMasters != null)
            {
                RefreshLineItemMasters();
            }
        }

        private void Grid_MouseMove(object sender, MouseEventArgs e)
        {
            // With the left button held, the grid keeps getting mouse moves outside its area, so
            // the drag-out event is raised on each such move while the pointer stays outside, not
            // once per drag.
            if (e.Button == MouseButtons.Left && !Grid.ClientRectangle.Contains(e.Location) && SelectedLineItemMaster != null && POLineItemDragOut != null)
                POLineItemDragOut(Quote, SelectedLineItemMaster);
        }

        /// <summary>The master of the selected row; null without a selection.</summary>
        public clsLineItemMaster SelectedLineItemMaster
        {
            get
            {
                // MultiSelect is off, so SelectedRows holds at most one row.
                if (Grid.SelectedRows.Count == 0)
                    return null;
                return ((Tuple<clsLineItemMaster, clsLineItem>)Grid.SelectedRows[0].Tag).Item1;
            }
        }
    }
}
