/*
 * Drives the cash deposit form through its private button handlers while a timer answers the
 * dialogs those handlers open. Each test then checks the quote's payments in memory and again as
 * the local database gives them back. Each test builds its own program folder with a fresh copy of
 * the database schema, saves the quote, shows the form non-modally and calls a handler by
 * reflection. The answerer is created after the form is shown and before the handler runs, and the
 * form is passed to it as ignored, so the timer only touches dialogs that open later.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.ParadigmPlus;
using Xunit;

namespace ParadigmPlus.Tests
{
    /// <summary>
    /// Answers the modal dialogs a handler opens: a timer on the UI thread hands each new dialog to
    /// the test's answer; message boxes are recorded by their texts and answered Yes/OK.
    /// </summary>
    internal class DialogAnswerer : IDisposable
    {
        /// <summary>
        /// This is a Windows Forms timer, so its ticks run on the UI thread. Ticks keep firing
        /// while a handler waits in a modal dialog, because that dialog pumps messages.
        /// </summary>
        private readonly Timer m_oTimer = new Timer { Interval = 50 };
        /// <summary>
        /// Holds the forms already answered or ignored, so a form that is still closing is not
        /// answered a second time.
        /// </summary>
        private readonly HashSet<Form> m_oSeen = new HashSet<Form>();
        /// <summary>
        /// Each message box adds one entry: its caption, a colon, then every private string field
        /// of the box joined by spaces. Tests search these entries for an expected message.
        /// </summary>
        public readonly List<string> MessageTexts = new List<string>();

        /// <summary>
        /// The answer callback returns true once it has filled and closed a form. If it returns
        /// false, the form stays unseen and is offered again on the next tick.
        /// </summary>
        public DialogAnswerer(Func<Form, bool> Answer, params Form[] Ignore)
        {
            foreach (Form f in Ignore) m_oSeen.Add(f);
            m_oTimer.Tick += (s, e) =>
            {
                // The open forms are copied to a list first, because answering a form can close it
                // and change the collection while it is being walked.
                foreach (Form oForm in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (!oForm.Visible || m_oSeen.Contains(oForm)) continue;
                    // Message boxes are found by their type name, not by a known type, and are
                    // answered here without calling the test's callback.
                    if (oForm.GetType().FullName.Contains("MessageBox"))
                    {
                        m_oSeen.Add(oForm);
                        MessageTexts.Add(oForm.Text + ": " + string.Join(" ", oForm.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                            .Where(fi => fi.FieldType == typeof(string)).Select(fi => fi.GetValue(oForm) as string)));
                        // A box whose private fields include YesNo buttons is answered Yes. Every
                        // other box is answered OK, so confirmations always go ahead.
                        bool bYesNo = oForm.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Any(fi => fi.FieldType == typeof(MessageBoxButtons) && (MessageBoxButtons)fi.GetValue(oForm) == MessageBoxButtons.YesNo);
                        // Setting DialogResult on a modal form closes it and returns control to
                        // the code that opened it.
                        oForm.DialogResult = bYesNo ? DialogResult.Yes : DialogResult.OK;
                    }
                    else if (Answer(oForm))
                    {
                        m_oSeen.Add(oForm);
                    }
                }
            };
            // The timer starts as soon as the answerer is built, so it must exist before the
            // handler that opens dialogs is called.
            m_oTimer.Start();
        }

        public void Dispose()
        {
            // Disposing the timer stops it, so dialogs opened after the using block are no longer
            // answered.
            m_oTimer.Dispose();
        }
    }

    internal static class FormTesting
    {
        public static T Field<T>(object o, string name)
        {
            // Reads a private instance field by name, used here to reach the designer-created
            // controls.
            return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
        }

        public static void Call(object o, string name)
        {
            // Invokes a private handler with the object itself as the sender and empty event
            // arguments.
            o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, new object[] { o, EventArgs.Empty });
        }

        /// <summary>A program folder holding the local database schema that ships beside the program.</summary>
        public static clsApplicationObject AppObject()
        {
            // A new folder name for each call keeps every test's local database apart from the
            // others.
            string folder = Path.Combine(Path.GetTempPath(), "ppn_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // The search starts in the folder the test assembly was loaded from.
            DirectoryInfo dir = new DirectoryInfo(Path.GetDirectoryName(new Uri(typeof(FormTesting).Assembly.CodeBase).LocalPath));
            // Walks up parent folders until one contains ParadigmPlus/LocalDatabase.sql.
            while (!File.Exists(Path.Combine(dir.FullName, "ParadigmPlus", "LocalDatabase.sql")))
                dir = dir.Parent;
            File.Copy(Path.Combine(dir.FullName, "ParadigmPlus", "LocalDatabase.sql"), Path.Combine(folder, "LocalDatabase.sql"));
            // The application object is built over the folder that now holds only the copied
            // schema.
            return new clsApplicationObject(folder);
        }
    }

    public class CashDepositsTests
    {
        private static CashDeposits Open(clsApplicationObject appObject, clsQuotation quote)
        {
            // This setting is turned on before the form is built.
            appObject.AppConfig.ProcessCashDepositsAsPayments = true;
            // the quote's tab stores a new quote in the local database (QuoteControl.AddQuoteTab)
            appObject.DataAccess.SaveQuote(quote);
            // The form is given the quote's own payment list, which is why the tests read results
            // straight from quote.QuotePayments.
            var form = new CashDeposits(System.Drawing.SystemIcons.Application, quote.QuotePayments, appObject, quote);
            // Show is not modal, so the test keeps control and can call the handlers itself.
            form.Show();
            return form;
        }

        /// <summary>Fills the cash deposit dialog: amount, type (and card) and OK.</summary>
        private static Func<Form, bool> Enter(string amount, PaymentTypes type)
        {
            return f =>
            {
                // Returns false for any other form, so the answerer offers that form again on a
                // later tick.
                if (!(f is EditCashDeposit)) return false;
                FormTesting.Field<TextBox>(f, "txtAmount").Text = amount;
                // The combo box is selected by the payment type value itself.
                FormTesting.Field<ComboBox>(f, "cboPaymentType").SelectedItem = type;
                // The card fields are filled for every payment type. Types that have no use for
                // them simply carry them along.
                FormTesting.Field<TextBox>(f, "txtCardNumber").Text = "4111111111111111";
                FormTesting.Field<TextBox>(f, "txtExpirationDate").Text = "04/27";
                // Clicking OK, rather than setting DialogResult, runs the dialog's own OK handling
                // before it closes.
                FormTesting.Field<Button>(f, "btnOK").PerformClick();
                return true;
            };
        }

        private static ListView List(CashDeposits form)
        {
            return FormTesting.Field<ListView>(form, "listView1");
        }

        /// <summary>The quote as the program opens it again from the local database.</summary>
        private static clsQuotation Reload(clsApplicationObject appObject, clsQuotation quote)
        {
            // Only the ID is set. LoadQuote fills in everything else, including the payments, from
            // the database.
            var stored = new clsQuotation { QuotationID = quote.QuotationID };
            // The load reporting success is asserted here, so a quote that was never saved fails
            // at this point.
            Assert.True(appObject.DataAccess.LoadQuote(ref stored));
            return stored;
        }

        /// <summary>
        /// Adding a cash deposit of 100 should produce one completed payment, list it with status
        /// "Complete" in the fifth column, and make the cash deposits total 100.
        /// </summary>
        [Fact]
        public void AnAddedCashDepositIsCompletedAndListed()
        {
            var appObject = FormTesting.AppObject();
            var quote = new clsQuotation { QuotationID = Guid.NewGuid() };
            using (var form = Open(appObject, quote))
            using (new DialogAnswerer(Enter("100", PaymentTypes.Cash), form))
            {
                // The add handler opens the deposit dialog. The answerer fills it with 100 and
                // Cash, and the call returns after the dialog has closed.
                FormTesting.Call(form, "butAdd_Click");

                QuotePayment payment = Assert.Single(quote.QuotePayments);
                Assert.Equal(100m, payment.Amount);
                Assert.Equal(TransactionStatuses.Completed, payment.PaymentStatus);
                Assert.Equal("Complete", List(form).Items[0].SubItems[4].Text);
                Assert.Equal(100d, quote.CashDepositsTotal(false));
            }

            // stored in the local database with its number, and listed when the quote is opened again
            clsQuotation stored = Reload(appObject, quote);
            QuotePayment saved = Assert.Single(stored.QuotePayments);
            // A number above zero shows that saving gave the payment a database number, and the
            // in-memory payment has been updated to match it.
            Assert.True(saved.PaymentID > 0);
            Assert.Equal(quote.QuotePayments[0].PaymentID, saved.PaymentID);
            Assert.Equal(100m, saved.Amount);
            Assert.Equal(PaymentTypes.Cash, saved.PaymentType);
            // Opening a form again on the reloaded quote checks that stored payments are listed
            // the same way as new ones.
            using (var reopened = Open(appObject, stored))
            {
                Assert.Equal("Complete", List(reopened).Items[0].SubItems[4].Text);
            }
        }

        /// <summary>
        /// Editing the selected check from 10 to 250 should keep its number 3 and complete it.
        /// </summary>
        [Fact]
        public void AnEditedCheckIsCompletedWithItsNewAmount()
        {
            var quote = new clsQuotation { QuotationID = Guid.NewGuid() };
            quote.QuotePayments.Add(new QuotePayment { PaymentID = 3, Amount = 10m, PaymentType = PaymentTypes.Check });
            var appObject = FormTesting.AppObject();
            using (var form = Open(appObject, quote))
            using (new DialogAnswerer(Enter("250", PaymentTypes.Check), form))
            {
                // The edit handler acts on the selected row, so a row must be selected first.
                List(form).Items[0].Selected = true;
                FormTesting.Call(form, "butEdit_Click");

                QuotePayment payment = quote.QuotePayments[0];
                Assert.Equal(250m, payment.Amount);
                Assert.Equal(TransactionStatuses.Completed, payment.PaymentStatus);
            }

            // A single stored payment that still has number 3 shows that the edit updated the
            // existing row and did not add a new one.
            QuotePayment saved = Assert.Single(Reload(appObject, quote).QuotePayments);
            Assert.Equal(3, saved.PaymentID);
            Assert.Equal(250m, saved.Amount);
            Assert.Equal(TransactionStatuses.Completed, saved.PaymentStatus);
        }

        /// <summary>
        /// Voiding hides the deposit from the list until voided deposits are shown.
        /// </summary>
        [Fact]
        public void AVoidedDepositShowsOnlyWithShowVoided()
        {
            var quote = new clsQuotation { QuotationID = Guid.NewGuid() };
            quote.QuotePayments.Add(new QuotePayment { PaymentID = 7, Amount = 50m, PaymentType = PaymentTypes.Cash, PaymentStatus = TransactionStatuses.Completed });
            var appObject = FormTesting.AppObject();
            using (var form = Open(appObject, quote))
            using (new DialogAnswerer(f => false, form))
            {
                List(form).Items[0].Selected = true;
                FormTesting.Call(form, "butVoid_Click");

                // Voiding sets VoidStatus and leaves the payment in the quote's list.
                Assert.Equal(TransactionStatuses.Completed, quote.QuotePayments[0].VoidStatus);
                Assert.Empty(List(form).Items);
                // Ticking the box is enough to list the voided deposit again, with status
                // "Voided".
                FormTesting.Field<CheckBox>(form, "chbxShowVoids").Checked = true;
                Assert.Equal("Voided", List(form).Items[0].SubItems[4].Text);
            }

            Assert.Equal(TransactionStatuses.Completed, Assert.Single(Reload(appObject, quote).QuotePayments).VoidStatus);
        }

        /// <summary>
        /// A refund of 40 against a completed 100 check leaves 60 refundable. The deposits total
        /// becomes 100 - 40 = 60, in memory and after reloading.
        /// </summary>
        [Fact]
        public void ARefundGivesBackPartOfAPaymentAndIsCompleted()
        {
            var quote = new clsQuotation { QuotationID = Guid.NewGuid() };
            var payment = new QuotePayment { PaymentID = 5, QuoteID = quote.QuotationID, Amount = 100m, AmountRemainingForRefund = 100m, PaymentType = PaymentTypes.Check, PaymentStatus = TransactionStatuses.Completed };
            quote.QuotePayments.Add(payment);
            var appObject = FormTesting.AppObject();
            using (var form = Open(appObject, quote))
            using (new DialogAnswerer(f =>
            {
                // The refund first asks which payment to refund. The one row is selected and
                // focused, and the dialog's accept button confirms it.
                if (f is ZALDETIA.GeneralUI.FormSelectPaymentForRefund)
                {
                    ListView lv = FormTesting.Field<ListView>(f, "lvPayments");
                    lv.Items[0].Selected = true;
                    lv.Focus();
                    f.AcceptButton.PerformClick();
                    return true;
                }
                // Every other dialog is treated as the deposit dialog and gets a refund amount of
                // 40.
                return Enter("40", PaymentTypes.Check)(f);
            }, form))
            {
                FormTesting.Call(form, "btnAddRefund_Click");

                // The refund is appended after the original payment, at index 1.
                QuotePayment refund = quote.QuotePayments[1];
                Assert.True(refund.IsRefund);
                Assert.Equal(40m, refund.Amount);
                Assert.Equal(TransactionStatuses.Completed, refund.PaymentStatus);
                Assert.Equal(60m, payment.AmountRemainingForRefund);
                Assert.Equal(60d, quote.CashDepositsTotal(false));
            }

            // the refund and the refunded payment's remaining amount are stored
            clsQuotation stored = Reload(appObject, quote);
            Assert.Equal(2, stored.QuotePayments.Count);
            QuotePayment storedRefund = stored.QuotePayments.Single(p => p.IsRefund);
            // The stored refund links back to payment 5.
            Assert.Equal(5, storedRefund.RefundedPaymentID);
            Assert.Equal(TransactionStatuses.Completed, storedRefund.PaymentStatus);
            // The lowered refundable amount of the original payment is stored as well, not just
            // the new refund row.
            Assert.Equal(60m, stored.QuotePayments.Single(p => p.PaymentID == 5).AmountRemainingForRefund);
            Assert.Equal(60d, stored.CashDepositsTotal(false));
        }

        // The card payment goes to QuickBooks Merchant Services: the user is asked for a session
        // ticket, the service cannot be reached, and the dialog's error path keeps and shows its answer.
        [Fact]
        public void ACardPaymentMeetsTheMerchantServiceAndShowsItsError()
        {
            var appObject = FormTesting.AppObject();
            // Turning this on sends card payments to the external merchant service instead of
            // completing them in the form.
            appObject.AppConfig.QuickBooksMerchantServicesIntegration = true;
            var quote = new clsQuotation { QuotationID = Guid.NewGuid(), ClientID = Guid.NewGuid() };
            using (var form = Open(appObject, quote))
            using (var answerer = new DialogAnswerer(f =>
            {
                if (f is ZALDETIA.GeneralUI.FormGetQBMSSessionTicket)
                {
                    // Any text will do here. The test only needs the request to go out and fail.
                    FormTesting.Field<TextBox>(f, "txtSessionTicket").Text = "ticket";
                    f.AcceptButton.PerformClick();
                    return true;
                }
                // Any other dialog gets a 75 credit card payment.
                return Enter("75", PaymentTypes.CreditCard)(f);
            }, form))
            {
                FormTesting.Call(form, "butAdd_Click");

                QuotePayment payment = Assert.Single(quote.QuotePayments);
                // The failed request still leaves the payment in the list, marked with status
                // Error.
                Assert.Equal(TransactionStatuses.Error, payment.PaymentStatus);
                Assert.False(string.IsNullOrEmpty(payment.ErrorMessage));
                // The payment's error message must appear in one of the recorded message boxes.
                Assert.Contains(answerer.MessageTexts, t => t.Contains(payment.ErrorMessage));
                Assert.Equal("Error", List(form).Items[0].SubItems[4].Text);
                // The error message is also stored, so reopening the quote shows the same error.
                Assert.Equal(payment.ErrorMessage, Assert.Single(Reload(appObject, quote).QuotePayments).ErrorMessage);
            }
        }
    }
}
