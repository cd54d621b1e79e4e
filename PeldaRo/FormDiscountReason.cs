// Missing type written from its callers (the customer programming points PeldaRo, part 041).
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PeldaRo
{
    /// <summary>
    /// Asks why dealer prices or discounts were edited: a category and a reason, filled with the
    /// quote's last ones. OK needs both.
    /// </summary>
    public class FormDiscountReason : Form
    {
        private readonly TextBox txtCategory = new TextBox();
        private readonly TextBox txtReason = new TextBox();
        /// <summary>
        /// btnOK is kept as a field because UpdateOK enables it, while Cancel is always enabled and
        /// needs only a local.
        /// </summary>
        private readonly Button btnOK = new Button();

        public FormDiscountReason(string categoryDefault, string reasonDefault)
        {
            Text = "Discount Reason";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(400, 150);

            Controls.Add(new Label { Text = "Category:", Location = new Point(10, 15), AutoSize = true });
            txtCategory.SetBounds(90, 12, 295, 20);
            txtCategory.Text = categoryDefault;
            Controls.Add(new Label { Text = "Reason:", Location = new Point(10, 45), AutoSize = true });
            txtReason.SetBounds(90, 42, 295, 60);
            txtReason.Multiline = true;
            txtReason.Text = reasonDefault;

            btnOK.Text = "OK";
            // With DialogResult set, a click closes the form with OK and needs no handler; Enter
            // reaches it through AcceptButton, and a disabled button does not click.
            btnOK.DialogResult = DialogResult.OK;
            btnOK.SetBounds(229, 115, 75, 23);
            Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            btnCancel.SetBounds(310, 115, 75, 23);

            Controls.AddRange(new Control[] { txtCategory, txtReason, btnOK, btnCancel });
            AcceptButton = btnOK;
            CancelButton = btnCancel;

            txtCategory.TextChanged += (s, e) => UpdateOK();
            txtReason.TextChanged += (s, e) => UpdateOK();
            // The handlers were attached after the defaults were set, so this call sets OK's first
            // state; an empty default category, for example, starts OK disabled.
            UpdateOK();
        }

        public string DiscountReasonCategory
        {
            get { return txtCategory.Text.Trim(); }
        }

        public string DiscountReason
        {
            get { return txtReason.Text.Trim(); }
        }

        /// <summary>
        /// OK is enabled only when both trimmed values are non-empty: a reason of "   " trims to
        /// length 0 and keeps it disabled, so the properties never return blank text after OK.
        /// </summary>
        private void UpdateOK()
        {
            btnOK.Enabled = DiscountReasonCategory.Length > 0 && DiscountReason.Length > 0;
        }
    }
}
