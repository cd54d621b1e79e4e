using System;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// A payment (cash deposit) taken on a quote, or a refund of one: what was paid and how, and
    /// the state of its payment and void transactions.
    /// </summary>
    public class QuotePayment
    {
        public QuotePayment()
        {
            Date = DateTime.Today;
            PaymentStatus = TransactionStatuses.Incomplete;
            VoidStatus = TransactionStatuses.None;
            RefundDate = DateTime.MinValue;
        }

        /// <summary>
        /// A refund of the payment Source: a copy of it (how it was paid, by whom) marked as a refund;
        /// the caller sets its own ID, status, amount and the payment it refunds.
        /// </summary>
        public QuotePayment(QuotePayment Source)
        {
            PaymentID = Source.PaymentID;
            QuoteID = Source.QuoteID;
            ClientID = Source.ClientID;
            Amount = Source.Amount;
            Description = Source.Description;
            Date = Source.Date;
            PaymentType = Source.PaymentType;
            PaymentStatus = Source.PaymentStatus;
            VoidStatus = Source.VoidStatus;
            ErrorMessage = Source.ErrorMessage;
            PaymentXMLData = Source.PaymentXMLData;
            IsRefund = true;
            RefundDate = Source.RefundDate;
            RefundXMLData = Source.RefundXMLData;
            RefundedPaymentID = Source.RefundedPaymentID;
            RefundedPaymentQuoteID = Source.RefundedPaymentQuoteID;
            AmountRemainingForRefund = Source.AmountRemainingForRefund;
            CreditCardNumber = Source.CreditCardNumber;
            CreditCardExpirationDate = Source.CreditCardExpirationDate;
            NameOnCard = Source.NameOnCard;
            CreditCardStreetAddress = Source.CreditCardStreetAddress;
            CreditCardZipCode = Source.CreditCardZipCode;
        }

        /// <summary>The stored payment's number; 0 while the payment was never saved.</summary>
        public int PaymentID { get; set; }
        public Guid QuoteID { get; set; }
        public Guid ClientID { get; set; }
        public decimal Amount { get; set; }
        public string Description { get; set; }
        public DateTime Date { get; set; }
        public PaymentTypes PaymentType { get; set; }
        public TransactionStatuses PaymentStatus { get; set; }
        public TransactionStatuses VoidStatus { get; set; }
        /// <summary>The last processing error; empty once a transaction succeeded.</summary>
        public string ErrorMessage { get; set; }
        /// <summary>The card transaction's result (CreditCardTxnInfo XML).</summary>
        public string PaymentXMLData { get; set; }

        #region Refunds
        /// <summary>This payment gives money back (for the payment RefundedPaymentID).</summary>
        public bool IsRefund { get; set; }
        /// <summary>A refund of this payment was taken.</summary>
        public bool HasRefund { get; set; }
        public DateTime RefundDate { get; set; }
        public string RefundXMLData { get; set; }
        public int RefundedPaymentID { get; set; }
        public Guid RefundedPaymentQuoteID { get; set; }
        /// <summary>What may still be refunded of this payment.</summary>
        public decimal AmountRemainingForRefund { get; set; }
        #endregion

        #region Card
        public string CreditCardNumber { get; set; }
        /// <summary>"month/year", e.g. "04/27".</summary>
        public string CreditCardExpirationDate { get; set; }
        public string NameOnCard { get; set; }
        public string CreditCardStreetAddress { get; set; }
        public string CreditCardZipCode { get; set; }
        #endregion

        /// <summary>Whether the payment counts as paid: completed and not voided.</summary>
        public bool Completed
        {
            get { return PaymentStatus == TransactionStatuses.Completed && VoidStatus == TransactionStatuses.None; }
        }

        /// <summary>
        /// Whether the payment may still be voided: no void was done (a void that ended in an error
        /// may be tried again).
        /// </summary>
        public bool CanVoid()
        {
            return VoidStatus == TransactionStatuses.None || VoidStatus == TransactionStatuses.Error;
        }

        /// <summary>
        /// Whether the payment may be processed: it has an amount, is not voided, and its payment
        /// is not done yet (never processed, or processing ended in an error).
        /// </summary>
        public bool CanComplete()
        {
            return Amount > 0 && VoidStatus == TransactionStatuses.None &&
                (PaymentStatus == TransactionStatuses.Incomplete || PaymentStatus == TransactionStatuses.Error);
        }
    }
}
