/*
 * Builds a modal dialog in code for one QuotePayment. The constructor lays out a two-column table
 * of captions and fields, copies the payment's values into them, and locks the amount (and the
 * type) once the transaction is completed or voided. ShowCardFields shows the card rows only while
 * Credit Card is the chosen type and runs on every type change. btnOK_Click checks the input,
 * writes every field back into the same QuotePayment object the caller passed in, and closes with
 * OK; the caller then reads that object through CashDeposit.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

using ZALDETIA.ApplicationConfiguration;
using ZALDETIA.CommonLibrary;
using ZALDETIA.User;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>
    /// Enters a new cash deposit (payment) of a quote or edits one: amount, how it is paid, its
    /// description and date, and the card's details for card payments. OK writes the values into
    /// CashDeposit. A payment whose transaction is done keeps its amount and type; a refund may
    /// give back at most what remains of the payment it refunds.
    /// </summary>
    public class EditCashDeposit : Form
    {
        /// <summary>
        /// The payment being edited, changed in place. ClientID is set on it as soon as the dialog
        /// is built, so that value stays even if the user cancels.
        /// </summary>
        private readonly QuotePayment m_oCashDeposit;
        private readonly TextBox txtAmount = new TextBox();
        private readonly ComboBox cboPaymentType = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly TextBox txtDescription = new TextBox();
        private readonly DateTimePicker dtpDate = new DateTimePicker { Format = DateTimePickerFormat.Short };
        private readonly TextBox txtCardNumber = new TextBox();
        private readonly TextBox txtExpirationDate = new TextBox();
        private readonly TextBox txtNameOnCard = new TextBox();
        private readonly TextBox txtStreetAddress = new TextBox();
        private readonly TextBox txtZipCode = new TextBox();
        private readonly Button btnOK = new Button { Text = "OK" };
        /// <summary>
        /// Holds each card caption label followed by its field, so ShowCardFields can hide or show
        /// a whole row at once.
        /// </summary>
        private readonly Control[] m_arrCardControls;

        /// <summary>A new cash deposit.</summary>
        public EditCashDeposit(clsApplicationConfiguration AppConfig, clsUser User, Guid ClientID)
            : this(new QuotePayment(), AppConfig, User, ClientID)
        {
            // Runs after the chained constructor, so this title replaces the "Edit "/"Refund "
            // title that constructor set.
            this.Text = "New " + AppConfig.CashDepositsDisplayNameSingular;
        }

        /// <summary>Edits the given cash deposit (or refund).</summary>
        public EditCashDeposit(QuotePayment CashDeposit, clsApplicationConfiguration AppConfig, clsUser User, Guid ClientID)
        {
            m_oCashDeposit = CashDeposit;
            m_oCashDeposit.ClientID = ClientID;
            this.Text = (CashDeposit.IsRefund ? "Refund " : "Edit ") + AppConfig.CashDepositsDisplayNameSingular;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;

            TableLayoutPanel pnl = new TableLayoutPanel { ColumnCount = 2, AutoSize = true, Dock = DockStyle.Fill, Padding = new Padding(8) };
            // The items are boxed PaymentTypes values. This lets ShowCardFields compare
            // SelectedItem with Equals and lets btnOK_Click cast it straight back to the enum.
            cboPaymentType.Items.AddRange(new object[] { PaymentTypes.Cash, PaymentTypes.Check, PaymentTypes.CreditCard });
            AddRow(pnl, "Amount", txtAmount);
            AddRow(pnl, "Type", cboPaymentType);
            AddRow(pnl, "Description", txtDescription);
            AddRow(pnl, "Date", dtpDate);
            // AddRow returns the caption label, and each label is paired here with its field. The
            // two-column table fills row by row, so every label sits to the left of its field.
            m_arrCardControls = new Control[] {
                AddRow(pnl, "Card number", txtCardNumber), txtCardNumber,
                AddRow(pnl, "Expiration (MM/YY)", txtExpirationDate), txtExpirationDate,
                AddRow(pnl, "Name on card", txtNameOnCard), txtNameOnCard,
                AddRow(pnl, "Street address", txtStreetAddress), txtStreetAddress,
                AddRow(pnl, "Zip code", txtZipCode), txtZipCode };
            FlowLayoutPanel pnlButtons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, AutoSize = true, Dock = DockStyle.Fill };
            Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            btnOK.Click += new EventHandler(btnOK_Click);
            pnlButtons.Controls.AddRange(new Control[] { btnCancel, btnOK });
            pnl.Controls.Add(pnlButtons);
            // The button panel spans both columns, so it takes a full row below the fields.
            pnl.SetColumnSpan(pnlButtons, 2);
            this.Controls.Add(pnl);
            this.AcceptButton = btnOK;
            this.CancelButton = btnCancel;
            // Setting SelectedItem below fires this handler only if the selection changes. A type
            // that is missing from the list leaves the selection at -1, so the explicit
            // ShowCardFields call at the end is still needed.
            cboPaymentType.SelectedIndexChanged += (s, e) => ShowCardFields();

            // Formats with the current culture, and btnOK_Click parses with that same culture. For
            // example, 12.5 shows as "12.50" in en-US and as "12,50" in a comma-decimal culture.
            txtAmount.Text = CashDeposit.Amount.ToString("0.00", CultureInfo.CurrentCulture);
            cboPaymentType.SelectedItem = CashDeposit.PaymentType;
            txtDescription.Text = CashDeposit.Description;
            // DateTimePicker throws on a value outside MinDate..MaxDate. An unset date such as
            // DateTime.MinValue is below the picker's minimum, so in that case the picker keeps
            // its own default date.
            if (CashDeposit.Date >= dtpDate.MinDate && CashDeposit.Date <= dtpDate.MaxDate)
                dtpDate.Value = CashDeposit.Date;
            txtCardNumber.Text = CashDeposit.CreditCardNumber;
            txtExpirationDate.Text = CashDeposit.CreditCardExpirationDate;
            txtNameOnCard.Text = CashDeposit.NameOnCard;
            txtStreetAddress.Text = CashDeposit.CreditCardStreetAddress;
            txtZipCode.Text = CashDeposit.CreditCardZipCode;
            // what was paid (or refunded) stays as it was once its transaction is done; a refund is
            // paid back the way its payment was paid
            bool bDone = CashDeposit.PaymentStatus == TransactionStatuses.Completed || CashDeposit.VoidStatus != TransactionStatuses.None;
            txtAmount.ReadOnly = bDone;
            // The type stays locked for a refund even while it is still open.
            cboPaymentType.Enabled = !bDone && !CashDeposit.IsRefund;
            ShowCardFields();
        }

        /// <summary>The cash deposit entered or edited.</summary>
        public QuotePayment CashDeposit
        {
            get { return m_oCashDeposit; }
        }

        /// <summary>
        /// Gives every field the same 200-pixel width and returns the label so the caller can hide
        /// it later.
        /// </summary>
        private static Label AddRow(TableLayoutPanel Panel, string Caption, Control Field)
        {
            Label lbl = new Label { Text = Caption, AutoSize = true, Anchor = AnchorStyles.Left };
            Field.Width = 200;
            Panel.Controls.Add(lbl);
            Panel.Controls.Add(Field);
            return lbl;
        }

        private void ShowCardFields()
        {
            // A null SelectedItem compares as not equal, so the card rows stay hidden while no
            // type is chosen.
            bool bCard = PaymentTypes.CreditCard.Equals(cboPaymentType.SelectedItem);
            foreach (Control oControl in m_arrCardControls)
                oControl.Visible = bCard;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            decimal dAmount;
            // NumberStyles.Currency accepts a currency symbol, group separators and parentheses.
            // For example, "$1,234.50" in en-US parses to 1234.50, while "(5)" parses to -5 and is
            // refused by the <= 0 test.
            if (!decimal.TryParse(txtAmount.Text, NumberStyles.Currency, CultureInfo.CurrentCulture, out dAmount) || dAmount <= 0)
            {
                ZALDETIABox.Show("Enter an amount greater than zero.", this.Text);
                return;
            }
            // This check is skipped when the amount is read-only, so a completed refund's fixed
            // amount is not rechecked. For example, with 40 remaining, entering 50 is refused.
            if (m_oCashDeposit.IsRefund && !txtAmount.ReadOnly && dAmount > m_oCashDeposit.AmountRemainingForRefund)
            {
                ZALDETIABox.Show("A refund can give back at most " + m_oCashDeposit.AmountRemainingForRefund.ToString("C") + ".", this.Text);
                return;
            }
            if (cboPaymentType.SelectedItem == null)
            {
                ZALDETIABox.Show("Choose how the amount is paid.", this.Text);
                return;
            }
            // Nothing is written until every check passes, so a refused OK leaves the payment as
            // it was.
            m_oCashDeposit.Amount = dAmount;
            m_oCashDeposit.PaymentType = (PaymentTypes)cboPaymentType.SelectedItem;
            m_oCashDeposit.Description = txtDescription.Text;
            // Only the calendar date is kept; the picker's time of day is dropped.
            m_oCashDeposit.Date = dtpDate.Value.Date;
            if (!m_oCashDeposit.IsRefund && !m_oCashDeposit.HasRefund)
            {
                // nothing of the payment was refunded yet: all of it may be
                m_oCashDeposit.AmountRemainingForRefund = dAmount;
            }
            // For any type other than a card, the card fields are cleared to null. Switching a
            // card payment to cash therefore drops the stored card details.
            bool bCard = m_oCashDeposit.PaymentType == PaymentTypes.CreditCard;
            m_oCashDeposit.CreditCardNumber = bCard ? txtCardNumber.Text.Trim() : null;
            m_oCashDeposit.CreditCardExpirationDate = bCard ? txtExpirationDate.Text.Trim() : null;
            m_oCashDeposit.NameOnCard = bCard ? txtNameOnCard.Text.Trim() : null;
            m_oCashDeposit.CreditCardStreetAddress = bCard ? txtStreetAddress.Text.Trim() : null;
            m_oCashDeposit.CreditCardZipCode = bCard ? txtZipCode.Text.Trim() : null;
            // Setting DialogResult closes the modal dialog. The early returns above skip this
            // line, so the dialog stays open for the user to correct the input.
            this.DialogResult = DialogResult.OK;
        }
    }
}
