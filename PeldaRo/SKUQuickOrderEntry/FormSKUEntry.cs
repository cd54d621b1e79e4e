using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CallOldParadigm;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.ParadigmPlus.ProgrammingPoints;
using ZALDETIA.ParadigmPlus.BusinessLogic;
using AlviLin;
using TelreRex;
using TenTec.Windows.iGridLib;

namespace PeldaRo.SKUQuickOrderEntry
{
    /* Name: FormSKUEntry
     * Project:  PeldaRo.SKUQuickOrderEntry
     * Date Created: 03/21/2018
     * Purpose: To perform various actions on the Shopping Cart page Add SKUs button click
     * like add, edit, search, remove SKU line items etc.
     *  */
    public partial class FormSKUEntry : Form
    {
        #region Constants
        private const string ColKeySKUNumber = "SKUNumber";
        private const string ColKeyQuantity = "Quantity";
        private const string ColKeyOrderIncrement = "OrderIncrement";
        private const string ColKeyUOM = "UOM";
        private const string ColKeyDescription = "Description";
        private const string ColKeyDealerPrice= "DealerPrice";
        private const string RowKeyLineItem = "LineItemRow";
        private const string RowKeyUOMGroup = "UOMGroupRow";
        private const string RowKeyUOMInfoTitle = "UOMInfoRowTitle";
        private const string RowKeyUOMInfo = "UOMInfoRow";
        private const string RowKeyIncrementGroup = "IncrementGroupRow";
        private const string RowKeyIncrementInfoTitle = "IncrementInfoRowTitle";
        private const string RowKeyIncrementInfo = "IncrementInfoRow";
        private const string RowKeyPreferenceGroup = "PreferenceGroupRow";
        private const string RowKeyPreferenceInfoTitle = "PreferenceInfoRowTitle";
        private const string RowKeyPreferenceInfo = "PreferenceInfoRow";
        /// <summary>
        /// This name is used when the SKU's own UOM question name is empty.
        /// </summary>
        private const string UOMQuestionName = "Unit Of Measurement";
        private const int DefaultWindowsetID = 1;
        /// <summary>
        /// -1 marks a LIM not yet numbered in the quote, and Accept replaces it with the next
        /// master number. btnSearch_Click also uses it for having no last row.
        /// </summary>
        private const int DefaultLineNumber = -1;
        /// <summary>
        /// These indexes must match the order of Cols.Add in InitGrid: SKU 0, UOM 1, quantity 2,
        /// order increment 3, description 4, dealer price 5, edit 6.
        /// </summary>
        private const int SKUColumnIndex = 0;
        private const int QuantityColumnIndex = 2;
        private const int UOMColumnIndex = 1;
        private const int EditButtonColumnIndex = 6;
        #endregion
        #region Variables
        private clsApplicationObject m_oAppObject;
        private clsQuotation m_oQuote;
        private AProgrammingPoints m_oProgrammingPoints;
        private LocalDataAccess m_oLocalDataAccess;
        private CallConfigurator m_oCallConfigurator;
        private bool m_bLoading;
        private List<SKUEntry> m_oDeletedSKUEntries;
        private iGRowPattern m_SKUEntryRowPattern;
        private iGRowPattern m_InfoRowPattern;
        private iGRowPattern m_GroupRowPattern;
        private iGCellPattern m_GroupCellPattern;
        private iGDropDownList m_oDropDownList;
        private iGDropDownList m_oAvailableSKUList = new iGDropDownList();
        private List<string> m_oAvailableSKUs;
        private string m_sSelectedSKU = string.Empty;
        #endregion
        #region Properties
        /// <summary>
        /// The configurator caller, created on first use.
        /// </summary>
        private CallConfigurator CallConfigurator
        {
            get
            {
                // The caller is created on first use, so opening the form needs no configurator. A
                // failure in CreateCallConfigurator surfaces at the first edit, UOM change or new
                // SKU line.
                if (m_oCallConfigurator == null)
                {
                    m_oCallConfigurator = CreateCallConfigurator();
                }
                return m_oCallConfigurator;
            }
        }
        #endregion
        #region Constructor
        /// <summary>
        /// This is the constructor for the SKU entry form.
        /// </summary>
        public FormSKUEntry(clsApplicationObject appObject, clsQuotation quote, AProgrammingPoints programmingPoints)
        {
            InitializeComponent();
            m_oAppObject = appObject;
            //set the application icon to appConfig.ApplicationIconActual
            this.Icon = m_oAppObject.AppConfig.ApplicationIconActual;
            m_oQuote = quote;
            m_oProgrammingPoints = programmingPoints;
            Initialize();
            SKUGrid.Select();
            //set resolve event
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(currentDomain_AssemblyResolve);
        }
        #endregion
        #region Methods
        /// <summary>
        /// Initialize is used to initialize variables and events of the form.
        /// </summary>
        public void Initialize()
        {
            m_oLocalDataAccess = new LocalDataAccess();
            m_oDeletedSKUEntries = new List<SKUEntry>();
            // Create two patterns that will be used several times throughout the form.
            m_SKUEntryRowPattern = SKUGrid.DefaultRow.Clone();
            m_SKUEntryRowPattern.CellStyle = new iGCellStyle();
            // Line rows sit at level 0 and start expanded, group rows are level 1 and info rows
            // level 2, which builds the tree under each SKU.
            m_SKUEntryRowPattern.Level = 0;
            m_SKUEntryRowPattern.TreeButton = iGTreeButtonState.Visible | iGTreeButtonState.Expanded;
            // The Key is how every lookup tells line rows from group, title and info rows; the
            // child patterns get their keys where they are used.
            m_SKUEntryRowPattern.Key = RowKeyLineItem;
            m_SKUEntryRowPattern.Height = 20;

            iGCellStyle groupRowcellStyle = new iGCellStyle();
            groupRowcellStyle.BackColor = Color.LightBlue;
            groupRowcellStyle.Selectable = iGBool.True;
            m_GroupRowPattern = new iGRowPattern();
            m_GroupRowPattern.Level = 1;
            m_GroupRowPattern.TreeButton = iGTreeButtonState.Visible;
            m_GroupRowPattern.Type = iGRowType.ManualGroupRow;
            m_GroupRowPattern.Selectable = false;
            m_GroupRowPattern.CellStyle = groupRowcellStyle;

            m_GroupCellPattern = new iGCellPattern();
            m_GroupCellPattern.Style = groupRowcellStyle;

            m_InfoRowPattern = SKUGrid.DefaultRow.Clone();
            m_InfoRowPattern.CellStyle = new iGCellStyle();
            m_InfoRowPattern.CellStyle.ReadOnly = iGBool.False;
            m_InfoRowPattern.CellStyle.Selectable = iGBool.True;
            m_InfoRowPattern.Level = 2;
            m_InfoRowPattern.Selectable = false;

            SKUGrid.TextBoxKeyPress += SKUGrid_TextBoxKeyPress;
            SKUGrid.TextBoxFilterChar += SKUGrid_TextBoxFilterChar;
            SKUGrid.RequestEdit += SKUGrid_RequestEdit;
            SKUGrid.RowHdrClick += SKUGrid_RowHdrClick;
            SKUGrid.KeyDown += SKUGrid_KeyDown;
            SKUGrid.CustomDrawCellForeground += SKUGrid_CustomDrawCellForeground;
            SKUGrid.CellMouseEnter += SKUGrid_CellMouseEnter;
            SKUGrid.CellMouseLeave += SKUGrid_CellMouseLeave;
            SKUGrid.CellClick += SKUGrid_CellClick;
            SKUGrid.CustomDrawLevelIndentPart += SKUGrid_CustomDrawLevelIndentPart;
            SKUGrid.CurCellChanged += SKUGrid_CurCellChanged;

            m_oDropDownList = new iGDropDownList();
            // A single blank item keeps the SKU list non-empty until the first search fills it.
            m_oAvailableSKUList.Items.Add(" ");
            // Columns must exist before LoadSKUData writes cells. The SKU number list is loaded
            // last and is only read once the user types in the SKU cell.
            InitGrid();
            LoadSKUData();
            m_oAvailableSKUs = m_oLocalDataAccess.GetAllSKUNumbers(m_oAppObject.AppConfig);
        }
        /// <summary>
        /// This method is used to initialize the grid.
        /// </summary>
        private void InitGrid()
        {
            SKUGrid.RowHeader.Visible = true;

            //Adding SKUColumn
            iGCol skuColumn = SKUGrid.Cols.Add(ColKeySKUNumber, Strings.SKU);
            m_oAvailableSKUList.SelectedItemChanged += M_oAvailableSKUList_SelectedItemChanged;
            skuColumn.CellStyle.DropDownControl = m_oAvailableSKUList;
            skuColumn.CellStyle.TypeFlags = iGCellTypeFlags.ComboPreferValue;
            skuColumn.CellStyle.ValueType = typeof(string);
            skuColumn.MinWidth = 120;
            skuColumn.SortType = iGSortType.None;
            skuColumn.CellStyle.BackColor = Color.LightGoldenrodYellow;

            //Adding UOMColumn
            iGCol uomColumn = SKUGrid.Cols.Add(ColKeyUOM, Strings.UOM);
            uomColumn.CellStyle.DropDownControl = m_oDropDownList;
            uomColumn.CellStyle.TypeFlags = iGCellTypeFlags.NoTextEdit;
            uomColumn.CellStyle.ValueType = typeof(string);
            uomColumn.MinWidth = 100;
            uomColumn.SortType = iGSortType.None;
            uomColumn.CellStyle.BackColor = Color.LightGoldenrodYellow;

            //Adding QuantityColumn
            iGCol quantityColumn = SKUGrid.Cols.Add(ColKeyQuantity, Strings.Qty);
            quantityColumn.MinWidth = 100;
            quantityColumn.CellStyle.ValueType = typeof(uint);
            quantityColumn.SortType = iGSortType.None;
            quantityColumn.CellStyle.BackColor = Color.LightGoldenrodYellow;

            //Adding OrderIncrementtColumn
            iGCol orderIncrementtColumn = SKUGrid.Cols.Add(ColKeyOrderIncrement, Strings.OrderIncrement);
            orderIncrementtColumn.MinWidth = 100;
            orderIncrementtColumn.CellStyle.ReadOnly = iGBool.False;
            orderIncrementtColumn.CellStyle.Selectable = iGBool.True;
            orderIncrementtColumn.SortType = iGSortType.None;

            //Adding DescriptionColumn
            iGCol descriptionColumn = SKUGrid.Cols.Add(ColKeyDescription, Strings.Description);
            descriptionColumn.MinWidth = 200;
            descriptionColumn.CellStyle.ReadOnly = iGBool.False;
            descriptionColumn.SortType = iGSortType.None;
            descriptionColumn.CellStyle.Selectable = iGBool.True;

            //Adding DealerPriceColumn
            iGCol dealerPriceColumn = SKUGrid.Cols.Add(ColKeyDealerPrice, Strings.DealerPrice);
            dealerPriceColumn.MinWidth = 100;
            dealerPriceColumn.CellStyle.ReadOnly = iGBool.False;
            dealerPriceColumn.SortType = iGSortType.None;
            dealerPriceColumn.CellStyle.Selectable = iGBool.True;

            //Adding editColumn
            iGCol editColumn = SKUGrid.Cols.Add("Edit");
            editColumn.CellStyle.CustomDrawFlags = iGCustomDrawFlags.Foreground;
            editColumn.MinWidth = 60;
            editColumn.SortType = iGSortType.None;

            SKUGrid.Cols.AutoWidth();
        }
        /// <summary>
        /// This event handler stores the SKU selected from the AutoComplete list.
        /// </summary>
        private void M_oAvailableSKUList_SelectedItemChanged(object sender, iGSelectedItemChangedEventArgs e)
        {
            // The blank placeholder added by SearchSKUNumber and Initialize is ignored, so it
            // never replaces what the user typed.
            if (e.SelectedItem != null && !string.IsNullOrEmpty(e.SelectedItem.ToString().Trim()))
            {
                m_sSelectedSKU = e.SelectedItem.ToString();
            }
        }
        /// <summary>
        /// This method is used for reterving SKUEntry from line item mater.
        /// </summary>
        private void LoadSKUData()
        {
            List<SKUEntry> SKUEntries = new List<SKUEntry>();
            // Only the first line item of each master decides whether it is a SKU line. Other
            // masters are not shown here.
            foreach (clsLineItemMaster LIM in m_oQuote.LineItemMasters)
            {
                clsLineItem lineItem = LIM.LineItems[0];
                // If it has the SKUNumber in ExtraFields or Attribute then it's a SKU
                // otherwise skip it.
                if (!string.IsNullOrEmpty(lineItem.ExtraFields[10].ToString()) ||
                    (lineItem.ExtraDataClass != null && lineItem.ExtraDataClass.ExtraFields != null && 
                    lineItem.ExtraDataClass.ExtraFields.Count > 0 && lineItem.ExtraDataClass.ExtraFields["skunumber"] != null &&
                    !string.IsNullOrEmpty(lineItem.ExtraDataClass.ExtraFields["skunumber"].Value)))
                {
                    // Loaded masters are cloned with SmartClone, and Accept adds the clone back in
                    // place of the quote's master.
                    SKUEntry SKUEntry = ConvertLineItemToSKUEntry(LIM, true);
                    if (IsSKUNumberDeleted(SKUEntry.SKUInfo.SKUNumber))
                    {
                        // If SKU number does not exist, description should be SKUDoesNotExist
                        SKUEntry.SKUInfo.Description = Strings.SKUDoesNotExist;
                        SKUEntry.HasError = true;
                    }
                    SKUEntries.Add(SKUEntry);
                }
            }

            // With no SKU lines the grid gets one empty line instead, so SetCurCell(0, 0) below
            // always has a row.
            if (SKUEntries.Count > 0)
            {
                // m_bLoading keeps CurCellChangeRequest from rebuilding lines while rows are
                // added.
                m_bLoading = true;
                SKUGrid.BeginUpdate();
                SKUGrid.Rows.Clear();

                // Add SKU lines to iGrid
                foreach (SKUEntry oSKUEntry in SKUEntries)
                {
                    AddRow(oSKUEntry, false);
                }

                SKUGrid.EndUpdate();
                m_bLoading = false;
            }
            else
            {
                // Add a new (empty) SKU line
                AddRow(null, false);
            }

            // Set the cell cursor to the first row
            SKUGrid.SetCurCell(0, 0);
        }
        /// <summary>
        /// This method filters the typed characters if they do not match any SKU.
        /// </summary>
        private void SKUGrid_TextBoxFilterChar(object sender, iGTextBoxFilterCharEventArgs e)
        {
            if (e.ColIndex == SKUColumnIndex)
            {
                // The typed character is not yet in TextBox.Text, so it is appended to form the
                // prefix being filtered.
                string sCurrentValue = SKUGrid.TextBox.Text + e.Char.ToString();
                SearchSKUNumber(sCurrentValue);
            }
        }
        /// <summary>
        /// This method is used to remove charecters on backspace.
        /// </summary>
        private void SKUGrid_TextBoxKeyPress(object sender, iGTextBoxKeyPressEventArgs e)
        {
            //Handling Backspace keypress separetely because it does not make TextBoxFilterChar event trigger.
            if (e.KeyChar == (int)Keys.Back)
            {
                //Below condition verifies that its sku column and removes the character only if the length is greater than 1 character because if the user removes the last character, 
                //even then TextBoxFilterChar event gets triggered and sets all available SKU into the dropdown (as there is no text to filter).

                if (e.ColIndex == SKUColumnIndex && SKUGrid.TextBox.Text.Length > 1)
                {
                    //TextBox.Text includes selected text portion
                    string sCurrentValue = SKUGrid.TextBox.Text;

                    //Backspace used while cursor ends at the last character
                    if (SKUGrid.TextBox.SelectionStart == SKUGrid.TextBox.Text.Length)
                    {
                        // At key press the text box still holds the old text, so the text after
                        // the backspace is built by hand. Example: 'ABC' with the caret at the end
                        // filters on 'AB'.
                        sCurrentValue = sCurrentValue.Substring(0, sCurrentValue.Length - 1);
                    }
                    else
                    {
                        if (SKUGrid.TextBox.SelectionLength == 0)
                        {
                            //Backspace is used when cursor is in between the string and not selected any text
                            if (SKUGrid.TextBox.SelectionStart != 0)
                            {
                                // Example: with the caret between 'B' and 'C' of 'ABC', 'B' is
                                // removed and the filter uses 'AC'. With the caret at 0 nothing is
                                // removed, the text is unchanged and no search runs.
                                sCurrentValue = sCurrentValue.Remove(SKUGrid.TextBox.SelectionStart - 1, 1);
                            }
                        }
                        else
                        {
                            //Backspace is used while characters are selected
                            sCurrentValue = sCurrentValue.Remove(SKUGrid.TextBox.SelectionStart, SKUGrid.TextBox.SelectionLength);
                        }
                    }
                    // A backspace that removes nothing does not refill the list.
                    if (sCurrentValue != SKUGrid.TextBox.Text)
                    {
                        SearchSKUNumber(sCurrentValue);
                    }
                }
            }
        }
        /// <summary>
        /// This method is used to call the configurator when click the edit button.
        /// </summary>
        private void SKUGrid_CellClick(object sender, iGCellClickEventArgs e)
        {
            // Only rows with an entry open the configurator, so clicks on the edit column of an
            // empty line or a child row are ignored.
            if (e.ColIndex == EditButtonColumnIndex && SKUGrid.Rows[e.RowIndex].Tag != null)
            {
                SKUEntry skuData = (SKUEntry)SKUGrid.Rows[e.RowIndex].Tag;
                CallConfiguratorEditParams oCallConfigParams = new CallConfiguratorEditParams()
                {
                    AllowMultiSelect = false,
                    ConfiguratorCalledFromPurchaseView = false,
                    LineItemMaster = skuData.LIM,
                    ReadOnly = false,
                    UpdatePreferences = true
                };

                // When the configurator edit returns false, the row keeps its old entry.
                if (CallConfigurator.CallConfiguratorEditLineItemMaster(oCallConfigParams))
                {
                    VALDENORShared.SetSKUEntryExtraFields(oCallConfigParams.LineItemMaster);
                    // If the configurator left the SKU number empty, the grid's SKU cell supplies
                    // it, so LoadSKUData still reads the line as a SKU.
                    if (string.IsNullOrEmpty(oCallConfigParams.LineItemMaster.LineItems[0].ExtraFields[10].ToString()))
                    {
                        oCallConfigParams.LineItemMaster.LineItems[0].ExtraFields[10] = SKUGrid.CurCell.Row.Cells[ColKeySKUNumber].Value.ToString();
                    }

                    //Pass false because there is no need to clone the line as it was already cloned in the customer extra folder.
                    SKUEntry newSKUEntry = ConvertLineItemToSKUEntry(oCallConfigParams.LineItemMaster, false);
                    SKUGrid.Rows[e.RowIndex].Tag = newSKUEntry;

                    UpdateSKUEntryLine(SKUGrid.Rows[e.RowIndex]);
                    ValidateSKUInfo(SKUGrid.Rows[e.RowIndex]);
                }
            }
        }
        /// <summary>
        /// This method is used to remove picture from edit button on mouse leave.
        /// </summary>
        private void SKUGrid_CellMouseLeave(object sender, iGCellMouseEnterLeaveEventArgs e)
        {
            if (e.ColIndex == EditButtonColumnIndex)
            {
                // Invalidating the cell redraws the button in its normal state.
                SKUGrid.Invalidate(e.Bounds);
            }
        }
        /// <summary>
        /// This method is used to display picture into edit button on mouse enter.
        /// </summary>
        private void SKUGrid_CellMouseEnter(object sender, iGCellMouseEnterLeaveEventArgs e)
        {
            if (e.ColIndex == EditButtonColumnIndex)
            {
                // Invalidating the cell redraws the button in its hot state.
                SKUGrid.Invalidate(e.Bounds);
            }
        }
        /// <summary>
        /// This method is used to perform action on current cell value change.
        /// </summary>
        private void SKUGrid_CurCellChanged(object sender, EventArgs e)
        {
            // Any non-line row that becomes current gets the grid's default action; line rows are
            // left as they are.
            if (SKUGrid.CurCell != null && SKUGrid.CurCell.Row.Key != RowKeyLineItem)
            {
                SKUGrid.PerformAction(iGActions.Default);
            }
        }
        /// <summary>
        /// This method is used to display error on error row.
        /// </summary>
        private void SKUGrid_CustomDrawLevelIndentPart(object sender, iGCustomDrawLevelIndentPartEventArgs e)
        {
            iGRow row = SKUGrid.Rows[e.RowIndex];
            // The '!' goes in indent part 1 of UOM and order-increment value rows whose first two
            // cells differ. Preference rows are flagged only when the preference answer differs
            // from the current answer and the question text differs from the preference answer.
            // Example: an increment row holding 7 and 3 is flagged.
            if (e.PartIndex == 1)
            {
                // If the value in column 0 does not match the value in column 1 then it means it was
                // changed therefore an error is shown.

                if (((row.Key == RowKeyPreferenceInfo && row.Cells[1].Value.ToString() != row.Cells[2].Value.ToString()) ||
                    (row.Key == RowKeyUOMInfo || row.Key == RowKeyIncrementInfo)) &&
                    (row.Cells[0].Value != null && row.Cells[1].Value != null && row.Cells[0].Value.ToString() != row.Cells[1].Value.ToString()))
                {
                    e.Graphics.DrawString("!", new Font(SKUGrid.Font, FontStyle.Bold), new SolidBrush(Color.Red),
                    new PointF(e.Bounds.X, e.Bounds.Y));
                }
            }
            // Default indent drawing is turned off for every row, not just flagged ones.
            e.DoDefault = false;
        }
        /// <summary>
        /// This method is used to create a buttons on edit column cell.
        /// </summary>
        private void SKUGrid_CustomDrawCellForeground(object sender, iGCustomDrawCellEventArgs e)
        {
            // The button is drawn only on line rows, so the edit cells of child rows stay empty.
            if (e.ColIndex == EditButtonColumnIndex && SKUGrid.Rows[e.RowIndex].Key == RowKeyLineItem)
            {
                System.Windows.Forms.VisualStyles.PushButtonState oButtonState;
                // Select a proper state for the button.
                if (e.State == iGControlState.Pressed)
                {
                    oButtonState = System.Windows.Forms.VisualStyles.PushButtonState.Pressed;
                }
                else if (e.State == iGControlState.Hot)
                {
                    oButtonState = System.Windows.Forms.VisualStyles.PushButtonState.Hot;
                }
                else
                {
                    oButtonState = System.Windows.Forms.VisualStyles.PushButtonState.Normal;
                }

                ButtonRenderer.DrawButton(e.Graphics, new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height), 
                    Strings.EditButtonText, SKUGrid.Font, false, oButtonState);
            }
        }
        /// <summary>
        /// This method is used to edit the request.
        /// </summary>
        private void SKUGrid_RequestEdit(object sender, iGRequestEditEventArgs e)
        {
            // Disable edit button cell editing.
            if (e.ColIndex == EditButtonColumnIndex)
            {
                e.DoDefault = false;
            }
        }
        /// <summary>
        /// This method is used perfom action on row header click.
        /// </summary>
        private void SKUGrid_RowHdrClick(object sender, iGRowHdrClickEventArgs e)
        {
            // The pending edit is committed before the current cell is cleared, so the typed value
            // is kept.
            SKUGrid.CommitEditCurCell();
            SKUGrid.CurCell = null;
            SKUGrid.PerformAction(iGActions.MoveCurCellAround | iGActions.CancelEditOrSelection);
        }
        /// <summary>
        /// This method is used handel key down events.
        /// </summary>
        private void SKUGrid_KeyDown(object sender, KeyEventArgs e)
        {
            // If user pressed the Tab key while in the Qty. cell
            // automatically add another row.
            if (e.KeyCode == Keys.Tab && SKUGrid.CurCell != null && SKUGrid.CurCell.ColIndex == QuantityColumnIndex)
            {
                // Add a new (empty) SKU line
                AddRow(null, false);

                // Move cell cursor to the next visible cell.
                SKUGrid.PerformAction(iGActions.MoveRight);
            }
        }
        /// <summary>
        /// This method is used show SKU searcg dialog.
        /// </summary>
        private void btnSearch_Click(object sender, EventArgs e)
        {
            FormSKUSearch displaySKU = new FormSKUSearch();
            displaySKU.Initialize(m_oAppObject);
            if (displaySKU.ShowDialog() == DialogResult.OK && displaySKU.SelectedSKUs.Count > 0)
            {
                // Loop through all new SKUs that were selected and add
                // them to the iGrid.
                foreach (SKU oSKU in displaySKU.SelectedSKUs)
                {
                    // The chosen number is written to ExtraFields[10] so the line is read as that
                    // SKU.
                    clsLineItemMaster LIM = NewLineItemMasterFromSKUNumber(oSKU.SKUNumber);
                    LIM.LineItems[0].ExtraFields[10] = oSKU.SKUNumber;

                    SKUEntry oSKUEntry = ConvertLineItemToSKUEntry(LIM, false);

                    // New lines go before a trailing empty line so the blank line stays last.
                    // Without one they are appended and rowIndex is not used.
                    bool lastRowIsEmptySKURow = false;
                    iGRow lastRow = null;
                    if (SKUGrid.Rows.Count > 0)
                    {
                        // Check if the last row is an empty SKU line.
                        lastRow = SKUGrid.Rows[SKUGrid.Rows.Count - 1];
                        lastRowIsEmptySKURow = lastRow.Key == RowKeyLineItem && lastRow.Tag == null;
                    }

                    // If last row is an empty SKU line then insert
                    // the new SKU row before the empty row.
                    int rowIndex = lastRow == null ? DefaultLineNumber : lastRow.Index;
                    iGRow row = AddOrInsertRow(lastRowIsEmptySKURow, rowIndex, m_SKUEntryRowPattern);
                    row.Tag = oSKUEntry;
                    // Update the SKU info row with the correct information
                    UpdateSKUEntryLine(row);
                    ValidateSKUInfo(row);
                }

            }
        }
        /// <summary>
        /// This method is used remove eachrow.
        /// </summary>
        private void btnRemove_Click(object sender, EventArgs e)
        {
            SKUGrid.CommitEditCurCell();

            List<int> selectedRows = GetSelectedRows();
            if (selectedRows.Count == 0)
            {
                MessageBox.Show(this, Strings.YouMustSelectOneOrMoreSKURowsBeforeDeleting, this.Text);
                return;
            }
            // Gather all the rows to delete
            List<int> rowsToDelete = new List<int>();
            // Each selected row brings along every row after it up to the next line row or the
            // grid's end, so a selected line takes its group and info rows with it.
            foreach (int rowIndex in selectedRows)
            {
                if (!rowsToDelete.Contains(rowIndex))
                {
                    rowsToDelete.Add(rowIndex);
                    // Delete all extra rows connected to this SKU row
                    int nextRowIndex = FindNextRowOfKey(rowIndex, SKUGrid.Rows.Count - 1, RowKeyLineItem);
                    if (nextRowIndex < 0)
                    {
                        nextRowIndex = SKUGrid.Rows.Count;
                    }

                    for (int i = rowIndex + 1; i < nextRowIndex; i++)
                    {
                        if (!rowsToDelete.Contains(i))
                        {
                            rowsToDelete.Add(i);
                        }
                    }
                }
            }
            // Indexes arrive in selection order and from the child scan, so they are sorted before
            // deleting from the end.
            rowsToDelete.Sort();
            // Loop backwards as to not screw up the indexes
            for (int i = rowsToDelete.Count - 1; i >= 0; i--)
            {
                int rowToDelete = rowsToDelete[i];
                // Only line rows that hold an entry are recorded, so empty lines and child rows
                // leave nothing for Accept to remove.
                if (SKUGrid.Rows[rowToDelete].Key == RowKeyLineItem && SKUGrid.Rows[rowToDelete].Tag != null)
                {
                    // Mark the line item to be deleted when the 
                    // 'Accept' button is clicked.
                    m_oDeletedSKUEntries.Add((SKUEntry)SKUGrid.Rows[rowToDelete].Tag);
                }

                // Remove the row
                SKUGrid.Rows.RemoveAt(rowToDelete);
            }

            // Re-validate the remaining SKU rows
            List<int> deletedRows = new List<int>();
            // deletedRows holds later duplicates of an earlier SKU. They keep the DuplicateSKU
            // text and are skipped as outer rows, so the first occurrence of a number is the one
            // that stays valid.
            iGCellStyle normalRowStyle = new iGCellStyle();
            normalRowStyle.BackColor = Color.White;

            for (int i = 0; i < SKUGrid.Rows.Count; i++)
            {
                if (SKUGrid.Rows[i].Key == RowKeyLineItem && !deletedRows.Contains(i))
                {
                    // Check for duplicate SKU errors
                    for (int j = i + 1; j < SKUGrid.Rows.Count; j++)
                    {
                        if (SKUGrid.Rows[j].Tag != null && SKUGrid.Rows[i].Tag != null &&
                            ((SKUEntry)SKUGrid.Rows[j].Tag).SKUInfo.SKUNumber == ((SKUEntry)SKUGrid.Rows[i].Tag).SKUInfo.SKUNumber)
                        {
                            SKUGrid.Rows[j].Cells[ColKeyDescription].Value = Strings.DuplicateSKU;

                            // Mark the duplicate SKUEntry row to be deleted until
                            // we finish looping through the rest of them.
                            deletedRows.Add(j);
                        }
                    }

                    // Rows whose SKU does not exist, or that show InvalidSKU, keep their error
                    // text and style. Every other line has its error cleared, its description
                    // restored and its UOM checked again, which may set the error back.
                    if (SKUGrid.Rows[i].Tag != null && (!((SKUEntry)SKUGrid.Rows[i].Tag).SKUNotExist && SKUGrid.Rows[i].Cells[ColKeyDescription].Value.ToString() != Strings.InvalidSKU))
                    {
                        SKUGrid.Rows[i].Cells[ColKeyDescription].Style = normalRowStyle;

                        //If the row doesn't have a Tag object (SKUEntry) then it means it is a new row with no SKU Info, set Description to empty
                        if (SKUGrid.Rows[i].Tag != null)
                        {
                            ((SKUEntry)SKUGrid.Rows[i].Tag).HasError = false;
                            SKUGrid.Rows[i].Cells[ColKeyDescription].Value = ((SKUEntry)SKUGrid.Rows[i].Tag).SKUInfo.Description;
                            ValidateUOM(SKUGrid.Rows[i]);
                        }
                        else
                        {
                            SKUGrid.Rows[i].Cells[ColKeyDescription].Value = string.Empty;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// This method invokes when Add toolbar button clicks 
        /// And it's a duplicate of iGrid toolstrip Add row.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            AddRow(null, true);
        }
        /// <summary>
        /// This method invokes when btnSaveResults button click
        /// and it is used to save the result in a desired export file format.
        /// </summary>
        private void btnSaveResults_Click(object sender, EventArgs e)
        {
            // A pending edit is committed first so the typed value reaches the entry before
            // export.
            SKUGrid.CommitEditCurCell();

            // Write to file.
            SKUEntry oSKUEntry = null;
            StringBuilder sbData = new StringBuilder();

            // Each exported line holds SKU, quantity, default UOM, current UOM (empty when it
            // matches the default), description, one answer pair per changed preference, then
            // dealer price. Lines with changed preferences therefore have more columns.
            foreach (iGRow oRow in SKUGrid.Rows)
            {
                if (oRow.Key == RowKeyLineItem)
                {
                    oSKUEntry = oRow.Tag as SKUEntry;

                    // Only records with errors, differences, ect
                    // should be exported.
                    if (oSKUEntry != null && SKUEntryHasValidationError(oSKUEntry))
                    {
                        // Append SKU order info columns.
                        sbData.Append(oSKUEntry.SKUInfo.SKUNumber);
                        sbData.Append(",");
                        sbData.Append(oSKUEntry.Qty);
                        sbData.Append(",");
                        sbData.Append(oSKUEntry.DefaultUOM);
                        sbData.Append(",");
                        // If the default uom does not match the current uom then
                        // export the current uom.
                        if (oSKUEntry.DefaultUOM != oSKUEntry.UOM)
                        {
                            sbData.Append(oSKUEntry.UOM);
                        }
                        else
                        {
                            // No current uom.
                            sbData.Append("");
                        }
                        sbData.Append(",");
                        sbData.Append(oSKUEntry.SKUInfo.Description);

                        // Append preference info that has changes.
                        List<SKUPreferences> preferences = oSKUEntry.Preferences.FindAll(p => p.PreferenceAnswer != p.CurrentAnswer).ToList<SKUPreferences>();
                        if (preferences.Count > 0)
                        {
                            foreach (SKUPreferences oPref in preferences)
                            {
                                sbData.Append(",");
                                sbData.Append(oPref.PreferenceAnswer);
                                sbData.Append(",");
                                sbData.Append(oPref.CurrentAnswer);
                            }
                        }

                        sbData.Append(",");
                        sbData.Append(oSKUEntry.DealerPirce);
                        sbData.Append("\r\n");
                    }
                }
            }

            // With no line to export, no file dialog is shown.
            if (string.IsNullOrEmpty(sbData.ToString()))
            {
                MessageBox.Show(Strings.NoValidRecordToExport, this.Text);
                return;
            }

            // Display save file dialog to get file path to save to.
            SaveFileDialog oFileDlg = new SaveFileDialog();
            oFileDlg.InitialDirectory = ".";
            oFileDlg.Filter = "CSV files (*.csv)|*.csv";
            oFileDlg.FilterIndex = 1;
            oFileDlg.FileName = "SKUResults.csv";
            oFileDlg.OverwritePrompt = true;
            if (oFileDlg.ShowDialog(this) == DialogResult.OK)
            {
                if (oFileDlg.FileName != string.Empty)
                {
                    // Create file
                    CreateOutputFile(oFileDlg.FileName, sbData.ToString());
                }
            }
        }
        /// <summary>
        /// This method is Create the output file and exports the data.
        /// </summary>
        private async void CreateOutputFile(string fileName, string content)
        {
            // CreateText creates the file or overwrites it, and the caller does not wait for the
            // write to finish.
            try
            {
                FileInfo finfo = new FileInfo(fileName);
                using (var oWriter = finfo.CreateText())
                {
                    await oWriter.WriteAsync(content);
                }
            }
            catch (IOException ex)
            {
                MessageBox.Show(ex.Message, this.Text);
            }
            catch (UnauthorizedAccessException ex)
            {
                MessageBox.Show(ex.Message, this.Text);
            }
        }
        /// <summary>
        /// This method invokes when accept (btnAccept) button is clicked.
        /// </summary>
        private void btnAccept_Click(object sender, EventArgs e)
        {
            // If the user cancels the order-increment warning, nothing in the quote changes and
            // the form stays open.
            if(ValidateBeforeSave())
            {
                SKUEntry oSKUEntry;
                bool bMasterNumbersNeedToBeReset = false;
                // Entries removed from the grid, or whose LIM was replaced, are taken out of the
                // quote first. Only these removals trigger renumbering afterwards; lines still in
                // the grid are deleted and re-added with their own Number.
                foreach (SKUEntry deletedSKUEntry in m_oDeletedSKUEntries)
                {
                    // Verify that the line item master is not null and
                    // it exists in quote (i.e non newly added SKU)
                    if (deletedSKUEntry.LIM != null && m_oQuote.LineItemMasters.ContainsID(deletedSKUEntry.LIM.LineItemMasterID))
                    {
                        m_oQuote.DeleteLineItemMaster(deletedSKUEntry.LIM);
                        bMasterNumbersNeedToBeReset = true;
                    }
                }

                foreach (iGRow oRow in SKUGrid.Rows)
                {
                    if (oRow.Key == RowKeyLineItem)
                    {
                        oSKUEntry = oRow.Tag as SKUEntry;

                        if (oSKUEntry != null && oSKUEntry.LIM != null)
                        {
                            // A line already in the quote is deleted and then added again, so the
                            // grid's version takes its place.
                            if (m_oQuote.LineItemMasters.ContainsID(oSKUEntry.LIM.LineItemMasterID))
                            {
                                m_oQuote.DeleteLineItemMaster(oSKUEntry.LIM);
                            }
                            // -1 marks a LIM created by this form, which takes the quote's next
                            // number before it is added.
                            if (oSKUEntry.LIM.Number == global::PeldaRo.SKUQuickOrderEntry.FormSKUEntry.DefaultLineNumber)
                            {
                                oSKUEntry.LIM.Number = m_oQuote.NextLineItemMasterNumber;
                            }

                            // Add the new (or existing) SKU
                            m_oQuote.LineItemMasters.Add(oSKUEntry.LIM);

                            // Set the updated preference value back to the LineItem
                            foreach (clsLineItem lineItem in oSKUEntry.LIM.LineItems)
                            {
                                PricingShared.SetMarginPreferences(m_oQuote, lineItem, true, m_oAppObject, oSKUEntry.LIM.BrandID);
                            }

                            // needs lineitemmastersid to set default taxes per the new line
                            PricingShared.SetDefaultTaxes(m_oAppObject, m_oQuote, oSKUEntry.LIM.LineItemMasterID);

                            bool hasListPriceCodes = m_oQuote.ClientID != Guid.Empty && m_oAppObject.UseCustomerListPriceCodes(m_oQuote.ClientID);
                            m_oAppObject.UpdateMarginFromQuote(oSKUEntry.LIM, m_oQuote, true, hasListPriceCodes);
                        }
                    }
                }
                if (bMasterNumbersNeedToBeReset)
                {
                    m_oQuote.ResetLineItemMasterNumber();
                }
                // Undelete all line masters in quote.
                foreach (clsLineItemMaster LIM in m_oQuote)
                {
                    LIM.Deleted = false;
                }
                //close the form with OK result
                this.DialogResult = DialogResult.OK;
            }
        }
        /// <summary>
        /// This method is used close the form when click Cancel button.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// This method is used handel before commit edit.
        /// </summary>
        private void SKUGrid_BeforeCommitEdit(object sender, iGBeforeCommitEditEventArgs e)
        {
            // Make sure that the SKU cell is no empty
            if (e.ColIndex == SKUColumnIndex && SKUGrid.CurCell.Value != null && e.NewValue == null)
            {
                // A SKU cell that already held a value cannot be cleared. The edit is cancelled
                // and the old value stays.
                e.Result = iGEditResult.Cancel;
            }
        }
        /// <summary>
        /// This method handel after commit edit events and validate the fields.
        /// </summary>
        private void SKUGrid_AfterCommitEdit(object sender, iGAfterCommitEditEventArgs e)
        {
            if (e.ColIndex == SKUColumnIndex)//SKUColumn
            {
                // A SKU picked from the list replaces the typed text once and is then cleared, so
                // a later edit of the cell uses what is typed.
                if (!string.IsNullOrEmpty(m_sSelectedSKU))
                {
                    SKUGrid.CurRow.Cells[SKUColumnIndex].Value = m_sSelectedSKU;
                    m_sSelectedSKU = string.Empty;
                }

                //Retrieve description and UOM data from SKU info database
                if (SKUGrid.CurRow.Cells[SKUColumnIndex].Value != null && !string.IsNullOrEmpty(SKUGrid.CurRow.Cells[SKUColumnIndex].Value.ToString()))
                {
                    // The entry is created here if missing so the number can be stored on it. The
                    // LIM itself is built in CurCellChangeRequest when the cursor leaves the SKU
                    // cell.
                    if (SKUGrid.CurRow.Tag == null)
                    {
                        SKUGrid.CurRow.Tag = new SKUEntry();
                    }
                    ((SKUEntry)SKUGrid.CurRow.Tag).SKUInfo.SKUNumber = SKUGrid.CurRow.Cells[SKUColumnIndex].Value.ToString();

                    //SKU Number was deleted from the database
                    if (IsSKUNumberDeleted(SKUGrid.CurRow.Cells[SKUColumnIndex].Value.ToString()))
                    {
                        UpdateSKUDoesNotExistRow(SKUGrid.CurRow);
                    }
                    else
                    {
                        //If it's a new SKU number that exists in the database, we need to change the empty description text
                        if (((SKUEntry)SKUGrid.CurRow.Tag).SKUNotExist)
                        {
                            SKUGrid.CurRow.Cells[ColKeyDescription].Value = string.Empty;
                        }

                        ((SKUEntry)SKUGrid.CurRow.Tag).SKUNotExist = false;
                        ((SKUEntry)SKUGrid.CurRow.Tag).HasError = false;
                    }
                }
                // This also runs for an empty SKU cell; ValidateSKUInfo returns without changes
                // when the SKU cell value is null.
                ValidateSKUInfo(SKUGrid.CurRow);
            }
            else if (e.ColIndex == QuantityColumnIndex)//QuantityColumn
            {
                //SKUEntry (Tag) exists if valid SKU number and qty is typed
                SKUEntry skuData = SKUGrid.CurRow.Tag as SKUEntry;
                if (skuData != null)
                {
                    int newQty = 0;
                    //Make sure its a valid number
                    if (SKUGrid.CurCell.Value != null)
                    {
                        int.TryParse(SKUGrid.CurCell.Value.ToString(), out newQty);
                    }

                    // If the value typed was not a valid number then set the value of newQty to 1.
                    if (newQty == 0)
                    {
                        // A value that fails to parse and a typed 0 both become 1. Example: 'abc'
                        // is stored as quantity 1 and written back to the cell.
                        newQty = 1;
                        SKUGrid.CurCell.Value = newQty;
                    }

                    //Update SKUEntry's Qty as user may have changed cell value after adding a SKU number
                    skuData.Qty = (float)newQty;

                    //This happens when user selects a SKU number from the dropdown
                    if (skuData.LIM != null)
                    {
                        //By updating LIM's Qty, we avoid the ReCallConfigurator method being called
                        skuData.LIM.Quantity = skuData.Qty;
                        // Every line item gets the same quantity as its master.
                        foreach (clsLineItem LI in skuData.LIM.LineItems)
                        {
                            LI.Quantity = skuData.Qty;
                        }
                    }
                }

                //Current row was expanded and the OrderIncrement line was showing an error, if Qty was already a multiple of OrderIncrement
                //we need to update the line. Update the Qty line help if there is one up or down from SKU Line
                iGRow skuRow = SKUGrid.CurRow;
                // skuData is null for a row without an entry, and UpdateSKUEntryLine then does
                // nothing.
                skuRow.Tag = skuData;
                UpdateSKUEntryLine(skuRow);
            }
            else if (e.ColIndex == UOMColumnIndex)//UOMColumn
            {
                SKUEntry skuData = SKUGrid.CurRow.Tag as SKUEntry;
                // The UOM change goes through the configurator only for an existing SKU with a
                // number and a current UOM. Otherwise the cell change reaches no LIM.
                if (skuData != null && skuData.SKUInfo != null &&
                    !string.IsNullOrEmpty(skuData.SKUInfo.SKUNumber) && skuData.UOM != null && !skuData.SKUNotExist)
                {
                    GlobalChange UOMChange = new GlobalChange();
                    //We need to check if the UOM was created by the customer but not answered (empty value)
                    UOMChange.MatchUnanswered = true;

                    //If not specified in the configurator, the default UOM question name is 'Unit Of Measurement'
                    if (!string.IsNullOrEmpty(skuData.UOMQuestionName))
                    {
                        UOMChange.Name = skuData.UOMQuestionName;
                    }
                    else
                    {
                        UOMChange.Name = UOMQuestionName;
                    }

                    //Make sure that user typed a valid UOM before setting the Replacement value. The SKU could have been created with no
                    //UOM options. If So, we need to verify value (not answer) of the UOM because UOM text needs to be set on error.
                    if (skuData.AvailableUOM.ContainsKey(SKUGrid.CurCell.Value.ToString()))
                    {
                        //We need to set the value of the replacement as the display value, not the SortName
                        UOMChange.ReplacementValue = SKUGrid.CurCell.Text.ToString();
                    }

                    //Make sure that the change matches the SKU's brand
                    UOMChange.BrandID = AlviLin.VALDENORCustomConfiguration.MittenBrandID;

                    //Add the model attribute changes to the object
                    GlobalChangeList GCL = new GlobalChangeList();
                    GCL.Add(UOMChange);

                    //Create a list of line items to change
                    List<Guid> LineItemIDs = new List<Guid>();
                    // The change is limited to the line items of this SKU's own LIM.
                    foreach (clsLineItem LI in skuData.LIM)
                    {
                        LineItemIDs.Add(LI.LineItemID);
                    }

                    GlobalChangesParameters globalChangesParams = new GlobalChangesParameters(skuData.LIM, GCL, LineItemIDs,
                        m_oAppObject.AppConfig.UnansweredGlobalStopType, true, false, false, 0, 0, 0, false);

                    //Apply attributes to ParadigmPlus Line Item Master
                    if (CallConfigurator.ApplyGlobalChanges(globalChangesParams, false, false))
                    {
                        // The returned LIM is used as it is, without cloning. Its SKU number falls
                        // back to the grid cell when the configurator leaves it empty.
                        clsLineItemMaster oNewLIM = globalChangesParams.LIM;

                        VALDENORShared.SetSKUEntryExtraFields(oNewLIM);
                        if (string.IsNullOrEmpty(oNewLIM.LineItems[0].ExtraFields[10].ToString()))
                        {
                            oNewLIM.LineItems[0].ExtraFields[10] = SKUGrid.CurCell.Row.Cells[ColKeySKUNumber].Value.ToString();
                        }
                        skuData = ConvertLineItemToSKUEntry(oNewLIM, false);

                        iGRow skuRow = SKUGrid.CurRow;
                        skuRow.Tag = skuData;
                        UpdateSKUEntryLine(skuRow);
                        ValidateSKUInfo(skuRow);
                    }
                }
            }
        }
        /// <summary>
        /// This method is used to show error icon on row header when there is an error.
        /// </summary>
        private void SKUGrid_CustomDrawRowHdrForeground(object sender, iGCustomDrawRowHdrForegroundEventArgs e)
        {
            if (SKUGrid.Rows[e.RowIndex].Tag != null && ((SKUEntry)SKUGrid.Rows[e.RowIndex].Tag).HasError)
            {
                if (SKUGrid.CurRow != null && SKUGrid.CurRow.Index == e.RowIndex)
                {
                    // If the form has an input error then display a red validation icon for
                    // the current row.
                    SKUGrid.DrawRowHdrGlyph(e.Graphics, iGRowHdrGlyph.ErrorCurCell, e.GlyphAreaBounds.X, e.GlyphAreaBounds.Y, e.GlyphAreaBounds.Width, e.GlyphAreaBounds.Height);
                }
                else
                {
                    // If the form has an input error then display a red validation icon.
                    SKUGrid.DrawRowHdrGlyph(e.Graphics, iGRowHdrGlyph.Error, e.GlyphAreaBounds.X, e.GlyphAreaBounds.Y, e.GlyphAreaBounds.Width, e.GlyphAreaBounds.Height);
                }
                // Default header drawing is suppressed only for error rows, so other rows draw
                // normally.
                e.DoDefault = false;
            }
        }
        /// <summary>
        /// This event handler is called when iGridLie control is about to display the local AutoComplete control.
        /// </summary>
        private void SKUGrid_RequestAutoCompleteControl(object sender, iGRequestAutoCompleteControlEventArgs e)
        {
            if (e.ColIndex == SKUColumnIndex)
            {
                // The SKU column autocompletes from the list filled by SearchSKUNumber.
                e.Control = m_oAvailableSKUList;
            }
        }
        /// <summary>
        /// This method invokes before changing the current cell
        /// And ValidateSKUInfo the SKU when user validate the SKU by keying in Tab or Enter key.
        /// </summary>
        private void SKUGrid_CurCellChangeRequest(object sender, iGCurCellChangeRequestEventArgs e)
        {
            // If the row was just setup then don't retrieve the SKU information.
            if (SKUGrid.CurCell == null || SKUGrid.CurCell.RowKey != RowKeyLineItem)
            {
                return;
            }
            iGRow curRow = SKUGrid.CurCell.Row;

            // This runs only when the cursor leaves the SKU cell for another column of a line row,
            // and never while rows are being loaded. AfterCommitEdit creates the Tag whenever the
            // SKU cell gets a non-empty value.
            if (!m_bLoading && curRow.Cells[ColKeySKUNumber].Value != null && SKUGrid.CurCell.ColIndex == SKUColumnIndex 
                && e.ColIndex != SKUColumnIndex && !((SKUEntry)curRow.Tag).SKUNotExist)
            {
                SKUEntry oSKUEntry = curRow.Tag as SKUEntry;
                //No need to call database if the SKU didn't change
                if (oSKUEntry != null && oSKUEntry.SKUInfo.SKUNumber == curRow.Cells[ColKeySKUNumber].Value.ToString()
                    && oSKUEntry.LIM != null && oSKUEntry.LIM.LineItems[0].ExtraFields[10].ToString() 
                    == oSKUEntry.SKUInfo.SKUNumber)
                {
                    return;
                }

                // Get a new SKU line item and setup the SKU entry object.
                clsLineItemMaster newLIM = NewLineItemMasterFromSKUNumber(curRow.Cells[ColKeySKUNumber].Value.ToString());
                VALDENORShared.SetSKUEntryExtraFields(newLIM);

                //If the user typed a new SKU number different from the one retrieved in the OldLIM, we need to delete the LIM so cloned lines won't show up in the Quote Pad.
                //Create a new instance of SKUEntry and assign the LIM to it so it can be added later to the delete list.
                if (oSKUEntry.LIM != null && oSKUEntry.LIM.LineItems[0].ExtraFields[10].ToString() != oSKUEntry.SKUInfo.SKUNumber)
                {
                    SKUEntry entry = new SKUEntry();
                    entry.LIM = oSKUEntry.LIM;
                    m_oDeletedSKUEntries.Add(entry);
                }

                if (string.IsNullOrEmpty(newLIM.LineItems[0].ExtraFields[10].ToString()))
                {
                    newLIM.LineItems[0].ExtraFields[10] = curRow.Cells[ColKeySKUNumber].Value.ToString();
                }

                //Pass false because there is no need to clone the line as it was already cloned in the customer extra folder.
                SKUEntry newSKUEntry = ConvertLineItemToSKUEntry(newLIM, false);
                //keep current qty as we cloned the new SKU line.
                if (curRow.Cells[ColKeyQuantity].Value != null)
                {
                    // The quantity in the row is carried onto the new LIM and all its line items.
                    // A value that does not parse keeps the new LIM's own quantity.
                    int newQty = 1;
                    if (int.TryParse(curRow.Cells[ColKeyQuantity].Value.ToString(), out newQty))
                    {
                        newSKUEntry.Qty = newQty;
                        newSKUEntry.LIM.Quantity = newSKUEntry.Qty;
                        foreach (clsLineItem LI in newSKUEntry.LIM.LineItems)
                        {
                            LI.Quantity = newSKUEntry.Qty;
                        }
                    }
                }

                SKUGrid.Rows[SKUGrid.CurCell.RowIndex].Tag = newSKUEntry;

                UpdateSKUEntryLine(SKUGrid.Rows[SKUGrid.CurCell.RowIndex]);
                ValidateSKUInfo(SKUGrid.Rows[SKUGrid.CurCell.RowIndex]);
            }
        }
        /// <summary>
        /// This method searches the available SKU numbers from database and filter
        /// according to the matching setter.
        /// </summary>
        private void SearchSKUNumber(string sEnteredSKU)
        {
            // Matches are case-insensitive prefixes, compared with the invariant culture.
            List<string> filteredSKUsList = m_oAvailableSKUs.Where(item => item.StartsWith(sEnteredSKU, true, CultureInfo.InvariantCulture)).ToList();
            filteredSKUsList.Sort();

            m_oAvailableSKUList.Items.Clear();
            // The list is filled only for 1 to 49 matches. No match, or 50 and more, leaves a
            // single blank item, so a short prefix matching many SKUs offers no choices.
            if (filteredSKUsList.Count > 0 && filteredSKUsList.Count < 50)
            {
                foreach(string SKU in filteredSKUsList)
                {
                    m_oAvailableSKUList.Items.Add(SKU);
                }
                SKUGrid.Cols[SKUColumnIndex].CellStyle.DropDownControl = m_oAvailableSKUList;
            }
            else
            {
                m_oAvailableSKUList.Items.Add(" ");
            }
        }
        /// <summary>
        /// This method is used for validation before saving
        /// </summary>
        private bool ValidateBeforeSave()
        {
            // Warns once if any existing SKU with a LIM has a quantity that is not a whole
            // multiple of its order increment, and OK proceeds anyway. Example: quantity 10 with
            // increment 4 leaves 10 % 4 = 2 and raises the warning. With nothing to warn about it
            // returns true.
            bool bCanContinue = true;
            bool bQtyEqualOrrderIncrement = true;
            foreach (iGRow oRow in SKUGrid.Rows)
            {
                SKUEntry oSKUEntry = oRow.Tag as SKUEntry;
                if (oSKUEntry != null && !oSKUEntry.SKUNotExist && oSKUEntry.LIM != null && oSKUEntry.LIM.Quantity % oSKUEntry.OrderIncrement != 0)
                {
                    bQtyEqualOrrderIncrement = false;
                    break;
                }
            }
            if (!bQtyEqualOrrderIncrement)
            {
                bCanContinue = MessageBox.Show(Strings.InvalidOrderIncrementWarningMessage, Strings.Warning, MessageBoxButtons.OKCancel) == DialogResult.OK;
            }
            return bCanContinue;
        }
        /// <summary>
        /// This method which returns a boolean type value by check the string exsist in the database or not
        /// </summary>
        /// <param name="SKUNumber">SKUNumber as a parameter</param>
        private bool IsSKUNumberDeleted(string SKUNumber)
        {
            // If SKU info is null that mean there is no such SKU info in the podatabase that was deleted.
            // So, make it a valid case also.
            return m_oLocalDataAccess.GetSKUBySKUNumber(m_oAppObject.AppConfig, SKUNumber) == null;
        }
        /// <summary>
        /// This method returns a SKUEntry by retrieve the data of the lineItemMaster.
        /// </summary>
        /// <param name="cloneLineItemMaster">If sent as true, LIM is cloned, otherwise, LIM is assigned to SKUEntry object.</param>
        private SKUEntry ConvertLineItemToSKUEntry(clsLineItemMaster lim, bool cloneLineItemMaster)
        {
            SKUEntry oReturn = new SKUEntry();
            if (cloneLineItemMaster)
            {
                // SmartClone is passed the line's own Number. The fields below are still read from
                // the line passed in.
                oReturn.LIM = lim.SmartClone(lim.Number, false, false, true);
            }
            else
            {
                oReturn.LIM = lim;
            }
            // The SKU number comes from ExtraFields[10] first, then from the 'skunumber' extra
            // field. With neither, it stays at the SKUEntry default.
            clsLineItem LI = lim.LineItems[0];

            // Check for the SKU Number, which become the part number
            if(!string.IsNullOrEmpty((LI.ExtraFields[10]).ToString()))
            {
                oReturn.SKUInfo.SKUNumber = LI.ExtraFields[10].ToString();
            }
            else if (LI.ExtraDataClass != null && LI.ExtraDataClass.ExtraFields != null &&
                LI.ExtraDataClass.ExtraFields.Count > 0 && LI.ExtraDataClass.ExtraFields["skunumber"] != null &&
                !string.IsNullOrEmpty(LI.ExtraDataClass.ExtraFields["skunumber"].Value))
            {
                oReturn.SKUInfo.SKUNumber = LI.ExtraDataClass.ExtraFields["skunumber"].Value;
            }

            // Without an 'SKUInfo' extra field, the UOM, increment and preference members keep
            // their SKUEntry defaults.
            if (LI.ExtraDataClass.ExtraFields["SKUInfo"] != null)
            {
                SKULineExtraField skuExtraField = VALDENORShared.RetrieveSKULineExtraField(LI.ExtraDataClass.ExtraFields["SKUInfo"].Value);

                if (skuExtraField.IsValidSKU)
                {
                    oReturn.SKUInfo.Description = skuExtraField.Description;
                }
                else
                {
                    oReturn.SKUInfo.Description = Strings.InvalidSKU;
                    oReturn.HasError = true;
                }

                oReturn.UOMQuestionName = skuExtraField.UOMQuestionName;
                oReturn.DefaultUOM = skuExtraField.DefaultUOM;
                oReturn.UOM = skuExtraField.CurrentUOM;
                oReturn.AvailableUOM = skuExtraField.AvailableUOM;
                oReturn.OrderIncrement = skuExtraField.OrderIncrement;
                // 0 means, not set, at least 1 is needed to avoid N / 0
                if (oReturn.OrderIncrement == 0 && !oReturn.SKUNotExist)
                {
                    oReturn.OrderIncrement = 1;
                }
                oReturn.Preferences.AddRange(skuExtraField.SKUPreferences);

                //If the SKU has a disallowed attribute, don't show qty rows and stop validation.
                if (!string.IsNullOrEmpty(LI.Limitations))
                {
                    // Any hard-stop limitation marks the SKU invalid, even when its extra field
                    // says it is valid.
                    foreach (Limitations oLimitation in Limitations.LoadSerialization(LI.Limitations))
                    {
                        if (oLimitation.IsHardStop)
                        {
                            oReturn.SKUInfo.Description = Strings.InvalidSKU;
                            oReturn.HasError = true;

                        }
                    }
                }
            }

            oReturn.DealerPirce = LI.DealerPrice;
            // Qty follows the master's quantity, not the first line item's.
            oReturn.Qty = lim.Quantity;

            return oReturn;
        }
        /// <summary>
        /// This method updates the line of the SKU entry from the iGrid.
        /// </summary>
        private void UpdateSKUEntryLine(iGRow row)
        {
            SKUEntry skuData = (SKUEntry)row.Tag;
            if (skuData != null)
            {
                //skuData will have no part number if it's a non-valid SKU, but we do need to show it to the user
                if (!string.IsNullOrEmpty(skuData.SKUInfo.SKUNumber))
                {
                    row.Cells[ColKeySKUNumber].Value = skuData.SKUInfo.SKUNumber;

                    //If LIM is not null and the SKUNumber does not exist in database that means the SKU was deleted from database. We
                    //need to inform the user if its a new added SKU or the SKU was deleted after the quote was saved.
                    if (IsSKUNumberDeleted(skuData.SKUInfo.SKUNumber))
                    {
                        // A number missing from the SKU table clears the row and drops its child
                        // rows, and nothing below runs for it.
                        UpdateSKUDoesNotExistRow(row);
                        return;
                    }

                    if (skuData.SKUNotExist)//When 'New SKU' is selected, cell value is null. NOt null only if SKU deleted in database
                    {
                        row.Cells[ColKeyDescription].Value = string.Empty;
                        skuData.SKUNotExist = false;
                    }
                }

                // From here on the row is refreshed from skuData. The UOM dropdown is built per
                // cell from AvailableUOM, so each SKU offers only its own units and the
                // column-wide list does not apply to this cell.
                row.Cells[ColKeyQuantity].Value = skuData.Qty;
                //Create dropdown for 'AvailableUOM' collection
                iGDropDownList dropDownList = new iGDropDownList();
                string defaultUOMName = null;
                string displayValue = null;
                foreach (KeyValuePair<string, string> option in skuData.AvailableUOM)
                {
                    iGDropDownListItem ddlItem = new iGDropDownListItem(option.Key, option.Value);
                    dropDownList.Items.Add(ddlItem);
                    if (option.Key == skuData.UOM)
                    {
                        defaultUOMName = option.Key;
                        displayValue = option.Value;
                    }
                }
                row.Cells[ColKeyUOM].DropDownControl = dropDownList;
                // This stays null when the current UOM is not among the available keys, which
                // leaves the UOM cell blank.
                row.Cells[ColKeyUOM].Value = defaultUOMName;
                // -1, or 0 on an entry without a LIM, shows as an empty cell instead of a number.
                row.Cells[ColKeyOrderIncrement].Value = skuData.OrderIncrement == -1
                    || (skuData.LIM == null && skuData.OrderIncrement == 0) 
                    ? string.Empty : skuData.OrderIncrement.ToString();
                row.Cells[ColKeyDescription].Value = skuData.SKUInfo.Description;//If the part is invalid, -Not Available-
                // The price is formatted as currency with the current culture.
                row.Cells[ColKeyDealerPrice].Value = skuData.DealerPirce.ToString("c");

                // FindNextRowOfKey returns -1 when this is the last line row, so bInsertRow is
                // then false and child rows are appended. Otherwise they are inserted just before
                // the next line row.
                int nextRowIndex = FindNextRowOfKey(row.Index, SKUGrid.Rows.Count - 1, RowKeyLineItem);
                // Check if row is a freshly added row from the 'Add' button.
                bool bInsertRow = row.Index < nextRowIndex;

                // Delete any extra rows.
                nextRowIndex = DeleteSKUAdditionalRows(row.Index, nextRowIndex, RowKeyIncrementGroup, RowKeyIncrementInfoTitle, RowKeyIncrementInfo);
                // Each call returns the next-line index minus the rows it removed. The following
                // calls and the inserts below therefore still point just past this SKU's remaining
                // children.
                nextRowIndex = DeleteSKUAdditionalRows(row.Index, nextRowIndex, RowKeyUOMGroup, RowKeyUOMInfoTitle, RowKeyUOMInfo);
                nextRowIndex = DeleteSKUAdditionalRows(row.Index, nextRowIndex, RowKeyPreferenceGroup, RowKeyPreferenceInfoTitle, RowKeyPreferenceInfo);

                // UOM rows and order-increment rows never show together, and a UOM that differs
                // from the default wins. DefaultUOM is compared with the display text of the
                // current UOM, and displayValue stays null when UOM is not a key of AvailableUOM.
                // Example: Qty 7 with OrderIncrement 3 leaves 7 % 3 = 1, so the increment rows
                // appear.
                if (skuData.DefaultUOM != displayValue)
                {
                    // Create UOM info group rows.
                    nextRowIndex = CreateUOMRows(skuData, displayValue, nextRowIndex, bInsertRow);
                }
                else if (skuData.Qty % skuData.OrderIncrement != 0 && skuData.LIM != null)
                {
                    // Create OrderIncrementGroup rows.
                    nextRowIndex = CreateOrderIncrementRows(skuData, nextRowIndex, bInsertRow);
                }

                // Create Preference info group rows
                // If needed.
                CreatePreferenceRows(skuData, nextRowIndex, bInsertRow);

                // Always make sure the Row groups are expanded.
                row.Expanded = true;
            }
        }
        /// <summary>
        /// This method updates the row if SKU does not exist.
        /// </summary>
        private void UpdateSKUDoesNotExistRow(iGRow row)
        {
            //Mark the SKU as it doesn't exist anymore, so we can verify it at validation and data export methods
            ((SKUEntry)row.Tag).SKUNotExist = true;
            ((SKUEntry)row.Tag).HasError = true;

            row.Cells[ColKeyUOM].Value = string.Empty;
            row.Cells[ColKeyQuantity].Value = string.Empty;
            row.Cells[ColKeyOrderIncrement].Value = string.Empty;
            row.Cells[ColKeyDealerPrice].Value = string.Empty;

            // Child rows run up to the next line row, or to the grid's end when none follows, and
            // are removed from the bottom up.
            int nextRowIndex = FindNextRowOfKey(row.Index, SKUGrid.Rows.Count - 1, RowKeyLineItem);
            if (nextRowIndex < 0)
            {
                nextRowIndex = SKUGrid.Rows.Count;
            }

            // Delete all child rows.
            for (int i = nextRowIndex - 1; i > row.Index; i--)
            {
                SKUGrid.Rows.RemoveAt(i);
            }

            //Keep LIM so user can recover it if SKU was deleted by mistake and verify if there is an orderplaced ID. Delete SKU row and SKU Index.
            if (((SKUEntry)row.Tag).LIM != null)
            {
                // The LIM is queued before it is cleared, so Accept removes it from the quote
                // while this row adds nothing back.
                SKUEntry entry = new SKUEntry();
                entry.LIM = ((SKUEntry)row.Tag).LIM;
                m_oDeletedSKUEntries.Add(entry);
            }

            //LIM needs to be set to null so it doesn't get added again in the quote
            ((SKUEntry)row.Tag).LIM = null;
        }
        /// <summary>
        /// This method is used for adding the preference rows to SKU details grid.
        /// </summary>
        /// <param name="oSKUEntry">SKUEntry as a parameter.</param>
        /// <param name="iNextSKURow">The parameter for the current line item which in the SKU details grid.</param>
        /// <param name="bInsertRow">This is the paratmeter used to insert the preference row.</param>
        private void CreatePreferenceRows(SKUEntry oSKUEntry, int iNextSKURow, bool bInsertRow)
        {
            // Keep track of whether a Title bar has already been added. It only
            // needs to be added once, then all preferences after it need to be the
            // children of the infoRow.
            bool bAddedInfoRowTitle = false;

            // The group and title rows are added once, before the first preference, and an empty
            // preference list adds nothing. With insertion each row goes directly after the
            // previous one: starting at 5, the group goes to 5, the title to 6 and the preferences
            // to 7 onward. This method returns no index, which is why UpdateSKUEntryLine calls it
            // last.
            iGRowPattern prefInfoRowPattern = this.m_InfoRowPattern.Clone();
            prefInfoRowPattern.Key = FormSKUEntry.RowKeyPreferenceInfoTitle;

            iGRowPattern prefRowPattern = this.m_InfoRowPattern.Clone();
            prefRowPattern.Key = FormSKUEntry.RowKeyPreferenceInfo;

            foreach (SKUPreferences pref in oSKUEntry.Preferences)
            {
                if (!bAddedInfoRowTitle)
                {
                    // Add the group row and the preference title headers.
                    iGRowPattern groupRowPattern = this.m_GroupRowPattern.Clone();
                    groupRowPattern.Key = FormSKUEntry.RowKeyPreferenceGroup;
                    AddOrInsertRow(bInsertRow, iNextSKURow, groupRowPattern).RowTextCell.Value = Strings.Preferences;
                    // Add Preference Title, don't add it again
                    iGRow infoHeaderRow = AddOrInsertRow(bInsertRow, ++iNextSKURow, prefInfoRowPattern);
                    infoHeaderRow.Cells[0].Value = Strings.PreferenceQuestion;
                    infoHeaderRow.Cells[1].Value = Strings.PreferenceAnswer;
                    infoHeaderRow.Cells[2].Value = Strings.CurrentAnswer;
                }
                bAddedInfoRowTitle = true;
                // Add the individual preference rows.
                // Setup the pattern of the row that is about to be created.
                iGRow prefInfoRow = AddOrInsertRow(bInsertRow, ++iNextSKURow, prefRowPattern);
                prefInfoRow.Cells[0].Value = pref.QuestionName;
                prefInfoRow.Cells[1].Value = pref.PreferenceAnswer;
                prefInfoRow.Cells[2].Value = pref.CurrentAnswer;
            }
            if (bAddedInfoRowTitle)
            {
                // If any of the SKU Rows were added or inserted then make
                // sure the headers are autosized correctly.
                SKUGrid.Cols[FormSKUEntry.ColKeySKUNumber].AutoWidth();
                SKUGrid.Cols[FormSKUEntry.ColKeyQuantity].AutoWidth();
            }
        }

        /// <summary>
        /// This method is used for create order increment rows.
        /// </summary>
        /// <param name="oSKUEntry">SKUEntry a parameter</param>
        /// <param name="iNextSKURow">nextSKURow as a parameter</param>
        /// <param name="bInsertRow">The parameter to insert row.</param>
        private int CreateOrderIncrementRows(SKUEntry oSKUEntry, int iNextSKURow, bool bInsertRow)
        {
            // Adds a group row, a title row and one value row, and returns the index just past
            // them. Example: starting at 5, rows go to 5, 6 and 7, and 8 is returned.
            iGRowPattern groupRowPattern = this.m_GroupRowPattern.Clone();
            groupRowPattern.Key = FormSKUEntry.RowKeyIncrementGroup;

            iGRowPattern incrementInfoRowPattern = this.m_InfoRowPattern.Clone();
            incrementInfoRowPattern.Key = FormSKUEntry.RowKeyIncrementInfoTitle;

            iGRowPattern incrementRowPattern = this.m_InfoRowPattern.Clone();
            incrementRowPattern.Key = FormSKUEntry.RowKeyIncrementInfo;

            AddOrInsertRow(bInsertRow, iNextSKURow, groupRowPattern).RowTextCell.Value = Strings.OrderIncrement;

            iGRow infoHeaderRow = AddOrInsertRow(bInsertRow, ++iNextSKURow, incrementInfoRowPattern);
            infoHeaderRow.Cells[0].Value = Strings.CurrentQty;
            infoHeaderRow.Cells[1].Value = Strings.OrderIncrement;

            iGRow prefInfoRow = AddOrInsertRow(bInsertRow, ++iNextSKURow, incrementRowPattern);
            prefInfoRow.Cells[0].Value = oSKUEntry.Qty;
            prefInfoRow.Cells[1].Value = oSKUEntry.OrderIncrement;

            return ++iNextSKURow;
        }
        /// <summary>
        /// This method is used for create UOM rows.
        /// </summary>
        /// <param name="skuEntry">SKUEntry as a parameter</param>
        /// <param name="displayValue">The parameter of the cell display value, it's the represented as value to the customer instead of the sort name.</param>
        /// <param name="nextSKURow">The parameter for the line item of the details grid.</param>
        /// <param name="insertRow">Restrict to insert.</param>.
        private int CreateUOMRows(SKUEntry skuEntry, string displayValue, int nextSKURow, bool insertRow)
        {
            // Same layout as the order-increment rows, comparing the default UOM with the current
            // UOM's display text.
            iGRowPattern groupRowPattern = this.m_GroupRowPattern.Clone();
            groupRowPattern.Key = FormSKUEntry.RowKeyUOMGroup;

            iGRowPattern uomInfoRowPattern = this.m_InfoRowPattern.Clone();
            uomInfoRowPattern.Key = FormSKUEntry.RowKeyUOMInfoTitle;

            iGRowPattern uomRowPattern = this.m_InfoRowPattern.Clone();
            uomRowPattern.Key = FormSKUEntry.RowKeyUOMInfo;

            AddOrInsertRow(insertRow, nextSKURow, groupRowPattern).RowTextCell.Value = Strings.UnitOfMeasure;

            iGRow infoHeaderRow = AddOrInsertRow(insertRow, ++nextSKURow, uomInfoRowPattern);
            infoHeaderRow.Cells[0].Value = Strings.DefaultUOM;
            infoHeaderRow.Cells[1].Value = Strings.CurrentUOM;

            iGRow prefInfoRow = AddOrInsertRow(insertRow, ++nextSKURow, uomRowPattern);
            prefInfoRow.Cells[0].Value = skuEntry.DefaultUOM;
            prefInfoRow.Cells[1].Value = displayValue;
            return ++nextSKURow;
        }
        /// <summary>
        /// This method is used for deletion of SKU details grid rows.
        /// </summary>
        /// <param name="currentSKURowIndex">Teh current row index of the details grid.</param>
        /// <param name="nextSKURowIndex">The next index of the row to delete.</param>
        /// <param name="groupKey">To check the group keys by the parameter.</param>
        /// <param name="infoTitleKey">To verify the key of the information</param>
        /// <param name="infoLineKey">The key of the line information.</param>
        private int DeleteSKUAdditionalRows(int currentSKURowIndex, int nextSKURowIndex, string groupKey, string infoTitleKey, string infoLineKey)
        {
            // -1 means this SKU is the last line row, so the search runs to the final row.
            if (nextSKURowIndex < 0)
            {
                nextSKURowIndex = SKUGrid.Rows.Count - 1;
            }
            List<int> rowsToDelete = new List<int>();

            // Delete any info rows of the group.
            int groupRowIndex = FindNextRowOfKey(currentSKURowIndex, nextSKURowIndex, groupKey);
            // Matches always lie after currentSKURowIndex, so any hit is above 0 and -1 means the
            // group is absent.
            if (groupRowIndex > 0)
            {
                int infoTitleRow = FindNextRowOfKey(groupRowIndex, nextSKURowIndex, infoTitleKey);
                if (infoTitleRow > 0)
                {
                    // The whole block from the group row to the last info row is removed, title
                    // included. If no info row follows the title, lastInfoRow is -1 and nothing is
                    // removed.
                    int lastInfoRow = FindLastRowOfKey(infoTitleRow, nextSKURowIndex, infoLineKey);

                    for (int i = groupRowIndex; i <= lastInfoRow; i++)
                    {
                        if (!rowsToDelete.Contains(i))
                        {
                            rowsToDelete.Add(i);
                        }
                    }
                    rowsToDelete.Sort();

                    // Removing from the highest index down keeps the remaining indexes valid. Each
                    // removal moves the next line row up by one, and the returned index reflects
                    // that.
                    for (int i = rowsToDelete.Count - 1; i >= 0; i--)
                    {
                        SKUGrid.Rows.RemoveAt(rowsToDelete[i]);
                        nextSKURowIndex--;
                    }
                }
            }
            return nextSKURowIndex;
        }
        /// <summary>
        /// This method is used to handle the validation of SKU Information.
        /// </summary>
        /// <param name="row">row as a parameter</param>
        private void ValidateSKUInfo(iGRow row)
        {
            // Make sure that row is not null which sometimes happens after an SKU
            // is deleted.
            if (row.Cells[0] != null && row.Cells[0].Value != null)
            {
                iGCellStyle errorStyle = new iGCellStyle();
                errorStyle.BackColor = Color.Khaki;
                iGCellStyle normalRowStyle = new iGCellStyle();
                normalRowStyle.BackColor = Color.White;

                bool bDuplicateRowFound = false;

                // Rows already in error keep their error and are not checked for duplicates or
                // UOM.
                SKUEntry entry = row.Tag as SKUEntry;
                // Check if sku has an error
                if ((entry != null && entry.HasError))
                {
                    // Set the row as invalid.
                    row.Cells[ColKeyDescription].Style = errorStyle;

                    if (entry.SKUNotExist)
                    {
                        //Show SKUDoesNotExist message on Description column
                        row.Cells[ColKeyDescription].Value = Strings.SKUDoesNotExist;
                    }

                    return;
                }

                // Only later rows are flagged: a number matching an earlier row marks this row,
                // never the earlier one. Example: the same SKU on rows 0 and 3 flags row 3 only.
                foreach (iGRow tmpRow in SKUGrid.Rows)
                {
                    // If it's not the current row check for duplicate SKUs.
                    if (tmpRow.Index != row.Index && tmpRow.Cells[0] != null && tmpRow.Cells[0].Value != null)
                    {
                        // Check for duplicate SKUs of an earlier row.
                        if (row.Cells[0].Value.ToString() == tmpRow.Cells[0].Value.ToString() && row.Index > tmpRow.Index)
                        {
                            bDuplicateRowFound = true;
                            row.Cells[ColKeyDescription].Value = Strings.DuplicateSKU;

                            if (entry == null)
                            {
                                // An entry is created when missing so the error flag has somewhere
                                // to be stored.
                                row.Tag = new SKUEntry();
                            }

                            // Set the row as invalid.
                            ((SKUEntry)row.Tag).HasError = true;
                            row.Cells[ColKeyDescription].Style = errorStyle;
                        }
                    }
                }

                // If we haven't found a duplicate SKU then reset the row to a valid-looking style.
                if(!bDuplicateRowFound)
                {
                    // With no duplicate the style is reset, and ValidateUOM may still set an
                    // error.
                    row.Cells[ColKeyDescription].Style = normalRowStyle;

                    ValidateUOM(row);
                }
            }
        }
        /// <summary>
        /// This method is used to validate UOM (Current UOM) before saving.
        /// </summary>
        /// <param name="row"></param>
        private void ValidateUOM(iGRow row)
        {
            iGCellStyle errorStyle = new iGCellStyle();
            errorStyle.BackColor = Color.Khaki;

            SKUEntry skuEntry = row.Tag as SKUEntry;
            // An empty current UOM is an error. One that differs from the default is only
            // highlighted and does not set HasError.
            if (skuEntry != null && skuEntry.LIM != null && !skuEntry.HasError)
            {
                //Current UOM does not have a value, show error message
                if (string.IsNullOrEmpty(skuEntry.UOM))
                {
                    row.Cells[ColKeyDescription].Value = Strings.AUOMIsRequired;
                    row.Cells[ColKeyDescription].Style = errorStyle;
                    skuEntry.HasError = true;
                }
                else if (skuEntry.UOM != skuEntry.DefaultUOM)
                {
                    row.Cells[ColKeyDescription].Style = errorStyle;
                }
            }
        }
        /// <summary>
        /// Walks through the list of configurators and creates a caller for the newest window and door configurator.
        /// </summary>
        private CallConfigurator CreateCallConfigurator()
        {
            // Uses the newest window-and-door configurator and throws when none is found. Every
            // configurator is registered by ConfiguratorID, and Hashtable.Add throws if two share
            // an ID.
            Guid wdConfigID = m_oAppObject.DataAccess.GetConfiguratorID(ConfiguratorTypes.WindowAndDoor);
            ConfiguratorStruct newestWDConfigurator = m_oAppObject.DataAccess.GetNewestVersion(wdConfigID);

            if (newestWDConfigurator == null)
            {
                throw new Exception("The latest window and door configurator version could not be determined.");
            }

            ConfiguratorStructList allConfigs = m_oAppObject.DataAccess.GetAllConfigurators(true);
            Hashtable htbCollections = new Hashtable();

            foreach (ConfiguratorStruct configurator in allConfigs)
            {
                htbCollections.Add(configurator.ConfiguratorID, configurator);
            }

            return new CallConfigurator(newestWDConfigurator, m_oAppObject, m_oProgrammingPoints, m_oQuote, htbCollections)
            {
                RemoteMode = false,
                UseLatestPK = true
            };
        }
        /// <summary>
        /// Create a new line item master using the SKU number.
        /// </summary>
        /// <param name="SKUNumber">The number from which to create a LIM.</param>
        private clsLineItemMaster NewLineItemMasterFromSKUNumber(string SKUNumber)
        {
            try
            {
                clsLineItemMaster newLIM = new clsLineItemMaster();
                newLIM.Quantity = 1;
                newLIM.CallConfiguratorOnQtyChange = m_oAppObject.AppConfig.CallConfiguratorOnQtyChange;
                //Set the brand ID
                newLIM.BrandID = AlviLin.VALDENORCustomConfiguration.MittenBrandID;

                //Call to our version of the routine since ProgrammingPoints is not being
                //called via programming points in this case:
                CallConfiguratorNewParams oCallConfigNewParams = new CallConfiguratorNewParams()
                {
                    LineItemMaster = newLIM,
                    WindowSetID = DefaultWindowsetID
                };

                // The quote's ExtraFields[0] carries the SKU number only for the call below, and
                // the finally block clears it even if the call throws.
                m_oQuote.ExtraFields[0] = SKUNumber;
                CallConfigurator.NewLineItemMasterFromWindowSetID(oCallConfigNewParams);
                // The call may hand back a different LIM, so Number, NumberLocked and
                // CallConfiguratorOnQtyChange are set on the returned one.
                newLIM = oCallConfigNewParams.LineItemMaster;
                newLIM.Number = FormSKUEntry.DefaultLineNumber;
                newLIM.NumberLocked = false;
                newLIM.CallConfiguratorOnQtyChange = m_oAppObject.AppConfig.CallConfiguratorOnQtyChange;
                return newLIM;
            }
            finally
            {
                //Clear from the quote as it is not longer needed.
                m_oQuote.ExtraFields[0] = null;
            }
        }
        /// <summary>
        /// This is the event to resolve the assemblies attached to this application.
        /// </summary>
        private Assembly currentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            // Only requests for ClassLibrary, not its resource assemblies, are redirected to the
            // copy under Configurators\PP\pp1 beside this assembly. Everything else returns null
            // and resolves as usual.
            string sAssemblyName = args.Name.ToLowerInvariant();
            // Specifically load the ClassLibrary from the configurators dir.
            if (sAssemblyName.StartsWith("classlibrary") && !sAssemblyName.Contains("resources"))
            {
                string strConfigDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                strConfigDir = strConfigDir + @"\Configurators\PP\pp1\ClassLibrary.dll";

                if (File.Exists(strConfigDir))
                {
                    return Assembly.LoadFile(strConfigDir);
                }
            }
            return null;
        }
        /// <summary>
        /// This method is used to add rows into the details grid.
        /// </summary>
        /// <param name="SKUEntry">The SKU entry.</param>
        /// <param name="FromAddBtn">A boolean type value, true if the row is added by toolbar add button.</param>
        private void AddRow(SKUEntry SKUEntry, bool FromAddBtn)
        {
            // Don't add a new empty row if the last row is still empty.
            if (SKUEntry == null && SKUGrid.Rows.Count > 0 && !FromAddBtn 
                    && SKUGrid.Rows[SKUGrid.Rows.Count - 1].Cells[ColKeySKUNumber].Value == null)
            {
                // This is reached from Tab or loading when the last SKU cell is empty, so repeated
                // Tabs add no further rows. The Add button skips this check and always adds a row.
                return;
            }

            iGRow skuRow = SKUGrid.Rows.Add(m_SKUEntryRowPattern);
            skuRow.Tag = SKUEntry;
            
            // A row without an entry stays blank until a SKU is typed.
            if (SKUEntry != null)
            {
                UpdateSKUEntryLine(skuRow);
                ValidateSKUInfo(skuRow);
            }
        }
        /// <summary>
        /// With insertRow true the new row takes index rowBefore and pushes later rows down.
        /// Otherwise rowBefore is ignored and the row goes to the end.
        /// </summary>
        private iGRow AddOrInsertRow(bool insertRow, int rowBefore, iGRowPattern rowPattern)
        {
            if (insertRow)
            {
                return SKUGrid.Rows.Insert(rowBefore, rowPattern);
            }
            else
            {
                return SKUGrid.Rows.Add(rowPattern);
            }
        }
        /// <summary>
        /// Returns distinct row indexes in selection order, unsorted. In cell selection mode they
        /// come from the selected cells.
        /// </summary>
        private List<int> GetSelectedRows()
        {
            List<int> selectedRows;
            if (SKUGrid.SelectedRows.Count == 0)
            {
                // When in cell selection mode then get all the rows of the selected cells.
                selectedRows = new List<int>(SKUGrid.SelectedCells.Count);
                foreach (iGCell oCell in SKUGrid.SelectedCells)
                {
                    if (!selectedRows.Contains(oCell.RowIndex))
                    {
                        selectedRows.Add(oCell.RowIndex);
                    }
                }
            }
            else
            {
                selectedRows = new List<int>(SKUGrid.SelectedRows.Count);
                foreach (iGRow oSelectedRow in SKUGrid.SelectedRows)
                {
                    selectedRows.Add(oSelectedRow.Index);
                }
            }
            return selectedRows;
        }
        /// <summary>
        /// Searches strictly after currentRowIndex up to maxRowIndex inclusive and returns the
        /// first match, or -1. Callers treat -1 as running to the end of the grid.
        /// </summary>
        private int FindNextRowOfKey(int currentRowIndex, int maxRowIndex, string rowKey)
        {
            for (int i = currentRowIndex + 1; i <= maxRowIndex; i++)
            {
                if (SKUGrid.Rows[i].Key == rowKey)
                {
                    return i;
                }
            }
            return -1;
        }
        /// <summary>
        /// Returns the index of the last row in a contiguous run of rowKey rows after
        /// currentRowIndex. It stops at the first other key once a run has started, and returns -1
        /// if nothing matches up to maxRowIndex inclusive. Example: keys at 5, 6 and 7, then a
        /// different key at 8, return 7.
        /// </summary>
        private int FindLastRowOfKey(int currentRowIndex, int maxRowIndex, string rowKey)
        {
            int lastRowFound = -1;
            for (int i = currentRowIndex + 1; i <= maxRowIndex; i++)
            {
                if (SKUGrid.Rows[i].Key == rowKey)
                {
                    if (lastRowFound == -1)
                    {
                        lastRowFound = i;
                    }
                    else
                    {
                        lastRowFound++;
                    }
                }
                else if (lastRowFound > 0)
                {
                    break;
                }
            }
            return lastRowFound;
        }
        /// <summary>
        /// This decides which lines are exported: any error, a changed preference, a UOM other than
        /// the default, or a quantity that is zero or not a multiple of the order increment.
        /// Example: Qty 5 with increment 2 leaves 5 % 2 = 1 and is exported.
        /// </summary>
        private bool SKUEntryHasValidationError(SKUEntry skuEntry)
        {
            if (skuEntry.HasError) return true;
            if (skuEntry.Preferences.FindAll(p => p.PreferenceAnswer != p.CurrentAnswer).ToList<SKUPreferences>().Count > 0) return true;
            if (skuEntry.DefaultUOM != skuEntry.UOM) return true;
            if (skuEntry.Qty == 0 || skuEntry.Qty % skuEntry.OrderIncrement != 0) return true;

            return false;
        }
        #endregion
    }
}
