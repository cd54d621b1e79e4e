/*
 * A derived dialog supplies Accept and decides what "taking the values" means for its page. The
 * form only routes the buttons. Next and OK both call Accept, and OK skips it when the editor is
 * disabled. Cancel never reaches the subclass, because its DialogResult property closes the form
 * by itself. AcceptButton and CancelButton tie Enter and Escape to OK and Cancel.
 */
using System.Windows.Forms;

namespace ZALDETIA.CommonLibrary.Preferences
{
    /// <summary>
    /// The two-page preferences dialog of a quote (QuotePrefs) and of a contact (FormContactPreferences):
    /// the preferences editor over Next, OK and Cancel. Next takes the page's values and answers Yes, OK takes
    /// them and answers OK (only OK closes a read-only page), Cancel answers Cancel.
    /// </summary>
    public abstract class PreferencesDialog : Form
    {
        private System.ComponentModel.IContainer components = null;
        protected PreferencesEditor ctlPreferences;
        protected Panel pnlButtons;
        protected Button btnNext;
        protected Button btnOK;
        protected Button btnCancel;

        /// <summary>
        /// InitializeComponent creates the protected controls, so a derived constructor can use
        /// them only after this base constructor has run.
        /// </summary>
        protected PreferencesDialog()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>Takes the page's values and closes with Result.</summary>
        protected abstract void Accept(DialogResult Result);

        private void btnNext_Click(object sender, System.EventArgs e)
        {
            Accept(DialogResult.Yes);
        }

        private void btnOK_Click(object sender, System.EventArgs e)
        {
            // A disabled editor means the page is read-only. Its values are not taken, and setting
            // DialogResult alone closes a modal form with OK.
            if (ctlPreferences.Enabled)
                Accept(DialogResult.OK);
            else
                this.DialogResult = DialogResult.OK;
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
            // PreferencesDialog
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(440, 342);
            this.Controls.Add(this.ctlPreferences);
            this.Controls.Add(this.pnlButtons);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.pnlButtons.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
