// The server data layer's quotes, line item masters and quote workflows: the calls of the workflow
// and special-order helpers (022), the integrated scheduler (023), the inventory manager (025), the
// load-test wrapper (031) and of RemoteDataAccessSQL's own quote save (AddSmartQuote) and workflow
// groups. Values always travel as parameters. Tables read and written here besides those 048 names:
//   Quotes: QuoteID, QuoteNumber, UserID, ClientID, QuoteName, ProjectName, ProjectID, Status,
//           BusinessSegment, OrderType, CreationDate, OrderDate, DateRequested, ShipDate, EngineeringDate,
//           FirstSentToEngineeringDate, LastServerUpdate, LastChangedBy, QuoteData (the zipped binary
//           form of the quote's header, clsQuotation without its line item masters)
//   LineItemMaster: LineItemMasterID, QuoteID, LineNumber, ItemID, BrandID, LineItemMasterData (zipped
//           binary form of the master with its lines); LineItems: LineItemID, LineItemMasterID,
//           ParentLineItemID, LineNumber, ProductCode, DescriptionComp, SpecialOrderUnitTiny,
//           SpecialOrderStatus; LineItemMasterHistory
//   QuoteHistory: ID, QuoteID, HistoryAction (NULL for a plain save), Note, UserName, Status, HistoryDate
//   ArchivedQuotes: QuoteID, ArchiveDate; SpecialOrderStatuses: SpecialOrderStatusID, Name, Type, IsDefault
//   Workflows: WorkflowID, Name, Active, IsCustomProcessWF, WorkflowXML (Workflow.GetSerialization)
//   QuoteWorkflows, QuoteWorkflowSteps, QuoteTasks (Instance is an identity), QuoteTaskLinks,
//   QuoteNotifications: one row per QuoteWFInfo, step, task, link and notification
//   Appointments: QuoteTaskInstance, Canceled; WorkflowGroupStatuses: GroupID, StatusID
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Text;
using System.Transactions;
using Newtonsoft.Json;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.AdvancedSearch;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.CommonLibrary.SeparationMode;

namespace ZALDETIA.IDataAccess
{
    public abstract partial class ARemoteDataAccessSQL
    {
        #region Values and lists as parameters
        /// <summary>
        /// Together with ReadGuid below, this maps Guid.Empty to SQL NULL when writing and NULL
        /// back to Guid.Empty when reading, so a round trip gives back the same value.
        /// </summary>
        private static object DbGuid(Guid Value)
        {
            return Value == Guid.Empty ? DBNull.Value : (object)Value;
        }

        /// <summary>
        /// DateTime.MinValue stands for "no date" and is stored as NULL. Any other date goes
        /// through GetValidSQLDateTime before it is bound, and ReadDate turns a NULL back into
        /// MinValue.
        /// </summary>
        private static object DbDate(DateTime Value)
        {
            return Value == DateTime.MinValue ? DBNull.Value : (object)GetValidSQLDateTime(Value);
        }

        /// <summary>
        /// A null string is bound as DBNull.Value, because a parameter whose Value is null is
        /// reported by SqlClient as not supplied. An empty string stays an empty string, not NULL.
        /// </summary>
        private static object DbText(string Value)
        {
            return Value == null ? DBNull.Value : (object)Value;
        }

        /// <summary>
        /// Reading by column name keeps these helpers independent of each SELECT's column order. A
        /// NULL gives Guid.Empty; any other value must already be a uniqueidentifier, or the cast
        /// throws.
        /// </summary>
        private static Guid ReadGuid(SqlDataReader Reader, string Column)
        {
            object value = Reader[Column];
            return value == DBNull.Value ? Guid.Empty : (Guid)value;
        }

