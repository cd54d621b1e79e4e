/*
 * Reads configurator metadata and quote identifiers from SQL Server, and saves a quote inside a
 * transaction. Each lookup opens its own SqlConnection, runs one parameterised query or stored
 * procedure, reads at most the rows it needs, and returns a default value such as null,
 * Guid.Empty, false or the enum's zero value when nothing matches. Most quote lookups take
 * m_oLockObject, so calls on one instance run one at a time. The configurator readers share one
 * rule for choosing an LCID, and that choice decides whether the query joins
 * TranslatedPrefsAndGCs. The readers also share a fallback order for GlobalChanges and
 * Preferences: the non-empty translated text first, then the base column, then an empty string.
 * AddSmartQuote refuses archived quotes and wraps every other failure in a save exception.
 */
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.IDataAccess;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.User;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.Remoting.Lifetime;
using System.Transactions;
using System.Xml.Serialization;

namespace ZALDETIA.RemoteDataAccessSQL
{
    public partial class RemoteDataAccessSQL : ARemoteDataAccessSQL
    {
        #region Methods
        #region IWTSDataAccess Members
        /// <summary>
        /// Gets the Configurator Structure related to the specified configurator.
        /// </summary>
        /// <param name="ConfiguratorID">The ID of the configurator being retrieved.</param>
        /// <param name="LCID">The LCID of the translated data being retrieved.  If null, the current LCID will be used.</param>
        public override ConfiguratorStruct GetNewestVersion(Guid ConfiguratorID, int? LCID)
        {
            // The query and reader are declared up front because which SQL runs depends on the
            // LCID branch below.
            string sSQLString;
            SqlDataReader oDataRead;
            // Stays null unless a row with the requested ConfiguratorID is read, so callers get
            // null for an unknown configurator.
            ConfiguratorStruct oTempStruct = null;
            // An app config whose CheckForTranslatedPrefsGlobalChanges is false forces LCID to -1
            // whatever the caller passed. If m_oAppConfig is null, the caller's LCID is kept, and
            // a null LCID falls through to the current culture.
            if (m_oAppConfig != null && m_oAppConfig.CheckForTranslatedPrefsGlobalChanges == false)
            {
                //Not supporting translated prefs or globalchanges (or no cat1) pass -1 so it returns the untranslated data
                LCID = -1;
            }
            else if (LCID == null)
            {
                // For example, a thread running under en-US culture resolves a null LCID to 1033,
                // so translations stored under 1033 are joined.
                LCID = System.Globalization.CultureInfo.CurrentCulture.LCID;
            }
            // The using block disposes the connection even if a cast below throws part way through
            // a row.
            using (SqlConnection oConn = new SqlConnection())
            {
                oConn.ConnectionString = sDataBaseLocation;
                oConn.Open();

                // The value -1 picks a query with no TranslatedPrefsAndGCs join, so the translated
                // columns do not exist in its result set.
                if (LCID == -1)
                {//No catalog1 or not using translated data, use old query
                    // This query returns the current version of every configurator, not just the
                    // requested one. The ConfiguratorID filter is applied row by row in the read
                    // loop.
                    sSQLString =
"Select Configurators.ConfiguratorID, ConfiguratorName, ConfiguratorType, AssemblyName, ClassName, LastUpdateCheck, TTL, "
+ "Version, VersionID, Versions.PKVersion, WorkingPath, GlobalChanges, GlobalChangesSeries, Preferences, "
+ "localdataaccesstype, IncrementalPKType, CompiledPKDLLType "
+ "FROM Configurators INNER JOIN Versions ON Configurators.ConfiguratorID = Versions.ConfiguratorID where Configurators.CurrentVersion = Versions.VersionID order by fldorder";
                }

                else
                {
                    // Same columns as the untranslated query, plus TranslatedGlobalChanges and
                    // TranslatedPreferences taken from the joined translation row.
                    sSQLString =
"SELECT c.ConfiguratorID, c.ConfiguratorName, c.ConfiguratorType, c.AssemblyName, c.ClassName, c.LastUpdateCheck, ";
                    sSQLString += "c.TTL, v.Version, v.VersionID, v.PKVersion, v.WorkingPath, c.GlobalChanges, tpg.GlobalChanges AS TranslatedGlobalChanges, c.GlobalChangesSeries, c.Preferences, tpg.Preferences AS TranslatedPreferences, ";
                    sSQLString += "v.localdataaccesstype, v.IncrementalPKType, v.CompiledPKDLLType ";
                    sSQLString += "FROM Configurators c ";
                    sSQLString += "INNER JOIN Versions v ";
                    sSQLString += "ON c.ConfiguratorID = v.ConfiguratorID ";
                    // A LEFT JOIN keeps configurators that have no translation for this LCID.
                    // Their translated columns come back as NULL, and the base columns are then
                    // used.
                    sSQLString += " LEFT JOIN TranslatedPrefsAndGCs tpg ON tpg.ConfiguratorID = c.ConfiguratorID AND tpg.LCID = @LCID ";
                    sSQLString += "WHERE c.CurrentVersion = v.VersionID ";
                    sSQLString += "ORDER BY fldorder";
                }
                // This command is not in a using block. The reader and the connection are closed
                // explicitly at the end of the block.
                SqlCommand oCmd = new SqlCommand(sSQLString, oConn);
                oCmd.CommandType = CommandType.Text;
                oCmd.CommandTimeout = CommandTimeOut;
                // @LCID is bound for both queries, including the untranslated one, which never
                // references it.
                oCmd.Parameters.AddWithValue("@LCID", LCID);
                oDataRead = oCmd.ExecuteReader();
                while (oDataRead.Read())
                {
                    // The match is done in C#. If several rows carry the same ID, each overwrites
                    // oTempStruct, so the last row read wins.
                    if ((Guid)oDataRead["ConfiguratorID"] == ConfiguratorID)
                    {
                        oTempStruct = new ConfiguratorStruct();
                        // These casts assume non-null columns. A NULL here would raise
                        // InvalidCastException, because the reader returns DBNull.Value.
                        oTempStruct.AssemblyName = (string)oDataRead["AssemblyName"];
                        oTempStruct.ClassName = (string)oDataRead["ClassName"];
                        oTempStruct.ConfiguratorID = (Guid)oDataRead["ConfiguratorID"];
                        oTempStruct.ConfiguratorName = (string)oDataRead["ConfiguratorName"];
                        oTempStruct.LastUpdateCheck = (DateTime)oDataRead["LastUpdateCheck"];
                        oTempStruct.TTL = (int)oDataRead["TTL"];
                        oTempStruct.VersionNumber = (int)oDataRead["Version"];
                        oTempStruct.Version = (Guid)oDataRead["VersionID"];
                        oTempStruct.WorkingPath = (string)oDataRead["WorkingPath"];
                        // The name "PkVersion" differs in case from the selected "PKVersion". The
                        // reader's name lookup falls back to a case-insensitive match, so it still
                        // resolves.
                        oTempStruct.PKVersion = (int)oDataRead["PkVersion"];
                        oTempStruct.ConfiguratorType = (int)oDataRead["ConfiguratorType"];
                        // The three optional integer columns are only assigned when non-null.
                        // Otherwise the struct keeps whatever value it was constructed with.
                        if (oDataRead["IncrementalPKType"] != DBNull.Value)
                        {
                            oTempStruct.IncrementalPKType = (int)oDataRead["IncrementalPKType"];
                        }
                        if (oDataRead["CompiledPKDLLType"] != DBNull.Value)
                        {
                            oTempStruct.CompiledPKDLLType = (int)oDataRead["CompiledPKDLLType"];
                        }
                        if (oDataRead["LocalDataAccessType"] != DBNull.Value)
                        {
                            oTempStruct.LocalDataAccessType = (int)oDataRead["LocalDataAccessType"];
                        }
                        // Both lookups use ConfiguratorType and PKVersion, so those two fields
                        // must already be filled from the row.
                        oTempStruct.PKVersionXML = GetPKVersionXML(oTempStruct.ConfiguratorType, oTempStruct.PKVersion);
                        oTempStruct.BrandPKVersionInformation = GetBrandPKVersions(oTempStruct.ConfiguratorType, oTempStruct.PKVersion);
                        // BrandIDs is a new list copied from the keys of the brand version map, so
                        // it lists exactly the brands that map contains.
                        oTempStruct.BrandIDs = new List<int>(oTempStruct.BrandPKVersionInformation.Keys);
                        // The LCID test must come first. With LCID -1 the TranslatedGlobalChanges
                        // column is absent, and reading it would throw IndexOutOfRangeException.
                        // For example, with LCID 1036 and an empty translated value, the base
                        // GlobalChanges is used.
                        if (LCID != -1 && oDataRead["TranslatedGlobalChanges"] != DBNull.Value && oDataRead["TranslatedGlobalChanges"].ToString() != "")
                        {
                            oTempStruct.GlobalChanges = (string)oDataRead["TranslatedGlobalChanges"];
                        }
                        else if (oDataRead["GlobalChanges"] != DBNull.Value)
                        {
                            // Reached when translation is off, or when the translated text is NULL
                            // or empty.
                            oTempStruct.GlobalChanges = (string)oDataRead["GlobalChanges"];
                        }
                        else
                        {
                            // A NULL base column becomes an empty string, so callers never see
                            // null GlobalChanges.
                            oTempStruct.GlobalChanges = "";
                        }
                        // Same three-step fallback as GlobalChanges, applied to Preferences, and
                        // with the same need to test LCID first.
                        if (LCID != -1 && oDataRead["TranslatedPreferences"] != DBNull.Value && oDataRead["TranslatedPreferences"].ToString() != "")
                        {
                            oTempStruct.Preferences = (string)oDataRead["TranslatedPreferences"];
                        }
                        else if (oDataRead["Preferences"] != DBNull.Value)
                        {
                            oTempStruct.Preferences = (string)oDataRead["Preferences"];
                        }
                        else
                        {
                            oTempStruct.Preferences = "";
                        }
                        // GlobalChangesSeries has no translated form, so only NULL is mapped, to
                        // an empty string.
                        if (oDataRead["GlobalChangesSeries"] != DBNull.Value)
                        {
                            oTempStruct.GlobalChangesSeries = (string)oDataRead["GlobalChangesSeries"];
                        }
                        else
                        {
                            oTempStruct.GlobalChangesSeries = String.Empty;
                        }
                    }
                }
                // The reader must be closed before its connection. Disposal of the connection
                // follows when the using block ends.
                oDataRead.Close();
                oConn.Close();
            }
            // Returns null when no row matched ConfiguratorID.
            return oTempStruct;
        }

