/*
 * A small fixed-size dialog that asks for a customer ID. A label and a text box sit at the top,
 * and Cancel and OK sit in a right-to-left button row at the bottom. OK closes the dialog only
 * when the trimmed text is not empty, so a caller that sees DialogResult.OK can rely on CustomerID
 * being set. On Cancel, Escape or the close box, CustomerID stays null.
 */
using System;
using System.Windows.Forms;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>
    /// Asks for the QuickBooks customer (its ID) a quote without client name or integration ID is
    /// exported to; OK with an ID entered sets CustomerID.
    /// </summary>
    public class formChooseCustomer : Form
    {
        /// <summary>
        /// The docked controls are added text box first, then label, then button row. WinForms lays
        /// out Top-docked controls in reverse order of adding, so the label ends up above the text
        /// box.
        /// </summary>
        private readonly TextBox txtCustomerID = new TextBox { Dock = DockStyle.Top };

        public formChooseCustomer(string QBConnection)
        {
            this.Text = "Choose QuickBooks Customer";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.ClientSize = new System.Drawing.Size(320, 90);
            FlowLayoutPanel pnlButtons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            Button btnOK = new Button { Text = "OK" };
            // Unlike Cancel, OK has no DialogResult of its own. Clicking it or pressing Enter (it
            // is the AcceptButton) keeps the dialog open until btnOK_Click sets a result.
            btnOK.Click += new EventHandler(btnOK_Click);
            pnlButtons.Controls.AddRange(new Control[] { btnCancel, btnOK });
            this.Controls.Add(txtCustomerID);
            this.Controls.Add(new Label { Text = "QuickBooks customer ID", Dock = DockStyle.Top });
            this.Controls.Add(pnlButtons);
            this.AcceptButton = btnOK;
            this.CancelButton = btnCancel;
        }

        /// <summary>The customer chosen; null when none was.</summary>
        public string CustomerID { get; private set; }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Input of only spaces counts as no entry: nothing is set and the dialog stays open.
            if (txtCustomerID.Text.Trim().Length > 0)
            {
                CustomerID = txtCustomerID.Text.Trim();
                this.DialogResult = DialogResult.OK;
            }
        }
    }
}
