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
                using (DbCommand cmd = CreateCommand(conn, "SELECT ProjectName, QuoteName, ClientID, UserID FROM Quotes WHERE QuoteID = @p0", Quote.QuotationID))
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
                }
            }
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