        /// <summary>
        /// Runs the stored procedure dbo.GetQuoteSchemaVersionByLineItemMaster and converts the
        /// first column of its first row to the enum.
        /// </summary>
        public override QuoteRowSchemaVersions GetQuoteSchemaVersionByLineItemMaster(Guid LineItemMasterID)
        {
            // The lock serialises this lookup with the other lookups that use m_oLockObject on the
            // same instance.
            lock (m_oLockObject)
            {
                // The enum's zero value. It is returned when the procedure yields no rows or a
                // NULL version.
                QuoteRowSchemaVersions quoteSchemaVersion = default(QuoteRowSchemaVersions);
                using (SqlConnection conn = new SqlConnection())
                {
                    conn.ConnectionString = sDataBaseLocation;
                    conn.Open();
                    using (SqlCommand cmd = new SqlCommand("dbo.GetQuoteSchemaVersionByLineItemMaster", conn))
                    {
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.CommandTimeout = CommandTimeOut;
                        cmd.Parameters.AddWithValue("@LineItemMasterID", LineItemMasterID);
                        using (SqlDataReader dataRead = cmd.ExecuteReader())
                        {
                            // Only the first row is read. Read() is checked before IsDBNull, so an
                            // empty result never touches column 0.
                            if (dataRead.Read() && !dataRead.IsDBNull(0))
                            {
                                // The int is cast straight to the enum with no range check, so an
                                // integer that has no named member still passes through.
                                quoteSchemaVersion = (QuoteRowSchemaVersions)dataRead.GetInt32(0);
                            }
                            dataRead.Close();
                        }
                    }
                }
                return quoteSchemaVersion;
            }
        }

