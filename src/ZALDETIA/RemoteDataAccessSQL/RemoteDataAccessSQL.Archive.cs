using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using ZALDETIA.CommonLibrary;
using ZALDETIA.ApplicationConfiguration;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.ResourceSchedulingDataAccess;
using System.Data;
using ZALDETIA.ResourceSchedulingClassLibrary;
using ZALDETIA.StockUnitDataAccess;
using ZALDETIA.UpdatePKBusinessLogic;
using ZALDETIA.User;
using System.Net.Http;
using Newtonsoft.Json;
using System.Transactions;
using SeparationMode = ZALDETIA.CommonLibrary.SeparationMode;

namespace ZALDETIA.RemoteDataAccessSQL
{
    public partial class RemoteDataAccessSQL : ZALDETIA.IDataAccess.ARemoteDataAccessSQL
    {
        public override string GetArchiveQuoteNumber(Guid QuoteID)
        {
            // Stays empty when the procedure returns no row or a NULL quote number.
            string sQuoteNumber = string.Empty;

            using (SqlConnection oBraberenDatabaseConnection = GetSqlConnection())
            {
                SqlCommand Cmd = new SqlCommand("GetArchivedQuoteNumber", oBraberenDatabaseConnection);
                Cmd.CommandType = CommandType.StoredProcedure;
                SqlParameter pQuoteID = new SqlParameter("@QuoteID", SqlDbType.UniqueIdentifier);
                pQuoteID.Value = QuoteID;
                Cmd.Parameters.Add(pQuoteID);
                // Only the first column of the first row is read.
                SqlDataReader reader = Cmd.ExecuteReader();
                if (reader.Read() && !reader.IsDBNull(0))
                {
                    sQuoteNumber = reader.GetString(0);
                }
            }

            return sQuoteNumber;
        }

