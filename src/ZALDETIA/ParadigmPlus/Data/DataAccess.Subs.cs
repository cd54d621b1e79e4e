/*
 * Reads window sets, templates and TouchQuote products over an IDbConnection by building SQL text,
 * and turns the rows into lists, tree nodes and combo settings. Window-set loading shares one set
 * of filtered window-set IDs, passed by ref. The first caller that finds it null fills it from
 * GetFilteredWindowsets, and later calls reuse it, including every level of the recursive
 * AddWindowSets walk. AddWindowSets calls GetWindowSetImages once per tree level, and that call
 * also applies security-XML hiding and product-group filtering. Most of the TouchQuote and import
 * readers check the schema version first and return an empty or null result on older schemas.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Xml;
using System.IO;
using System.Collections;

using ZALDETIA.ParadigmPlus;
using ZALDETIA.ParadigmPlus.Data.Cache;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.ProductGroups;
using ZALDETIA.CommonLibrary.CentralizedProductFiltering;
using System.Configuration;
using System.Globalization;

namespace ZALDETIA.ParadigmPlus.Data {
    internal partial class DataAccessStatic {
        /// <summary>
        /// Returns true when the root level (TreeID 0) holds at least one window set, quick code or
        /// fully configured quick code. Filtered window sets are left out of the first two counts
        /// on schema 68 and later. The caller's filter set is filled here when it is null, so later
        /// calls can reuse it through the ref.
        /// </summary>
        internal static bool IsWindowSetsQuickcodesAtRoot(IDbConnection Connection, bool RemoteMode, DBSchemaVersions dbSchema, ClientInfo Client, ref HashSet<int> lFilteredWindowsCache, CentralizedProductFilterRuleSet cpfrSet, DataProviderType? ProviderType, FENMEROObjectCache cache, DataAccessCacheTimeToLiveSettings cacheSettings) {
			// A null client is replaced with a default ClientInfo so that the filter lookup below
			// always receives an instance.
			Client = (Client == null) ? new ClientInfo() : Client;
			// The filter set is built only once per ref chain, and it is built before any reader
			// is opened on Connection.
			if (lFilteredWindowsCache == null) {
				lFilteredWindowsCache = new HashSet<int>(GetFilteredWindowsets(Connection, ProviderType, Client, dbSchema, cache, cacheSettings, cpfrSet));
			}
			// Joins the filtered IDs into a SQL list, so the set {4, 9} becomes "4,9".
			string strFilteredWindowsList = String.Join(",", Array.ConvertAll<int, string>(lFilteredWindowsCache.ToArray(), delegate(int x) {
				return x.ToString();
			}));

			using (IDbCommand cmdLoad = Connection.CreateCommand()) {
				//Do a shallow search to see if any of the elements (window sets and designs) are at the root
				string strLoadCmdText = "SELECT COUNT(TreeID) AS TreeIDCount FROM WindowSets ";
				// RemoteMode adds the NOLOCK table hint so the count reads without taking shared
				// locks.
				if(RemoteMode) strLoadCmdText += "WITH (NOLOCK) ";
				strLoadCmdText += "where TreeID = 0 ";
                // The NOT IN clause is added only when the set has members, because an empty set
                // would produce "not in ()", which is not valid SQL.
                if ((int)dbSchema >= (int)DBSchemaVersions.SchemaVersion68_FilterProductGroupsQuickCodes && lFilteredWindowsCache.Count > 0)
                {
                    strLoadCmdText += " And WindowSetID not in (" + strFilteredWindowsList + ")";
                }
				// The three COUNT queries are joined with UNION ALL, so the reader returns one row
				// per table, in table order.
				strLoadCmdText += "UNION ALL ";
				strLoadCmdText += "SELECT COUNT(TreeID) FROM QuickCode ";
				if(RemoteMode) strLoadCmdText += "WITH (NOLOCK) ";

				strLoadCmdText += "where TreeID = 0 ";
                if ((int)dbSchema >= (int)DBSchemaVersions.SchemaVersion68_FilterProductGroupsQuickCodes && lFilteredWindowsCache.Count > 0)
                {
                    strLoadCmdText += " And WindowSetID not in (" + strFilteredWindowsList + ")";
                }

				strLoadCmdText += "UNION ALL ";
				strLoadCmdText += "SELECT COUNT(TreeID) FROM FullyConfiguredQuickCodes ";
				if(RemoteMode) strLoadCmdText += "WITH (NOLOCK) ";
				strLoadCmdText += "where TreeID = 0";

				using (IDbCommand cmdRoot = Connection.CreateCommand()) {
					cmdRoot.CommandText = strLoadCmdText;
					cmdRoot.CommandType = CommandType.Text;
					using (IDataReader sqlReader = cmdRoot.ExecuteReader()) {
						while (sqlReader.Read()) {
							// A UNION takes its column names from the first SELECT, so the
							// TreeIDCount alias applies to all three rows. The method returns as
							// soon as any count is above zero.
							if (Convert.ToInt32(sqlReader["TreeIDCount"]) > 0) {
								return true;
							}
						}
					}
				}
			}
			// Reached only when all three counts are zero.
			return false;
		}
        /// <summary>
        /// Loads the window sets directly under TreeID, in fldOrder order, as WindowSetImages. A
        /// row is kept only when it passes three checks in turn: it is not hidden by SecurityXML
        /// (unless ShowAll is granted), its ID is not in the filtered set, and, when product-group
        /// dates are in use, its product-group filter type is All. Names come from
        /// WSAltDescriptions first and from translation otherwise.
        /// </summary>
        internal static WindowSetImagesList GetWindowSetImages(int TreeID, string RestrictToWindowSetIDs,
                                              bool LoadIcon, string SecurityXML,
                                              DataProviderType? LocalDataProviderType,
                                              IDbConnection Connection, ParadigmPlusAppConfig AppConfig,
                                              LinkedObjectsForProductGroupsFlags UsedProductGroupObjectFilterTypes,
                                              clsProductGroupsHelper ProductGroupHelper, Hashtable ProductGroups,
                                              ClientInfo Client, string BusinessSegmentCode, int BrandID,
                                              Hashtable WSAltDescriptions, bool EnableTranslator, Translator Translator, DBSchemaVersions dbSchema,
                                              ref HashSet<int> lFilteredWindowsCache,
                                              CentralizedProductFilterRuleSet cpfrSet, FENMEROObjectCache cache, DataAccessCacheTimeToLiveSettings cacheSettings)
        {
            WindowSetImagesList wsimLoaded = new WindowSetImagesList();
            Client = Client == null ? new ClientInfo() : Client;

            object fieldValue;
            // Product-group date filtering applies only when the app config enables it and the
            // Windowsets filter type is among the used flags. A null AppConfig turns it off.
            bool bUsePgDates = AppConfig != null &&
                               AppConfig.UseProductGroupDates &&
                               LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.Windowsets, UsedProductGroupObjectFilterTypes);
            // Created lazily and reused for every row, with SetData re-pointing it at the current
            // window set.
            ProductGroupKey pgkData = null;

            ArrayList HiddenWindowsets = new ArrayList();
            bool ShowAll = false;
            // Without security XML, nothing is hidden and ShowAll stays false. HideThisNode then
            // sees an empty list, so every row passes this check.
            if (!string.IsNullOrEmpty(SecurityXML))
            {
                HiddenWindowsets = GetHiddenWindowsets(SecurityXML);
                ShowAll = ZALDETIA.User.UserSecurityParser.ValidateSecurity(SecurityXML, "ShowAllWindowset");
            }

            String strLoadCmdText = "select WindowSetID,DispName,fldOrder";
            if (LoadIcon) strLoadCmdText += ",Icon";
            // Info-link columns exist only from schema 66 on. The same check gates AddInfoLinks
            // below, so the reader is only asked for columns that were selected.
            if ((int)dbSchema >= (int)DBSchemaVersions.SchemaVersion66_InfoLinks)
            {
                strLoadCmdText += AddInfoLinksSelect();
            }

            strLoadCmdText += " from WindowSets ";

            // NOLOCK is added only when no local provider type is given.
            if(!LocalDataProviderType.HasValue) strLoadCmdText += "WITH (NOLOCK) ";

            // TreeID is an int, so its ToString output contains digits and an optional minus sign
            // only.
            strLoadCmdText += "WHERE TreeID = " + TreeID.ToString();

            // A restriction list is passed through SanitizeWindowSetIDList, so only integer IDs
            // reach the IN clause.
            if (!String.IsNullOrEmpty(RestrictToWindowSetIDs))
                strLoadCmdText += " AND WindowSetID in (" + SanitizeWindowSetIDList(RestrictToWindowSetIDs) + ")";

            strLoadCmdText += " ORDER BY fldOrder";

            using (IDbCommand cmdLoad = Connection.CreateCommand()) {
                cmdLoad.CommandText = strLoadCmdText;
                cmdLoad.CommandType = CommandType.Text;
                // Filled before ExecuteReader, so any command GetFilteredWindowsets runs on
                // Connection does not overlap this open reader. This call passes TreeID, unlike
                // the call in IsWindowSetsQuickcodesAtRoot.
                if (lFilteredWindowsCache == null)
                {
                    lFilteredWindowsCache = GetFilteredWindowsets(Connection, LocalDataProviderType, Client, dbSchema, cache, cacheSettings, cpfrSet, TreeID);
                }
                using (IDataReader sqlReader = cmdLoad.ExecuteReader()) {
                    while (sqlReader.Read()) {
                        int iWSImageID = Convert.ToInt32(sqlReader["WindowSetID"]);
                        String strNodeTest = iWSImageID.ToString();

                        // ShowAll bypasses the hidden list. Hidden entries are compared as
                        // strings, so the ID is converted before the check.
                        if (ShowAll || !HideThisNode(HiddenWindowsets, strNodeTest))
                        {
                            // The key is set for every visible row, even one that the filter set
                            // will drop, because the product-group check below reads it.
                            if (bUsePgDates) {
                                if (pgkData == null) { pgkData = new ProductGroupKey(); }
                                pgkData.SetData(LinkedObjectsForProductGroups.Windowsets, iWSImageID);
                            }
                            if (!lFilteredWindowsCache.Contains(iWSImageID))
                            {
                                // The || short-circuits, so GetObjectFilterType runs only when
                                // product-group dates are active.
                                if (!bUsePgDates || ProductGroupHelper.GetObjectFilterType(ProductGroups,pgkData, Client.ClientID, BusinessSegmentCode) == FilteringTypes.All)
                                {
                                    WindowSetImages wsiLoaded = new WindowSetImages();
                                    wsiLoaded.WindowSetID = iWSImageID;
                                    wsiLoaded.BrandID = BrandID;

                                    if ((int)dbSchema >= (int)DBSchemaVersions.SchemaVersion66_InfoLinks)
                                    {
                                        AddInfoLinks(wsiLoaded, sqlReader, TranslationTables.WindowSets, wsiLoaded.WindowSetID.ToString(), EnableTranslator, Translator);
                                    }

                                    if (LoadIcon)
                                    {
                                        fieldValue = sqlReader["Icon"];
                                        // A NULL icon leaves Image unset. Otherwise the bytes are
                                        // wrapped in a MemoryStream that the WindowSetImages
                                        // object keeps.
                                        if (fieldValue != System.DBNull.Value)
                                            wsiLoaded.Image = new System.IO.MemoryStream((byte[])fieldValue);
                                    }

                                    fieldValue = sqlReader["fldOrder"];
                                    // A NULL fldOrder leaves Order at its default value.
                                    if (fieldValue != System.DBNull.Value)
                                        wsiLoaded.Order = Convert.ToInt32(fieldValue);

                                    //Check to see if this window set has an alt translation
                                    if (WSAltDescriptions[iWSImageID] != null) {
                                        // An alternate description overrides the translated
                                        // DispName. The Hashtable indexer returns null for a
                                        // missing key, which selects the translation branch.
                                        wsiLoaded.Name = (String)WSAltDescriptions[iWSImageID];
                                    }
                                    else {
                                        wsiLoaded.Name = Translate(sqlReader["dispname"].ToString(), TranslationTables.WindowSets, iWSImageID.ToString(), "DispName", EnableTranslator, Translator);
                                    }

                                    // Rows are appended in reader order, so the list keeps the
                                    // ORDER BY fldOrder sequence.
                                    wsimLoaded.Add(wsiLoaded);
                                }
                            }
                        }
                    }
                }
            }

            return wsimLoaded;
        }
        /// <summary>
        /// Keeps only the comma-separated parts that int.TryParse accepts and writes them back in
        /// invariant form. For example, "12, 7,abc" becomes "12,7", because surrounding whitespace
        /// is allowed and "abc" is dropped. When nothing parses, the result is "NULL": "IN (NULL)"
        /// and "NOT IN (NULL)" both match no rows under SQL null comparison.
        /// </summary>
        private static string SanitizeWindowSetIDList(string IDList)
        {
            List<string> validIDs = new List<string>();
            foreach (string strID in IDList.Split(','))
            {
                int iID;
                if (int.TryParse(strID, out iID))
                    validIDs.Add(iID.ToString(CultureInfo.InvariantCulture));
            }

            return validIDs.Count > 0 ? String.Join(",", validIDs) : "NULL";
        }
        /// <summary>
        /// Linear scan with string equality. An empty list returns false, so nothing is hidden.
        /// </summary>
        internal static bool HideThisNode(ArrayList HiddenNodes, string NodeName)
        {
            foreach (object hiddenNode in HiddenNodes)
            {
                if ((String)hiddenNode == NodeName)
                    return true;
            }

            return false;
        }
        /// <summary>
        /// Collects the attribute-0 value of each child under Configurators/Windowsets for the
        /// first configurator whose attribute 0 is "ParadigmPlus".
        /// </summary>
        internal static ArrayList GetHiddenWindowsets(string SecurityXML)
        {
            //Load the securityXML - get all the pp hidden windowsets
            ArrayList HiddenWindowsets = new ArrayList();
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, LoadXml does not fetch external DTDs or entities while parsing.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(SecurityXML);
            // A document without a Configurators element yields an empty list.
            XmlNode configuratorNode = xmlDoc.DocumentElement.SelectSingleNode("Configurators");
            XmlNode windowsetsNode;
            if (configuratorNode != null)
            {
                foreach (XmlNode configNode in configuratorNode.ChildNodes)
                {
                    if (GetAttrValue(configNode, 0) == "ParadigmPlus")
                    {
                        windowsetsNode = configNode.SelectSingleNode("Windowsets");
                        // A ParadigmPlus configurator without Windowsets stops the search, because
                        // the break leaves the outer loop and the empty list is returned.
                        if (windowsetsNode == null)
                            break;

                        foreach (XmlNode windowNode in windowsetsNode.ChildNodes)
                        {
                            HiddenWindowsets.Add(GetAttrValue(windowNode, 0));
                        }

                        // Only the first ParadigmPlus configurator is read. Later ones are
                        // ignored.
                        break;
                    }
                }
            }

            return HiddenWindowsets;
        }
        /// <summary>
        /// Adds a WindowSetTreeNode under oParent for each window set that GetWindowSetImages
        /// returns for oParent.ID. It then recurses into every child whose NodeType is TreeID. The
        /// ref filter set is forwarded, so it is computed at most once for the whole walk.
        /// </summary>
        internal static void AddWindowSets(
            NormalTreeNode oParent,
            String RestrictToWindowSetIDs,
            ParadigmPlusAppConfig AppConfig,
            LinkedObjectsForProductGroupsFlags UsedProductGroupObjectFilterTypes,
            int BrandID,
            clsProductGroupsHelper ProductGroupHelper,
            System.Collections.Hashtable ProductGroups,
            ClientInfo Client,
            string BusinessSegmentCode,
            String SecurityXML,
            DataProviderType? LocalDataProviderType,
            IDbConnection Connection,
            Hashtable WSAltDescriptions,
            bool EnableTranslator,
            Translator Translator,
            DBSchemaVersions dbSchema,
            ref HashSet<int> lFilteredWindowsCache,
            CentralizedProductFilterRuleSet cpfrSet, FENMEROObjectCache cache, DataAccessCacheTimeToLiveSettings cacheSettings)
        {
            Client = Client == null ? new ClientInfo() : Client;
            WindowSetImagesList wsimWindowSets;
            WindowSetTreeNode wstNode;
            FilteringTypes eDesignsOnly;
            // Same product-group date condition as in GetWindowSetImages. It decides whether each
            // node gets a computed filter type or the All default.
            bool bUsePgDates = AppConfig != null &&
                               AppConfig.UseProductGroupDates &&
                               LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.Windowsets, UsedProductGroupObjectFilterTypes);
            ProductGroupKey pgkData = null;

            // Icons are not loaded here (LoadIcon false), because tree nodes need only the IDs and
            // names.
            wsimWindowSets = GetWindowSetImages(oParent.ID,
                                                RestrictToWindowSetIDs,
                                                false,
                                                SecurityXML,
                                                LocalDataProviderType,
                                                Connection,
                                                AppConfig,
                                                UsedProductGroupObjectFilterTypes,
                                                ProductGroupHelper,
                                                ProductGroups,
                                                Client,
                                                BusinessSegmentCode,
                                                BrandID,
                                                WSAltDescriptions, 
                                                EnableTranslator,
                                                Translator, 
                                                dbSchema,
                                                ref lFilteredWindowsCache,
                                                cpfrSet, 
                                                cache,
                                                cacheSettings);

            // Children may already exist. New window-set nodes are appended after any existing
            // entries.
            if (oParent.Children == null)
                oParent.Children = new System.Collections.ArrayList();

            foreach (WindowSetImages wsimWindowSet in wsimWindowSets)
            {
                wstNode = new WindowSetTreeNode();

                wstNode.WindowSetID = wsimWindowSet.WindowSetID;
                wstNode.DisplayName = wsimWindowSet.Name;
                wstNode.ID = wsimWindowSet.WindowSetID;
                wstNode.BrandID = BrandID;
                if (bUsePgDates)
                {
                    if (pgkData == null) { pgkData = new ProductGroupKey(); }
                    pgkData.SetData(LinkedObjectsForProductGroups.Windowsets, wsimWindowSet.WindowSetID);
                    // This overload also receives the node, so the helper can set node state such
                    // as ActiveProductGroup.
                    eDesignsOnly = ProductGroupHelper.GetObjectFilterType(ProductGroups, pgkData, Client.ClientID, BusinessSegmentCode, wstNode);
                }
                else
                {
                    // Without product-group dates, no product group is attached and the node is
                    // treated as unfiltered.
                    wstNode.ActiveProductGroup = null;
                    eDesignsOnly = FilteringTypes.All;
                }

                wstNode.FilterType = eDesignsOnly;
                oParent.Children.Add(wstNode);
            }

            // Scans all children, including those present before this call, and descends only into
            // TreeID nodes. Recursion stops when a level has no TreeID children.
            foreach (TreeNode wsNode in oParent.Children)
            {
                if (wsNode.NodeType == TreeNodeType.TreeID)
                {
                    AddWindowSets((NormalTreeNode)wsNode,
                                  RestrictToWindowSetIDs,
                                  AppConfig,
                                  UsedProductGroupObjectFilterTypes, 
                                  BrandID,
                                  ProductGroupHelper,
                                  ProductGroups,
                                  Client,
                                  BusinessSegmentCode,
                                  SecurityXML,
                                  LocalDataProviderType,
                                  Connection, 
                                  WSAltDescriptions,
                                  EnableTranslator,
                                  Translator,
                                  dbSchema,
                                  ref lFilteredWindowsCache,
                                  cpfrSet, cache, cacheSettings);
                }
            }
        }
        /// <summary>
        /// Convenience overload that selects the tree IDs containing the listed window sets
        /// (excludeWindowSets false).
        /// </summary>
        internal static List<int> GetIncludedTreeIDs(String RestrictToWindowSetIDs,
                                                bool AllWindowSets,
                                                DataProviderType? LocalDataProviderType,
                                                IDbConnection Connection)
        {
            return GetIncludedTreeIDs(RestrictToWindowSetIDs, AllWindowSets, LocalDataProviderType, Connection, false);
        }

        /// <summary>
        /// Returns the distinct TreeIDs of window sets. When AllWindowSets is true or the
        /// restriction list is empty, every tree ID is returned. Otherwise the WHERE clause uses
        /// IN, or NOT IN when excludeWindowSets is set. For example, "5,8" with excludeWindowSets
        /// gives "WHERE WindowSetID NOT IN (5,8)". An unparseable list becomes "(NULL)", which
        /// matches no rows in either case.
        /// </summary>
        internal static List<int> GetIncludedTreeIDs(String RestrictToWindowSetIDs,
                                                bool AllWindowSets,
                                                DataProviderType? LocalDataProviderType,
                                                IDbConnection Connection,
                                                bool excludeWindowSets)
        {
            List<int> TreeIDs = new List<int>();
            String strLoadCmdText = "SELECT DISTINCT TreeID FROM WindowSets";

            if (!LocalDataProviderType.HasValue) strLoadCmdText += " WITH (NOLOCK)";
            if (!AllWindowSets && !String.IsNullOrEmpty(RestrictToWindowSetIDs))
                strLoadCmdText += " WHERE WindowSetID" + (excludeWindowSets ? " NOT" : String.Empty) + " IN (" + SanitizeWindowSetIDList(RestrictToWindowSetIDs) + ")";

            using (IDbCommand cmdLoad = Connection.CreateCommand()) {
                cmdLoad.CommandType = CommandType.Text;
                cmdLoad.CommandText = strLoadCmdText;

                using (IDataReader sqlReader = cmdLoad.ExecuteReader()) {
                    while (sqlReader.Read()) {
                        // GetInt32 requires TreeID to be read as a 32-bit integer column.
                        TreeIDs.Add(sqlReader.GetInt32(0));
                    }
                }
            }

            return TreeIDs;
        }

        /// <summary>
        /// Builds an OR of (Type, ID) pairs from the combo's series, style, shape, configuration,
        /// base product type, sub-unit type and split list. It then loads matching Templates rows
        /// into the combo's window, window-set and backend-name fields.
        /// </summary>
        internal static void FillWindowTemplateCombo(WindowTemplateCombo wtc, IDbConnection Connection, bool Remote)
        {
			// The schema version is read first, because the optional Series columns below exist
			// only from certain versions on.
			DBSchemaVersions dbSchema = DataAccessStaticPublic.GetDBSchemaVersion(Connection, Remote);
            String strLoadCmdText = "SELECT * FROM Templates";

            if (Remote) strLoadCmdText += " WITH (NOLOCK)";
            strLoadCmdText += " WHERE";

            // first tracks whether a clause has been written yet, so " OR" is placed only between
            // clauses and never right after WHERE.
            bool first = true;
            if (wtc.SeriesID > 0) {
                if (first) first = false;
                else strLoadCmdText += " OR";

                strLoadCmdText += " (Type = " +  (int)TemplateTypes.Series + " AND ID = " + wtc.SeriesID + ")";
            }
            if (wtc.ProductType != ProductTypes.None) {
                if (first) first = false;
                else strLoadCmdText += " OR";

                strLoadCmdText += " (Type = " + (int)TemplateTypes.Style + " AND ID = " + (int)wtc.ProductType + ")";
            }
            
            if (first) first = false;
            else strLoadCmdText += " OR";
            
            // The shape clause is always added, so the WHERE never ends empty. For example,
            // SeriesID 12 with every other optional field at its default gives "(Type = Series AND
            // ID = 12) OR (Type = Shape AND ID = shape)".
            strLoadCmdText += " (Type = " + (int)TemplateTypes.Shape + " AND ID = " + (int)wtc.Shape + ")";
            // Configuration is skipped for SingleProduct. Series, style, base type and sub-unit
            // are skipped when zero or None.
            if (wtc.ProductConfiguration != ProductConfigurations.SingleProduct) {
                if (first) first = false;
                else strLoadCmdText += " OR";

                strLoadCmdText += " (Type = " + (int)TemplateTypes.Configuration + " AND ID = " + (int)wtc.ProductConfiguration + ")";
            }
            if (wtc.BaseProductType != ProductTypes.None) {
                if (first) first = false;
                else strLoadCmdText += " OR";

                strLoadCmdText += " (Type = " + (int)TemplateTypes.BaseProductType + " AND ID = " + (int)wtc.BaseProductType + ")";
            }
            if (wtc.SubUnitType != SubUnitTypes.None) {
                if (first) first = false;
                else strLoadCmdText += " OR";

                strLoadCmdText += " (Type = " + (int)TemplateTypes.SubUnitType + " AND ID = " + (int)wtc.SubUnitType + ")";
            }
            // Each split entry adds another SubUnitType clause. These rows are later told apart
            // from the combo's own SubUnitType by their ID.
            if (wtc.SplitList != null) {
                foreach (SubUnitTypes ste in wtc.SplitList) {
                    if (first) first = false;
                    else strLoadCmdText += " OR";

                    strLoadCmdText += " (Type = " + (int)TemplateTypes.SubUnitType + " AND ID = " + (int)ste + ")";
                }
            }
                        
            using (IDbCommand cmdLoad = Connection.CreateCommand()) {
                cmdLoad.CommandText = strLoadCmdText;
                cmdLoad.CommandType = CommandType.Text;

                using (IDataReader sqlReader = cmdLoad.ExecuteReader()) {
                    // Loaded is set as soon as the query runs, even if it returns no rows.
                    wtc.Loaded = true;

                    while (sqlReader.Read()) {
                        TemplateTypes iType = (TemplateTypes)Convert.ToInt32(sqlReader["Type"]);
                        if (TemplateTypes.Series == iType) {
                            // Only Series rows supply backend names and an image path. A NULL
                            // BackendName would fail this cast.
                            wtc.SeriesBackendName = (string)sqlReader["BackendName"];
                            
                            // SELECT * returns ProfileSeriesBackendName only from schema 79 on.
                            // Reading it earlier would throw, so the column is read only when the
                            // version allows it.
                            if (dbSchema >= DBSchemaVersions.SchemaVersion79_WorkflowProfileMode) {
                                //New as of V3X scheme, need to guard against users who did not upgrade beyond this schema version
                                if (sqlReader["ProfileSeriesBackendName"] != DBNull.Value)
                                    wtc.ProfileSeriesBackendName = (string)sqlReader["ProfileSeriesBackendName"];
                            }
                            
                            // ImageLocation is read the same way, only from schema 83 on, and NULL
                            // leaves SeriesImagePath unchanged.
                            if (dbSchema >= DBSchemaVersions.SchemaVersion83)
                            {
                                //New as of V3Y scheme, need to guard against users who did not upgrade beyond this schema version
                                //to begin migration to DataBase based file location handling
                                if (sqlReader["ImageLocation"] != DBNull.Value)
                                    wtc.SeriesImagePath = (string)sqlReader["ImageLocation"];
                            }

                        }
                       
                        Object wID = sqlReader["WID"];
                        if (wID != DBNull.Value) {
                            int iWID = Convert.ToInt32(wID);
                            // NULL or negative WIDs are ignored.
                            if (iWID >= 0) {
                                // Non-sub-unit rows add their window to WindowIDs once each.
                                if (iType != TemplateTypes.SubUnitType) {
                                    if (!wtc.WindowIDs.Contains(iWID))
                                        wtc.WindowIDs.Add(iWID);
                                }
                                else {
                                    // A sub-unit row for the combo's own SubUnitType sets
                                    // SubUnitTypeWindowID. Rows from split-list entries add their
                                    // window to RemoveWindowIDs instead.
                                    if (Convert.ToInt32(sqlReader["ID"]) == Convert.ToInt32(wtc.SubUnitType)) {
                                        wtc.SubUnitTypeWindowID = iWID;
                                    } else {
                                        if (!wtc.RemoveWindowIDs.Contains(iWID))
                                            wtc.RemoveWindowIDs.Add(iWID);
                                    }
                                }
                            }
                        }
                        // Window-set IDs are taken only from non-sub-unit rows. NULL or negative
                        // WSIDs are skipped, and duplicates are not added.
                        if (iType != TemplateTypes.SubUnitType) {
                            wID = sqlReader["WSID"];
                            if (wID != DBNull.Value) {
                                int iWSID = Convert.ToInt32(wID);
                                if (iWSID >= 0) {
                                    if (!wtc.WindowSetIDs.Contains(iWSID))
                                        wtc.WindowSetIDs.Add(iWSID);
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Returns the TouchQuoteProducts row with the given id as an AssessmentTQProduct, or null
        /// when no row matches. It runs regardless of schema version.
        /// </summary>
        internal static AssessmentTQProduct GetTouchQuoteInfo(IDbConnection connection,
                                                           int id)
        {
            using (IDbCommand cmd = connection.CreateCommand())
            {
                cmd.CommandText = "SELECT ID, BackendName, DisplayName, StepSetID, Enabled, Icon from TouchQuoteProducts where id = @id";

                IDbDataParameter param = cmd.CreateParameter();
                param.DbType = DbType.Int32;
                // The id is bound as a typed parameter rather than concatenated into the SQL text.
                param.ParameterName = "@id";
                param.Value = id;
                cmd.Parameters.Add(param);

                using (IDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        // The product ID fills both NomenclatureID and ProductId. Enabled is read
                        // as an int and is true for any non-zero value.
                        AssessmentTQProduct item = new AssessmentTQProduct() { NomenclatureID = dr.GetInt32(0), 
                                                                                NomenclatureBackendName = dr.GetString(1), 
                                                                                NomenclatureDisplayName = dr.GetString(2), 
                                                                                StepSetID = dr.GetInt32(3), 
                                                                                Enabled = Convert.ToBoolean(dr.GetInt32(4)), 
                                                                                ProductId = dr.GetInt32(0)};

                        // WSID and WSDisplayName mirror the nomenclature ID and name.
                        item.WSID = item.NomenclatureID;
                        item.WSDisplayName = item.NomenclatureDisplayName;
                        var iconValue = dr[5];
                        // A NULL icon becomes a null byte array.
                        item.Icon = iconValue == null || iconValue == DBNull.Value ? null : (byte[])iconValue;

                        // Returning inside the loop reads only the first matching row.
                        return item;
                    }
                }
            }

            return null;
        }
        /// <summary>
        /// Returns the window-set IDs linked to productID, or null when the schema is older than 97
        /// or no rows match. A non-null result therefore always has at least one member.
        /// </summary>
        internal static HashSet<int> GetTouchQuoteProductWindowsetFiltering(IDbConnection connection,
                                                                         DBSchemaVersions schemaVersion,
                                                                         int productID)
        {
            HashSet<int> filteredWindowsets = null; //per contract we want to ensure that we return null until we actually have values
            if (schemaVersion >= DBSchemaVersions.SchemaVersion97_TouchQuoteProductWindowsetFiltering)
            {
                using (IDbCommand cmd = connection.CreateCommand())
                {
                    cmd.CommandText = "SELECT WindowsetID from TouchQuoteProductsWindowsets where ProductID = @ProductID";

                    IDbDataParameter param = cmd.CreateParameter();
                    param.DbType = DbType.Int32;
                    param.ParameterName = "@ProductID";
                    param.Value = productID;
                    cmd.Parameters.Add(param);

                    using (IDataReader dr = cmd.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            if (filteredWindowsets == null)
                            {
                                filteredWindowsets = new HashSet<int>();
                            }
                            filteredWindowsets.Add(dr.GetInt32(0));
                        }
                    }
                }
            }

            return filteredWindowsets;
        }
        /// <summary>
        /// Returns the Mapping value from the first ImportMapping row. It returns an empty string
        /// when the schema is older than 105, the table has no rows or that value is NULL.
        /// </summary>
        internal static string GetImportMapping(IDbConnection connection, DBSchemaVersions schemaVersion)
        {
            if (schemaVersion >= DBSchemaVersions.SchemaVersion105_ImportMapping)
            {
                using (IDbCommand cmd = connection.CreateCommand())
                {
                    cmd.CommandText = "SELECT Mapping from ImportMapping";

                    using (IDataReader dr = cmd.ExecuteReader())
                    {
                        if (dr.Read() && !dr.IsDBNull(0))
                        {
                            return dr.GetString(0);
                        }
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Maps a window set to a TouchQuote product ID. Because of ORDER BY, a window set linked
        /// to several products gives the lowest ProductID. It returns null when there is no link or
        /// the schema is older than 96.
        /// </summary>
        internal static int? GetTouchQuoteProductIdFromWSID(IDbConnection connection,
                                                            int wsid,
                                                            DBSchemaVersions schemaVersion)
        {
            if (schemaVersion >= DBSchemaVersions.SchemaVersion96_TouchQuoteProductMapping)
            {
                using (IDbCommand cmd = connection.CreateCommand())
                {
                    cmd.CommandText = "SELECT ProductID from TouchQuoteProductsWindowsets where windowsetid = @windowsetid ORDER BY ProductID";

                    IDbDataParameter param = cmd.CreateParameter();
                    param.DbType = DbType.Int32;
                    param.ParameterName = "@windowsetid";
                    param.Value = wsid;
                    cmd.Parameters.Add(param);

                    using (IDataReader dr = cmd.ExecuteReader())
                    {
                        if (dr.Read())
                        {
                            return dr.GetInt32(0);
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Lists all TouchQuote products in SortOrder. It builds each item the same way
        /// GetTouchQuoteInfo does and returns an empty list on schemas older than 96.
        /// </summary>
        internal static List<AssessmentTQProduct> GetTouchQuoteProducts(IDbConnection connection, DBSchemaVersions schemaVersion)
        {
            List<AssessmentTQProduct> products = new List<AssessmentTQProduct>();
            if (schemaVersion >= DBSchemaVersions.SchemaVersion96_TouchQuoteProductMapping)
            {
                using (IDbCommand cmd = connection.CreateCommand())
                {
                    cmd.CommandText = "SELECT ID, BackendName, DisplayName, StepSetID, Enabled, Icon from TouchQuoteProducts ORDER BY SortOrder";
                    using (IDataReader dr = cmd.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            AssessmentTQProduct item = new AssessmentTQProduct() { NomenclatureID = dr.GetInt32(0), 
                                                                                NomenclatureBackendName = dr.GetString(1), 
                                                                                NomenclatureDisplayName = dr.GetString(2), 
                                                                                StepSetID = dr.GetInt32(3), 
                                                                                Enabled = Convert.ToBoolean(dr.GetInt32(4)), 
                                                                                ProductId = dr.GetInt32(0)};

                            item.WSID = item.NomenclatureID;
                            item.WSDisplayName = item.NomenclatureDisplayName;
                            var iconValue = dr[5];
                            item.Icon = iconValue == null || iconValue == DBNull.Value ? null : (byte[])iconValue;

                            products.Add(item);
                        }
                    }
                }
            }
            return products;
        }


        /// <summary>
        /// Maps a rounding code to comparison operators for width and height. A dimension gets "="
        /// or "&gt;" as the switch sets it: RoundHeight gives width "=" and height "&gt;", and
        /// RoundNone gives "&gt;" for both. Any other code throws, so both out values are always
        /// assigned on return.
        /// </summary>
        internal static void GetRoundTypeOperators(PricingReturnCodes RoundType, out String WidthOperator,
                                                    out String HeightOperator) 
        {
            switch (RoundType)
            {
                case PricingReturnCodes.RoundBothHeightAndWidth :
                    WidthOperator = "=";
                    HeightOperator = "=";
                    break;
                case PricingReturnCodes.RoundHeight :
                    WidthOperator = "=";
                    HeightOperator = ">";
                    break;
                case PricingReturnCodes.RoundWidth :
                    WidthOperator = ">";
                    HeightOperator = "=";
                    break;
                case PricingReturnCodes.RoundNone :
                    WidthOperator = ">";
                    HeightOperator = ">";
                    break;
                default :
                    throw new Exception("Unsupported rounding type" + Environment.NewLine + RoundType.ToString());
            }
        }

        /// <summary>
        /// Turns a RoundFirst mode into a four-entry precedence array that always starts with
        /// Success, followed by three rounding codes chosen for that mode. ByHeight is true for the
        /// two height-first modes. For example, WidthHeightNone gives Success, RoundWidth,
        /// RoundHeight, RoundNone with ByHeight false. Any other enum value throws before the out
        /// parameters are set.
        /// </summary>
        internal static void DetermineRoundingOrderOfPrecedence(RoundFirst RoundingLogic, out PricingReturnCodes[] OrderOfPrecedence,
                                                         out  bool ByHeight) 
        {
            PricingReturnCodes FirstChoice;
            PricingReturnCodes SecondChoice;
            PricingReturnCodes ThirdChoice;

            if (RoundingLogic == ZALDETIA.ParadigmPlus.Data.RoundFirst.HeightWidthNone ) {
                ByHeight = true;
                FirstChoice  = PricingReturnCodes.RoundHeight; 
                SecondChoice = PricingReturnCodes.RoundWidth;
                ThirdChoice  = PricingReturnCodes.RoundNone;
            } else if (RoundingLogic == ZALDETIA.ParadigmPlus.Data.RoundFirst.WidthHeightNone ) {
                ByHeight     = false;
                FirstChoice  = PricingReturnCodes.RoundWidth;
                SecondChoice = PricingReturnCodes.RoundHeight;
                ThirdChoice  = PricingReturnCodes.RoundNone;
            } else if (RoundingLogic == ZALDETIA.ParadigmPlus.Data.RoundFirst.HeightNoneWidth ) {
                ByHeight     = true;
                FirstChoice  = PricingReturnCodes.RoundWidth;
                SecondChoice = PricingReturnCodes.RoundNone;
                ThirdChoice  = PricingReturnCodes.RoundHeight;    
            }  else if (RoundingLogic == ZALDETIA.ParadigmPlus.Data.RoundFirst.WidthNoneHeight ) {
                ByHeight     = false;
                FirstChoice  = PricingReturnCodes.RoundHeight; 
                SecondChoice = PricingReturnCodes.RoundNone;
                ThirdChoice  = PricingReturnCodes.RoundWidth;
            } else {
                throw new Exception("unhandled RoundFirst enum " + RoundingLogic.ToString());
            }

            // Success always leads the array, ahead of the three mode-specific choices.
            OrderOfPrecedence = new PricingReturnCodes[] {
                                                          PricingReturnCodes.Success,
                                                          FirstChoice ,
	                                                      SecondChoice,
	                                                      ThirdChoice };
        }
    }
}