        /// <summary>
        /// Gets the schema version of the quote given the line item ID.
        /// </summary>
        /// <param name="LineItemID">The ID of the line item to retrieve the quote schema version.</param>
        public override QuoteRowSchemaVersions GetQuoteSchemaVersionByLineItem(Guid LineItemID)
        {
            lock (m_oLockObject)
            {
                // Starts as the enum's zero value. That value is returned when the line item has
                // no version row or the version is NULL.
                QuoteRowSchemaVersions Version = default(QuoteRowSchemaVersions);
                using (SqlConnection oConn = new SqlConnection())
                {
                    oConn.ConnectionString = sDataBaseLocation;
                    oConn.Open();
                    using (SqlCommand cmd = new SqlCommand("dbo.GetQuoteSchemaVersionByLineItem", oConn))
                    {
                        cmd.CommandType = CommandType.StoredProcedure;
                        // The parameter's SQL type is inferred from the Guid argument by
                        // AddWithValue.
                        cmd.Parameters.AddWithValue("@LineItemID", LineItemID);
                        cmd.CommandTimeout = CommandTimeOut;
                        using (SqlDataReader dataRead = cmd.ExecuteReader())
                        {
                            // Same first-row, first-column rule as the line-item-master lookup,
                            // using dbo.GetQuoteSchemaVersionByLineItem.
                            if ((dataRead.Read() == true) && !dataRead.IsDBNull(0))
                            {
                                Version = (QuoteRowSchemaVersions)dataRead.GetInt32(0);
                            }
                            dataRead.Close();
                            oConn.Close();
                        }
                    }
                }
                return Version;
            }
        }
        /// <summary>
        /// Gets the schema version of the quote given the quoteID.
        /// </summary>
        /// <param name="QuoteID">The ID of the quote to retrieve the quote schema version.</param>
        public override QuoteRowSchemaVersions GetQuoteSchemaVersion(Guid QuoteID)
        {
            lock (m_oLockObject)
            {
                // There are three outcomes: the stored RowVersion when present, the zero value
                // when the row exists but RowVersion is NULL, or the missing-quote rule below.
                QuoteRowSchemaVersions Version = default(QuoteRowSchemaVersions);
                using (SqlConnection oConn = new SqlConnection())
                {
                    oConn.ConnectionString = sDataBaseLocation;
                    oConn.Open();
                    using (SqlCommand oCmd = new SqlCommand("Select Quotes.RowVersion from Quotes where quotes.quoteid = @QuoteID", oConn))
                    {
                        // The parameter is typed explicitly as UniqueIdentifier rather than
                        // inferred.
                        SqlParameter oPrm = new SqlParameter("@QuoteID", SqlDbType.UniqueIdentifier);
                        oPrm.Value = QuoteID;
                        oCmd.Parameters.Add(oPrm);
                        oCmd.CommandType = CommandType.Text;
                        oCmd.CommandTimeout = CommandTimeOut;
                        using (SqlDataReader dataRead = oCmd.ExecuteReader())
                        {
                            // A row that exists with a NULL RowVersion keeps the zero value. The
                            // missing-quote rule below does not apply to it.
                            if ((dataRead.Read() == true))
                            {
                                if (!dataRead.IsDBNull(0))
                                {
                                    Version = (QuoteRowSchemaVersions)dataRead.GetInt32(0);
                                }
                            }
                            else
                            {
                                // Only a missing quote reaches here. The result is 1 when no app
                                // config is set or SwitchToLatestDBSchemaVersion is on; otherwise
                                // it stays at the zero value.
                                if (m_oAppConfig == null || (m_oAppConfig != null && m_oAppConfig.SwitchToLatestDBSchemaVersion))
                                {
                                    //If the quote doesn't exist, then retrieving the schema version should result in the newest version
                                    Version = (QuoteRowSchemaVersions)1;
                                }
                            }
                            dataRead.Close();
                            oConn.Close();
                        }
                    }
                }
                return Version;
            }
        }
        /// <summary>
        /// Gets the schema version of the quote given the quote number.
        /// </summary>
        /// <param name="QuoteNumber">The quote number of the quote to retrieve the quote schema version.</param>
        public override QuoteRowSchemaVersions GetQuoteSchemaVersion(string QuoteNumber)
        {
            // Two lookups run one after the other, each taking the lock separately. For an unknown
            // quote number, GetQuoteID returns Guid.Empty, no row matches, and the missing-quote
            // rule above decides the result.
            return GetQuoteSchemaVersion(GetQuoteID(QuoteNumber));
        }