        public override bool RestoreQuoteFromArchive(string QuoteNumber, int? ThreadID, List<string> DatabasesWithStoredProcedureAlreadyGenerated)
        {
            bool RestoreWasSuccessful = false;
            Guid QuoteID = Guid.Empty;

            //The @ArchiveBraberenDatabase, @ArchiveInventoryDatabase, @ArchiveSchedulerDatabase and @ArchiveFENMERODatabase values are the same
            //at all 3 locations where the FENMERO application runs.
            //The reason for distinguishing @ArchiveBraberenDatabase from @BraberenDatabase and so son is that the Braberen and Inventory archive
            //databases may be hosted on different servers in the future.
            if (m_oArchiveConfiguration != null && !string.IsNullOrEmpty(m_oArchiveConfiguration.ArchiveConnectionString) && QuoteNumber != null && QuoteNumber.Length > 0)
            {
                SqlConnection oLiveDatabaseConnection = null;
                string ArchiveDatabaseWithLinkedServer = string.Empty;
                string sArchiveBraberenDatabaseNameNoLinkedServer = string.Empty;

                // The connection string is lower-cased before splitting, so the key match is
                // case-insensitive and the extracted database name is lower case. A key preceded
                // by whitespace after the ';' will not match.
                string[] elements = m_oArchiveConfiguration.ArchiveConnectionString.ToLower().Split(';');
                foreach (string element in elements)
                {
                    if (element.StartsWith("database=") || element.StartsWith("initial catalog="))
                    {
                        // Only the first database= or initial catalog= entry is used; everything
                        // after its first '=' becomes the name.
                        sArchiveBraberenDatabaseNameNoLinkedServer = element.Substring(element.IndexOf('=') + 1);
                        break;
                    }
                }

                // Reset so that, if the lookup below is skipped, the history entry and ERP message
                // carry Guid.Empty rather than a stale value.
                QuoteID = System.Guid.Empty;
                long ArchiveQuoteID = 0;

                if (!string.IsNullOrEmpty(sArchiveBraberenDatabaseNameNoLinkedServer))
                {
                    using (oLiveDatabaseConnection = GetSqlConnection())
                    {
                        SqlCommand oGetArchiveDatabaseNameSqlCommand = new SqlCommand("GetArchiveDatabaseName", oLiveDatabaseConnection);
                        oGetArchiveDatabaseNameSqlCommand.CommandType = CommandType.StoredProcedure;
                        oGetArchiveDatabaseNameSqlCommand.Parameters.AddWithValue("@QuoteNumber", QuoteNumber);
                        oGetArchiveDatabaseNameSqlCommand.Parameters.AddWithValue("@ArchiveDatabase", sArchiveBraberenDatabaseNameNoLinkedServer);
                        if (!string.IsNullOrEmpty(m_oArchiveConfiguration.ArchiveServerName))
                        {
                            oGetArchiveDatabaseNameSqlCommand.Parameters.AddWithValue("@ArchiveLinkServer", m_oArchiveConfiguration.ArchiveServerName);
                        }
                        SqlParameter oArchiveDatabaseNameSqlParameter = new SqlParameter("@ArchiveDatabaseName", SqlDbType.NVarChar, 128);
                        oArchiveDatabaseNameSqlParameter.Direction = ParameterDirection.Output;
                        oGetArchiveDatabaseNameSqlCommand.Parameters.Add(oArchiveDatabaseNameSqlParameter);
                        SqlParameter oQuoteIDSqlParameter = new SqlParameter("@QuoteID", SqlDbType.UniqueIdentifier);
                        oQuoteIDSqlParameter.Direction = ParameterDirection.Output;
                        oGetArchiveDatabaseNameSqlCommand.Parameters.Add(oQuoteIDSqlParameter);
                        SqlParameter oArchiveQuoteIDSqlParameter = new SqlParameter("@ArchiveQuoteID", SqlDbType.BigInt);
                        oArchiveQuoteIDSqlParameter.Direction = ParameterDirection.Output;
                        oGetArchiveDatabaseNameSqlCommand.Parameters.Add(oArchiveQuoteIDSqlParameter);
                        oGetArchiveDatabaseNameSqlCommand.ExecuteNonQuery();

                        if ((oQuoteIDSqlParameter.Value != null) && (oQuoteIDSqlParameter.Value != System.DBNull.Value))
                        {
                            QuoteID = (Guid)oQuoteIDSqlParameter.Value;
                        }
                        if ((oArchiveQuoteIDSqlParameter.Value != null) && (oArchiveQuoteIDSqlParameter.Value != System.DBNull.Value))
                        {
                            ArchiveQuoteID = System.Convert.ToInt64(oArchiveQuoteIDSqlParameter.Value);
                        }

                        //If the quote is in the live database (most likely an old quote), then ArchiveQuoteID is 0
                        //and ArchiveDatabaseWithLinkedServer is the default (current) archive database
                        if (oArchiveDatabaseNameSqlParameter.Value != System.DBNull.Value)
                        {
                            ArchiveDatabaseWithLinkedServer = oArchiveDatabaseNameSqlParameter.Value.ToString();
                        }
                        else
                        {
                            // A null archive database name from GetArchiveDatabaseName falls back
                            // to the configured default archive database. Without that setting the
                            // restore cannot continue, so it fails loudly.
                            ArchiveDatabaseWithLinkedServer = m_oArchiveConfiguration.ArchiveBraberenDatabase;
                            if (string.IsNullOrEmpty(ArchiveDatabaseWithLinkedServer))
                            {
                                throw new Exception("The ArchiveFENMERODatabase configuration setting for the default archive database is not present. Contact your system administrator.");
                            }
                        }
                    }
                }
                oLiveDatabaseConnection = null;
                // The block runs when the quote is still in the live database (ArchiveQuoteID is
                // 0), or when an archive database name is known. If no database name was found in
                // the archive connection string, ArchiveQuoteID stays 0, so the
                // PerformDataRestoration path is taken.
                if (ArchiveQuoteID == 0 || !string.IsNullOrEmpty(ArchiveDatabaseWithLinkedServer))
                {
                    using (oLiveDatabaseConnection = new SqlConnection(m_oArchiveConfiguration.ArchiveConnectionString))
                    {
                        oLiveDatabaseConnection.Open();

                        // if ArchiveQuoteID equals 0, we are dealing with a case of a quote being in the live database. If it does
                        // we will backup the data from ARchive to Live. This will create copies of the quote in the Archive db and the Live db. 
                        // In the archive database we will add "R" in front of the quoteNumber. (By Calling the sp - PerformDataRestoration).
                        if (ArchiveQuoteID == 0)
                        {
                            // The same archive database name is passed for all four archive roles,
                            // and the same live name for all four live roles, because these
                            // databases share one name at each location.
                            SqlCommand oCommand = new SqlCommand("PerformDataRestoration", oLiveDatabaseConnection);
                            oCommand.Parameters.AddWithValue("@ArchiveSchedulerDatabaseName", m_oAppConfig.ArchiveConfiguraton.ArchiveBraberenDatabase);
                            oCommand.Parameters.AddWithValue("@ArchiveInventoryDatabaseName", m_oAppConfig.ArchiveConfiguraton.ArchiveBraberenDatabase);
                            oCommand.Parameters.AddWithValue("@ArchiveBraberenDatabaseName", m_oAppConfig.ArchiveConfiguraton.ArchiveBraberenDatabase);
                            oCommand.Parameters.AddWithValue("@ArchiveFENMERODatabaseName", m_oAppConfig.ArchiveConfiguraton.ArchiveBraberenDatabase);
                            oCommand.Parameters.AddWithValue("@SchedulerDatabase", m_oAppConfig.ArchiveConfiguraton.BraberenDatabase);
                            oCommand.Parameters.AddWithValue("@InventoryDatabase", m_oAppConfig.ArchiveConfiguraton.BraberenDatabase);
                            oCommand.Parameters.AddWithValue("@BraberenDatabase", m_oAppConfig.ArchiveConfiguraton.BraberenDatabase);
                            oCommand.Parameters.AddWithValue("@FENMERODatabase", m_oAppConfig.ArchiveConfiguraton.BraberenDatabase);
                            oCommand.Parameters.AddWithValue("@QuoteNumber", QuoteNumber);
                            oCommand.Parameters.AddWithValue("@LiveLinkedServer", m_oAppConfig.ArchiveConfiguraton.SourceServerName);
                            oCommand.Parameters.AddWithValue("@ArchiveLinkedServer", m_oAppConfig.ArchiveConfiguraton.ArchiveServerName);
                            oCommand.Parameters.Add("@return_value", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
                            oCommand.CommandType = CommandType.StoredProcedure;
                            // The restore can move many rows, so the timeout is raised to 300
                            // seconds from the 30-second ADO.NET default.
                            oCommand.CommandTimeout = 300;
                            oCommand.ExecuteNonQuery();
                            // Only a return value of -1 counts as failure; any other value is
                            // treated as success.
                            if (oCommand.Parameters["@return_value"].Value.ToString() == "-1")
                            {
                                throw new System.ApplicationException("An error occurred while running the PerformDataRestoration stored procedure.  Contact FENMERO Support for assistance.");
                            }
                            RestoreWasSuccessful = true;
                        }
                        else
                        {
                            //We generate a unique stored procedure name by prefixing it with "PerformDataRestorationNewFrom" and then adding the database name which means
                            //that each Braberen instance (different LOB too) and Archive instance will have a specialized stored procedure generated based on their database names.
                            //We cannot pass strings containing immune-to-sanitization signs/characters such as { as a
                            //T-SQL parameter, thus, we cannot pass the script to be executed as a parameter to a stored procedure...at least for now.  Some fancy technique to bypass this,
                            //so long as we stay on T-SQL scripts are more than likely available, but it is a big question if such solutions would be considered to be legit by other SQL developers.
                            string GeneratedStoredProcedureName;
                            bool GenerateStoredProcedure;

                            int? Spid = null;
                            if (ThreadID.HasValue)
                            {
                                // In batch mode the procedure name carries the thread ID, so
                                // parallel threads never share a procedure. The shared list is
                                // keyed by the upper-cased archive database name, so each thread
                                // generates the procedure only once per archive database and
                                // reuses it for later quotes.
                                GeneratedStoredProcedureName = "PerformDataRestorationNewFrom" + ArchiveDatabaseWithLinkedServer.ToUpper() + "n" + ThreadID.Value.ToString();
                                GenerateStoredProcedure = !DatabasesWithStoredProcedureAlreadyGenerated.Contains(ArchiveDatabaseWithLinkedServer.ToUpper());
                            }
                            else
                            {
                                // @@SPID is read on the archive connection, and the resulting name
                                // is then used on a different connection.
                                SqlCommand oGetSpIDSqlCommand = new SqlCommand("SELECT @@SPID", oLiveDatabaseConnection);
                                Spid = Convert.ToInt32(oGetSpIDSqlCommand.ExecuteScalar());
                                // Without a thread ID, the session's @@SPID makes the name unique
                                // among connections open at the same time. Because the procedure
                                // is created fresh each time, the finally block below drops it
                                // after use.
                                GeneratedStoredProcedureName = "PerformDataRestorationNewFrom" + ArchiveDatabaseWithLinkedServer.ToUpper() + "spid" + Spid.ToString();
                                GenerateStoredProcedure = true;
                            }

                            // Switch to braberen database
                            string sBraberenDatabaseNameNoLinkedServer = m_oArchiveConfiguration.BraberenDatabase;

                            using (SqlConnection oBraberenorFENMERODatabaseConnection = GetSqlConnection())
                            {
                                if (GenerateStoredProcedure)
                                {
                                    // Any leftover procedure with this name is dropped first;
                                    // otherwise the CREATE PROCEDURE script would fail when a
                                    // previous run left one behind.
                                    SqlCommand oDropStoredProcedureSqlCommand = new SqlCommand("IF dbo.DoesStoredProcedureExist(@ProcedureName) = 1 DROP PROCEDURE " + GeneratedStoredProcedureName, oBraberenorFENMERODatabaseConnection);
                                    oDropStoredProcedureSqlCommand.Parameters.AddWithValue("@ProcedureName", GeneratedStoredProcedureName);
                                    oDropStoredProcedureSqlCommand.ExecuteNonQuery();

                                    // The script is built from table metadata read through both
                                    // connections; the Masterpoint check result is cached in
                                    // m_IsMasterpointEnvironment.
                                    string RestorationStoredProcedureScript = GenerateRestorationStoredProcedure(GeneratedStoredProcedureName, oLiveDatabaseConnection, oBraberenorFENMERODatabaseConnection, ArchiveDatabaseWithLinkedServer, m_oArchiveConfiguration.ArchiveServerName, ApplicationDatabaseSchema.IsMasterpointEnvironment(oBraberenorFENMERODatabaseConnection, ref m_IsMasterpointEnvironment), ThreadID, Spid);
                                    try
                                    {
                                        SqlCommand oCreateStoredProcedureSqlCommand = new SqlCommand(RestorationStoredProcedureScript, oBraberenorFENMERODatabaseConnection);
                                        oCreateStoredProcedureSqlCommand.ExecuteNonQuery();
                                    }
                                    catch (System.Exception x)
                                    {
                                        // The original SQL error is kept as the inner exception.
                                        throw new System.Exception("Error generating restoration stored procedure.", x);
                                    }

                                    // Recording the database only after a successful CREATE means
                                    // a failed generation is retried for the next quote instead of
                                    // being skipped.
                                    if (ThreadID.HasValue)
                                    {
                                        //Add the database to the temporary list that cleans up generated stored procedures that we created for the restoration
                                        DatabasesWithStoredProcedureAlreadyGenerated.Add(ArchiveDatabaseWithLinkedServer.ToUpper());
                                    }
                                }

                                try
                                {
                                    //Run the generated restoration stored procedure
                                    SqlCommand oRestoreFromArchiveSqlCommand = new SqlCommand(GeneratedStoredProcedureName, oBraberenorFENMERODatabaseConnection);
                                    oRestoreFromArchiveSqlCommand.CommandType = CommandType.StoredProcedure;
                                    oRestoreFromArchiveSqlCommand.Parameters.AddWithValue("@ArchiveQuoteID", ArchiveQuoteID);
                                    oRestoreFromArchiveSqlCommand.Parameters.AddWithValue("@QuoteID", QuoteID);
                                    oRestoreFromArchiveSqlCommand.Parameters.Add("@ReturnValue", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

                                    // Size int.MaxValue maps to varchar(max), so long SQL error
                                    // messages are not truncated.
                                    SqlParameter oErrorMessageParameter = new SqlParameter("@ErrorMessage", SqlDbType.VarChar, 2147483647);
                                    oErrorMessageParameter.Direction = ParameterDirection.Output;
                                    oRestoreFromArchiveSqlCommand.Parameters.Add(oErrorMessageParameter);
                                    SqlParameter oErrorLineParameter = new SqlParameter("@ErrorLine", SqlDbType.Int);
                                    oErrorLineParameter.Direction = ParameterDirection.Output;
                                    oRestoreFromArchiveSqlCommand.Parameters.Add(oErrorLineParameter);
                                    SqlParameter oErrorNumberParameter = new SqlParameter("@ErrorNumber", SqlDbType.Int);
                                    oErrorNumberParameter.Direction = ParameterDirection.Output;
                                    oRestoreFromArchiveSqlCommand.Parameters.Add(oErrorNumberParameter);

                                    // Same 300-second allowance as the fixed restore procedure.
                                    oRestoreFromArchiveSqlCommand.CommandTimeout = 300;
                                    oRestoreFromArchiveSqlCommand.ExecuteNonQuery();

                                    // On failure, the generated procedure reports its message,
                                    // line and error number through output parameters, and these
                                    // are folded into one exception text.
                                    if (oRestoreFromArchiveSqlCommand.Parameters["@ReturnValue"].Value.ToString() == "-1")
                                    {
                                        string sErrorMessage = "An error occurred while restoring a quote. ";
                                        sErrorMessage += oErrorMessageParameter.Value;
                                        sErrorMessage += (" Line: " + oErrorLineParameter.Value + " Error Number: " + oErrorNumberParameter.Value);
                                        throw new System.ApplicationException(sErrorMessage);
                                    }
                                    else
                                    {
                                        RestoreWasSuccessful = true;
                                    }
                                }
                                finally
                                {
                                    // Only the single-quote (SPID) path drops its procedure here.
                                    // In thread mode the procedure stays in place for the next
                                    // quotes of the same batch, and the database name recorded in
                                    // the shared list marks it for later cleanup.
                                    if (GenerateStoredProcedure && !ThreadID.HasValue)
                                    {
                                        //We created the generated stored procedure, so we need to drop it after we are done restoring this quote
                                        SqlCommand oDropGeneratedStoredProcedureSqlCommand = new SqlCommand("DROP PROCEDURE " + GeneratedStoredProcedureName, oBraberenorFENMERODatabaseConnection);
                                        oDropGeneratedStoredProcedureSqlCommand.ExecuteNonQuery();
                                    }
                                }
                            }
                        }

                        // A history entry is written after either restore path succeeds. Any
                        // failure above throws first, so no entry is written for a failed restore.
                        HistoryEntry oRestoredQuoteHistoryItem = new HistoryEntry();
                        oRestoredQuoteHistoryItem.HistoryAction = ZALDETIA.CommonLibrary.Quotation.HistoryAction.QuoteRestoredFromArchive;
                        oRestoredQuoteHistoryItem.ID = System.Guid.NewGuid();
                        // QuoteID is Guid.Empty when the lookup procedure returned no quote ID.
                        oRestoredQuoteHistoryItem.QuoteID = QuoteID;
                        oRestoredQuoteHistoryItem.Note = "Quote was restored from archive";
                        using (oLiveDatabaseConnection = GetSqlConnection())
                        {
                            SaveQuoteHistory(oRestoredQuoteHistoryItem, oLiveDatabaseConnection, DateTime.MinValue);
                        }
                    }
                }
            }

            // The ERP message is sent only after a successful restore, and never in thread (batch)
            // mode.
            if (RestoreWasSuccessful && m_oAppConfig.DataSyncConfiguration.SyncUserMasterDataToERP && !ThreadID.HasValue)
            {
                SendRestoreQuoteMessage(QuoteID, UserID);
            }

            return RestoreWasSuccessful;
        }
        
        public void SendRestoreQuoteMessage(Guid quoteID, Guid userID)
        {
            // The anonymous type's property names become the JSON keys "quoteID" and "userID".
            var values = new { quoteID, userID };

            string strJSonResult = JsonConvert.SerializeObject(values, new JsonSerializerSettings
            {
                Formatting = Newtonsoft.Json.Formatting.Indented
            });

            //"salesorder/restore": "POST: parameters{quoteID: '[queue id]', userID: '[queue id]'}",
            SendUpdateMessage(SeparationMode.ApiMessageKeyType.Quote, quoteID.ToString(), "webmp/salesorder/restore", strJSonResult, "POST");
        }

        #region Restore Stored Procedure Generation

        /// <summary>
        /// This routine adds a statement to declare a variable that will contain a flag if the restored quote
        /// has any data in the archive relative to a specific table being processed.
        /// </summary>
        /// <param name="oSB">StringBuilder accumulating our SQL statement scripts</param>
        /// <param name="sIndent">What needs to be added to the top of the text buffer to make things easier to read and debug.</param>
        /// <param name="sTableName">Name of the table for which we are looking at the archive to see if there is any archived data.</param>
        private void AddArchiveTableHasDataVariable(StringBuilder oSB, string sIndent, string sTableName, string sArchiveDatabaseWithLinkedServer)
        {
            // Declares one flag per table. For example, table "Quotes" gives @QuotesHasData, set
            // from the archive table AArchiveNewQuotes.
            oSB.AppendLine(sIndent + "DECLARE @" + sTableName + "HasData bit;");
            // The flag is 1 only when at least one archive row carries this quote's
            // @ArchiveQuoteID, so tables with nothing archived for the quote are skipped.
            oSB.AppendLine(sIndent + "SET @" + sTableName + "HasData = CASE WHEN EXISTS(SELECT 1 FROM " + sArchiveDatabaseWithLinkedServer + ".dbo.AArchiveNew" + sTableName + " WITH (NOLOCK) WHERE ArchiveQuoteID = @ArchiveQuoteID) THEN 1 ELSE 0 END");       //T-SQL Case operator instead of IIF because only >= SQL Server 2012 version supports IIF.
        }

        /// <summary>
        /// This adds a delete statement that enables us to move data from the Archive database to the Live database, given something has been archived.
        /// </summary>
        /// <param name="oSB">StringBuilder accumulating our SQL statement scripts</param>
        /// <param name="sIndent">What needs to be added to the top of the text buffer to make things easier to read and debug.</param>
        /// <param name="sArchiveDatabaseWithLinkedServer">Name of the text database holding the archive version of the data.  This may include a linked server name prefix.</param>
        /// <param name="sTableName">Name of the table for which we are looking at the archive to see if there is any archived data.</param>
        private void AddArchiveTableDeletionStatement(StringBuilder oSB, string sIndent, string sArchiveDatabaseWithLinkedServer, string sTableName)
        {
            // Archive rows are matched on ArchiveQuoteID alone, so every archived row of this
            // quote in the table is removed.
            oSB.AppendLine(sIndent + "DELETE FROM " + sArchiveDatabaseWithLinkedServer + ".dbo.AArchiveNew" + sTableName + " WHERE ArchiveQuoteID = @ArchiveQuoteID");
        }

        /// <summary>
        /// This adds a "handling" of the condition where we do a restore from the Archive to the Live or Archive database, but the data is not
        /// including in the Archive for a kind of table backed up by the archive (e.g. QuotePriceMods) relative to the quote being backed up.
        /// </summary>
        /// <param name="oSB">StringBuilder accumulating our SQL statement scripts</param>
        /// <param name="sIndent">What needs to be added to the top of the text buffer to make things easier to read and debug.</param>
        /// <param name="ArchiveTableName">Name of the table for which we are looking at the archive to see if there is any archived data.</param>
        /// <param name="BraberenOrFENMERODatabaseConnection">DB connection used to query ColumnProperties and TableProperties.</param>
        /// <param name="sArchiveDatabaseWithLinkedServer">Name of the text database holding the archive version of the data.  This may include a linked server name prefix.</param>
        /// <param name="RelevantTableToArchive">The archive table information for the table we are processing.</param>
        /// <param name="IsElseCase">If true, the "ELSE IF" form of the statement will be output, otherwise, it will be "IF".</param>
        private void AddArchiveTableHasDataHandling(StringBuilder oSB, string sIndent, string ArchiveTableName, SqlConnection BraberenOrFENMERODatabaseConnection, string sArchiveDatabaseWithLinkedServer, TableToArchive RelevantTableToArchive, bool IsElseCase)
        {
            // Pass IsElseCase = true only when an IF for another table was emitted just before;
            // otherwise the generated ELSE IF has nothing to attach to and the script will not
            // compile.
            oSB.AppendLine(sIndent + (IsElseCase ? "ELSE IF" : "IF") + " @" + ArchiveTableName + "HasData = 1");
            oSB.AppendLine(sIndent + "BEGIN");
            IncreaseIndent(ref sIndent);

            // After the LineItem deferred conversion, restored rows that already have a
            // LineItemIDInt keep it by inserting with IDENTITY_INSERT on. Rows without one omit
            // the column, so the live table assigns a new identity value.
            if (ArchiveTableName == "LineItems" && HasDeferredConversionCompleted(ZALDETIA.CommonLibrary.DeferredConversion.LineItem))
            {
                AddRestorationDataInsertionStatements(oSB, sIndent, ArchiveTableName, sArchiveDatabaseWithLinkedServer, true, RelevantTableToArchive.ColumnList, null, "LineItemIDInt IS NOT NULL", RelevantTableToArchive, null, null);
                // The second insert passes false for the identity flag because LineItemIDInt is
                // excluded from its column list.
                AddRestorationDataInsertionStatements(oSB, sIndent, ArchiveTableName, sArchiveDatabaseWithLinkedServer, false, RelevantTableToArchive.GetColumnListWithExclusion("LineItemIDInt", null), null, "LineItemIDInt IS NULL", RelevantTableToArchive, null, null);
            }
            else if (ArchiveTableName == "LineItemPriceMods" && HasDeferredConversionCompleted(ZALDETIA.CommonLibrary.DeferredConversion.LineItemPriceMod) || ArchiveTableName == "LineItemCustomerPriceMods" && HasDeferredConversionCompleted(ZALDETIA.CommonLibrary.DeferredConversion.LineItemCustomerPriceMod))
            {
                string sInsertColumnList;
                string sSelectColumnList;

                // The price-mod rows take their LineItemIDInt from the live LineItems row with the
                // same LineItemID, not from the archive. The LineItems insert must therefore
                // appear earlier in the generated script.
                sSelectColumnList = RelevantTableToArchive.GetColumnListWithExclusion("LineItemIDInt", "A");
                sSelectColumnList += ",B.LineItemIDInt";
                string sAdditionalJoinClause = "INNER JOIN LineItems AS B WITH (NOLOCK) ON A.LineItemID = B.LineItemID";
                sInsertColumnList = RelevantTableToArchive.GetColumnListWithExclusion("LineItemIDInt", null);
                // Example: archive columns "ID,LineItemID,LineItemIDInt" give the insert list
                // "ID,LineItemID, LineItemIDInt" and the select list
                // "A.ID,A.LineItemID,B.LineItemIDInt", keeping the two lists in the same order.
                sInsertColumnList += ", LineItemIDInt";

                //Column list for select statement is not as before the table context is different. This could work for both statement but Line item checks for empty value and assigns 
                // columnlistforselect = inserting column list.

                AddRestorationDataInsertionStatements(oSB, sIndent, ArchiveTableName, sArchiveDatabaseWithLinkedServer, RelevantTableToArchive.HasIdentityColumn, sInsertColumnList, sSelectColumnList, null, RelevantTableToArchive, sAdditionalJoinClause, "A");
            }
            else
            {
                AddRestorationDataInsertionStatements(oSB, sIndent, ArchiveTableName, sArchiveDatabaseWithLinkedServer, RelevantTableToArchive.HasIdentityColumn, RelevantTableToArchive.ColumnList, null, null, RelevantTableToArchive, null, null);
            }

            DecreaseIndent(ref sIndent);
            oSB.AppendLine(sIndent + "END");
        }

        /// <summary>
        /// This builds the INSERT INTO .... SELECT ... FROM ... WHERE ArchiveQuoteID = @ArchiveQuoteID statement used to restore
        /// the data for a given table to either the Live database or the Archive database.  We make assumptions (and 
        /// adhere to saved IDENTITY ID settings that affect data made by new quotes after deferred conversions...that did not
        /// get changed in the Live database) about the "other side" existing, since if a quote is in the Archive database and is being
        /// restored, the Live database already exists as is, and if we are restoring a quote into the Archive database, the
        /// Archive database already exists and is ready to take the restored data for that quote.
        /// </summary>
        /// <param name="oSB">StringBuilder accumulating our SQL statement scripts</param>
        /// <param name="sIndent">What needs to be added to the top of the text buffer to make things easier to read and debug.</param>
        /// <param name="sTableName">Name of the table for which we are looking at the archive to see if there is any archived data.</param>
        /// <param name="sArchiveDatabaseWithLinkedServer">Name of the text database holding the archive version of the data.  This may include a linked server name prefix.</param>
        /// <param name="InsertIdentityColumn">True if the table has an IDENTITY column</param>
        /// <param name="ColumnListForInsert">The column list for the Insert into part of the T-SQL statement</param>
        /// <param name="ColumnListForSelect">The column list (or asterisk or whatever is needed) to make the query work</param>
        /// <param name="RelevantTableToArchive">The archive table information for the table we are processing.</param>
        /// <param name="AdditionalJoinClause">Self documenting.</param>
        /// <param name="ArchiveTableAlias">Self documenting.</param>
        private void AddRestorationDataInsertionStatements(StringBuilder oSB, string sIndent, string sTableName, string sArchiveDatabaseWithLinkedServer, bool InsertIdentityColumn, string ColumnListForInsert, string ColumnListForSelect, string AdditionalWhereClause, TableToArchive RelevantTableToArchive, string AdditionalJoinClause, string ArchiveTableAlias)
        {
            //As previously mentioned, if we are restoring into the archive database, then we are simply reversing the data copying that has been done by
            //archiving.  If we are restoring into the Live database, then we are retrieving a quote from archive and restoring it in to the Live database.

            //NOTE: One important factor is that the stored procedure that is used to restore quotes from the archive need to exist in the "IF" database, that is,
            // if "Restore to Archive" is the mode being used, then the stored procedure needs to exist in the archive database, and if "Restore to Live" is the
            // mode being used, it needs to exist in the live database instance.  Also important to remember is that since we are using the Central FENMERO archive database
            // and the Braberen database), we always have to refer to the LIVE database instance, not the currently connected database (which will be the Archive DB), since
            // the path to both databases can be the same, but must only use the Live database appearing in the Configuration file which will be id'd by the
            // BraberenDatabase and FENMERODatabase as well as the FENMEROServerName and BraberenServerName fields (the configuration XML file has been
            // modified to support this usage).  Also note if this LOB is allowed to use the Archive, this must exist in both the
            // Archive and LOB database databases, but to make things easier, on every hosted site the Archive and the LOB database
            // will be on the same database instance, which means no linked server needed unless on very large LOBs, we need to have the Archive and LOB database on differing
            // instances and then we need to use the linked servers extention (prefixed with two dots).
            if (string.IsNullOrEmpty(ColumnListForSelect))
            {
                // With no separate select list, the insert column list is reused, so both sides
                // must use the same column names in the same order.
                ColumnListForSelect = ColumnListForInsert;
            }

            if (InsertIdentityColumn)
            {
                // IDENTITY_INSERT can be ON for only one table per session, so it is switched off
                // again right after this table's insert.
                oSB.AppendLine(sIndent + "SET IDENTITY_INSERT [" + RelevantTableToArchive.TableName + "] ON");
            }

            // Example output: INSERT INTO [Quotes](QuoteID,Name) SELECT QuoteID,Name FROM
            // ArchiveDb.dbo.AArchiveNewQuotes WITH (NOLOCK) WHERE ArchiveQuoteID = @ArchiveQuoteID
            string sSqlScript = sIndent + "INSERT INTO [" + RelevantTableToArchive.TableName + "](" + ColumnListForInsert + ") SELECT " + ColumnListForSelect + " FROM " + sArchiveDatabaseWithLinkedServer + ".dbo.AArchiveNew" + sTableName;
            if (!string.IsNullOrEmpty(ArchiveTableAlias))
            {
                sSqlScript += " AS " + ArchiveTableAlias;
            }

            // The table hint must come after the alias, which is why the alias is appended first.
            sSqlScript += " WITH (NOLOCK) ";

            if (!string.IsNullOrEmpty(AdditionalJoinClause))
            {
                sSqlScript += AdditionalJoinClause + " ";
            }

            // The WHERE clause follows any join clause, and the extra condition is ANDed onto the
            // ArchiveQuoteID filter.
            sSqlScript += "WHERE ArchiveQuoteID = @ArchiveQuoteID";

            if (!string.IsNullOrEmpty(AdditionalWhereClause))
            {
                sSqlScript += " AND " + AdditionalWhereClause;
            }

            oSB.AppendLine(sSqlScript);

            if (InsertIdentityColumn)
            {
                // Must run even when no rows were inserted, or the next table's IDENTITY_INSERT ON
                // in the same procedure will fail.
                oSB.AppendLine(sIndent + "SET IDENTITY_INSERT [" + RelevantTableToArchive.TableName + "] OFF");
            }
        }

        #endregion

    }
}
