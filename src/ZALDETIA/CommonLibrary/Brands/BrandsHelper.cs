/*
 * Loads brand lists and derives hotfix brands. Brands come either from a SQL Server brands table
 * or from a local Access or SQLite file, and when only a client folder is given the newest local
 * PK folder is picked first. The folder and file overloads all lead to one dispatcher, which opens
 * a connection chosen by the remote flag or the file extension and hands it to a SqlConnection or
 * IDbConnection reader; those readers map rows to Brand objects and skip optional columns that
 * older schemas lack. A second group reads, chooses and writes back preferred base addresses for
 * the Common, Library and PKLibrary compile outputs, each first finding the brand's previous PK
 * database through the GetPKDependenciesByBrand procedure. The connection-level brand, version and
 * hotfix readers catch failures and return an empty, partial or -1 result, while the base-address
 * reader and the user-brand lookup let exceptions reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Data;
using System.Data.Common;
using System.Data.SqlTypes;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data.SQLite;
using System.Xml.Serialization;
using System.Windows.Forms;

using ZALDETIA.CommonLibrary.TerminalServer;
using ZALDETIA.LocalDataAccess;
using ZALDETIA.ParadigmPlus;

namespace ZALDETIA.CommonLibrary.Brands
{
    /// <summary>
    /// Every member is static, and the only shared state is the three column-ordinal constants, so
    /// the methods can be called in any order; the base-address methods need a brand whose BrandID
    /// and DatabaseName match what GetPKDependenciesByBrand and the PK database server know.
    /// </summary>
    public static class BrandsHelper
    {
        /// <summary>
        /// Tells the base-address methods which compiled output they are dealing with;
        /// GetBaseAddressForCompile and UpdatePreferredBaseAddresses switch on it to pick the table
        /// and the expected shape of the preferred-address argument.
        /// </summary>
        public enum BaseAddressedFiles
        {
            Common,
            Library,
            PKLibrary
        }

        /// <summary>
        /// Zero-based ordinals of the PreferredBaseAddress column in SELECT * results from Common,
        /// Library and PKLibrary, so they depend on each table's column order; every read first
        /// checks that FieldCount is larger than the ordinal, so a table with fewer columns yields
        /// no value instead of an exception.
        /// </summary>
        private const int COMMON_BASE_ADDRESS_PREFERRED_COL_INDEX = 15;
        private const int LIBRARY_BASE_ADDRESS_PREFERRED_COL_INDEX = 14;
        private const int PKLIBRARY_BASE_ADDRESS_PREFERRED_COL_INDEX = 15;

        /// <summary>
        /// Dispatcher behind the other GetBrands overloads: in remote mode the string is a SQL
        /// Server connection string, in local mode it is a database file path. This method owns the
        /// connection it opens and always closes and disposes it before returning.
        /// </summary>
        public static BrandList GetBrands(string sBrandsConnectionString, bool bRemote, BrandStatus eBrandStatus, DBSchemaVersions? SchemaVersion,
            bool TopLevelOnly, string dbPassword)
        {
            // Starts empty, so a missing file, an unknown extension or any exception still returns
            // an empty list rather than null.
            BrandList oBrands = new BrandList();
            SqlConnection oSqlConn = null;
            IDbConnection oLocalConn = null;
            try
            {
                if (bRemote)
                {
                    oSqlConn = new SqlConnection(sBrandsConnectionString);
                    oSqlConn.Open();
                    // The static type SqlConnection binds this call to the overload that can use
                    // the GetBrands stored procedure.
                    oBrands = GetBrands(oSqlConn, eBrandStatus, SchemaVersion, TopLevelOnly);
                }
                else
                {
                    // A path that does not exist skips all work and returns the empty list.
                    if (File.Exists(sBrandsConnectionString))
                    {
                        FileInfo oBrandsDBFile = new FileInfo(sBrandsConnectionString);
                        // The extension is compared upper-cased, so .db3 and .DB3 both select
                        // SQLite.
                        string sBrandsDBExt = oBrandsDBFile.Extension.ToUpper();
                        if (sBrandsDBExt == ".MDB")
                        {
                            oLocalConn = new OleDbConnection(GetOledbConnectionFromDatabaseLocation(sBrandsConnectionString));
                        }
                        else if (sBrandsDBExt == ".DB3")
                        {
                            oLocalConn = new SQLiteConnection( GetSQLiteConnectionFromDatabaseLocation(sBrandsConnectionString, dbPassword), true);
                        }
                        else
                        {
                            // This throw lands in the empty catch below, so callers see an
                            // unrecognized file type only as an empty list.
                            throw new Exception("Unable to determine local database type for " + sBrandsConnectionString);
                        }
                        
                        oLocalConn.Open();
                        // oLocalConn is typed IDbConnection, so this binds to the provider-neutral
                        // overload, which always sends a plain SELECT whatever the schema version.
                        oBrands = GetBrands(oLocalConn, eBrandStatus, SchemaVersion, TopLevelOnly);
                    }
                }
            }
            catch {}
            finally
            {
                // Closing and disposing sit in finally so the connection is released whether the
                // read succeeded, failed or never ran; the null checks cover the branch that
                // created no connection.
                if (oSqlConn != null && oSqlConn.State == ConnectionState.Open)
                {
                    oSqlConn.Close();
                }
                if (oLocalConn != null && oLocalConn.State == ConnectionState.Open)
                {
                    oLocalConn.Close();
                }

                if (oSqlConn != null)
                {
                    oSqlConn.Dispose();
                }
                if (oLocalConn != null)
                {
                    oLocalConn.Dispose();
                }
            }

            return oBrands;
        }

        /// <summary>
        /// Reads brands through an open SQL Server connection that stays owned and open for the
        /// caller; only the command and reader are disposed here. A null SchemaVersion means the
        /// version is unknown, and every version-gated column is then attempted.
        /// </summary>
        public static BrandList GetBrands(SqlConnection oBrandsConn, BrandStatus eBrandStatus, DBSchemaVersions? SchemaVersion, bool TopLevelOnly)
        {
            BrandList oBrands = new BrandList();

            try
            {
                using (SqlCommand oCommand = oBrandsConn.CreateCommand())
                {
                    // The stored proc is only used from the WrapperPKFramework schema version on
                    if (SchemaVersion == null || SchemaVersion >= DBSchemaVersions.WrapperPKFramework)
                    {
                        // Newer schemas call the GetBrands procedure with the status as an int, so
                        // filtering and ordering are then up to the procedure.
                        oCommand.CommandText = "GetBrands";
                        oCommand.CommandType = CommandType.StoredProcedure;

                        oCommand.Parameters.AddWithValue("@BrandStatus", Convert.ToInt32( eBrandStatus));
                    }
                    else
                    {
                        string sCommandText = "SELECT * FROM BRANDS";
                        // BothActiveAndInactive omits the WHERE clause; any other status filters
                        // on its integer value, e.g. a status whose value is 1 gives "SELECT *
                        // FROM BRANDS WHERE BrandStatus = 1 ORDER BY DisplayName".
                        if (eBrandStatus != BrandStatus.BothActiveAndInactive)
                        {
                            sCommandText += " WHERE BrandStatus = " + Convert.ToInt32(eBrandStatus);
                        }
                        
                        sCommandText += " ORDER BY DisplayName";
                        oCommand.CommandText = sCommandText;
                        oCommand.CommandType = CommandType.Text;
                    }

                    using (SqlDataReader oReader = oCommand.ExecuteReader())
                    {
                        // DefinesNomenclature is looked up by name once, before any row is read,
                        // so later rows can test it by ordinal; -1 marks the column as absent, and
                        // if several columns share the name the last one wins.
                        int iDefinesNomenclatureOrdinal = -1;
                        for (int icounter = 0; icounter < oReader.FieldCount; icounter++)
                        {
                            string sFieldName = oReader.GetName(icounter);
                            if (sFieldName == "DefinesNomenclature")
                            {
                                iDefinesNomenclatureOrdinal = icounter;
                            }
                        }

                        while (oReader.Read())
                        {
                            Brand oBrand = new Brand();
                            // These six columns are required: if one is missing or cannot be
                            // converted, the exception leaves the loop and the outer catch returns
                            // the brands already added.
                            oBrand.BrandID = Convert.ToInt32(oReader["BrandID"]);
                            // The stored integer is cast straight to the enum, so a number with no
                            // named member still becomes that raw enum value.
                            oBrand.Status = (BrandStatus)Convert.ToInt32(oReader["BrandStatus"]);
                            oBrand.BackendName = oReader["BackendName"].ToString();
                            oBrand.DisplayName = oReader["DisplayName"].ToString();
                            oBrand.DatabaseName = oReader["DatabaseName"].ToString();
                            if (oReader["BrandDescription"] != DBNull.Value)
                            {
                                oBrand.Description = oReader["BrandDescription"].ToString();
                            }

                            // Each version-gated block has its own try, so a missing column skips
                            // only the rest of that block; a missing first column also skips the
                            // columns after it in the same block.
                            if (SchemaVersion == null || SchemaVersion >= DBSchemaVersions.ProductSelectionQuickCodesAndImages)
                            {
                                try
                                {
                                    if (oReader["ProductTreeImageLocation"] != DBNull.Value)
                                    {
                                        oBrand.ProductTreeImageLocation = oReader["ProductTreeImageLocation"].ToString();
                                    }

                                    if (oReader["PKVendorBackendName"] != DBNull.Value)
                                    {
                                        oBrand.PKVendorBackendName = oReader["PKVendorBackendName"].ToString();
                                    }
                                }
                                catch { } // These columns do not exist in PK schema versions before r506
                            }

                            // PublishBrandID and IsTopLevel were new database table columns introduced in DB schema version r596.
                            if ( SchemaVersion == null || SchemaVersion >= DBSchemaVersions.WrapperPKFramework)
                            {
                                try
                                {
                                    if (oReader["PublishBrandID"] != DBNull.Value)
                                    {
                                        // Direct casts need the values to arrive as int and bool;
                                        // any other type throws and is swallowed like a missing
                                        // column, which also leaves IsTopLevel unread.
                                        oBrand.PublishBrandID = (int)oReader["PublishBrandID"];
                                    }
                                    if (oReader["IsTopLevel"] != DBNull.Value)
                                    {
                                        oBrand.IsTopLevel = (bool)oReader["IsTopLevel"];
                                    }
                                }
                                catch { } // These columns do not exist in PK schema versions r595 and before
                            }

                            // Wrapper - InfoLink - ICS
                            // InfoLinkURL, InfoLinkIconURL, and InfoLinkToolTipMessage were new database table columns introduced in DB schema version r643.
                            if (SchemaVersion == null || SchemaVersion >= DBSchemaVersions.ShortSideAndRadiusDimensionFiltering)
                            {
                                try
                                {
                                    if (oReader["InfoLinkURL"] != DBNull.Value)
                                    {
                                        oBrand.InfoLinkURL = (string)oReader["InfoLinkURL"];
                                    }

                                    if (oReader["InfoLinkIconURL"] != DBNull.Value)
                                    {
                                        oBrand.InfoLinkIconURL = (string)oReader["InfoLinkIconURL"];
                                    }

                                    if (oReader["InfoLinkToolTipMessage"] != DBNull.Value)
                                    {
                                        oBrand.InfoLinkToolTipMessage = (string)oReader["InfoLinkToolTipMessage"];
                                    }
                                }
                                catch { } // These columns do not exist in PK schema versions r642 and before
                            }

                            // These two columns are read whatever the schema version. Only a
                            // missing column, which the reader reports as
                            // IndexOutOfRangeException, is ignored; a conversion failure ends the
                            // whole read through the outer catch.
                            try
                            {
                                if (oReader["UseRandomBaseAddresses"] != DBNull.Value)
                                {
                                    oBrand.UseRandomBaseAddresses = Convert.ToBoolean(oReader["UseRandomBaseAddresses"]);
                                }
                                if (oReader["StartingBaseAddress"] != DBNull.Value)
                                {
                                    oBrand.StartingBaseAddress = Convert.ToInt32(oReader["StartingBaseAddress"]);
                                }
                            }
							catch ( IndexOutOfRangeException)
							{ // Ignore and allow the user to continue using the original properties
							}

                            // IsDBNull is called only after the column is known to exist, so a
                            // table without it leaves DefinesNomenclature at the Brand's own
                            // default.
                            if (iDefinesNomenclatureOrdinal >= 0 && !oReader.IsDBNull(iDefinesNomenclatureOrdinal))
                            {
                                oBrand.DefinesNomenclature = Convert.ToBoolean(oReader[iDefinesNomenclatureOrdinal]);
                            }

                            // With TopLevelOnly set, a brand is kept only if IsTopLevel holds
                            // true; where the column was not read, that is whatever value the
                            // Brand type starts with.
                            if (!TopLevelOnly || oBrand.IsTopLevel)
                            {
                                oBrands.Add(oBrand);
                            }
                        }
                    } // using (SqlDataReader oReader = oCommand.ExecuteReader())
                } // using (SqlCommand oCommand = oBrandsConn.CreateCommand())
            }
            catch {}

            return oBrands;
        }

        /// <summary>
        /// Provider-neutral reader used for local Access and SQLite files. It builds the same
        /// SELECT text as the older-schema SQL Server path and never calls a stored procedure, and
        /// unlike the SqlConnection overload it does not read UseRandomBaseAddresses or
        /// StartingBaseAddress.
        /// </summary>
        public static BrandList GetBrands(IDbConnection oBrandsConn, BrandStatus eBrandStatus, DBSchemaVersions? SchemaVersion, bool TopLevelOnly)
        {
            BrandList oBrands = new BrandList();

            try
            {
                string sCommandText = "SELECT * FROM BRANDS";
                if (eBrandStatus != BrandStatus.BothActiveAndInactive)
                {
                    sCommandText += " WHERE BrandStatus = " + Convert.ToInt32(eBrandStatus);
                }
                
                sCommandText += " ORDER BY DisplayName";

                using (IDbCommand oCommand = oBrandsConn.CreateCommand())
                {
                    oCommand.CommandText = sCommandText;
                    oCommand.CommandType = CommandType.Text;

                    using (IDataReader oReader = oCommand.ExecuteReader())
                    {
                        int iDefinesNomenclatureOrdinal = -1;
                        for (int icounter = 0; icounter < oReader.FieldCount; icounter++)
                        {
                            string sFieldName = oReader.GetName(icounter);
                            if (sFieldName == "DefinesNomenclature")
                            {
                                iDefinesNomenclatureOrdinal = icounter;
                            }
                        }

                        while (oReader.Read())
                        {
                            Brand oBrand = new Brand();
                            // Same required-column rule as the SQL Server overload: a missing or
                            // unconvertible column ends the read, and the brands added so far are
                            // returned.
                            oBrand.BrandID = Convert.ToInt32(oReader["BrandID"]);
                            oBrand.Status = (BrandStatus)Convert.ToInt32(oReader["BrandStatus"]);
                            oBrand.BackendName = oReader["BackendName"].ToString();
                            oBrand.DisplayName = oReader["DisplayName"].ToString();
                            oBrand.DatabaseName = oReader["DatabaseName"].ToString();
                            if (oReader["BrandDescription"] != DBNull.Value)
                            {
                                oBrand.Description = oReader["BrandDescription"].ToString();
                            }

                            if (SchemaVersion == null || SchemaVersion >= DBSchemaVersions.ProductSelectionQuickCodesAndImages)
                            {
                                try
                                {
                                    if (oReader["ProductTreeImageLocation"] != DBNull.Value)
                                    {
                                        oBrand.ProductTreeImageLocation = oReader["ProductTreeImageLocation"].ToString();
                                    }

                                    if (oReader["PKVendorBackendName"] != DBNull.Value)
                                    {
                                        oBrand.PKVendorBackendName = oReader["PKVendorBackendName"].ToString();
                                    }
                                }
                                catch { } // These columns do not exist in PK schema versions before r506
                            }

                            // PublishBrandID and IsTopLevel were new database table columns introduced in DB schema version r596.
                            if (SchemaVersion == null || SchemaVersion >= DBSchemaVersions.WrapperPKFramework)
                            {
                                try
                                {
                                    if (oReader["PublishBrandID"] != DBNull.Value)
                                    {
                                        // Convert is used here instead of a cast, so provider
                                        // types other than int and bool are accepted, such as the
                                        // 64-bit integers SQLite returns.
                                        oBrand.PublishBrandID = Convert.ToInt32( oReader["PublishBrandID"]);
                                    }
                                    if (oReader["IsTopLevel"] != DBNull.Value)
                                    {
                                        oBrand.IsTopLevel = Convert.ToBoolean(oReader["IsTopLevel"]);
                                    }
                                }
                                catch { } // These columns do not exist in PK schema versions r595 and before
                            }

                            // InfoLinkURL, InfoLinkIconURL, and InfoLinkToolTipMessage were new database table columns introduced in DB schema version r643.
                            if (SchemaVersion == null || SchemaVersion >= DBSchemaVersions.ShortSideAndRadiusDimensionFiltering)
                            {
                                try
                                {
                                    if (oReader["InfoLinkURL"] != DBNull.Value)
                                    {
                                        // The string casts still need a text value; anything else
                                        // throws and is swallowed along with the rest of this
                                        // block.
                                        oBrand.InfoLinkURL = (string)oReader["InfoLinkURL"];
                                    }

                                    if (oReader["InfoLinkIconURL"] != DBNull.Value)
                                    {
                                        oBrand.InfoLinkIconURL = (string)oReader["InfoLinkIconURL"];
                                    }

                                    if (oReader["InfoLinkToolTipMessage"] != DBNull.Value)
                                    {
                                        oBrand.InfoLinkToolTipMessage = (string)oReader["InfoLinkToolTipMessage"];
                                    }
                                }
                                catch { } // These columns do not exist in PK schema versions r642 and before
                            }


                            if (iDefinesNomenclatureOrdinal >= 0 && !oReader.IsDBNull(iDefinesNomenclatureOrdinal))
                            {
                                oBrand.DefinesNomenclature = Convert.ToBoolean(oReader[iDefinesNomenclatureOrdinal]);
                            }

                            if (!TopLevelOnly || oBrand.IsTopLevel)
                            {
                                oBrands.Add(oBrand);
                            }
                        }
                    } // using (IDataReader oReader = oCommand.ExecuteReader())
                } // using (IDbCommand oCommand = oBrandsConn.CreateCommand())
            }
            catch { }

            return oBrands;
        }
        
        /// <summary>
        /// Finds the local PK database from a client folder and, in a terminal session, an optional
        /// shared application folder, then reads it through the path overload. No schema version is
        /// passed, so every optional column is attempted.
        /// </summary>
        public static BrandList GetBrands(string ClientDatabaseFolder, BrandStatus eBrandStatus, bool TopLevelOnly, bool UseSharedAppFolderForTerminalServices,
            SharedDatabasesForTerminalServices SharedDBsForTS, int TerminalServicesSharedPKDatabaseMinimumPKVersion)
        {
            // Build the SQL connection
            string sLocalConnection = string.Empty;
            // Version folders sit under this path and are named pk followed by a number.
            string clientPPFolder = Path.Combine(ClientDatabaseFolder, @"Configurators\PP\PP1\");
            string sharedAppPPFolder = "";
            DirectoryInfo clientDI = new DirectoryInfo(clientPPFolder);
            // -1 means no numbered folder was found; in that case the path below is built as pk-1.
            int hicutoutversion = -1;
            int hisharedversion = -1;

            if (clientDI.Exists)
            {
                // Find the highest pk?
                DirectoryInfo[] pkdi = clientDI.GetDirectories("pk*");
                int curVersion = -1;

                foreach (DirectoryInfo pk in pkdi)
                {
                    // Substring(2) strips the pk prefix: pk12 gives 12, a name like pkOld fails to
                    // parse and is skipped, and a name like pk-3 parses to -3 and can never beat a
                    // non-negative version.
                    if (int.TryParse(pk.Name.Substring(2), out curVersion) && curVersion > hicutoutversion)
                    {
                        hicutoutversion = curVersion;
                    }
                }
            }

            // Check for terminal server session and a shared PK file, and work if app is on a shared app space
            if (UseSharedAppFolderForTerminalServices && TerminalServer.TerminalServer.IsTerminalSession() && SharedDBsForTS.HasFlag(SharedDatabasesForTerminalServices.PK))
            {
                // The shared folder is scanned only when the caller enables it, the process runs
                // in a terminal session and the PK flag is set; otherwise hisharedversion stays -1
                // and the client folder is used.
                sharedAppPPFolder = Path.Combine(TerminalServer.TerminalServer.GetTrueBaseDirectory(), @"Configurators\PP\PP1\");
                DirectoryInfo sharedDI = new DirectoryInfo(sharedAppPPFolder);
                if (sharedDI.Exists)
                {
                    // Find the highest pk?
                    DirectoryInfo[] pkdi = sharedDI.GetDirectories("pk*");
                    int curVersion = -1;

                    foreach (DirectoryInfo pk in pkdi)
                    {
                        if (int.TryParse(pk.Name.Substring(2), out curVersion) && curVersion > hisharedversion)
                        {
                            hisharedversion = curVersion;
                        }
                    }
                }
            }

            // Which pk do we grab?
            string pkpath;

            // Worked choice: with client pk12 and shared pk15, a minimum of 14 picks shared pk15,
            // while a minimum of 16 falls back to client pk12 even though the shared version is
            // higher.
            if (hisharedversion == -1) // no shared files
            {
                pkpath = Path.Combine(clientPPFolder, @"pk" + hicutoutversion.ToString());
            }
            else if (hisharedversion >= TerminalServicesSharedPKDatabaseMinimumPKVersion)
            {
                // new enough to pull from shared app space
                pkpath = Path.Combine(sharedAppPPFolder, @"pk" + hisharedversion.ToString());
            }
            else
            {
                // too old, use cutout version
                pkpath = Path.Combine(clientPPFolder, @"pk" + hicutoutversion.ToString());
            }

            // When neither database file exists, sLocalConnection stays empty; the path overload
            // then finds no file and an empty list comes back.
            BrandDatabaseType bdt = Exists_PPlusDBFile(pkpath);
            if (bdt == BrandDatabaseType.Access)
            {
                sLocalConnection = Path.Combine(pkpath, @"ParadigmPlus.mdb");
            }
            else if (bdt == BrandDatabaseType.SqlLite)
            {
                sLocalConnection = Path.Combine(pkpath, @"ParadigmPlus.db3");
            }

            // The password is looked up for the detected type and path; of the two local branches,
            // only the SQLite connection string uses it.
            return GetBrands(sLocalConnection, false, eBrandStatus, null, TopLevelOnly, DBSecurity.GetLocalDBPassword(bdt,sLocalConnection ));
        }


        /// <summary>
        /// Local-file shortcut: dbType only selects the password, and the connection type is still
        /// chosen from the file's extension.
        /// </summary>
        public static BrandList GetBrands(string ppDatabase, BrandStatus brandStatus, bool topLevelOnly, BrandDatabaseType dbType)
        {
            return GetBrands(ppDatabase, false, brandStatus, null, topLevelOnly, DBSecurity.GetLocalDBPassword(dbType, ppDatabase));
        }

        /// <summary>
        /// Builds a Jet 4.0 OLE DB connection string that holds a database password field, with the
        /// file as data source; the path is inserted as given, without quoting.
        /// </summary>
        public static string GetOledbConnectionFromDatabaseLocation(string sDatabaseLocation)
        {
            string s = "Provider=Microsoft.Jet.OLEDB.4.0;"
              + "Jet OLEDB:Database Password=<DB_PASSWORD>;"
              + "Data Source=" + sDatabaseLocation + ";";
            return s;
        }

        public static string GetSQLiteConnectionFromDatabaseLocation(string sDatabaseLocation, string dbPassword)
        {
            // The Password keyword is added only for a non-null, non-empty password; the other
            // keywords are the same in both forms.
            if (dbPassword != null && dbPassword.Length>0)
            {
                return "Data Source=" + sDatabaseLocation + ";Version=3;New=True;Compress=True;Password=" + dbPassword + ";";
            }
            else
            {
                return "Data Source=" + sDatabaseLocation + ";Version=3;New=True;Compress=True;";
            }
        }

        /// <summary>
        /// Opens its own connection for one lookup and disposes it; any failure, including an
        /// unreachable server, returns -1.
        /// </summary>
        public static int GetBrandPKVersion(int iConfiguratorType, int iPkVersion, int iBrandID, string sBraberenConnectionString)
        {
            int iPKVersion = -1;

            try
            {
                using (SqlConnection oConn = new SqlConnection(sBraberenConnectionString))
                {
                    oConn.Open();
                    iPKVersion = GetBrandPKVersion(iConfiguratorType, iPkVersion, iBrandID, oConn);
                }
            }
            catch { }

            return iPKVersion;
        }

        /// <summary>
        /// Returns the highest BrandPKVersion for the given configurator type, PK version and
        /// brand, using the caller's open connection. MAX always yields one row, which is NULL when
        /// nothing matches, so -1 means either no match or an error; GetInt32 needs the column to
        /// be an int.
        /// </summary>
        public static int GetBrandPKVersion(int iConfiguratorType, int iPkVersion, int iBrandID, SqlConnection oBraberenConn)
        {
            int iPKVersion = -1;

            try
            {
                using (SqlCommand oCommand = new SqlCommand("SELECT MAX(BrandPKVersion) FROM BrandVersions " +
                    "WHERE ConfiguratorType = " + iConfiguratorType + " AND " +
                    "PKVersion = " + iPkVersion + " AND " +
                    "BrandID = " + iBrandID, oBraberenConn))
                {
                    oCommand.CommandType = CommandType.Text;

                    using (SqlDataReader oReader = oCommand.ExecuteReader())
                    {
                        if (oReader.Read() && !oReader.IsDBNull(0))
                        {
                            iPKVersion = oReader.GetInt32(0);
                        }
                    }
                }
            }
            catch { }

            return iPKVersion;
        }

        public static Brand GetDefaultBrand(string sDatabaseName)
        {
            return GetDefaultBrand(sDatabaseName, "Main PK");
        }

        /// <summary>
        /// Builds an unsaved brand with ID 0 and an empty BackendName for the main database.
        /// GetHotFixBrands treats hotfix rows with ID 0 as the main hotfix database and keeps one
        /// only when lBrands holds a brand with that ID, such as this one.
        /// </summary>
        public static Brand GetDefaultBrand(string sDatabaseName, string sDisplayName)
        {
            // Build the Brand
            Brand oBrand = new Brand();
            oBrand.BrandID = 0;
            oBrand.Status = BrandStatus.Active;
            oBrand.BackendName = string.Empty;
            oBrand.Description = "This brand represents the default Window and Door Configurator PK.";
            oBrand.DisplayName = sDisplayName;
            oBrand.DatabaseName = sDatabaseName;
            return oBrand;
        }

        #region Database file type checks
        // This method attempts to take path location and figure out what kind of database it houses.
        // It can only be used in situations where you have the PHYSICAL databases on the local machine.
        public static BrandDatabaseType Exists_PPlusDBFile(string PKFolder)
        {
            BrandDatabaseType dbt = BrandDatabaseType.NotFound;

            DirectoryInfo dirInfo = new DirectoryInfo(PKFolder);
            string pkpath = dirInfo.FullName;

            if (File.Exists(Path.Combine(pkpath, @"ParadigmPlus.mdb")))
            {
                dbt = BrandDatabaseType.Access;
            }
            else if (File.Exists(Path.Combine(pkpath, @"ParadigmPlus.db3")))
            {
                dbt = BrandDatabaseType.SqlLite;
            }

            return dbt;
        }
        #endregion

        /// <summary>
        /// Editor output folders use the negated version: PKVersion 7 gives pk-7, and a null brand
        /// or a PKVersion of zero or less gives pk-1.
        /// </summary>
        public static string GetEditorOutputPathDirectory(Brand oBrand)
        {
            return @"pk" + ((oBrand != null && oBrand.PKVersion > 0) ? (-oBrand.PKVersion).ToString() : (-1).ToString());
        }

        /// <summary>
        /// Reads the preferred base addresses stored in the brand's previous PK database;
        /// GetBaseAddressForCompile uses them when not compiling fully. The ref values are written
        /// only when a value is found, so callers must set them beforehand. The dictionary must not
        /// be null and gains one entry per usable PKLibrary row. Nothing here catches exceptions.
        /// </summary>
        public static void GetBrandPreferredBaseAddresses(string BrabeRenConnectionString,
                                                      Brand BrandToCompile,
                                                      int PreviousPKVersion,
                                                      int SqlCommandTimeout,
                                ref int? CommonPreferredBaseAddress,
                                ref int? LibraryPreferredBaseAddress,
                                ref Dictionary<int, int> PKLibraryPreferredBaseAddresses)
        {
            int PreviousPKDBVersion = 0;

            // The dependency lookup uses its own connection, which is disposed before the PK
            // database is opened, so only one connection is open at a time.
            using (SqlConnection localConn = new SqlConnection(BrabeRenConnectionString))
            {
                localConn.Open();

                using (SqlCommand localCmd = new SqlCommand("GetPKDependenciesByBrand", localConn))
                {
                    localCmd.CommandType = CommandType.StoredProcedure;
                    localCmd.CommandTimeout = SqlCommandTimeout;

                    // ConfiguratorType is fixed at 0 for this lookup.
                    localCmd.Parameters.AddWithValue("@ConfiguratorType", 0);
                    localCmd.Parameters.AddWithValue("@PKVersion", PreviousPKVersion);
                    localCmd.Parameters.AddWithValue("@BrandID", BrandToCompile.BrandID);

                    localCmd.ExecuteNonQuery();

                    using (SqlDataReader localReader = localCmd.ExecuteReader())
                    {
                        // Each row overwrites the version, so the last PKDependency returned is
                        // the one used; with no rows it stays 0 and no PK database is opened.
                        while (localReader.Read())
                        {
                            if (localReader["PKDependency"] != null)
                            {
                                PreviousPKDBVersion = Convert.ToInt32(localReader["PKDependency"]);
                            }
                        }
                    } // using (SqlDataReader localReader = localCmd.ExecuteReader())
                } // using (SqlCommand localCmd = new SqlCommand("GetPKDependenciesByBrand", localConn))
            } // using (SqlConnection localConn = new SqlConnection(BrabeRenConnectionString))

            if (PreviousPKDBVersion > 0)
            {
                // The PK database connection string is built by cutting the BrabeRen string
                // just after its last '=' and appending the database name and version. This relies
                // on the database name being the final field. For example, "...;Initial
                // Catalog=Main" with DatabaseName "Doors" and version 12 becomes "...;Initial
                // Catalog=Doors12".
                using (SqlConnection PKLocalConn = new SqlConnection(BrabeRenConnectionString.Substring(0,
                    BrabeRenConnectionString.LastIndexOf('=') + 1) + BrandToCompile.DatabaseName + PreviousPKDBVersion.ToString()))
                {
                    // All checks and reads below share this one connection in the order Common,
                    // Library, PKLibrary, and each reader is disposed before the next command runs
                    // on it.
                    PKLocalConn.Open();

                    bool bColumnExists = false;
                    // DOESCOLUMNEXIST is evaluated once per row of Common, so an empty Common
                    // table leaves bColumnExists false; the result is converted through its string
                    // form and must read as True or False.
                    using (SqlCommand HasCommonPreferredBaseAddressColumnCmd = new SqlCommand("SELECT dbo.DOESCOLUMNEXIST('Common', 'PreferredBaseAddress') AS Result FROM Common", PKLocalConn))
                    {
                        HasCommonPreferredBaseAddressColumnCmd.CommandType = CommandType.Text;
                        HasCommonPreferredBaseAddressColumnCmd.CommandTimeout = SqlCommandTimeout;
                        using (SqlDataReader HasCommonPreferredBaseAddressColumnReader = HasCommonPreferredBaseAddressColumnCmd.ExecuteReader())
                        {
                            if (HasCommonPreferredBaseAddressColumnReader.Read())
                            {
                                bColumnExists = Convert.ToBoolean(HasCommonPreferredBaseAddressColumnReader["Result"].ToString());
                            }
                        }
                    }

                    if (bColumnExists)
                    {
                        using (SqlCommand PreviousCommonBaseAddressCmd = new SqlCommand("SELECT * FROM Common", PKLocalConn))
                        {
                            PreviousCommonBaseAddressCmd.CommandType = CommandType.Text;
                            PreviousCommonBaseAddressCmd.CommandTimeout = SqlCommandTimeout;
                            using (SqlDataReader CommonBaseAddressReader = PreviousCommonBaseAddressCmd.ExecuteReader())
                            {
                                // Only the first Common row counts; a NULL or a short row leaves
                                // CommonPreferredBaseAddress as the caller passed it.
                                if (CommonBaseAddressReader.Read() && CommonBaseAddressReader.FieldCount > COMMON_BASE_ADDRESS_PREFERRED_COL_INDEX &&
                                    CommonBaseAddressReader[COMMON_BASE_ADDRESS_PREFERRED_COL_INDEX] != DBNull.Value)
                                {
                                    CommonPreferredBaseAddress = Convert.ToInt32(CommonBaseAddressReader[COMMON_BASE_ADDRESS_PREFERRED_COL_INDEX].ToString());
                                }
                            }
                        }
                    }

                    // Reset so that a true from the Common check cannot carry over into the
                    // Library check.
                    bColumnExists = false;

                    // This check names the Library table but selects FROM Common, so it depends on
                    // Common having a row, not Library.
                    using (SqlCommand HasLibraryPreferredBaseAddressColumnCmd = new SqlCommand("SELECT dbo.DOESCOLUMNEXIST('Library', 'PreferredBaseAddress') AS Result FROM Common", PKLocalConn))
                    {
                        HasLibraryPreferredBaseAddressColumnCmd.CommandType = CommandType.Text;
                        HasLibraryPreferredBaseAddressColumnCmd.CommandTimeout = SqlCommandTimeout;
                        using (SqlDataReader HasLibraryPreferredBaseAddressColumnReader = HasLibraryPreferredBaseAddressColumnCmd.ExecuteReader())
                        {
                            if (HasLibraryPreferredBaseAddressColumnReader.Read())
                            {
                                bColumnExists = Convert.ToBoolean(HasLibraryPreferredBaseAddressColumnReader["Result"].ToString());
                            }
                        }
                    }

                    if (bColumnExists)
                    {
                        using (SqlCommand PreviousLibraryBaseAddressCmd = new SqlCommand("SELECT * FROM Library", PKLocalConn))
                        {
                            PreviousLibraryBaseAddressCmd.CommandType = CommandType.Text;
                            PreviousLibraryBaseAddressCmd.CommandTimeout = SqlCommandTimeout;
                            using (SqlDataReader LibraryBaseAddressReader = PreviousLibraryBaseAddressCmd.ExecuteReader())
                            {
                                // Library uses a different ordinal from Common and PKLibrary, and
                                // only its first row is read.
                                if (LibraryBaseAddressReader.Read() && LibraryBaseAddressReader.FieldCount > LIBRARY_BASE_ADDRESS_PREFERRED_COL_INDEX &&
                                    LibraryBaseAddressReader[LIBRARY_BASE_ADDRESS_PREFERRED_COL_INDEX] != DBNull.Value)
                                {
                                    LibraryPreferredBaseAddress = Convert.ToInt32(LibraryBaseAddressReader[LIBRARY_BASE_ADDRESS_PREFERRED_COL_INDEX].ToString());
                                }
                            }
                        }
                    }

                    bColumnExists = false;

                    using (SqlCommand HasPKLibraryPreferredBaseAddressColumnCmd = new SqlCommand("SELECT dbo.DOESCOLUMNEXIST('PKLibrary', 'PreferredBaseAddress') AS Result FROM Common", PKLocalConn))
                    {
                        HasPKLibraryPreferredBaseAddressColumnCmd.CommandType = CommandType.Text;
                        HasPKLibraryPreferredBaseAddressColumnCmd.CommandTimeout = SqlCommandTimeout;
                        using (SqlDataReader HasPKLibraryPreferredBaseAddressColumnReader = HasPKLibraryPreferredBaseAddressColumnCmd.ExecuteReader())
                        {
                            if (HasPKLibraryPreferredBaseAddressColumnReader.Read())
                            {
                                bColumnExists = Convert.ToBoolean(HasPKLibraryPreferredBaseAddressColumnReader["Result"].ToString());
                            }
                        }
                    }

                    if (bColumnExists)
                    {
                        using (SqlCommand PreviousPKLibraryBaseAddressCmd = new SqlCommand("SELECT * FROM PKLibrary", PKLocalConn))
                        {
                            PreviousPKLibraryBaseAddressCmd.CommandType = CommandType.Text;
                            PreviousPKLibraryBaseAddressCmd.CommandTimeout = SqlCommandTimeout;
                            using (SqlDataReader PKLibraryBaseAddressReader = PreviousPKLibraryBaseAddressCmd.ExecuteReader())
                            {
                                // Each PKLibrary row with a non-null ID in column 0 and a non-null
                                // preferred address becomes a dictionary entry keyed by that ID; a
                                // repeated ID makes Add throw and aborts the method.
                                while (PKLibraryBaseAddressReader.Read())
                                {
                                    if (PKLibraryBaseAddressReader.FieldCount > PKLIBRARY_BASE_ADDRESS_PREFERRED_COL_INDEX &&
                                        PKLibraryBaseAddressReader[0] != DBNull.Value &&
                                        PKLibraryBaseAddressReader[PKLIBRARY_BASE_ADDRESS_PREFERRED_COL_INDEX] != DBNull.Value)
                                    {
                                        PKLibraryPreferredBaseAddresses.Add(Convert.ToInt32(PKLibraryBaseAddressReader[0]), // ID
                                            Convert.ToInt32(PKLibraryBaseAddressReader[PKLIBRARY_BASE_ADDRESS_PREFERRED_COL_INDEX])); // PreferredBaseAddress
                                    }
                                } // while (PKLibraryBaseAddressReader.Read())
                            } // using (SqlDataReader PKLibraryBaseAddressReader = PreviousPKLibraryBaseAddressCmd.ExecuteReader())
                        } // using (SqlCommand PreviousPKLibraryBaseAddressCmd = new SqlCommand("SELECT * FROM PKLibrary", PKLocalConn)
                    } // if (bColumnExists)
                } //using (SqlConnection PKLocalConn = new SqlConnection(BrabeRenConnectionString.Substring...
            } // if (PreviousPKDBVersion > 0)
        } // public static void GetBrandPreferredBaseAddresses()

        /// <summary>
        /// Rounds the end of a file placed at CurrentBaseAddress up to the next 64 KB boundary,
        /// counting 4 bytes per character. Example: 268435456 with 1000 characters adds 4000 bytes
        /// to give 268439456, which divided by 65536 is about 4096.06; that rounds up to 4097 and
        /// returns 268500992. A sum already on a boundary is returned unchanged.
        /// </summary>
        public static int ComputeNextBaseAddress(int CurrentBaseAddress, int FileLength)
        {
            int PageSize = 65536;

            int NumberOfBytes = FileLength * 4; // 4 bytes per character

            // Dividing by a decimal keeps the fraction so that Math.Ceiling can round up, which
            // integer division would lose; the addition and the final multiplication are still int
            // arithmetic, so very large inputs exceed int range.
            return (int)(Math.Ceiling((CurrentBaseAddress + NumberOfBytes) / (decimal)PageSize)) * PageSize;
        } // public static int ComputeNextBaseAddress

        /// <summary>
        /// Picks a base address in priority order: a random one when the brand asks for random
        /// addresses, the starting address on a full compile, and otherwise the preferred address,
        /// falling back to random when none is known. PreferredBaseAddresses must be a boxed int or
        /// null for Common and Library, and a Dictionary&lt;int, int&gt; or null for PKLibrary; any
        /// other type throws InvalidCastException.
        /// </summary>
        public static int? GetBaseAddressForCompile(BaseAddressedFiles File,
                                                        bool UseRandomBaseAddress,
                                                        int StartingBaseAddress,
                                                        bool FullCompile,
                                                        object PreferredBaseAddresses,
                                                        int MinBaseAddress,
                                                        int MaxBaseAddress,
                                                        int PKLibraryID = 0)
        {
            int? TempBaseAddress = null;
            // Random.Next returns a value from MinBaseAddress inclusive up to MaxBaseAddress
            // exclusive, and throws ArgumentOutOfRangeException when MinBaseAddress is greater
            // than MaxBaseAddress.
            System.Random Rand = new Random();

            if (UseRandomBaseAddress)
            {
                TempBaseAddress = Rand.Next(MinBaseAddress, MaxBaseAddress);
            }
            else if (FullCompile)
            {
                TempBaseAddress = StartingBaseAddress;
            }
            else
            {
                switch (File)
                {
                    case BaseAddressedFiles.Common:
                    case BaseAddressedFiles.Library:
                        // The argument here is a single address, the shape
                        // GetBrandPreferredBaseAddresses writes to its int? ref parameters.
                        TempBaseAddress = ((PreferredBaseAddresses == null) ? Rand.Next(MinBaseAddress, MaxBaseAddress) : (int?)PreferredBaseAddresses);
                        break;
                    case BaseAddressedFiles.PKLibrary:
                        // 0 doubles as not found: a null dictionary, a missing ID and a stored
                        // address of 0 all fall back to a random address.
                        int PkLibraryPreferredBaseAddress = 0;
                        if (PreferredBaseAddresses != null && ((Dictionary<int, int>)PreferredBaseAddresses).ContainsKey(PKLibraryID))
                        {
                            ((Dictionary<int, int>)PreferredBaseAddresses).TryGetValue(PKLibraryID, out PkLibraryPreferredBaseAddress);
                        }
                        TempBaseAddress = ((PkLibraryPreferredBaseAddress == 0) ? Rand.Next(MinBaseAddress, MaxBaseAddress) : PkLibraryPreferredBaseAddress);
                        break;
                }
            }

            // Null comes back only for an enum value outside the three named members, because
            // every other path assigns an address.
            return TempBaseAddress;
        } // public static int? GetBaseAddressForCompile()

        /// <summary>
        /// Writes a chosen base address back to the brand's previous PK database, where
        /// GetBrandPreferredBaseAddresses will find it. Returns false on any exception and true
        /// otherwise, including when no previous PK database is found and nothing is written.
        /// </summary>
        public static bool UpdatePreferredBaseAddresses(BaseAddressedFiles File,
                                                     string BrabeRenConnectionString,
                                                     Brand BrandToCompile,
                                                     int PreviousPKVersion,
                                                     int SqlCommandTimeout,
                                                     int BaseAddress,
                                                     int PKLibraryID = 0)
        {
            bool Success = true;
            int PreviousPKDBVersion = 0;
            try
            {
                using (SqlConnection localConn = new SqlConnection(BrabeRenConnectionString))
                {
                    localConn.Open();

                    using (SqlCommand localCmd = new SqlCommand("GetPKDependenciesByBrand", localConn))
                    {
                        localCmd.CommandType = CommandType.StoredProcedure;
                        localCmd.CommandTimeout = SqlCommandTimeout;

                        localCmd.Parameters.AddWithValue("@ConfiguratorType", 0);
                        localCmd.Parameters.AddWithValue("@PKVersion", PreviousPKVersion);
                        localCmd.Parameters.AddWithValue("@BrandID", BrandToCompile.BrandID);

                        localCmd.ExecuteNonQuery();

                        using (SqlDataReader localReader = localCmd.ExecuteReader())
                        {
                            while (localReader.Read())
                            {
                                if (localReader["PKDependency"] != null)
                                {
                                    // As in the read path, the last PKDependency row wins, and 0
                                    // skips the update entirely.
                                    PreviousPKDBVersion = Convert.ToInt32(localReader["PKDependency"]);
                                }
                            }
                        } // using (SqlDataReader localReader = localCmd.ExecuteReader())
                    } // using (SqlCommand localCmd = new SqlCommand("GetPKDependenciesByBrand", localConn))
                } // using (SqlConnection localConn = new SqlConnection(BrabeRenConnectionString))

                if (PreviousPKDBVersion > 0)
                {
                    // Same connection-string construction as GetBrandPreferredBaseAddresses:
                    // everything after the last '=' is replaced with the database name and
                    // version.
                    using (SqlConnection PKLocalConn = new SqlConnection(BrabeRenConnectionString.Substring(0,
                        BrabeRenConnectionString.LastIndexOf('=') + 1) + BrandToCompile.DatabaseName + PreviousPKDBVersion.ToString()))
                    {
                        PKLocalConn.Open();

                        switch (File)
                        {
                            case BaseAddressedFiles.Common:
                                bool HasCommonPreferredBaseAddressColumn = false;
                                using (SqlCommand PreviousCommonBaseAddressCmd = new SqlCommand("SELECT * FROM Common", PKLocalConn))
                                {
                                    PreviousCommonBaseAddressCmd.CommandType = CommandType.Text;
                                    PreviousCommonBaseAddressCmd.CommandTimeout = SqlCommandTimeout;
                                    using (SqlDataReader CommonBaseAddressReader = PreviousCommonBaseAddressCmd.ExecuteReader())
                                    {
                                        // Here the column is judged present by column count after
                                        // reading one row, not by DOESCOLUMNEXIST, so an empty
                                        // Common table means no update even if the column exists.
                                        if (CommonBaseAddressReader.Read() && CommonBaseAddressReader.FieldCount > COMMON_BASE_ADDRESS_PREFERRED_COL_INDEX)
                                        {
                                            HasCommonPreferredBaseAddressColumn = true;
                                        }
                                    }
                                } // using (SqlCommand PreviousCommonBaseAddressCmd = new SqlCommand("SELECT * FROM Common", PKLocalConn))

                                if (HasCommonPreferredBaseAddressColumn)
                                {
                                    // There is no WHERE clause, so every row of Common receives
                                    // the address.
                                    using (SqlCommand UpdateCommonBaseAddressCmd = new SqlCommand("UPDATE Common SET PreferredBaseAddress = " + BaseAddress, PKLocalConn))
                                    {
                                        UpdateCommonBaseAddressCmd.CommandType = CommandType.Text;
                                        UpdateCommonBaseAddressCmd.CommandTimeout = SqlCommandTimeout;
                                        UpdateCommonBaseAddressCmd.ExecuteNonQuery();
                                    } // using (SqlCommand CommonBaseAddressCmd = new SqlCommand(CommonBaseAddress..
                                }
                                break;
                            case BaseAddressedFiles.Library:
                                bool HasLibraryPreferredBaseAddressColumn = false;
                                using (SqlCommand PreviousLibraryBaseAddressCmd = new SqlCommand("SELECT * FROM Library", PKLocalConn))
                                {
                                    PreviousLibraryBaseAddressCmd.CommandType = CommandType.Text;
                                    PreviousLibraryBaseAddressCmd.CommandTimeout = SqlCommandTimeout;
                                    using (SqlDataReader LibraryBaseAddressReader = PreviousLibraryBaseAddressCmd.ExecuteReader())
                                    {
                                        if (LibraryBaseAddressReader.Read() && LibraryBaseAddressReader.FieldCount > LIBRARY_BASE_ADDRESS_PREFERRED_COL_INDEX)
                                        {
                                            HasLibraryPreferredBaseAddressColumn = true;
                                        }
                                    }
                                } // using (SqlCommand LibraryBaseAddressCmd = new SqlCommand("SELECT * FROM Library", PKLocalConn))

                                if (HasLibraryPreferredBaseAddressColumn)
                                {
                                    // Likewise every row of Library is updated, and only when the
                                    // Library table has at least one row.
                                    using (SqlCommand UpdateLibraryBaseAddressCmd = new SqlCommand("UPDATE Library SET PreferredBaseAddress = " + BaseAddress, PKLocalConn))
                                    {
                                        UpdateLibraryBaseAddressCmd.CommandType = CommandType.Text;
                                        UpdateLibraryBaseAddressCmd.CommandTimeout = SqlCommandTimeout;
                                        UpdateLibraryBaseAddressCmd.ExecuteNonQuery();
                                    } // using (SqlCommand UpdateLibraryBaseAddressCmd = new SqlCommand("UPDATE Library SET...
                                }
                                break;
                            case BaseAddressedFiles.PKLibrary:
                                bool HasPKLibraryPreferredBaseAddressColumn = false;
                                using (SqlCommand PreviousPKLibraryBaseAddressCmd = new SqlCommand("SELECT * FROM PKLibrary", PKLocalConn))
                                {
                                    PreviousPKLibraryBaseAddressCmd.CommandType = CommandType.Text;
                                    PreviousPKLibraryBaseAddressCmd.CommandTimeout = SqlCommandTimeout;
                                    using (SqlDataReader PKLibraryBaseAddressReader = PreviousPKLibraryBaseAddressCmd.ExecuteReader())
                                    {
                                        if (PKLibraryBaseAddressReader.Read() && PKLibraryBaseAddressReader.FieldCount > PKLIBRARY_BASE_ADDRESS_PREFERRED_COL_INDEX)
                                        {
                                            HasPKLibraryPreferredBaseAddressColumn = true;
                                        }
                                    }
                                } // using (SqlCommand PreviousPKLibraryBaseAddressCmd = new SqlCommand("SELECT * FROM PKLibrary", PKLocalConn))

                                if (HasPKLibraryPreferredBaseAddressColumn)
                                {
                                    // Only the PKLibrary row whose ID equals PKLibraryID is
                                    // updated; with the default of 0, only a row with ID 0 is
                                    // touched.
                                    using (SqlCommand UpdatePKLibraryBaseAddressCmd = new SqlCommand("UPDATE PKLibrary SET PreferredBaseAddress = " + BaseAddress + " WHERE ID = " + PKLibraryID, PKLocalConn))
                                    {
                                        UpdatePKLibraryBaseAddressCmd.CommandType = CommandType.Text;
                                        UpdatePKLibraryBaseAddressCmd.CommandTimeout = SqlCommandTimeout;
                                        UpdatePKLibraryBaseAddressCmd.ExecuteNonQuery();
                                    } // using (SqlCommand UpdatePKLibraryBaseAddressCmd = new SqlCommand("UPDATE PKLibrary SET...
                                }
                                break;
                        } // switch (File
                    } // using (SqlConnection PKLocalConn = new SqlConnection(BrabeRenConnectionString.Substring(0,
                } // if (PreviousPKDBVersion > 0)
            }
            catch
            {
                // Any exception, from either connection or from any command, becomes a false
                // result.
                Success = false;
            }

            return Success;
        } // public static bool UpdatePreferredBaseAddresses()

        /// <summary>
        /// Returns the brand IDs linked to a user by the GetUsersToBrands procedure, in the order
        /// it returns them. Nothing here catches exceptions, and a NULL BrandID makes Convert
        /// throw.
        /// </summary>
        public static List<int> GetUserBrands(string FENMEROConnectionString, Guid UserID)
        {
            List<int> lBrandIDs = new List<int>();

            using (SqlConnection oConn = new SqlConnection(FENMEROConnectionString))
            {
                oConn.Open();

                using (SqlCommand oCmd = new SqlCommand("GetUsersToBrands", oConn))
                {
                    oCmd.CommandType = CommandType.StoredProcedure;
                    oCmd.Parameters.AddWithValue("@UserID", UserID);

                    using (SqlDataReader oReader = oCmd.ExecuteReader())
                    {
                        while (oReader.Read())
                        {
                            lBrandIDs.Add(Convert.ToInt32(oReader["BrandID"]));
                        }
                    }
                } // using (SqlCommand oCmd = new SqlCommand("GetUsersToBrands", oConn))
            } // using (SqlConnection oConn = new SqlConnection(FENMEROConnectionString))

            return lBrandIDs;
        } // public static List<int> GetUserBrands()

        /// <summary>
        /// Narrows the list in place to the user's brands. An empty ID list clears the list
        /// completely rather than leaving it unfiltered; if the lookup throws, Brands is left
        /// unchanged and the exception propagates.
        /// </summary>
        public static void FilterBrands(BrandList Brands, string FENMEROConnectionString, Guid UserID)
        {
            // Find out what Brands apply to this user. The UserValidator does this for web, and the desktop should be no different!
            List<int> lValidBrandIDs = BrandsHelper.GetUserBrands(FENMEROConnectionString, UserID);

            if (lValidBrandIDs.Count == 0)
            {
                Brands.Clear();
            }
            else if (lValidBrandIDs.Count > 0)
            {
                Brands.FilterBrands(lValidBrandIDs);
            }
        } // public static void FilterBrands()

        /// <summary>
        /// Opens its own connection for the hotfix read; if it cannot be opened, the result is an
        /// empty list and no IDs are reassigned.
        /// </summary>
        public static BrandList GetHotFixBrands(string ConnectionString, BrandList lBrands)
        {
            BrandList lHFBrands = new BrandList();
            
            try
            {
                using (SqlConnection oConn = new SqlConnection(ConnectionString))
                {
                    oConn.Open();
                    lHFBrands = BrandsHelper.GetHotFixBrands(oConn, lBrands);
                }
            }
            catch {}       

            return lHFBrands;
        }

        //Returns a 'List' (BrandList) of Brands that are Hotfixes
        //lBrands: the standard 'List' (BrandList) that is returned from GetBrands!
        public static BrandList GetHotFixBrands(SqlConnection oCPConn, BrandList lBrands)
        {
            // Builds one brand per HotFixDatabases row, copying display data from the brand in
            // lBrands with the same BrandID, and keeps only those that end up with a BackendName.
            // A failure part-way through keeps the brands already built, and SetHotFixBrandIDs
            // runs even after a caught failure.
            BrandList lHFBrands = new BrandList();

            try
            {
                using (SqlCommand oCmd = new SqlCommand("SELECT * FROM HotFixDatabases ORDER BY BrandID",oCPConn))
                {
                    oCmd.CommandType = CommandType.Text;
                    using(SqlDataReader oReader = oCmd.ExecuteReader())
                    {
                        while (oReader.Read())
                        {
                            //HF DATABASES TABLE COLUMNS:
                            //BrandID, DatabaseName, PKName, PKVersion, DBLocation, BrandPKVersion, DBVersion, PKSourceType, PPSchemaVersion, CLSchemaVersion, WRSchemaVersion, AppSchemaVersion

                            Brand oBrand = new Brand();
                            int iBrandID;
                            // A NULL or non-numeric BrandID becomes 0, and the row is then treated
                            // as the main hotfix database.
                            if (!int.TryParse( oReader["BrandID"].ToString(), out iBrandID))
                            {
                                iBrandID = 0;
                            }
                            
                            //This is the BIGGEST reason for creating a service in CompareHotFixDbs and comparing the dbs
                            //against what is in the BrabeRen HF table. That way, this IsHotFix flag is actually valid!
                            oBrand.BrandID = iBrandID;
                            oBrand.DatabaseName = oReader["DatabaseName"].ToString();
                            oBrand.IsHotFix = true;
                            // IsHotFixMainDB is decided from the source ID here, before
                            // renumbering changes BrandID.
                            oBrand.IsHotFixMainDB = oBrand.BrandID.Equals(0);
                            // int.Parse throws on a NULL or non-numeric PKVersion; the outer catch
                            // then stops the read, and the rows already added are kept.
                            oBrand.PKVersion = int.Parse(oReader["PKVersion"].ToString());

                            //Find matching Brand from the client "Main PK(s)"
                            Brand oTestmatchBrand = BrandsHelper.FindMatchingBrand(oBrand.BrandID, lBrands);
                            if (oTestmatchBrand != null)
                            {
                                //found.... Copy the typical Brand props over!
                                oBrand.BackendName = oTestmatchBrand.BackendName;
                                oBrand.DisplayName = oTestmatchBrand.DisplayName + " Hotfix";
                                oBrand.ProductTreeImageLocation = oTestmatchBrand.ProductTreeImageLocation;
                                oBrand.PKVendorBackendName = oTestmatchBrand.PKVendorBackendName;

                                // ICS - InfoLink
                                oBrand.InfoLinkURL = oTestmatchBrand.InfoLinkURL;
                                oBrand.InfoLinkIconURL = oTestmatchBrand.InfoLinkIconURL;
                                oBrand.InfoLinkToolTipMessage = oTestmatchBrand.InfoLinkToolTipMessage;

                                oBrand.DefinesNomenclature = oTestmatchBrand.DefinesNomenclature;
                                oBrand.IsTopLevel = oTestmatchBrand.IsTopLevel;
                                oBrand.PublishBrandID = oTestmatchBrand.PublishBrandID;
                            }
                            // For ID 0 the copied names are replaced by fixed main-hotfix names,
                            // but only when lBrands holds a brand with ID 0; a default brand's
                            // empty BackendName is then replaced, so the row survives the check
                            // below.
                            if (oBrand.IsHotFixMainDB)
                            {
                                oTestmatchBrand = BrandsHelper.FindMatchingBrand(oBrand.BrandID, lBrands);
                                if (oTestmatchBrand != null)
                                {
                                    oBrand.BackendName = "MainHotFix";
                                    oBrand.DisplayName = "Main PK Hotfix";
                                }
                            }
                            
                            //Final Decision!
                            if (!string.IsNullOrEmpty(oBrand.BackendName))
                            {
                                lHFBrands.Add(oBrand);
                            }
                        } //INNER WHILE!!

                    } // using!
                } //using!
            }
            catch { }

            BrandsHelper.SetHotFixBrandIDs(lBrands, lHFBrands);

            return lHFBrands;
        }
 
        /// <summary>
        /// Numbers the hotfix brands consecutively above the highest BrandID in lBrands, in list
        /// order. Example: IDs 1, 4 and 2 give the first hotfix brand 5 and the next 6; an empty
        /// lBrands, or one with no positive ID, starts at 1.
        /// </summary>
        public static void SetHotFixBrandIDs(BrandList lBrands, BrandList lHFBrands)
        {
            int iMaxID = 0;
            foreach (Brand oBrand in lBrands)
            {
                if (oBrand.BrandID > iMaxID)
                    iMaxID = oBrand.BrandID;
            }
            foreach (Brand oHFBrand in lHFBrands)
            {
                // The increment comes before the assignment, so the first hotfix ID is one above
                // the maximum rather than equal to it.
                iMaxID++;
                oHFBrand.SetHotFixBrandID(iMaxID);
            }
        }

        /// <summary>
        /// Linear search that returns the first brand with the given ID, or null when none matches.
        /// </summary>
        public static Brand FindMatchingBrand(int BrandID, BrandList lBrands)
        {
            foreach (Brand oBrand in lBrands)
            {
                if (oBrand.BrandID.Equals(BrandID))
                {
                    return oBrand;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns a name that already ends in HotFix unchanged, and otherwise appends the version
        /// and the suffix: Doors with version 12 gives Doors12HotFix, while Doors12HotFix stays as
        /// it is. EndsWith here is case-sensitive, and a null DatabaseName throws.
        /// </summary>
        public static string GetHotFixBrandDatabaseName(Brand oBrand, int PKVersion)
        {
            //Default Database Type
            if (oBrand.DatabaseName.EndsWith("HotFix"))
            {
                return oBrand.DatabaseName;
            }
            
            //The Default (Database Type!)
            return oBrand.DatabaseName + PKVersion.ToString() + "HotFix";
        }

        /// <summary>
        /// Wrapper that opens its own connection; any failure returns an empty string.
        /// </summary>
        public static string GetLatestHotFixDatabase(int BrandID, string CPConnectionString)
        {
            string sLatestHFDB = string.Empty;
            try
            {
                using (SqlConnection oConn = new SqlConnection(CPConnectionString))
                {
                    oConn.Open();
                    sLatestHFDB = BrandsHelper.GetLatestHotFixDatabase(BrandID, oConn);
                }
            }
            catch
            { }

            return sLatestHFDB;
        }

        /// <summary>
        /// Returns the DatabaseName of the first row the server sends for the brand; the query sets
        /// no order. No row, a NULL value or an error all give an empty string.
        /// </summary>
        public static string GetLatestHotFixDatabase(int BrandID, SqlConnection oCPConn)
        {
            string sLatestHFDB = string.Empty;
            try
            {
                using (SqlCommand oCmd = new SqlCommand("SELECT DatabaseName FROM HotFixDatabases WHERE BrandID = " + BrandID.ToString(), oCPConn))
                {
                    oCmd.CommandType = CommandType.Text;

                    using (SqlDataReader oReader = oCmd.ExecuteReader())
                    {
                        if (oReader.Read() && !oReader.IsDBNull(0))
                        {
                            sLatestHFDB = oReader.GetString(0);
                        }
                    }
                }
            }
            catch
            { }

            return sLatestHFDB;
        }

        /// <summary>
        /// Swaps the database name in a connection string by looking up the current value of the
        /// database field and replacing every occurrence of that text. Example:
        /// Server=s;Database=Doors; with Doors12 gives Server=s;Database=Doors12;, but a server
        /// also named Doors would be renamed too. String.Replace throws if the looked-up value is
        /// null or empty.
        /// </summary>
        public static string GetSqlConnectionFromParadigmConnection(string ConnectionString, string ReplacementDBName)
        {
            //Set the Database Replacement first
            //Needs to be ADO.Net EntityFramework Source under "Provider connection information|Metadata Information|Provider connection string"

            return ConnectionString.Replace(SQLHelper.GetConnectionStringField(ConnectionString, "database"), ReplacementDBName);
        }
    }
}