        /// <summary>
        /// Gets the quote ID for the given line item master ID.
        /// </summary>
        /// <param name="LineItemMasterID">The ID of the line item to get the quote ID.</param>
        public Guid GetQuoteIDFromLineItemMaster(Guid LineItemMasterID)
        {
            // Takes the same lock as the other quote lookups before handing the work to the static
            // helper.
            lock (m_oLockObject)
            {
                using (SqlConnection oConn = GetSqlConnection())
                {
                    // The connection comes from GetSqlConnection and is disposed when the helper
                    // returns.
                    return RemoteDataAccessSQLStatic.GetQuoteIDFromLineItemMaster(oConn, CommandTimeOut, LineItemMasterID);
                }
            }
        }

        /// <summary>
        /// Gets the quote ID for the given line item.
        /// </summary>
        /// <param name="LineItemID">The ID of the line item to get the quote ID.</param>
        public override Guid GetQuoteID(Guid LineItemID)
        {
            lock (m_oLockObject)
            {
                // Guid.Empty is returned when the line item is unknown or its chain of joins is
                // broken.
                Guid QuoteID = Guid.Empty;
                using (SqlConnection oConn = new SqlConnection())
                {
                    // This lookup uses m_sFENMEROConnectionNoEnlist, not sDataBaseLocation like the
                    // neighbouring methods. Changing the string changes which connection settings
                    // the query runs under.
                    oConn.ConnectionString = m_sFENMEROConnectionNoEnlist;
                    oConn.Open();
                    // The line item leads to its line item master, which leads to the quote. TOP 1
                    // limits the result to one row.
                    using (SqlCommand oCmd = new SqlCommand("Select top 1 Quotes.QuoteID from Quotes inner join lineitemmaster on lineitemmaster.quoteid = quotes.quoteid inner join lineitems on lineitemmaster.lineitemmasterid = lineitems.lineitemmasterid where lineitems.lineitemid = @LineItemID", oConn))
                    {
                        SqlParameter oPrm = new SqlParameter("@LineItemID", SqlDbType.UniqueIdentifier);
                        oPrm.Value = LineItemID;
                        oCmd.Parameters.Add(oPrm);
                        oCmd.CommandType = CommandType.Text;
                        oCmd.CommandTimeout = CommandTimeOut;
                        using (SqlDataReader dataRead = oCmd.ExecuteReader())
                        {
                            // Only the first column of the first row is read. An empty result
                            // leaves Guid.Empty.
                            if ((dataRead.Read()))
                            {
                                QuoteID = dataRead.GetGuid(0);
                            }
                            dataRead.Close();
                            oConn.Close();
                        }
                    }
                }
                return QuoteID;
            }
        }

        /// <summary>
        /// Gets the quote ID for the given quote number.
        /// </summary>
        /// <param name="QuoteNumber">The quote number of the quote to get the quote ID.</param>
        public override Guid GetQuoteID(string QuoteNumber)
        {
            lock (m_oLockObject)
            {
                // Guid.Empty signals that no quote has this number.
                Guid QuoteID = Guid.Empty;
                using (SqlConnection oConn = new SqlConnection())
                {
                    oConn.ConnectionString = sDataBaseLocation;
                    oConn.Open();
                    // The query has no ORDER BY. If several quotes shared a number, whichever row
                    // the server returned first would be used.
                    using (SqlCommand oCmd = new SqlCommand("Select QuoteID from Quotes where QuoteNumber = @QuoteNumber", oConn))
                    {
                        // Bound as VarChar of size 50.
                        SqlParameter oPrm = new SqlParameter("@QuoteNumber", SqlDbType.VarChar, 50);
                        oPrm.Value = QuoteNumber;
                        oCmd.Parameters.Add(oPrm);
                        oCmd.CommandType = CommandType.Text;
                        oCmd.CommandTimeout = CommandTimeOut;
                        using (SqlDataReader dataRead = oCmd.ExecuteReader())
                        {
                            if ((dataRead.Read()))
                            {
                                QuoteID = dataRead.GetGuid(0);
                            }
                            dataRead.Close();
                            oConn.Close();
                        }
                    }
                }
                return QuoteID;
            }
        }

        /// <summary>
        /// Get the QuoteID for the given IntegrationID
        /// </summary>
        public override Guid GetQuoteIDByIntegrationID(string IntegrationID)
        {
            lock (m_oLockObject)
            {
                // Guid.Empty signals that no quote carries this IntegrationID.
                Guid QuoteID = Guid.Empty;
                using (SqlConnection oConn = new SqlConnection())
                {
                    oConn.ConnectionString = sDataBaseLocation;
                    oConn.Open();
                    using (SqlCommand oCmd = new SqlCommand("Select QuoteID from Quotes where IntegrationID = @IntegrationID", oConn))
                    {
                        // The parameter's SQL type comes from DetermineI18NStatus.GetVarCharType
                        // for this connection string, with size 50.
                        SqlParameter oPrm = new SqlParameter("@IntegrationID", DetermineI18NStatus.GetVarCharType(sDataBaseLocation), 50);
                        oPrm.Value = IntegrationID;
                        oCmd.Parameters.Add(oPrm);
                        oCmd.CommandTimeout = CommandTimeOut;
                        oCmd.CommandType = CommandType.Text;
                        using (SqlDataReader dataRead = oCmd.ExecuteReader())
                        {
                            // Only the first matching row is used.
                            if ((dataRead.Read()))
                            {
                                QuoteID = dataRead.GetGuid(0);
                            }
                            dataRead.Close();
                            oConn.Close();
                        }
                    }
                }
                return QuoteID;
            }
        }
        /// <summary>
        /// Checks if the quote integration ID exists in the database
        /// </summary>
        public override bool QuoteIntegrationIDExists(string IntegrationID)
        {
            lock (m_oLockObject)
            {
                // False unless the query returns at least one row.
                bool bFound = false;
                using (SqlConnection oConn = new SqlConnection())
                {
                    oConn.ConnectionString = sDataBaseLocation;
                    oConn.Open();
                    // Same query and parameter binding as GetQuoteIDByIntegrationID; here only the
                    // presence of a row is used.
                    using (SqlCommand oCmd = new SqlCommand("Select QuoteID from Quotes where IntegrationID = @IntegrationID", oConn))
                    {
                        SqlParameter oPrm = new SqlParameter("@IntegrationID", DetermineI18NStatus.GetVarCharType(sDataBaseLocation), 50);
                        oPrm.Value = IntegrationID;
                        oCmd.Parameters.Add(oPrm);
                        oCmd.CommandTimeout = CommandTimeOut;
                        oCmd.CommandType = CommandType.Text;
                        using (SqlDataReader dataRead = oCmd.ExecuteReader())
                        {
                            if (dataRead.Read())
                            {
                                bFound = true;
                            }
                            dataRead.Close();
                            oConn.Close();
                        }
                    }
                }
                return bFound;
            }
        }

