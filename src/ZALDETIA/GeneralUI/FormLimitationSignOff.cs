// Missing dialog of the general dialogs (GeneralUI), written from its caller: the attribute display
// form (034) opens it on sign-off when lines of the quote have limitations.
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.GeneralUI
{
    /// <summary>
    /// Shows the limitations of the quote's lines and the sign-off disclaimer. Accept gives OK, Back
    /// gives Abort (the caller stays open) and Cancel gives Cancel.
    /// </summary>
    public class FormLimitationSignOff : Form
    {
        private readonly TextBox txtLimitations = new TextBox();
        private readonly Label lblDisclaimer = new Label();

        public FormLimitationSignOff()
        {
            Text = "Limitations";
            Size = new Size(640, 480);
            StartPosition = FormStartPosition.CenterParent;
            txtLimitations.Multiline = true;
            txtLimitations.ReadOnly = true;
            txtLimitations.ScrollBars = ScrollBars.Both;
            txtLimitations.Dock = DockStyle.Fill;
            lblDisclaimer.Dock = DockStyle.Bottom;
            lblDisclaimer.Height = 60;
            FlowLayoutPanel pnlButtons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            Button btnBack = new Button { Text = "Back", DialogResult = DialogResult.Abort };
            Button btnAccept = new Button { Text = "Accept", DialogResult = DialogResult.OK };
            pnlButtons.Controls.AddRange(new Control[] { btnCancel, btnAccept, btnBack });
            Controls.Add(txtLimitations);
            Controls.Add(lblDisclaimer);
            Controls.Add(pnlButtons);
            AcceptButton = btnAccept;
            CancelButton = btnCancel;
        }

        /// <summary>Lists the limitations of each line of the quote ("master-item: limitations") under the disclaimer.</summary>
        public void Initialize(string Disclaimer, clsQuotation Quote, Icon Icon)
        {
            this.Icon = Icon;
            lblDisclaimer.Text = Disclaimer ?? string.Empty;
            lblDisclaimer.Visible = !string.IsNullOrEmpty(Disclaimer);
            StringBuilder sb = new StringBuilder();
            foreach (clsLineItemMaster oMaster in Quote.LineItemMasters)
            {
                foreach (clsLineItem oLine in oMaster.LineItems)
                {
                    if (!string.IsNullOrEmpty(oLine.Limitations))
                    {
                        sb.Append(oMaster.NumberForDisplay).Append('-').Append(oLine.Number).Append(": ").AppendLine(oLine.Limitations);
                    }
                }
            }
            txtLimitations.Text = sb.ToString();
        }
    }
}