        /// <summary>
        /// A NULL gives MinValue, which matches DbDate; other values are converted with the
        /// invariant culture.
        /// </summary>
        private static DateTime ReadDate(SqlDataReader Reader, string Column)
        {
            object value = Reader[Column];
            return value == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A NULL gives 0, so a missing number reads the same as a stored zero; the enum casts
        /// further down rely on that default.
        /// </summary>
        private static int ReadInt(SqlDataReader Reader, string Column)
        {
            object value = Reader[Column];
            return value == DBNull.Value ? 0 : Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A NULL reads as false; only a stored true gives true.
        /// </summary>
        private static bool ReadBool(SqlDataReader Reader, string Column)
        {
            object value = Reader[Column];
            return value != DBNull.Value && Convert.ToBoolean(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Adds one parameter per value (@Prefix0, @Prefix1, ...) and answers their names joined
        /// for an IN list; null when there are no values.
        /// </summary>
        internal static string AddListParameters(SqlCommand Command, string Prefix, IList<int> Values)
        {
            // Null or empty input returns null, not "", so callers must check before writing "IN
            // (...)": an empty IN list is a syntax error in SQL Server. Example: Prefix "Brand"
            // with values 3 and 8 adds @Brand0 = 3 and @Brand1 = 8 and returns "@Brand0,@Brand1".
            // Each prefix must be unique within one command, or a second list's names would clash
            // with the first's.
            if (Values == null || Values.Count == 0)
                return null;
            List<string> names = new List<string>();
            for (int i = 0; i < Values.Count; i++)
            {
                string name = "@" + Prefix + i.ToString(CultureInfo.InvariantCulture);
                Command.Parameters.AddWithValue(name, Values[i]);
                names.Add(name);
            }
            return string.Join(",", names);
        }

        /// <summary>The page of a list that starts at StartIndex; a PageLength of 0 or less takes the rest.</summary>
        internal static List<T> GetPage<T>(List<T> All, int StartIndex, int PageLength)
        {
            // A negative StartIndex counts as 0.
            int start = Math.Max(0, StartIndex);
            // A start at or past the end gives an empty list instead of the exception GetRange
            // would throw.
            if (start >= All.Count)
                return new List<T>();
            // Worked example with ten items: StartIndex 8 and PageLength 5 give Math.Min(5, 10 -
            // 8) = 2, so items 8 and 9; PageLength 0 with StartIndex 3 gives the seven items 3 to
            // 9.
            int count = PageLength <= 0 ? All.Count - start : Math.Min(PageLength, All.Count - start);
            return All.GetRange(start, count);
        }
        #endregion

        #region Quote search (031)
        /// <summary>The quotes the search finds (the load-test wrapper, 031).</summary>
        public virtual QuoteSearchResultList SearchForQuote(SqlSearchParameters SearchParameters)
        {
            // Only the QuoteID of each hit is returned; the caller loads the quotes themselves.
            QuoteSearchResultList results = new QuoteSearchResultList();
            using (SqlConnection connection = GetSqlConnection())
            using (SqlCommand command = BuildQuoteSearchCommand(SearchParameters))
            {
                // BuildQuoteSearchCommand returns the command without a connection, so one is
                // attached here; CommandTimeOut bounds how long the search may run.
                command.Connection = connection;
                command.CommandTimeout = CommandTimeOut;
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // GetGuid(0) reads the only selected column. Rows arrive in the order of
                        // the search's ORDER BY, or in whatever order the server picks when there
                        // is none.
                        results.Add(new QuoteSearchResult { QuotationID = reader.GetGuid(0) });
                    }
                }
            }
            return results;
        }

        /// <summary>
        /// The search's command: its WHERE clauses joined by AND, limited to the clients the user
        /// sees when SearchWithinViewableRights is set, its parameters typed as declared.
        /// </summary>
        internal static SqlCommand BuildQuoteSearchCommand(SqlSearchParameters SearchParameters)
        {
            // The text is assembled in pieces, and each piece that names a parameter is added
            // together with that parameter on the same command.
            SqlCommand command = new SqlCommand();
            StringBuilder sql = new StringBuilder("SELECT ");
            if (SearchParameters.MaxNumberOfResults > 0)
            {
                // TOP takes its limit as a parameter in parentheses, so the number is bound rather
                // than written into the text. A MaxNumberOfResults of 0 or less means no limit.
                sql.Append("TOP (@MaxNumberOfResults) ");
                command.Parameters.AddWithValue("@MaxNumberOfResults", SearchParameters.MaxNumberOfResults);
            }
            // NOLOCK reads rows without waiting for writers' locks, so the results can include
            // changes that are not yet committed.
            sql.Append("Quotes.QuoteID FROM Quotes WITH (NOLOCK)");
            List<string> clauses = new List<string>();
            // Each clause is wrapped in parentheses before the AND join, so an OR inside one
            // clause cannot spread over the others: "A OR B" and "C" become "(A OR B) AND (C)".
            // Blank clauses are skipped, so an empty or all-blank list gives no WHERE at all.
            foreach (string clause in SearchParameters.WhereClauses)
            {
                if (!string.IsNullOrWhiteSpace(clause))
                    clauses.Add("(" + clause + ")");
            }
            if (SearchParameters.SearchWithinViewableRights)
            {
                // The user filter is one more AND clause. Its parameter has the fixed name
                // @SearchUserID, which the search's own parameters must not use.
                clauses.Add("Quotes.ClientID IN (SELECT ClientID FROM UsersToClients WHERE UserID = @SearchUserID)");
                command.Parameters.AddWithValue("@SearchUserID", SearchParameters.UserID);
            }
            if (clauses.Count > 0)
                sql.Append(" WHERE ").Append(string.Join(" AND ", clauses));
            if (!string.IsNullOrWhiteSpace(SearchParameters.OrderByClause))
                sql.Append(" ORDER BY ").Append(SearchParameters.OrderByClause);
            // MAXDOP 1 stops the server from running this query in parallel.
            if (!SearchParameters.AllowParallelism)
                sql.Append(" OPTION (MAXDOP 1)");
            command.CommandText = sql.ToString();
            // The parameters that the clauses name are added after the text is set. A name without
            // a leading "@" gets one, so "Client" and "@Client" both bind as @Client. Each gets
            // its declared SqlDbType, with its text converted by ConvertSearchValue.
            foreach (SqlParameterInfo info in SearchParameters.SqlParameters)
            {
                string name = info.ParameterName.StartsWith("@", StringComparison.Ordinal) ? info.ParameterName : "@" + info.ParameterName;
                command.Parameters.Add(name, info.SqlDbType).Value = ConvertSearchValue(info);
            }
            return command;
        }

        /// <summary>The text value of a search parameter in the type it is declared with.</summary>
        private static object ConvertSearchValue(SqlParameterInfo Info)
        {
            // A null text is bound as NULL, whatever the declared type.
            if (Info.Value == null)
                return DBNull.Value;
            switch (Info.SqlDbType)
            {
                case SqlDbType.UniqueIdentifier:
                    // Text that is not in a Guid form makes the constructor throw FormatException;
                    // the Parse calls below throw the same way on bad numbers and dates.
                    return new Guid(Info.Value);
                case SqlDbType.Int:
                case SqlDbType.SmallInt:
                case SqlDbType.TinyInt:
                    // The three integer types are all parsed as int.
                    return int.Parse(Info.Value, CultureInfo.InvariantCulture);
                case SqlDbType.BigInt:
                    return long.Parse(Info.Value, CultureInfo.InvariantCulture);
                case SqlDbType.Bit:
                    // "1" is true and "0" is false. Any other text goes to bool.Parse, which
                    // accepts "True" or "false" in any letter case and throws FormatException on
                    // anything else.
                    return Info.Value == "1" || (Info.Value != "0" && bool.Parse(Info.Value));
                case SqlDbType.Float:
                case SqlDbType.Real:
                case SqlDbType.Decimal:
                case SqlDbType.Money:
                    // Float and Real are parsed as decimal too. The invariant culture means "2.5"
                    // is read with a point as the decimal separator, whatever the server's
                    // culture.
                    return decimal.Parse(Info.Value, CultureInfo.InvariantCulture);
                case SqlDbType.DateTime:
                case SqlDbType.SmallDateTime:
                case SqlDbType.Date:
                case SqlDbType.DateTime2:
                    // The invariant culture is used, so date text must be in a form that culture
                    // accepts, such as year-month-day.
                    return DateTime.Parse(Info.Value, CultureInfo.InvariantCulture);
                default:
                    // Any other type, such as the text types, binds the string as given.
                    return Info.Value;
            }
        }
        #endregion

        #region Quote header
        /// <summary>
        /// The binary form of the quote's header: the quote without its line item masters, which
        /// are stored one row each. The quote's own list is left as it was.
        /// </summary>
        internal static byte[] GetQuoteHeaderData(clsQuotation Quote)
        {
            // The list is swapped out for an empty one so the serialized header holds no masters.
            // SaveLineItemMaster stores each master in its own row, and without the swap they
            // would be stored twice.
            LineItemMasterList masters = Quote.LineItemMasters;
            Quote.LineItemMasters = new LineItemMasterList();
            try
            {
                return Quote.GetBinarySerialization();
            }
            finally
            {
                // The finally block puts the same list back even when serialization throws, so the
                // caller's quote keeps its masters either way.
                Quote.LineItemMasters = masters;
            }
        }

        /// <summary>
        /// UserID and CreationDate are not in this SET list, so an update never changes the owner
        /// or the creation date. Only InsertQuoteHeader's INSERT writes them.
        /// </summary>
        private const string QUOTE_HEADER_SET = "QuoteNumber = @QuoteNumber, ClientID = @ClientID, QuoteName = @QuoteName, ProjectName = @ProjectName, ProjectID = @ProjectID, " +
            "Status = @Status, BusinessSegment = @BusinessSegment, OrderDate = @OrderDate, DateRequested = @DateRequested, ShipDate = @ShipDate, " +
            "EngineeringDate = @EngineeringDate, FirstSentToEngineeringDate = @FirstSentToEngineeringDate, LastServerUpdate = @LastServerUpdate, QuoteData = @QuoteData";

        private static void AddQuoteHeaderParameters(SqlCommand Command, clsQuotation Quote, DateTime LastServerUpdate)
        {
            Command.Parameters.AddWithValue("@QuoteID", Quote.QuotationID);
            Command.Parameters.AddWithValue("@QuoteNumber", DbText(Quote.QuoteNumber));
            Command.Parameters.AddWithValue("@UserID", DbGuid(Quote.PIT.gUserID));
            Command.Parameters.AddWithValue("@ClientID", DbGuid(Quote.ClientID));
            Command.Parameters.AddWithValue("@QuoteName", DbText(Quote.QuotationName));
            Command.Parameters.AddWithValue("@ProjectName", DbText(Quote.ProjectName));
            // ProjectID and BusinessSegment are bound as they are, without the NULL mapping used
            // for the text, Guid and date fields.
            Command.Parameters.AddWithValue("@ProjectID", Quote.ProjectID);
            Command.Parameters.AddWithValue("@Status", (int)Quote.Status);
            Command.Parameters.AddWithValue("@BusinessSegment", Quote.BusinessSegment);
            Command.Parameters.AddWithValue("@CreationDate", DbDate(Quote.CreationDate));
            Command.Parameters.AddWithValue("@OrderDate", DbDate(Quote.OrderDate));
            Command.Parameters.AddWithValue("@DateRequested", DbDate(Quote.DateRequested));
            Command.Parameters.AddWithValue("@ShipDate", DbDate(Quote.ShipDate));
            Command.Parameters.AddWithValue("@EngineeringDate", DbDate(Quote.EngineeringDate));
            Command.Parameters.AddWithValue("@FirstSentToEngineeringDate", DbDate(Quote.FirstSentToEngineeringDate));
            // This is the server time that SaveQuote or EditQuote read, not a field of the quote.
            Command.Parameters.AddWithValue("@LastServerUpdate", DbDate(LastServerUpdate));
            // Size -1 makes the parameter varbinary(max), so the zipped header is not cut to a
            // fixed length.
            Command.Parameters.Add("@QuoteData", SqlDbType.VarBinary, -1).Value = Zip.ZipData(GetQuoteHeaderData(Quote));
        }

        /// <summary>
        /// Writes the quote's row over the stored one; answers false when no row has the quote's ID.
        /// </summary>
        private bool UpdateQuoteHeader(clsQuotation Quote, DateTime LastServerUpdate, SqlConnection Connection)
        {
            using (SqlCommand command = CreateCommand(Connection, "UPDATE Quotes SET " + QUOTE_HEADER_SET + " WHERE QuoteID = @QuoteID", CommandType.Text))
            {
                AddQuoteHeaderParameters(command, Quote, LastServerUpdate);
                // The row count tells the caller whether the quote already has a row: SaveQuote
                // inserts one when this is false, and EditQuote throws.
                return command.ExecuteNonQuery() > 0;
            }
        }

        /// <summary>Inserts the quote's row; a quote without a number gets the next one.</summary>
        private void InsertQuoteHeader(clsQuotation Quote, DateTime LastServerUpdate, SqlConnection Connection)
        {
            // Only a null or empty number is replaced; a number the caller set is kept as it is.
            if (string.IsNullOrEmpty(Quote.QuoteNumber))
            {
                // The next number is one more than the largest stored number that converts to
                // bigint; TRY_CAST turns the others into NULL, which MAX ignores. Example: stored
                // "17", "A-3" and "23" give 23 + 1 = 24, and an empty table gives 0 + 1 = 1.
                // UPDLOCK with HOLDLOCK keep the read locked until the transaction ends, so a
                // second save doing the same waits and then sees the new maximum.
                using (SqlCommand command = CreateCommand(Connection, "SELECT ISNULL(MAX(TRY_CAST(QuoteNumber AS bigint)), 0) + 1 FROM Quotes WITH (UPDLOCK, HOLDLOCK)", CommandType.Text))
                {
                    // The number is set on the quote object before the INSERT, so both the
                    // INSERT's parameters and the caller see it.
                    Quote.QuoteNumber = Convert.ToInt64(command.ExecuteScalar(), CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
                }
            }
            using (SqlCommand command = CreateCommand(Connection, "INSERT INTO Quotes (QuoteID, UserID, CreationDate, QuoteNumber, ClientID, QuoteName, ProjectName, ProjectID, Status, BusinessSegment, OrderDate, DateRequested, ShipDate, EngineeringDate, FirstSentToEngineeringDate, LastServerUpdate, QuoteData) " +
                "VALUES (@QuoteID, @UserID, @CreationDate, @QuoteNumber, @ClientID, @QuoteName, @ProjectName, @ProjectID, @Status, @BusinessSegment, @OrderDate, @DateRequested, @ShipDate, @EngineeringDate, @FirstSentToEngineeringDate, @LastServerUpdate, @QuoteData)", CommandType.Text))
            {
                AddQuoteHeaderParameters(command, Quote, LastServerUpdate);
                command.ExecuteNonQuery();
            }
        }

        private DateTime GetServerTime(SqlConnection Connection)
        {
            // The database server's clock is used, so LastServerUpdate values written from
            // different client machines can be compared.
            using (SqlCommand command = CreateCommand(Connection, "SELECT GETDATE()", CommandType.Text))
            {
                return Convert.ToDateTime(command.ExecuteScalar(), CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Saves the quote with its line item masters under AddSmartQuote's connection and scope:
        /// its row (inserted the first time), each master and its lines, the masters it no longer
        /// holds removed, and one history row, whose ID is handed back.
        /// </summary>
        protected virtual void SaveQuote(clsQuotation Quote, HistoryAction? OverrideHistoryAction, out Guid QuoteHistoryID, out bool WasLikelyFirstSave, out DateTime QuoteLastModified, SqlConnection Connection)
        {
            // One server time is read first and used for both the header row and the history
            // stamp, so both carry the same value, which is also handed back as QuoteLastModified.
            QuoteLastModified = GetServerTime(Connection);
            // The update is tried first. If it matches no row, the quote has no row yet, so it is
            // inserted, and the flag reports this to the caller.
            WasLikelyFirstSave = !UpdateQuoteHeader(Quote, QuoteLastModified, Connection);
            if (WasLikelyFirstSave)
            {
                InsertQuoteHeader(Quote, QuoteLastModified, Connection);
            }

            // The IDs are gathered before SaveLineItemMaster runs. A master that still has
            // Guid.Empty is listed as Empty, which matches no stored row; it gets its new ID only
            // further down.
            List<Guid> keptMasters = new List<Guid>();
            foreach (clsLineItemMaster oLIM in Quote.LineItemMasters)
            {
                keptMasters.Add(oLIM.LineItemMasterID);
            }
            using (SqlCommand command = CreateCommand(Connection, string.Empty, CommandType.Text))
            {
                command.Parameters.AddWithValue("@QuoteID", Quote.QuotationID);
                // This builds one WHERE text used by both deletes. With kept masters A and B it
                // reads "WHERE LineItemMasterID IN (SELECT ... WHERE QuoteID = @QuoteID AND
                // LineItemMasterID NOT IN (@Kept0,@Kept1))". With none kept it stops after the
                // QuoteID test, so every stored master of the quote is removed.
                StringBuilder sql = new StringBuilder("WHERE LineItemMasterID IN (SELECT LineItemMasterID FROM LineItemMaster WHERE QuoteID = @QuoteID");
                for (int i = 0; i < keptMasters.Count; i++)
                {
                    string name = "@Kept" + i.ToString(CultureInfo.InvariantCulture);
                    sql.Append(i == 0 ? " AND LineItemMasterID NOT IN (" : ",").Append(name);
                    command.Parameters.AddWithValue(name, keptMasters[i]);
                }
                // Closes both the NOT IN list and the subquery when there are kept IDs, and only
                // the subquery otherwise.
                sql.Append(keptMasters.Count > 0 ? "))" : ")");
                // Lines are deleted before their masters, because the first statement's subquery
                // has to find the master rows that the second statement then removes.
                command.CommandText = "DELETE FROM LineItems " + sql + "; DELETE FROM LineItemMaster " + sql;
                command.ExecuteNonQuery();
            }

            // The history row is written before the masters so that its ID already exists when
            // SaveLineItemMaster adds LineItemMasterHistory rows under it.
            HistoryEntry entry = new HistoryEntry(Quote.QuotationID);
            entry.Status = Quote.Status;
            if (OverrideHistoryAction.HasValue)
            {
                entry.HistoryAction = OverrideHistoryAction.Value;
            }
            // With no OverrideHistoryAction the history row gets a NULL action. The same server
            // time is stamped on the quote again.
            SaveQuoteHistory(entry, Connection, QuoteLastModified, OverrideHistoryAction.HasValue);
            QuoteHistoryID = entry.ID;

            // Each master is written in list order, and its stored lines are replaced as a whole.
            foreach (clsLineItemMaster oLIM in Quote.LineItemMasters)
            {
                SaveLineItemMaster(Quote.QuotationID, oLIM, QuoteHistoryID, Connection);
            }
        }

        /// <summary>
        /// Opens the serializable scope a quote save runs in and enlists the already open
        /// connection in it; the connection's isolation level must be put back afterwards.
        /// </summary>
        protected virtual TransactionScope CreateTransactionScopeForSaveQuote(SqlConnection Connection, out bool ResetIsolationLevel)
        {
            // Serializable isolation with the default timeout. Required joins an ambient
            // transaction when there is one and starts a new one otherwise.
            TransactionScope scope = new TransactionScope(TransactionScopeOption.Required,
                new TransactionOptions { IsolationLevel = System.Transactions.IsolationLevel.Serializable, Timeout = TransactionManager.DefaultTimeout });
            try
            {
                // The connection was opened before the scope existed, so it does not join the
                // transaction by itself and is enlisted here explicitly.
                Connection.EnlistTransaction(Transaction.Current);
            }
            catch
            {
                // If enlisting fails, the scope is disposed before the exception is rethrown,
                // because the caller never receives the scope and could not dispose it.
                scope.Dispose();
                throw;
            }
            // This is set only after enlisting has worked; the caller reads it to know that it
            // must restore the connection's isolation level after the scope.
            ResetIsolationLevel = true;
            return scope;
        }

        protected virtual void SaveQuoteHistory(HistoryEntry Entry, SqlConnection Connection, DateTime LastServerUpdate)
        {
            // This overload always records the entry's HistoryAction.
            SaveQuoteHistory(Entry, Connection, LastServerUpdate, true);
        }

        /// <summary>
        /// One row of the quote's history (its action left NULL for a plain save, the user's name that
        /// of the data access's user when the entry has none); a LastServerUpdate
        /// other than MinValue is also stamped on the quote.
        /// </summary>
        private void SaveQuoteHistory(HistoryEntry Entry, SqlConnection Connection, DateTime LastServerUpdate, bool HasAction)
        {
            // An entry without an ID gets one here, set on the entry itself, so callers such as
            // SaveQuote can read it afterwards.
            if (Entry.ID == Guid.Empty)
            {
                Entry.ID = Guid.NewGuid();
            }
            // When the entry has no user name, the name comes from the Users row for gUserID. The
            // date is the server's GETDATE(), not a client time.
            using (SqlCommand command = CreateCommand(Connection, "INSERT INTO QuoteHistory (ID, QuoteID, HistoryAction, Note, UserName, Status, UserID, HistoryDate) VALUES (@ID, @QuoteID, @HistoryAction, @Note, ISNULL(@UserName, (SELECT UserName FROM Users WHERE UserID = @UserID)), @Status, @UserID, GETDATE())", CommandType.Text))
            {
                command.Parameters.AddWithValue("@ID", Entry.ID);
                command.Parameters.AddWithValue("@QuoteID", DbGuid(Entry.QuoteID));
                // With HasAction false, NULL is stored even though the entry holds a HistoryAction
                // value.
                command.Parameters.AddWithValue("@HistoryAction", HasAction ? (object)(int)Entry.HistoryAction : DBNull.Value);
                command.Parameters.AddWithValue("@Note", DbText(Entry.Note));
                command.Parameters.AddWithValue("@UserName", DbText(Entry.UserName));
                command.Parameters.AddWithValue("@Status", (int)Entry.Status);
                // The UserID is always the data access's own gUserID, never one taken from the
                // entry.
                command.Parameters.AddWithValue("@UserID", DbGuid(gUserID));
                command.ExecuteNonQuery();
            }
            // DateTime.MinValue means "leave the quote alone", which EditQuote and SaveQuoteWFInfo
            // pass. An entry without a QuoteID has no quote row to stamp.
            if (LastServerUpdate != DateTime.MinValue && Entry.QuoteID != Guid.Empty)
            {
                using (SqlCommand command = CreateCommand(Connection, "UPDATE Quotes SET LastServerUpdate = @LastServerUpdate WHERE QuoteID = @QuoteID", CommandType.Text))
                {
                    command.Parameters.AddWithValue("@LastServerUpdate", GetValidSQLDateTime(LastServerUpdate));
                    command.Parameters.AddWithValue("@QuoteID", Entry.QuoteID);
                    command.ExecuteNonQuery();
                }
            }
        }

        public virtual bool AddQuote(clsQuotation oQD)
        {
            Guid quoteHistoryID;
            // The history ID is discarded.
            return AddQuote(oQD, out quoteHistoryID);
        }

        /// <summary>Saves a new quote with its line item masters through AddSmartQuote.</summary>
        public virtual bool AddQuote(clsQuotation oQD, out Guid quoteHistoryID)
        {
            bool wasLikelyFirstSave;
            DateTime quoteLastModified;
            // AddSmartQuote does the whole save. No history override is passed, so the history row
            // gets a NULL action; the method returns true whenever no exception was thrown.
            AddSmartQuote(oQD, null, out quoteHistoryID, out wasLikelyFirstSave, out quoteLastModified);
            return true;
        }

        /// <summary>Writes the edited header of a stored quote (its line item masters stay as stored).</summary>
        public virtual void EditQuote(clsQuotation Quote)
        {
            // No transaction is opened here, so the header update and the history row are two
            // separate writes on one connection.
            using (SqlConnection connection = GetSqlConnection())
            {
                DateTime now = GetServerTime(connection);
                // Only the columns in QUOTE_HEADER_SET change; the stored line item master rows
                // stay as they are.
                if (!UpdateQuoteHeader(Quote, now, connection))
                {
                    // A null QuoteNumber just leaves a gap in the message.
                    throw new InvalidOperationException("Quote " + Quote.QuoteNumber + " is not in the server database.");
                }
                HistoryEntry entry = new HistoryEntry(Quote.QuotationID) { Status = Quote.Status };
                // MinValue stops the history write from stamping LastServerUpdate again, since the
                // update above already set it. false leaves the action NULL.
                SaveQuoteHistory(entry, connection, DateTime.MinValue, false);
            }
        }

        /// <summary>
        /// Only the Status column changes; the header blob in QuoteData keeps its older status,
        /// which is why LoadQuote reads Status from the column after loading the blob. A QuoteID
        /// with no row changes nothing and raises no error.
        /// </summary>
        public virtual void UpdateQuoteStatus(Guid QuoteID, QuoteStatus Status)
        {
            using (SqlConnection connection = GetSqlConnection())
            using (SqlCommand command = CreateCommand(connection, "UPDATE Quotes SET Status = @Status WHERE QuoteID = @QuoteID", CommandType.Text))
            {
                command.Parameters.AddWithValue("@Status", (int)Status);
                command.Parameters.AddWithValue("@QuoteID", QuoteID);
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// LastChangedBy is written only here; a null UpdatedBy stores NULL. A QuoteID with no row
        /// changes nothing.
        /// </summary>
        public virtual void SetLastUpdateTime(Guid QuoteID, DateTime LastUpdate, string UpdatedBy)
        {
            using (SqlConnection connection = GetSqlConnection())
            using (SqlCommand command = CreateCommand(connection, "UPDATE Quotes SET LastServerUpdate = @LastUpdate, LastChangedBy = @UpdatedBy WHERE QuoteID = @QuoteID", CommandType.Text))
            {
                command.Parameters.AddWithValue("@LastUpdate", GetValidSQLDateTime(LastUpdate));
                command.Parameters.AddWithValue("@UpdatedBy", DbText(UpdatedBy));
                command.Parameters.AddWithValue("@QuoteID", QuoteID);
                command.ExecuteNonQuery();
            }
        }

        /// <summary>Queues the message that has the web API download the quote again.</summary>
        public virtual void PostDownloadQuoteMessage(Guid QuoteID)
        {
            // Newtonsoft writes the Guid as a quoted string under the name quoteID. The JSON goes
            // to SendUpdateMessage keyed by the quote's ID.
            string json = JsonConvert.SerializeObject(new { quoteID = QuoteID }, Formatting.Indented);
            SendUpdateMessage(ApiMessageKeyType.Quote, QuoteID.ToString(), "webmp/salesorder/download", json, "POST");
        }

        /// <summary>Queues the message that tells the web API the quote's engineering has finished.</summary>
        public virtual void PostEngineeringFinishedMessage(clsQuotation Quote)
        {
            // An EngineeringDate of DateTime.MinValue is serialized as that date, not as null.
            string json = JsonConvert.SerializeObject(new { quoteID = Quote.QuotationID, quoteNumber = Quote.QuoteNumber, engineeringDate = Quote.EngineeringDate }, Formatting.Indented);
            SendUpdateMessage(ApiMessageKeyType.Quote, Quote.QuotationID.ToString(), "webmp/salesorder/engineeringfinished", json, "POST");
        }

        /// <summary>
        /// Fills the quote (found by its QuotationID) from its row: the stored header, then the
        /// columns that the server's own calls change (owner, status, dates, number). Line item masters
        /// are read apart (GetAllLineItemMasters, LoadLineItemMaster).
        /// </summary>
        public virtual bool LoadQuote(ref clsQuotation oQuote)
        {
            // The blob is loaded first and the columns are applied after it, so where the two
            // disagree the columns win. UpdateQuoteStatus, for one, changes only the Status
            // column.
            using (SqlConnection connection = GetSqlConnection())
            using (SqlCommand command = CreateCommand(connection, "SELECT QuoteData, QuoteNumber, UserID, ClientID, Status, OrderDate, ShipDate, EngineeringDate, FirstSentToEngineeringDate FROM Quotes WHERE QuoteID = @QuoteID", CommandType.Text))
            {
                command.Parameters.AddWithValue("@QuoteID", oQuote.QuotationID);
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    // When the quote has no row, false is returned and the quote object is left
                    // untouched.
                    if (!reader.Read())
                        return false;
                    // A NULL QuoteData leaves the object's header fields as they were, and only
                    // the columns below are applied.
                    if (reader["QuoteData"] != DBNull.Value)
                    {
                        oQuote.LoadBinarySerialization(Zip.UnZipDataByte((byte[])reader["QuoteData"]));
                    }
                    // A NULL number becomes an empty string.
                    oQuote.QuoteNumber = reader["QuoteNumber"] as string ?? string.Empty;
                    // The tag is read, changed and assigned back. If PersonalInfoTag is a struct,
                    // changing only the copy would leave the quote's own value unchanged.
                    PersonalInfoTag pit = oQuote.PIT;
                    pit.gUserID = ReadGuid(reader, "UserID");
                    oQuote.PIT = pit;
                    oQuote.ClientID = ReadGuid(reader, "ClientID");
                    oQuote.Status = (QuoteStatus)ReadInt(reader, "Status");
                    // NULL dates become DateTime.MinValue, which matches DbDate.
                    oQuote.OrderDate = ReadDate(reader, "OrderDate");
                    oQuote.ShipDate = ReadDate(reader, "ShipDate");
                    oQuote.EngineeringDate = ReadDate(reader, "EngineeringDate");
                    oQuote.FirstSentToEngineeringDate = ReadDate(reader, "FirstSentToEngineeringDate");
                }
            }
            return true;
        }

        protected virtual bool QuoteExistsInArchive(Guid QuoteID, SqlConnection Connection)
        {
            // The first column of the stored procedure's first row decides: no row, NULL or an
            // empty string all mean the quote is not archived.
            using (SqlCommand command = CreateCommand(Connection, "GetArchivedQuoteNumber", CommandType.StoredProcedure))
            {
                command.Parameters.Add("@QuoteID", SqlDbType.UniqueIdentifier).Value = QuoteID;
                object number = command.ExecuteScalar();
                return number != null && number != DBNull.Value && number.ToString().Length > 0;
            }
        }

        protected virtual DateTime GetQuoteArchiveDate(Guid QuoteID)
        {
            using (SqlConnection connection = GetSqlConnection())
            using (SqlCommand command = CreateCommand(connection, "SELECT ArchiveDate FROM ArchivedQuotes WHERE QuoteID = @QuoteID", CommandType.Text))
            {
                command.Parameters.AddWithValue("@QuoteID", QuoteID);
                object date = command.ExecuteScalar();
                // MinValue is returned when the quote has no archive row or its date is NULL.
                return date == null || date == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(date, CultureInfo.InvariantCulture);
            }
        }

        public virtual SpecialOrderStatusList GetSpecialOrderStatuses()
        {
            SpecialOrderStatusList statuses = new SpecialOrderStatusList();
            using (SqlConnection connection = GetSqlConnection())
            using (SqlCommand command = CreateCommand(connection, "SELECT SpecialOrderStatusID, Name, Type, IsDefault FROM SpecialOrderStatuses ORDER BY SpecialOrderStatusID", CommandType.Text))
            using (SqlDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    // Statuses come in ascending ID order. A NULL name becomes "" and a NULL
                    // IsDefault becomes false.
                    statuses.Add(new SpecialOrderStatusInfo
                    {
                        ID = ReadInt(reader, "SpecialOrderStatusID"),
                        Name = reader["Name"] as string ?? string.Empty,
                        Type = (SpecialOrderTypes)ReadInt(reader, "Type"),
                        IsDefault = ReadBool(reader, "IsDefault")
                    });
                }
            }
            return statuses;
        }
        #endregion

        #region Line item masters
        /// <summary>
        /// Writes a line item master of the quote (its row, then its lines replaced, children with
        /// their parent line); with LI history on, the master is also kept under the quote's history row.
        /// </summary>
        private void SaveLineItemMaster(Guid QuoteID, clsLineItemMaster oIM, Guid QuoteHistoryID, SqlConnection Connection)
        {
            // The new ID is set on the master object itself, so the caller and the history row
            // below use the same ID.
            if (oIM.LineItemMasterID == Guid.Empty)
            {
                oIM.LineItemMasterID = Guid.NewGuid();
            }
            // The master is zipped once, and the same bytes are used for both the master row and
            // its history copy.
            byte[] data = Zip.ZipData(oIM.GetBinarySerialization());
            // This is one batch. The UPDATE writes the row, and when @@ROWCOUNT shows that no row
            // matched, the INSERT adds it. Then all of the master's stored lines are deleted so
            // SaveLineItems can insert the current ones without clashing with the old rows. The
            // UPDATE also sets QuoteID, so a master stored under another quote is moved to this
            // one.
            using (SqlCommand command = CreateCommand(Connection,
                "UPDATE LineItemMaster SET QuoteID = @QuoteID, LineNumber = @LineNumber, ItemID = @ItemID, BrandID = @BrandID, LineItemMasterData = @Data WHERE LineItemMasterID = @LineItemMasterID; " +
                "IF @@ROWCOUNT = 0 INSERT INTO LineItemMaster (LineItemMasterID, QuoteID, LineNumber, ItemID, BrandID, LineItemMasterData) VALUES (@LineItemMasterID, @QuoteID, @LineNumber, @ItemID, @BrandID, @Data); " +
                "DELETE FROM LineItems WHERE LineItemMasterID = @LineItemMasterID", CommandType.Text))
            {
                command.Parameters.AddWithValue("@LineItemMasterID", oIM.LineItemMasterID);
                command.Parameters.AddWithValue("@QuoteID", QuoteID);
                command.Parameters.AddWithValue("@LineNumber", oIM.Number);
                command.Parameters.AddWithValue("@ItemID", oIM.ItemID);
                command.Parameters.AddWithValue("@BrandID", oIM.BrandID);
                command.Parameters.Add("@Data", SqlDbType.VarBinary, -1).Value = data;
                command.ExecuteNonQuery();
            }
            // Guid.Empty as the parent marks the top-level lines, which are stored with a NULL
            // ParentLineItemID.
            SaveLineItems(oIM.LineItemMasterID, Guid.Empty, oIM.LineItems, Connection);
            // No history copy is written when the flag is off or no history row is given, as with
            // the two-argument AddSmartLineItemMaster.
            if (bGenerateLIHistory && QuoteHistoryID != Guid.Empty)
            {
                using (SqlCommand command = CreateCommand(Connection, "INSERT INTO LineItemMasterHistory (QuoteHistoryID, LineItemMasterID, LineItemMasterData) VALUES (@QuoteHistoryID, @LineItemMasterID, @Data)", CommandType.Text))
                {
                    command.Parameters.AddWithValue("@QuoteHistoryID", QuoteHistoryID);
                    command.Parameters.AddWithValue("@LineItemMasterID", oIM.LineItemMasterID);
                    command.Parameters.Add("@Data", SqlDbType.VarBinary, -1).Value = data;
                    command.ExecuteNonQuery();
                }
            }
        }

        private void SaveLineItems(Guid LineItemMasterID, Guid ParentLineItemID, LineItemList Lines, SqlConnection Connection)
        {
            // This is depth first: each line is inserted before its own child lines, so a child's
            // ParentLineItemID always names a row that is already inserted. Example: line L1 with
            // child C1 inserts L1 with a NULL parent, then C1 with parent L1.
            foreach (clsLineItem oLI in Lines)
            {
                if (oLI.LineItemID == Guid.Empty)
                {
                    // A new line gets its ID here, set on the object, because its children's rows
                    // need that ID.
                    oLI.LineItemID = Guid.NewGuid();
                }
                using (SqlCommand command = CreateCommand(Connection, "INSERT INTO LineItems (LineItemID, LineItemMasterID, ParentLineItemID, LineNumber, ProductCode, DescriptionComp, SpecialOrderUnitTiny, SpecialOrderStatus) VALUES (@LineItemID, @LineItemMasterID, @ParentLineItemID, @LineNumber, @ProductCode, @DescriptionComp, @SpecialOrderUnitTiny, @SpecialOrderStatus)", CommandType.Text))
                {
                    command.Parameters.AddWithValue("@LineItemID", oLI.LineItemID);
                    command.Parameters.AddWithValue("@LineItemMasterID", LineItemMasterID);
                    command.Parameters.AddWithValue("@ParentLineItemID", DbGuid(ParentLineItemID));
                    command.Parameters.AddWithValue("@LineNumber", oLI.Number);
                    command.Parameters.AddWithValue("@ProductCode", DbText(oLI.ProductCode));
                    // A null description is stored as NULL; any other is zipped into
                    // DescriptionComp, which GetLineItemInfo unzips.
                    command.Parameters.Add("@DescriptionComp", SqlDbType.VarBinary, -1).Value = oLI.Description == null ? (object)DBNull.Value : Zip.ZipData(oLI.Description);
                    command.Parameters.AddWithValue("@SpecialOrderUnitTiny", oLI.SpecialOrderUnit);
                    command.Parameters.AddWithValue("@SpecialOrderStatus", (int)oLI.specialOrderStatus);
                    command.ExecuteNonQuery();
                }
                // The recursion stops at lines that have no child lines, so its depth follows how
                // deeply the lines are nested.
                SaveLineItems(LineItemMasterID, oLI.LineItemID, oLI.LineItems, Connection);
            }
        }

        public virtual bool AddSmartLineItemMaster(Guid QuoteID, clsLineItemMaster oIM)
        {
            // Guid.Empty is passed, so no LineItemMasterHistory row is written.
            return AddSmartLineItemMaster(QuoteID, oIM, Guid.Empty);
        }

        /// <summary>Saves one line item master of a stored quote (added or written over).</summary>
        public virtual bool AddSmartLineItemMaster(Guid QuoteID, clsLineItemMaster oIM, Guid quoteHistoryID)
        {
            // The connection opens inside the scope and joins it: the master and its lines are stored together or not at all.
            using (TransactionScope scope = new TransactionScope())
            {
                using (SqlConnection connection = GetSqlConnection())
                {
                    SaveLineItemMaster(QuoteID, oIM, quoteHistoryID, connection);
                }
                // Complete is reached only if the save did not throw; otherwise disposing the
                // scope rolls back the master, its lines and any history row.
                scope.Complete();
            }
            // Every path that returns gives true; failures come out as exceptions.
            return true;
        }

        private static clsLineItemMaster ReadLineItemMaster(SqlDataReader Reader)
        {
            // The whole master, lines included, comes from the zipped blob; the LineItems rows are
            // not read.
            clsLineItemMaster oLIM = new clsLineItemMaster();
            oLIM.LoadBinarySerialization(Zip.UnZipDataByte((byte[])Reader["LineItemMasterData"]));
            // The row's ID is set after loading, so it wins over any ID held in the blob.
            oLIM.LineItemMasterID = ReadGuid(Reader, "LineItemMasterID");
            return oLIM;
        }

        public virtual LineItemMasterList GetAllLineItemMasters(Guid QuoteID)
        {
            // Masters come in LineNumber order; an unknown QuoteID gives an empty list.
            LineItemMasterList masters = new LineItemMasterList();
            using (SqlConnection connection = GetSqlConnection())
            using (SqlCommand command = CreateCommand(connection, "SELECT LineItemMasterID, LineItemMasterData FROM LineItemMaster WHERE QuoteID = @QuoteID ORDER BY LineNumber", CommandType.Text))
            {
                command.Parameters.AddWithValue("@QuoteID", QuoteID);
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        masters.Add(ReadLineItemMaster(reader));
                    }
                }
            }
            return masters;
        }

        /// <summary>Fills the master (found by its LineItemMasterID) with its stored lines; false when it is not stored.</summary>
        public virtual bool LoadLineItemMaster(ref clsLineItemMaster oLIM)
        {
            using (SqlConnection connection = GetSqlConnection())
            using (SqlCommand command = CreateCommand(connection, "SELECT LineItemMasterID, LineItemMasterData FROM LineItemMaster WHERE LineItemMasterID = @LineItemMasterID", CommandType.Text))
            {
                command.Parameters.AddWithValue("@LineItemMasterID", oLIM.LineItemMasterID);
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    if (!reader.Read())
                        return false;
                    // The ref parameter is replaced with a new object rather than filled in place,
                    // so other references to the old master do not see the loaded data.
                    oLIM = ReadLineItemMaster(reader);
                }
            }
            return true;
        }

        public virtual int GetLineItemMasterCount(Guid QuoteID)
        {
            using (SqlConnection connection = GetSqlConnection())
            using (SqlCommand command = CreateCommand(connection, "SELECT COUNT(*) FROM LineItemMaster WHERE QuoteID = @QuoteID", CommandType.Text))
            {
                command.Parameters.AddWithValue("@QuoteID", QuoteID);
                // An unknown quote counts 0.
                return Convert.ToInt32(command.ExecuteScalar(), CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// The ID and product code (that of its first line) of the quote's master at a position, in
        /// the order of their line numbers.
        /// </summary>
        public virtual void GetLineItemMasterLimitedInfo(Guid QuoteID, int Index, ref string ProductCode, ref Guid LineItemMasterID)
        {
            // Index is zero-based over the masters sorted by LineNumber, so Index 0 is the
            // lowest-numbered master. Past the last master no row comes back, and both ref values
            // stay as they were.
            using (SqlConnection connection = GetSqlConnection())
            using (SqlCommand command = CreateCommand(connection,
                "SELECT M.LineItemMasterID, (SELECT TOP 1 L.ProductCode FROM LineItems L WHERE L.LineItemMasterID = M.LineItemMasterID AND L.ParentLineItemID IS NULL ORDER BY L.LineNumber) AS ProductCode " +
                "FROM LineItemMaster M WHERE M.QuoteID = @QuoteID ORDER BY M.LineNumber OFFSET @Index ROWS FETCH NEXT 1 ROWS ONLY", CommandType.Text))
            {
                command.Parameters.AddWithValue("@QuoteID", QuoteID);
                command.Parameters.AddWithValue("@Index", Index);
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        LineItemMasterID = ReadGuid(reader, "LineItemMasterID");
                        // A master with no top-level line gives a NULL code, which is returned as
                        // an empty string.
                        ProductCode = reader["ProductCode"] as string ?? string.Empty;
                    }
                }
            }
        }

        public virtual Guid GetLineItemMasterID(Guid LineItemID)
        {
            using (SqlConnection connection = GetSqlConnection())
            using (SqlCommand command = CreateCommand(connection, "SELECT LineItemMasterID FROM LineItems WHERE LineItemID = @LineItemID", CommandType.Text))
            {
                command.Parameters.AddWithValue("@LineItemID", LineItemID);
                object id = command.ExecuteScalar();
                // Guid.Empty is returned when no line has this ID.
                return id == null || id == DBNull.Value ? Guid.Empty : (Guid)id;
            }
        }

        /// <summary>The line's number as the quote shows it (master.line), its description and whether it is a child line.</summary>
        public virtual void GetLineItemInfo(Guid LineItemID, ref string LineItemNumber, ref string LineItemDescription, ref bool IsChildLine)
        {
            // The join to LineItemMaster supplies the master's number for the first part of the
            // displayed number.
            using (SqlConnection connection = GetSqlConnection())
            using (SqlCommand command = CreateCommand(connection,
                "SELECT LineItemMaster.LineNumber AS MasterNumber, LineItems.LineNumber, LineItems.ParentLineItemID, LineItems.DescriptionComp FROM LineItems " +
                "INNER JOIN LineItemMaster ON LineItemMaster.LineItemMasterID = LineItems.LineItemMasterID WHERE LineItems.LineItemID = @LineItemID", CommandType.Text))
            {
                command.Parameters.AddWithValue("@LineItemID", LineItemID);
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    // For an unknown line, all three ref values are left unchanged.
                    if (!reader.Read())
                        return;
                    LineItemNumber = ReadInt(reader, "MasterNumber").ToString(CultureInfo.InvariantCulture) + "." + ReadInt(reader, "LineNumber").ToString(CultureInfo.InvariantCulture);
                    LineItemDescription = reader["DescriptionComp"] == DBNull.Value ? string.Empty : Zip.UnZipData((byte[])reader["DescriptionComp"]);
                    // A line is a child exactly when its ParentLineItemID is not NULL, which
                    // matches how SaveLineItems writes top-level lines.
                    IsChildLine = reader["ParentLineItemID"] != DBNull.Value;
                }
            }
        }
        #endregion

        #region Quote workflows (022)
        /// <summary>The stored workflow templates (only the active ones when asked), by name.</summary>
        public virtual WorkflowList GetAllWorkflows(bool ActiveOnly)
        {
            // @ActiveOnly = 0 switches the Active test off, so one statement serves both cases.
            WorkflowList workflows = new WorkflowList();
            using (SqlConnection connection = GetSqlConnection())
            using (SqlCommand command = CreateCommand(connection, "SELECT WorkflowID, WorkflowXML FROM Workflows WHERE (@ActiveOnly = 0 OR Active = 1) ORDER BY Name", CommandType.Text))
            {
                command.Parameters.AddWithValue("@ActiveOnly", ActiveOnly);
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        Workflow workflow = new Workflow();
                        if (reader["WorkflowXML"] != DBNull.Value)
                        {
                            // A NULL WorkflowXML leaves a default Workflow whose only stored value
                            // is its ID.
                            workflow.LoadSerialization((string)reader["WorkflowXML"]);
                        }
                        // The ID column is set after loading, so it wins over any ID held in the
                        // XML.
                        workflow.WorkflowID = ReadInt(reader, "WorkflowID");
                        workflows.Add(workflow);
                    }
                }
            }
            return workflows;
        }

        /// <summary>
        /// The active workflow that fits the quote (its order type, business segment and client);
        /// a workflow with WorkflowID 0 when none fits.
        /// </summary>
        public virtual Workflow FindWorkflow(QuoteWFInfo QuoteWorkflow)
        {
            // If the quote has no row, order type and segment stay 0 and the client stays whatever
            // the workflow info holds, so only workflows that list those values or have defaults
            // can fit.
            int orderType = 0;
            int businessSegment = 0;
            Guid clientID = QuoteWorkflow.Client;
            using (SqlConnection connection = GetSqlConnection())
            using (SqlCommand command = CreateCommand(connection, "SELECT OrderType, BusinessSegment, ClientID FROM Quotes WHERE QuoteID = @QuoteID", CommandType.Text))
            {
                command.Parameters.AddWithValue("@QuoteID", QuoteWorkflow.QuoteID);
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        orderType = ReadInt(reader, "OrderType");
                        businessSegment = ReadInt(reader, "BusinessSegment");
                        // A client already set on the workflow info is kept; the quote's client is
                        // used only in place of Guid.Empty.
                        if (clientID == Guid.Empty)
                            clientID = ReadGuid(reader, "ClientID");
                    }
                }
            }
            // Only active workflows are considered.
            return MatchWorkflow(GetAllWorkflows(true), orderType, businessSegment, clientID) ?? new Workflow();
        }

