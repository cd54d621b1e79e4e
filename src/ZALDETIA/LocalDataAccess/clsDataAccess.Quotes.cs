using System;
using System.Data.Common;
using System.Globalization;

using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.LocalDataAccess
{
    /// <summary>
    /// Quotes and contacts in the local database.
    /// </summary>
    public partial class clsDataAccess : ZALDETIA.IDataAccess.IDataAccess
    {
        public bool LoadQuote(ref clsQuotation Quote)
        {
            lock (m_oLockObject)
            {
                using (DbConnection conn = GetDBConnection())
                using (DbCommand cmd = CreateCommand(conn, "SELECT ProjectName, QuoteName, ClientID, UserID, QuoteNumber FROM Quotes WHERE QuoteID = @p0", Quote.QuotationID))
                using (DbDataReader r = cmd.ExecuteReader())
                {
                    if (!r.Read())
                    {
                        return false;
                    }
                    Quote.ProjectName = r.IsDBNull(0) ? string.Empty : r.GetString(0);
                    Quote.QuotationName = r.IsDBNull(1) ? string.Empty : r.GetString(1);
                    Quote.ClientID = r.IsDBNull(2) ? Guid.Empty : new Guid(r.GetString(2));
                    PersonalInfoTag pit = Quote.PIT;
                    pit.gUserID = r.IsDBNull(3) ? Guid.Empty : new Guid(r.GetString(3));
                    Quote.PIT = pit;
                    Quote.QuoteNumber = r.IsDBNull(4) ? string.Empty : r.GetInt64(4).ToString(CultureInfo.InvariantCulture);
                }
            }
            Quote.QuotePayments = GetQuotePayments(Quote.QuotationID);
            if (Quote.ClientID != Guid.Empty)
            {
                ClientsStruct oContact = new ClientsStruct();
                oContact.ClientID = Quote.ClientID;
                if (GetClientInfo(ref oContact))
                {
                    Quote.clientinfo = oContact;
                }
            }
            return true;
        }

        /// <summary>Stores the quote; a new quote gets the next quote number.</summary>
        public void SaveQuote(clsQuotation Quote)
        {
            string sNow = DateTime.Now.ToString("s", CultureInfo.InvariantCulture);
            int iUpdated = ExecuteNonQuery("UPDATE Quotes SET ProjectName = @p1, QuoteName = @p2, ClientID = @p3, LastModified = @p4 WHERE QuoteID = @p0",
                Quote.QuotationID, Quote.ProjectName, Quote.QuotationName, Quote.ClientID == Guid.Empty ? null : (object)Quote.ClientID, sNow);
            if (iUpdated == 0)
            {
                ExecuteNonQuery("INSERT INTO Quotes (QuoteID, UserID, ClientID, ProjectName, QuoteName, QuoteNumber, CreateDate, LastModified) VALUES (@p0, @p1, @p2, @p3, @p4, (SELECT IFNULL(MAX(QuoteNumber), 0) + 1 FROM Quotes), @p5, @p5)",
                    Quote.QuotationID, Quote.PIT.gUserID, Quote.ClientID == Guid.Empty ? null : (object)Quote.ClientID, Quote.ProjectName, Quote.QuotationName, sNow);
            }
            SaveQuotePreferences(Quote);
        }

        /// <summary>
        /// Stores the quote's preferences XML as its QuotePreferences rows, where GetQuotePreferences
        /// reads them: a row a value (freight taxable under the name the reader spells FrieghtTaxable)
        /// and a row a configurator preference (its answer's value). A quote without the XML keeps its rows.
        /// </summary>
        private void SaveQuotePreferences(clsQuotation Quote)
        {
            if (string.IsNullOrEmpty(Quote.Preferences))
                return;
            System.Xml.Linq.XElement oPrefs = System.Xml.Linq.XElement.Parse(Quote.Preferences);
            ExecuteNonQuery("DELETE FROM QuotePreferences WHERE QuoteID = @p0", Quote.QuotationID);
            foreach (System.Xml.Linq.XElement oValue in oPrefs.Elements())
            {
                string sName = oValue.Name.LocalName;
                if (sName == "ConfiguratorPreferences")
                {
                    foreach (System.Xml.Linq.XElement oPref in oValue.Elements("Preference"))
                        ExecuteNonQuery("INSERT INTO QuotePreferences (QuoteID, Name, QuestionAnswerValue) VALUES (@p0, @p1, @p2)", Quote.QuotationID, (string)oPref.Attribute("Name"), (string)oPref.Attribute("Value"));
                }
                else
                {
                    ExecuteNonQuery("INSERT INTO QuotePreferences (QuoteID, Name, QuestionAnswerValue) VALUES (@p0, @p1, @p2)", Quote.QuotationID, sName == "FreightTaxable" ? "FrieghtTaxable" : sName, oValue.Value);
                }
            }
        }

        private const string PAYMENT_COLUMNS = "PaymentID, QuoteID, ClientID, Amount, Description, PaymentDate, PaymentType, PaymentStatus, VoidStatus, ErrorMessage, PaymentXMLData, " +
            "IsRefund, HasRefund, RefundDate, RefundXMLData, RefundedPaymentID, RefundedPaymentQuoteID, AmountRemainingForRefund, " +
            "CreditCardNumber, CreditCardExpirationDate, NameOnCard, CreditCardStreetAddress, CreditCardZipCode";

        /// <summary>
        /// Stores a payment (cash deposit or refund) of the quote: a new one (PaymentID 0) gets the
        /// next number, a numbered one is written over. Answers the payment's number.
        /// </summary>
        public int SaveQuotePayment(Guid QuoteID, QuotePayment Payment)
        {
            lock (m_oLockObject)
            {
                using (DbConnection conn = GetDBConnection())
                using (DbCommand cmd = CreateCommand(conn, "INSERT OR REPLACE INTO QuotePayments (" + PAYMENT_COLUMNS + ") VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, @p14, @p15, @p16, @p17, @p18, @p19, @p20, @p21, @p22); SELECT last_insert_rowid()",
                    Payment.PaymentID == 0 ? null : (object)Payment.PaymentID, QuoteID, Payment.ClientID, (double)Payment.Amount, Payment.Description,
                    Payment.Date.ToString("s", CultureInfo.InvariantCulture), (int)Payment.PaymentType, (int)Payment.PaymentStatus, (int)Payment.VoidStatus,
                    Payment.ErrorMessage, Payment.PaymentXMLData, Payment.IsRefund ? 1 : 0, Payment.HasRefund ? 1 : 0, Payment.RefundDate.ToString("s", CultureInfo.InvariantCulture),
                    Payment.RefundXMLData, Payment.RefundedPaymentID, Payment.RefundedPaymentQuoteID, (double)Payment.AmountRemainingForRefund,
                    Payment.CreditCardNumber, Payment.CreditCardExpirationDate, Payment.NameOnCard, Payment.CreditCardStreetAddress, Payment.CreditCardZipCode))
                {
                    return Convert.ToInt32(cmd.ExecuteScalar());
                }
            }
        }

        /// <summary>The stored payments of the quote, in the order they were first saved.</summary>
        public QuotePaymentList GetQuotePayments(Guid QuoteID)
        {
            QuotePaymentList oList = new QuotePaymentList();
            lock (m_oLockObject)
            {
                using (DbConnection conn = GetDBConnection())
                using (DbCommand cmd = CreateCommand(conn, "SELECT " + PAYMENT_COLUMNS + " FROM QuotePayments WHERE QuoteID = @p0 ORDER BY PaymentID", QuoteID))
                using (DbDataReader r = cmd.ExecuteReader())
                {
                    Func<int, string> text = i => r.IsDBNull(i) ? null : r.GetString(i);
                    while (r.Read())
                    {
                        oList.Add(new QuotePayment
                        {
                            PaymentID = (int)r.GetInt64(0),
                            QuoteID = new Guid(r.GetString(1)),
                            ClientID = new Guid(r.GetString(2)),
                            Amount = (decimal)r.GetDouble(3),
                            Description = text(4),
                            Date = DateTime.Parse(r.GetString(5), CultureInfo.InvariantCulture),
                            PaymentType = (PaymentTypes)r.GetInt64(6),
                            PaymentStatus = (TransactionStatuses)r.GetInt64(7),
                            VoidStatus = (TransactionStatuses)r.GetInt64(8),
                            ErrorMessage = text(9),
                            PaymentXMLData = text(10),
                            IsRefund = r.GetInt64(11) != 0,
                            HasRefund = r.GetInt64(12) != 0,
                            RefundDate = DateTime.Parse(r.GetString(13), CultureInfo.InvariantCulture),
                            RefundXMLData = text(14),
                            RefundedPaymentID = (int)r.GetInt64(15),
                            RefundedPaymentQuoteID = new Guid(r.GetString(16)),
                            AmountRemainingForRefund = (decimal)r.GetDouble(17),
                            CreditCardNumber = text(18),
                            CreditCardExpirationDate = text(19),
                            NameOnCard = text(20),
                            CreditCardStreetAddress = text(21),
                            CreditCardZipCode = text(22)
                        });
                    }
                }
            }
            return oList;
        }

        /// <summary>
        /// Stored quotes whose project or quote name contains the text (all quotes for an empty
        /// text), newest first; at most MaxCount.
        /// </summary>
        public QuoteArchiveBaseList FindQuotes(string ProjectName, string QuoteName, int MaxCount)
        {
            QuoteArchiveBaseList oList = new QuoteArchiveBaseList();
            lock (m_oLockObject)
            {
                using (DbConnection conn = GetDBConnection())
                using (DbCommand cmd = CreateCommand(conn, "SELECT QuoteID, ProjectName, QuoteName, QuoteNumber, ClientID, LastModified FROM Quotes WHERE ProjectName LIKE @p0 AND QuoteName LIKE @p1 ORDER BY LastModified DESC, QuoteNumber DESC LIMIT @p2",
                    "%" + (ProjectName ?? string.Empty) + "%", "%" + (QuoteName ?? string.Empty) + "%", MaxCount))
                using (DbDataReader r = cmd.ExecuteReader())
                {
                    while (r.Read())
                    {
                        oList.Add(new QuoteArchiveBase
                        {
                            QuotationID = new Guid(r.GetString(0)),
                            ProjectName = r.IsDBNull(1) ? string.Empty : r.GetString(1),
                            QuotationName = r.IsDBNull(2) ? string.Empty : r.GetString(2),
                            QuoteNumber = r.IsDBNull(3) ? 0 : (int)r.GetInt64(3),
                            ClientID = r.IsDBNull(4) ? Guid.Empty : new Guid(r.GetString(4)),
                            LastModified = r.IsDBNull(5) ? DateTime.MinValue : DateTime.Parse(r.GetString(5), CultureInfo.InvariantCulture)
                        });
                    }
                }
            }
            return oList;
        }

        /// <summary>The ID of the stored quote with the number; Guid.Empty when there is none.</summary>
        public Guid GetQuoteID(string QuoteNumber)
        {
            long lNumber;
            if (!long.TryParse(QuoteNumber, NumberStyles.Integer, CultureInfo.InvariantCulture, out lNumber))
                return Guid.Empty;
            object o = ExecuteScalar("SELECT QuoteID FROM Quotes WHERE QuoteNumber = @p0", lNumber);
            return o == null ? Guid.Empty : new Guid((string)o);
        }

        /// <summary>Quotes are locked on the server; the local database keeps no locks to give up.</summary>
        public bool UnlockQuote(Guid QuoteID, Guid UserID)
        {
            return true;
        }

        /// <summary>Marks whether the stored quote has changes the server has not received (Clean: it has them all).</summary>
        public void UpdateQuoteDirtyBit(Guid QuoteID, LocalQuoteDirtyBit DirtyBit)
        {
            ExecuteNonQuery("UPDATE Quotes SET DirtyBit = @p1 WHERE QuoteID = @p0", QuoteID, (int)DirtyBit);
        }

        /// <summary>Quotes are downloaded from the server for every user of the client, not only the user's open ones (the ImportAllQuotes right).</summary>
        public bool ViewAllQuotesForClient { get; set; }

        /// <summary>Keeps the local files (favorites' drawings) under another folder (the load-test wrapper's).</summary>
        public void OverridePathForLoadTesting(string Path)
        {
            m_sSavePath = Path;
        }

        /// <summary>Client rights are kept by the server; the local database has none.</summary>
        public string GetClientSecurityXML(Guid ParentClientID, Guid ClientID)
        {
            return string.Empty;
        }

        /// <summary>The user's rights (client rights are kept by the server).</summary>
        public string GetUserClientSecurity(Guid ClientID)
        {
            return m_sLastSecurityXML;
        }

        /// <summary>Promotional prices come from the server; none are kept locally.</summary>
        public CustomerPriceItemDictionary GetQuoteCustomerPriceItems(Guid ClientID, Guid QuoteID)
        {
            return new CustomerPriceItemDictionary();
        }
    }
}