        /// <summary>
        /// Checks if the quote exists in the database
        /// </summary>
        public override bool QuoteExists(Guid quoteID)
        {
            // This overload runs without taking m_oLockObject, unlike the string overload below.
            bool isFound = false;
            using (SqlConnection conn = new SqlConnection())
            {
                conn.ConnectionString = sDataBaseLocation;
                conn.Open();
                // Selects a constant, because only the presence of a row matters.
                using (var cmd = new SqlCommand("Select 1 from Quotes where QuoteID = @QuoteID", conn))
                {
                    // AddWithValue infers UniqueIdentifier from the Guid argument.
                    cmd.Parameters.AddWithValue("@QuoteID", quoteID);
                    cmd.CommandTimeout = CommandTimeOut;
                    cmd.CommandType = CommandType.Text;
                    using (var dataRead = cmd.ExecuteReader())
                    {
                        if (dataRead.Read())
                        {
                            isFound = true;
                        }
                    }
                }
            }
            return isFound;
        }



        /// <summary>
        /// Checks if the quote exists in the database
        /// </summary>
        public override bool QuoteExists(string QuoteNumber)
        {
            lock (m_oLockObject)
            {
                // False unless a quote with this exact number is found.
                bool bFound = false;
                using (SqlConnection oConn = new SqlConnection())
                {
                    oConn.ConnectionString = sDataBaseLocation;
                    oConn.Open();
                    using (SqlCommand oCmd = new SqlCommand("Select QuoteID from Quotes where QuoteNumber = @QuoteNumber", oConn))
                    {
                        // Bound as VarChar of size 50, the same as in GetQuoteID(string).
                        SqlParameter oPrm = new SqlParameter("@QuoteNumber", SqlDbType.VarChar, 50);
                        oPrm.Value = QuoteNumber;
                        oCmd.Parameters.Add(oPrm);
                        oCmd.CommandTimeout = CommandTimeOut;
                        oCmd.CommandType = CommandType.Text;
                        using (SqlDataReader dataRead = oCmd.ExecuteReader())
                        {
                            if (dataRead.Read())
                            {
                                bFound = true;
                            }
                            dataRead.Close();
                            oConn.Close();
                        }
                    }
                }
                return bFound;
            }
        }

        /// <summary>
        /// Checks if the quote's line number exists.
        /// </summary>
        public override bool QuoteLineNumberExists(Guid quoteID, int lineNumber)
        {
            lock (m_oLockObject)
            {
                // True only when both the quote ID and the line number match the same
                // LineItemMaster row.
                bool bFound = false;
                // The connection string is passed to the constructor here instead of being
                // assigned after construction.
                using (SqlConnection oConn = new SqlConnection(sDataBaseLocation))
                {
                    oConn.Open();
                    // Both conditions must hold on one row. The same line number on a different
                    // quote does not count.
                    using (SqlCommand oCmd = new SqlCommand("SELECT 1 FROM LineItemMaster LIM WHERE LIM.QuoteID = @QuoteID AND LIM.LineNumber = @LineNumber", oConn))
                    {
                        SqlParameter oPrm = new SqlParameter("@QuoteID", SqlDbType.UniqueIdentifier);
                        oPrm.Value = quoteID;
                        oCmd.Parameters.Add(oPrm);
                        SqlParameter oPrm1 = new SqlParameter("@LineNumber", SqlDbType.Int);
                        oPrm1.Value = lineNumber;
                        oCmd.Parameters.Add(oPrm1);
                        oCmd.CommandTimeout = CommandTimeOut;
                        oCmd.CommandType = CommandType.Text;
                        using (SqlDataReader dataRead = oCmd.ExecuteReader())
                        {
                            if ((dataRead.Read()))
                            {
                                bFound = true;
                            }
                        }
                    }
                }
                return bFound;
            }
        }

        /// <summary>
        /// Gets all configurator information from the database.
        /// </summary>
        public override ConfiguratorStructList GetAllConfigurators()
        {
            // The overloads chain down to the two-argument form. This one runs
            // GetAllConfigurators(false, null).
            return GetAllConfigurators(null);
        }

        /// <summary>
        /// Gets all configurator information from the database with the given LCID.
        /// </summary>
        public override ConfiguratorStructList GetAllConfigurators(int? LCID)
        {
            // Test PK versions are excluded; the LCID is passed through unchanged.
            return GetAllConfigurators(false, LCID);
        }