        /// <summary>
        /// Among the quote workflows (custom process ones left out), those whose order types,
        /// business segments and clients each hold the quote's value or are the workflow's default;
        /// of these the one named for the most of the three, client counting most, then order type.
        /// Null when none fits.
        /// </summary>
        internal static Workflow MatchWorkflow(IEnumerable<Workflow> Workflows, int OrderType, int BusinessSegment, Guid ClientID)
        {
            // bestScore starts at -1 so that a workflow scoring 0, one that fits on defaults
            // alone, still wins when nothing better is found.
            Workflow best = null;
            int bestScore = -1;
            foreach (Workflow workflow in Workflows)
            {
                if (workflow.IsCustomProcessWF)
                    continue;
                bool client = workflow.Clients.Contains(ClientID);
                bool orderType = workflow.OrderTypes.Contains(OrderType);
                bool segment = workflow.BusinessSegments.Contains(BusinessSegment);
                // All three conditions must hold, each either by listing the quote's value or by
                // being that category's default; a single miss rules the workflow out.
                if ((!client && !workflow.ClientDefault) || (!orderType && !workflow.OrderTypeDefault) || (!segment && !workflow.BusinessSegmentDefault))
                    continue;
                // The weights let a listed client outweigh order type and segment together, since
                // 4 > 2 + 1. Example: workflow A lists the client and the segment and is the
                // order-type default, so it scores 4 + 0 + 1 = 5; workflow B is the client default
                // and lists order type and segment, so it scores 0 + 2 + 1 = 3; A is chosen.
                int score = (client ? 4 : 0) + (orderType ? 2 : 0) + (segment ? 1 : 0);
                // The test is strictly greater, so on a tie the workflow found first stays.
                // GetAllWorkflows returns them sorted by name.
                if (score > bestScore)
                {
                    best = workflow;
                    bestScore = score;
                }
            }
            return best;
        }

