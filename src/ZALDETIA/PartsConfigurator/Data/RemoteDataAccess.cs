/*
 * Reads parts, part brands, part trees, tokens and client stock links from SQL Server, spread over
 * a core parts database and any additional parts databases that the core database lists.
 * Initialize must run first: it builds a map from additional database ID to connection info, with
 * key 0 for the core database, and then builds the security, brand, type and token restriction
 * strings that later queries append to their SQL. Many query methods loop over every mapped
 * database, open a fresh connection for each one, and merge the rows, tagging each result with the
 * AdditionalDatabaseID it came from. Methods that take a tree node, a part or a database ID
 * address only that one mapped database. Part lookups and searches go through GetPartList, which
 * assembles one SELECT, adds each database's own WHERE fragment, and can then load every part's
 * tree position.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Brands;
using ZALDETIA.PartsConfigurator;
using ZALDETIA.User;

namespace ZALDETIA.PartsConfigurator.Data
{
    /// <summary>
    /// Every query method reads state that only Initialize sets: the connection map, m_AppConfig
    /// and the restriction strings stay null until it runs, so the object has to be initialized
    /// before any lookup.
    /// </summary>
    public class RemoteDataAccess : IDataAccess
    {
        #region Private Members
        /// <summary>
        /// Maps an additional database ID to its connection and client/discount info. Key 0 is the
        /// core database passed to Initialize, and the other keys are IDs from the core database's
        /// AdditionalPartsDatabases table. Loops over Values visit each entry once, and lookups by
        /// key throw KeyNotFoundException for an ID that is not mapped.
        /// </summary>
        private Dictionary<int, PartsDatabaseInfo> m_AdditionalDatabaseIdToConnection;

        private bool m_DebugMode;
        private clsUser m_User = null;
        private PartsAppConfig m_AppConfig = null;
        /// <summary>
        /// SQL fragment built from the security XML and appended directly to Tree queries (root
        /// nodes, children, spacer children) and passed to the full-tree helpers.
        /// </summary>
        private string m_sSecurityRestrictionForTree;
        /// <summary>
        /// The search counterpart of the tree restriction. It is handed to
        /// GetBasePartSearchWhereClause for each database in GetPartList and ExtendedSearch.
        /// </summary>
        private string m_sSecurityRestrictionForSearch;
        /// <summary>
        /// Brand fragment appended to root-node queries and passed to both full-tree loaders. It is
        /// not used by GetTreeChildren or GetSpacerChildren.
        /// </summary>
        private string m_sBrandRestriction;
        /// <summary>
        /// Filled through the out parameter of DataAccessCommon.BrandRestriction. Besides going
        /// into the part search WHERE clause, a non-empty value makes GetPartList select PKBrandID.
        /// </summary>
        private string m_sBrandRestrictionForSearch; //variations on Restriction for Tree vs. for Searching: support different logic paths for the WebPartsConfigurator
        /// <summary>
        /// Stays empty unless the configurator behaves as Express. GetTreeChildren is the only
        /// method that appends it.
        /// </summary>
        private string m_sTypeRestriction;
        /// <summary>
        /// Set only when brands are enabled and otherwise left null. The PK brand name lookups and
        /// GetAdditionalDataBaseID(int) then return their empty, 0 results.
        /// </summary>
        private BrandList m_oBrands;
        /// <summary>
        /// Comma-separated part brand IDs, for example IDs 3, 7 and 9 give "3,7,9". It is empty
        /// when brands are disabled or no IDs were found, and GetPartList only checks whether it is
        /// empty.
        /// </summary>
        private string m_sPartBrandsToInclude;
        private bool m_bEnableBrands;
        /// <summary>
        /// True when the user's security XML grants PartsOnlyDealer. Tree and part queries then add
        /// AvailableForPartsOnlyDealer = 1, and the flag is passed to the shared where-clause and
        /// tree helpers.
        /// </summary>
        private bool _partsOnlyDealer;
        /// <summary>
        /// Token node ID resolved from the token name in Initialize. It stays 0 when no name is
        /// given or none matches, and a value above 0 with token filtering on makes GetPartList
        /// select PKBrandID.
        /// </summary>
        private int _tokenID;

        #endregion

        #region Constructor
        /// <summary>
        /// Leaves every field at its default; Initialize supplies the connection string, user,
        /// configuration and brand data before any query can run.
        /// </summary>
        public RemoteDataAccess()
        {
        }

        #endregion

        #region IDataAccess Members
        public bool DebugMode
        {
            get
            {
                return m_DebugMode;
            }
            set
            {
                m_DebugMode = value;
            }
        }

        /// <summary>
        /// Sets up all state in a fixed order. First it reads the parts-only flag and stores the
        /// settings, then it registers the core database as key 0 and reads the additional
        /// databases from it. Only after that does it build the brand lists, because
        /// GetPartBrandIDsForPKBrand and GetPartBrandIDsNotAssociatedPKBrand query every mapped
        /// database. The token lookup, which also searches every mapped database, comes last.
        /// DataBaseLocation is used directly as a SqlConnection connection string.
        /// </summary>
        public void Initialize(string DataBaseLocation, bool DebugMode, clsUser User, PartsAppConfig AppConfig,
            string SecurityXML, int CurrentPKBrandID, BrandList oBrands, bool EnableBrands,
            Func<List<int>> CustomAllowedBrand, ClientInfo client, DiscountInfoList discounts, string tokenName,
            bool vendorPKUsesVendorClients, Dictionary<string, ConfiguratorInfoByPKVendor> pkVendorConfiguratorInfoByBackendName)
        {
            #region Setup security variables
            // With a null user the flag keeps its current value, which is false on a new instance.
            // Note that this check reads User.SecurityXML, while the restriction strings below
            // come from the SecurityXML parameter.
            if (User != null)
            {
                _partsOnlyDealer = UserSecurityParser.ValidateSecurity(User.SecurityXML, "PartsOnlyDealer");
            }
            #endregion

            m_bEnableBrands = EnableBrands;
            m_DebugMode = DebugMode;
            m_User = User;
            m_AppConfig = AppConfig;
            m_sSecurityRestrictionForTree = DataAccessCommon.SecurityRestrictionForTree(SecurityXML);
            m_sSecurityRestrictionForSearch = DataAccessCommon.SecurityRestrictionForSearch(SecurityXML);
            m_AdditionalDatabaseIdToConnection = new Dictionary<int, PartsDatabaseInfo>();
            int iAdditionalDatabaseID;

            //Add Parts Database
            PartsDatabaseInfo pdbiParts = new PartsDatabaseInfo();
            pdbiParts.DatabaseConnectionString = DataBaseLocation;
            pdbiParts.SetClientInfoAndDiscounts(client, discounts, vendorPKUsesVendorClients,
                pkVendorConfiguratorInfoByBackendName);
            // Key 0 is the core database; GetPKVendorBackendNameForAddlDB and
            // GetAdditionalDataBaseID(string) always query this entry. Dictionary.Add throws
            // ArgumentException if an AdditionalPartsDatabases row also has ID 0 or two rows share
            // an ID.
            m_AdditionalDatabaseIdToConnection.Add(0, pdbiParts);

            #region Query for any AdditionalPartsDatabases in the core database
            // Runs against the core database only: column 1 (DatabaseName) names the catalog of
            // each additional database, and ID becomes its map key.
            string strSelectStatement = "Select ID, DatabaseName, PKVendorBackendName from AdditionalPartsDatabases";
            using (SqlConnection partsConnection = new SqlConnection(pdbiParts.DatabaseConnectionString))
            {
                partsConnection.Open();
                using (SqlCommand command = new SqlCommand(strSelectStatement, partsConnection))
                {
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Each additional database reuses the core connection settings
                            // (server, credentials, options) and changes only the catalog. For
                            // example, a core string with Initial Catalog=Core and a row whose
                            // DatabaseName is PartsB produce the same settings with Initial
                            // Catalog=PartsB.
                            SqlConnectionStringBuilder connectionStringBuilder =
                                new SqlConnectionStringBuilder(DataBaseLocation);
                            connectionStringBuilder.InitialCatalog = reader.GetString(1);

                            PartsDatabaseInfo pdbi = new PartsDatabaseInfo();
                            pdbi.DatabaseConnectionString = connectionStringBuilder.ToString();
                            iAdditionalDatabaseID = Convert.ToInt32(reader["ID"]);
                            pdbi.AdditionalDatabaseID = iAdditionalDatabaseID;
                            // When PKVendorBackendName is NULL, PKVendor stays unset, so
                            // GetAdditionalDataBaseID(int) can never resolve a brand to this
                            // database.
                            if (reader["PKVendorBackendName"] != DBNull.Value)
                                pdbi.PKVendor = Convert.ToString(reader["PKVendorBackendName"]);
                            pdbi.SetClientInfoAndDiscounts(client, discounts, vendorPKUsesVendorClients,
                            pkVendorConfiguratorInfoByBackendName);
                            m_AdditionalDatabaseIdToConnection.Add(iAdditionalDatabaseID, pdbi);
                        }
                    }
                }
            }
            #endregion

            #region Build brand restriction string
            // The PK brand part-brand list is used whenever a positive PK brand is given or brands
            // are enabled. With neither, the list stays null and BrandRestriction receives false
            // and null.
            bool bUseBrandsFromPK = false;
            List<int> lBrandsFromPKBrand = null;
            if (CurrentPKBrandID > 0)
            {
                bUseBrandsFromPK = true;
                // Collects the part brand IDs mapped to this PK brand from every database, so the
                // map has to be complete before this call.
                lBrandsFromPKBrand = GetPartBrandIDsForPKBrand(CurrentPKBrandID);
            }
            if (EnableBrands)
            {
                bUseBrandsFromPK = true;
                m_oBrands = oBrands;
                m_sPartBrandsToInclude = "";
                // The oBrands loop runs only when there is no current PK brand. With a positive
                // CurrentPKBrandID, only that brand's part brands make up the include list.
                if (CurrentPKBrandID <= 0)
                {
                    // The list starts with part brands that no PK brand claims, then gains each
                    // listed brand's part brands without repeats. For example, unmapped {1,2},
                    // brand A {2,5} and brand B {6} give {1,2,5,6}.
                    lBrandsFromPKBrand = GetPartBrandIDsNotAssociatedPKBrand();
                    //Add any PartBrandIDs from each brand associated with the PK
                    foreach (Brand oBrand in m_oBrands)
                    {
                        List<int> lPartBrandIDs = GetPartBrandIDsForPKBrand(oBrand.BrandID);
                        if (lPartBrandIDs != null && lPartBrandIDs.Count > 0)
                        {
                            foreach (int iPartBrandID in lPartBrandIDs)
                            {
                                if (!lBrandsFromPKBrand.Contains(iPartBrandID))
                                    lBrandsFromPKBrand.Add(iPartBrandID);
                            }
                        }
                    }
                }
                //Add any PartBrandIDs from each brand associated with the PK
                foreach (int iPartBrandID in lBrandsFromPKBrand)
                {
                    m_sPartBrandsToInclude += iPartBrandID.ToString() + ",";
                }
                // Drops the trailing comma, so "1,2,5,6," becomes "1,2,5,6". An empty list leaves
                // the string "" and skips the Substring.
                if (m_sPartBrandsToInclude.Length > 0)
                    m_sPartBrandsToInclude = m_sPartBrandsToInclude.Substring(0, m_sPartBrandsToInclude.Length - 1);
            }

            // The second argument is true when the configuration does not ask for all brands when
            // security names none. The out parameter fills the search variant of the restriction
            // in the same call.
            m_sBrandRestriction = DataAccessCommon.BrandRestriction(SecurityXML,
                (AppConfig.ReturnAllBrandsIfNoneSpecifiedInSecurity == false), bUseBrandsFromPK, lBrandsFromPKBrand, out m_sBrandRestrictionForSearch, CustomAllowedBrand);
            #endregion

            #region Build type restriction string
            m_sTypeRestriction = "";
            if (AppConfig.PartConfiguratorBehaviorType == PartConfiguratorBehaviorType.Express)
                m_sTypeRestriction = DataAccessCommon.TypeRestriction();
            #endregion

            // A null, empty or blank token name leaves _tokenID at its default of 0. Otherwise the
            // first database that has the name supplies the ID, and 0 is kept when none does.
            if (!string.IsNullOrWhiteSpace(tokenName))
            {
                //Get token id from name
                _tokenID = GetTokenNodeID(tokenName);
            }
        }

        /// <summary>
        /// Runs the GetPartBrandIDsForPKBrand stored procedure on every mapped database and
        /// concatenates the ID columns in map order. The same ID returned by two databases appears
        /// twice, and a PK brand with no mappings gives an empty list, never null.
        /// </summary>
        public List<int> GetPartBrandIDsForPKBrand(int iPkBrandID)
        {
            List<int> lPartBrandIDs = new List<int>();
            foreach (PartsDatabaseInfo pdi in m_AdditionalDatabaseIdToConnection.Values)
            {
                using (SqlConnection connection = new SqlConnection(pdi.DatabaseConnectionString))
                {
                    connection.Open();
                    using (SqlCommand command = new SqlCommand("GetPartBrandIDsForPKBrand", connection))
                    {
                        command.CommandType = CommandType.StoredProcedure;
                        command.Parameters.AddWithValue("@PKBrandID", iPkBrandID);
                        using (SqlDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                lPartBrandIDs.Add(Convert.ToInt32(reader["ID"]));
                            }
                            reader.Close();
                        }
                    }
                }
            }
            return lPartBrandIDs;
        }

        /// <summary>
        /// Queries only the named database and takes the PKBrandID from the first row. It returns 0
        /// when the procedure returns no rows, and an AdditionalID that is not mapped throws
        /// KeyNotFoundException.
        /// </summary>
        public int GetPKBrandID(int iPartBrandID, int iAdditionalID)
        {
            int iRet = 0;
            using (SqlConnection connection = new SqlConnection(m_AdditionalDatabaseIdToConnection[iAdditionalID].DatabaseConnectionString))
            {
                connection.Open();
                using (SqlCommand command = new SqlCommand("GetPKBrandID", connection))
                {
                    command.CommandType = CommandType.StoredProcedure;
                    command.Parameters.AddWithValue("@PartBrandID", iPartBrandID);
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            iRet = Convert.ToInt32(reader["PKBrandID"]);
                        }
                        reader.Close();
                    }
                }
            }
            return iRet;
        }

        /// <summary>
        /// Returns an empty string when brands were not loaded or the part brand has no PK brand
        /// (ID 0). Otherwise it returns the matching brand's BackendName, not a display name.
        /// </summary>
        public string GetPKBrandName(int iPartBrandID, int AdditionalID)
        {
            string strRet = string.Empty;
            if (m_oBrands != null)
            {
                int iPKBrandID = GetPKBrandID(iPartBrandID, AdditionalID);
                if (iPKBrandID > 0)
                {
                    strRet = GetPKBrandNameFromPKBrandID(iPKBrandID);
                }
            }
            return strRet;
        }

        /// <summary>
        /// Linear scan of the loaded brands that stops at the first BrandID match. IDs of 0 or
        /// below, an unloaded list or no match all give an empty string.
        /// </summary>
        public string GetPKBrandNameFromPKBrandID(int pkBrandID)
        {
            string strRet = string.Empty;
            if (m_oBrands != null && pkBrandID > 0)
            {
                foreach (Brand oBrand in m_oBrands)
                {
                    if (oBrand.BrandID == pkBrandID)
                    {
                        strRet = oBrand.BackendName;
                        break;
                    }
                }
            }
            return strRet;
        }

        /// <summary>
        /// Collects, from every mapped database, the IDs of part brands that have no row in
        /// PKBrandsToBrands. It reads with NOLOCK and allows 900 seconds per query, and duplicate
        /// IDs across databases are kept.
        /// </summary>
        public List<int> GetPartBrandIDsNotAssociatedPKBrand()
        {
            List<int> lPartBrandIDs = new List<int>();
            foreach (PartsDatabaseInfo pdi in m_AdditionalDatabaseIdToConnection.Values)
            {
                using (SqlConnection connection = new SqlConnection(pdi.DatabaseConnectionString))
                {
                    connection.Open();
                    string sSQL = "SELECT ID FROM Brands WITH (NOLOCK) WHERE ID NOT IN (SELECT BrandID FROM PKBrandsToBrands WITH (NOLOCK))";
                    using (SqlCommand command = new SqlCommand(sSQL, connection))
                    {
                        command.CommandType = CommandType.Text;
                        command.CommandTimeout = 900;
                        using (SqlDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                lPartBrandIDs.Add(Convert.ToInt32(reader["ID"]));
                            }
                            reader.Close();
                        }
                    }
                }
            }

            return lPartBrandIDs;
        }

        /// <summary>
        /// Get a single part for the given AdditionalID
        /// </summary>
        /// <param name="partID"></param>
        /// <param name="AdditionalID"></param>
        /// <returns></returns>
        public Part GetPart(int partID, int AdditionalID)
        {
            // The WHERE text is built from an int, so it needs no quoting. The private overload
            // then limits the search to this one database, stops at the first row, and loads the
            // tree position.
            return GetPart("Parts.ID = " + partID.ToString(), AdditionalID);
        }

        public List<Part> SelectByNumber(string PartNumber)
        {
            // Single quotes are doubled inside the literal, so O'Brien becomes 'O''Brien', and a
            // null number is searched as an empty string. All databases are searched with no
            // client filter, and each match gets its tree position loaded.
            string strWhere = " Parts.PartNumber = '" + (PartNumber ?? string.Empty).Replace("'", "''") + "'";
            return GetPartList(strWhere, null, null, false, true, true, string.Empty);
        }

        /// <summary>
        /// Same exact-number match, but limited to rows linked to the client, or also to
        /// MasterClientID when non-stock items are included. Each result's PartType is set from
        /// that client's stock link.
        /// </summary>
        public List<Part> SelectByNumber(string PartNumber, Guid clientID, bool includeNonStockItems)
        {
            string strWhere = " Parts.PartNumber = '" + (PartNumber ?? string.Empty).Replace("'", "''") + "'";
            return GetPartList(strWhere, null, clientID, false, true, includeNonStockItems, string.Empty);
        }

        /// <summary>
        /// Shared part loader. It builds one SELECT and ORDER BY for all databases, then for each
        /// database it adds that database's base WHERE fragment plus the optional client clause,
        /// runs the query, and maps each row to a Part tagged with the database ID. Where is raw
        /// SQL inserted after WHERE, and an empty value becomes 1=1. AdditionalID null means every
        /// database. singlePart keeps one row per database read, and loadTree adds parent tree
        /// nodes afterwards.
        /// </summary>
        private List<Part> GetPartList(string Where, int? AdditionalID, Guid? clientID, bool singlePart,
            bool loadTree, bool includeNonStockItems, string orderByCommand)
        {
            List<Part> lPart = new List<Part>();

            // Parts.* brings in every Parts column read by name below. The four TokenID aliases
            // let the reader choose the most specific level that has a token.
            string sPartQuery = "Parts.*, Brands.BrandName, Catalogs.CatalogName, Products.ProductName, " +
                "StylesShapes.StyleShapeName , Brands.TokenID as BToken, Catalogs.TokenID as CToken, Products.TokenID as PToken, StylesShapes.TokenID as SToken ";
            string sQueryFrom = "FROM Parts " +
                "LEFT JOIN Brands on Parts.BrandID = Brands.ID " +
                "LEFT JOIN Catalogs on Parts.CatalogID = Catalogs.ID " +
                "LEFT JOIN Products on Parts.ProductID = Products.ID " +
                "LEFT JOIN StylesShapes on Parts.StyleShapeID = StylesShapes.ID ";

            // The client join can repeat a part once per PartsToClients row that passes the WHERE.
            // The Stock subquery checks only the requested client, so master-client rows never
            // count as stock.
            if (clientID != null && clientID != Guid.Empty)
            {
                sQueryFrom += "LEFT OUTER JOIN PartsToClients ON Parts.ID = PartsToClients.PartID ";
                // Stock is 1 when the client has a stock-type row for the part, as in ExtendedSearch.
                sPartQuery += ", ISNULL((SELECT TOP 1 1 FROM PartsToClients PTC WHERE PTC.ClientID = @ClientID AND " +
                    "(PTC.PartType IS NULL OR PTC.PartType != @NonStockPartType) AND PTC.PartID = Parts.ID ),0) AS Stock ";
            }

            // && binds tighter than ||, so the last term is UseTokenFiltering together with a
            // positive token ID. When any of the three terms holds, PKBrandID is selected and
            // later copied onto each part.
            bool bGetPKBrandID = (!string.IsNullOrEmpty(m_sBrandRestrictionForSearch) ||
                                  (m_bEnableBrands && !string.IsNullOrEmpty(m_sPartBrandsToInclude)) || m_AppConfig.UseTokenFiltering == true && _tokenID > 0);
            if (bGetPKBrandID)
            {
                sPartQuery += " ,PKB.PKBrandID ";
                // This LEFT JOIN gives one row per PK brand mapping of a part's brand, and NULL
                // PKBrandID when the brand is unmapped.
                sQueryFrom += "LEFT JOIN PKBrandsToBrands PKB ON Parts.BrandID = PKB.BrandID ";
            }

            // An empty Where still yields "WHERE 1=1", so the client clause and the other appended
            // fragments that start with AND always follow a condition.
            string strQuery = string.IsNullOrEmpty(Where) ? string.Join(" ", "SELECT", sPartQuery, sQueryFrom, "WHERE 1=1")
                : string.Join(" ", "SELECT", sPartQuery, sQueryFrom, "WHERE", Where);

            #region Add the ORDERBY CLAUSE
            string ORDERBY = " ORDER BY ";
            string sql_order_by = string.Empty;

            // The client's own links sort ahead of master-client links, and any caller order
            // follows. For example, a client plus "Parts.PartNumber ASC" gives " ORDER BY
            // IIF(...) ASC, Parts.PartNumber ASC". No client gives " ORDER BY Parts.PartNumber
            // ASC", and neither gives no ORDER BY.
            if (clientID != null && clientID.Value != Guid.Empty)
                sql_order_by = ORDERBY + " IIF(PartsToClients.ClientID = @ClientID, 0, 1) ASC";

            if (string.IsNullOrEmpty(sql_order_by))
            {
                if (!string.IsNullOrEmpty(orderByCommand))
                    sql_order_by = ORDERBY + orderByCommand;
            }
            else
            {
                if (!string.IsNullOrEmpty(orderByCommand))
                    sql_order_by = sql_order_by + ", " + orderByCommand;
            }
            #endregion

            foreach (PartsDatabaseInfo pdi in m_AdditionalDatabaseIdToConnection.Values)
            {
                // Skips every database except the requested one; a null AdditionalID searches them
                // all.
                if (AdditionalID != null && pdi.AdditionalDatabaseID != AdditionalID)
                    continue;

                // The base fragment is rebuilt for each database because it is computed from that
                // database's PartsDatabaseInfo.
                StringBuilder sbWhere = DataAccessCommon.GetBasePartSearchWhereClause(_partsOnlyDealer, _tokenID, m_AppConfig.UseTokenFiltering, m_sSecurityRestrictionForSearch, m_sBrandRestrictionForSearch, pdi);

                // Parentheses trace: without non-stock items this gives "(ClientID = @ClientID AND
                // (PartType IS NULL OR NOT(...)))". With non-stock items and a master client it
                // gives "(ClientID = @ClientID OR ClientID = 'master')". With non-stock items and
                // no master client it gives "(ClientID = @ClientID )".
                if (clientID.GetValueOrDefault(Guid.Empty) != Guid.Empty)
                {
                    sbWhere.AppendLine(" AND (PartsToClients.ClientID = @ClientID ");
                    if (includeNonStockItems == false)
                        sbWhere.AppendLine(" AND (PartType IS NULL OR NOT(PartType = @NonStockPartType))) ");
                    else
                    {
                        if (MasterClientID != Guid.Empty)
                            sbWhere.AppendLine(" OR PartsToClients.ClientID = '" + MasterClientID.ToString() + "')");
                        else
                            sbWhere.AppendLine(" ) ");
                    }
                }

                using (SqlConnection connection = new SqlConnection(pdi.DatabaseConnectionString))
                {
                    connection.Open();
                    // Final text: SELECT list, FROM with joins, WHERE with the caller's condition,
                    // then the base fragment, the client clause and the ORDER BY.
                    string sCommand = strQuery + sbWhere.ToString() + sql_order_by;
                    using (SqlCommand command = new SqlCommand(sCommand, connection))
                    {
                        DataAccessCommon.AddRestrictionParameters(command);
                        command.CommandType = CommandType.Text;
                        if (clientID != null && clientID != Guid.Empty)
                        {
                            command.Parameters.AddWithValue("@ClientID", clientID.Value);
                        }
                        // Added only when the text mentions it, and a null configured type is sent
                        // as an empty string instead of null.
                        if (sCommand.Contains("@NonStockPartType"))
                            command.Parameters.AddWithValue("@NonStockPartType", (object)m_AppConfig.NonStockPartType ?? string.Empty);
                        using (SqlDataReader reader = command.ExecuteReader())
                        {
                            Part oPart = null;
                            while (reader.Read())
                            {
                                // Optional columns are copied only when non-NULL, so an absent
                                // value keeps the Part default. The direct (int), (string),
                                // (DateTime) and (bool) casts require those exact column types.
                                oPart = new Part(pdi.AdditionalDatabaseID);
                                oPart.PartID = (int)reader["ID"];
                                oPart.PartNumber = (string)reader["PartNumber"];
                                if (reader["BrandName"] != DBNull.Value)
                                    oPart.Brand = (string)reader["BrandName"];
                                if (reader["CatalogName"] != DBNull.Value)
                                    oPart.Catalog = (string)reader["CatalogName"];
                                if (reader["ProductName"] != DBNull.Value)
                                    oPart.Product = (string)reader["ProductName"];
                                if (reader["StyleShapeName"] != DBNull.Value)
                                    oPart.StyleShape = (string)reader["StyleShapeName"];
                                if (reader["BrandID"] != DBNull.Value)
                                    oPart.BrandID = (int)reader["BrandID"];
                                if (reader["CatalogID"] != DBNull.Value)
                                    oPart.CatalogID = (int)reader["CatalogID"];
                                if (reader["ProductID"] != DBNull.Value)
                                    oPart.ProductID = (int)reader["ProductID"];
                                if (reader["StyleShapeID"] != DBNull.Value)
                                    oPart.StyleShapeID = (int)reader["StyleShapeID"];
                                if (reader["PartExtendedDescription"] != DBNull.Value)
                                    oPart.Description = (string)reader["PartExtendedDescription"];
                                if (reader["UnitOfMeasure"] != DBNull.Value)
                                    oPart.UnitOfMeasure = (string)reader["UnitOfMeasure"];
                                if (reader["PartListPrice"] != DBNull.Value)
                                    oPart.ListPricePerUnit = Convert.ToSingle(reader["PartListPrice"]);
                                if (reader["PartListPriceAdder"] != DBNull.Value)
                                    oPart.ListPriceAdder = Convert.ToSingle(reader["PartListPriceAdder"]);
                                if (reader["AvailableDate"] != DBNull.Value)
                                    oPart.AvailableDate = (DateTime)reader["AvailableDate"];
                                if (reader["EndMfgDate"] != DBNull.Value)
                                    oPart.EndManufactureDate = (DateTime)reader["EndMfgDate"];
                                if (reader["ObsoleteDate"] != DBNull.Value)
                                    oPart.ObsoleteDate = (DateTime)reader["ObsoleteDate"];
                                if (reader["CutLengthAvailable"] != DBNull.Value)
                                    oPart.AllowsCutLength = (bool)reader["CutLengthAvailable"];
                                if (reader["FractionalQuantityAvailable"] != DBNull.Value)
                                    oPart.AllowsFractionalQuantity = (bool)reader["FractionalQuantityAvailable"];
                                if (reader["Configurable"] != DBNull.Value)
                                    oPart.Configurable = (bool)reader["Configurable"];
                                if (reader["DrawingImageSVG"] != DBNull.Value)
                                    oPart.ImageFileNameSVG = (string)reader["DrawingImageSVG"];
                                if (reader["DrawingImagePNG"] != DBNull.Value)
                                    oPart.ImageFileNamePNG = (string)reader["DrawingImagePNG"];
                                // The most specific non-NULL token wins: style/shape, then
                                // product, then catalog, then brand. For example, SToken NULL,
                                // PToken 12 and CToken 4 give TokenID 12.
                                if (reader["SToken"] != DBNull.Value)
                                    oPart.TokenID = (int)reader["SToken"];
                                else if (reader["PToken"] != DBNull.Value)
                                    oPart.TokenID = (int)reader["PToken"];
                                else if (reader["CToken"] != DBNull.Value)
                                    oPart.TokenID = (int)reader["CToken"];
                                else if (reader["BToken"] != DBNull.Value)
                                    oPart.TokenID = (int)reader["BToken"];
                                if (reader["DXFFileName"] != DBNull.Value)
                                    oPart.StockUnitDXFImage = (string)reader["DXFFileName"];
                                if (reader["PPXFileName"] != DBNull.Value)
                                    oPart.StockUnitPPXName = (string)reader["PPXFileName"];
                                if (reader["DiscountName"] != DBNull.Value)
                                    oPart.DiscountName = (string)reader["DiscountName"];
                                if (reader["CutLengthUnitOfMeasure"] != DBNull.Value)
                                    oPart.CutLengthUnitOfMeasure = reader["CutLengthUnitOfMeasure"].ToString();
                                // The stored number is read as a byte and cast to
                                // PartUnitOfMeasureSource, so it must fit in 0 to 255.
                                if (reader["PricingUnitOfMeasureSource"] != DBNull.Value)
                                    oPart.PricingUnitOfMeasureSource = (PartUnitOfMeasureSource)Convert.ToByte(reader["PricingUnitOfMeasureSource"]);
                                if (reader["StockLength"] != DBNull.Value)
                                    oPart.StockLength = Convert.ToSingle(reader["StockLength"]);
                                if (reader["LeadTime"] != DBNull.Value)
                                    oPart.LeadTime = (int)reader["LeadTime"];
                                if (reader["ReplacementItemMasterCode"] != DBNull.Value)
                                    oPart.ReplacementItemMasterCode = Convert.ToString(reader["ReplacementItemMasterCode"]);
                                if (reader["DiscountCodeName"] != DBNull.Value)
                                    oPart.DiscountCodeName = Convert.ToString(reader["DiscountCodeName"]);
                                if (reader["IntegrationID"] != DBNull.Value)
                                    oPart.IntegrationID = Convert.ToString(reader["IntegrationID"]);
                                // With a client filter, the part is a stock part only when the
                                // client stocks it; non-stock and master-client parts are not.
                                if (clientID != null && clientID != Guid.Empty)
                                {
                                    oPart.PartType = Convert.ToInt32(reader["Stock"]) == 1 ? PartType.StockPart : PartType.NonStockPart;
                                }
                                if (bGetPKBrandID)
                                {
                                    if (reader["PKBrandID"] != DBNull.Value)
                                        oPart.PKBrandID = Convert.ToInt32(reader["PKBrandID"]);
                                }
                                lPart.Add(oPart);
                                // The break only ends the reader loop for the current database.
                                // Without an AdditionalID, singlePart can still return one part
                                // per database.
                                if(singlePart)
                                    break;
                            }
                        }
                    }
                }
            }


            // Tree lookup uses the database each part was read from.
            if (loadTree)
            {
                // Each part triggers its own position query and a full tree read of its database,
                // so a list of N parts costs at least 2N extra tree round trips. The position may
                // be null when the part has no active tree link.
                foreach (Part oPart in lPart)
                {
                    List<ListTreeParent> ltp = GetPartTreePosition(oPart.PartID, oPart.AdditionalDatabaseID);
                    List<PartTreeNode> lptn = GetAllTreeNodes(oPart.AdditionalDatabaseID);
                    DataAccessCommon.BuildPartParentTreeNodes(oPart, ltp, lptn);
                }
            }
            return lPart;
        }

        /// <summary>
        /// Returns the first part found in the one database, or null when nothing matches.
        /// </summary>
        private Part GetPart(string Where, int AdditionalID)
        {
            List<Part> lPart = GetPartList(Where, AdditionalID, null, true, true, true, string.Empty);
            if (lPart.Count > 0)
            {
                return lPart[0];
            }
            return null;
        }

        /// <summary>
        /// Every part in every database that passes the base restrictions, with no client filter,
        /// no ordering and no tree loading.
        /// </summary>
        public List<Part> GetAllParts()
        {
            return GetPartList("1=1", null, null, false, false, true, string.Empty);
        }

        /// <summary>
        /// For each database this builds a SELECT with a Stock column, adds a stock-option clause,
        /// the option filters from BuildPartSearchOptionsWhereClause and the base security/brand
        /// fragment, then appends each row through LoadPartSearchData. The ORDER BY applies inside
        /// each database, and results are concatenated in map order.
        /// </summary>
        public PartSearchResults ExtendedSearch(PartSearchOptions options)
        {
            PartSearchResults results = new PartSearchResults();

            #region Build Where clause and get names of passed in values
            foreach (PartsDatabaseInfo pdi in m_AdditionalDatabaseIdToConnection.Values)
            {
                string strSelectStatement = "SELECT Parts.ID, Parts.PartNumber, Parts.PartExtendedDescription, Brands.BrandName, Catalogs.CatalogName, " +
                    "Products.ProductName, StylesShapes.StyleShapeName, Parts.AvailableDate, Parts.EndMfgDate, Parts.ObsoleteDate ";

                // Unlike GetPartList, only a null ClientID counts as no client; Guid.Empty still
                // adds the client subquery and filters. Without a client, every row reports Stock
                // 1.
                if (options.ClientID != null)
                {
                    strSelectStatement += ", ISNULL((SELECT TOP 1 1 FROM PartsToClients WHERE ClientID = @ClientID AND " +
                        "(PartType IS NULL OR PartType != @NonStockPartType) AND PartID = Parts.ID ),0) AS Stock ";
                }
                else
                {
                    strSelectStatement += ", 1 AS Stock ";
                }

                string strFromClause = " FROM Parts LEFT JOIN Brands ON Parts.BrandID = Brands.ID " +
                    "LEFT JOIN Catalogs ON Parts.CatalogID = Catalogs.ID LEFT JOIN Products ON Parts.ProductID = Products.ID " +
                    "LEFT JOIN StylesShapes ON Parts.StyleShapeID = StylesShapes.ID ";

                string strWhereClause;
                
                string strOrderByClause = " ORDER BY Brands.BrandName, Catalogs.CatalogName, Products.ProductName, StylesShapes.StyleShapeName";
                Dictionary<string, object> args;

                if (options.ClientID != null)
                {
                    switch (options.StockOption)
                    {
                        // Stock: only parts the client links with a PartType that is NULL or not
                        // the non-stock type.
                        case StockItemSearchOption.Stock:
                            strWhereClause = " WHERE 1=1" + " AND (Parts.ID IN (SELECT PartID FROM PartsToClients WHERE ClientID = @ClientID " +
                                    "AND (PartType IS NULL OR NOT(PartType = @NonStockPartType)))) ";
                            break;
                        // NonStock: parts the client links as non-stock. With a master client, it
                        // also includes parts the master client links that the client has no row
                        // for at all; the extra parentheses close the group opened after the first
                        // AND.
                        case StockItemSearchOption.NonStock:
                            strWhereClause = " WHERE 1=1" + " AND (Parts.ID IN (SELECT PartID FROM PartsToClients WHERE ClientID = @ClientID AND " +
                                    "PartType = @NonStockPartType)";
                            if (MasterClientID != Guid.Empty)
                            {
                                strWhereClause += " OR ((Parts.ID IN (SELECT PartID FROM PartsToClients WHERE (ClientID = '" + MasterClientID.ToString() + "' )))";
                                strWhereClause += " AND (Parts.ID NOT IN (SELECT PartID FROM PartsToClients WHERE (ClientID = @ClientID ))))";
                            }
                            strWhereClause += " ) ";
                            break;
                        // NonStockAndStock: any part the client links, plus any part the master
                        // client links when one is set.
                        case StockItemSearchOption.NonStockAndStock:
                            strWhereClause = " WHERE 1=1" + " AND (Parts.ID IN (SELECT PartID FROM PartsToClients WHERE ClientID = @ClientID) ";
                            if (MasterClientID != Guid.Empty)
                            {
                                strWhereClause += " OR (Parts.ID IN (SELECT PartID FROM PartsToClients WHERE ClientID = '" +
                                    MasterClientID.ToString() + "' )) ";
                            }
                            strWhereClause += ")";
                            break;
                        // Any other option applies no stock filter, although Stock is still
                        // computed for the client.
                        default:
                            strWhereClause = " WHERE 1=1";
                            break;
                    }
                }
                else
                {
                    strWhereClause = " WHERE 1=1";
                }

                // Appends the option conditions and returns their parameter values in args; each
                // pair is added to the command below under its key.
                strWhereClause += DataAccessCommon.BuildPartSearchOptionsWhereClause(options, out args);

                StringBuilder strWhereFragment = DataAccessCommon.GetBasePartSearchWhereClause(_partsOnlyDealer, _tokenID, m_AppConfig.UseTokenFiltering, m_sSecurityRestrictionForSearch, m_sBrandRestrictionForSearch, pdi);

                #endregion

                #region Execute Query
                using (SqlConnection connection = new SqlConnection(pdi.DatabaseConnectionString))
                {
                    connection.Open();
                    string sCommand = strSelectStatement + strFromClause + strWhereClause + strWhereFragment.ToString() + strOrderByClause;
                    using (SqlCommand command = new SqlCommand(sCommand, connection))
                    {
                        DataAccessCommon.AddRestrictionParameters(command);
                        if (options.ClientID != null)
                        {
                            command.Parameters.AddWithValue("@ClientID", options.ClientID.Value);
                            // @NonStockPartType is added only with a client, since only the client
                            // clauses and the Stock subquery reference it.
                            if (command.CommandText.Contains("@NonStockPartType"))
                                command.Parameters.AddWithValue("@NonStockPartType", m_AppConfig.NonStockPartType);
                        }

                        foreach(KeyValuePair<string,object> kvp in args)
                        {
                            command.Parameters.AddWithValue(kvp.Key, kvp.Value);
                        }

                        using (SqlDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // Each row is read by DataAccessCommon and tagged with the
                                // database it came from.
                                results.Add(DataAccessCommon.LoadPartSearchData(reader, pdi.AdditionalDatabaseID));
                            }
                        }
                    }
                }
                #endregion
            }

            return results;
        }

        /// <summary>
        /// Runs a keyword search over part numbers and descriptions in every database through
        /// GetPartList without tree loading, sorts the results, and then, when tree nodes are
        /// given, keeps only parts under those nodes' subtrees in their own database. Tree nodes
        /// are grouped by database first because tree IDs are only meaningful inside one database.
        /// </summary>
        public List<Part> RunWebBraberenSearch(PartsAppConfig oPartsAppConfig, PartSearchOptions SearchCriteria, string baseImagePath)
        {
            List<Part> oParts = new List<Part>();

            Dictionary<int, HashSet<int>> partQueryTreeIds = null;
            List<int> distinctPartQueryTreeIds = new List<int>();

            // A non-null but empty node list still switches filtering on. No database then has
            // IDs, so every part is filtered out and the result is empty.
            bool specifiedTreeNodes = SearchCriteria.PartTreeNodes != null;
            // SQL ordering is used only for a single database; filtering by nodes recomputes this
            // from the number of databases the nodes name.
            bool singleDatabaseSearch = m_AdditionalDatabaseIdToConnection.Keys.Count == 1;

            #region SetUp Tree node filtering
            if (specifiedTreeNodes)
            {
                partQueryTreeIds = new Dictionary<int, HashSet<int>>();
                foreach (PartTreeNode p in SearchCriteria.PartTreeNodes)
                {
                    if (!partQueryTreeIds.TryGetValue(p.AdditionalDatabaseID, out HashSet<int> treeIds))
                    {
                        treeIds = new HashSet<int>();
                        partQueryTreeIds[p.AdditionalDatabaseID] = treeIds;
                    }

                    foreach (int treeId in p.TreeIDs)
                    {
                        // A node whose only ID is int.MinValue + 1 still registers its database
                        // with an empty set. That database then takes part in filtering but
                        // matches no parts.
                        if (treeId != int.MinValue + 1)
                        {
                            if (!treeIds.Contains(treeId))
                            {
                                treeIds.Add(treeId);
                                // This list keeps each ID only the first time it appears for a
                                // database. The same number under two databases is still added
                                // twice.
                                distinctPartQueryTreeIds.Add(treeId);
                            }
                        }
                    }
                }

                // For example, nodes from databases 0 and 3 give two keys, so ordering is done in
                // memory even when the map has more databases.
                singleDatabaseSearch = partQueryTreeIds.Count == 1;
            }
            #endregion

            #region Set Up Parts SQL Where Statement
            List<string> partNumberAndDescWhereStatement = new List<string>();
            string strPartNumber = SearchCriteria.PartNumber;
            if (!string.IsNullOrEmpty(strPartNumber))
            {
                // Each space-separated word becomes its own LIKE, and all words from number and
                // description are ANDed. For example, number "AB 12" gives PartNumber LIKE '%AB%'
                // AND PartNumber LIKE '%12%'.
                foreach (string partNum in strPartNumber.Split(' '))
                {
                    string partWhereNum = partNum.Trim();
                    if (!string.IsNullOrEmpty(partWhereNum))
                    {
                        partNumberAndDescWhereStatement.Add("Parts.PartNumber LIKE '%" + SQLHelper.MakeStringLiteralSafeForSQLLikeClause(partWhereNum) + "%'");
                    }
                }
            }
            string strDescription = SearchCriteria.Description;
            if (!string.IsNullOrEmpty(strDescription))
            {
                foreach (string descriptionSpace in strDescription.Split(' '))
                {
                    string descriptionNoSpace = descriptionSpace.Trim();
                    if (!string.IsNullOrEmpty(descriptionNoSpace))
                    {
                        partNumberAndDescWhereStatement.Add("Parts.PartExtendedDescription LIKE '%" + SQLHelper.MakeStringLiteralSafeForSQLLikeClause(descriptionNoSpace) + "%'");
                    }
                }
            }
            #endregion

            #region Set Up Parts SQL Order By Statement
            string sPartOrderBy = string.Empty;
            // GetPartList concatenates per-database lists, so a SQL order holds only inside each
            // database. Orders other than PartID are re-sorted in memory below; PartID order
            // across several databases stays in per-database blocks.
            if (singleDatabaseSearch)
            {
                string OrderBy = string.Empty;
                switch (SearchCriteria.OrderBy)
                {
                    case PartSearchOrderBy.PartID:
                        OrderBy = "ID";
                        break;
                    case PartSearchOrderBy.Description:
                        OrderBy = "PartExtendedDescription";
                        break;
                    case PartSearchOrderBy.PartNumber:
                        OrderBy = "PartNumber";
                        break;
                }

                // For example, PartNumber order descending gives "Parts.PartNumber DESC".
                OrderBy += " " + (SearchCriteria.OrderByAscending == true ? "ASC" : "DESC");

                sPartOrderBy = "Parts." + OrderBy;
            }
            #endregion

            #region Set Up Part Where Statement
            string sPartWhere = string.Empty;
            if (partNumberAndDescWhereStatement.Count > 0)
            {
                // With no words the clause stays empty, and GetPartList falls back to WHERE 1=1,
                // so every part passing the base restrictions is returned.
                sPartWhere = string.Join(" AND ", partNumberAndDescWhereStatement);
            }
            #endregion

            //Pull back ALL matching parts
            oParts = GetPartList(sPartWhere, null, null, false, false, false, sPartOrderBy);

            // PartID order relies on the SQL ORDER BY alone; every other order is applied by
            // PartListSorter over the whole merged list.
            if (SearchCriteria.OrderBy != PartSearchOrderBy.PartID)
            {
                oParts.Sort(new PartListSorter(SearchCriteria.OrderBy, SearchCriteria.OrderByAscending));
            }

            //Filter before loading all relationships
            if (specifiedTreeNodes)
            {
                List<Part> filteredParts = new List<Part>();

                // Each database's tree is read separately, and only that database's tree IDs and
                // parts are matched. Matches are kept once each, in the sorted order of oParts.
                foreach (PartsDatabaseInfo pdi in m_AdditionalDatabaseIdToConnection.Values)
                {
                    // A database that none of the requested nodes belongs to is skipped, so none
                    // of its parts survive the filter.
                    if (!partQueryTreeIds.TryGetValue(pdi.AdditionalDatabaseID, out HashSet<int> dbTreeIds))
                        continue;
                    // Only this database's parts are matched, so an equal PartID from another
                    // database cannot be picked up.
                    List<Part> dbParts = oParts.FindAll(x => x.AdditionalDatabaseID == pdi.AdditionalDatabaseID);
                    Dictionary<int, List<int>> parentAndChildTreeIDs = new Dictionary<int, List<int>>();

                    #region Currently used to break a subtree down by node.
                    using (SqlConnection connection = new SqlConnection(pdi.DatabaseConnectionString))
                    {
                        connection.Open();
                        // One command object serves every query on this connection; each helper
                        // replaces CommandText and disposes its reader before the next query runs.
                        using (SqlCommand command = connection.CreateCommand())
                        {
                            //Get everythng in the database
                            parentAndChildTreeIDs = GetParentChildTreeIds(command);
                            
                            //Iterate the Tree Nodes.
                            foreach (int treeId in dbTreeIds)
                            {
                                // Collects parts linked to this node and, recursively, to all its
                                // descendants, using the parent/child map read once above.
                                List<Part> addParts = FetchPartsByTreeId(command, treeId, dbParts, parentAndChildTreeIDs);
                                if (addParts != null && addParts.Count > 0)
                                {
                                    filteredParts.AddRange(addParts);
                                }
                            }
                        }
                    }
                    #endregion
                }
                HashSet<Part> matchedParts = new HashSet<Part>(filteredParts);
                oParts = oParts.FindAll(matchedParts.Contains);
            }
            return oParts;
        }

        /// <summary>
        /// Depth-first walk of one subtree. It queries Tree2Parts for the current node, keeps the
        /// search results whose PartID is linked there, then recurses into each child from the
        /// prefetched map. A part linked to several visited nodes is returned once per link; the
        /// caller's final FindAll over the sorted list removes those repeats. For example, node 10
        /// linking part 7 with child 11 linking part 5 returns [7, 5].
        /// </summary>
        private List<Part> FetchPartsByTreeId(SqlCommand partsCommand, int treeId, List<Part> partsList, Dictionary<int, List<int>> parentChildTreeIds)
        {
            List<Part> partsFound = new List<Part>();


            // One query per visited node, so a subtree of N nodes issues N Tree2Parts queries on
            // the shared command.
            Dictionary<int, HashSet<int>> treeToPartId = GetTreeToPartsFromTreeId(partsCommand, treeId);

            List<int> childTreeIds = new List<int>();

            // A node with no children has no key in the map and adds no recursion.
            if (parentChildTreeIds.ContainsKey(treeId))
            {
                if (parentChildTreeIds.TryGetValue(treeId, out List<int>  childList))
                {
                    if (childList != null && childList.Count > 0)
                    {
                        childTreeIds.AddRange(childList);
                    }
                }
            }

            HashSet<int> hashSet = new HashSet<int>();
            // When the node has no part links, TryGetValue leaves hashSet null and the loop is
            // skipped.
            if (treeToPartId.TryGetValue(treeId, out hashSet))
            {
                foreach(int partId in hashSet)
                {
                    // Linked parts that the keyword search did not return are ignored, since only
                    // parts already in the list can be added.
                    Part part = partsList.Find(x => x.PartID == partId);
                    if (part != null)
                    {
                        partsFound.Add(part);
                    }
                }
            }

            foreach (int childTreeId in childTreeIds)
            {
                List<Part> addParts = FetchPartsByTreeId(partsCommand, childTreeId, partsList, parentChildTreeIds);
                if (addParts != null && addParts.Count > 0)
                {
                    partsFound.AddRange(addParts);
                }
            }
            return partsFound;
        }

        /// <summary>
        /// Reads every Tree row, whatever its status, into a map from ParentID to child IDs. Root
        /// nodes end up under key 0 when their ParentID is 0, as the root-node query expects. The
        /// (int) casts require non-NULL ID and ParentID values.
        /// </summary>
        private Dictionary<int,List<int>> GetParentChildTreeIds(SqlCommand selectCommand)
        {
            Dictionary<int, List<int>> dictionaryOfResults = new Dictionary<int, List<int>>();

            selectCommand.CommandText = "SELECT ID, ParentID FROM Tree;";
            using (SqlDataReader redSqlDataReader = selectCommand.ExecuteReader())
            {
                while (redSqlDataReader.Read())
                {
                    int id = (int)redSqlDataReader["ID"];
                    int parentId = (int)redSqlDataReader["ParentID"];

                    if (dictionaryOfResults.ContainsKey(parentId))
                    {
                        dictionaryOfResults[parentId].Add(id);
                    }
                    else
                    {
                        dictionaryOfResults.Add(parentId, new List<int>() { id });
                    }
                }
            }
            return dictionaryOfResults;
        }

        /// <summary>
        /// The result has at most one key, the given tree ID. Repeated links to the same part
        /// collapse inside the HashSet.
        /// </summary>
        private Dictionary<int, HashSet<int>> GetTreeToPartsFromTreeId(SqlCommand selectCommand, int givenTreeId)
        {
            Dictionary<int, HashSet<int>> dictionaryOfResults = new Dictionary<int, HashSet<int>>();

            selectCommand.CommandText = "SELECT TreeId, PartId FROM Tree2Parts WHERE TreeId = ";
            selectCommand.CommandText += givenTreeId.ToString();

            using (SqlDataReader redSqlDataReader = selectCommand.ExecuteReader())
            {
                while (redSqlDataReader.Read())
                {
                    int treeId = (int)redSqlDataReader["TreeId"];
                    int partId = (int)redSqlDataReader["PartId"];

                    if (dictionaryOfResults.ContainsKey(treeId))
                    {
                        dictionaryOfResults[treeId].Add(partId);
                    }
                    else
                    {
                        dictionaryOfResults.Add(treeId, new HashSet<int>() { partId });
                    }
                }
            }

            return dictionaryOfResults;
        }

        /// <summary>
        /// Passes every mapped database and the requested ID to the shared full-tree loader, then
        /// flattens spacer nodes in the returned list before handing it back.
        /// </summary>
        public List<PartTreeNode> GetAllTreeNodes(int AdditionalDatabaseID)
        {
            List<PartTreeNode> listPTN = DataAccessCommon.GetFullTree(m_AdditionalDatabaseIdToConnection.Values,
                m_sBrandRestriction, _tokenID, m_AppConfig.UseTokenFiltering, m_sSecurityRestrictionForTree, _partsOnlyDealer, false, false, AdditionalDatabaseID);
            DataAccessCommon.FlattenSpacerNodes(listPTN);
            return listPTN;
        }

        /// <summary>
        /// For each database this selects active root nodes (ParentID 0, Status 0) with the dealer,
        /// token, security and brand restrictions, and then any client-group brand exclusions. The
        /// nodes are ordered by Label within each database, and the combined list holds one block
        /// per database in map order.
        /// </summary>
        public List<PartTreeNode> GetTreeRootNodes()
        {
            List<PartTreeNode> rootPartTreeNodes = new List<PartTreeNode>();
            string sql;
            foreach (PartsDatabaseInfo pdi in m_AdditionalDatabaseIdToConnection.Values)
            {
                sql = "SELECT ID, Label, ParentID, ImageLocation, ImageToolTip, QuestionName FROM Tree WHERE ParentID = 0";
                sql += " AND Status = 0";
                if (_partsOnlyDealer)
                {
                    sql += " AND AvailableForPartsOnlyDealer = 1";
                }
                if (m_AppConfig.UseTokenFiltering)
                {
                    sql += DataAccessCommon.TokenRestrictionForTree(_tokenID);
                }
                sql += m_sSecurityRestrictionForTree;
                sql += m_sBrandRestriction;

                string BrandExclusionsForClientGrouping = string.Empty;
                // Reloads the exclusion list into this database's info on every call, then turns
                // it into an ID filter. For example, exclusions {4,9} give " AND ID IN (SELECT
                // TreeID FROM Brands WHERE ID NOT IN (4,9))". That keeps only root nodes that are
                // the tree node of a brand not excluded, so roots tied to no brand drop out too.
                DataAccessCommon.LoadBrandsExcludedByClientGroup(pdi);
                if (pdi.BrandExclusionsForClientGrouping != null && pdi.BrandExclusionsForClientGrouping.Count > 0)
                {
                    BrandExclusionsForClientGrouping =
                        " AND ID IN (SELECT TreeID FROM Brands WHERE ID NOT IN (" + string.Join<int>(",", pdi.BrandExclusionsForClientGrouping) +
                        "))";
                }
                sql += BrandExclusionsForClientGrouping;
                sql += "ORDER BY Label";

                rootPartTreeNodes.AddRange(DataAccessCommon.QueryTreeNodes(sql, pdi));
            }
            return rootPartTreeNodes;
        }

        /// <summary>
        /// Loads the whole tree from every mapped database with the brand, token, security and
        /// dealer restrictions; the two true flags and the absence of a database ID differ from
        /// GetAllTreeNodes.
        /// </summary>
        public List<PartTreeNode> GetFullTree()
        {
            return DataAccessCommon.GetFullTree(m_AdditionalDatabaseIdToConnection.Values,
                m_sBrandRestriction, _tokenID, m_AppConfig.UseTokenFiltering, m_sSecurityRestrictionForTree, _partsOnlyDealer, true, true);
        }

        /// <summary>
        /// The same TreeID is looked up in every database, so groups from another database whose
        /// tree happens to use that number are included. NULL names are skipped.
        /// </summary>
        public List<string> GetProductGroups(int TreeID)
        {
            List<string> strGroups = new List<string>();
            string sql = "Select Name from ProductGroupsToPartTree where TreeID = @TreeID";
            string groupName;
            foreach (PartsDatabaseInfo pdi in m_AdditionalDatabaseIdToConnection.Values)
            {
                using (SqlConnection connection = new SqlConnection(pdi.DatabaseConnectionString))
                {
                    connection.Open();
                    using (SqlCommand command = new SqlCommand(sql, connection))
                    {
                        command.Parameters.AddWithValue("@TreeID", TreeID);

                        using (SqlDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                if (reader["Name"] != DBNull.Value)
                                {
                                    groupName = reader["Name"].ToString();
                                    strGroups.Add(groupName);
                                }
                            }
                        }
                    }
                }
            }

            return strGroups;
        }
        /// <summary>
        /// Queries only the parent's database for active children. The type restriction is applied
        /// only here, and children are ordered by Type and then Label. A parent whose database is
        /// not mapped throws KeyNotFoundException.
        /// </summary>
        public List<PartTreeNode> GetTreeChildren(PartTreeNode parent)
        {
            string sql = "SELECT ID, Label, ParentID, ImageLocation, ImageToolTip, QuestionName " +
                "FROM Tree WHERE ";

            sql += DataAccessCommon.ParentRestrictionForTree(parent);
            sql += " AND Status = 0";
            if (_partsOnlyDealer)
            {
                sql += " AND AvailableForPartsOnlyDealer = 1";
            }
            if (m_AppConfig.UseTokenFiltering)
            {
                sql += DataAccessCommon.TokenRestrictionForTree(_tokenID);
            }
            sql += m_sSecurityRestrictionForTree;
            sql += m_sTypeRestriction;
            sql += " ORDER BY Type, Label";

            return DataAccessCommon.QueryTreeNodes(sql, m_AdditionalDatabaseIdToConnection[parent.AdditionalDatabaseID]);
        }

        /// <summary>
        /// Like GetTreeChildren but keeps only Type 0 nodes, ordered by Label, and applies no type
        /// restriction.
        /// </summary>
        public List<PartTreeNode> GetSpacerChildren(PartTreeNode parent)
        {
            string sql = "SELECT ID, Label, ParentID, ImageLocation, ImageToolTip, QuestionName " +
                "FROM Tree WHERE ";
            sql += DataAccessCommon.ParentRestrictionForTree(parent);
            sql += " AND Status = 0";
            if (_partsOnlyDealer)
            {
                sql += " AND AvailableForPartsOnlyDealer = 1";
            }
            if (m_AppConfig.UseTokenFiltering)
            {
                sql += DataAccessCommon.TokenRestrictionForTree(_tokenID);
            }
            sql += m_sSecurityRestrictionForTree;
            sql += " AND Type=0"; //spacer
            sql += " ORDER BY Label";

            return DataAccessCommon.QueryTreeNodes(sql, m_AdditionalDatabaseIdToConnection[parent.AdditionalDatabaseID]);
        }

        /// <summary>
        /// Get the parts for a tree node (property, target, or window group)
        /// </summary>
        /// <remarks>
        /// the PartID is set for each node as well.
        /// </remarks>
        /// <param name="parent"></param>
        /// <returns></returns>
        public List<PartTreeNode> GetChildParts(PartTreeNode parent)
        {
            // Window groups never have part children here, so an empty list is returned without
            // querying.
            if (parent.Type == PartTreeNodeType.WindowGroup)
                return new List<PartTreeNode>(0);
            // Stock is selected as NULL so that ReadPartNodes gets the same columns as the client
            // overload.
            string sql = "SELECT Parts.ID, Parts.PartNumber, Parts.PartExtendedDescription, Parts.ObsoleteDate, NULL AS Stock " +
                " FROM Tree2Parts INNER JOIN Parts on Tree2Parts.PartID = Parts.ID WHERE ";

            sql += DataAccessCommon.ParentRestrictionForParts(parent);
            sql += " AND Parts.PartStatus = 0";
            if (_partsOnlyDealer)
            {
                sql += " AND Parts.AvailableForPartsOnlyDealer = 1";
            }
            // Keeps parts already available and not yet obsolete at the database server's
            // GETDATE(); NULL dates do not exclude a part.
            sql += " AND (AvailableDate < GETDATE() or AvailableDate is null) AND (ObsoleteDate > GETDATE() or ObsoleteDate is null)";
            sql += " ORDER BY Parts.PartExtendedDescription ASC";

            using (SqlConnection connection = new SqlConnection(m_AdditionalDatabaseIdToConnection[parent.AdditionalDatabaseID].DatabaseConnectionString))
            {
                connection.Open();

                using (SqlCommand command = new SqlCommand(sql, connection))
                {
                    DataAccessCommon.AddRestrictionParameters(command);
                    command.CommandType = CommandType.Text;
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        return DataAccessCommon.ReadPartNodes(reader, parent.AdditionalDatabaseID);
                    }
                }
            }
        }

        public List<PartTreeNode> GetChildParts(PartTreeNode parent, Guid clientID,
            bool showNonStockItems)
        {
            if (parent.Type == PartTreeNodeType.WindowGroup)
                return new List<PartTreeNode>(0);
            string sql = "SELECT Parts.ID, Parts.PartNumber, Parts.PartExtendedDescription, Parts.ObsoleteDate";
            if (showNonStockItems)
            {
                sql += ", ISNULL((SELECT TOP 1 1 FROM PartsToClients WHERE ClientID = @ClientID AND (PartType IS NULL OR PartType != @NonStockPartType) " +
                  "AND PartID = ID ),0) AS Stock ";
            }
            else
            {
                // When non-stock items are hidden, every remaining row is a stock link, so Stock
                // is the constant 1.
                sql += ", 1 AS Stock ";
            }
            sql += " FROM Tree2Parts INNER JOIN Parts on Tree2Parts.PartID = Parts.ID ";

            sql += " INNER JOIN PartsToClients on Parts.ID = PartsToClients.PartID ";

            sql += " WHERE ";
            sql += DataAccessCommon.ParentRestrictionForParts(parent);

            sql += " AND Parts.PartStatus = 0";
            if (_partsOnlyDealer)
            {
                sql += " AND Parts.AvailableForPartsOnlyDealer = 1";
            }
            sql += " AND (PartsToClients.ClientID = @ClientID ";
            if (showNonStockItems == false)
            {
                sql += " ) AND (PartType IS NULL OR PartType != @NonStockPartType)";
            }
            else
            {
                if (MasterClientID != Guid.Empty)
                    sql += " OR PartsToClients.ClientID = '" + MasterClientID.ToString() + "')";
                else
                    sql += " ) ";
            }
            sql += " AND (AvailableDate < GETDATE() or AvailableDate is null) AND (ObsoleteDate > GETDATE() or ObsoleteDate is null)";
            sql += " ORDER BY Parts.PartExtendedDescription ASC";


            using (SqlConnection connection = new SqlConnection(m_AdditionalDatabaseIdToConnection[parent.AdditionalDatabaseID].DatabaseConnectionString))
            {
                connection.Open();

                using (SqlCommand command = new SqlCommand(sql, connection))
                {
                    DataAccessCommon.AddRestrictionParameters(command);
                    command.CommandType = CommandType.Text;
                    command.Parameters.AddWithValue("@ClientID", clientID);
                    if (command.CommandText.Contains("@NonStockPartType"))
                        command.Parameters.AddWithValue("@NonStockPartType", m_AppConfig.NonStockPartType);

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        return DataAccessCommon.ReadPartNodes(reader, parent.AdditionalDatabaseID);
                    }
                }
            }
        }



        /// <summary>
        /// ExecuteScalar takes the TreeID of the first row, which is the active node with the
        /// lowest Type that links this part. It returns null when no active link exists or the ID
        /// is below 1; otherwise the full ancestor chain comes back ordered from the root.
        /// </summary>
        public List<ListTreeParent> GetPartTreePosition(int PartID, int AdditionalID)
        {
            string sql = @"SELECT TreeID FROM Tree2Parts LEFT JOIN Tree ON Tree.ID = Tree2Parts.TreeID WHERE PartID = " + PartID.ToString() + " AND Tree.Status = 0 ORDER BY Tree.Type";
            using (SqlConnection connection =
                    new SqlConnection(m_AdditionalDatabaseIdToConnection[AdditionalID].DatabaseConnectionString))
            {
                connection.Open();
                using (SqlCommand command = new SqlCommand(sql, connection))
                {
                    command.CommandType = CommandType.Text;
                    object objTreeID = command.ExecuteScalar();
                    if (objTreeID == null || objTreeID == DBNull.Value)
                        return null;
                    int TreeID = (int)objTreeID;
                    List<ListTreeParent> lLTP = null;
                    if (TreeID >= 1)
                        lLTP = GetTreeNodeHierarchy(TreeID, command, AdditionalID, true);
                    return lLTP;

                }
            }
        }
        /// <summary>
        /// Finds the database from the PK brand and returns null when that gives an unmapped ID
        /// such as -1. The window set mapping is tried first and the window tree mapping only when
        /// no ID of 1 or above was found. The hierarchy starts at the mapped node and includes its
        /// parents only when LoadParentHierarchy is true.
        /// </summary>
        public List<ListTreeParent> GetMappedTreePosition(string WindowTreeID, string WindowSetID, int PKBrandID,
            bool LoadParentHierarchy)
        {
            int AdditionalID = GetAdditionalDataBaseID(PKBrandID);
            List<ListTreeParent> lLTP = null;
            PartsDatabaseInfo pdi;
            if (m_AdditionalDatabaseIdToConnection.TryGetValue(AdditionalID, out pdi) == true)
            {
                using (SqlConnection connection = new SqlConnection(pdi.DatabaseConnectionString))
                {
                    connection.Open();
                    using (SqlCommand command = new SqlCommand())
                    {
                        command.Connection = connection;
                        command.CommandType = CommandType.Text;
                        object objTreeID;
                        int TreeID = -1;
                        if (WindowSetID.Length > 0)
                        {
                            command.CommandText = "SELECT PartTreeID FROM WindowSetsToPartTree WHERE WSID = @WSID";
                            command.Parameters.AddWithValue("@WSID", WindowSetID);
                            objTreeID = command.ExecuteScalar();
                            if (objTreeID != null && objTreeID != DBNull.Value)
                                TreeID = (int)objTreeID;
                        }
                        if (TreeID < 1)
                        {
                            if (WindowTreeID.Length > 0)
                            {
                                command.CommandText = "SELECT PartTreeID FROM WindowTreeToPartTree WHERE WindowTreeID = @WindowTreeID";
                                command.Parameters.AddWithValue("@WindowTreeID", WindowTreeID);
                                objTreeID = command.ExecuteScalar();
                                if (objTreeID != null && objTreeID != DBNull.Value)
                                    TreeID = (int)objTreeID;
                            }
                        }
                        if (TreeID >= 1)
                            lLTP = GetTreeNodeHierarchy(TreeID, command, AdditionalID, LoadParentHierarchy);
                    }
                }
            }
            return lLTP;
        }

        /// <summary>
        /// Adds the node, then, when parents are requested, replaces the ID with its ParentID until
        /// the value drops below 1 or no row exists, running one query per level. For example, 42
        /// with parent 17, then 3, then 0 collects [42, 17, 3] and reverses it to [3, 17, 42].
        /// Without parents the result is just [treeID]. The command's text is overwritten on each
        /// step.
        /// </summary>
        private List<ListTreeParent> GetTreeNodeHierarchy(int treeID, SqlCommand command, int additionalDBId, bool LoadParentHierarchy)
        {
            List<ListTreeParent> lLTP = new List<ListTreeParent>();
            while (treeID >= 1)
            {
                lLTP.Add(new ListTreeParent(treeID, additionalDBId));
                if (LoadParentHierarchy)
                {
                    command.CommandText = "SELECT ParentID FROM Tree WHERE ID = " + treeID.ToString();
                    object objTreeID = command.ExecuteScalar();
                    if (objTreeID != null && objTreeID != DBNull.Value)
                        treeID = Convert.ToInt32(objTreeID);
                    else
                        treeID = -1;
                }
                else
                    treeID = -1;
            }
            if (LoadParentHierarchy)
                lLTP.Reverse();
            return lLTP;
        }

        /// <summary>
        /// Opens the named database and gives an empty text command on that connection to the
        /// DataAccessCommon helper, which supplies the SQL. The list is returned before the
        /// connection is disposed. The product, catalog and brand variants below follow the same
        /// pattern.
        /// </summary>
        public List<int> GetStyleWindowTreeIDs(int ID, int AdditionalDatabaseID)
        {
            using (SqlConnection connection =
                new SqlConnection(m_AdditionalDatabaseIdToConnection[AdditionalDatabaseID].DatabaseConnectionString))
            {
                connection.Open();
                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = connection;
                    command.CommandType = CommandType.Text;
                    return DataAccessCommon.GetStyleWindowTreeIDs(ID, command);
                }
            }
        }

        public List<int> GetProductWindowTreeIDs(int ID, int AdditionalDatabaseID)
        {
            using (SqlConnection connection =
                new SqlConnection(m_AdditionalDatabaseIdToConnection[AdditionalDatabaseID].DatabaseConnectionString))
            {
                connection.Open();
                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = connection;
                    command.CommandType = CommandType.Text;
                    return DataAccessCommon.GetProductWindowTreeIDs(ID, command);
                }
            }
        }

        public List<int> GetCatalogWindowTreeIDs(int ID, int AdditionalDatabaseID)
        {
            using (SqlConnection connection =
                new SqlConnection(m_AdditionalDatabaseIdToConnection[AdditionalDatabaseID].DatabaseConnectionString))
            {
                connection.Open();
                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = connection;
                    command.CommandType = CommandType.Text;
                    return DataAccessCommon.GetCatalogWindowTreeIDs(ID, command);
                }
            }
        }

        public List<int> GetBrandWindowTreeIDs(int ID, int AdditionalDatabaseID)
        {
            using (SqlConnection connection =
                new SqlConnection(m_AdditionalDatabaseIdToConnection[AdditionalDatabaseID].DatabaseConnectionString))
            {
                connection.Open();
                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = connection;
                    command.CommandType = CommandType.Text;
                    return DataAccessCommon.GetBrandWindowTreeIDs(ID, command);
                }
            }
        }

        /// <summary>
        /// Searches the databases in map order and stops at the first one that has a token node
        /// with this name. It returns 0 when none has it, and a null name is searched as an empty
        /// string.
        /// </summary>
        public int GetTokenNodeID(string Name)
        {
            int intToken = 0;
            foreach (PartsDatabaseInfo pdi in m_AdditionalDatabaseIdToConnection.Values)
            {
                using (SqlConnection connection = new SqlConnection(pdi.DatabaseConnectionString))
                {
                    connection.Open();
                    string sql = "SELECT ID FROM TokenNodes WHERE Name = @Name";

                    using (SqlCommand command = new SqlCommand(sql, connection))
                    {
                        command.Parameters.AddWithValue("@Name", Name ?? string.Empty);
                        object result = command.ExecuteScalar();
                        if (result != null && result != DBNull.Value)
                        {
                            intToken = (int)result;
                            break;
                        }
                    }
                }
            }
            return intToken;
        }

        /// <summary>
        /// Reverse of GetTokenNodeID: the first database with a node of this ID supplies the name,
        /// and an empty string means none was found.
        /// </summary>
        public string GetTokenNodeName(int ID)
        {
            string strToken = string.Empty;

            foreach (PartsDatabaseInfo pdi in m_AdditionalDatabaseIdToConnection.Values)
            {
                using (SqlConnection connection = new SqlConnection(pdi.DatabaseConnectionString))
                {
                    connection.Open();
                    string sql = "SELECT Name from TokenNodes WHERE ID = " +
                        ID.ToString();

                    using (SqlCommand command = new SqlCommand(sql, connection))
                    {
                        object result = command.ExecuteScalar();
                        if (result != null && result != DBNull.Value)
                        {
                            strToken = (string)result;
                            break;
                        }
                    }
                }
            }
            return strToken;
        }

        /// <summary>
        /// Always asks the core database (key 0), whatever database the ID refers to. It returns
        /// null for an unknown ID or a NULL vendor name.
        /// </summary>
        public string GetPKVendorBackendNameForAddlDB(int intAdditionalDBID)
        {
            string strVendor = "SELECT PKVendorBackendName FROM AdditionalPartsDatabases  WHERE ID = " + intAdditionalDBID;

            using (SqlConnection connection = new SqlConnection(m_AdditionalDatabaseIdToConnection[0].DatabaseConnectionString))
            {
                connection.Open();

                using (SqlCommand command = new SqlCommand(strVendor, connection))
                {
                    command.CommandType = CommandType.Text;
                    object result = command.ExecuteScalar();
                    if (result == null || result == DBNull.Value)
                        return null;
                    return result.ToString();
                }
            }
        }

        /// <summary>
        /// Looks the vendor up in the core database's AdditionalPartsDatabases. It returns 0 when
        /// no row matches, which is also the core database's key. The N prefix keeps the literal
        /// Unicode.
        /// </summary>
        public int GetAdditionalDataBaseID(string PKVendorBackendName)
        {
            string strVendor = "SELECT ID "
                                + " FROM AdditionalPartsDatabases "
                                + " WHERE PKVendorBackendName = N'" + SQLHelper.MakeSQLStatementSafeQuotesAllowed(PKVendorBackendName) + "'";

            using (SqlConnection connection = new SqlConnection(m_AdditionalDatabaseIdToConnection[0].DatabaseConnectionString))
            {
                connection.Open();

                using (SqlCommand command = new SqlCommand(strVendor, connection))
                {
                    command.CommandType = CommandType.Text;
                    object result = command.ExecuteScalar();
                    if (result == null || result == DBNull.Value)
                        return 0;
                    return (int)result;

                }
            }
        }

        /// <summary>
        /// Resolved in memory from the loaded brands. It returns 0 (the core database) when brands
        /// are off, no list is loaded, the ID is 0 or the brand has no vendor. It returns -1 when
        /// the brand is not listed or its vendor matches no mapped database, which makes
        /// GetMappedTreePosition return null. For example, brand 5 with vendor V and a database
        /// whose PKVendor is V returns that database's ID.
        /// </summary>
        public int GetAdditionalDataBaseID(int PKBrandID)
        {
            if (m_bEnableBrands == false || m_oBrands == null || PKBrandID == 0)
                return 0;
            foreach (Brand oBrand in m_oBrands)
            {
                if (oBrand.BrandID == PKBrandID)
                {
                    if (string.IsNullOrEmpty(oBrand.PKVendorBackendName))
                        return 0;
                    foreach (PartsDatabaseInfo pdi in m_AdditionalDatabaseIdToConnection.Values)
                    {
                        if (pdi.PKVendor == oBrand.PKVendorBackendName)
                            return pdi.AdditionalDatabaseID;
                    }
                    break;
                }
            }
            return -1;
        }

        /// <summary>
        /// Checks only the requested client's own link in the part's database; a link held only by
        /// MasterClientID reports false.
        /// </summary>
        public bool IsPartStockPart(Guid clientID, Part part)
        {
            bool isStock = false;
            using (SqlConnection connection =
                    new SqlConnection(m_AdditionalDatabaseIdToConnection[part.AdditionalDatabaseID].DatabaseConnectionString))
            {
                connection.Open();
                // A row whose PartType is NULL is reported as stock, as in the other queries.
                string strSQL = "SELECT TOP 1 1 FROM PartsToClients WHERE ClientID = @ClientID AND PartID = @PartID AND (PartType IS NULL OR PartType != @NonStockPartType)";
                using (SqlCommand command = new SqlCommand(strSQL, connection))
                {
                    command.CommandType = CommandType.Text;
                    command.Parameters.AddWithValue("@ClientID", clientID);
                    command.Parameters.AddWithValue("@PartID", part.PartID);
                    command.Parameters.AddWithValue("@NonStockPartType", m_AppConfig.NonStockPartType);
                    object result = command.ExecuteScalar();
                    if (result != null && result != DBNull.Value)
                        isStock = true;
                }
            }
            return isStock;
        }

        /// <summary>
        /// Guid.Empty, the default, leaves out every master-client clause. The value is read when
        /// each query is built, so a change affects later GetPartList, ExtendedSearch and
        /// GetChildParts calls.
        /// </summary>
        public Guid MasterClientID { get; set; }

        /// <summary>
        /// Hands every mapped database's info to DataAccessCommon together with the requested ID.
        /// </summary>
        public DiscountInfoList GetDiscounts(int additionalDatabaseId)
        {
            return DataAccessCommon.GetDiscounts(additionalDatabaseId, m_AdditionalDatabaseIdToConnection.Values);
        }

        /// <summary>
        /// Same delegation as GetDiscounts, returning the client info for the requested database
        /// ID.
        /// </summary>
        public ClientInfo GetClient(int additionalDatabaseId)
        {
            return DataAccessCommon.GetClient(additionalDatabaseId, m_AdditionalDatabaseIdToConnection.Values);
        }
        #endregion
    }
}
