using System;
using System.Windows.Forms;

using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.GeneralUI
{
    /// <summary>
    /// Picks the payment of a quote a refund gives money back for: the quote's completed payments
    /// (not refunds, not voided) with something left to refund. OK with a row selected sets
    /// SelectedPayment, which stays null otherwise.
    /// </summary>
    public class FormSelectPaymentForRefund : Form
    {
        private readonly ListView lvPayments = new ListView { Dock = DockStyle.Fill, View = System.Windows.Forms.View.Details, FullRowSelect = true, MultiSelect = false };

        public FormSelectPaymentForRefund()
        {
            this.StartPosition = FormStartPosition.CenterParent;
            this.ClientSize = new System.Drawing.Size(480, 260);
            lvPayments.Columns.Add("Amount", 90);
            lvPayments.Columns.Add("Remaining", 90);
            lvPayments.Columns.Add("Type", 90);
            lvPayments.Columns.Add("Description", 120);
            lvPayments.Columns.Add("Date", 80);
            FlowLayoutPanel pnlButtons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            // OK has no DialogResult of its own. With no row selected a click leaves the dialog
            // open, and only btnOK_Click closes it.
            Button btnOK = new Button { Text = "OK" };
            btnOK.Click += new EventHandler(btnOK_Click);
            // Double-clicking a row goes through the same handler as OK.
            lvPayments.DoubleClick += new EventHandler(btnOK_Click);
            pnlButtons.Controls.AddRange(new Control[] { btnCancel, btnOK });
            this.Controls.Add(lvPayments);
            this.Controls.Add(pnlButtons);
            this.AcceptButton = btnOK;
            this.CancelButton = btnCancel;
        }

        /// <summary>The payment chosen; null when none was.</summary>
        public QuotePayment SelectedPayment { get; private set; }

        /// <summary>Lists the payments of the quote that can be refunded.</summary>
        public void Initialize(clsQuotation Quote, clsApplicationObject AppObject)
        {
            // The title uses the configured singular name for cash deposits.
            this.Text = "Select " + AppObject.AppConfig.CashDepositsDisplayNameSingular + " to Refund";
            lvPayments.Items.Clear();
            foreach (QuotePayment oPayment in Quote.QuotePayments)
            {
                // Refunds themselves, incomplete payments and payments with nothing left to refund
                // are not listed. An empty list still lets the user cancel.
                if (!oPayment.IsRefund && oPayment.Completed && oPayment.AmountRemainingForRefund > 0)
                {
                    // "C" formats with the current culture's currency symbol and decimals.
                    ListViewItem oItem = new ListViewItem(oPayment.Amount.ToString("C"));
                    oItem.SubItems.Add(oPayment.AmountRemainingForRefund.ToString("C"));
                    oItem.SubItems.Add(oPayment.PaymentType.ToString());
                    oItem.SubItems.Add(oPayment.Description);
                    oItem.SubItems.Add(oPayment.Date.ToShortDateString());
                    // The row carries the payment itself, so the handler returns that object
                    // rather than rereading the row text.
                    oItem.Tag = oPayment;
                    lvPayments.Items.Add(oItem);
                }
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (lvPayments.SelectedItems.Count > 0)
            {
                SelectedPayment = (QuotePayment)lvPayments.SelectedItems[0].Tag;
                this.DialogResult = DialogResult.OK;
            }
        }
    }
}