        /// <summary>
        /// QuoteNumber is taken from QuoteWorkflows, so every query that uses these columns must
        /// join QuoteWorkflows. ReadQuoteTasks reads the columns by these names.
        /// </summary>
        private const string QUOTE_TASK_COLUMNS = "QuoteTasks.Instance, QuoteTasks.QuoteID, QuoteWorkflows.QuoteNumber, QuoteTasks.TaskID, QuoteTasks.Name, QuoteTasks.StepID, QuoteTasks.Step, QuoteTasks.[Row], QuoteTasks.StartDay, QuoteTasks.[Size], " +
            "QuoteTasks.LineItemID, QuoteTasks.Type, QuoteTasks.Status, QuoteTasks.Priority, QuoteTasks.IsAdHoc, QuoteTasks.IsSilentProcess, QuoteTasks.StartDate, QuoteTasks.[Length], QuoteTasks.UnavailableDays, " +
            "QuoteTasks.BufferDays, QuoteTasks.DeadlineDay, QuoteTasks.CompletedDate, QuoteTasks.ParentTasks";

        /// <summary>Who a user's workflow rows are: every quote for a manufacturer user, else the quotes the user owns or started.</summary>
        private const string USER_QUOTES_FILTER = "(@Manufacturer = 1 OR Quotes.UserID = @UserID OR QuoteWorkflows.OriginalUser = @UserID)";

