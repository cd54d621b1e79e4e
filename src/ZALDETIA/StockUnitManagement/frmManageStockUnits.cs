/*
 * Gives the user one window for finding, adding, editing, copying, bulk-updating and deleting
 * stock units, with all database work going through one SKURemoteDataAccessSQL instance. The
 * constructor fills placeholder captions with the configured stock unit and SKU names, prepares
 * the data access object with the brands the user may see, and seeds the level combo box.
 * Searching fills a checkbox list view, and each row's Tag carries the StockUnitIDAndNumber that
 * the other buttons read back. Edit, copy, double-click and delete each lock a record before
 * working on it and unlock it afterwards. Changing any filter clears the list, so what is shown
 * always matches the current filters.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.StockUnits;
using ZALDETIA.CommonLibrary.Brands;
using ZALDETIA.GeneralUI;
using ZALDETIA.StockUnitDataAccess;
using ZALDETIA.StockUnitManagement.Properties;

///////////////////////////////////////////////////////////////////////////////////////////////////
//
//	Namespace:	 	ZALDETIA.StockUnitManagement
//
//	Class:	 		frmManageStockUnits
//
//	Description:	This class manages the frmManageStockUnits form which is the primary
//                  interface for managing stock units.
//
//	: Inherits		System.Windows.Forms.Form
//
///////////////////////////////////////////////////////////////////////////////////////////////////

namespace ZALDETIA.StockUnitManagement
{
    public class frmManageStockUnits: System.Windows.Forms.Form
    {
        #region Fields

        private System.Windows.Forms.HelpProvider hpHelpProvider;

        /// <summary>
        /// The help provider points at this help file and opens the topic below when the form's
        /// Help button or F1 is used.
        /// </summary>
        private const string HELP_FILE_NAME = "BrabeRen.chm";
        private const string HELP_FILE_TOPIC = "BrabeRen/SKU_Configurator/Manage_Stock_Units_Form.htm";

        /// <summary>
        /// Shared with every edit, update and copy dialog this form opens, so they all work through
        /// the same initialized data access object.
        /// </summary>
        private SKURemoteDataAccessSQL m_oSKURDASQL;

        /// <summary>
        /// Guid.Empty means no client is chosen; btnClient_Click sets it, and btnSearch_Click
        /// passes it to the search.
        /// </summary>
        private Guid m_gCurrentlySelectedClientID;

        private clsApplicationObject m_oAppObject = null;

        /// <summary>
        /// Display names for stock units and SKUs taken from the application configuration; they
        /// fill the {0} placeholders in captions and messages.
        /// </summary>
        private string m_sStockUnitName = "";
        private string m_sSKUName = "";

        #endregion

        #region Designer Generated Code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        

        public frmManageStockUnits(clsApplicationObject AppObject)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            //Setup Help Provider
            hpHelpProvider = new System.Windows.Forms.HelpProvider();
            this.HelpButton = true;
            this.hpHelpProvider.HelpNamespace = HELP_FILE_NAME;
            this.hpHelpProvider.SetHelpKeyword(this, HELP_FILE_TOPIC);
            this.hpHelpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
            this.hpHelpProvider.SetShowHelp(this, true);

            // Search starts with no client filter until one is picked.
            m_gCurrentlySelectedClientID = Guid.Empty;

            m_oAppObject = AppObject;

            m_sStockUnitName = m_oAppObject.AppConfig.SystemNameStockUnit;
            m_sSKUName = m_oAppObject.AppConfig.SystemNameSKU;

            // The designer captions hold format placeholders, and the configured names are put
            // into them here; this must run after InitializeComponent has loaded those texts.
            this.Text = string.Format(this.Text, m_sStockUnitName.ToTitleCase());
            this.gbStockUnits.Text = string.Format(this.gbStockUnits.Text, m_sStockUnitName.ToTitleCase());

            this.lblSKULevel.Text = string.Format(this.lblSKULevel.Text, m_sSKUName.Capitalize());
            this.lblSKUNumber.Text = string.Format(this.lblSKUNumber.Text, m_sSKUName.Capitalize());

            this.clmSKU.Text = string.Format(this.clmSKU.Text, m_sSKUName.ToTitleCase());

            this.chkShowSKUsFromParentClient.Text = string.Format(this.chkShowSKUsFromParentClient.Text, m_sSKUName);
            this.chkShowSKUsFromChildClients.Text = string.Format(this.chkShowSKUsFromChildClients.Text, m_sSKUName);

            // Initialize must run before any other call on this object; it gets the connection
            // string and the brand list allowed for the current user.
            m_oSKURDASQL = new SKURemoteDataAccessSQL();
            m_oSKURDASQL.Initialize(m_oAppObject.RemoteDataAccessSQL.ConnectionString
                                   , null
                                   , m_oAppObject.DataAccess.GetBrandsAllowed(BrandFilterType.BrandsAvailableToUser
                                                                            , m_oAppObject.User.UserID
                                                                            , null
                                                                            , false));
            
            // Each item pairs a display text with the level number sent to the search and compared
            // with StockUnit.StockUnitLevel; 0 is the master level and 1 the line item level.
            cmbSKULevel.Items.Add(new KeyValuePair<string, int>("Line Item Master", 0));
            cmbSKULevel.Items.Add(new KeyValuePair<string, int>("Line Item", 1));
            // The handler is already wired by InitializeComponent, so this raises
            // cmbSKULevel_SelectedIndexChanged and enables Add, Update and Copy for level 0.
            cmbSKULevel.SelectedIndex = 0;

            // Enter starts a search until lsvStockUnits_ItemCheck moves the accept button to Edit.
            this.AcceptButton = this.btnSearch;
            
        }
        #endregion

        #region Events

        /// <summary>
        /// Edits exactly one checked row; with none checked nothing happens, and with two or more a
        /// notice is shown. The record is locked for the user first, and the lock is held while the
        /// modal editor is open. It is released only after the editor closes. A refused lock shows
        /// the locked warning and opens no editor.
        /// </summary>
        private void btnEdit_Click(object sender, EventArgs e)
        {
            if (this.lsvStockUnits.CheckedItems.Count == 1)
            {
                StockUnitIDAndNumber oSUIDN = (StockUnitIDAndNumber)this.lsvStockUnits.CheckedItems[0].Tag;
                if (m_oSKURDASQL.LockStockUnit(oSUIDN.SKUID, m_oAppObject.User.UserID))
                {
                    StockUnit oSU = m_oSKURDASQL.GetStockUnit(oSUIDN.SKUID);

                    // Level 0 opens the master editor, any other level opens the line item editor.
                    if (oSU.StockUnitLevel == 0)
                    {
                        frmEditLineItemMasterStockUnit oEditLIM = new frmEditLineItemMasterStockUnit(m_oSKURDASQL, m_oAppObject);
                        oEditLIM.Icon = this.Icon;
                        oEditLIM.initialize(oSU);
                        oEditLIM.ShowDialog();
                    }
                    else
                    {
                        frmEditLineItemStockUnit oEditLI = new frmEditLineItemStockUnit(m_oSKURDASQL, m_oAppObject);
                        oEditLI.Icon = this.Icon;
                        oEditLI.initialize(oSU);
                        oEditLI.ShowDialog();
                    }
                    m_oSKURDASQL.UnLockStockUnit(oSU.SKUID);
                }
                else
                {
                    MessageBox.Show(StockUnitManagementResource.Strings.ThisRecordIsLockedAndNotAvailableForEditing, StockUnitManagementResource.Strings.Locked, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }
            else if (this.lsvStockUnits.CheckedItems.Count > 1)
            {
                MessageBox.Show(string.Format(StockUnitManagementResource.Strings.OnlyOneStockUnitCanBeEditedAtATime, m_sStockUnitName), StockUnitManagementResource.Strings.Notification, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            
        }

        /// <summary>
        /// Opens the master editor for a new record, so new stock units are always created at level
        /// 0. This matches the Add button being enabled only while level 0 is selected.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            frmEditLineItemMasterStockUnit oEditLIM = new frmEditLineItemMasterStockUnit(m_oSKURDASQL, m_oAppObject);
            oEditLIM.Icon = this.Icon;
            StockUnit oSU = new StockUnit();
            oSU.EffectiveFrom = DateTime.Now;
            // EffectiveTo starts at DateTime.MinValue, and SKUID at -1 instead of an ID read from
            // the database.
            oSU.EffectiveTo = DateTime.MinValue;
            oSU.SKUID = -1;
            oSU.MigrationID = Guid.NewGuid();

            oEditLIM.initialize(oSU);
            oEditLIM.ShowDialog();

            // The list is cleared after the dialog closes, so the user must search again to see
            // the result.
            lsvStockUnits.Items.Clear();
        }

        /// <summary>
        /// Rebuilds the list from the current filters: level, client, the parent and child client
        /// checkboxes, the SKU number text and the line description text.
        /// </summary>
        private void btnSearch_Click(object sender, EventArgs e)
        {
            lsvStockUnits.Items.Clear();

            KeyValuePair<string, int> kvp = (KeyValuePair<string, int>)cmbSKULevel.SelectedItem;
            // -1 as arg two means that this form doesn't care about any filtering other than the search filters
            List<StockUnitIDAndNumber> oIDNumList = m_oSKURDASQL.GetStockUnitIDsSKUNumbers(kvp.Value, new int[]{-1}, m_gCurrentlySelectedClientID, this.chkShowSKUsFromParentClient.Checked, this.chkShowSKUsFromChildClients.Checked, this.txtSKUNumber.Text, this.txtLineDescription.Text);

            foreach (StockUnitIDAndNumber oIDNum in oIDNumList)
            {
                // The columns are SKU number then brand display name, matching clmSKU and
                // clmBrand. The Tag keeps the whole record for the other handlers.
                ListViewItem lsQuoteListItem = new ListViewItem(new string[] {oIDNum.SKUNumber, oIDNum.BrandDisplayName});
                lsQuoteListItem.Tag = oIDNum;
                lsvStockUnits.Items.Add(lsQuoteListItem);
            }
        }

        /// <summary>
        /// Cancelling or closing the picker without a choice leaves SelectedClientNameGuid null,
        /// which clears the client filter. Setting txtClient.Text also clears the list through
        /// txtClient_TextChanged whenever the text changes.
        /// </summary>
        private void btnClient_Click(object sender, EventArgs e)
        {
            frmSelectClient oSelectClient = new frmSelectClient(m_oAppObject.AppConfig, this.Icon, m_oAppObject.RemoteDataAccessSQL, false, false, false);
            oSelectClient.ShowDialog();
            if (oSelectClient.SelectedClientNameGuid != null)
            {
                txtClient.Text = oSelectClient.SelectedClientNameGuid.ClientName;
                m_gCurrentlySelectedClientID = oSelectClient.SelectedClientNameGuid.ClientID;
            }
            else
            {
                txtClient.Text = "";
                m_gCurrentlySelectedClientID = Guid.Empty;
            }
        }

        /// <summary>
        /// Passes every checked row's record to the bulk update dialog; nothing happens when no row
        /// is checked. The list is not refreshed afterwards.
        /// </summary>
        private void btnUpdate_Click(object sender, EventArgs e)
        {
            if (this.lsvStockUnits.CheckedItems.Count > 0)
            {
                List<StockUnitIDAndNumber> oIDNumList = new List<StockUnitIDAndNumber>();
                foreach (ListViewItem item in lsvStockUnits.CheckedItems)
                {
                    oIDNumList.Add((StockUnitIDAndNumber)item.Tag);
                }

                frmUpdateSKUs oUpdateSKUs = new frmUpdateSKUs(oIDNumList, m_oSKURDASQL, m_oAppObject);
                oUpdateSKUs.Icon = this.Icon;
                oUpdateSKUs.ShowDialog();
            }
        }

        /// <summary>
        /// Add, Update and Copy are usable only for level 0; for level 1 only search, edit and
        /// delete remain. The results are cleared because they belong to the old level.
        /// </summary>
        private void cmbSKULevel_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (((KeyValuePair<string, int>)cmbSKULevel.SelectedItem).Value == 0)
            {
                btnAdd.Enabled = true;
                btnUpdate.Enabled = true;
                btnCopy.Enabled = true;
            }
            else
            {
                btnAdd.Enabled = false;
                btnUpdate.Enabled = false;
                btnCopy.Enabled = false;
            }
            lsvStockUnits.Items.Clear();
        }

        /// <summary>
        /// Checks or unchecks every row to match chkAll; each change raises
        /// lsvStockUnits_ItemCheck.
        /// </summary>
        private void chkAll_CheckedChanged(object sender, EventArgs e)
        {
            if (chkAll.Checked)
            {
                for (int i = 0; i < this.lsvStockUnits.Items.Count; i++)
                {
                    this.lsvStockUnits.Items[i].Checked = true;
                }
            }
            else
            {
                for (int i = 0; i < this.lsvStockUnits.Items.Count; i++)
                {
                    this.lsvStockUnits.Items[i].Checked = false;
                }
            }
        }

        /// <summary>
        /// After a Yes answer, deletes each checked record under its own lock. Records whose lock
        /// is refused are skipped and listed by SKU number in one report. For example, if rows A1
        /// and B2 are locked, the report is the message followed by a line for A1 and a line for
        /// B2. Unlocked rows are still deleted.
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (this.lsvStockUnits.CheckedItems.Count > 0)
            {
                if (MessageBox.Show(string.Format(StockUnitManagementResource.Strings.AreYouSureYouWantToDeleteAllOfTheCheckedStockUnits, m_sStockUnitName), StockUnitManagementResource.Strings.Confirmation, MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    bool bLocked = false;
                    string sErrorMessage = string.Format(StockUnitManagementResource.Strings.TheFollowingStockUnitsWereLockedAndCouldNotBeDeleted, m_sStockUnitName);
                    StockUnitIDAndNumber oSUIDN = null;
                    foreach (ListViewItem oListViewItem in this.lsvStockUnits.CheckedItems)
                    {
                        oSUIDN = (StockUnitIDAndNumber)oListViewItem.Tag;
                        if (m_oSKURDASQL.LockStockUnit(oSUIDN.SKUID, m_oAppObject.User.UserID))
                        {
                            // The SKU row and then its associated SKU-to-SKU links are removed
                            // while the lock is held, and only then is the lock released.
                            m_oSKURDASQL.DeleteSKU(oSUIDN.SKUID);
                            m_oSKURDASQL.DeleteAllAssociatedSKUtoSKUs(oSUIDN.SKUID);
                            m_oSKURDASQL.UnLockStockUnit(oSUIDN.SKUID);
                        }
                        else
                        {
                            bLocked = true;
                            sErrorMessage += Environment.NewLine + oSUIDN.SKUNumber;
                        }
                    }
                    if (bLocked)
                    {
                        MessageBox.Show(sErrorMessage, StockUnitManagementResource.Strings.DeletionReport, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
            }
            // When the list had rows, the search is run again so deleted records drop out. This
            // also happens when the user answers No or nothing was checked.
            if (lsvStockUnits.Items.Count >= 1)
            {
                this.btnSearch.Focus();
                btnSearch_Click(sender, e);
            }
        }

        private void cmbBrand_SelectedIndexChanged(object sender, EventArgs e)
        {
            lsvStockUnits.Items.Clear();
        }

        /// <summary>
        /// This and the handlers below clear the results whenever a filter changes, so a later edit
        /// or delete cannot act on rows from an older search.
        /// </summary>
        private void txtClient_TextChanged(object sender, EventArgs e)
        {
            lsvStockUnits.Items.Clear();
        }

        private void chkShowSKUsFromParentClient_CheckedChanged(object sender, EventArgs e)
        {
            lsvStockUnits.Items.Clear();
        }

        private void chkShowSKUsFromChildClients_CheckedChanged(object sender, EventArgs e)
        {
            lsvStockUnits.Items.Clear();
        }

        private void txtSKUNumber_TextChanged(object sender, EventArgs e)
        {
            lsvStockUnits.Items.Clear();
        }

        private void txtLineDescription_TextChanged(object sender, EventArgs e)
        {
            lsvStockUnits.Items.Clear();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Copies one checked record to a client the user picks. CopyStockUnit returns the new
        /// record's SKUID, and 0 is treated as a failed copy. On success the copy is locked and
        /// opened in the editor that matches its level, then unlocked. The list is not refreshed,
        /// so the copy appears only after another search.
        /// </summary>
        private void btnCopy_Click(object sender, EventArgs e)
        {
            if (this.lsvStockUnits.CheckedItems.Count == 1)
            {
                StockUnitIDAndNumber oSUIDN = (StockUnitIDAndNumber)this.lsvStockUnits.CheckedItems[0].Tag;
                ZALDETIA.GeneralUI.frmSelectClient oSelectClient = new frmSelectClient(m_oAppObject.AppConfig, this.Icon, m_oAppObject.RemoteDataAccessSQL, false, false, false);
                oSelectClient.ShowDialog();
                // A cancelled client picker stops the copy before anything is written.
                if (oSelectClient.SelectedClientNameGuid == null)
                {
                    MessageBox.Show(StockUnitManagementResource.Strings.NoValidClientWasSelected, StockUnitManagementResource.Strings.Invalid, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                int oSKUID = m_oSKURDASQL.CopyStockUnit(oSUIDN.SKUID, oSelectClient.SelectedClientNameGuid.ClientID);
                if (oSKUID == 0)
                {
                    MessageBox.Show(StockUnitManagementResource.Strings.ThereWasAProblemWithTheCopy, StockUnitManagementResource.Strings.Invalid, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else if (m_oSKURDASQL.LockStockUnit(oSKUID, m_oAppObject.User.UserID))
                {
                    StockUnit oSU = m_oSKURDASQL.GetStockUnit(oSKUID);

                    if (oSU.StockUnitLevel == 0)
                    {
                        frmEditLineItemMasterStockUnit oEditLIM = new frmEditLineItemMasterStockUnit(m_oSKURDASQL, m_oAppObject);
                        oEditLIM.Icon = this.Icon;
                        oEditLIM.initialize(oSU);
                        oEditLIM.ShowDialog();
                    }
                    else
                    {
                        frmEditLineItemStockUnit oEditLI = new frmEditLineItemStockUnit(m_oSKURDASQL, m_oAppObject);
                        oEditLI.Icon = this.Icon;
                        oEditLI.initialize(oSU);
                        oEditLI.ShowDialog();
                    }
                    m_oSKURDASQL.UnLockStockUnit(oSU.SKUID);
                }
                else
                {
                    MessageBox.Show(StockUnitManagementResource.Strings.ThisRecordIsLockedAndNotAvailableForEditing, StockUnitManagementResource.Strings.Locked, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }
            else if (this.lsvStockUnits.CheckedItems.Count > 1)
            {
                MessageBox.Show(string.Format(StockUnitManagementResource.Strings.CanOnlyCopyOneStockUnitAtATime, m_sStockUnitName), StockUnitManagementResource.Strings.Notification, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// ItemCheck fires before the change, so CurrentValue is the old state and CheckedIndices
        /// still holds the old set. If a row is being checked, or more than one row was checked,
        /// Enter is sent to Edit. Only when the last checked row is being unchecked does Enter go
        /// back to Search. For example, unchecking one of two checked rows sees a count of 2 and
        /// keeps Edit.
        /// </summary>
        private void lsvStockUnits_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (e.CurrentValue == CheckState.Unchecked
                || lsvStockUnits.CheckedIndices.Count > 1)
            {
                this.AcceptButton = this.btnEdit;
            }
            else
            {
                this.AcceptButton = this.btnSearch;
            }
        }

        /// <summary>
        /// Works on the selected row, not on checked rows, and follows the same lock, edit and
        /// unlock steps as btnEdit_Click. When the lock is refused, nothing is shown.
        /// </summary>
        private void lsvStockUnits_DoubleClick(object sender, EventArgs e)
        {
            if (this.lsvStockUnits.SelectedItems.Count == 1)
            {
                StockUnitIDAndNumber oSUIDN = (StockUnitIDAndNumber)this.lsvStockUnits.SelectedItems[0].Tag;
                if (m_oSKURDASQL.LockStockUnit(oSUIDN.SKUID, m_oAppObject.User.UserID))
                {
                    StockUnit oSU = m_oSKURDASQL.GetStockUnit(oSUIDN.SKUID);

                    if (oSU.StockUnitLevel == 0)
                    {
                        frmEditLineItemMasterStockUnit oEditLIM = new frmEditLineItemMasterStockUnit(m_oSKURDASQL, m_oAppObject);
                        oEditLIM.Icon = this.Icon;
                        oEditLIM.initialize(oSU);
                        oEditLIM.ShowDialog();
                    }
                    else
                    {
                        frmEditLineItemStockUnit oEditLI = new frmEditLineItemStockUnit(m_oSKURDASQL, m_oAppObject);
                        oEditLI.Icon = this.Icon;
                        oEditLI.initialize(oSU);
                        oEditLI.ShowDialog();
                    }
                    m_oSKURDASQL.UnLockStockUnit(oSU.SKUID);
                }
            }

        }

        /// <summary>
        /// Loads the full stock unit and returns true when GetSKUPKVendor finds an entry for its
        /// SKUID and BrandID.
        /// </summary>
        private bool SKUISPKVendorSKU(StockUnitIDAndNumber SUIDN)
        {
            StockUnit oSU = m_oSKURDASQL.GetStockUnit(SUIDN.SKUID);
            return (m_oSKURDASQL.GetSKUPKVendor(oSU.SKUID, oSU.BrandID) != null);            
        }



        #endregion

        #region IDisposable Implementation

        /// <summary>
        /// Disposes the designer container only on an explicit Dispose; the base class then
        /// releases the window.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmManageStockUnits));
            this.pnlBottomControls = new System.Windows.Forms.Panel();
            this.pnlMainButtons = new System.Windows.Forms.Panel();
            this.btnCopy = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnDelete = new System.Windows.Forms.Button();
            this.btnEdit = new System.Windows.Forms.Button();
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnUpdate = new System.Windows.Forms.Button();
            this.chkAll = new System.Windows.Forms.CheckBox();
            this.gbFilters = new System.Windows.Forms.GroupBox();
            this.btnSearch = new System.Windows.Forms.Button();
            this.txtClient = new System.Windows.Forms.TextBox();
            this.btnClient = new System.Windows.Forms.Button();
            this.lblWildcardNote = new System.Windows.Forms.Label();
            this.txtLineDescription = new System.Windows.Forms.TextBox();
            this.txtSKUNumber = new System.Windows.Forms.TextBox();
            this.chkShowSKUsFromChildClients = new System.Windows.Forms.CheckBox();
            this.chkShowSKUsFromParentClient = new System.Windows.Forms.CheckBox();
            this.cmbSKULevel = new System.Windows.Forms.ComboBox();
            this.lblLineDescription = new System.Windows.Forms.Label();
            this.lblSKUNumber = new System.Windows.Forms.Label();
            this.lblClient = new System.Windows.Forms.Label();
            this.lblSKULevel = new System.Windows.Forms.Label();
            this.gbStockUnits = new System.Windows.Forms.GroupBox();
            this.lsvStockUnits = new System.Windows.Forms.ListView();
            this.clmSKU = new System.Windows.Forms.ColumnHeader();
            this.clmBrand = new System.Windows.Forms.ColumnHeader();
            this.pnlBottomControls.SuspendLayout();
            this.pnlMainButtons.SuspendLayout();
            this.gbFilters.SuspendLayout();
            this.gbStockUnits.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlBottomControls
            // 
            this.pnlBottomControls.Controls.Add(this.pnlMainButtons);
            this.pnlBottomControls.Controls.Add(this.chkAll);
            resources.ApplyResources(this.pnlBottomControls, "pnlBottomControls");
            this.pnlBottomControls.Name = "pnlBottomControls";
            // 
            // pnlMainButtons
            // 
            this.pnlMainButtons.Controls.Add(this.btnCopy);
            this.pnlMainButtons.Controls.Add(this.btnClose);
            this.pnlMainButtons.Controls.Add(this.btnDelete);
            this.pnlMainButtons.Controls.Add(this.btnEdit);
            this.pnlMainButtons.Controls.Add(this.btnAdd);
            this.pnlMainButtons.Controls.Add(this.btnUpdate);
            resources.ApplyResources(this.pnlMainButtons, "pnlMainButtons");
            this.pnlMainButtons.MinimumSize = new System.Drawing.Size(428, 50);
            this.pnlMainButtons.Name = "pnlMainButtons";
            // 
            // btnCopy
            // 
            resources.ApplyResources(this.btnCopy, "btnCopy");
            this.btnCopy.Name = "btnCopy";
            this.btnCopy.UseVisualStyleBackColor = true;
            this.btnCopy.Click += new System.EventHandler(this.btnCopy_Click);
            // 
            // btnClose
            // 
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.Name = "btnClose";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnDelete
            // 
            resources.ApplyResources(this.btnDelete, "btnDelete");
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // btnEdit
            // 
            resources.ApplyResources(this.btnEdit, "btnEdit");
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.UseVisualStyleBackColor = true;
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // btnAdd
            // 
            resources.ApplyResources(this.btnAdd, "btnAdd");
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnUpdate
            // 
            resources.ApplyResources(this.btnUpdate, "btnUpdate");
            this.btnUpdate.Name = "btnUpdate";
            this.btnUpdate.UseVisualStyleBackColor = true;
            this.btnUpdate.Click += new System.EventHandler(this.btnUpdate_Click);
            // 
            // chkAll
            // 
            resources.ApplyResources(this.chkAll, "chkAll");
            this.chkAll.Name = "chkAll";
            this.chkAll.UseVisualStyleBackColor = true;
            this.chkAll.CheckedChanged += new System.EventHandler(this.chkAll_CheckedChanged);
            // 
            // gbFilters
            // 
            resources.ApplyResources(this.gbFilters, "gbFilters");
            this.gbFilters.Controls.Add(this.btnSearch);
            this.gbFilters.Controls.Add(this.txtClient);
            this.gbFilters.Controls.Add(this.btnClient);
            this.gbFilters.Controls.Add(this.lblWildcardNote);
            this.gbFilters.Controls.Add(this.txtLineDescription);
            this.gbFilters.Controls.Add(this.txtSKUNumber);
            this.gbFilters.Controls.Add(this.chkShowSKUsFromChildClients);
            this.gbFilters.Controls.Add(this.chkShowSKUsFromParentClient);
            this.gbFilters.Controls.Add(this.cmbSKULevel);
            this.gbFilters.Controls.Add(this.lblLineDescription);
            this.gbFilters.Controls.Add(this.lblSKUNumber);
            this.gbFilters.Controls.Add(this.lblClient);
            this.gbFilters.Controls.Add(this.lblSKULevel);
            this.gbFilters.Name = "gbFilters";
            this.gbFilters.TabStop = false;
            // 
            // btnSearch
            // 
            resources.ApplyResources(this.btnSearch, "btnSearch");
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.UseVisualStyleBackColor = true;
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // txtClient
            // 
            resources.ApplyResources(this.txtClient, "txtClient");
            this.txtClient.Name = "txtClient";
            this.txtClient.TextChanged += new System.EventHandler(this.txtClient_TextChanged);
            // 
            // btnClient
            // 
            this.btnClient.Image = global::ZALDETIA.StockUnitManagement.Properties.Resources.asisearch12;
            resources.ApplyResources(this.btnClient, "btnClient");
            this.btnClient.Name = "btnClient";
            this.btnClient.UseVisualStyleBackColor = true;
            this.btnClient.Click += new System.EventHandler(this.btnClient_Click);
            // 
            // lblWildcardNote
            // 
            resources.ApplyResources(this.lblWildcardNote, "lblWildcardNote");
            this.lblWildcardNote.Name = "lblWildcardNote";
            // 
            // txtLineDescription
            // 
            resources.ApplyResources(this.txtLineDescription, "txtLineDescription");
            this.txtLineDescription.Name = "txtLineDescription";
            this.txtLineDescription.TextChanged += new System.EventHandler(this.txtLineDescription_TextChanged);
            // 
            // txtSKUNumber
            // 
            resources.ApplyResources(this.txtSKUNumber, "txtSKUNumber");
            this.txtSKUNumber.Name = "txtSKUNumber";
            this.txtSKUNumber.TextChanged += new System.EventHandler(this.txtSKUNumber_TextChanged);
            // 
            // chkShowSKUsFromChildClients
            // 
            resources.ApplyResources(this.chkShowSKUsFromChildClients, "chkShowSKUsFromChildClients");
            this.chkShowSKUsFromChildClients.Name = "chkShowSKUsFromChildClients";
            this.chkShowSKUsFromChildClients.UseVisualStyleBackColor = true;
            this.chkShowSKUsFromChildClients.CheckedChanged += new System.EventHandler(this.chkShowSKUsFromChildClients_CheckedChanged);
            // 
            // chkShowSKUsFromParentClient
            // 
            resources.ApplyResources(this.chkShowSKUsFromParentClient, "chkShowSKUsFromParentClient");
            this.chkShowSKUsFromParentClient.Name = "chkShowSKUsFromParentClient";
            this.chkShowSKUsFromParentClient.UseVisualStyleBackColor = true;
            this.chkShowSKUsFromParentClient.CheckedChanged += new System.EventHandler(this.chkShowSKUsFromParentClient_CheckedChanged);
            // 
            // cmbSKULevel
            // 
            this.cmbSKULevel.DisplayMember = "Key";
            this.cmbSKULevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSKULevel.FormattingEnabled = true;
            resources.ApplyResources(this.cmbSKULevel, "cmbSKULevel");
            this.cmbSKULevel.Name = "cmbSKULevel";
            this.cmbSKULevel.SelectedIndexChanged += new System.EventHandler(this.cmbSKULevel_SelectedIndexChanged);
            // 
            // lblLineDescription
            // 
            resources.ApplyResources(this.lblLineDescription, "lblLineDescription");
            this.lblLineDescription.Name = "lblLineDescription";
            // 
            // lblSKUNumber
            // 
            resources.ApplyResources(this.lblSKUNumber, "lblSKUNumber");
            this.lblSKUNumber.Name = "lblSKUNumber";
            // 
            // lblClient
            // 
            resources.ApplyResources(this.lblClient, "lblClient");
            this.lblClient.Name = "lblClient";
            // 
            // lblSKULevel
            // 
            resources.ApplyResources(this.lblSKULevel, "lblSKULevel");
            this.lblSKULevel.Name = "lblSKULevel";
            // 
            // gbStockUnits
            // 
            resources.ApplyResources(this.gbStockUnits, "gbStockUnits");
            this.gbStockUnits.Controls.Add(this.lsvStockUnits);
            this.gbStockUnits.Name = "gbStockUnits";
            this.gbStockUnits.TabStop = false;
            // 
            // lsvStockUnits
            // 
            this.lsvStockUnits.CheckBoxes = true;
            this.lsvStockUnits.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.clmSKU,
            this.clmBrand});
            resources.ApplyResources(this.lsvStockUnits, "lsvStockUnits");
            this.lsvStockUnits.Name = "lsvStockUnits";
            this.lsvStockUnits.UseCompatibleStateImageBehavior = false;
            this.lsvStockUnits.View = System.Windows.Forms.View.Details;
            this.lsvStockUnits.DoubleClick += new System.EventHandler(this.lsvStockUnits_DoubleClick);
            this.lsvStockUnits.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.lsvStockUnits_ItemCheck);
            // 
            // clmSKU
            // 
            resources.ApplyResources(this.clmSKU, "clmSKU");
            // 
            // clmBrand
            // 
            resources.ApplyResources(this.clmBrand, "clmBrand");
            // 
            // frmManageStockUnits
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gbStockUnits);
            this.Controls.Add(this.gbFilters);
            this.Controls.Add(this.pnlBottomControls);
            this.Name = "frmManageStockUnits";
            this.pnlBottomControls.ResumeLayout(false);
            this.pnlBottomControls.PerformLayout();
            this.pnlMainButtons.ResumeLayout(false);
            this.gbFilters.ResumeLayout(false);
            this.gbFilters.PerformLayout();
            this.gbStockUnits.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Panel pnlBottomControls;
        private System.Windows.Forms.CheckBox chkAll;
        private System.Windows.Forms.GroupBox gbFilters;
        private System.Windows.Forms.GroupBox gbStockUnits;
        private System.Windows.Forms.Panel pnlMainButtons;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Button btnDelete;
        private System.Windows.Forms.Button btnEdit;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.Button btnUpdate;
        private System.Windows.Forms.TextBox txtClient;
        private System.Windows.Forms.Button btnClient;
        private System.Windows.Forms.Label lblWildcardNote;
        private System.Windows.Forms.TextBox txtLineDescription;
        private System.Windows.Forms.TextBox txtSKUNumber;
        private System.Windows.Forms.Label lblLineDescription;
        private System.Windows.Forms.Label lblSKUNumber;
        private System.Windows.Forms.CheckBox chkShowSKUsFromChildClients;
        private System.Windows.Forms.CheckBox chkShowSKUsFromParentClient;
        private System.Windows.Forms.Label lblClient;
        /// <summary>
        /// Holds KeyValuePair&lt;string, int&gt; items, shown by their Key and read back by their
        /// Value as the stock unit level.
        /// </summary>
        private System.Windows.Forms.ComboBox cmbSKULevel;
        private System.Windows.Forms.Label lblSKULevel;
        private System.Windows.Forms.Button btnSearch;
        private System.Windows.Forms.Button btnCopy;
        /// <summary>
        /// Checkbox list in details view; each item's Tag is the StockUnitIDAndNumber from the last
        /// search.
        /// </summary>
        private System.Windows.Forms.ListView lsvStockUnits;
        private System.Windows.Forms.ColumnHeader clmSKU;
        private System.Windows.Forms.ColumnHeader clmBrand;
        #endregion
    }
}
