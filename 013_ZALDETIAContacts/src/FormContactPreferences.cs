using System.Drawing;
using System.Windows.Forms;

using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Preferences;
using ZALDETIA.LocalDataAccess;
using ZALDETIA.ParadigmPlus.ProgrammingPoints;

namespace ZALDETIA.Contacts
{
    /// <summary>
    /// A contact's preferences for its new quotes, in two pages: the quote page (markups, taxes,
    /// freight, labor, disclaimer, markup type), whose Next answers Yes, and the configurator and
    /// pricing-table page (the preference groups of the installed catalogue). ContactsData hands
    /// the contact in and, after OK or Next, back with the edited preferences.
    /// </summary>
    public class FormContactPreferences : Form
    {
        private readonly clsApplicationObject m_oAppObject;
        private ClientsStruct m_oContact;
        private bool m_bQuotePage = true;

        private System.ComponentModel.IContainer components = null;
        private PreferencesEditor ctlPreferences;
        private Panel pnlButtons;
        private Button btnNext;
        private Button btnOK;
        private Button btnCancel;

        public FormContactPreferences(Icon FormIcon, clsApplicationObject AppObject, clsDataAccess LocalDataAccess, AProgrammingPoints ProgrammingPoints)
        {
            InitializeComponent();
            m_oAppObject = AppObject;
            this.Text = AppObject.AppConfig.SystemNameContactSingular + " Preferences";
            if (FormIcon != null)
                this.Icon = FormIcon;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>Which page shows: the quote preferences, or the configurator and pricing-table preferences.</summary>
        public void Initialize(bool QuotePreferences, bool ConfiguratorPreferences)
        {
            m_bQuotePage = QuotePreferences || !ConfiguratorPreferences;
            ctlPreferences.ShowPage(m_bQuotePage, true, true);
            btnNext.Visible = m_bQuotePage;
            this.Text = m_oAppObject.AppConfig.SystemNameContactSingular + (m_bQuotePage ? " Quote Preferences" : " Configurator Preferences");
        }

        /// <summary>The contact: set before the form shows; after OK or Next it carries the edited preferences.</summary>
        public ClientsStruct ContactsData
        {
            get { return m_oContact; }
            set
            {
                m_oContact = value;
                ctlPreferences.MarkupAmt = value.MarginAmtPreference;
                ctlPreferences.MarkupPct = value.MarginPctPreference;
                ctlPreferences.Tax1 = value.Tax1Preference;
                ctlPreferences.Tax2 = value.Tax2Preference;
                ctlPreferences.FreightAmt = value.FreightAmtPreference;
                ctlPreferences.FreightPct = value.FreightPctPreference;
                ctlPreferences.FreightTaxable = value.FreightTaxablePreference;
                ctlPreferences.LaborAmt = value.LaborAmtPreference;
                ctlPreferences.LaborPct = value.LaborPctPreference;
                ctlPreferences.LaborTaxable = value.LaborTaxablePreference;
                ctlPreferences.Disclaimer = value.DisclaimerPreference;
                ctlPreferences.MarkupType = value.MarkupType;
                if (!m_bQuotePage)
                {
                    ctlPreferences.LoadConfiguratorPreferences(PreferenceGroupHelper.LoadGroups(m_oAppObject, PreferenceTypes.Quote, value.ClientID, System.Guid.Empty,
                        m_oAppObject.User, null, m_oAppObject.AppConfig.UseProductGroupDates), value.ConfiguratorPreferences);
                }
            }
        }

        /// <summary>Takes the page's values into the contact and closes with Result.</summary>
        private void Accept(DialogResult Result)
        {
            ClientsStruct oContact = m_oContact;
            if (m_bQuotePage)
            {
                oContact.MarginAmtPreference = ctlPreferences.MarkupAmt;
                oContact.MarginPctPreference = ctlPreferences.MarkupPct;
                oContact.Tax1Preference = ctlPreferences.Tax1;
                oContact.Tax2Preference = ctlPreferences.Tax2;
                oContact.FreightAmtPreference = ctlPreferences.FreightAmt;
                oContact.FreightPctPreference = ctlPreferences.FreightPct;
                oContact.FreightTaxablePreference = ctlPreferences.FreightTaxable;
                oContact.LaborAmtPreference = ctlPreferences.LaborAmt;
                oContact.LaborPctPreference = ctlPreferences.LaborPct;
                oContact.LaborTaxablePreference = ctlPreferences.LaborTaxable;
                oContact.DisclaimerPreference = ctlPreferences.Disclaimer;
                oContact.MarkupType = ctlPreferences.MarkupType;
            }
            else
            {
                oContact.ConfiguratorPreferences = ctlPreferences.ConfiguratorPreferences;
            }
            // the new quote's preferences are made from the contact's configurator preferences
            if (oContact.ConfiguratorPreferences == null)
                oContact.ConfiguratorPreferences = new clsPreferencesList();
            oContact.HavePreferences = true;
            m_oContact = oContact;
            this.DialogResult = Result;
        }

        private void btnNext_Click(object sender, System.EventArgs e)
        {
            Accept(DialogResult.Yes);
        }

        private void btnOK_Click(object sender, System.EventArgs e)
        {
            Accept(DialogResult.OK);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.ctlPreferences = new ZALDETIA.CommonLibrary.Preferences.PreferencesEditor();
            this.pnlButtons = new System.Windows.Forms.Panel();
            this.btnNext = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.pnlButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // ctlPreferences
            // 
            this.ctlPreferences.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctlPreferences.Name = "ctlPreferences";
            // 
            // pnlButtons
            // 
            this.pnlButtons.Controls.Add(this.btnNext);
            this.pnlButtons.Controls.Add(this.btnOK);
            this.pnlButtons.Controls.Add(this.btnCancel);
            this.pnlButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButtons.Name = "pnlButtons";
            this.pnlButtons.Size = new System.Drawing.Size(440, 36);
            // 
            // btnNext
            // 
            this.btnNext.Location = new System.Drawing.Point(190, 6);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(75, 23);
            this.btnNext.Text = "Next >";
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(272, 6);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(354, 6);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.Text = "Cancel";
            // 
            // FormContactPreferences
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(440, 342);
            this.Controls.Add(this.ctlPreferences);
            this.Controls.Add(this.pnlButtons);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormContactPreferences";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.pnlButtons.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