        /// <summary>
        /// Every query built with USER_QUOTES_FILTER needs these two parameters. Those queries LEFT
        /// JOIN Quotes, so when a quote row is missing, Quotes.UserID is NULL and only the
        /// manufacturer flag or OriginalUser can match.
        /// </summary>
        private static void AddUserParameters(SqlCommand Command, Guid UserID, bool Manufacturer)
        {
            Command.Parameters.AddWithValue("@UserID", UserID);
            Command.Parameters.AddWithValue("@Manufacturer", Manufacturer);
        }

        private static QuoteTaskList ReadQuoteTasks(SqlCommand Command)
        {
            // The caller owns the command and its parameters; the reader is closed before the list
            // is returned.
            QuoteTaskList tasks = new QuoteTaskList();
            using (SqlDataReader reader = Command.ExecuteReader())
            {
                while (reader.Read())
                {
                    QuoteTask task = new QuoteTask
                    {
                        Instance = ReadInt(reader, "Instance"),
                        QuoteID = ReadGuid(reader, "QuoteID"),
                        QuoteNumber = reader["QuoteNumber"] as string ?? string.Empty,
                        TaskID = ReadInt(reader, "TaskID"),
                        Name = reader["Name"] as string ?? string.Empty,
                        StepID = ReadInt(reader, "StepID"),
                        Step = ReadInt(reader, "Step"),
                        Row = ReadInt(reader, "Row"),
                        StartDay = ReadInt(reader, "StartDay"),
                        Size = ReadInt(reader, "Size"),
                        LineItemID = ReadGuid(reader, "LineItemID"),
                        Type = (TaskTypes)ReadInt(reader, "Type"),
                        Status = (QuoteTaskStatuses)ReadInt(reader, "Status"),
                        Priority = (QuoteTaskPriorities)ReadInt(reader, "Priority"),
                        IsAdHoc = ReadBool(reader, "IsAdHoc"),
                        IsSilentProcess = ReadBool(reader, "IsSilentProcess"),
                        StartDate = ReadDate(reader, "StartDate"),
                        Length = ReadInt(reader, "Length"),
                        UnavailableDays = ReadInt(reader, "UnavailableDays"),
                        BufferDays = ReadInt(reader, "BufferDays"),
                        DeadlineDay = ReadInt(reader, "DeadlineDay"),
                        CompletedDate = ReadDate(reader, "CompletedDate")
                    };
                    // ParentTasks is stored as comma-separated task IDs, the form SaveQuoteTasks
                    // writes: "12,15" gives 12 and 15, and an empty or NULL text gives none. An
                    // entry that is not a number makes int.Parse throw.
                    string parents = reader["ParentTasks"] as string;
                    if (!string.IsNullOrEmpty(parents))
                    {
                        foreach (string id in parents.Split(','))
                            task.ParentTasks.Add(int.Parse(id, CultureInfo.InvariantCulture));
                    }
                    tasks.Add(task);
                }
            }
            return tasks;
        }

