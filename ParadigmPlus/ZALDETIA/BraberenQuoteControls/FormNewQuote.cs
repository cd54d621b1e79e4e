using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.ParadigmPlus.ProgrammingPoints;

namespace ZALDETIA.BraberenQuoteControls
{
    /// <summary>
    /// Takes the project and quote names of a new quote. Create returns OK (the quote is made at
    /// once); Contact returns Yes and the contact workflow follows (when it is allowed). For a copy
    /// of a parent quote the names start from the parent's.
    /// </summary>
    public class FormNewQuote : Form
    {
        public delegate void OnOpenQuote(QuoteArchiveBaseList quotes, bool importQuote, bool useQuoteCache, bool importQuoteInfoOnly);
        public delegate void OnRunPreloadQuoteControlsThread();

        /// <summary>Raised to open existing quotes instead of making a new one.</summary>
        public event OnOpenQuote OpenQuote;
        /// <summary>Raised when the form shows, so the quote controls can load meanwhile.</summary>
        public event OnRunPreloadQuoteControlsThread RunPreload;

        private readonly ComboBox cboProjectName = new ComboBox { Name = "cboProjectName" };
        private readonly TextBox txtQuoteName = new TextBox { Name = "txtQuoteName" };
        private readonly Button btnCreate = new Button { Name = "btnCreate", Text = "Create" };
        private readonly Button btnContact = new Button { Name = "btnContact" };
        private readonly Button btnCancel = new Button { Name = "btnCancel", Text = "Cancel", DialogResult = DialogResult.Cancel };

        public FormNewQuote(List<string> Projects, string ProjectName, string QuoteName, bool GetValuesFromParent, Guid ClientID, clsQuotation NewQuote,
            bool SkipUserDialog, clsApplicationObject AppObject, AProgrammingPoints ProgrammingPoints, bool AllowContactWorkflow, clsQuotation ParentQuote)
        {
            this.Quote = NewQuote;
            this.ClientID = ClientID;
            this.SkipUserDialog = SkipUserDialog;
            this.QuoteInterface = new NewQuoteInterface(ParentQuote != null);
            this.Text = "New " + AppObject.AppConfig.SystemNameRetailQuoteSingularCaps;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.ShowInTaskbar = false;
            this.ClientSize = new Size(400, 130);
            this.Controls.Add(new Label { Text = "Project name:", Location = new Point(10, 13), AutoSize = true });
            cboProjectName.SetBounds(120, 10, 265, 21);
            if (Projects != null)
                cboProjectName.Items.AddRange(Projects.ToArray());
            cboProjectName.Text = ProjectName;
            this.Controls.Add(new Label { Text = AppObject.AppConfig.SystemNameRetailQuoteSingularCaps + " name:", Location = new Point(10, 43), AutoSize = true });
            txtQuoteName.SetBounds(120, 40, 265, 20);
            txtQuoteName.Text = QuoteName;
            QuoteInterface.Location = new Point(120, 65);
            bool bContactWorkflow = AllowContactWorkflow && !AppObject.AppConfig.DealerSystem;
            // a dealer system has no contacts: the button goes on to the quote preferences
            btnContact.Text = AppObject.AppConfig.DealerSystem ? "Next >" : AppObject.AppConfig.SystemNameContactSingular + " >";
            btnContact.Visible = AllowContactWorkflow;
            btnContact.Click += (s, e) => Accept(DialogResult.Yes);
            btnCreate.Click += (s, e) => Accept(DialogResult.OK);
            btnContact.SetBounds(125, 95, 80, 25);
            btnCreate.SetBounds(215, 95, 80, 25);
            btnCancel.SetBounds(305, 95, 80, 25);
            this.Controls.AddRange(new Control[] { cboProjectName, txtQuoteName, QuoteInterface, btnContact, btnCreate, btnCancel });
            this.AcceptButton = bContactWorkflow ? btnContact : btnCreate;
            this.CancelButton = btnCancel;
            this.Shown += (s, e) => { if (RunPreload != null) RunPreload(); };
        }

        public clsQuotation Quote { get; private set; }
        public string ProjectName { get { return cboProjectName.Text.Trim(); } }
        public string QuoteName { get { return txtQuoteName.Text.Trim(); } }
        public Guid ClientID { get; private set; }
        /// <summary>True when the form is not to be shown (the names given are used).</summary>
        public bool SkipUserDialog { get; private set; }
        /// <summary>True when the caller is to take Quote back from the form.</summary>
        public bool GrabQuoteFromMe { get; private set; }
        /// <summary>A copy is to use the newest catalogue (PK) version.</summary>
        public bool UseLatestPK { get { return QuoteInterface.chkUseLatestPK != null && QuoteInterface.chkUseLatestPK.Checked; } }
        public NewQuoteInterface QuoteInterface { get; private set; }

        /// <summary>Opens existing quotes (found from this form) instead of making a new one.</summary>
        public void RaiseOpenQuote(QuoteArchiveBaseList Quotes)
        {
            if (OpenQuote != null)
                OpenQuote(Quotes, false, false, false);
            this.DialogResult = DialogResult.Cancel;
        }

        private void Accept(DialogResult Result)
        {
            if (this.ProjectName.Length == 0 || this.QuoteName.Length == 0)
            {
                MessageBox.Show(this, "Enter the project and quote names.", this.Text);
                return;
            }
            this.DialogResult = Result;
        }

        /// <summary>The copy options of the form (none for a new quote without a parent).</summary>
        public class NewQuoteInterface : FlowLayoutPanel
        {
            public CheckBox chkDeletedCanceled;
            public CheckBox chkUseLatestPK;

            public NewQuoteInterface(bool HasParent)
            {
                this.Size = new Size(265, 24);
                if (HasParent)
                {
                    chkDeletedCanceled = new CheckBox { Text = "Copy deleted/canceled lines", AutoSize = true };
                    chkUseLatestPK = new CheckBox { Text = "Use latest PK", AutoSize = true };
                    this.Controls.Add(chkDeletedCanceled);
                    this.Controls.Add(chkUseLatestPK);
                }
            }
        }
    }
}
