/*
 * Answers lookup questions for an ordering workflow: cash-deposit flags, shipping zones and
 * branches, business segments, lockout values and rates, lead times, discounts and SKUs. Most data
 * comes from a local Braberen2 file. Each query method gets a closed connection from
 * CreateBraberen2ConnectionString, opens it and disposes it within one using block, so no
 * connection is kept between calls. The branch, zone and segment methods first take a master list
 * from StandardLocalDataAccess, then keep only entries named by a mapping table and copy default
 * flags onto them. The GetDefault methods build on those filtered lists. ValidateStateText instead
 * queries the main local database through DBFactory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ZALDETIA;
using ZALDETIA.LocalDataAccess;
using System.Data;
using ZALDETIA.CommonLibrary;
using ZALDETIA.ApplicationConfiguration;
using System.Data.Common;
using ZALDETIA.CommonLibrary.Scheduling;
using AlviLin;

namespace TelreRex
{
    

    public class LocalDataAccess
    {
        private const string DEFAULT_SQLTOACCESS_DB_PASSWORD = "PLACEHOLDER_DB_PASSWORD";
        /// <summary>
        /// A file-name fragment with a leading backslash, handed unchanged with the passkey to
        /// GetSQLToAccessDBConnection. That call decides how the fragment becomes a full path.
        /// </summary>
        private const string BRABEREN2_DATABASE = "\\Braberen2.db3";
        private const string BRABEREN2_PASSKEY = "PLACEHOLDER_PASSKEY";

        /// <summary>
        /// Must be assigned before GetShippingZones, GetShippingBranches, GetBusinessSegments, the
        /// two GetDefault list methods or GetDefaultShippingZoneID is called, because each of them
        /// dereferences it without checking. The Braberen2-only methods do not use it.
        /// </summary>
        public clsDataAccess StandardLocalDataAccess { get; set; }


        /// <summary>The schema of the Braberen2 file, shipped beside this assembly.</summary>
        private const string BRABEREN2_SCHEMA_FILE_NAME = "Braberen2.sql";

        /// <summary>
        /// Every Braberen2 query goes through this connection to the local .db3 file. Each
        /// method opens and disposes its own connection. A file that is absent is created from
        /// the shipped schema first.
        /// </summary>
        private IDbConnection CreateBraberen2ConnectionString(clsApplicationConfiguration appConfig)
        {
            // The returned connection's own connection string is the only source of the file path
            // checked below. The path is read back from its "data source" key rather than rebuilt
            // here.
            IDbConnection dbConn = appConfig.GetSQLToAccessDBConnection(BRABEREN2_DATABASE, BRABEREN2_PASSKEY);
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder { ConnectionString = dbConn.ConnectionString };
            // The schema is run only when the file is missing. An existing file is used as is,
            // even if its tables differ from the shipped schema.
            if (!File.Exists(builder["data source"].ToString()))
            {
                dbConn.Open();
                using (IDbCommand sysCmd = dbConn.CreateCommand())
                {
                    // The whole schema file is sent as the text of one command. The schema file is
                    // found beside the assembly's location, not the working directory.
                    sysCmd.CommandText = File.ReadAllText(Path.Combine(Path.GetDirectoryName(typeof(LocalDataAccess).Assembly.Location), BRABEREN2_SCHEMA_FILE_NAME));
                    sysCmd.ExecuteNonQuery();
                }
                // The connection is closed again so every caller gets it in the same closed state,
                // whether or not the schema ran, and opens it itself.
                dbConn.Close();
            }
            return dbConn;
        }

        /// <summary>
        /// Returns the Required column of the first row for the pay terms. If no row matches, the
        /// result stays false, so "not required" and "no entry" look the same to the caller.
        /// </summary>
        public bool GetCashRequiredFlag(clsApplicationConfiguration appConfig, Guid payTermsID) 
        {
            bool ret = false;
            string sql = "SELECT Required FROM VALDENOR_CashDepositRequired WHERE PayTermsID ='" + payTermsID.ToString() + "'";

            using (IDbConnection dbConn = CreateBraberen2ConnectionString(appConfig))
            {
                if (dbConn != null)
                {
                    dbConn.Open();
                    using (DbCommand sysCmd = SQLToAccessHelper.GetSqlToAccesDbCommand(sql, dbConn))
                    {
                        sysCmd.CommandType = CommandType.Text;
                        using (DbDataReader reader = sysCmd.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                ret = Convert.ToBoolean(reader["Required"]);
                            }
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Keeps only the master zones that the mapping table links to the branch, in master-list
        /// order, not in query order. A null or empty branch ID skips the query and returns an
        /// empty list, although the master list is still fetched first.
        /// </summary>
        public ShippingZoneList GetShippingZones(clsApplicationConfiguration appConfig, string shippingBranchID)
        {
            ShippingZoneList retList = new ShippingZoneList();
            ShippingZoneList list = this.StandardLocalDataAccess.GetShippingZoneList();
            
            System.Collections.ArrayList shippingZoneIDs = new System.Collections.ArrayList(); 
            if (!string.IsNullOrEmpty(shippingBranchID))
            {
                string sql = "SELECT r.ShippingZoneID FROM VALDENOR_ShippingBranchToShippingZone r WHERE r.ShippingBranchID = @ShippingBranchID";

                using (IDbConnection dbConn = CreateBraberen2ConnectionString(appConfig))
                {
                    if (dbConn != null)
                    {
                        dbConn.Open();
                        using (DbCommand sysCmd = SQLToAccessHelper.GetSqlToAccesDbCommand(sql, dbConn))
                        {
                            sysCmd.CommandType = CommandType.Text;
                            SQLToAccessHelper.AddParameterToCommandWithValue(sysCmd, "@ShippingBranchID", shippingBranchID);
                            using (DbDataReader reader = sysCmd.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    // IDs are stored boxed in an ArrayList and parsed back from
                                    // their string form in the matching loop below. A value in
                                    // ShippingZoneID that is not a GUID throws here.
                                    Guid shippingZoneID = Guid.Parse(reader["ShippingZoneID"].ToString());
                                    shippingZoneIDs.Add(shippingZoneID);
                                }
                            }
                        }
                    }
                }
                // Every zone is compared with every mapped ID. A zone is added once per matching
                // ID, so if the mapping table held the same branch and zone twice, the zone would
                // appear twice in the result.
                foreach(ShippingZone shippingZone in list) 
                {
                    foreach (object shippingZoneID in shippingZoneIDs) 
                    {
                        if (shippingZone.ShippingZoneID == Guid.Parse(shippingZoneID.ToString())) 
                        {
                            retList.Add(shippingZone);
                        }
                    }
                }
            }
            return retList;
        }

        
        /// <summary>
        /// With a non-empty sales rep and a non-empty master list, returns the branches mapped to
        /// that rep, in the order the query returns them. Otherwise it returns the master list
        /// object itself, which may be null or empty.
        /// </summary>
        public ShippingBranchList GetShippingBranches(clsApplicationConfiguration appConfig, Guid salesRepID)
        {
            string sql = String.Empty;

            ShippingBranchList retList = new ShippingBranchList();
            ShippingBranchList list = this.StandardLocalDataAccess.GetShippingBranches();
            // The Count check stops an empty master list from causing a query whose rows could
            // never match. Such a list is returned unchanged through the else branch.
            if (salesRepID != Guid.Empty && list != null && list.Count>0)
            {

                sql = "SELECT r.ShippingBranchID, r.[Default] as IsDefault FROM VALDENOR_SalesRepToShippingBranch r WHERE r.SalesRepID ='" + salesRepID.ToString() + "'";
                using (IDbConnection dbConn = CreateBraberen2ConnectionString(appConfig))
                {
                    if (dbConn != null)
                    {
                        dbConn.Open();
                        using (DbCommand sysCmd = SQLToAccessHelper.GetSqlToAccesDbCommand(sql, dbConn))
                        {
                            sysCmd.CommandType = CommandType.Text;
                            using (DbDataReader reader = sysCmd.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    Guid branchID = Guid.Parse(reader["ShippingBranchID"].ToString());
                                    foreach (ShippingBranch branch in list)
                                    {
                                        if (branchID == branch.ShippingBranchID)
                                        {
                                            // The branch added is the same object held in the
                                            // master list. Setting Default below changes that
                                            // shared object, not a copy.
                                            retList.Add(branch);
                                            // is branch default?
                                            if (reader["IsDefault"] != DBNull.Value)
                                            {
                                                // bool.Parse accepts only "True" or "False" (any
                                                // letter case), so the stored value must render as
                                                // one of those. A NULL default leaves the flag as it
                                                // already was on the master object.
                                                branch.Default = bool.Parse(reader["IsDefault"].ToString());
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                retList = list;
            }
           
            return retList;
        }

        /// <summary>
        /// Same filtering as GetShippingBranches, but keyed by the integer segment ID and without
        /// the master-list null or empty check. The result is always sorted by Name before it is
        /// returned.
        /// </summary>
        public BusinessSegmentList GetBusinessSegments(clsApplicationConfiguration appConfig, Guid salesRepID)
        {
            string sql = String.Empty;

            BusinessSegmentList retList = new BusinessSegmentList();
            // The null passed to GetBusinessSegments on the standard data access is handed on as
            // is.
            BusinessSegmentList list = this.StandardLocalDataAccess.GetBusinessSegments(null);
            if (salesRepID != Guid.Empty)
            {
                
                sql = "SELECT r.BusinessSegmentID, r.[Default] as IsDefault FROM VALDENOR_SalesRepToBusinessSegment r WHERE r.SalesRepID ='" + salesRepID.ToString() + "'";
                using (IDbConnection dbConn = CreateBraberen2ConnectionString(appConfig))
                {
                    if (dbConn != null)
                    {
                        dbConn.Open();
                        using (DbCommand sysCmd = SQLToAccessHelper.GetSqlToAccesDbCommand(sql, dbConn))
                        {
                            sysCmd.CommandType = CommandType.Text;
                            using (DbDataReader reader = sysCmd.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    int id = int.Parse(reader["BusinessSegmentID"].ToString());
                                    foreach (BusinessSegment branch in list)
                                    {
                                        if (branch.ID == id)
                                        {
                                            // As with branches, the master-list object is added
                                            // and its IsDefault is changed in place.
                                            retList.Add(branch);
                                            // is default? 
                                            if (reader["IsDefault"] != DBNull.Value)
                                            {
                                                branch.IsDefault = bool.Parse(reader["IsDefault"].ToString());
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                retList = list;    
            }
            // Sorting happens in both branches. When salesRepID is empty, retList is the master
            // list itself, so the master list is reordered in place. Example: segments "Retail"
            // and "Agri" come back as "Agri", "Retail".
            retList.Sort(delegate(BusinessSegment x, BusinessSegment y)
            { return x.Name.CompareTo(y.Name); });


            return retList;
        }

        /// <summary>
        /// Returns the first segment flagged IsDefault in name order, or null if none is flagged.
        /// Example: if "Agri" and "Retail" are both flagged default for a rep, "Agri" is returned
        /// because GetBusinessSegments sorted the list. For an empty rep ID the flags are whatever
        /// the master objects already carry.
        /// </summary>
        public BusinessSegment GetDefaultBusinessSegment(clsApplicationConfiguration appConfig, Guid salesRepID) 
        {
            BusinessSegment defSegment = null;
            BusinessSegmentList list = this.GetBusinessSegments(appConfig, salesRepID);
            foreach (BusinessSegment segment in list) 
            {
                if (segment.IsDefault) 
                {
                    defSegment = segment; 
                    break;
                }
            }
            return defSegment;
        }

        /// <summary>
        /// Returns the first branch with Default set, in query-row order for a known rep or
        /// master-list order otherwise, and null if none is set.
        /// </summary>
        public ShippingBranch GetDefaultShippingBranch(clsApplicationConfiguration appConfig, Guid salesRepID) 
        {
            ShippingBranch defBranch = null;
            ShippingBranchList list = this.GetShippingBranches(appConfig, salesRepID);
            foreach(ShippingBranch branch in list) {
                if (branch.Default) 
                {
                    defBranch = branch;
                    break;
                }
            }
            return defBranch;
        }

        /// <summary>
        /// Gets Default ShippingZone for selected ShippingBranchID
        /// </summary>
        /// <param name="shippingBranchID">ShippingBranchID</param>
        /// <returns>Guid of default Shipping Zone</returns>
        public Guid GetDefaultShippingZoneID(clsApplicationConfiguration appConfig, Guid clientID, Guid shippingBranchID)
        {
            // Stays Guid.Empty unless a client row passes every check below, so callers get
            // Guid.Empty for "no default" as well as for an unknown client.
            Guid defZone = Guid.Empty;
            DataSet clientData = this.StandardLocalDataAccess.GetClientShipping(clientID);
            if(clientData != null && clientData.Tables.Count > 0 && clientData.Tables[0].Rows.Count > 0)
            {
                // Every row is examined, and defZone is only written on success. If several rows
                // qualify, the last successful one decides the result.
                foreach(DataRow row in clientData.Tables[0].Rows)
                {
                    int defaultShipping = 0;
                    if(row["DefaultShipAddress"] != DBNull.Value)
                    {
                        // A value that is not an integer leaves defaultShipping at 0, so that row
                        // is skipped rather than throwing.
                        int.TryParse(row["DefaultShipAddress"].ToString(), out defaultShipping);
                    }
                    if(defaultShipping == 1)
                    {
                        Guid locDefShipBranch = row["ShippingBranchID"] == DBNull.Value ? Guid.Empty : new Guid(row["ShippingBranchID"].ToString());
                        string locDefShippingZone = row["ShipZone"] == DBNull.Value ? string.Empty : row["ShipZone"].ToString();
                        // The client's default row counts only if it names the same branch that
                        // was asked for and carries a non-empty zone name.
                        if (locDefShipBranch != Guid.Empty && locDefShipBranch == shippingBranchID && locDefShippingZone != string.Empty)
                        {
                            Guid szGuid = Guid.Empty;
                            
                            // The row stores the zone by name, so the name is looked up in the
                            // master zone list to get its GUID. There is no break, so if two zones
                            // share the name, the last one in the list wins.
                            foreach (ShippingZone sz in this.StandardLocalDataAccess.GetShippingZoneList())
                            {
                                if (sz.Name == locDefShippingZone)
                                {
                                    szGuid = sz.ShippingZoneID;
                                }
                            }
                            // The GUID found by name is also checked against the branch-to-zone
                            // mapping, so a zone the branch does not serve gives Guid.Empty.
                            // Example: for branch B and ShipZone "North" with ID Z, the result is
                            // Z only if the row (B, Z) exists.
                            if(szGuid != Guid.Empty) {
                                using (IDbConnection dbConn = CreateBraberen2ConnectionString(appConfig))
                                {
                                    if (dbConn != null)
                                    {
                                        dbConn.Open();
                                        using (DbCommand sysCmd = SQLToAccessHelper.GetSqlToAccesDbCommand(
                                            String.Format(@"SELECT SB2SZ.ShippingZoneID
                                                  FROM VALDENOR_ShippingBranchToShippingZone as SB2SZ where SB2SZ.ShippingBranchID ='{0}' and SB2SZ.ShippingZoneID ='{1}'", shippingBranchID.ToString(), szGuid.ToString())
                                                ,
                                            dbConn))
                                        {
                                            sysCmd.CommandType = CommandType.Text;
                                            using (DbDataReader reader = sysCmd.ExecuteReader())
                                            {
                                                if (reader.Read())
                                                {
                                                    defZone = szGuid;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return defZone;
        }

        /// <summary>
        /// Returns every non-NULL LockoutValue for the segment, which is matched against the Market
        /// column, within the zone. An empty list means no values, and NULL values are dropped.
        /// </summary>
        public List<string> GetLockoutValue(clsApplicationConfiguration appConfig, int businessSegmentID, Guid shippingZoneID) 
        {
            string sql = "SELECT LockoutValue FROM VALDENOR_LockoutValue WHERE Market = @Market AND ZoneID ='" + shippingZoneID.ToString() + "'";
            
            List<string> list = new List<string>();
            
            using (IDbConnection dbConn = CreateBraberen2ConnectionString(appConfig))
            {
                if (dbConn != null)
                {
                    dbConn.Open();
                    using (DbCommand sysCmd = SQLToAccessHelper.GetSqlToAccesDbCommand(sql, dbConn))
                    {
                        sysCmd.CommandType = CommandType.Text;
                        SQLToAccessHelper.AddParameterToCommandWithValue(sysCmd, "@Market", businessSegmentID);
                        using (DbDataReader reader = sysCmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                if (reader["LockoutValue"] != DBNull.Value)
                                {
                                    list.Add(reader["LockoutValue"].ToString());
                                }
                            }
                        }
                    }
                }
            }
            return list;
        }

        public double GetLockoutChargeRate(clsApplicationConfiguration appConfig, int businessSegmentID, string lockoutCode, Guid shippingZoneID)
        {
            // IFNULL(Inactive,0) = 0 treats a NULL Inactive as active, so only rows explicitly
            // marked inactive are left out.
            string sql = "SELECT Rate FROM VALDENOR_LockoutCharge WHERE Market = @Market AND Code = @Code AND ZoneID ='" + shippingZoneID.ToString() + "' AND IFNULL(Inactive,0) = 0";

            double retValue = 0.0;
            using (IDbConnection dbConn = CreateBraberen2ConnectionString(appConfig))
            {
                if (dbConn != null)
                {
                    dbConn.Open();
                    using (DbCommand sysCmd = SQLToAccessHelper.GetSqlToAccesDbCommand(sql, dbConn))
                    {
                        sysCmd.CommandType = CommandType.Text;
                        SQLToAccessHelper.AddParameterToCommandWithValue(sysCmd, "@Market", businessSegmentID);
                        SQLToAccessHelper.AddParameterToCommandWithValue(sysCmd, "@Code", lockoutCode);
                        using (DbDataReader reader = sysCmd.ExecuteReader())
                        {

                            // The loop skips rows with a NULL Rate and stops at the first non-NULL
                            // one. If there is none, 0.0 is returned, which looks the same as a
                            // stored rate of zero.
                            while (reader.Read())
                            {
                                if (reader["Rate"] != DBNull.Value)
                                {
                                    retValue = double.Parse(reader["Rate"].ToString());
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return retValue;
        }

        public bool ValidateStateText(clsApplicationConfiguration appConfig, string stateText)
        {
            // Unlike the other methods, this one uses the main local database and its own provider
            // type, not the Braberen2 file.
            DataProviderType dataProvider = DBFactory.GetDataProviderType(appConfig.LocalBrabeRenDatabase);
            bool result = false;

            // Matches the text against either the tax-code Name or its State column, so a full
            // state name and a short state code both validate. Only whether a row exists matters;
            // 'X' is never read.
            string sql = @"SELECT 'X' 
                                  FROM ClientsTaxCodes
                                  WHERE Name = @StateText OR State = @StateText";
            using (DbConnection connection = DBFactory.GetConnection(dataProvider, DBFactory.GetConnectionString(dataProvider, appConfig.LocalBrabeRenDatabase, DBFactory.GetPassword(dataProvider, appConfig.LocalBrabeRenDatabase))))
            {
                connection.Open();
                using (DbCommand sysCmd = DBFactory.GetCommand(dataProvider, sql, connection))
                {
                    sysCmd.CommandType = CommandType.Text;
                    DbParameter stateParam = sysCmd.CreateParameter();
                    stateParam.ParameterName = "@StateText";
                    // Null input is sent as an empty string instead of a database NULL. The query
                    // result then depends on whether an empty Name or State exists.
                    stateParam.Value = stateText ?? string.Empty;
                    // One parameter object serves both @StateText placeholders in the query.
                    sysCmd.Parameters.Add(stateParam);
                    using (DbDataReader reader = sysCmd.ExecuteReader())
                    {
                        // True as soon as one matching row exists. No more rows are read.
                        result = reader.Read();
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns null when the zone has no lead-time row. If there are several rows, only the
        /// first is used.
        /// </summary>
        public LeadTimeVariable GetLeadTimeVariable(clsApplicationConfiguration appConfig, Guid shippingZoneID)
        {
            LeadTimeVariable leadTimeVariable = null;
            // Default ShippingZone GUID should be passed to this method
            string sql = @"SELECT ShippingZoneID, ShipZoneName, DaysToBranch, DaysToSite, Sunday, Monday, Tuesday,
                                      Wednesday, Thursday, Friday, Saturday 
                                      FROM VALDENOR_LeadTimeVariables
                                      WHERE ShippingZoneID ='" + shippingZoneID.ToString() + "'";
            using (IDbConnection dbConn = CreateBraberen2ConnectionString(appConfig))
            {
                    // Unlike the earlier methods, this one and the ones after it open the
                    // connection without a null check.
                    dbConn.Open();
                    using (DbCommand sysCmd = SQLToAccessHelper.GetSqlToAccesDbCommand(sql, 
                                                                                       dbConn))
                    {
                        sysCmd.CommandType = CommandType.Text;
                        using (DbDataReader reader = sysCmd.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                leadTimeVariable = new LeadTimeVariable();
                                // Each column is converted without a DBNull check, so every column
                                // of a matching row must hold a value that converts.
                                leadTimeVariable.ShippingZoneID = new Guid(reader["ShippingZoneID"].ToString());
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
                            }
                        }
                    }
            }
            return leadTimeVariable;
        }

        /// <summary>
        /// Builds a map from price group to discount value for one client integration ID. It is
        /// empty if the client has no rows.
        /// </summary>
        public Dictionary<string, float> GetDiscounts(clsApplicationConfiguration appConfig, string IntegrationID)
        {
            Dictionary<string, float> dictDiscounts = new Dictionary<string, float>();
            using (IDbConnection dbConn = CreateBraberen2ConnectionString(appConfig))
            {
                dbConn.Open();
                using (DbCommand sysCmd = SQLToAccessHelper.GetSqlToAccesDbCommand(
                    "SELECT PriceGroup, DiscountValue FROM [IXNETRO_Discounts] WHERE ClientIntegrationID=@ClientIntegrationID", dbConn))
                {
                    sysCmd.CommandType = CommandType.Text;
                    SQLToAccessHelper.AddParameterToCommandWithValue(sysCmd, "@ClientIntegrationID", IntegrationID);
                    using (DbDataReader reader = sysCmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            string keyPriceGroup = reader["PriceGroup"].ToString();
                            // The value goes through its string form and is parsed with
                            // Convert.ToSingle, which uses the current culture's number format.
                            float value = System.Convert.ToSingle(reader["DiscountValue"].ToString());
                            // Dictionary.Add throws if the same PriceGroup appears twice for one
                            // integration ID, so the whole call fails rather than keeping either
                            // value.
                            dictDiscounts.Add(keyPriceGroup, value);
                        }
                    }
                }
            }
            return dictDiscounts;
        }
        
        /// <summary>
        /// True if at least one row exists for the client and price group. ExecuteScalar gives null
        /// when no row matches, which leaves the result false.
        /// </summary>
        public bool IsExistingDiscount(clsApplicationConfiguration appConfig, string IntegrationID, string priceGroup)
        {
            bool retVal = false;
            using (IDbConnection dbConn = CreateBraberen2ConnectionString(appConfig))
            {
                string sql = "SELECT 1 FROM [IXNETRO_Discounts] WHERE [ClientIntegrationID]=@ClientIntegrationID AND PriceGroup=@PriceGroup";                                                            
                dbConn.Open();
                using (DbCommand sysCmd = SQLToAccessHelper.GetSqlToAccesDbCommand(sql, dbConn))
                {
                    // Parameters are added before CommandType is set; that order has no effect,
                    // because both are in place before ExecuteScalar runs.
                    SQLToAccessHelper.AddParameterToCommandWithValue(sysCmd, "@ClientIntegrationID", IntegrationID);
                    SQLToAccessHelper.AddParameterToCommandWithValue(sysCmd, "@PriceGroup", priceGroup);    
                    sysCmd.CommandType = CommandType.Text;
                    object results = sysCmd.ExecuteScalar();
                    if (results != null && results != DBNull.Value)
                    {
                        retVal = true;                        
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Substring search on both SKU number and description, with both conditions required.
        /// Example: SKUNumber "12" and Description "" give patterns "%12%" and "%%", so any item
        /// whose ShortDesc contains "12" and whose LongDesc is not NULL is returned.
        /// </summary>
        public List<SKU> GetSKUs(clsApplicationConfiguration appConfig, string SKUNumber, string Description)
        {
            List<SKU> SKUList = new List<SKU>();
            using (IDbConnection dbConn = CreateBraberen2ConnectionString (appConfig))
            {
                dbConn.Open();
                using (DbCommand sysCmd = SQLToAccessHelper.GetSqlToAccesDbCommand(
                    "SELECT ShortDesc AS SKU, LongDesc AS Description\u200B FROM [VALDENOR_Item] WHERE [ShortDesc] LIKE @SKUNumber " +
                                                            "AND LongDesc LIKE @Description", dbConn))
                {
                    sysCmd.CommandType = CommandType.Text;
                    // String concatenation turns a null argument into "%%", the same as an empty
                    // string, so a null filter matches every non-NULL value.
                    SQLToAccessHelper.AddParameterToCommandWithValue(sysCmd, "@SKUNumber", "%" + SKUNumber + "%");
                    SQLToAccessHelper.AddParameterToCommandWithValue(sysCmd, "@Description", "%" + Description + "%");
                    using (DbDataReader reader = sysCmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            SKU sku = new SKU();
                            sku.SKUNumber = reader["SKU"].ToString();
                            sku.Description = reader["Description\u200B"].ToString();
                            SKUList.Add(sku);
                        }
                    }
                }
            }
            return SKUList;
        }

        /// <summary>
        /// Returns every ShortDesc in the item table, with no filter and in whatever order the
        /// database returns them.
        /// </summary>
        public List<string> GetAllSKUNumbers(clsApplicationConfiguration appConfig) 
        {
            List<string> SKUList = new List<string>();
            using (IDbConnection dbConn = CreateBraberen2ConnectionString(appConfig))
            {
                dbConn.Open();
                using (DbCommand sysCmd = SQLToAccessHelper.GetSqlToAccesDbCommand(
                    @"SELECT ShortDesc AS SKU FROM VALDENOR_Item", dbConn))
                {
                    sysCmd.CommandType = CommandType.Text;
                    using (DbDataReader reader = sysCmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            SKUList.Add(reader["SKU"].ToString());
                        }
                    }
                }
            }
            return SKUList;

            }

        /// <summary>
        /// Exact match on ShortDesc. Returns null when nothing matches, and only the first row when
        /// several do.
        /// </summary>
        public SKU GetSKUBySKUNumber(clsApplicationConfiguration appConfig, string SKUNumber)
        {
            SKU result = null;
            using (IDbConnection dbConn = CreateBraberen2ConnectionString(appConfig))
            {
                dbConn.Open();
                using (DbCommand sysCmd = SQLToAccessHelper.GetSqlToAccesDbCommand(
                    "SELECT ShortDesc AS SKU, LongDesc AS Description\u200B FROM [VALDENOR_Item] WHERE ShortDesc = @SKU", dbConn))
                {
                    SQLToAccessHelper.AddParameterToCommandWithValue(sysCmd, "@SKU", SKUNumber);
                    sysCmd.CommandType = CommandType.Text;
                    using (DbDataReader reader = sysCmd.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            result = new SKU();
                            result.SKUNumber = reader["SKU"].ToString();
                            // Reads the same escaped alias as GetSKUs, so a change to the SELECT
                            // alias has to be mirrored in both methods.
                            result.Description = reader["Description\u200B"].ToString();
                      
                        }
                    }
                }
            }
            return result;
        }
  





    }
}