        /// <summary>The quote's workflow with its steps, tasks, links and notifications; null when the quote has none.</summary>
        private QuoteWFInfo LoadQuoteWFInfo(Guid QuoteID, SqlConnection Connection)
        {
            QuoteWFInfo info = new QuoteWFInfo();
            using (SqlCommand command = CreateCommand(Connection, "SELECT QuoteNumber, ClientID, WorkflowID, UserContext, OriginalUser, StartDate, TotalDays, CurrentStepID, WorkflowCompleted FROM QuoteWorkflows WHERE QuoteID = @QuoteID", CommandType.Text))
            {
                command.Parameters.AddWithValue("@QuoteID", QuoteID);
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    // With no workflow row there is no workflow, so null is returned before steps
                    // and tasks are read.
                    if (!reader.Read())
                        return null;
                    info.QuoteID = QuoteID;
                    info.QuoteNumber = reader["QuoteNumber"] as string ?? string.Empty;
                    info.Client = ReadGuid(reader, "ClientID");
                    info.WorkflowID = ReadInt(reader, "WorkflowID");
                    info.UserContext = (UserContexts)ReadInt(reader, "UserContext");
                    info.OriginalUser = ReadGuid(reader, "OriginalUser");
                    info.StartDate = ReadDate(reader, "StartDate");
                    info.TotalDays = ReadInt(reader, "TotalDays");
                    info.CurrentStepID = ReadInt(reader, "CurrentStepID");
                    info.WorkflowCompleted = ReadBool(reader, "WorkflowCompleted");
                }
            }
            // Steps are read in StepOrder.
            using (SqlCommand command = CreateCommand(Connection, "SELECT StepID, Name, StepOrder, StartDay, NumDays FROM QuoteWorkflowSteps WHERE QuoteID = @QuoteID ORDER BY StepOrder", CommandType.Text))
            {
                command.Parameters.AddWithValue("@QuoteID", QuoteID);
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        info.Steps.Add(new WorkflowStep { StepID = ReadInt(reader, "StepID"), Name = reader["Name"] as string ?? string.Empty, Order = ReadInt(reader, "StepOrder"), StartDay = ReadInt(reader, "StartDay"), NumDays = ReadInt(reader, "NumDays") });
                    }
                }
            }
            // Tasks are read before links and notifications, because those rows store task
            // Instance numbers that are resolved against this list through GetTaskByInstance.
            using (SqlCommand command = CreateCommand(Connection, "SELECT " + QUOTE_TASK_COLUMNS + " FROM QuoteTasks INNER JOIN QuoteWorkflows ON QuoteWorkflows.QuoteID = QuoteTasks.QuoteID WHERE QuoteTasks.QuoteID = @QuoteID ORDER BY QuoteTasks.Instance", CommandType.Text))
            {
                command.Parameters.AddWithValue("@QuoteID", QuoteID);
                info.Tasks = ReadQuoteTasks(command);
            }
            using (SqlCommand command = CreateCommand(Connection, "SELECT ParentInstance, ChildInstance, ParentTaskID, ChildTaskID, Type, IsAdHoc, SameDayAllowed FROM QuoteTaskLinks WHERE QuoteID = @QuoteID", CommandType.Text))
            {
                command.Parameters.AddWithValue("@QuoteID", QuoteID);
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Each link keeps both the stored task IDs and the task objects found by
                        // Instance.
                        info.TaskLinks.Add(new QuoteWFLink
                        {
                            ParentID = ReadInt(reader, "ParentTaskID"),
                            ChildID = ReadInt(reader, "ChildTaskID"),
                            Type = (WorkflowLinkTypes)ReadInt(reader, "Type"),
                            IsAdHoc = ReadBool(reader, "IsAdHoc"),
                            SameDayAllowed = ReadBool(reader, "SameDayAllowed"),
                            ParentTask = info.Tasks.GetTaskByInstance(ReadInt(reader, "ParentInstance")),
                            ChildTask = info.Tasks.GetTaskByInstance(ReadInt(reader, "ChildInstance"))
                        });
                    }
                }
            }
            // UpdateLinks runs once all links are in place and before the notifications are read.
            info.UpdateLinks();
            using (SqlCommand command = CreateCommand(Connection, "SELECT NotificationID, TriggeringInstance, AffectedInstance, TaskName, [Action], OldDate, TargetDate, UnavailableDays FROM QuoteNotifications WHERE QuoteID = @QuoteID ORDER BY TargetDate", CommandType.Text))
            {
                command.Parameters.AddWithValue("@QuoteID", QuoteID);
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Each notification gets its tasks by Instance from the loaded list and
                        // takes the workflow's quote number.
                        Notification note = new Notification(QuoteID, info.QuoteNumber, info.Tasks.GetTaskByInstance(ReadInt(reader, "TriggeringInstance")),
                            info.Tasks.GetTaskByInstance(ReadInt(reader, "AffectedInstance")), reader["TaskName"] as string ?? string.Empty,
                            (NotificationActions)ReadInt(reader, "Action"), ReadDate(reader, "OldDate"), ReadDate(reader, "TargetDate"));
                        note.NotificationID = ReadGuid(reader, "NotificationID");
                        note.UnavailableDays = ReadInt(reader, "UnavailableDays");
                        info.Notifications.Add(note);
                    }
                }
            }
            return info;
        }

        /// <summary>The quote's workflow; an empty one (QuoteID Guid.Empty) when the quote has none.</summary>
        public virtual QuoteWFInfo GetQuoteWFInfo(Guid QuoteID)
        {
            using (SqlConnection connection = GetSqlConnection())
            {
                return LoadQuoteWFInfo(QuoteID, connection) ?? new QuoteWFInfo();
            }
        }

        private void DeleteQuoteWFRows(Guid QuoteID, bool WithTasks, SqlConnection Connection)
        {
            // Notifications, links and steps are always removed, since SaveQuoteWFInfo writes them
            // all again. A save keeps the task rows so that their identity Instance numbers, which
            // appointments, links and notifications refer to, stay the same.
            string sql = "DELETE FROM QuoteNotifications WHERE QuoteID = @QuoteID; DELETE FROM QuoteTaskLinks WHERE QuoteID = @QuoteID; DELETE FROM QuoteWorkflowSteps WHERE QuoteID = @QuoteID";
            // The tasks and the workflow row go only with WithTasks, and the workflow row is
            // deleted last.
            if (WithTasks)
                sql += "; DELETE FROM QuoteTasks WHERE QuoteID = @QuoteID; DELETE FROM QuoteWorkflows WHERE QuoteID = @QuoteID";
            using (SqlCommand command = CreateCommand(Connection, sql, CommandType.Text))
            {
                command.Parameters.AddWithValue("@QuoteID", QuoteID);
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Stores the quote's workflow: its row, steps, tasks (a new task gets its Instance from
        /// the server; tasks no longer held are removed), links, notifications and the history
        /// entries not stored yet.
        /// </summary>
        public virtual void SaveQuoteWFInfo(QuoteWFInfo Info)
        {
            // The scope is opened before the connection so the connection joins it. If any step
            // throws, Complete is never reached, and the deletes and writes below are all rolled
            // back.
            using (TransactionScope scope = new TransactionScope())
            {
                using (SqlConnection connection = GetSqlConnection())
                {
                    // Step, link and notification rows are cleared first and written again below;
                    // SaveQuoteTasks handles the tasks separately.
                    DeleteQuoteWFRows(Info.QuoteID, false, connection);
                    // This uses the same upsert pattern as the line item masters: update first,
                    // and insert when no row matched.
                    using (SqlCommand command = CreateCommand(connection,
                        "UPDATE QuoteWorkflows SET QuoteNumber = @QuoteNumber, ClientID = @ClientID, WorkflowID = @WorkflowID, UserContext = @UserContext, OriginalUser = @OriginalUser, StartDate = @StartDate, TotalDays = @TotalDays, CurrentStepID = @CurrentStepID, WorkflowCompleted = @WorkflowCompleted WHERE QuoteID = @QuoteID; " +
                        "IF @@ROWCOUNT = 0 INSERT INTO QuoteWorkflows (QuoteID, QuoteNumber, ClientID, WorkflowID, UserContext, OriginalUser, StartDate, TotalDays, CurrentStepID, WorkflowCompleted) VALUES (@QuoteID, @QuoteNumber, @ClientID, @WorkflowID, @UserContext, @OriginalUser, @StartDate, @TotalDays, @CurrentStepID, @WorkflowCompleted)", CommandType.Text))
                    {
                        command.Parameters.AddWithValue("@QuoteID", Info.QuoteID);
                        command.Parameters.AddWithValue("@QuoteNumber", DbText(Info.QuoteNumber));
                        command.Parameters.AddWithValue("@ClientID", DbGuid(Info.Client));
                        command.Parameters.AddWithValue("@WorkflowID", Info.WorkflowID);
                        command.Parameters.AddWithValue("@UserContext", (int)Info.UserContext);
                        command.Parameters.AddWithValue("@OriginalUser", DbGuid(Info.OriginalUser));
                        command.Parameters.AddWithValue("@StartDate", DbDate(Info.StartDate));
                        command.Parameters.AddWithValue("@TotalDays", Info.TotalDays);
                        command.Parameters.AddWithValue("@CurrentStepID", Info.CurrentStepID);
                        command.Parameters.AddWithValue("@WorkflowCompleted", Info.WorkflowCompleted);
                        command.ExecuteNonQuery();
                    }
                    foreach (WorkflowStep step in Info.Steps)
                    {
                        using (SqlCommand command = CreateCommand(connection, "INSERT INTO QuoteWorkflowSteps (QuoteID, StepID, Name, StepOrder, StartDay, NumDays) VALUES (@QuoteID, @StepID, @Name, @StepOrder, @StartDay, @NumDays)", CommandType.Text))
                        {
                            command.Parameters.AddWithValue("@QuoteID", Info.QuoteID);
                            command.Parameters.AddWithValue("@StepID", step.StepID);
                            command.Parameters.AddWithValue("@Name", DbText(step.Name));
                            command.Parameters.AddWithValue("@StepOrder", step.Order);
                            command.Parameters.AddWithValue("@StartDay", step.StartDay);
                            command.Parameters.AddWithValue("@NumDays", step.NumDays);
                            command.ExecuteNonQuery();
                        }
                    }
                    // Tasks are saved before links and notifications, because new tasks only get
                    // their Instance there and those rows store it.
                    SaveQuoteTasks(Info, connection);
                    foreach (QuoteWFLink link in Info.TaskLinks)
                    {
                        using (SqlCommand command = CreateCommand(connection, "INSERT INTO QuoteTaskLinks (QuoteID, ParentInstance, ChildInstance, ParentTaskID, ChildTaskID, Type, IsAdHoc, SameDayAllowed) VALUES (@QuoteID, @ParentInstance, @ChildInstance, @ParentTaskID, @ChildTaskID, @Type, @IsAdHoc, @SameDayAllowed)", CommandType.Text))
                        {
                            command.Parameters.AddWithValue("@QuoteID", Info.QuoteID);
                            // A link without a task object stores NULL for that Instance.
                            command.Parameters.AddWithValue("@ParentInstance", link.ParentTask == null ? (object)DBNull.Value : link.ParentTask.Instance);
                            command.Parameters.AddWithValue("@ChildInstance", link.ChildTask == null ? (object)DBNull.Value : link.ChildTask.Instance);
                            command.Parameters.AddWithValue("@ParentTaskID", link.ParentID);
                            command.Parameters.AddWithValue("@ChildTaskID", link.ChildID);
                            command.Parameters.AddWithValue("@Type", (int)link.Type);
                            command.Parameters.AddWithValue("@IsAdHoc", link.IsAdHoc);
                            command.Parameters.AddWithValue("@SameDayAllowed", link.SameDayAllowed);
                            command.ExecuteNonQuery();
                        }
                    }
                    foreach (Notification note in Info.Notifications)
                    {
                        using (SqlCommand command = CreateCommand(connection, "INSERT INTO QuoteNotifications (NotificationID, QuoteID, TriggeringInstance, AffectedInstance, TaskName, [Action], OldDate, TargetDate, UnavailableDays) VALUES (@NotificationID, @QuoteID, @TriggeringInstance, @AffectedInstance, @TaskName, @Action, @OldDate, @TargetDate, @UnavailableDays)", CommandType.Text))
                        {
                            command.Parameters.AddWithValue("@NotificationID", note.NotificationID);
                            command.Parameters.AddWithValue("@QuoteID", Info.QuoteID);
                            command.Parameters.AddWithValue("@TriggeringInstance", note.TriggeringTask == null ? (object)DBNull.Value : note.TriggeringTask.Instance);
                            command.Parameters.AddWithValue("@AffectedInstance", note.AffectedTask == null ? (object)DBNull.Value : note.AffectedTask.Instance);
                            command.Parameters.AddWithValue("@TaskName", DbText(note.TaskName));
                            command.Parameters.AddWithValue("@Action", (int)note.Action);
                            command.Parameters.AddWithValue("@OldDate", DbDate(note.OldDate));
                            command.Parameters.AddWithValue("@TargetDate", DbDate(note.TargetDate));
                            command.Parameters.AddWithValue("@UnavailableDays", note.UnavailableDays);
                            command.ExecuteNonQuery();
                        }
                    }
                    foreach (HistoryEntry entry in Info.HistoryEntries)
                    {
                        // Entries that are already stored are found by ID and skipped. For an
                        // entry with Guid.Empty the short-circuit skips the count query, and the
                        // entry is inserted with a new ID.
                        using (SqlCommand command = CreateCommand(connection, "SELECT COUNT(*) FROM QuoteHistory WHERE ID = @ID", CommandType.Text))
                        {
                            command.Parameters.AddWithValue("@ID", entry.ID);
                            if (entry.ID != Guid.Empty && Convert.ToInt32(command.ExecuteScalar(), CultureInfo.InvariantCulture) > 0)
                                continue;
                        }
                        // MinValue leaves Quotes.LastServerUpdate untouched; the entry's action is
                        // always written.
                        SaveQuoteHistory(entry, connection, DateTime.MinValue, true);
                    }
                }
                scope.Complete();
            }
        }

        /// <summary>Writes the workflow's tasks over the stored ones; a task with Instance 0 is inserted and takes the Instance the server gives it.</summary>
        private void SaveQuoteTasks(QuoteWFInfo Info, SqlConnection Connection)
        {
            // Only tasks that are already stored, those with an Instance other than 0, are kept;
            // new tasks have no Instance yet.
            List<int> kept = new List<int>();
            foreach (QuoteTask task in Info.Tasks)
            {
                if (task.Instance != 0)
                    kept.Add(task.Instance);
            }
            using (SqlCommand command = CreateCommand(Connection, string.Empty, CommandType.Text))
            {
                command.Parameters.AddWithValue("@QuoteID", Info.QuoteID);
                // Example: stored tasks 4, 5 and 6, with the list holding 4, 6 and one new task,
                // give "DELETE ... AND Instance NOT IN (@Kept0,@Kept1)", which removes 5. With no
                // kept tasks AddListParameters returns null, and every task of the quote is
                // deleted.
                string keptList = AddListParameters(command, "Kept", kept);
                // The delete runs before any insert, so newly inserted tasks can never be caught
                // by it.
                command.CommandText = "DELETE FROM QuoteTasks WHERE QuoteID = @QuoteID" + (keptList == null ? string.Empty : " AND Instance NOT IN (" + keptList + ")");
                command.ExecuteNonQuery();
            }
            const string values = "QuoteID = @QuoteID, TaskID = @TaskID, Name = @Name, StepID = @StepID, Step = @Step, [Row] = @Row, StartDay = @StartDay, [Size] = @Size, LineItemID = @LineItemID, Type = @Type, Status = @Status, " +
                "Priority = @Priority, IsAdHoc = @IsAdHoc, IsSilentProcess = @IsSilentProcess, StartDate = @StartDate, [Length] = @Length, UnavailableDays = @UnavailableDays, BufferDays = @BufferDays, DeadlineDay = @DeadlineDay, CompletedDate = @CompletedDate, ParentTasks = @ParentTasks";
            foreach (QuoteTask task in Info.Tasks)
            {
                // A task with an Instance is updated in place and keeps that Instance. A task with
                // 0 is inserted, and OUTPUT INSERTED.Instance returns the identity value the
                // server gave it.
                string sql = task.Instance != 0
                    ? "UPDATE QuoteTasks SET " + values + " WHERE Instance = @Instance"
                    : "INSERT INTO QuoteTasks (QuoteID, TaskID, Name, StepID, Step, [Row], StartDay, [Size], LineItemID, Type, Status, Priority, IsAdHoc, IsSilentProcess, StartDate, [Length], UnavailableDays, BufferDays, DeadlineDay, CompletedDate, ParentTasks) OUTPUT INSERTED.Instance " +
                      "VALUES (@QuoteID, @TaskID, @Name, @StepID, @Step, @Row, @StartDay, @Size, @LineItemID, @Type, @Status, @Priority, @IsAdHoc, @IsSilentProcess, @StartDate, @Length, @UnavailableDays, @BufferDays, @DeadlineDay, @CompletedDate, @ParentTasks)";
                using (SqlCommand command = CreateCommand(Connection, sql, CommandType.Text))
                {
                    command.Parameters.AddWithValue("@Instance", task.Instance);
                    command.Parameters.AddWithValue("@QuoteID", Info.QuoteID);
                    command.Parameters.AddWithValue("@TaskID", task.TaskID);
                    command.Parameters.AddWithValue("@Name", DbText(task.Name));
                    command.Parameters.AddWithValue("@StepID", task.StepID);
                    command.Parameters.AddWithValue("@Step", task.Step);
                    command.Parameters.AddWithValue("@Row", task.Row);
                    command.Parameters.AddWithValue("@StartDay", task.StartDay);
                    command.Parameters.AddWithValue("@Size", task.Size);
                    command.Parameters.AddWithValue("@LineItemID", DbGuid(task.LineItemID));
                    command.Parameters.AddWithValue("@Type", (int)task.Type);
                    command.Parameters.AddWithValue("@Status", (int)task.Status);
                    command.Parameters.AddWithValue("@Priority", (int)task.Priority);
                    command.Parameters.AddWithValue("@IsAdHoc", task.IsAdHoc);
                    command.Parameters.AddWithValue("@IsSilentProcess", task.IsSilentProcess);
                    command.Parameters.AddWithValue("@StartDate", DbDate(task.StartDate));
                    command.Parameters.AddWithValue("@Length", task.Length);
                    command.Parameters.AddWithValue("@UnavailableDays", task.UnavailableDays);
                    command.Parameters.AddWithValue("@BufferDays", task.BufferDays);
                    command.Parameters.AddWithValue("@DeadlineDay", task.DeadlineDay);
                    command.Parameters.AddWithValue("@CompletedDate", DbDate(task.CompletedDate));
                    // The IDs are written in the comma-separated form that ReadQuoteTasks parses;
                    // an empty list stores an empty string.
                    command.Parameters.AddWithValue("@ParentTasks", string.Join(",", task.ParentTasks.ConvertAll(id => id.ToString(CultureInfo.InvariantCulture))));
                    // For a new task, the returned Instance is set on the task object so that the
                    // links and notifications saved afterwards store it.
                    if (task.Instance != 0)
                        command.ExecuteNonQuery();
                    else
                        task.Instance = Convert.ToInt32(command.ExecuteScalar(), CultureInfo.InvariantCulture);
                }
            }
        }

        public virtual void DeleteQuoteWFInfo(Guid QuoteID)
        {
            // No transaction is opened here; all five deletes go to the server in one batch.
            using (SqlConnection connection = GetSqlConnection())
            {
                DeleteQuoteWFRows(QuoteID, true, connection);
            }
        }

        /// <summary>A page of the running quote workflows the user sees, the soonest started first.</summary>
        public virtual QuoteWFInfoList GetQuoteWFInfosForUser(Guid UserID, bool Manufacturer, int StartIndex, int PageLength, QuoteWFInfoSortOptions SortOption)
        {
            QuoteWFInfoList infos = new QuoteWFInfoList();
            using (SqlConnection connection = GetSqlConnection())
            {
                // All matching quote IDs are read first and paged in memory, and then each quote
                // on the page is loaded in full.
                List<Guid> quoteIDs = new List<Guid>();
                using (SqlCommand command = CreateCommand(connection, "SELECT QuoteWorkflows.QuoteID FROM QuoteWorkflows LEFT JOIN Quotes ON Quotes.QuoteID = QuoteWorkflows.QuoteID " +
                    "WHERE QuoteWorkflows.WorkflowCompleted = 0 AND " + USER_QUOTES_FILTER + " ORDER BY QuoteWorkflows.StartDate, QuoteWorkflows.QuoteNumber", CommandType.Text))
                {
                    // Only unfinished workflows are listed, ordered by start date and then quote
                    // number.
                    AddUserParameters(command, UserID, Manufacturer);
                    // The reader is closed before LoadQuoteWFInfo runs on the same connection,
                    // since a connection normally allows only one open reader at a time.
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                            quoteIDs.Add(reader.GetGuid(0));
                    }
                }
                // Each loaded workflow costs five queries. A workflow removed after the ID list
                // was read comes back null and is skipped, so a page can hold fewer entries than
                // asked.
                foreach (Guid quoteID in GetPage(quoteIDs, StartIndex, PageLength))
                {
                    QuoteWFInfo info = LoadQuoteWFInfo(quoteID, connection);
                    if (info != null)
                        infos.Add(info);
                }
            }
            return infos;
        }

        /// <summary>The IDs of the active workflows that belong to one of the groups (custom process ones only, or the others).</summary>
        private List<int> GetWorkflowIDsOfGroups(List<int> GroupIDs, bool CustomProcess)
        {
            List<int> ids = new List<int>();
            foreach (Workflow workflow in GetAllWorkflows(true))
            {
                // A workflow belongs when it shares at least one group with GroupIDs. Example: a
                // workflow in groups 2 and 7 matches user groups 7 and 9 through 7. A null
                // GroupIDs matches nothing.
                if (workflow.IsCustomProcessWF == CustomProcess && GroupIDs != null && workflow.GroupIDs.Exists(GroupIDs.Contains))
                    ids.Add(workflow.WorkflowID);
            }
            return ids;
        }

        /// <summary>
        /// A page of the tasks of the user's quotes whose workflows belong to the groups, sorted
        /// as asked; not-ready tasks only with ShowInactive, done ones only with ShowFinished.
        /// </summary>
        public virtual QuoteTaskList GetQuoteTasksForUser(Guid UserID, bool Manufacturer, List<int> GroupIDs, bool ShowInactive, bool ShowFinished, int StartIndex, int PageLength, QuoteTaskSortOptions SortOption)
        {
            List<int> workflowIDs = GetWorkflowIDsOfGroups(GroupIDs, false);
            QuoteTaskList tasks = new QuoteTaskList();
            // No workflows means no tasks. Returning here also avoids building an IN list from the
            // null that AddListParameters would return.
            if (workflowIDs.Count == 0)
                return tasks;
            using (SqlConnection connection = GetSqlConnection())
            using (SqlCommand command = CreateCommand(connection, string.Empty, CommandType.Text))
            {
                AddUserParameters(command, UserID, Manufacturer);
                command.Parameters.AddWithValue("@ShowInactive", ShowInactive);
                command.Parameters.AddWithValue("@ShowFinished", ShowFinished);
                // The two status values are bound as parameters, so the SQL text holds no enum
                // numbers.
                command.Parameters.AddWithValue("@NotReady", (int)QuoteTaskStatuses.NOT_READY);
                command.Parameters.AddWithValue("@Done", (int)QuoteTaskStatuses.DONE);
                // Setting @ShowInactive or @ShowFinished switches off the matching status filter.
                command.CommandText = "SELECT " + QUOTE_TASK_COLUMNS + " FROM QuoteTasks INNER JOIN QuoteWorkflows ON QuoteWorkflows.QuoteID = QuoteTasks.QuoteID LEFT JOIN Quotes ON Quotes.QuoteID = QuoteTasks.QuoteID " +
                    "WHERE QuoteWorkflows.WorkflowID IN (" + AddListParameters(command, "Workflow", workflowIDs) + ") AND " + USER_QUOTES_FILTER +
                    " AND (@ShowInactive = 1 OR QuoteTasks.Status <> @NotReady) AND (@ShowFinished = 1 OR QuoteTasks.Status <> @Done)";
                tasks = ReadQuoteTasks(command);
            }
            // Sorting and paging happen in memory, after every matching task has been read.
            tasks.Sort(SortOption);
            QuoteTaskList page = new QuoteTaskList();
            page.AddRange(GetPage(tasks, StartIndex, PageLength));
            return page;
        }

        /// <summary>The task templates of the active custom process workflows of the groups.</summary>
        public virtual WorkflowTaskList GetCustomProcessTasksForUser(Guid UserID, bool Manufacturer, List<int> GroupIDs)
        {
            WorkflowTaskList tasks = new WorkflowTaskList();
            foreach (Workflow workflow in GetAllWorkflows(true))
            {
                // The group test is the same as in GetWorkflowIDsOfGroups but limited to custom
                // process workflows, and each matching workflow adds all of its task templates.
                if (workflow.IsCustomProcessWF && GroupIDs != null && workflow.GroupIDs.Exists(GroupIDs.Contains))
                {
                    foreach (WorkflowTask task in workflow.Tasks)
                        tasks.Add(task);
                }
            }
            return tasks;
        }

        /// <summary>
        /// The open line tasks of the user's quotes that come from the groups' custom process
        /// workflows, limited to the brands and sales territories given (an empty list limits nothing).
        /// </summary>
        public virtual QuoteTaskList GetCustomProcessQuoteTasksForUser(Guid UserID, bool Manufacturer, List<int> GroupIDs, List<int> BrandIDs, List<int> SalesTerritories)
        {
            List<int> taskIDs = new List<int>();
            foreach (WorkflowTask task in GetCustomProcessTasksForUser(UserID, Manufacturer, GroupIDs))
                taskIDs.Add(task.TaskID);
            // With no task IDs nothing can match, so the method returns before an empty IN list
            // would be built.
            if (taskIDs.Count == 0)
                return new QuoteTaskList();
            using (SqlConnection connection = GetSqlConnection())
            using (SqlCommand command = CreateCommand(connection, string.Empty, CommandType.Text))
            {
                AddUserParameters(command, UserID, Manufacturer);
                command.Parameters.AddWithValue("@Done", (int)QuoteTaskStatuses.DONE);
                // The inner joins to LineItems and LineItemMaster drop tasks whose LineItemID is
                // NULL or names no stored line. Clients is a left join, so tasks of quotes without
                // a client row are kept unless a territory filter is given.
                StringBuilder sql = new StringBuilder("SELECT " + QUOTE_TASK_COLUMNS + " FROM QuoteTasks INNER JOIN QuoteWorkflows ON QuoteWorkflows.QuoteID = QuoteTasks.QuoteID " +
                    "INNER JOIN LineItems ON LineItems.LineItemID = QuoteTasks.LineItemID INNER JOIN LineItemMaster ON LineItemMaster.LineItemMasterID = LineItems.LineItemMasterID " +
                    "LEFT JOIN Quotes ON Quotes.QuoteID = QuoteTasks.QuoteID LEFT JOIN Clients ON Clients.ClientID = Quotes.ClientID WHERE QuoteTasks.Status <> @Done AND " + USER_QUOTES_FILTER);
                // Each list has its own prefix, so the parameter names of the four lists never
                // clash.
                sql.Append(" AND QuoteTasks.TaskID IN (").Append(AddListParameters(command, "Task", taskIDs)).Append(")");
                string brands = AddListParameters(command, "Brand", BrandIDs);
                // A null or empty brand list adds no filter at all.
                if (brands != null)
                    sql.Append(" AND LineItemMaster.BrandID IN (").Append(brands).Append(")");
                string territories = AddListParameters(command, "Territory", SalesTerritories);
                // With a territory filter, rows whose quote has no client row have a NULL
                // SalesTerritoryID and are left out.
                if (territories != null)
                    sql.Append(" AND Clients.SalesTerritoryID IN (").Append(territories).Append(")");
                sql.Append(" ORDER BY QuoteTasks.StartDate, QuoteWorkflows.QuoteNumber");
                command.CommandText = sql.ToString();
                return ReadQuoteTasks(command);
            }
        }

        /// <summary>
        /// The inner join to QuoteWorkflows keeps only notifications whose quote still has a
        /// workflow row; the user filter is the same one the task queries use.
        /// </summary>
        private const string USER_NOTIFICATIONS_FROM = " FROM QuoteNotifications INNER JOIN QuoteWorkflows ON QuoteWorkflows.QuoteID = QuoteNotifications.QuoteID LEFT JOIN Quotes ON Quotes.QuoteID = QuoteNotifications.QuoteID WHERE " + USER_QUOTES_FILTER;

        /// <summary>The notifications of the user's quote workflows, the soonest target date first.</summary>
        public virtual NotificationList GetNotificationsForUser(Guid UserID, bool Manufacturer)
        {
            List<Guid> quoteIDs = new List<Guid>();
            using (SqlConnection connection = GetSqlConnection())
            {
                // DISTINCT returns each quote once, so each workflow is loaded once and its
                // notifications are added once.
                using (SqlCommand command = CreateCommand(connection, "SELECT DISTINCT QuoteNotifications.QuoteID" + USER_NOTIFICATIONS_FROM, CommandType.Text))
                {
                    AddUserParameters(command, UserID, Manufacturer);
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                            quoteIDs.Add(reader.GetGuid(0));
                    }
                }
                NotificationList notifications = new NotificationList();
                foreach (Guid quoteID in quoteIDs)
                {
                    QuoteWFInfo info = LoadQuoteWFInfo(quoteID, connection);
                    if (info != null)
                        notifications.AddRange(info.Notifications);
                }
                // All the quotes' notifications are merged and sorted together, since each
                // workflow's list was only in its own order.
                notifications.Sort(NotificationList.CompareByNotificationsTargetDate);
                return notifications;
            }
        }

        public virtual int GetNotificationsCountForUser(Guid UserID, bool Manufacturer)
        {
            // COUNT(*) over the same FROM counts notification rows, not quotes.
            using (SqlConnection connection = GetSqlConnection())
            using (SqlCommand command = CreateCommand(connection, "SELECT COUNT(*)" + USER_NOTIFICATIONS_FROM, CommandType.Text))
            {
                AddUserParameters(command, UserID, Manufacturer);
                return Convert.ToInt32(command.ExecuteScalar(), CultureInfo.InvariantCulture);
            }
        }

        /// <summary>Whether an appointment that is not canceled is booked for the quote task.</summary>
        public virtual bool QuoteTaskHasAppointments(int Instance)
        {
            // Canceled appointments are not counted; appointments refer to the task by its
            // Instance.
            using (SqlConnection connection = GetSqlConnection())
            using (SqlCommand command = CreateCommand(connection, "SELECT COUNT(*) FROM Appointments WHERE QuoteTaskInstance = @Instance AND Canceled = 0", CommandType.Text))
            {
                command.Parameters.AddWithValue("@Instance", Instance);
                return Convert.ToInt32(command.ExecuteScalar(), CultureInfo.InvariantCulture) > 0;
            }
        }
        #endregion

        #region Workflow groups' statuses (SaveWorkflowGroup, LoadWorkflowGroup)
        protected virtual void SaveWorkflowGroupStatuses(WorkflowStatusList Statuses, SqlConnection Connection, int GroupID)
        {
            // Rows are only inserted; nothing for the group is removed first, so a caller that
            // rewrites statuses clears the table with DeleteWorkflowGroupStatuses beforehand.
            foreach (WorkflowStatus status in Statuses)
            {
                using (SqlCommand command = CreateCommand(Connection, "INSERT INTO WorkflowGroupStatuses (GroupID, StatusID) VALUES (@GroupID, @StatusID)", CommandType.Text))
                {
                    command.Parameters.AddWithValue("@GroupID", GroupID);
                    command.Parameters.AddWithValue("@StatusID", status.StatusID);
                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>Adds the group's statuses, read as LoadWorkflowStatus reads them, in their order.</summary>
        protected virtual void GetWorkflowGroupStatuses(WorkflowStatusList Statuses, SqlConnection Connection, int GroupID)
        {
            // Statuses are appended to the list given, which is not cleared first, and they come
            // in StatusOrder.
            using (SqlCommand command = CreateCommand(Connection, "SELECT WorkflowStatuses.ID, WorkflowStatuses.Name, WorkflowStatuses.Type, WorkflowStatuses.StatusOrder FROM WorkflowGroupStatuses " +
                "INNER JOIN WorkflowStatuses ON WorkflowStatuses.ID = WorkflowGroupStatuses.StatusID WHERE WorkflowGroupStatuses.GroupID = @GroupID ORDER BY WorkflowStatuses.StatusOrder", CommandType.Text))
            {
                command.Parameters.AddWithValue("@GroupID", GroupID);
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // A NULL name becomes "", and names are trimmed, which drops any trailing
                        // blanks a fixed-width column pads them with.
                        Statuses.Add(new WorkflowStatus
                        {
                            StatusID = ReadInt(reader, "ID"),
                            StatusName = (reader["Name"] as string ?? string.Empty).Trim(),
                            StatusType = ReadInt(reader, "Type"),
                            StatusOrder = ReadInt(reader, "StatusOrder")
                        });
                    }
                }
            }
        }

        protected virtual void DeleteWorkflowGroupStatuses(SqlConnection Connection)
        {
            // There is no WHERE, so every group's rows are removed, not just one group's.
            using (SqlCommand command = CreateCommand(Connection, "DELETE FROM WorkflowGroupStatuses", CommandType.Text))
            {
                command.ExecuteNonQuery();
            }
        }
        #endregion
    }
}
