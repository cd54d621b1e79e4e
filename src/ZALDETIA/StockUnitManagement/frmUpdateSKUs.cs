/*
 * Updates a given list of stock units one at a time when Update is pressed, and each row shows its
 * outcome. For each unit it takes the lock and reads the unit, then runs a temporary line item
 * master built from it through the configurator's update to the latest PK. It then copies the
 * configuration, description and newest version back, saves the unit and releases the lock. Errors
 * and configurator messages become the row's text and do not stop the run.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CallOldParadigm;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.CommonLibrary.StockUnits;
using ZALDETIA.StockUnitDataAccess;
using ZALDETIA.UpdatePK;

namespace ZALDETIA.StockUnitManagement
{
    /// <summary>
    /// Updates the checked stock units: each one's configuration is run through its configurator
    /// on the newest catalogue (PK) version installed, and the unit is saved with that version.
    /// The result of each unit is shown on its row.
    /// </summary>
    public class frmUpdateSKUs : Form
    {
        private SKURemoteDataAccessSQL m_oSKURDASQL;
        private clsApplicationObject m_oAppObject;

        public frmUpdateSKUs(List<StockUnitIDAndNumber> StockUnits, SKURemoteDataAccessSQL SKURDASQL, clsApplicationObject AppObject)
        {
            InitializeComponent();

            m_oSKURDASQL = SKURDASQL;
            m_oAppObject = AppObject;

            // The designer's title "Update {0}s" and header "{0}" both take the configured stock
            // unit name in title case.
            this.Text = string.Format(this.Text, m_oAppObject.AppConfig.SystemNameSKU.ToTitleCase());
            this.clmSKU.Text = string.Format(this.clmSKU.Text, m_oAppObject.AppConfig.SystemNameSKU.ToTitleCase());
            foreach (StockUnitIDAndNumber oIDNum in StockUnits)
            {
                ListViewItem oItem = new ListViewItem(new string[] { oIDNum.SKUNumber, "" });
                // btnUpdate_Click casts this Tag back to get the unit's ID; the result column
                // starts empty.
                oItem.Tag = oIDNum;
                lsvStockUnits.Items.Add(oItem);
            }
        }

        private void btnUpdate_Click(object sender, EventArgs e)
        {
            // Not enabled again, so one opening of the form runs the update once.
            btnUpdate.Enabled = false;
            this.Cursor = Cursors.WaitCursor;
            foreach (ListViewItem oItem in lsvStockUnits.Items)
            {
                try
                {
                    // An exception from one unit, malformed message XML included, becomes that
                    // row's text, and the loop goes on with the next unit.
                    oItem.SubItems[1].Text = UpdateStockUnit((StockUnitIDAndNumber)oItem.Tag);
                }
                catch (Exception err)
                {
                    oItem.SubItems[1].Text = err.Message;
                }
                // The loop runs on the UI thread, so this repaint shows each result as it arrives
                // instead of all at the end.
                lsvStockUnits.Refresh();
            }
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Locks the unit, brings its configuration to the newest catalogue of its configurator type
        /// and saves it; returns the result shown on the unit's row.
        /// </summary>
        private string UpdateStockUnit(StockUnitIDAndNumber IDNum)
        {
            // A unit held by someone else is skipped without an unlock, since this call took no
            // lock on it.
            if (!m_oSKURDASQL.LockStockUnit(IDNum.SKUID, m_oAppObject.User.UserID))
                return StockUnitManagementResource.Strings.Locked;
            // Once the lock is held, the finally releases it on every path: success, a failed
            // configurator run, or an exception.
            try
            {
                StockUnit oSU = m_oSKURDASQL.GetStockUnit(IDNum.SKUID);
                ConfiguratorTypes eType = (ConfiguratorTypes)oSU.ConfiguratorType;
                clsLineItemMaster oLIM = new clsLineItemMaster(1);
                oLIM.ConfiguratorID = m_oAppObject.DataAccess.GetConfiguratorID(eType);
                oLIM.UnitConfiguration = oSU.UnitConfiguration;
                oLIM.Description = oSU.OriginalDescription;
                clsQuotation oQuote = new clsQuotation();
                oQuote.ClientID = oSU.ClientID;

                string sChanges;
                // On failure the unit is not saved, and the row shows the configurator's messages.
                if (!UpdateLineItemsShared.RunConfiguratorForUpdateToLatestPK(ref oLIM, out sChanges, oQuote, m_oAppObject, null, true, true, null, false, WebConfiguratorContext.WinForm))
                    return GetMessages(sChanges);

                // Fills the newest-version table before it is read; a configurator type missing
                // from it leaves the unit's version as it was.
                CallConfigurator.EnsureAppObjectConfiguratorLatestVersionsSet(m_oAppObject);
                int iVersion;
                if (m_oAppObject.ConfiguratorLatestVersions.TryGetValue(eType, out iVersion))
                    oSU.Version = iVersion;
                oSU.UnitConfiguration = oLIM.UnitConfiguration;
                oSU.OriginalDescription = oLIM.Description;
                m_oSKURDASQL.SaveStockUnit(oSU);
                string sMessages = GetMessages(sChanges);
                // Version 7 with messages "A; B" gives "Updated to version 7: A; B"; with no
                // messages it gives just "Updated to version 7".
                return "Updated to version " + oSU.Version + (sMessages.Length > 0 ? ": " + sMessages : "");
            }
            finally
            {
                m_oSKURDASQL.UnLockStockUnit(IDNum.SKUID);
            }
        }

        /// <summary>The texts of the messages in the configurator's message XML, one after another.</summary>
        private static string GetMessages(string MessagesXml)
        {
            List<string> lMessages = new List<string>();
            if (!string.IsNullOrEmpty(MessagesXml))
            {
                XmlDocument oDoc = new XmlDocument();
                oDoc.LoadXml(MessagesXml);
                // Only direct "message" children of the root are read, each adding its Value
                // attribute; messages A and B give "A; B", and null or empty XML gives "".
                foreach (XmlElement oMessage in oDoc.DocumentElement.SelectNodes("message"))
                    lMessages.Add(oMessage.GetAttribute("Value"));
            }
            return string.Join("; ", lMessages.ToArray());
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.lsvStockUnits = new System.Windows.Forms.ListView();
            this.clmSKU = new System.Windows.Forms.ColumnHeader();
            this.clmResult = new System.Windows.Forms.ColumnHeader();
            this.btnUpdate = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lsvStockUnits
            // 
            this.lsvStockUnits.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lsvStockUnits.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.clmSKU,
            this.clmResult});
            this.lsvStockUnits.FullRowSelect = true;
            this.lsvStockUnits.Location = new System.Drawing.Point(12, 12);
            this.lsvStockUnits.Name = "lsvStockUnits";
            this.lsvStockUnits.Size = new System.Drawing.Size(420, 280);
            this.lsvStockUnits.TabIndex = 0;
            this.lsvStockUnits.UseCompatibleStateImageBehavior = false;
            this.lsvStockUnits.View = System.Windows.Forms.View.Details;
            // 
            // clmSKU
            // 
            this.clmSKU.Text = "{0}";
            this.clmSKU.Width = 150;
            // 
            // clmResult
            // 
            this.clmResult.Text = "Result";
            this.clmResult.Width = 250;
            // 
            // btnUpdate
            // 
            this.btnUpdate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnUpdate.Location = new System.Drawing.Point(276, 302);
            this.btnUpdate.Name = "btnUpdate";
            this.btnUpdate.Size = new System.Drawing.Size(75, 23);
            this.btnUpdate.TabIndex = 1;
            this.btnUpdate.Text = "&Update";
            this.btnUpdate.UseVisualStyleBackColor = true;
            this.btnUpdate.Click += new System.EventHandler(this.btnUpdate_Click);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(357, 302);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 2;
            this.btnClose.Text = "&Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // frmUpdateSKUs
            // 
            this.AcceptButton = this.btnUpdate;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(444, 337);
            this.Controls.Add(this.lsvStockUnits);
            this.Controls.Add(this.btnUpdate);
            this.Controls.Add(this.btnClose);
            this.MinimizeBox = false;
            this.Name = "frmUpdateSKUs";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Update {0}s";
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.ListView lsvStockUnits;
        private System.Windows.Forms.ColumnHeader clmSKU;
        private System.Windows.Forms.ColumnHeader clmResult;
        private System.Windows.Forms.Button btnUpdate;
        private System.Windows.Forms.Button btnClose;
        #endregion
    }
}
