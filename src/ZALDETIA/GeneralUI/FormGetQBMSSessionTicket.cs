// Plain stand-in for the QuickBooks Merchant Services sign-in page, where a merchant signs in on the
// service's web site to hand the program a session ticket: that site cannot be reached here, so the
// dialog names the site and takes a ticket the user pastes in.
using System;
using System.Windows.Forms;

namespace ZALDETIA.GeneralUI
{
    /// <summary>
    /// Gets a merchant session ticket from the user (beta mode: the service's test site); OK with a
    /// ticket entered sets SessionTicket.
    /// </summary>
    public class FormGetQBMSSessionTicket : Form
    {
        private readonly TextBox txtSessionTicket = new TextBox { Dock = DockStyle.Top };

        public FormGetQBMSSessionTicket(bool BetaMode)
        {
            this.Text = "QuickBooks Merchant Services Session Ticket";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.ClientSize = new System.Drawing.Size(440, 110);
            Label lblSite = new Label
            {
                Dock = DockStyle.Top,
                Height = 40,
                Text = "Sign in to the QuickBooks Merchant Services " + (BetaMode ? "test (beta) " : "") + "site and paste the session ticket it gives:"
            };
            FlowLayoutPanel pnlButtons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            Button btnOK = new Button { Text = "OK" };
            btnOK.Click += new EventHandler(btnOK_Click);
            pnlButtons.Controls.AddRange(new Control[] { btnCancel, btnOK });
            this.Controls.Add(txtSessionTicket);
            this.Controls.Add(lblSite);
            this.Controls.Add(pnlButtons);
            this.AcceptButton = btnOK;
            this.CancelButton = btnCancel;
        }

        /// <summary>The ticket entered; null when none was.</summary>
        public string SessionTicket { get; private set; }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (txtSessionTicket.Text.Trim().Length > 0)
            {
                SessionTicket = txtSessionTicket.Text.Trim();
                this.DialogResult = DialogResult.OK;
            }
        }
    }
}
