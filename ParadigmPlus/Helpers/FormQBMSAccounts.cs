// Plain stand-in for the QuickBooks Merchant Services (QBMS) accounts screen: the merchant service
// is a billing service that cannot be had here, so the screen lists no accounts and says so.
using System.Drawing;
using System.Windows.Forms;

using ZALDETIA.ApplicationObject;

namespace ZALDETIA.ParadigmPlus.ClientApplication.Helpers
{
    public class FormQBMSAccounts : Form
    {
        public FormQBMSAccounts(clsApplicationObject AppObject)
        {
            this.Text = "QBMS Integration";
            this.StartPosition = FormStartPosition.CenterParent;
            this.ClientSize = new Size(420, 220);
            ListView lvAccounts = new ListView { Dock = DockStyle.Fill, View = System.Windows.Forms.View.Details };
            lvAccounts.Columns.Add("Merchant account", 250);
            lvAccounts.Columns.Add("Status", 140);
            Label lblStatus = new Label { Dock = DockStyle.Top, Height = 30, Text = "The QuickBooks Merchant Services connection is not available.", TextAlign = ContentAlignment.MiddleLeft };
            Button btnClose = new Button { Text = "Close", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            this.Controls.Add(lvAccounts);
            this.Controls.Add(lblStatus);
            this.Controls.Add(btnClose);
            this.AcceptButton = btnClose;
        }
    }
}