        /// <summary>
        /// Gets all configurator information from the database.
        /// </summary>
        public override ConfiguratorStructList GetAllConfigurators(bool IncludeTestPK)
        {
            // No LCID is given, so the two-argument form resolves it from the app config or the
            // current culture.
            return GetAllConfigurators(IncludeTestPK, null);
        }

        /// <summary>
        /// Gets all configurator information from the database.
        /// </summary>
        public override ConfiguratorStructList GetAllConfigurators(bool IncludeTestPK, int? LCID)
        {
            // The LCID rule is the same as in GetNewestVersion: a config that disables translation
            // forces -1, and otherwise a null LCID becomes the current culture's LCID.
            if (m_oAppConfig != null && m_oAppConfig.CheckForTranslatedPrefsGlobalChanges == false)
            {
                //Not supporting translated prefs or globalchanges (or no cat1) pass -1 so it returns the untranslated data
                LCID = -1;
            }
            else if (LCID == null)
            {
                LCID = System.Globalization.CultureInfo.CurrentCulture.LCID;
            }
            string sSQLString;
            // Rows are added in the query's fldOrder order. The list is returned empty, not null,
            // when no rows come back.
            ConfiguratorStructList oReturnData = new ConfiguratorStructList();
            ConfiguratorStruct oTempStruct;
            using (SqlConnection oConn = new SqlConnection())
            {
                oConn.ConnectionString = sDataBaseLocation;
                oConn.Open();
                // The marker file's existence is checked on each call. The path is the file name
                // combined with the current directory.
                bool UsePKBackup = System.IO.File.Exists(System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), "UsePkBackup.dat"));
                // The test PK query is used only when the caller asks for it and the user's
                // security grants InternalTestPK. Otherwise the standard query runs.
                if (IncludeTestPK && UserSecurityParser.ValidateSecurity(GetUserSecurity(), "InternalTestPK"))
                {
                    sSQLString = "SELECT     Configurators.ConfiguratorID, Configurators.ConfiguratorName, Configurators.ConfiguratorType, Configurators.AssemblyName, ";
                    sSQLString += " Configurators.ClassName, Configurators.LastUpdateCheck, Configurators.TTL, Versions.Version, Versions.VersionID, ";
                    // When the marker file is present, the reported PKVersion for one configurator
                    // is lowered by one.
                    if (UsePKBackup)
                    {
                        // Only the row whose configuratorid equals @ConfigID is changed. For
                        // example, a stored PKVersion of 12 is reported as 11, and every other
                        // configurator keeps its own value.
                        sSQLString += "case versions.configuratorid when @ConfigID then (Versions.PKVersion - 1) else (Versions.PKVersion)  end as PKVersion, ";
                    }
                    else
                    {
                        sSQLString += "Versions.PKVersion, ";
                    }
                    // As in GetNewestVersion, -1 selects the query without the translation join
                    // and without the translated columns.
                    if (LCID == -1)
                    {
                        sSQLString += " Versions.WorkingPath, Configurators.GlobalChanges, Configurators.Preferences, Configurators.GlobalChangesSeries, ";
                        sSQLString += " Versions.LocalDataAccessType, versions.IncrementalPKType, versions.CompiledPKDLLType";
                        sSQLString += " FROM         Configurators INNER JOIN";
                        sSQLString += " Versions ON Configurators.ConfiguratorID = Versions.ConfiguratorID";
                        // In the test PK query, the version kept is the one whose PKVersion equals
                        // the highest PKVersion among all that configurator's versions, with no
                        // pktype filter.
                        sSQLString += " WHERE     (Versions.PKVersion =";
                        sSQLString += " (SELECT     MAX(pkversion)";
                        sSQLString += " FROM          versions";
                        sSQLString += " WHERE      versions.configuratorid = configurators.ConfiguratorID))";
                        sSQLString += " ORDER BY Configurators.fldOrder";
                    }
                    else
                    {
                        // The LEFT JOIN on TranslatedPrefsAndGCs keeps configurators that have no
                        // translation; their translated columns come back as NULL.
                        sSQLString += " Versions.WorkingPath, Configurators.GlobalChanges, TranslatedPrefsAndGCs.GlobalChanges AS TranslatedGlobalChanges, Configurators.Preferences, TranslatedPrefsAndGCs.Preferences AS TranslatedPreferences, Configurators.GlobalChangesSeries, ";
                        sSQLString += " Versions.LocalDataAccessType, versions.IncrementalPKType, versions.CompiledPKDLLType";
                        sSQLString += " FROM         Configurators INNER JOIN";
                        sSQLString += " Versions ON Configurators.ConfiguratorID = Versions.ConfiguratorID";
                        sSQLString += " LEFT JOIN TranslatedPrefsAndGCs";
                        sSQLString += " ON TranslatedPrefsAndGCs.ConfiguratorID = Configurators.ConfiguratorID AND TranslatedPrefsAndGCs.LCID = @LCID";
                        sSQLString += " WHERE     (Versions.PKVersion =";
                        sSQLString += " (SELECT     MAX(pkversion)";
                        sSQLString += " FROM          versions";
                        sSQLString += " WHERE      versions.configuratorid = configurators.ConfiguratorID))";
                        sSQLString += " ORDER BY Configurators.fldOrder";
                    }
                }
                else
                {
                    // The standard query has the same shape as the test PK query. The difference
                    // is in the subquery's pktype filter.
                    sSQLString = "SELECT     Configurators.ConfiguratorID, Configurators.ConfiguratorName, Configurators.ConfiguratorType, Configurators.AssemblyName, ";
                    sSQLString += "   Configurators.ClassName, Configurators.LastUpdateCheck, Configurators.TTL, Versions.Version, Versions.VersionID, ";
                    if (UsePKBackup)
                    {
                        // Same backup adjustment as in the test PK branch, keyed on @ConfigID.
                        sSQLString += "case versions.configuratorid when @ConfigID then (Versions.PKVersion - 1) else (Versions.PKVersion)  end as PKVersion, ";
                    }
                    else
                    {
                        sSQLString += "Versions.PKVersion, ";
                    }
                    if (LCID == -1)
                    {
                        sSQLString += "   Versions.WorkingPath, Configurators.GlobalChanges, Configurators.Preferences, Configurators.GlobalChangesSeries, ";
                        sSQLString += "   Versions.LocalDataAccessType, versions.IncrementalPKType, versions.CompiledPKDLLType ";
                        sSQLString += " FROM         Configurators INNER JOIN ";
                        sSQLString += "   Versions ON Configurators.ConfiguratorID = Versions.ConfiguratorID ";
                        sSQLString += " WHERE     (Versions.PKVersion = ";
                        sSQLString += "      (SELECT     MAX(pkversion) ";
                        sSQLString += "        FROM          versions ";
                        // The standard query only considers versions whose pktype is 0, 3 or NULL
                        // when picking the highest PKVersion.
                        sSQLString += " WHERE      versions.configuratorid = configurators.ConfiguratorID AND (versions.pktype = 0 OR ";
                        sSQLString += " versions.pktype IS NULL or versions.pktype = 3))) ";
                        sSQLString += " ORDER BY Configurators.fldOrder ";
                    }
                    else
                    {
                        sSQLString += "   Versions.WorkingPath, Configurators.GlobalChanges, TranslatedPrefsAndGCs.GlobalChanges AS TranslatedGlobalChanges, Configurators.Preferences, TranslatedPrefsAndGCs.Preferences AS TranslatedPreferences, Configurators.GlobalChangesSeries, ";
                        sSQLString += "   Versions.LocalDataAccessType, versions.IncrementalPKType, versions.CompiledPKDLLType ";
                        sSQLString += " FROM         Configurators INNER JOIN ";
                        sSQLString += "   Versions ON Configurators.ConfiguratorID = Versions.ConfiguratorID ";
                        sSQLString += " LEFT JOIN TranslatedPrefsAndGCs";
                        // The translation row is chosen by both the configurator ID and the
                        // resolved LCID.
                        sSQLString += " ON TranslatedPrefsAndGCs.ConfiguratorID = Configurators.ConfiguratorID AND TranslatedPrefsAndGCs.LCID = @LCID ";
                        sSQLString += " WHERE     (Versions.PKVersion = ";
                        sSQLString += "      (SELECT     MAX(pkversion) ";
                        sSQLString += "        FROM          versions ";
                        // Same pktype filter as the untranslated standard query, so both LCID
                        // paths select the same version rows.
                        sSQLString += " WHERE      versions.configuratorid = configurators.ConfiguratorID AND (versions.pktype = 0 OR ";
                        sSQLString += " versions.pktype IS NULL or versions.pktype = 3))) ";
                        sSQLString += " ORDER BY Configurators.fldOrder ";
                    }
                }

