/*
 * Shows one True/False dropdown for whether a cash deposit is required on a set of pay terms. It
 * reads the starting value through RemoteDataAccess on Load and writes it back when a
 * CashDepositRequiredSaveEvent arrives. Module must be assigned before Load, because the
 * subscription reads it.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using ZALDETIA.CustomUIFramework.Modularity;
using ZALDETIA.CustomUIFramework.Views;
using TelreRex;
using ZALDETIA.ParadigmPlus.RequiredDataEdit.CustomUI;

namespace GalvaBex.CashDepositRules
{
    public class CashDepositRules : UserControl, ICashDepositRulesView, IView
    {
        private string m_sViewName;
        private Guid m_PayTermsID;
        private string m_sSQLServerConnectionString;

        private IContainer components;
        private ComboBox ddlCashDepositRequired;
        private Label lblCashDepositRequired;

        /// <summary>
        /// Falls back to the control's Name, which InitializeComponent sets to
        /// "CashDepositRulesControl", when no view name is assigned or it is empty.
        /// </summary>
        public string ViewName
        {
            get
            {
                if (!String.IsNullOrEmpty(m_sViewName))
                    return m_sViewName;
                return Name;
            }
            set { m_sViewName = value; }
        }
        public IModule Module { get; set; } 

        public CashDepositRules(Guid payTermsID, string sqlServerConnectionString)
        {
            InitializeComponent();
            // Runs after InitializeComponent so the localized text replaces the designer's fixed
            // label text.
            lblCashDepositRequired.Text = Strings.CashDepositRequired;
            m_PayTermsID = payTermsID;
            m_sSQLServerConnectionString = sqlServerConnectionString;
        }

        private void CashDepositRules_Load(object sender, EventArgs e)
        {
            ddlCashDepositRequired.Items.Add(Strings.True);
            ddlCashDepositRequired.Items.Add(Strings.False);
            // False is the default, and the stored flag can only move the selection to True.
            ddlCashDepositRequired.Text = Strings.False;
            if (new RemoteDataAccess().GetCashRequiredFlag(m_sSQLServerConnectionString, m_PayTermsID))
                ddlCashDepositRequired.SelectedItem = Strings.True;
            SubscribeToEvents();
        }

        private void SubscribeToEvents()
        {
            Module.RegionEventAggregator.GetEvent<CashDepositRequiredSaveEvent>().Subscribe(
                (args) =>
                {
                    // The event payload replaces the stored pay terms ID before saving, so this
                    // save and any later ones use that ID; its string form must parse as a Guid or
                    // the constructor throws FormatException.
                    m_PayTermsID = new Guid(args.ToString());
                    Save();
                });
        }
        private void Save()
        {
            var rad = new RemoteDataAccess();
            // Any text other than Strings.True saves as false.
            bool cashDepositRequired = ddlCashDepositRequired.Text == Strings.True ? true : false;
            rad.SaveCashDepositRequired(m_sSQLServerConnectionString, m_PayTermsID, cashDepositRequired);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.ddlCashDepositRequired = new System.Windows.Forms.ComboBox();
            this.lblCashDepositRequired = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // ddlCashDepositRequired
            // 
            this.ddlCashDepositRequired.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right)));
            this.ddlCashDepositRequired.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ddlCashDepositRequired.Location = new System.Drawing.Point(148, 6);
            this.ddlCashDepositRequired.Name = "ddlCashDepositRequired";
            this.ddlCashDepositRequired.Size = new System.Drawing.Size(440, 21);
            this.ddlCashDepositRequired.TabIndex = 17;
            // 
            // lblCashDepositRequired
            // 
            this.lblCashDepositRequired.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblCashDepositRequired.Location = new System.Drawing.Point(8, 8);
            this.lblCashDepositRequired.Name = "lblCashDepositRequired";
            this.lblCashDepositRequired.Size = new System.Drawing.Size(134, 16);
            this.lblCashDepositRequired.TabIndex = 16;
            this.lblCashDepositRequired.Text = "Cash Deposit Required:";
            this.lblCashDepositRequired.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // CashDepositRules
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.ddlCashDepositRequired);
            this.Controls.Add(this.lblCashDepositRequired);
            this.Name = "CashDepositRulesControl";
            this.Size = new System.Drawing.Size(591, 35);
            this.Load += new System.EventHandler(this.CashDepositRules_Load);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
