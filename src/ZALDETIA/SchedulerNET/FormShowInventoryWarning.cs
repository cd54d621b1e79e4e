/*
 * Shows the parts that block or warn against releasing a master schedule: purchased parts short in
 * inventory, and special order parts not yet received. A caller runs Initialize, which loads both
 * datasets through DisplayData, and can read WarningsFound before showing the form. The toolbar
 * buttons turn the selected rows into purchased-part groups and raise DisplayPurchaseOrder, so the
 * subscriber opens the purchase order editor. When an editor returned for special order parts
 * closes with OK, DisplayData runs again. The AppObject property must also be set, because the
 * special order path takes the user ID from it and not from Initialize.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Globalization;
using ZALDETIA.ApplicationObject;
using ZALDETIA.Errorhandler;
using ZALDETIA.InventoryManager;
using ZALDETIA.CommonLibrary.Scheduling;
using ZALDETIA.SchedulerNET.Data;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Purchasing;

namespace ZALDETIA.SchedulerNET
{
    public partial class FormShowInventoryWarning : Form
    {
        /// <summary>
        /// Attached to the form itself, so pressing F1 opens the release warnings topic in the help
        /// file.
        /// </summary>
        private HelpProvider hpHelpProvider;
        private const string HELP_FILE_NAME = "MasterPoint.chm";
        private const string HELP_FILE_TOPIC = "MasterPoint/Schedules_Module/Release_Warnings.htm";

        private string m_sSessionID = "";
        private SchedulerConfiguration m_oSchedulerConfig;
        private BaseDataAccess m_oDataAccess;
        private DataSet m_dsInventory;
        private DataSet m_dsSpecialOrder;
        private int m_sMasterScheduleID;
        /// <summary>
        /// Set from the user's security right in Initialize; it decides whether OK is shown and
        /// whether messages use the warning or the error icon.
        /// </summary>
        private bool m_UserCanOverride;
        private clsApplicationObject m_oAppObject;
        /// <summary>
        /// Stays false until the first DisplayData finishes, so headers, widths and formats are
        /// applied once and a reload after a purchase order only rebinds data.
        /// </summary>
        private bool m_GridsFormatted = false;

        /// <summary>
        /// Editor returned by the last special order DisplayPurchaseOrder call; non-null means its
        /// FormClosed handler is already attached.
        /// </summary>
        private FormEditPurchaseOrder m_frmPurchaseOrder = null;

        /// <summary>
        /// The subscriber's return value is kept as the open purchase order editor on the special
        /// order path and ignored on the inventory path.
        /// </summary>
        public event DisplayPurchaseOrderHandler DisplayPurchaseOrder;

        public FormShowInventoryWarning()
        {
            InitializeComponent();

            this.hpHelpProvider = new System.Windows.Forms.HelpProvider();
            HelpButton = true;
            hpHelpProvider.HelpNamespace = HELP_FILE_NAME;
            hpHelpProvider.SetHelpKeyword(this, HELP_FILE_TOPIC);
            hpHelpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
            hpHelpProvider.SetShowHelp(this, true);
        }

        /// <summary>
        /// Must run before the form is shown or WarningsFound is read, since it fills the datasets
        /// both depend on.
        /// </summary>
        public void Initialize(string SessionID, SchedulerConfiguration config, BaseDataAccess bda, int MasterScheduleID, clsApplicationObject AppObject)
        {
            m_sSessionID = SessionID;
            m_oSchedulerConfig = config;
            m_oDataAccess = bda;
            m_sMasterScheduleID = MasterScheduleID;
            dgvInventory.AlternatingRowsDefaultCellStyle.BackColor = m_oSchedulerConfig.AlternateRowColor;
            dgvSpecialOrderParts.AlternatingRowsDefaultCellStyle.BackColor = m_oSchedulerConfig.AlternateRowColor;
            m_UserCanOverride = BaseDataAccess.GetUserSecurity(AppObject.User, "MPOverrideReleaseWarnings");

            // Without the right, the form is only informational: the single button that remains
            // returns Cancel.
            if (m_UserCanOverride == false)
            {
                // User cannot override warnings.  Simply close this form
                btnCancel.Text = "Close";
                btnOK.Visible = false;
            }

            DisplayData();
        }

        public clsApplicationObject AppObject
        {
            get { return m_oAppObject; }
            set { m_oAppObject = value; }
        }

        /// <summary>
        /// Reloads both grids and rebuilds the message list from scratch, so it is safe to call
        /// again after a purchase order is saved.
        /// </summary>
        private void DisplayData()
        {
            // The query's table must contain ID, Available and Used columns; the formatting below
            // indexes them by name and fails if one is missing.
            m_dsInventory = m_oDataAccess.GetInventoryPartTotalsUsedFromAssemblySequences(m_sSessionID, m_sMasterScheduleID);

            if (m_GridsFormatted == false)
            {
                // The grid is bound and formatted only on the first call.
                dgvInventory.DataSource = m_dsInventory.Tables[0];
                dgvInventory.Columns["ID"].Visible = false;                
                dgvInventory.Columns["Available"].ToolTipText = "On-hand quantity minus WIP quantity";
                dgvInventory.Columns["Used"].ToolTipText = "Amount to be used by the assemblies released";
                // The format "0.####" trims trailing zeros: 2.5000 shows as 2.5, 3 as 3, and
                // 1.234567 as 1.2346.
                dgvInventory.Columns["Available"].DefaultCellStyle.Format = "0.####";
                dgvInventory.Columns["Used"].DefaultCellStyle.Format = "0.####";
                // The last column fills the remaining width so the grid has no empty band on the
                // right.
                dgvInventory.Columns[dgvInventory.Columns.Count-1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            }

            // Unlike the inventory grid, the special order grid is rebound on every call.
            m_dsSpecialOrder = m_oDataAccess.GetSpecialOrderPartsNotReceivedFromAssemblySequences(m_sSessionID, m_sMasterScheduleID);
            dgvSpecialOrderParts.DataSource = m_dsSpecialOrder.Tables[0];

            if (m_GridsFormatted == false)
            {
                // Every column starts at 80 pixels and the switch then narrows or widens it; any
                // column name without a case is hidden, so a new query column stays invisible
                // until it gets one.
                foreach (DataGridViewColumn dgvC in dgvSpecialOrderParts.Columns)
                {
                    dgvC.Width = 80;
                    switch (dgvC.Name)
                    {
                        case "Code":
                            dgvC.HeaderText = "Part";
                            break;
                        case "SequenceNumber":
                            dgvC.HeaderText = "Sequence #";
                            break;
                        case "PartValue":
                            dgvC.HeaderText = "Qty";
                            dgvC.Width = 50;
                            dgvC.DefaultCellStyle.Format = "0.####";
                            break;
                        case "Quantity":
                            dgvC.HeaderText = "PO Qty";
                            dgvC.Width = 50;
                            dgvC.DefaultCellStyle.Format = "0.####";
                            break;
                        case "ReceivedQuantity":
                            dgvC.HeaderText = "PO Received Qty";
                            dgvC.DefaultCellStyle.Format = "0.####";
                            break;
                        case "ExpectedReceiveDate":
                            dgvC.HeaderText = "Date Expected ";
                            dgvC.Width = 100;
                            dgvC.DefaultCellStyle.Format = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
                            break;
                        case "Cost":
                            dgvC.Width = 50;
                            // Shows at least two and at most four decimals: 12.5 becomes $12.50
                            // and 1.23456 becomes $1.2346.
                            dgvC.DefaultCellStyle.Format = "$0.00##";
                            break;
                        case "Description":
                            dgvC.Width = 100;
                            break;
                        case "Comment":
                            dgvC.Width = 100;
                            break;
                        case "DateRequested":
                            dgvC.HeaderText = "Date Requested";
                            dgvC.Width = 100;
                            dgvC.DefaultCellStyle.Format = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
                            break;
                        case "PromisedDate":
                            dgvC.HeaderText = "Date Promised";
                            dgvC.Width = 100;
                            dgvC.DefaultCellStyle.Format = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
                            break;
                        case "WorkOrderNumber":
                            dgvC.HeaderText = "Work Order #";
                            break;
                        case "PurchaseOrderNumber":
                            dgvC.HeaderText = "PO #";
                            break;
                        // Kept visible at the default width; dgvSpecialOrderParts_CellFormatting
                        // turns its number into a name.
                        case "Status":
                            break;
                        default:
                            dgvC.Visible = false;
                            break;
                    }
                }
            }  

            // Messages and the OK state are reset so a reload does not keep results from the
            // previous pass.
            bool ErrorMessage;
            dvMessages.Rows.Clear();
            ErrorMessage = false;
            btnOK.Enabled = true;

            // With this setting, a special order part without an expected receive date blocks
            // release even for users who may override.
            if (m_oSchedulerConfig.PreventReleaseWithoutSpecialOrderPurchaseOrder)
            {
                // Check to see if any special order parts have no expected receive date.  This would indicate there is no Purchase order for them
                foreach (DataRow dr in m_dsSpecialOrder.Tables[0].Rows)
                {

                    if (dr["ExpectedReceiveDate"] == System.DBNull.Value)
                    {
                        ErrorMessage = true;
                        dvMessages.Rows.Add(new object[] { System.Drawing.SystemIcons.Error, "Special order parts require a purchase order before the assembly can be released." });
                        btnOK.Enabled = false;
                        // One such row is enough; the loop stops so the message appears only once
                        // however many rows lack a date.
                        break;
                    }
                }
            }

            Icon errorIcon;
            errorIcon = null;
            // Users who may override see the remaining messages as warnings; others see them as
            // errors.
            if (m_UserCanOverride)
            {
                errorIcon = SystemIcons.Warning;
            }
            else
            {
                errorIcon = SystemIcons.Error;
            }

            // An empty result removes the tab, so the user only sees tabs that have rows.
            if (m_dsInventory.Tables[0].Rows.Count == 0)
            {
                tcMain.TabPages.Remove(tpInventoryWarning);
            }
            else
            {
                dvMessages.Rows.Add(new object[] { errorIcon, "The purchased parts listed do not have the quantity available in inventory to complete the order." });
            }


            if (m_dsSpecialOrder.Tables[0].Rows.Count == 0)
            {
                tcMain.TabPages.Remove(tpSpecialOrderParts);
            }
            else if( ! ErrorMessage )
            {
                dvMessages.Rows.Add(new object[] { errorIcon, "The special order parts listed have not yet been received." });
            }

            // With no messages, the tab control grows into the message grid's space and the grid
            // is hidden.
            if (dvMessages.Rows.Count == 0)
            {
                tcMain.Height += dvMessages.Height;
                dvMessages.Visible = false;
            }
            else
            {
                // Set the icon column width to be the same width as row height.
                dgvcIcon.Width = dvMessages.Rows[0].Height;
                // Clears the grid's default selection of the first row so no message looks
                // highlighted.
                dvMessages.Rows[0].Selected = false;
            }

            m_GridsFormatted = true;
        }

        public bool WarningsFound
        {
            get
            {
                // True when either dataset has rows; for example, 0 inventory rows and 2 special
                // order rows still count as warnings.
                return (m_dsInventory.Tables[0].Rows.Count > 0 || m_dsSpecialOrder.Tables[0].Rows.Count > 0);
            }
        }

        /// <summary>
        /// Setting DialogResult closes a modally shown form and returns OK to the caller.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Shows the numeric Status as the PurchasedPartStatusEnum member name.
        /// </summary>
        private void dgvSpecialOrderParts_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Cells with a column index of -1 belong to no data column and are skipped.
            if (e.ColumnIndex > -1)
            {
                if (dgvSpecialOrderParts.Columns[e.ColumnIndex].Name == "Status")
                {
                    try 
                    { 
                        // A value that matches no enum member prints as its plain number; DBNull
                        // makes Convert.ToInt32 throw, so empty statuses fall to the catch.
                        e.Value = ((PurchasedPartStatusEnum)Convert.ToInt32(e.Value)).ToString();
                    }
                    catch
                    {
                        e.Value = "";
                    }
                }
            }
        }

        /// <summary>
        /// Builds inventory items from the selected inventory rows and asks the subscriber to open
        /// a new purchase order for them.
        /// </summary>
        private void CreatePurchaseOrder()
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                List<InventoryItem> invitems = new List<InventoryItem>();                    
                // With no rows selected the list stays empty, and the event is still raised with
                // no parts.
                foreach (DataGridViewRow dr in dgvInventory.SelectedRows)
                {
                    // The unboxing cast needs the PartID cell to hold an int exactly; any other
                    // type throws and is reported by the catch below.
                    int ID = (int)dr.Cells["PartID"].Value;
                    InventoryItem item = m_oDataAccess.GetInventoryItem(ID);
                    invitems.Add(item);
                }

                // Without a subscriber the items are fetched but nothing is shown.
                if (DisplayPurchaseOrder != null)
                {
                    List<PurchasedPartsGroup> partsGroups = m_oDataAccess.CreatePurchasedPartsGroupsFromInventoryItem(invitems.Cast<InventoryItem>().ToList(), false, null);
                    DisplayPurchaseOrderEventInfo dpoEventInfo = new DisplayPurchaseOrderEventInfo(0, true, false, null, null, partsGroups, new System.Collections.ArrayList(invitems));
                    DisplayPurchaseOrder(dpoEventInfo);
                }
            }
            catch (Exception exc)
            {
                ErrorHandler eh = new ErrorHandler(exc);
                eh.ShowDialog();
                eh.Dispose();

            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Collects purchased-part groups for the selected special order rows, locks them while the
        /// subscriber opens a purchase order, then releases the locks.
        /// </summary>
        private void CreateSpecialPurchaseOrder()
        {
            try
            {
                // Nothing happens without a selection, and the cursor is not changed.
                if (dgvSpecialOrderParts.SelectedRows.Count > 0)
                {
                    Cursor = Cursors.WaitCursor;
                    List<PurchasedPartsGroup> partGroupsForSelection = new List<PurchasedPartsGroup>();
                    foreach (DataGridViewRow dr in dgvSpecialOrderParts.SelectedRows)
                    {
                        // Status is read as text, so a null cell throws here and lands in the
                        // outer catch.
                        int iSeqNumber = Convert.ToInt32(dr.Cells["PartSequenceID"].Value);
                        string status = dr.Cells["Status"].Value.ToString();

                        PurchasedPartsGroup singleGroupForPart = m_oDataAccess.GetPurchasedPartsGroupFromPartSequenceID(iSeqNumber, -1);
                        // A row is included only when it has no purchase order info rows or its
                        // status text is "3"; other rows are skipped without notice.
                        if (m_oDataAccess.GetPurchaseOrderInfo(iSeqNumber).Rows.Count == 0 || status == "3")
                        {
                            singleGroupForPart.IsNew = true;
                            // Each group is marked new and merged into the combined list instead
                            // of being appended directly.
                            PurchaseLib.MergePurchasedPartWithPurchasedPartGroup(partGroupsForSelection, singleGroupForPart);
                        }
                    }

                    // When no selected row qualifies, no lock is taken and no event is raised.
                    if (partGroupsForSelection.Count > 0)
                    {
                        List<LockInfo> LockInfos = new List<LockInfo>();

                        try
                        {
                            for (int i = 0; i < partGroupsForSelection.Count; i++)
                            {
                                PurchasedPartsGroup ppg = partGroupsForSelection[i];

                                // Each group is locked through the PartSequenceID of its first
                                // purchased part.
                                LockInfo lockInfo = MasterLock.RequestLock(m_oSchedulerConfig, m_oAppObject.User.UserID, "MasterPoint", MasterTables.PurchasedPart, ppg.PurchasedParts[0].PartSequenceID, false, false, false);
                                // A missing or zero lock ID raises an exception with this exact
                                // message, which the catch below matches to show the parts-locked
                                // box instead of the error dialog.
                                if (lockInfo == null || lockInfo.LockID == 0) throw new Exception("MasterLock Failed");

                                //MasterLock the first PartSequenceID in the PurchasedPartGroup to guarantee that the end user will able to save changes.
                                LockInfos.Add(lockInfo);

                                ppg.PartOrder = i + 1; //Part order should be sequence order selected when purchased parts are created.
                            }

                            if (DisplayPurchaseOrder != null)
                            {
                                // The close handler is attached only when no editor is tracked
                                // yet, so one editor never gets it twice.
                                bool boolLeaveOpen = (m_frmPurchaseOrder != null);

                                DisplayPurchaseOrderEventInfo dpoEventInfo = new DisplayPurchaseOrderEventInfo(0, false, false, null, null, partGroupsForSelection, null);
                                // For three groups, PartOrder has already been set to 1, 2 and 3
                                // in selection order.
                                m_frmPurchaseOrder = DisplayPurchaseOrder(dpoEventInfo);

                                if (boolLeaveOpen == false && m_frmPurchaseOrder != null)
                                {
                                    m_frmPurchaseOrder.FormClosed += new FormClosedEventHandler(CurrentPurchaseOrder_FormClosed);
                                }
                            }
                            Cursor = Cursors.Default;
                        }
                        catch (Exception exc)
                        {
                            if (exc.Message.Equals("MasterLock Failed"))
                            {
                                ZALDETIABox.Show("Cannot create new purchase order.\r\nOne or more parts already being edited by another user", "Parts Locked");
                            }
                            else
                            {
                                ErrorHandler eh = new ErrorHandler(exc);
                                eh.ShowDialog();
                                eh.Dispose();
                            }
                        }
                        finally
                        {
                            // Every lock taken, including those taken before a failed request, is
                            // released when this block ends, whether it failed or succeeded.
                            if (LockInfos.Count > 0)
                            {
                                string Connection = m_oSchedulerConfig.FENMEROConnectionString;
                                foreach (LockInfo lockInfo in LockInfos)
                                {
                                    // Releasing uses the connection string from the same
                                    // configuration the locks were requested with.
                                    MasterLock.ReleaseLock(Connection, lockInfo.LockID);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                ErrorHandler eh = new ErrorHandler(exc);
                eh.ShowDialog();
                eh.Dispose();
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Runs when the tracked special order editor closes.
        /// </summary>
        private void CurrentPurchaseOrder_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (m_frmPurchaseOrder != null)
            {
                // Only a saved purchase order reloads the grids, which may drop rows that now have
                // an order.
                if (m_frmPurchaseOrder.DialogResult == DialogResult.OK)
                {
                    DisplayData();
                }
                // Unhooks, disposes and forgets the editor so the next special order attaches the
                // handler again.
                m_frmPurchaseOrder.FormClosed -= new FormClosedEventHandler(CurrentPurchaseOrder_FormClosed);
                m_frmPurchaseOrder.Dispose();
                m_frmPurchaseOrder = null;
            }
        }

        private void tsbtnCreatePurchaseOrder_Click(object sender, EventArgs e)
        {
            CreatePurchaseOrder();
        }

        private void tsbtnCreateSpecialOrder_Click(object sender, EventArgs e)
        {
            CreateSpecialPurchaseOrder();
        }
    }
}