                using (SqlCommand oCmd = new SqlCommand(sSQLString, oConn))
                {
                    oCmd.CommandTimeout = CommandTimeOut;
                    oCmd.CommandType = CommandType.Text;
                    // @ConfigID is bound on every call, even when UsePKBackup is false and no
                    // query references it. Its value is the TraditionalPK configurator's ID as a
                    // string.
                    oCmd.Parameters.AddWithValue("@ConfigID", this.GetConfiguratorID(ConfiguratorTypes.TraditionalPK).ToString());
                    // @LCID is also bound for the -1 queries, which do not use it.
                    oCmd.Parameters.AddWithValue("@LCID", LCID);
                    using (SqlDataReader oDataRead = oCmd.ExecuteReader())
                    {
                        // Every row becomes one entry. A configurator with several versions
                        // sharing the highest PKVersion would therefore appear more than once.
                        while ((oDataRead.Read()))
                        {
                            oTempStruct = new ConfiguratorStruct();
                            // As in GetNewestVersion, these required columns are cast directly,
                            // and a NULL would throw InvalidCastException.
                            oTempStruct.AssemblyName = (string)oDataRead["AssemblyName"];
                            oTempStruct.ClassName = (string)oDataRead["ClassName"];
                            oTempStruct.ConfiguratorID = (Guid)oDataRead["ConfiguratorID"];
                            oTempStruct.ConfiguratorName = (string)oDataRead["ConfiguratorName"];
                            oTempStruct.LastUpdateCheck = (DateTime)oDataRead["LastUpdateCheck"];
                            oTempStruct.TTL = (int)oDataRead["TTL"];
                            oTempStruct.VersionNumber = (int)oDataRead["Version"];
                            oTempStruct.Version = (Guid)oDataRead["VersionID"];
                            oTempStruct.WorkingPath = (string)oDataRead["WorkingPath"];
                            oTempStruct.PKVersion = (int)oDataRead["PkVersion"];
                            oTempStruct.ConfiguratorType = (int)oDataRead["ConfiguratorType"];
                            // The three optional integer columns are only assigned when non-null.
                            if (oDataRead["IncrementalPKType"] != DBNull.Value)
                            {
                                oTempStruct.IncrementalPKType = (int)oDataRead["IncrementalPKType"];
                            }
                            if (oDataRead["CompiledPKDLLType"] != DBNull.Value)
                            {
                                oTempStruct.CompiledPKDLLType = (int)oDataRead["CompiledPKDLLType"];
                            }
                            if (oDataRead["LocalDataAccessType"] != DBNull.Value)
                            {
                                oTempStruct.LocalDataAccessType = (int)oDataRead["LocalDataAccessType"];
                            }
                            // These two lookups depend on ConfiguratorType and PKVersion. The
                            // PKVersion may already have been lowered by the backup adjustment.
                            oTempStruct.PKVersionXML = GetPKVersionXML(oTempStruct.ConfiguratorType, oTempStruct.PKVersion);
                            oTempStruct.BrandPKVersionInformation = GetBrandPKVersions(oTempStruct.ConfiguratorType, oTempStruct.PKVersion);
                            // BrandIDs is a new list copied from the brand map's keys.
                            oTempStruct.BrandIDs = new List<int>(oTempStruct.BrandPKVersionInformation.Keys);
                            // The LCID test must come first, because the -1 queries have no
                            // TranslatedGlobalChanges column. An empty translated string falls
                            // back to the base column.
                            if (LCID != -1 && oDataRead["TranslatedGlobalChanges"] != DBNull.Value && oDataRead["TranslatedGlobalChanges"].ToString() != "")
                            {
                                oTempStruct.GlobalChanges = (string)oDataRead["TranslatedGlobalChanges"];
                            }
                            else if (oDataRead["GlobalChanges"] != DBNull.Value)
                            {
                                oTempStruct.GlobalChanges = (string)oDataRead["GlobalChanges"];
                            }
                            else
                            {
                                oTempStruct.GlobalChanges = "";
                            }
                            // Same fallback order for Preferences: non-empty translated text, then
                            // the base column, then an empty string.
                            if (LCID != -1 && oDataRead["TranslatedPreferences"] != DBNull.Value && oDataRead["TranslatedPreferences"].ToString() != "")
                            {
                                oTempStruct.Preferences = (string)oDataRead["TranslatedPreferences"];
                            }
                            else if (oDataRead["Preferences"] != DBNull.Value)
                            {
                                oTempStruct.Preferences = (string)oDataRead["Preferences"];
                            }
                            else
                            {
                                oTempStruct.Preferences = "";
                            }
                            // A NULL GlobalChangesSeries becomes an empty string.
                            if (oDataRead["GlobalChangesSeries"] != DBNull.Value)
                            {
                                oTempStruct.GlobalChangesSeries = (string)oDataRead["GlobalChangesSeries"];
                            }
                            else
                            {
                                oTempStruct.GlobalChangesSeries = "";
                            }
                            // Added after all fields are set, so each list entry is complete.
                            oReturnData.Add(oTempStruct);
                        }
                        oDataRead.Close();
                        oConn.Close();
                    }
                }
            }
            // May be empty, but is never null.
            return oReturnData;
        }

        /// <summary>
        /// Adds a smart quote to the database
        /// </summary>
        /// <param name="quote">The smart quote to add</param>
        /// <param name="overrideHistoryAction">If specified, the history action going in the history table
        /// will be specified explicitly by this parameter rather than basing it on whether the quote was archived.
        /// If you pass a custom value for this parameter, you are resposible for calling SaveWhatifData to save
        /// the what if versions of the quote after calling this method.</param>
        public override void AddSmartQuote(clsQuotation quote, HistoryAction? overrideHistoryAction, out Guid quoteHistoryID, out bool wasLikelyFirstSave,  out DateTime quoteLastModified)
        {
            // The out values are given defaults first. A caller that catches the thrown exception
            // still finds them set.
            wasLikelyFirstSave = false;
            quoteHistoryID = Guid.Empty;
            quoteLastModified = DateTime.MinValue;
            // Holds the archived-quote error so it can be thrown after the connection is disposed.
            Exception archiveException = null;
            try
            {
                using (var connection = GetSqlConnection())
                {
                    // An archived quote is never saved. GetQuoteArchiveDate is called here to put
                    // the archive date, formatted as a short date, into the message.
                    if (QuoteExistsInArchive(quote.QuotationID, connection))
                    {
                        //defer the exception until after we close the SQL connection                   
                        archiveException = new Exception(string.Format(RemoteDataAccessSQLResources.Strings.QuoteArchivedExceptionMessage, GetQuoteArchiveDate(quote.QuotationID).ToShortDateString()));
                    }
                    else
                    {
                        // CreateTransactionScopeForSaveQuote sets this flag when it has changed
                        // the connection's isolation level and the level must be restored
                        // afterwards.
                        var resetIsolationLevel = false;
                        try
                        {
                            // The scope may be null. In that case SaveQuote runs without an
                            // ambient transaction scope.
                            using (var scope = CreateTransactionScopeForSaveQuote(connection, out resetIsolationLevel))
                            {
                                // Runs on the same connection as the archive check and fills the
                                // three out values. overrideHistoryAction is passed through
                                // unchanged.
                                SaveQuote(quote, overrideHistoryAction, out quoteHistoryID, out wasLikelyFirstSave, out quoteLastModified, connection);
                                // Complete is reached only if SaveQuote returns normally.
                                // Disposing a scope that was not completed rolls the transaction
                                // back.
                                if (scope != null)
                                    scope.Complete();
                            }
                        }
                        finally
                        {
                            // The finally block restores the isolation level after the scope is
                            // disposed and before the connection is disposed, whether or not the
                            // save threw.
                            if (resetIsolationLevel)
                                ResetIsolationLevel(connection);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure inside the try, including one from GetQuoteArchiveDate, is
                // rethrown as a new Exception with the save message, and the original becomes its
                // inner exception.
                throw new Exception(RemoteDataAccessSQLResources.Strings.QuoteSaveExceptionMessage, ex);
            }
            // The archive error is thrown here, outside the try, so it reaches the caller with its
            // own message and is not wrapped in the save message.
            if (archiveException != null)
                throw archiveException;
        }
        #endregion
        #endregion
    }
}
