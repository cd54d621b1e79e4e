/*
 * Card charges, refunds and voids of quote payments share one private path. Each public call hands
 * Send an action. Send takes the client's ticket from the shared dictionary, fills the merchant
 * component from the payment, and then runs that action. The action marks the payment completed
 * and, for a charge or a refund, stores the result XML written by BuildTransactionXML. A later
 * void reads the transaction ID back out of that stored XML through TransactionID, so the charge
 * or refund must have been stored first.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;

using nsoftware.IBizQB;
using ZALDETIA.CommonLibrary;
using ZALDETIA.ParadigmPlus.WebCommon;

namespace ZALDETIA.QuickBooksMerchantServicesIntegration
{
    /// <summary>
    /// Card payments of quotes through QuickBooks Merchant Services (QBMS), sent with the merchant
    /// service component (nsoftware.IBizQB Qbmsauthorize). Each client's merchant session ticket
    /// is kept for the program's run: without one a transaction answers BadXMLSchema, and the
    /// caller asks the user for a ticket (GetSessionTicket) and tries again. A completed
    /// transaction keeps its result (CreditCardTxnInfo XML) on the payment; a failed one answers
    /// RemoteCallFailed with the service's message.
    /// </summary>
    public static class QuickBooksMerchantServicesIntegration
    {
        /// <summary>
        /// Tickets by client ID, shared by every caller for the life of the process; every read and
        /// write locks the dictionary.
        /// </summary>
        private static readonly Dictionary<Guid, string> s_oSessionTickets = new Dictionary<Guid, string>();

        /// <summary>Charges the payment's card for its amount.</summary>
        public static ReturnCodes ProcessCreditCardPayment(QuotePayment Payment, bool ECommerce, ref string ErrorMessage, ZALDETIA.ApplicationObject.clsApplicationObject AppObject)
        {
            // The status and XML are set only after ChargeCard returns; if it throws, Send reports
            // RemoteCallFailed and they are not set.
            return Send(Payment, ECommerce, ref ErrorMessage, oQBMS =>
            {
                oQBMS.ChargeCard();
                Payment.PaymentStatus = TransactionStatuses.Completed;
                Payment.PaymentXMLData = BuildTransactionXML(oQBMS, Payment);
            });
        }

        /// <summary>Gives the refund's amount back on the card of the payment it refunds.</summary>
        public static ReturnCodes ProcessCreditCardRefund(QuotePayment Payment, bool ECommerce, ref string ErrorMessage, ZALDETIA.ApplicationObject.clsApplicationObject AppObject)
        {
            return Send(Payment, ECommerce, ref ErrorMessage, oQBMS =>
            {
                // The refund is a payment of its own, so its result goes in RefundXMLData rather
                // than PaymentXMLData.
                oQBMS.RefundTransaction();
                Payment.PaymentStatus = TransactionStatuses.Completed;
                Payment.RefundDate = DateTime.Now;
                Payment.RefundXMLData = BuildTransactionXML(oQBMS, Payment);
            });
        }

        /// <summary>Voids the payment's card transaction.</summary>
        public static ReturnCodes ProcessCreditCardVoid(QuotePayment Payment, bool ECommerce, ref string ErrorMessage, ZALDETIA.ApplicationObject.clsApplicationObject AppObject)
        {
            return Send(Payment, ECommerce, ref ErrorMessage, oQBMS =>
            {
                // The ID comes from the refund's or the payment's stored XML; when that XML is
                // empty, TransactionID gives an empty string. A void stores no new XML.
                oQBMS.VoidTransaction(TransactionID(Payment.IsRefund ? Payment.RefundXMLData : Payment.PaymentXMLData));
                Payment.VoidStatus = TransactionStatuses.Completed;
                Payment.RefundDate = DateTime.Now;
            });
        }

        /// <summary>Keeps the session ticket the user got from the merchant service for the client.</summary>
        public static bool GetSessionTicket(Guid ClientID, string SessionTicket, ref string ErrorMessage, ZALDETIA.ApplicationObject.clsApplicationObject AppObject)
        {
            // Only null or empty is refused; any other text is stored after trimming.
            if (string.IsNullOrEmpty(SessionTicket))
            {
                ErrorMessage = "No session ticket was given.";
                return false;
            }
            lock (s_oSessionTickets)
            {
                // The indexer replaces any earlier ticket of the same client.
                s_oSessionTickets[ClientID] = SessionTicket.Trim();
            }
            return true;
        }

        private static ReturnCodes Send(QuotePayment Payment, bool ECommerce, ref string ErrorMessage, Action<Qbmsauthorize> Transaction)
        {
            string sSessionTicket;
            lock (s_oSessionTickets)
            {
                // TryGetValue leaves the ticket null when the client has none.
                s_oSessionTickets.TryGetValue(Payment.ClientID, out sSessionTicket);
            }
            if (sSessionTicket == null)
            {
                // ErrorMessage is left untouched on this path.
                return ReturnCodes.BadXMLSchema;
            }
            try
            {
                using (Qbmsauthorize oQBMS = new Qbmsauthorize())
                {
                    oQBMS.SessionTicket = sSessionTicket;
                    oQBMS.ECommerce = ECommerce;
                    // Two decimals with a culture-independent point; for example, 12.5 becomes
                    // "12.50".
                    oQBMS.TransactionAmount = Payment.Amount.ToString("F2", CultureInfo.InvariantCulture);
                    oQBMS.CardNumber = Payment.CreditCardNumber ?? "";
                    // A value in "MM/YY" form splits into a month and a year. Any value without
                    // exactly two parts, such as one with no slash, leaves both unset on the
                    // component.
                    string[] arrExpDate = (Payment.CreditCardExpirationDate ?? "").Split('/');
                    if (arrExpDate.Length == 2)
                    {
                        oQBMS.CardExpMonth = arrExpDate[0].Trim();
                        oQBMS.CardExpYear = arrExpDate[1].Trim();
                    }
                    oQBMS.NameOnCard = Payment.NameOnCard ?? "";
                    oQBMS.StreetAddress = Payment.CreditCardStreetAddress ?? "";
                    oQBMS.PostalCode = Payment.CreditCardZipCode ?? "";
                    // The action runs inside the using block, so it reads the component's
                    // responses before the component is disposed.
                    Transaction(oQBMS);
                }
                return ReturnCodes.Good;
            }
            catch (Exception oEx)
            {
                // Any exception from the component, the XML parsing or the XML writing ends up
                // here.
                ErrorMessage = oEx.Message;
                return ReturnCodes.RemoteCallFailed;
            }
        }

        /// <summary>The transaction's ID in a stored CreditCardTxnInfo; empty when none.</summary>
        private static string TransactionID(string TransactionXML)
        {
            if (string.IsNullOrEmpty(TransactionXML))
                return "";
            XmlDocument oDoc = new XmlDocument();
            // With no resolver, nothing outside the string is fetched while it is parsed.
            oDoc.XmlResolver = null;
            oDoc.LoadXml(TransactionXML);
            // "//" finds the element at any depth, and BuildTransactionXML writes it inside
            // CreditCardTxnResultInfo. Malformed XML makes LoadXml throw, and Send turns that into
            // RemoteCallFailed.
            XmlNode oNode = oDoc.SelectSingleNode("//CreditCardTransID");
            return oNode == null ? "" : oNode.InnerText;
        }

        /// <summary>
        /// Writes the input the card was sent with and every response field of the component as one
        /// CreditCardTxnInfo element.
        /// </summary>
        private static string BuildTransactionXML(Qbmsauthorize QBMS, QuotePayment Payment)
        {
            StringBuilder builder = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(builder, XmlSettingHelper.GetSettings()))
            {
                writer.WriteStartElement("CreditCardTxnInfo");
                writer.WriteStartElement("CreditCardTxnInputInfo");
                writer.WriteElementString("CreditCardNumber", Payment.CreditCardNumber);
                // The month and year come from the component, so they are the values Send split
                // out of the payment.
                writer.WriteElementString("ExpirationMonth", QBMS.CardExpMonth);
                writer.WriteElementString("ExpirationYear", QBMS.CardExpYear);
                writer.WriteElementString("NameOnCard", Payment.NameOnCard);
                writer.WriteElementString("CreditCardAddress", Payment.CreditCardStreetAddress);
                writer.WriteElementString("CreditCardPostalCode", Payment.CreditCardZipCode);
                writer.WriteElementString("CommercialCardCode", QBMS.CommercialCardCode);
                writer.WriteEndElement();
                writer.WriteStartElement("CreditCardTxnResultInfo");
                writer.WriteElementString("ResultCode", QBMS.ResponseCode);
                writer.WriteElementString("ResultMessage", QBMS.ResponseMessage);
                writer.WriteElementString("CreditCardTransID", QBMS.ResponseTransactionId);
                writer.WriteElementString("MerchantAccountNumber", QBMS.ResponseMerchantAccount);
                writer.WriteElementString("AuthorizationCode", QBMS.ResponseAuthCode);
                writer.WriteElementString("AVSStreet", QBMS.ResponseAVSStreet);
                writer.WriteElementString("AVSZip", QBMS.ResponseAVSZip);
                writer.WriteElementString("ReconBatchID", QBMS.ResponseBatchId);
                writer.WriteElementString("PaymentGroupingCode", QBMS.ResponseGroupingCode);
                writer.WriteElementString("PaymentStatus", QBMS.ResponsePaymentStatus);
                writer.WriteElementString("TxnAuthorizationTime", QBMS.ResponseAuthTime);
                writer.WriteElementString("TxnAuthorizationStamp", QBMS.ResponseAuthStamp);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            // The builder is read only after the using block ends, because disposing the writer
            // flushes the closing tags into it.
            return builder.ToString();
        }
    }
}
