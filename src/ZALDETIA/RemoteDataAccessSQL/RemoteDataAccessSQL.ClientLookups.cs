/*
 * Reads client, quote and shipping-address data from a SQL Server database and maintains
 * parent–child client links. Most public lookups open their own SqlConnection from
 * sDataBaseLocation and run one query, usually with CommandTimeOut. They map the result to a Guid,
 * a list, a DataSet or display objects, falling back to Guid.Empty, DateTime.MinValue or an empty
 * collection when nothing matches. UpdateParentClient counts a child's links and then calls
 * DeleteClientsToClients and the AddClientsToClients procedure on one shared connection.
 * GetSpecialOrderLines builds its SQL from schema and configuration flags plus caller-supplied
 * criteria and date parameters.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Collections.Generic;

using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.NameValue;
using ZALDETIA.IDataAccess;
using ZALDETIA.ResourceSchedulingClassLibrary;
using ZALDETIA.UpdatePKBusinessLogic;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.RemoteDataAccessSQL
{
	public partial class RemoteDataAccessSQL : ARemoteDataAccessSQL
	{
		#region Remote Methods

        #region public override NameGUIDList GetChildClients(bool isManufacturer)
        /// <summary>
        /// Returns the child clients whose ClientsToClients link is not flagged deleted, as ID/name
        /// pairs. When IsManufacturer is false, the list is narrowed through UsersToClients to
        /// children linked to the current UserID; when true, every non-deleted child is returned.
        /// DISTINCT collapses a child with several parent or user rows into one entry.
        /// </summary>
        public override NameGUIDList GetChildClients(bool IsManufacturer)
        {
            // Serializes concurrent calls on this instance through m_oLockObject; the other
            // lookups in this file run without taking it.
            lock (this.m_oLockObject)
            {
                NameGUIDList oList = new NameGUIDList();

                using (SqlConnection sqlConn = new SqlConnection())
                {
                    sqlConn.ConnectionString = sDataBaseLocation;
                    sqlConn.Open();

                    string CommandText = "SELECT DISTINCT ClientsToClients.ChildClientID, Clients.ClientName " +
                      "FROM ClientsToClients INNER JOIN Clients ON ClientsToClients.ChildClientID = Clients.ClientID ";

                    // Both branches end in the same Deleted filter, which treats NULL like 0, so
                    // rows without the flag set still count as live links.
                    if (!IsManufacturer)
                    {
                        CommandText = CommandText + "INNER JOIN UsersToClients ON Clients.ClientID = UsersToClients.ClientID " +
                          "WHERE UsersToClients.UserID = @UserID " +
                          "AND (ClientsToClients.Deleted IS NULL OR ClientsToClients.Deleted = 0)";
                    }
                    else
                    {
                        CommandText = CommandText + " WHERE (ClientsToClients.Deleted IS NULL OR ClientsToClients.Deleted = 0)";
                    }

                    using (SqlCommand sqlComm = new SqlCommand(CommandText, sqlConn))
                    {
                        sqlComm.CommandTimeout = CommandTimeOut;
                        sqlComm.CommandType = CommandType.Text;
                        // @UserID is added in both cases, but only the non-manufacturer query text
                        // refers to it.
                        sqlComm.Parameters.AddWithValue("@UserID", UserID);
                        using (SqlDataReader reader = sqlComm.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // Rows with a null ID or a null name are skipped rather than added
                                // with defaults, so the list can be shorter than the number of
                                // rows read.
                                if (reader.IsDBNull(0) == false && reader.IsDBNull(1) == false)
                                {
                                    NameGUID Temp = new NameGUID();

                                    Temp.ID = reader.GetGuid(0);
                                    Temp.Name = reader.GetString(1);

                                    oList.Add(Temp);
                                }
                            }
                            reader.Close();
                            sqlConn.Close();
                        }
                    }
                }

                return oList;
            }
        }
        #endregion

        #region DeleteClientsToClients
        /// <summary>
        /// Runs the DeleteClientsToClients stored procedure on the caller's connection, which must
        /// already be open. A null argument leaves that parameter out of the call, so the
        /// procedure's own handling of a missing parameter decides what matches. UpdateParentClient
        /// passes only the child ID, to clear that child's parent links.
        /// </summary>
        private void DeleteClientsToClients(System.Guid? gClientID, System.Guid? gChildClientID, SqlConnection pplusConn)
        {
            SqlCommand DeleteClientsToClients = new SqlCommand("DeleteClientsToClients", pplusConn);
            DeleteClientsToClients.CommandType = CommandType.StoredProcedure;
            if (gClientID.HasValue)
                DeleteClientsToClients.Parameters.AddWithValue("@ClientID", gClientID);
            if (gChildClientID.HasValue)
                DeleteClientsToClients.Parameters.AddWithValue("@ChildClientID", gChildClientID);
            DeleteClientsToClients.ExecuteNonQuery();
        }
        #endregion

        #region UpdateParentClient
        /// <summary>
        /// Gets a connection from GetSqlConnection and disposes it once the three-argument overload
        /// returns.
        /// </summary>
        private void UpdateParentClient(Guid gClientID, Guid gChildClientID)
        {
            using (SqlConnection sqlConn = GetSqlConnection())
            {
                UpdateParentClient(gClientID, gChildClientID, sqlConn);
            }
        }
        #endregion

        #region UpdateParentClient
        /// <summary>
        /// Re-points a child client to a new parent. It counts the child's ClientsToClients rows,
        /// including rows flagged Deleted, because the count has no Deleted filter. With zero or
        /// one row, it deletes them and, if both IDs are non-empty, inserts the new link. With two
        /// or more rows, nothing changes. Example: a child with one old parent row gives a count of
        /// 1, is cleared and gets the gClientID link; a child with rows under two parents gives 2
        /// and keeps both.
        /// </summary>
        private void UpdateParentClient(Guid gClientID, Guid gChildClientID, SqlConnection sqlConn)
        {
            bool bAlreadyExistsWithAParent = false;

            SqlCommand oCount = new SqlCommand("SELECT COUNT(*) FROM ClientsToClients WHERE ChildClientID = @ChildClientID", sqlConn);
            oCount.CommandTimeout = CommandTimeOut;
            oCount.CommandType = CommandType.Text;
            oCount.Parameters.AddWithValue("@ChildClientID", gChildClientID);

            using (SqlDataReader reader = oCount.ExecuteReader())
            {
                while (reader.Read())
                {
                    if (!reader.IsDBNull(0))
                    {
                        // COUNT(*) returns a single row, so the loop runs once. The test is
                        // greater than one, not greater than zero, so one existing parent does not
                        // block the update.
                        bAlreadyExistsWithAParent = reader.GetInt32(0) > 1;
                    }
                }
            }

            if (bAlreadyExistsWithAParent == false)
            {
                DeleteClientsToClients(null, gChildClientID, sqlConn);

                // Passing Guid.Empty for either ID makes the call a pure detach: the child's links
                // are deleted and no new row is written.
                if (gClientID != System.Guid.Empty && gChildClientID != System.Guid.Empty)
                {
                    SqlCommand AddClientsToClients = new SqlCommand("AddClientsToClients", sqlConn);
                    AddClientsToClients.CommandType = CommandType.StoredProcedure;
                    AddClientsToClients.Parameters.AddWithValue("@ClientID", gClientID);
                    AddClientsToClients.Parameters.AddWithValue("@ChildClientID", gChildClientID);
                    AddClientsToClients.ExecuteNonQuery();
                }
            }
        }
        #endregion

        #region public override Guid GetUserID(Guid QuoteID)
        /// <summary>
        /// Returns the UserID stored on the quote, or Guid.Empty when no quote row has that
        /// QuoteID.
        /// </summary>
        public override Guid GetUserID(Guid QuoteID)
        {
            Guid gTemp = Guid.Empty;

            using (SqlConnection sqlConn = new SqlConnection())
            {
                sqlConn.ConnectionString = sDataBaseLocation;
                sqlConn.Open();

                using (SqlCommand sqlComm = new SqlCommand("select UserID from quotes where quoteid = @QuoteID", sqlConn))
                {
                    sqlComm.Parameters.AddWithValue("@QuoteID", QuoteID);
                    sqlComm.CommandTimeout = CommandTimeOut;
                    sqlComm.CommandType = CommandType.Text;
                    SqlDataAdapter sqlAdapt = new SqlDataAdapter(sqlComm);
                    System.Data.DataSet oList = new System.Data.DataSet();
                    // The table name passed to Fill only labels the DataTable; the result is read
                    // by position through Tables[0].
                    sqlAdapt.Fill(oList, "ClientsShipAddresses");
                    if (oList.Tables[0].Rows.Count > 0)
                    {
                        // This is a direct cast, so a NULL UserID on an existing quote arrives as
                        // DBNull and throws InvalidCastException.
                        gTemp = (Guid)oList.Tables[0].Rows[0][0];
                    }
                    sqlConn.Close();
                }
            }

            return gTemp;
        }
        #endregion

        #region public override Guid GetClientID(Guid QuoteID)
        /// <summary>
        /// Follows the pattern of GetUserID but reads ClientID. The parameter is typed explicitly
        /// as UniqueIdentifier instead of being inferred by AddWithValue.
        /// </summary>
        public override Guid GetClientID(Guid QuoteID)
        {
            Guid gTemp = Guid.Empty;

            using (SqlConnection sqlConn = new SqlConnection())
            {
                sqlConn.ConnectionString = sDataBaseLocation;
                sqlConn.Open();

                using (SqlCommand sqlComm = new SqlCommand("select ClientID from quotes where quoteid = @QuoteID", sqlConn))
                {
                    SqlParameter quoteIDParam = new System.Data.SqlClient.SqlParameter("@QuoteID", SqlDbType.UniqueIdentifier);
                    quoteIDParam.Value = QuoteID;
                    sqlComm.Parameters.Add(quoteIDParam);

                    sqlComm.CommandTimeout = CommandTimeOut;
                    sqlComm.CommandType = CommandType.Text;
                    SqlDataAdapter sqlAdapt = new SqlDataAdapter(sqlComm);
                    System.Data.DataSet oList = new System.Data.DataSet();
                    sqlAdapt.Fill(oList, "ClientsShipAddresses");
                    if (oList.Tables[0].Rows.Count > 0)
                    {
                        // As in GetUserID, a NULL ClientID on a matching quote makes this cast
                        // throw.
                        gTemp = (Guid)oList.Tables[0].Rows[0][0];
                    }
                    sqlConn.Close();
                }
            }

            return gTemp;
        }
        #endregion

        #region public override List<Guid> GetClientIDsByClientName(string SearchText)
        /// <summary>
        /// Finds clients by name without regard to case, because both the column and the search
        /// text are upper-cased. When SQLHelper.NeedsLikeClause returns true, the text goes through
        /// MakeSQLStatementForWildCardSearch and is matched with LIKE; otherwise it must equal the
        /// whole name. Every matching ID is returned, possibly none.
        /// </summary>
        public override List<Guid> GetClientIDsByClientName(string SearchText)
        {
            List<Guid> oClientIDs = new List<Guid>();

            using (SqlConnection sqlConn = new SqlConnection())
            {
                sqlConn.ConnectionString = sDataBaseLocation;
                sqlConn.Open();

                string sCommandString = "SELECT ClientID FROM Clients WHERE ";

                if (SQLHelper.NeedsLikeClause(SearchText))
                {
                    // The search text is embedded in the statement as a quoted literal after
                    // passing through MakeSQLStatementSafeQuotesAllowed. Trim runs after the
                    // helpers, so it strips leading and trailing spaces from the final literal but
                    // not from the stored names.
                    sCommandString += "UPPER(Clients.ClientName) LIKE '" + SQLHelper.MakeSQLStatementForWildCardSearch(SQLHelper.MakeSQLStatementSafeQuotesAllowed(SearchText)).ToUpper().Trim() + "'";
                }
                else
                {
                    sCommandString += "UPPER(Clients.ClientName) = '" + SQLHelper.MakeSQLStatementSafeQuotesAllowed(SearchText).ToUpper().Trim() + "'";
                }

                using (SqlCommand sqlComm = new SqlCommand(sCommandString, sqlConn))
                {
                    sqlComm.CommandTimeout = CommandTimeOut;
                    sqlComm.CommandType = CommandType.Text;
                    using (SqlDataReader reader = sqlComm.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            oClientIDs.Add(reader.GetGuid(0));
                        }
                        reader.Close();
                        sqlConn.Close();
                    }
                }
            }

            return oClientIDs;
        }
        #endregion

        #region public override List<Guid> GetClientIDsByIntegrationID(string IntegrationID)
        /// <summary>
        /// Works like GetClientIDsByClientName but against Clients.IntegrationID, with the same
        /// upper-casing, the same NeedsLikeClause choice between LIKE and equality, and the same
        /// trimming of the built literal. Several clients can be returned for one pattern.
        /// </summary>
        public override List<Guid> GetClientIDsByIntegrationID(string IntegrationID)
        {
            List<Guid> oClientIDs = new List<Guid>();

            using (SqlConnection sqlConn = new SqlConnection())
            {
                sqlConn.ConnectionString = sDataBaseLocation;
                sqlConn.Open();

                string sCommandString = "SELECT ClientID FROM Clients WHERE ";

                if (SQLHelper.NeedsLikeClause(IntegrationID))
                {
                    sCommandString += "UPPER(Clients.IntegrationID) LIKE '" + SQLHelper.MakeSQLStatementForWildCardSearch(SQLHelper.MakeSQLStatementSafeQuotesAllowed(IntegrationID)).ToUpper().Trim() + "'";
                }
                else
                {
                    sCommandString += "UPPER(Clients.IntegrationID) = '" + SQLHelper.MakeSQLStatementSafeQuotesAllowed(IntegrationID).ToUpper().Trim() + "'";
                }

                using (SqlCommand sqlComm = new SqlCommand(sCommandString, sqlConn))
                {
                    sqlComm.CommandTimeout = CommandTimeOut;
                    sqlComm.CommandType = CommandType.Text;
                    using (SqlDataReader reader = sqlComm.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            oClientIDs.Add(reader.GetGuid(0));
                        }
                        reader.Close();
                        sqlConn.Close();
                    }
                }
            }

            return oClientIDs;
        }
        #endregion

        #region public override List<Guid> GetClientIDsByClientName(string SearchText, bool SubClients)
        public override List<Guid> GetClientIDsByClientName(string SearchText, bool SubClients)
        {
            return null;
        }
        #endregion

        #region public override Guid GetClientID(string IntegrationID)
        /// <summary>
        /// Resolves an integration ID to a client through ClientsShipAddresses, so the ID is
        /// matched against shipping-address records, not client records. A null IntegrationID is
        /// sent as an empty string, which matches addresses whose IntegrationID is empty but not
        /// those where it is NULL. With several matching addresses, the first row returned wins;
        /// the query has no ORDER BY, so the server decides which row that is. Guid.Empty means no
        /// match.
        /// </summary>
        public override Guid GetClientID(string IntegrationID)
        {
            DataSet dsShippingSch = new DataSet();

            Guid gReturn = Guid.Empty;

            using (SqlConnection sqlConn = new SqlConnection())
            {
                sqlConn.ConnectionString = sDataBaseLocation;
                sqlConn.Open();

                using (SqlCommand sqlComm = new SqlCommand("select ClientID from ClientsShipAddresses where IntegrationID = @IntegrationID", sqlConn))
                {
                    sqlComm.Parameters.AddWithValue("@IntegrationID", IntegrationID ?? string.Empty);
                    sqlComm.CommandTimeout = CommandTimeOut;
                    sqlComm.CommandType = CommandType.Text;
                    SqlDataAdapter sqlAdapt = new SqlDataAdapter(sqlComm);
                    sqlAdapt.Fill(dsShippingSch, "ClientsShipAddresses");
                    if (dsShippingSch.Tables[0].Rows.Count > 0)
                        gReturn = (Guid)dsShippingSch.Tables[0].Rows[0][0];

                    sqlConn.Close();
                }
            }

            return gReturn;
        }
        #endregion

        #region public override Guid GetIDForDefaultShippingAddress(Guid clientID)
        /// <summary>
        /// Picks one shipping-address ID for the client. Sorting DefaultShipAddress descending puts
        /// the highest value first, and NULLs come last because SQL Server sorts them lowest. If
        /// every address ties, the server decides which row TOP 1 returns; if the client has no
        /// addresses, the result is Guid.Empty.
        /// </summary>
        public override Guid GetIDForDefaultShippingAddress(Guid clientID)
        {
            Guid defaultGuid = Guid.Empty;

            using (SqlConnection sqlConn = new SqlConnection())
            {
                sqlConn.ConnectionString = sDataBaseLocation;
                sqlConn.Open();

                using (SqlCommand sqlComm = new SqlCommand("select top 1 ClientsShipAddresses.ID from ClientsShipAddresses where clientID = @ClientID  order by DefaultShipAddress desc", sqlConn))
                {
                    sqlComm.Parameters.AddWithValue("@ClientID", clientID);
                    sqlComm.CommandTimeout = CommandTimeOut;
                    sqlComm.CommandType = CommandType.Text;

                    using (SqlDataReader reader = sqlComm.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            defaultGuid = reader.GetGuid(0);
                        }
                    }
                }
            }

            return defaultGuid;
        }
        #endregion

        #region public override DataSet GetClientShipping(Guid ClientID)
        /// <summary>
        /// Fills a new DataSet with whatever the dbo.GetClientShipAddr procedure returns for the
        /// client. The first result table is named ClientsShipAddresses and is empty, not missing,
        /// when nothing matches.
        /// </summary>
        public override DataSet GetClientShipping(Guid ClientID)
        {
            DataSet dsShippingSch;

            using (SqlConnection sqlConn = new SqlConnection())
            {
                sqlConn.ConnectionString = sDataBaseLocation;
                sqlConn.Open();

                using (SqlCommand sqlComm = new SqlCommand("dbo.GetClientShipAddr", sqlConn))
                {
                    sqlComm.CommandType = CommandType.StoredProcedure;
                    sqlComm.Parameters.AddWithValue("@ClientID", ClientID);

                    sqlComm.CommandTimeout = CommandTimeOut;
                    SqlDataAdapter sqlAdapt = new SqlDataAdapter(sqlComm);

                    dsShippingSch = new DataSet();
                    sqlAdapt.Fill(dsShippingSch, "ClientsShipAddresses");

                    sqlConn.Close();
                }
            }

            return dsShippingSch;
        }
        #endregion

        #region GetClientShipping(Guid ClientID, string IntegrationID)
        /// <summary>
        /// Returns the client's shipping addresses with the given IntegrationID, sorted by
        /// DefaultShipAddress descending so the default address comes first. A null IntegrationID
        /// is compared as an empty string.
        /// </summary>
        public override DataSet GetClientShipping(Guid ClientID, string IntegrationID)
        {
            DataSet dsShippingSch;

            using (SqlConnection sqlConn = new SqlConnection())
            {
                sqlConn.ConnectionString = sDataBaseLocation;
                sqlConn.Open();

                using (SqlCommand sqlComm = new SqlCommand("select ClientsShipAddresses.* from ClientsShipAddresses where clientID = @ClientID  AND IntegrationID = @IntegrationID order by DefaultShipAddress desc", sqlConn))
                {
                    sqlComm.Parameters.AddWithValue("@ClientID", ClientID);
                    sqlComm.Parameters.AddWithValue("@IntegrationID", IntegrationID ?? string.Empty);
                    sqlComm.CommandTimeout = CommandTimeOut;
                    sqlComm.CommandType = CommandType.Text;
                    SqlDataAdapter sqlAdapt = new SqlDataAdapter(sqlComm);
                    dsShippingSch = new DataSet();
                    sqlAdapt.Fill(dsShippingSch, "ClientsShipAddresses");
                    sqlConn.Close();
                }
            }

            return dsShippingSch;
        }
        #endregion

        #region GetClientShipping2(Guid ID)
        /// <summary>
        /// Fetches one shipping-address row by its own ID rather than by client; the returned table
        /// is empty when the ID is unknown.
        /// </summary>
        public override DataSet GetClientShipping2(Guid ID)
        {
            DataSet dsShippingSch;

            using (SqlConnection sqlConn = new SqlConnection())
            {
                sqlConn.ConnectionString = sDataBaseLocation;
                sqlConn.Open();

                using (SqlCommand sqlComm = new SqlCommand("select ClientsShipAddresses.* from ClientsShipAddresses where ID = @ID", sqlConn))
                {
                    sqlComm.Parameters.AddWithValue("@ID", ID);
                    sqlComm.CommandTimeout = CommandTimeOut;
                    sqlComm.CommandType = CommandType.Text;
                    SqlDataAdapter sqlAdapt = new SqlDataAdapter(sqlComm);
                    dsShippingSch = new DataSet();
                    sqlAdapt.Fill(dsShippingSch, "ClientsShipAddresses");
                    sqlConn.Close();
                }
            }

            return dsShippingSch;
        }
        #endregion

        #region public override DateTime GetQuoteBookDate(Guid QuoteID)
        /// <summary>
        /// Returns the quote's BookDate, or DateTime.MinValue both when no quote matches and when
        /// BookDate is NULL, so callers cannot tell these cases apart. No CommandTimeout is set
        /// here, so SqlCommand's default applies instead of CommandTimeOut.
        /// </summary>
        public override DateTime GetQuoteBookDate(Guid QuoteID)
        {
            DateTime dtBook = DateTime.MinValue;

            using (SqlConnection sqlConn = new SqlConnection(sDataBaseLocation))
            {
                sqlConn.Open();

                using (SqlCommand sqlComm = new SqlCommand("Select BookDate from Quotes where QuoteID = @QuoteID", sqlConn))
                {
                    SqlParameter uniqueIdParameter = new SqlParameter("@QuoteID", SqlDbType.UniqueIdentifier);
                    uniqueIdParameter.Value = QuoteID;
                    sqlComm.Parameters.Add(uniqueIdParameter);
                    sqlComm.CommandType = CommandType.Text;

                    using (SqlDataReader sqlRead = sqlComm.ExecuteReader())
                    {
                        if (sqlRead.Read())
                        {
                            if (!sqlRead.IsDBNull(0))
                                dtBook = sqlRead.GetDateTime(0);
                        }
                        sqlRead.Close();
                        sqlConn.Close();
                    }
                }
            }

            return dtBook;
        }
        #endregion

        #region public override SpecialOrderDisplayList GetSpecialOrderLines(int SpecialUnitStatus, string SearchCriteria, DateTime[] DateParameters)
        /// <summary>
        /// Lists special-order line items on processed quotes, built as one SQL string.
        /// m_bSwitchToLatestDBSchemaVersion chooses whether the special-order fields come from
        /// LineItemsSpecialOrderUnit or from LineItems. HaveDescriptionColumn decides whether the
        /// plain Description column is selected. ShowAllLinesForSpecialOrderLIMsInCustomProcess
        /// wraps the filters in a subquery.
        /// </summary>
        public override SpecialOrderDisplayList GetSpecialOrderLines(int SpecialUnitStatus, string SearchCriteria, DateTime[] DateParameters)
        {
            string CommandText;
            SpecialOrderDisplayList oList = new SpecialOrderDisplayList();

            using (SqlConnection sqlConn = new SqlConnection())
            {
                sqlConn.ConnectionString = sDataBaseLocation;
                sqlConn.Open();

                // Evaluated once before the text is built, because both the SELECT list and the
                // reader mapping below branch on it. The two must agree, or reader["Description"]
                // would ask for a column the result does not contain.
                bool bHaveDesc = HaveDescriptionColumn();

                CommandText = "select Lineitems.lineitemid, quotes.quotenumber, quotes.ClientID, lineitems.LineNumber, lineitemmaster.linenumber as masternumber, lineitemmaster.ItemID, SpecialOrderStatus, quotes.quoteid, lineitemmaster.lineitemmasterid, quotes.userid,  Quotes.EngineeringDate, Quotes.SpecialOrderAssignedToUserID, Quotes.SpecialOrderOwnerUserID, Quotes.Token, Quotes.OrderDate, Quotes.FirstSentToEngineeringDate, ";
                if (m_bSwitchToLatestDBSchemaVersion == true)
                {
                    CommandText += " LineItemsSpecialOrderUnit.SpecialOrderApproval, LineItemsSpecialOrderUnit.SpecialOrderWorkStatus, LineItemsSpecialOrderUnit.SpecialOrderChangesDocumentComp, ";
                }
                else
                {
                    CommandText += " Lineitems.SpecialOrderApproval, Lineitems.SpecialOrderChangesDocument, ";
                }

                if (bHaveDesc)
                {
                    CommandText += "lineitems.Description, lineitems.DescriptionComp ";
                }
                else
                {
                    CommandText += "lineitems.DescriptionComp ";
                }

                if (m_oAppConfig.ShowAllLinesForSpecialOrderLIMsInCustomProcess)
                {
                    CommandText += " from lineitems with (NOLOCK) inner join lineitemmaster on lineitemmaster.lineitemmasterid = lineitems.lineitemmasterid inner join quotes on quotes.quoteid = lineitemmaster.quoteid ";
                    CommandText += " LEFT OUTER JOIN Clients WITH (NOLOCK) ON Clients.ClientID = Quotes.ClientID ";
                    if (m_bSwitchToLatestDBSchemaVersion == true)
                    {
                        // This is a LEFT join in the outer query, so sibling lines without a
                        // LineItemsSpecialOrderUnit row are still returned, with NULL
                        // special-order unit columns.
                        CommandText += " left JOIN LineItemsSpecialOrderUnit WITH (NOLOCK) ON LineItemsSpecialOrderUnit.LineItemID = lineitems.lineitemid ";
                    }
                    CommandText += "where lineitems.lineitemmasterid in (select lineitems.lineitemmasterid  from lineitems with (NOLOCK) inner join lineitemmaster on lineitemmaster.lineitemmasterid = lineitems.lineitemmasterid inner join quotes on quotes.quoteid = lineitemmaster.quoteid ";
                }
                else
                {
                    CommandText += " FROM LineItems WITH (NOLOCK) INNER JOIN LineItemMaster WITH (NOLOCK) on LineItemMaster.LineItemMasterID = LineItems.LineItemMasterID INNER JOIN Quotes WITH (NOLOCK) ON Quotes.QuoteID = LineItemMaster.QuoteID ";
                }

                // In show-all mode this is appended after the subquery opens, so it restricts only
                // the subquery. Otherwise it restricts the main query and drops lines that have no
                // LineItemsSpecialOrderUnit row.
                if (m_bSwitchToLatestDBSchemaVersion == true)
                {
                    CommandText += " INNER JOIN LineItemsSpecialOrderUnit ON LineItemsSpecialOrderUnit.LineItemID = LineItems.LineItemID ";
                }

                // A value of -1 selects every special-order status except Open. Any other value
                // selects that status alone, still excluding Open, so passing Open's own value
                // produces contradictory conditions and an empty list.
                if (SpecialUnitStatus == -1)
                {
                    CommandText = CommandText + " where status = " + System.Convert.ToInt32(QuoteStatus.Processed).ToString();
                    if (m_bSwitchToLatestDBSchemaVersion == false)
                    {
                        // The older schema marks special-order units in either of two LineItems
                        // columns; the latest schema checks only SpecialOrderUnitTiny.
                        CommandText += " and (lineitems.SpecialOrderUnit = 1 or lineitems.SpecialOrderUnitTiny = 1) ";
                    }
                    else
                    {
                        CommandText += " and (lineitems.SpecialOrderUnitTiny = 1) ";
                    }
                    CommandText = CommandText + " and SpecialOrderStatus <> " + System.Convert.ToInt32(SpecialOrderStatus.Open).ToString();
                }
                else
                {
                    CommandText = CommandText + " where status = " + System.Convert.ToInt32(QuoteStatus.Processed).ToString();
                    if (m_bSwitchToLatestDBSchemaVersion == false)
                    {
                        CommandText += " and (lineitems.SpecialOrderUnit = 1 or lineitems.SpecialOrderUnitTiny = 1) ";
                    }
                    else
                    {
                        CommandText += " and (lineitems.SpecialOrderUnitTiny = 1) ";
                    }
                    CommandText = CommandText + " and SpecialOrderStatus = " + Convert.ToInt32(SpecialUnitStatus).ToString() +
                                                " and SpecialOrderStatus <> " + System.Convert.ToInt32(SpecialOrderStatus.Open).ToString();
                }

                // SearchCriteria is appended as raw SQL after the status conditions, so it must
                // continue the WHERE clause, for example by starting with AND, or be empty. A null
                // string adds nothing. Any date placeholders it uses must be among the parameters
                // added from DateParameters below.
                CommandText += SearchCriteria;

                if (m_oAppConfig.ShowAllLinesForSpecialOrderLIMsInCustomProcess)
                {
                    // Closes the IN subquery opened in show-all mode; without it the statement
                    // fails to parse.
                    CommandText += ") ";
                }

                // Sorting by quote number, then master line number, then line number keeps each
                // quote's lines together in display order.
                CommandText += " order by quotes.quotenumber, lineitemmaster.linenumber, lineitems.linenumber";

                using (SqlCommand sqlComm = new SqlCommand(CommandText, sqlConn))
                {
                    sqlComm.CommandTimeout = CommandTimeOut;
                    sqlComm.CommandType = CommandType.Text;

                    // When the array is not null, it must hold at least six entries, read as
                    // start/end pairs for creation, engineering and first-engineering dates. A
                    // DateTime.MinValue entry means that bound is unused, so its parameter is not
                    // added. If SearchCriteria still refers to that placeholder, the command fails
                    // because the parameter is undeclared.
                    if (DateParameters != null)
                    {
                        if (DateParameters[0] != DateTime.MinValue)
                            sqlComm.Parameters.Add(new System.Data.SqlClient.SqlParameter("@StartCreationDate", DateParameters[0]));
                        if (DateParameters[1] != DateTime.MinValue)
                            sqlComm.Parameters.Add(new System.Data.SqlClient.SqlParameter("@EndCreationDate", DateParameters[1]));
                        if (DateParameters[2] != DateTime.MinValue)
                            sqlComm.Parameters.Add(new System.Data.SqlClient.SqlParameter("@StartEngineeringDate", DateParameters[2]));
                        if (DateParameters[3] != DateTime.MinValue)
                            sqlComm.Parameters.Add(new System.Data.SqlClient.SqlParameter("@EndEngineeringDate", DateParameters[3]));
                        if (DateParameters[4] != DateTime.MinValue)
                            sqlComm.Parameters.Add(new System.Data.SqlClient.SqlParameter("@StartFirstEngineeringDate", DateParameters[4]));
                        if (DateParameters[5] != DateTime.MinValue)
                            sqlComm.Parameters.Add(new System.Data.SqlClient.SqlParameter("@EndFirstEngineeringDate", DateParameters[5]));
                    }

                    using (SqlDataReader reader = sqlComm.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            SpecialOrderDisplay oDisp = new SpecialOrderDisplay();

                            // These columns are cast directly, so a NULL in any of them throws
                            // InvalidCastException. ItemID and the dates below are checked for
                            // DBNull first.
                            oDisp.ClientID = (Guid)reader["Clientid"];
                            oDisp.LineItemID = (Guid)reader["LineItemID"];
                            oDisp.LineItemMasterID = (Guid)reader["LineItemMasterID"];
                            oDisp.LineNumber = (int)reader["LineNumber"];
                            oDisp.MasterNumber = (int)reader["MasterNumber"];
                            oDisp.QuoteID = (Guid)reader["QuoteID"];
                            oDisp.QuoteNumber = (string)reader["QuoteNumber"];
                            // The value goes through Convert.ToInt32, so the enum cast works
                            // whatever integer type the column returns.
                            oDisp.SpecialOrderStatus = (SpecialOrderStatus)(Convert.ToInt32(reader["SpecialOrderStatus"]));
                            oDisp.UserID = (Guid)reader["UserID"];

                            if (reader["ItemID"] != System.DBNull.Value)
                                oDisp.ItemID = (int)reader["ItemID"];

                            if (reader["FirstSentToEngineeringDate"] != System.DBNull.Value)
                                oDisp.FirstSentToEngineeringDate = Convert.ToDateTime(reader["FirstSentToEngineeringDate"]);

                            if (reader["EngineeringDate"] != System.DBNull.Value)
                                oDisp.EngineeringDate = Convert.ToDateTime(reader["EngineeringDate"]);

                            if (reader["OrderDate"] != System.DBNull.Value)
                                oDisp.OrderDate = Convert.ToDateTime(reader["OrderDate"]);

                            if (reader["SpecialOrderAssignedToUserID"] != System.DBNull.Value)
                                oDisp.AssignedToUserID = (Guid)reader["SpecialOrderAssignedToUserID"];

                            if (reader["SpecialOrderOwnerUserID"] != System.DBNull.Value)
                                oDisp.OwnerUserID = (Guid)reader["SpecialOrderOwnerUserID"];

                            // A missing token becomes an empty string, so Token is never null
                            // after mapping.
                            if (reader["Token"] != System.DBNull.Value)
                                oDisp.Token = reader["Token"].ToString();
                            else
                                oDisp.Token = string.Empty;

                            // The && short-circuits, so SpecialOrderWorkStatus is read only under
                            // the latest schema, the only case in which the SELECT list includes
                            // it. Otherwise the enum's default value is used.
                            if (m_bSwitchToLatestDBSchemaVersion == true && reader["SpecialOrderWorkStatus"] != System.DBNull.Value)
                                oDisp.SpecialOrderWorkStatus = (SpecialOrderWorkStatuses)int.Parse(reader["SpecialOrderWorkStatus"].ToString());
                            else
                                oDisp.SpecialOrderWorkStatus = default(SpecialOrderWorkStatuses);

                            // Both schemas select SpecialOrderApproval, but from different tables.
                            // Under the latest schema the value is converted through Int16 before
                            // it is stored in Approval.
                            if (reader["SpecialOrderApproval"] != System.DBNull.Value)
                            {
                                if (m_bSwitchToLatestDBSchemaVersion == false)
                                    oDisp.Approval = Convert.ToInt32(reader["SpecialOrderApproval"]);
                                else
                                    oDisp.Approval = Convert.ToInt16(reader["SpecialOrderApproval"]);
                            }

                            // The compressed DescriptionComp is used when present. Plain
                            // Description is a fallback only when that column was selected, and if
                            // both are NULL, Description is left unset.
                            if (bHaveDesc)
                            {
                                if (reader["DescriptionComp"] != System.DBNull.Value)
                                {
                                    oDisp.Description = ZALDETIA.CommonLibrary.Zip.UnZipData((byte[])reader["DescriptionComp"]);
                                }
                                else if (reader["Description"] != System.DBNull.Value)
                                {
                                    oDisp.Description = (string)reader["Description"];
                                }
                            }
                            else
                            {
                                if (reader["DescriptionComp"] != System.DBNull.Value)
                                    oDisp.Description = ZALDETIA.CommonLibrary.Zip.UnZipData((byte[])reader["DescriptionComp"]);
                            }


                            // User comments come from the compressed
                            // SpecialOrderChangesDocumentComp under the latest schema and from the
                            // plain-text SpecialOrderChangesDocument otherwise, matching the
                            // columns chosen for the SELECT list.
                            if (m_bSwitchToLatestDBSchemaVersion == true)
                            {
                                if (reader["SpecialOrderChangesDocumentComp"] != System.DBNull.Value)
                                {
                                    oDisp.UserComments = ZALDETIA.CommonLibrary.Zip.UnZipData((byte[])reader["SpecialOrderChangesDocumentComp"]);
                                }
                            }
                            else
                            {
                                if (reader["SpecialOrderChangesDocument"] != System.DBNull.Value)
                                    oDisp.UserComments = reader["SpecialOrderChangesDocument"].ToString();
                            }

                            oList.Add(oDisp);
                        }
                        reader.Close();
                        sqlConn.Close();
                    }
                }
            }

            return oList;
        }
        #endregion

        #endregion
    }
}
