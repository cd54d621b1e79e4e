/*
 * Runs SQL Server queries and updates for discounts, users, quote values, delayed service
 * releases, cash deposits, shipping branches and zones, business segments and lockout charges.
 * Each method opens its own SqlConnection from the connection string it is given and disposes it
 * before returning, so no connection or transaction spans two calls. Values travel as parameters
 * built by CreateCommand from name/value pairs. Lists of IDs become numbered parameters through
 * AddIDListParameters, and filter sets become conditions through AddFilterParameters; both are
 * spliced into the SQL text before it runs. Most lookups answer a missing row with null, an empty
 * string, Guid.Empty, 0 or an empty collection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using ZALDETIA.CommonLibrary;
using ZALDETIA.ParadigmPlus.WebCommon;
using AlviLin;

namespace TelreRex
{
    /// <summary>
    /// The customer's lookups and saves against the server database (SQL Server), through the
    /// connection string each caller passes. LocalDataAccess answers the same lookups from the
    /// local Braberen2 database for dealers.
    /// </summary>
    public class RemoteDataAccess
    {
        #region Helpers

        /// <summary>
        /// Arguments are read in pairs, name then value. AddWithValue infers the SQL type from the
        /// .NET type of each value, so a Guid goes as uniqueidentifier and a string as nvarchar.
        /// </summary>
        private static SqlCommand CreateCommand(SqlConnection connection, string sql, params object[] nameValuePairs)
        {
            SqlCommand command = new SqlCommand(sql, connection);
            command.CommandType = CommandType.Text;
            // The i + 1 test stops before a trailing name without a value: five items give two
            // parameters.
            for (int i = 0; i + 1 < nameValuePairs.Length; i += 2)
            {
                // A null value is sent as DBNull.Value, which the search queries read as "filter
                // off". Each name must be a string, or the cast throws.
                command.Parameters.AddWithValue((string)nameValuePairs[i], nameValuePairs[i + 1] ?? DBNull.Value);
            }
            return command;
        }

        /// <summary>
        /// Returns the first column of the first row. That is null when no row comes back and
        /// DBNull.Value when the cell is NULL, which is why callers test both.
        /// </summary>
        private static object ExecuteScalar(string connectionString, string sql, params object[] nameValuePairs)
        {
            // The using blocks close the command and connection even when the query throws.
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();
                using (SqlCommand command = CreateCommand(connection, sql, nameValuePairs))
                {
                    return command.ExecuteScalar();
                }
            }
        }

        /// <summary>
        /// The count of affected rows is dropped, so an update or delete that matches nothing
        /// passes silently.
        /// </summary>
        private static void ExecuteNonQuery(string connectionString, string sql, params object[] nameValuePairs)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();
                using (SqlCommand command = CreateCommand(connection, sql, nameValuePairs))
                {
                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Adds one parameter per ID (@ID0, @ID1, ...) and returns their names joined for an IN list.
        /// </summary>
        private static string AddIDListParameters(SqlCommand command, IEnumerable<Guid> ids)
        {
            // Names are numbered by position: two IDs give @ID0 and @ID1 and the text "@ID0,@ID1".
            // Duplicates get their own parameters. Together with the command's other parameters,
            // the total must stay within SQL Server's limit of 2100 per command.
            List<string> names = new List<string>();
            foreach (Guid id in ids)
            {
                string name = "@ID" + names.Count;
                command.Parameters.AddWithValue(name, id);
                names.Add(name);
            }
            // An empty list gives an IN list that matches nothing.
            return names.Count == 0 ? "NULL" : string.Join(",", names.ToArray());
        }

        #endregion

        #region Discounts and discount reasons (PelriTix service)

        /// <summary>
        /// Returns, for each of the given line items that has a logged dealer price edit, the price
        /// after its latest edit.
        /// </summary>
        public static Dictionary<Guid, double> GetLatestDiscountReasonAfterPrice(Guid quoteID, List<Guid> lineItemIDs, string connectionString)
        {
            // Line items with no logged edit are absent from the result rather than 0.
            Dictionary<Guid, double> prices = new Dictionary<Guid, double>();
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();
                // The text is set only after the ID parameters exist, since it must name them.
                using (SqlCommand command = CreateCommand(connection, string.Empty, "@QuoteID", quoteID))
                {
                    string idList = AddIDListParameters(command, lineItemIDs ?? new List<Guid>());
                    command.CommandText = "SELECT LineItemID, PostEditPrice FROM VALDENOR_DiscountReason WHERE QuoteID = @QuoteID AND LineItemID IN (" + idList + ") ORDER BY DateCreated";
                    using (DbDataReader reader = command.ExecuteReader())
                    {
                        // Rows come oldest first, so the latest edit of a line overwrites the earlier ones.
                        while (reader.Read())
                        {
                            prices[new Guid(reader["LineItemID"].ToString())] = Convert.ToDouble(reader["PostEditPrice"]);
                        }
                    }
                }
            }
            return prices;
        }

        /// <summary>
        /// Returns the category and reason of the latest logged price edit on the quote, or null
        /// when none was logged.
        /// </summary>
        public static Tuple<string, string> GetLatestDiscountReasonCategoryAndReason(Guid quoteID, string connectionString)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();
                // TOP 1 with newest first, the reverse of the order above, so the single row read
                // is the latest edit.
                using (SqlCommand command = CreateCommand(connection,
                    "SELECT TOP 1 DiscountReasonCategory, DiscountReason FROM VALDENOR_DiscountReason WHERE QuoteID = @QuoteID ORDER BY DateCreated DESC",
                    "@QuoteID", quoteID))
                using (DbDataReader reader = command.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        // NULL columns give empty strings here, since DBNull.ToString returns an
                        // empty string.
                        return Tuple.Create(reader["DiscountReasonCategory"].ToString(), reader["DiscountReason"].ToString());
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Logs one dealer price edit with its reason.
        /// </summary>
        public static void SaveDiscountReason(Guid quoteID, Guid lineItemID, string discountReasonCategory, string discountReason, Guid discountUser,
            double preEditPrice, double postEditPrice, double beforeQuoteDiscount, double afterQuoteDiscount, string connectionString)
        {
            // DateCreated comes from the server clock through GETDATE(), and both readers above
            // order by it. A null category or reason is stored as NULL.
            ExecuteNonQuery(connectionString,
                @"INSERT INTO VALDENOR_DiscountReason (QuoteID, LineItemID, DiscountReasonCategory, DiscountReason, DiscountUser,
                         PreEditPrice, PostEditPrice, BeforeQuoteDiscount, AfterQuoteDiscount, DateCreated)
                  VALUES (@QuoteID, @LineItemID, @DiscountReasonCategory, @DiscountReason, @DiscountUser,
                         @PreEditPrice, @PostEditPrice, @BeforeQuoteDiscount, @AfterQuoteDiscount, GETDATE())",
                "@QuoteID", quoteID, "@LineItemID", lineItemID, "@DiscountReasonCategory", discountReasonCategory,
                "@DiscountReason", discountReason, "@DiscountUser", discountUser, "@PreEditPrice", preEditPrice,
                "@PostEditPrice", postEditPrice, "@BeforeQuoteDiscount", beforeQuoteDiscount, "@AfterQuoteDiscount", afterQuoteDiscount);
        }

        /// <summary>
        /// Returns the client's discounts by price group (the server copy of LocalDataAccess.GetDiscounts).
        /// </summary>
        public static Dictionary<string, float> GetDiscounts(string connectionString, string integrationID)
        {
            Dictionary<string, float> discounts = new Dictionary<string, float>();
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();
                using (SqlCommand command = CreateCommand(connection,
                    "SELECT PriceGroup, DiscountValue FROM [IXNETRO_Discounts] WHERE ClientIntegrationID=@ClientIntegrationID",
                    "@ClientIntegrationID", integrationID))
                using (DbDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Add throws if a client has two rows for the same price group, and
                        // Convert.ToSingle throws on a NULL DiscountValue.
                        discounts.Add(reader["PriceGroup"].ToString(), Convert.ToSingle(reader["DiscountValue"]));
                    }
                }
            }
            return discounts;
        }

        public static bool IsExistingDiscount(string connectionString, string integrationID, string priceGroup)
        {
            object result = ExecuteScalar(connectionString,
                "SELECT 1 FROM [IXNETRO_Discounts] WHERE [ClientIntegrationID]=@ClientIntegrationID AND PriceGroup=@PriceGroup",
                "@ClientIntegrationID", integrationID, "@PriceGroup", priceGroup);
            // SELECT 1 yields null when no row matches, so any matching row means true.
            return result != null && result != DBNull.Value;
        }

        /// <summary>
        /// Returns the client's sales territory (the shipping branch name it belongs to), or an
        /// empty string when none is set.
        /// </summary>
        public string GetClientSalesTerritory(string connectionString, Guid clientID)
        {
            object result = ExecuteScalar(connectionString,
                "SELECT SalesTerritory FROM VALDENOR_ClientSalesTerritory WHERE ClientID = @ClientID",
                "@ClientID", clientID);
            // A missing row and a NULL territory both give an empty string.
            return result == null || result == DBNull.Value ? string.Empty : result.ToString();
        }

        #endregion

        #region Users

        public static Guid GetUserIDBySalesRepID(string connectionString, Guid salesRepID)
        {
            object result = ExecuteScalar(connectionString, "SELECT UserID FROM SalesRep WHERE SalesRepID = @SalesRepID", "@SalesRepID", salesRepID);
            // Guid.Empty covers both an unknown sales rep and one whose UserID is NULL.
            return result == null || result == DBNull.Value ? Guid.Empty : new Guid(result.ToString());
        }

        /// <summary>
        /// Returns the user's name and contact details, or null when the user does not exist.
        /// </summary>
        public static UserDataMgt GetBasicUserInfo(string connectionString, Guid userID)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();
                using (SqlCommand command = CreateCommand(connection,
                    "SELECT UserName, FullName, Email, Phone, CellPhoneNumber, Fax FROM Users WHERE UserID = @UserID", "@UserID", userID))
                using (DbDataReader reader = command.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        UserDataMgt user = new UserDataMgt();
                        // "as string" turns NULL columns into null, unlike the ToString calls
                        // elsewhere, which give empty strings.
                        user.UserName = reader["UserName"] as string;
                        user.FullName = reader["FullName"] as string;
                        user.Email = reader["Email"] as string;
                        user.Phone = reader["Phone"] as string;
                        user.CellPhoneNumber = reader["CellPhoneNumber"] as string;
                        user.Fax = reader["Fax"] as string;
                        return user;
                    }
                }
            }
            // null only when no user row matched.
            return null;
        }

        /// <summary>
        /// Returns those of the given users who work from the quote's shipping branch.
        /// </summary>
        public List<Guid> GetUsersToServiceQuote(string connectionString, Guid quoteID, List<Guid> userIdList)
        {
            // A null or empty user list matches nothing through IN (NULL), so the result is empty.
            List<Guid> users = new List<Guid>();
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();
                using (SqlCommand command = CreateCommand(connection, string.Empty, "@QuoteID", quoteID))
                {
                    string idList = AddIDListParameters(command, userIdList ?? new List<Guid>());
                    // DISTINCT keeps each user once even if the link table holds the same user and
                    // branch more than once.
                    command.CommandText = @"SELECT DISTINCT u.UserID FROM VALDENOR_UserToShippingBranch u
                                            JOIN Quotes q ON q.ShippingBranchID = u.ShippingBranchID
                                            WHERE q.QuoteID = @QuoteID AND u.UserID IN (" + idList + ")";
                    using (DbDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            users.Add(new Guid(reader["UserID"].ToString()));
                        }
                    }
                }
            }
            return users;
        }

        #endregion

        #region Quote and line item values

        public static string GetQuoteHeaderXML(string connectionString, string quoteNumber)
        {
            // Empty string when the quote number is unknown or its header is NULL.
            object result = ExecuteScalar(connectionString, "SELECT QuoteHeaderXML FROM Quotes WHERE QuoteNumber = @QuoteNumber", "@QuoteNumber", quoteNumber);
            return result == null || result == DBNull.Value ? string.Empty : result.ToString();
        }

        public static void SetLineItemLeadTime(Guid lineItemID, int leadTime, string connectionString)
        {
            // An unknown line item updates no row and raises no error.
            ExecuteNonQuery(connectionString, "UPDATE LineItems SET LeadTime = @LeadTime WHERE LineItemID = @LineItemID",
                "@LeadTime", leadTime, "@LineItemID", lineItemID);
        }

        public static string GetShippingMethod(Guid shippingMethodID, string connectionString)
        {
            // The method's name, or an empty string when the ID is unknown or the name is NULL.
            object result = ExecuteScalar(connectionString, "SELECT Name FROM ShippingMethods WHERE ShippingMethodID = @ID", "@ID", shippingMethodID);
            return result == null || result == DBNull.Value ? string.Empty : result.ToString();
        }

        public static string GetShippingZone(Guid shippingZoneID, string connectionString)
        {
            // The zone's name, or an empty string when the ID is unknown or the name is NULL.
            object result = ExecuteScalar(connectionString, "SELECT Name FROM ShippingZone WHERE ShippingZoneID = @ID", "@ID", shippingZoneID);
            return result == null || result == DBNull.Value ? string.Empty : result.ToString();
        }

        #endregion

        #region Delayed release (service orders)

        public static List<ServiceCommunity> GetServiceCommunities(string connectionString, Guid quoteID)
        {
            List<ServiceCommunity> communities = new List<ServiceCommunity>();
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();
                // Returns the communities of the quote's shipping zone, sorted by name; an unknown
                // quote yields none.
                using (SqlCommand command = CreateCommand(connection,
                    @"SELECT sc.ServiceCommunityID, sc.Name FROM VALDENOR_ServiceCommunity sc
                      JOIN Quotes q ON q.ShippingZoneID = sc.ShippingZoneID
                      WHERE q.QuoteID = @QuoteID ORDER BY sc.Name", "@QuoteID", quoteID))
                using (DbDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // The community ID is an integer column, unlike the Guid keys used
                        // elsewhere.
                        communities.Add(new ServiceCommunity { ServiceCommunityID = Convert.ToInt32(reader["ServiceCommunityID"]), Name = reader["Name"].ToString() });
                    }
                }
            }
            return communities;
        }

        public bool IsServiceCommunityValid(string connectionString, string serviceCommunityID)
        {
            int id;
            // Text that is not an integer, including null or empty text, is rejected without a
            // query.
            if (!int.TryParse(serviceCommunityID, out id))
            {
                return false;
            }
            // Valid means a community row with that ID exists.
            object result = ExecuteScalar(connectionString, "SELECT 1 FROM VALDENOR_ServiceCommunity WHERE ServiceCommunityID = @ID", "@ID", id);
            return result != null && result != DBNull.Value;
        }

        public void DeleteServiceCommunitiesForShippingZone(string connectionString, Guid shippingZoneID)
        {
            // Removes every community of the zone in one statement.
            ExecuteNonQuery(connectionString, "DELETE FROM VALDENOR_ServiceCommunity WHERE ShippingZoneID = @ShippingZoneID", "@ShippingZoneID", shippingZoneID);
        }

        public TouchTimeInformation GetTouchTimeIDs(string connectionString, string serviceCode)
        {
            TouchTimeInformation info;
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();
                using (SqlCommand command = CreateCommand(connection,
                    "SELECT Code, TouchTimeProblemID, TouchTimeComponentID, TouchTimeServiceID, TouchTimeID, [Time] FROM VALDENOR_TouchTime WHERE Code = @Code",
                    "@Code", serviceCode))
                using (DbDataReader reader = command.ExecuteReader())
                {
                    // info is produced by FillTouchTimeInformation from this reader, before the
                    // reader and connection are closed.
                    SharedDataAccess.FillTouchTimeInformation(reader, out info);
                }
            }
            return info;
        }

        /// <summary>
        /// Finds the quotes holding lines of the search's service type, filtered by the search's
        /// client, sold-to or job site address and quote number.
        /// </summary>
        public DelayedReleaseSearchResultCollection SearchForServiceCharges(string connectionString, DelayedReleaseSearchParameters parameters)
        {
            DelayedReleaseSearchResultCollection results;
            // A quote is found when any of its lines carries the code in either extra field, and
            // DISTINCT keeps one row per quote. Each "@X IS NULL OR ..." pair turns its filter off
            // when the parameter is NULL. Address parts match either the client's address or the
            // job site's.
            string sql = @"SELECT DISTINCT q.QuoteID, q.QuoteNumber, q.ProjectName, q.QuoteName, c.Name AS ClientName,
                                  c.Address1, c.Address2, c.City, c.State, c.PostalCode,
                                  q.JIAddress1, q.JIAddress2, q.JICity, q.JIState, q.JIPostalCode, q.Note
                           FROM Quotes q
                           JOIN Clients c ON c.ClientID = q.ClientID
                           JOIN LineItems li ON li.QuoteID = q.QuoteID
                           WHERE (li.ExtraField3 = @Code OR li.ExtraField5 = @Code)
                             AND (@ClientID IS NULL OR q.ClientID = @ClientID)
                             AND (@QuoteNum IS NULL OR q.QuoteNumber LIKE @QuoteNum)
                             AND (@Address IS NULL OR c.Address1 LIKE @Address OR q.JIAddress1 LIKE @Address)
                             AND (@City IS NULL OR c.City LIKE @City OR q.JICity LIKE @City)
                             AND (@State IS NULL OR c.State LIKE @State OR q.JIState LIKE @State)
                             AND (@PostalCode IS NULL OR c.PostalCode LIKE @PostalCode OR q.JIPostalCode LIKE @PostalCode)
                           ORDER BY q.QuoteNumber";
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();
                // Like turns each text filter into a pattern. A null or empty criterion becomes
                // DBNull through CreateCommand, which turns that condition off.
                using (SqlCommand command = CreateCommand(connection, sql,
                    "@Code", parameters.ServiceType.Code,
                    "@ClientID", parameters.ClientID,
                    "@QuoteNum", Like(parameters.QuoteNum),
                    "@Address", Like(parameters.Address),
                    "@City", Like(parameters.City),
                    "@State", Like(parameters.State),
                    "@PostalCode", Like(parameters.PostalCode)))
                using (DbDataReader reader = command.ExecuteReader())
                {
                    SharedDataAccess.FillDelayedReleaseSearchResultsCollection(reader, parameters, out results);
                }
            }
            return results;
        }

        private static object Like(string criterion)
        {
            // Makes a contains pattern: "Main" gives "%Main%". Any % or _ in the criterion keeps
            // its LIKE wildcard meaning. The return type is object so that null reaches
            // CreateCommand unchanged.
            return string.IsNullOrEmpty(criterion) ? null : "%" + criterion + "%";
        }

        /// <summary>
        /// Returns, per quote, the largest quantity still to release on one of its lines of the
        /// service type.
        /// </summary>
        public Dictionary<Guid, double> GetQuotesAvailableQuantity(string connectionString, List<Guid> quoteIDs, int serviceTypeID, string serviceCode)
        {
            // Quotes with no line carrying the code are absent from the result.
            Dictionary<Guid, double> quantities = new Dictionary<Guid, double>();
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();
                using (SqlCommand command = CreateCommand(connection, string.Empty, "@ServiceTypeID", serviceTypeID, "@Code", serviceCode))
                {
                    string idList = AddIDListParameters(command, quoteIDs ?? new List<Guid>());
                    // For each line, available is the master quantity minus all quantities already
                    // released for the service type, or minus 0 when nothing was. Per quote the
                    // largest line wins: a line of 10 with 4 released and a line of 5 with none
                    // give 6 and 5, so the quote gets 6.
                    command.CommandText = @"SELECT li.QuoteID, MAX(lim.Quantity - ISNULL(r.UsedQuantity, 0)) AS Available
                                            FROM LineItems li
                                            JOIN LineItemMaster lim ON lim.LineItemMasterID = li.LineItemMasterID
                                            LEFT JOIN (SELECT LineItemID, SUM(ReleasedQuantity) AS UsedQuantity FROM VALDENOR_DelayedRelease
                                                       WHERE ServiceTypeID = @ServiceTypeID GROUP BY LineItemID) r ON r.LineItemID = li.LineItemID
                                            WHERE li.QuoteID IN (" + idList + @") AND (li.ExtraField3 = @Code OR li.ExtraField5 = @Code)
                                            GROUP BY li.QuoteID";
                    using (DbDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // A NULL maximum, for example from a NULL master quantity, is stored
                            // as 0.
                            quantities[new Guid(reader["QuoteID"].ToString())] = reader["Available"] == DBNull.Value ? 0 : Convert.ToDouble(reader["Available"]);
                        }
                    }
                }
            }
            return quantities;
        }

        /// <summary>
        /// Returns the release information of the given quotes (IDs joined by commas), ordered by
        /// quote as SharedDataAccess.FillQuoteReleaseInformationCollection needs.
        /// </summary>
        public QuoteReleaseInformationCollection GetQuoteReleaseInformation(string connectionString, string quoteIDs, int serviceTypeID)
        {
            QuoteReleaseInformationCollection collection;
            List<Guid> ids = new List<Guid>();
            // Blank entries from doubled or trailing commas are dropped and each ID is trimmed.
            // Text that is not a Guid makes the constructor throw FormatException before any
            // connection opens.
            foreach (string id in (quoteIDs ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                ids.Add(new Guid(id.Trim()));
            }
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();
                using (SqlCommand command = CreateCommand(connection, string.Empty, "@ServiceTypeID", serviceTypeID))
                {
                    string idList = AddIDListParameters(command, ids);
                    // UsedQuantity is NULL for lines with no release of the service type. Rows are
                    // grouped by quote, then ordered by line number and item number.
                    command.CommandText = @"SELECT q.QuoteID, q.QuoteNumber, q.QuoteName, lim.Quantity AS OriginalQuantity,
                                                   (SELECT SUM(r.ReleasedQuantity) FROM VALDENOR_DelayedRelease r
                                                     WHERE r.LineItemID = li.LineItemID AND r.ServiceTypeID = @ServiceTypeID) AS UsedQuantity,
                                                   lim.LineNumber, li.LineItemNumber, li.LineOneDescription, li.Description,
                                                   li.LineItemMasterID, li.LineItemID
                                            FROM Quotes q
                                            JOIN LineItemMaster lim ON lim.QuoteID = q.QuoteID
                                            JOIN LineItems li ON li.LineItemMasterID = lim.LineItemMasterID
                                            WHERE q.QuoteID IN (" + idList + @")
                                            ORDER BY q.QuoteID, lim.LineNumber, li.LineItemNumber";
                    using (DbDataReader reader = command.ExecuteReader())
                    {
                        SharedDataAccess.FillQuoteReleaseInformationCollection(reader, out collection);
                    }
                }
            }
            return collection;
        }

        /// <summary>
        /// Returns how many sub-lines of the line item master carry the service code, the units
        /// activated for each released unit.
        /// </summary>
        public int GetUnitsToActivate(string connectionString, string quoteID, Guid lineItemMasterID, Guid lineItemID, string serviceCode)
        {
            // Counts the other lines of the master that carry the code, leaving out the given line
            // itself. quoteID must be Guid text, or the constructor throws.
            object result = ExecuteScalar(connectionString,
                @"SELECT COUNT(*) FROM LineItems WHERE QuoteID = @QuoteID AND LineItemMasterID = @LineItemMasterID
                    AND LineItemID <> @LineItemID AND (ExtraField3 = @Code OR ExtraField5 = @Code)",
                "@QuoteID", new Guid(quoteID), "@LineItemMasterID", lineItemMasterID, "@LineItemID", lineItemID, "@Code", serviceCode);
            // COUNT(*) gives 0 when nothing matches.
            return result == null || result == DBNull.Value ? 0 : Convert.ToInt32(result);
        }

        #endregion

        #region Cash deposits

        public bool GetCashRequiredFlag(string connectionString, Guid payTermsID)
        {
            object result = ExecuteScalar(connectionString, "SELECT Required FROM VALDENOR_CashDepositRequired WHERE PayTermsID = @PayTermsID", "@PayTermsID", payTermsID);
            // No row or a NULL flag both mean no deposit is required.
            return result != null && result != DBNull.Value && Convert.ToBoolean(result);
        }

        public void SaveCashDepositRequired(string connectionString, Guid payTermsID, bool required)
        {
            // In one batch, updates the pay terms' row when it exists and inserts one otherwise.
            ExecuteNonQuery(connectionString,
                @"IF EXISTS (SELECT 1 FROM VALDENOR_CashDepositRequired WHERE PayTermsID = @PayTermsID)
                      UPDATE VALDENOR_CashDepositRequired SET Required = @Required WHERE PayTermsID = @PayTermsID
                  ELSE
                      INSERT INTO VALDENOR_CashDepositRequired (PayTermsID, Required) VALUES (@PayTermsID, @Required)",
                "@PayTermsID", payTermsID, "@Required", required);
        }

        #endregion

        #region Branches, zones, segments, lockout (server copies of LocalDataAccess)

        public ShippingZoneList GetShippingZones(string connectionString, string shippingBranchID)
        {
            ShippingZoneList list = new ShippingZoneList();
            // A null or empty branch ID returns an empty list without a query; any other text must
            // be a Guid, or it throws.
            if (string.IsNullOrEmpty(shippingBranchID))
            {
                return list;
            }
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();
                using (SqlCommand command = CreateCommand(connection,
                    @"SELECT z.ShippingZoneID, z.Name, z.Notes FROM ShippingZone z
                      JOIN VALDENOR_ShippingBranchToShippingZone r ON r.ShippingZoneID = z.ShippingZoneID
                      WHERE r.ShippingBranchID = @ShippingBranchID ORDER BY z.Name", "@ShippingBranchID", new Guid(shippingBranchID)))
                using (DbDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        list.Add(ReadShippingZone(reader));
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Returns the zones of a branch that any of the given users is assigned to.
        /// </summary>
        public ShippingZoneList GetShippingZoneList(string connectionString, Guid shippingBranchID, List<Guid> userIdList)
        {
            ShippingZoneList list = new ShippingZoneList();
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();
                using (SqlCommand command = CreateCommand(connection, string.Empty, "@ShippingBranchID", shippingBranchID))
                {
                    string idList = AddIDListParameters(command, userIdList ?? new List<Guid>());
                    // DISTINCT because a zone would otherwise repeat once per matching user; an
                    // empty user list matches nothing.
                    command.CommandText = @"SELECT DISTINCT z.ShippingZoneID, z.Name, z.Notes FROM ShippingZone z
                                            JOIN VALDENOR_ShippingBranchToShippingZone r ON r.ShippingZoneID = z.ShippingZoneID
                                            JOIN VALDENOR_UserToShippingBranch u ON u.ShippingBranchID = r.ShippingBranchID
                                            WHERE r.ShippingBranchID = @ShippingBranchID AND u.UserID IN (" + idList + @")
                                            ORDER BY z.Name";
                    using (DbDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            list.Add(ReadShippingZone(reader));
                        }
                    }
                }
            }
            return list;
        }

        private static ShippingZone ReadShippingZone(DbDataReader reader)
        {
            ShippingZone zone = new ShippingZone();
            zone.ShippingZoneID = new Guid(reader["ShippingZoneID"].ToString());
            // Name and Notes become null when their columns are NULL.
            zone.Name = reader["Name"] as string;
            zone.Notes = reader["Notes"] as string;
            return zone;
        }

        /// <summary>
        /// Returns the branches any of the given users is assigned to.
        /// </summary>
        public ShippingBranchList GetAssignedShippingBranchList(string connectionString, List<Guid> userIdList)
        {
            ShippingBranchList list = new ShippingBranchList();
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();
                // No fixed parameters; only the user ID parameters are added.
                using (SqlCommand command = CreateCommand(connection, string.Empty))
                {
                    string idList = AddIDListParameters(command, userIdList ?? new List<Guid>());
                    command.CommandText = @"SELECT DISTINCT b.ShippingBranchID, b.Name FROM ShippingBranch b
                                            JOIN VALDENOR_UserToShippingBranch u ON u.ShippingBranchID = b.ShippingBranchID
                                            WHERE u.UserID IN (" + idList + ") ORDER BY b.Name";
                    using (DbDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            ShippingBranch branch = new ShippingBranch();
                            branch.ShippingBranchID = new Guid(reader["ShippingBranchID"].ToString());
                            branch.Name = reader["Name"] as string;
                            list.Add(branch);
                        }
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// The service quotes (service order child quotes) of the resource-scheduling search with the
        /// customer's columns: TradeDay from the custom quote header, ServiceCommunity named by the
        /// quote's service community (extra field 4, ExtraFields[3]). Each filter, standard or custom,
        /// keeps the rows whose column of its name equals its value; a null value filters nothing.
        /// </summary>
        public DataTable GetServiceQuoteSearchResults(ZALDETIA.ResourceSchedulingClassLibrary.ResourceSchedulingConfiguration resourceSchedulingConfig,
            Dictionary<string, object> filters, Dictionary<string, object> customFilters)
        {
            // The inner query is wrapped as table r, so filters can name the computed columns
            // TradeDay and ServiceCommunity like plain ones. WHERE 1 = 1 lets every appended
            // condition start with AND. TradeDay comes from the first matching XML node, NULL when
            // absent, and a header that is not well-formed XML makes the CAST fail. The community
            // join compares the integer ID, as text, with the quote's extra field.
            const string sql = @"SELECT * FROM (
                                    SELECT q.QuoteID, q.QuoteNumber, q.QuoteName, q.ProjectName, q.ClientID, c.ClientName, q.Status,
                                           CAST(q.QuoteHeaderXML AS XML).value('(/QuoteHeaderXML/QuoteHeaderData/QuoteHeader/customcontrol/CustomQuoteHeader/TradeDay)[1]', 'nvarchar(50)') AS TradeDay,
                                           sc.Name AS ServiceCommunity
                                    FROM Quotes q
                                    LEFT JOIN Clients c ON c.ClientID = q.ClientID
                                    LEFT JOIN VALDENOR_ServiceCommunity sc ON CONVERT(nvarchar(50), sc.ServiceCommunityID) = q.ExtraField4
                                    WHERE q.ChildType = @ServiceOrder) r
                                 WHERE 1 = 1";
            DataTable results = new DataTable("ServiceQuotes");
            // The connection string comes from the resource-scheduling configuration, not from a
            // parameter.
            using (SqlConnection connection = new SqlConnection(resourceSchedulingConfig.ConnectionString))
            {
                connection.Open();
                // @ServiceOrder carries the integer value of the ServiceOrder child type, so only
                // such child quotes are returned.
                using (SqlCommand command = CreateCommand(connection, string.Empty, "@ServiceOrder", (int)ZALDETIA.CommonLibrary.Quotation.ChildQuoteTypes.ServiceOrder))
                {
                    // Filter names start at @F1 because @ServiceOrder is added first. Filters
                    // {Status: 2} and custom {TradeDay: "Mon"} append " AND r.[Status] = @F1 AND
                    // r.[TradeDay] = @F2".
                    command.CommandText = sql + AddFilterParameters(command, filters, customFilters) + " ORDER BY r.QuoteNumber";
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        // Load builds the table's columns from the reader's schema.
                        results.Load(reader);
                    }
                }
            }
            return results;
        }

        /// <summary>
        /// Adds one condition a filter with a value, " AND r.[Column] = @F0" ..., its value as the
        /// parameter; the column name is quoted as an identifier.
        /// </summary>
        public static string AddFilterParameters(SqlCommand command, params Dictionary<string, object>[] filterSets)
        {
            System.Text.StringBuilder where = new System.Text.StringBuilder();
            foreach (Dictionary<string, object> filters in filterSets)
            {
                // Null sets are skipped, as are filters whose value is null or DBNull.
                if (filters == null)
                    continue;
                foreach (KeyValuePair<string, object> filter in filters)
                {
                    if (filter.Value == null || filter.Value == DBNull.Value)
                        continue;
                    // Numbering by the command's parameter count keeps names unique across all
                    // sets and after any parameters already present.
                    string name = "@F" + command.Parameters.Count;
                    // Doubling "]" keeps a key such as a]b inside one bracketed name, [a]]b]. A
                    // key that names no column of r fails when the command runs.
                    command.Parameters.AddWithValue(name, filter.Value);
                    where.Append(" AND r.[" + filter.Key.Replace("]", "]]") + "] = " + name);
                }
            }
            return where.ToString();
        }

        public void DeleteAllUserAssociationsToShippingBranch(string connectionString, Guid shippingBranchID)
        {
            // Removes all user links of the branch.
            ExecuteNonQuery(connectionString, "DELETE FROM VALDENOR_UserToShippingBranch WHERE ShippingBranchID = @ShippingBranchID", "@ShippingBranchID", shippingBranchID);
        }

        /// <summary>
        /// Returns the branches of a sales rep with their default flag; with no sales rep, every branch.
        /// </summary>
        public ShippingBranchList GetShippingBranches(string connectionString, Guid salesRepID)
        {
            ShippingBranchList list = new ShippingBranchList();
            // Guid.Empty selects every branch, sorted by name and none marked default. Otherwise
            // it selects the rep's branches with their flags, in whatever order the server
            // returns. @SalesRepID is added either way, though the all-branches text does not use
            // it.
            string sql = salesRepID == Guid.Empty
                ? "SELECT b.ShippingBranchID, b.Name, CAST(0 AS bit) AS IsDefault FROM ShippingBranch b ORDER BY b.Name"
                : @"SELECT b.ShippingBranchID, b.Name, r.[Default] AS IsDefault FROM ShippingBranch b
                    JOIN VALDENOR_SalesRepToShippingBranch r ON r.ShippingBranchID = b.ShippingBranchID
                    WHERE r.SalesRepID = @SalesRepID";
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();
                using (SqlCommand command = CreateCommand(connection, sql, "@SalesRepID", salesRepID))
                using (DbDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        ShippingBranch branch = new ShippingBranch();
                        branch.ShippingBranchID = new Guid(reader["ShippingBranchID"].ToString());
                        branch.Name = reader["Name"] as string;
                        // A NULL default flag leaves Default at its initial value.
                        if (reader["IsDefault"] != DBNull.Value)
                        {
                            branch.Default = Convert.ToBoolean(reader["IsDefault"]);
                        }
                        list.Add(branch);
                    }
                }
            }
            return list;
        }

        public ShippingBranch GetDefaultShippingBranch(string connectionString, Guid salesRepID)
        {
            // Returns the first branch flagged default. With Guid.Empty no branch is flagged, so
            // the result is null.
            foreach (ShippingBranch branch in GetShippingBranches(connectionString, salesRepID))
            {
                if (branch.Default)
                {
                    return branch;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the segments of a sales rep with their default flag, sorted by name; with no
        /// sales rep, every segment.
        /// </summary>
        public BusinessSegmentList GetBusinessSegments(string connectionString, Guid salesRepID)
        {
            BusinessSegmentList list = new BusinessSegmentList();
            // Guid.Empty selects every segment with none marked default; otherwise it selects the
            // rep's segments with their flags.
            string sql = salesRepID == Guid.Empty
                ? "SELECT s.BusinessSegmentID, s.Name, s.Code, CAST(0 AS bit) AS IsDefault FROM BusinessSegments s"
                : @"SELECT s.BusinessSegmentID, s.Name, s.Code, r.[Default] AS IsDefault FROM BusinessSegments s
                    JOIN VALDENOR_SalesRepToBusinessSegment r ON r.BusinessSegmentID = s.BusinessSegmentID
                    WHERE r.SalesRepID = @SalesRepID";
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();
                using (SqlCommand command = CreateCommand(connection, sql, "@SalesRepID", salesRepID))
                using (DbDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        BusinessSegment segment = new BusinessSegment();
                        segment.ID = Convert.ToInt32(reader["BusinessSegmentID"]);
                        segment.Name = reader["Name"] as string;
                        segment.Code = reader["Code"] as string;
                        if (reader["IsDefault"] != DBNull.Value)
                        {
                            segment.IsDefault = Convert.ToBoolean(reader["IsDefault"]);
                        }
                        list.Add(segment);
                    }
                }
            }
            // Both lists are sorted by name here using string.Compare, which is culture-sensitive.
            list.Sort(delegate (BusinessSegment x, BusinessSegment y) { return string.Compare(x.Name, y.Name); });
            return list;
        }

        public BusinessSegment GetDefaultBusinessSegment(string connectionString, Guid salesRepID)
        {
            // Returns the first segment in name order that is flagged default. With Guid.Empty
            // none is flagged, so the result is null.
            foreach (BusinessSegment segment in GetBusinessSegments(connectionString, salesRepID))
            {
                if (segment.IsDefault)
                {
                    return segment;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the zone of the client's default ship address when the given branch serves it;
        /// Guid.Empty otherwise.
        /// </summary>
        public Guid GetDefaultShippingZoneID(string connectionString, Guid clientID, Guid shippingBranchID)
        {
            // The zone is found by matching its name to the address's ShipZone text, and it must
            // be linked to the same branch. TOP 1 takes one row if several match.
            object result = ExecuteScalar(connectionString,
                @"SELECT TOP 1 z.ShippingZoneID FROM ClientsShipAddresses a
                  JOIN ShippingZone z ON z.Name = a.ShipZone
                  JOIN VALDENOR_ShippingBranchToShippingZone r ON r.ShippingZoneID = z.ShippingZoneID AND r.ShippingBranchID = a.ShippingBranchID
                  WHERE a.ClientID = @ClientID AND a.DefaultShipAddress = 1 AND a.ShippingBranchID = @ShippingBranchID",
                "@ClientID", clientID, "@ShippingBranchID", shippingBranchID);
            return result == null || result == DBNull.Value ? Guid.Empty : new Guid(result.ToString());
        }

        public List<string> GetLockoutValue(string connectionString, int businessSegmentID, Guid shippingZoneID)
        {
            List<string> list = new List<string>();
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();
                // Market holds the business segment ID.
                using (SqlCommand command = CreateCommand(connection,
                    "SELECT LockoutValue FROM VALDENOR_LockoutValue WHERE Market = @Market AND ZoneID = @ZoneID",
                    "@Market", businessSegmentID, "@ZoneID", shippingZoneID))
                using (DbDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // NULL values are skipped rather than added.
                        if (reader["LockoutValue"] != DBNull.Value)
                        {
                            list.Add(reader["LockoutValue"].ToString());
                        }
                    }
                }
            }
            return list;
        }

        public double GetLockoutChargeRate(string connectionString, int businessSegmentID, string lockoutCode, Guid shippingZoneID)
        {
            // A NULL Inactive counts as active, and rows without a rate are ignored. TOP 1 has no
            // ORDER BY, so it takes whichever matching row the server returns first; 0.0 when none
            // fits.
            object result = ExecuteScalar(connectionString,
                "SELECT TOP 1 Rate FROM VALDENOR_LockoutCharge WHERE Market = @Market AND Code = @Code AND ZoneID = @ZoneID AND ISNULL(Inactive,0) = 0 AND Rate IS NOT NULL",
                "@Market", businessSegmentID, "@Code", lockoutCode, "@ZoneID", shippingZoneID);
            return result == null || result == DBNull.Value ? 0.0 : Convert.ToDouble(result);
        }

        public bool ValidateStateText(string connectionString, string stateText)
        {
            // Matches either the name or the state column; null text is sent as an empty string.
            object result = ExecuteScalar(connectionString,
                "SELECT 'X' FROM ClientsTaxCodes WHERE Name = @StateText OR State = @StateText", "@StateText", stateText ?? string.Empty);
            return result != null && result != DBNull.Value;
        }

        public LeadTimeVariable GetLeadTimeVariable(string connectionString, Guid shippingZoneID)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();
                using (SqlCommand command = CreateCommand(connection,
                    @"SELECT ShippingZoneID, ShipZoneName, DaysToBranch, DaysToSite, Sunday, Monday, Tuesday, Wednesday, Thursday, Friday, Saturday
                      FROM VALDENOR_LeadTimeVariables WHERE ShippingZoneID = @ShippingZoneID", "@ShippingZoneID", shippingZoneID))
                using (DbDataReader reader = command.ExecuteReader())
                {
                    // Only the first row is read, and null means the zone has no row.
                    // Convert.ToInt32 and Convert.ToBoolean throw on a NULL day count or weekday
                    // flag.
                    if (reader.Read())
                    {
                        LeadTimeVariable leadTimeVariable = new LeadTimeVariable();
                        leadTimeVariable.ShippingZoneID = new Guid(reader["ShippingZoneID"].ToString());
                        // ToString gives an empty name when the column is NULL.
                        leadTimeVariable.ShipZoneName = reader["ShipZoneName"].ToString();
                        leadTimeVariable.DaysToBranch = Convert.ToInt32(reader["DaysToBranch"]);
                        leadTimeVariable.DaysToSite = Convert.ToInt32(reader["DaysToSite"]);
                        leadTimeVariable.Sunday = Convert.ToBoolean(reader["Sunday"]);
                        leadTimeVariable.Monday = Convert.ToBoolean(reader["Monday"]);
                        leadTimeVariable.Tuesday = Convert.ToBoolean(reader["Tuesday"]);
                        leadTimeVariable.Wednesday = Convert.ToBoolean(reader["Wednesday"]);
                        leadTimeVariable.Thursday = Convert.ToBoolean(reader["Thursday"]);
                        leadTimeVariable.Friday = Convert.ToBoolean(reader["Friday"]);
                        leadTimeVariable.Saturday = Convert.ToBoolean(reader["Saturday"]);
                        return leadTimeVariable;
                    }
                }
            }
            return null;
        }

        #endregion
    }
}
