/*
 * Edits two yes/no options in a modal dialog. The caller sets BlackAndWhite and DimensionLines,
 * calls Initialize to load them into the check boxes, shows the form, and reads the properties
 * back once it closes with OK.
 */
using System;
using System.Windows.Forms;

namespace ZALDETIA.Controls.RenderControl
{
    /// <summary>
    /// Asks how a drawing is saved as an image: black and white, and with or without dimension lines.
    /// </summary>
    public class FormImageOptions : Form
    {
        private CheckBox chkBlackAndWhite;
        private CheckBox chkDimensionLines;
        private Button btnOK;
        private Button btnCancel;

        public FormImageOptions()
        {
            InitializeComponent();
        }

        public bool BlackAndWhite { get; set; }
        public bool DimensionLines { get; set; }

        /// <summary>
        /// Shows the current options in the form.
        /// </summary>
        public void Initialize()
        {
            chkBlackAndWhite.Checked = BlackAndWhite;
            chkDimensionLines.Checked = DimensionLines;
        }

        private void InitializeComponent()
        {
            this.chkBlackAndWhite = new CheckBox();
            this.chkDimensionLines = new CheckBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            this.chkBlackAndWhite.SetBounds(12, 12, 180, 20);
            this.chkBlackAndWhite.Name = "chkBlackAndWhite";
            this.chkBlackAndWhite.Text = "Black and white";
            this.chkDimensionLines.SetBounds(12, 36, 180, 20);
            this.chkDimensionLines.Name = "chkDimensionLines";
            this.chkDimensionLines.Text = "Dimension lines";
            this.btnOK.SetBounds(36, 66, 75, 23);
            this.btnOK.Name = "btnOK";
            this.btnOK.Text = "OK";
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.btnCancel.SetBounds(117, 66, 75, 23);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Text = "Cancel";
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(204, 100);
            this.Controls.Add(this.chkBlackAndWhite);
            this.Controls.Add(this.chkDimensionLines);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "FormImageOptions";
            this.Text = "Image Options";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Only OK copies the boxes back, so Cancel leaves BlackAndWhite and DimensionLines as they
        /// were.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            BlackAndWhite = chkBlackAndWhite.Checked;
            DimensionLines = chkDimensionLines.Checked;
            this.DialogResult = DialogResult.OK;
        }
    }
}
