namespace ZALDETIA.ParadigmPlus.Data
{
    using ZALDETIA.CommonLibrary;
    using ZALDETIA.CommonLibrary.CentralizedProductFiltering;
    using ZALDETIA.CommonLibrary.ProductGroups;
    using ZALDETIA.ParadigmPlus;
    using ZALDETIA.ParadigmPlus.Data.Cache;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Text;

    internal partial class DataAccessStatic
    {
        // Business logic for Centralized Product filtering
        internal static List<WindowSetFilter> LoadFilteredWindowSets(IDbConnection connection, DataProviderType? providerType)
        {
            List<WindowSetFilter> list = new List<WindowSetFilter>();
            string text2 = !providerType.HasValue ? " with (NOLOCK)" : string.Empty;
            using (IDbCommand command = connection.CreateCommand())
            {
                command.CommandText = "Select pfws.ProductFilterID, pf.PKClientGroupingID, pfws.WindowSetID From ProductFiltersToWindowSets pfws " + text2 + " inner join ProductFilters pf" + text2 + " on pfws.ProductFilterID = pf.ID";
                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        list.Add(new WindowSetFilter()
                        {
                            FilterID = reader.GetInt32(0),
                            PKgroupID = reader.GetInt32(1),
                            WindowSetID = reader.GetInt32(2)
                        });
                    }
                }
            }
            return list;
        }


        internal static TreeNodeList BuildProductTreeList(bool LoadWindowsetsIntoTree, int TokenID, bool PruneTreeNodesWithoutWindowsets,
                                                          string SecurityXML, IDbConnection Connection, DataProviderType? LocalDataProviderType,
                                                          DBSchemaVersions SchemaVersion, ParadigmPlusAppConfig AppConfig,
                                                          LinkedObjectsForProductGroupsFlags UsedProductGroupObjectFilterTypes, clsProductGroupsHelper ProductGroupHelper,
                                                          Hashtable ProductGroups, ClientInfo Client, string BusinessSegmentCode,
                                                          int BrandID, Hashtable TreeNodeAltDescriptions, Hashtable WSAltDescriptions,
                                                          bool EnableTranslator, Translator Translator, List<int> RestrictToWindowSetIDs,
                                                          ref HashSet<int> lFilteredWindowsCache,
            // NOTE: Starting the CPFR filtering for the LoadCategory webserivce itself by passing a null to the "RestrictToWindowSetIDs" parameter;
            // Ensuring that the subse3quent calls to this function uses the value stored within the "lFilteredWindowsCache" parameter.
            // For all the calls to AddWindowSets() below.
                                                          CentralizedProductFilterRuleSet cpfRuleSets, bool RemoteMode,
                                                          FENMEROObjectCache cache, DataAccessCacheTimeToLiveSettings cacheSettings)
        {
            object obj3;
            TreeNodeList list = new TreeNodeList();
            if (Client == null)
            {
                Client = new ClientInfo();
            }
            GetHiddenTreeInformation(SecurityXML, out TreeTagList hiddenTreeLabels, out string visibleCriteria, out string hiddenCriteria, RemoteMode, SchemaVersion);
            IDbCommand command = Connection.CreateCommand();
            try
            {
                command.CommandType = CommandType.Text;
                bool flag = LocalDataProviderType.HasValue && (LocalDataProviderType.Value == DataProviderType.SqlCe);
                bool flag2 = true;
                bool flag3 = SchemaVersion >= DBSchemaVersions.Seven;
                if (!flag3)
                {
                    string str = "SELECT ";
                    if (!flag)
                    {
                        str += "TOP 1 ";
                    }
                    str += "Tag FROM Tree";
                    if (flag)
                    {
                        str += " LIMIT 1";
                    }
                    command.CommandText = str;
                    try
                    {
                        // Test to see if the Tag column exists
                        command.ExecuteScalar();
                    }
                    catch
                    {
                        // if there is an exception, the Tag column doesn't exist in this database
                        flag2 = false;
                    }
                }
                bool useHiddenLabels = flag2 && (hiddenTreeLabels.Count > 0);
                StringBuilder builder = new StringBuilder();
                builder.Append("SELECT ID,Parent");
                if (useHiddenLabels)
                {
                    builder.Append(",Tag");
                }
                builder.Append(" FROM Tree");
                bool whereClauseAlreadyAdded = false;
                if (!string.IsNullOrEmpty(visibleCriteria))
                {
                    builder.Append(whereClauseAlreadyAdded ? " AND " : " WHERE ");
                    whereClauseAlreadyAdded = true;
                    builder.Append("(ID NOT IN (");
                    builder.Append(visibleCriteria);
                    builder.Append("))");
                }
                if (!string.IsNullOrEmpty(hiddenCriteria))
                {
                    builder.Append(whereClauseAlreadyAdded ? " AND " : " WHERE ");
                    whereClauseAlreadyAdded = true;
                    builder.Append("(Name NOT IN (");
                    builder.Append(hiddenCriteria);
                    builder.Append("))");
                }
                // To filter out the windowsets which are not allowed for the token based configurator (i.e which are not under the token database token allow folder)).
                if (flag3 && AppConfig != null && AppConfig.UseTokenFiltering)
                {
                    if (TokenID > 0)
                    {
                        builder.Append(whereClauseAlreadyAdded ? " AND " : " WHERE ");
                        whereClauseAlreadyAdded = true;
                        builder.Append("(TokenNodeID IS NULL OR TokenNodeID <= 0 OR TokenNodeID = ");
                        builder.Append(TokenID.ToString());
                        builder.Append(")");
                    }
                }
                builder.Append(" ORDER BY ID");
                // Need one node structure to store the parent ID, the
                // public tree node no longer stores this priority
                // Use a dictionary - where the key is the pt id - smoke test on 45k nodes indicated a 33% increase in speed
                Dictionary<int, TreeNodeWithParent> dictionary = new Dictionary<int, TreeNodeWithParent>();
                bool checkForProductGroupDates = AppConfig?.UseProductGroupDates == true
                                                 && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.FolderID, UsedProductGroupObjectFilterTypes);
                ProductGroupKey key = checkForProductGroupDates ? new ProductGroupKey() : null;
                command.CommandText = builder.ToString();
                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        int treeNodeId = Convert.ToInt32(reader["ID"]);
                        int parentId = Convert.ToInt32(reader["Parent"]);
                        if (parentId != treeNodeId && (parentId == 0 || parentId >= treeNodeId || dictionary.ContainsKey(parentId)))
                        {
                            if (checkForProductGroupDates)
                            {
                                key.SetData(LinkedObjectsForProductGroups.FolderID, treeNodeId);
                                if (ProductGroupHelper.GetObjectFilterType(ProductGroups, key, Client.ClientID, BusinessSegmentCode, null) != FilteringTypes.NA)
                                {
                                    continue;
                                }
                            }
                            if (useHiddenLabels)
                            {
                                obj3 = reader["Tag"];
                                if (obj3 != DBNull.Value)
                                {
                                    string item = obj3.ToString();
                                    if (!string.IsNullOrEmpty(item) && HideThisTagNode(hiddenTreeLabels, item))
                                    {
                                        continue;
                                    }
                                }
                            }
                            dictionary[treeNodeId] = new TreeNodeWithParent(treeNodeId, parentId);
                        }
                    }
                }

                // Now that all nodes are in the dictionary - construe the parent hierarchy for the public tree nodes
                List<int> list2 = new List<int>();
                foreach (int num5 in dictionary.Keys)
                {
                    list2.Add(num5);
                }
                foreach (int num6 in list2)
                {
                    TreeNodeWithParent withParent = dictionary[num6];
                    NormalTreeNode treeNode = withParent.TreeNode;
                    int parentId = withParent.ParentID;
                    if (parentId != 0)
                    {
                        if (dictionary.TryGetValue(parentId, out TreeNodeWithParent withParent2))
                        {
                            NormalTreeNode node3 = withParent2.TreeNode;
                            treeNode.Parent = (TreeNode)node3;
                            if (node3.Children == null)
                            {
                                node3.Children = new ArrayList();
                            }
                            node3.Children.Add(treeNode);
                            continue;
                        }
                        RemoveTreeNodeAndChildren(treeNode, dictionary);
                        continue;
                    }
                    list.Add((TreeNode)treeNode);
                }

                if (list.Count > 0)
                {
                    // check the windowset list against which ever filtering logic has been loaded
                    // only if the caller hasnt passed on an object now. If caller doesnt pass the object, it will increase service call time.
                    // For more reference wsFENMEROConfigurator.asmx LoadProductCategories

                    if (lFilteredWindowsCache == null)
                    {
                        lFilteredWindowsCache = GetFilteredWindowsets(Connection, LocalDataProviderType, Client, SchemaVersion, cache, cacheSettings, cpfRuleSets, list2.ToArray());
                    }
                    if (lFilteredWindowsCache.Count > 0)
                    {
                        string @queryString = string.Join(",", Array.ConvertAll<int, string>(lFilteredWindowsCache.ToArray(), x => x.ToString()));
                        List<int> lFilteredNodeID = GetIncludedTreeIDs(@queryString, false
                                                                        , LocalDataProviderType, Connection, true);
                        GetQuickCodeTreeNodes(Connection, LocalDataProviderType, lFilteredNodeID);
                        TrimTree(list, lFilteredNodeID);
                    }
                        
                }

                if (list.Count > 0)
                {
                    bool flag5 = SchemaVersion >= DBSchemaVersions.ThrTy;
                    bool flag6 = SchemaVersion >= DBSchemaVersions.FouTy;
                    bool flag7 = !LocalDataProviderType.HasValue && (SchemaVersion >= DBSchemaVersions.TwetyThree);
                    builder = new StringBuilder();
                    builder.Append("SELECT ID,Name,TreeOrder,Icon");
                    if (flag7)
                    {
                        builder.Append(",ShortInfo,LongInfo");
                    }
                    if (flag5)
                    {
                        builder.Append(",ImageLocation");
                    }
                    if (flag6)
                    {
                        builder.Append(",QuestionName");
                    }
                    if (SchemaVersion >= DBSchemaVersions.SixtySix)
                    {
                        builder.Append(AddInfoLinksSelect("tree"));
                        builder.Append(AddInfoLinksSelect("tree", "_Child"));
                    }
                    builder.Append(" FROM Tree WHERE ID IN (");
                    bool flag8 = false;
                    foreach (int num9 in dictionary.Keys)
                    {
                        if (flag8)
                        {
                            builder.Append(",");
                        }
                        else
                        {
                            flag8 = true;
                        }
                        builder.Append(num9.ToString());
                    }
                    builder.Append(")");
                    command.CommandText = builder.ToString();
                    using (IDataReader reader2 = command.ExecuteReader())
                    {
                        while (reader2.Read())
                        {
                            int treeNodeId = Convert.ToInt32(reader2["ID"]);
                            string idString = treeNodeId.ToString();
                            string str5 = reader2["Name"].ToString();
                            NormalTreeNode node5 = dictionary[treeNodeId].TreeNode;
                            node5.BrandID = BrandID;
                            obj3 = TreeNodeAltDescriptions[treeNodeId];
                            node5.DisplayName = (obj3 != null) ? obj3.ToString() : Translate(str5, TranslationTables.TreeTable, idString, "Name", EnableTranslator, Translator);
                            obj3 = reader2["Icon"];
                            if (obj3 != DBNull.Value)
                            {
                                node5.TreeIcon = new Bitmap(new MemoryStream((byte[])obj3));
                            }
                            obj3 = reader2["TreeOrder"];
                            if (obj3 != DBNull.Value)
                            {
                                node5.Order = Convert.ToInt32(obj3);
                            }
                            if (flag7)
                            {
                                obj3 = reader2["ShortInfo"];
                                if (obj3 != DBNull.Value)
                                {
                                    node5.ShortInfo = obj3.ToString();
                                }
                                obj3 = reader2["LongInfo"];
                                if (obj3 != DBNull.Value)
                                {
                                    node5.LongInfo = obj3.ToString();
                                }
                            }
                            if (flag5)
                            {
                                obj3 = reader2["ImageLocation"];
                                if (obj3 != DBNull.Value)
                                {
                                    node5.ImageRelativePath = obj3.ToString();
                                }
                            }
                            if (flag6)
                            {
                                obj3 = reader2["QuestionName"];
                                if (obj3 != DBNull.Value)
                                {
                                    var questionName = obj3.ToString();
                                    if (SchemaVersion >= DBSchemaVersions.FrtyNine)
                                    {
                                        questionName = Translate(questionName, TranslationTables.TreeTable, idString, "QuestionName", EnableTranslator, Translator);
                                    }

                                    node5.QuestionName = questionName;
                                }

                                if (SchemaVersion >= DBSchemaVersions.SixtySix)
                                {
                                    AddInfoLinks("Tree", node5.QuestionInfoLink, reader2, TranslationTables.TreeTable, treeNodeId.ToString(), EnableTranslator, Translator);
                                    AddInfoLinks("Tree", node5.AnswerInfoLink, reader2, "_Child", TranslationTables.TreeTable, treeNodeId.ToString(), EnableTranslator, Translator);
                                }
                            }
                        }
                    }
                }
                TreeNodeComparer comparer = new TreeNodeComparer();
                list.Sort(comparer);
                foreach (TreeNode node7 in list)
                {
                    SortTreeChildren((NormalTreeNode)node7, comparer);
                }
                string @restrictWSIDs = null;
                if (RestrictToWindowSetIDs != null)
                {
                    @restrictWSIDs = string.Join(",", Array.ConvertAll<int, string>(RestrictToWindowSetIDs.ToArray(), Convert.ToString));
                }
                if (LoadWindowsetsIntoTree)
                {
                    foreach (TreeNode node8 in list)
                    {
                        AddWindowSets((NormalTreeNode)node8, @restrictWSIDs, AppConfig, UsedProductGroupObjectFilterTypes,
                                      BrandID, ProductGroupHelper, ProductGroups, Client, BusinessSegmentCode, SecurityXML,
                                      LocalDataProviderType, Connection, WSAltDescriptions, EnableTranslator,
                                      Translator, SchemaVersion, ref lFilteredWindowsCache, cpfRuleSets, cache, cacheSettings);
                    }
                    // Prune out all the nodes that don't have any windowsets;
                    if (PruneTreeNodesWithoutWindowsets)
                    {
                        TrimTreeNodesWithoutWindowSetNodes(list);
                    }
                    return list;
                }
                // Prune out all the nodes that don't have any windowsets;
                if (PruneTreeNodesWithoutWindowsets)
                {
                    TrimTree(list, GetIncludedTreeIDs(@restrictWSIDs, @restrictWSIDs == null
                                                                    , LocalDataProviderType, Connection));
                }
            }
            finally
            {
                if (command != null)
                {
                    command.Dispose();
                }
            }
            return list;
        }
        
        /// <summary>
        /// Loads marketing text for tree node.
        /// </summary>
        /// <param name="nodeID">The node ID.</param>
        /// <param name="connection">The connection.</param>
        /// <param name="schemaVersion">The schema version.</param>
        public static List<string> LoadMarketingTextForTreeNode(int nodeID
                                                              , InTreeTypes nodeType
                                                              , IDbConnection connection
                                                              , DBSchemaVersions schemaVersion
                                                              , string orderByQuery
                                                              , bool enableMarketingText
                                                              , bool enableTranslator
                                                              , Translator translator)
        {
            PreConditionHelper.ArgumentIsNull(connection);
            List<string> results = new List<string>();

            if (schemaVersion >= DBSchemaVersions.EighTyTwo & enableMarketingText)
            {
                string query = $"SELECT ID, DisplayOrder, Text FROM ProductTreeMarketingText WHERE TreeNodeID = {nodeID} AND TreeNodeType = {(int)nodeType} {orderByQuery}";
                using (IDbCommand command = connection.CreateCommand())
                {
                    command.CommandText = query;
                    using (IDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            results.Add(Translate(reader["Text"].ToString(), TranslationTables.ProductTreeMarketingTextTable, reader["ID"].ToString(), "Text", enableTranslator, translator));
                        }
                    }
                }
            }

            return results;
        }

        internal static void GetQuickCodeTreeNodes(IDbConnection Connection, DataProviderType? LocalDataProviderType, List<int> IncludedTreeIDs)
        {
            int num4;
            int num6;

            if (IncludedTreeIDs == null)
            {
                IncludedTreeIDs = new List<int>();
            }

            string noLock = !LocalDataProviderType.HasValue ? " with (NOLOCK)" : string.Empty;
            using (IDbCommand command = Connection.CreateCommand())
            {
                string str2 = "SELECT FCQC.TreeID, T.Parent FROM FullyConfiguredQuickCodes FCQC {0} INNER JOIN Tree T {0} ON FCQC.TreeID = T.ID WHERE T.PARENT IS NOT NULL";
                str2 = string.Format(str2, noLock);
                command.CommandText = str2;
                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        num4 = int.Parse(reader["Parent"].ToString());
                        if ((num4 == 0) || IncludedTreeIDs.Contains(num4))
                        {
                            int item = int.Parse(reader["TreeID"].ToString());

                            if (!IncludedTreeIDs.Contains(item))
                            {
                                IncludedTreeIDs.Add(item);
                            }
                        }
                    }

                }
                str2 = "SELECT QC.TreeID, T.Parent FROM QuickCode QC {0} INNER JOIN Tree T {0} ON QC.TreeID = T.ID WHERE T.PARENT IS NOT NULL";
                str2 = string.Format(str2, noLock);
                command.CommandText = str2;
                using (IDataReader reader2 = command.ExecuteReader())
                {
                    while (reader2.Read())
                    {
                        num6 = int.Parse(reader2["Parent"].ToString());
                        if ((num6 == 0) || IncludedTreeIDs.Contains(num6))
                        {
                            int item = int.Parse(reader2["TreeID"].ToString());

                            if (!IncludedTreeIDs.Contains(item))
                            {
                                IncludedTreeIDs.Add(item);
                            }
                        }
                    }
                }
            }
        }

        internal static Dictionary<int, FilteringTypes> FilterOutSeriesWindowSeriesByCPFR(IDbConnection Connection, DataProviderType? LocalDataProviderType, CentralizedProductFilterRuleSet cpfRuleSets, params int[] TreeIDs)
        {
            List<WindowSetSeries> windowSetSeriesList = new List<WindowSetSeries>();
            Dictionary<int, FilteringTypes> dictionary = new Dictionary<int, FilteringTypes>();
            ProductGroupKey pgKey = new ProductGroupKey();
            FilteringTypes allowedOption = FilteringTypes.NA;
            bool flag = cpfRuleSets != null && cpfRuleSets.Count > 0 && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.WindowSeries, cpfRuleSets.UsedFilterTypes);
            bool flag2 = cpfRuleSets != null && cpfRuleSets.Count > 0 && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.Windowset, cpfRuleSets.UsedFilterTypes);
            if (flag || flag2)
            {
                if (cpfRuleSets.FilterRulesHash.Count == 0)
                {
                    cpfRuleSets.BuildFilterRulesHashTable();
                }
                if ((TreeIDs == null) || (TreeIDs.Count<int>() == 0))
                {
                    //To get all treeids
                    List<int> tempTreeIDs = new List<int>();
                    using (IDbCommand commandAllWindowIDs = Connection.CreateCommand())
                    {
                        commandAllWindowIDs.CommandText = "SELECT ID FROM Tree";
                        using (IDataReader readerAllWindowIDs = commandAllWindowIDs.ExecuteReader())
                        {
                            while (readerAllWindowIDs.Read())
                            {
                                tempTreeIDs.Add(int.Parse(readerAllWindowIDs["ID"].ToString()));
                            }
                        }
                    }
                    TreeIDs = tempTreeIDs.ToArray();
                }
                string itemList = string.Empty;

                if (TreeIDs.Length > 0)
                {
                    itemList = TreeIDs.Select(x => x.ToString()).Aggregate((s1, s2) => s1 + "," + s2);
                    string noLock = !LocalDataProviderType.HasValue ? " with (NOLOCK)" : string.Empty;
                    using (IDbCommand command = Connection.CreateCommand())
                    {
                        command.CommandText = "Select WS.WindowSetID, WS.SeriesID FROM WindowSets WS " + noLock + " WHERE WS.TreeID IN (" + itemList + ")";
                        using (IDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                windowSetSeriesList.Add(new WindowSetSeries()
                                {
                                    SeriesID = int.Parse(reader["SeriesID"].ToString()),
                                    WindowSetID = int.Parse(reader["WindowSetID"].ToString())
                                });
                            }
                        }
                    }
                }



                if (flag)//If series nodes needs filter
                {
                    var seriesItemsList = windowSetSeriesList.Distinct(new WindowSetSeriesComparer()).Select(windowSetSeries => new { seriesID = windowSetSeries.SeriesID }).ToList();

                    foreach (var oSeriesNode in seriesItemsList)
                    {
                        pgKey.SetData(LinkedObjectsForProductGroups.WindowSeries, null, null, oSeriesNode.seriesID, null);
                        allowedOption = cpfRuleSets.DetermineObjectRuleFilterType(pgKey);
                        if ((allowedOption == FilteringTypes.Exclusion) || (allowedOption == FilteringTypes.Restriction))
                        {
                            // Getting windowsetids from proposed windowseries ids
                            foreach (int Id in windowSetSeriesList.Where(oItem => oItem.SeriesID == oSeriesNode.seriesID).Select(oItem => oItem.WindowSetID))
                            {
                                dictionary.Add(Id, allowedOption);
                            }
                        }
                    }
                }
                if (flag2)
                {
                    //Have to filter out windowset nodes
                    foreach (WindowSetSeries windowSeries in windowSetSeriesList)
                    {
                        pgKey.SetData(LinkedObjectsForProductGroups.Windowset, null, null, windowSeries.SeriesID, windowSeries.WindowSetID);
                        allowedOption = cpfRuleSets.DetermineObjectRuleFilterType(pgKey);
                        if ((allowedOption == FilteringTypes.Exclusion) || (allowedOption == FilteringTypes.Restriction))
                        {
                            if (!dictionary.ContainsKey(windowSeries.WindowSetID))
                                dictionary.Add(windowSeries.WindowSetID, allowedOption);
                        }
                    }
                }
            }
            return dictionary;
        }

        internal static byte[] GetWindowSetImage(IDbConnection Connection, int WSID, bool RemoteMode)
        {
            using (IDbCommand command = Connection.CreateCommand())
            {
                string str = "SELECT Icon FROM WindowSets ";
                if (RemoteMode)
                {
                    str += "WITH (NOLOCK) ";
                }
                str += "WHERE WindowSetID = @WindowSetID";
                command.CommandText = str;
                IDbDataParameter parameter = command.CreateParameter();
                parameter.ParameterName = "@WindowSetID";
                parameter.Value = WSID;
                command.Parameters.Add(parameter);
                return (command.ExecuteScalar() as byte[]);
            }
        }

        internal static TreeNodeList GetProductCategoryNodes(IDbConnection connection, bool remoteMode, DBSchemaVersions schemaVersion, bool enableTranslator, Translator translator, string configuratorImagesPath, int currentBrandID)
        {
            TreeNodeList list = new TreeNodeList();
            if (schemaVersion >= DBSchemaVersions.SixtySix)
            {
                object obj2;
                string str = "SELECT CategoryID, DisplayName, ImageLocation FROM RetailProductCategories ";
                if (remoteMode)
                {
                    str += "WITH (NOLOCK) ";
                }
                str += "order by ";
                if (schemaVersion >= DBSchemaVersions.Ninety)
                {
                    str += " -DisplayOrder DESC,";
                }
                str += " DisplayName ASC";

                using (IDbCommand command = connection.CreateCommand())
                {
                    command.CommandText = str;
                    command.CommandType = CommandType.Text;
                    using (IDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            NormalTreeNode node = new NormalTreeNode
                            {
                                ID = Convert.ToInt32(reader["CategoryID"])
                            };
                            obj2 = reader["DisplayName"];
                            if (obj2 != DBNull.Value)
                            {
                                node.DisplayName = Translate(reader["DisplayName"].ToString(), TranslationTables.ConfiguratorShared, node.ID.ToString(), "DisplayName", enableTranslator, translator);
                            }
                            obj2 = reader["ImageLocation"];
                            if (obj2 != DBNull.Value)
                            {
                                node.ImageRelativePath = Translate(reader["ImageLocation"].ToString(), TranslationTables.ConfiguratorShared, node.ID.ToString(), "ImageLocation", enableTranslator, translator);
                                if (!File.Exists(Path.Combine(configuratorImagesPath, node.ImageRelativePath)))
                                {
                                    node.ImageRelativePath = obj2.ToString();
                                }
                            }
                            node.NodeType = TreeNodeType.Category;
                            node.BrandID = currentBrandID;
                            list.Add(node);
                        }
                    }
                }
            }
            return list;
        }

        internal static Dictionary<int, List<RetailProductCategoryMapping>> GetRetailProductCategoryMappings(IDbConnection connection, bool remoteMode, DBSchemaVersions schemaVersion)
        {
            Dictionary<int, List<RetailProductCategoryMapping>> dic = new Dictionary<int, List<RetailProductCategoryMapping>>();
            if (schemaVersion >= DBSchemaVersions.SixtySix)
            {
                // Get all mappings between product categories and window-set nodes
                string str = "SELECT WindowSets.TreeID, WindowSets.WindowSetID, WindowSetsToRetailProductCategories.CategoryID FROM WindowSets ";
                if (remoteMode)
                {
                    str += "WITH (NOLOCK) ";
                }
                str += "INNER JOIN WindowSetsToRetailProductCategories ";
                if (remoteMode)
                {
                    str += "WITH (NOLOCK) ";
                }
                str += "ON WindowSets.WindowSetID = WindowSetsToRetailProductCategories.WindowSetID ";

                using (IDbCommand command = connection.CreateCommand())
                {
                    command.CommandText = str;
                    command.CommandType = CommandType.Text;
                    using (IDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            RetailProductCategoryMapping map = new RetailProductCategoryMapping();
                            map.TreeID = Convert.ToInt32(reader["TreeID"]);
                            map.WindowSetID = Convert.ToInt32(reader["WindowSetID"]);
                            map.CategoryID = Convert.ToInt32(reader["CategoryID"]);
                            List<RetailProductCategoryMapping> localMapList;

                            if (!dic.TryGetValue(map.CategoryID, out localMapList))
                            {
                                localMapList = new List<RetailProductCategoryMapping>();
                                dic.Add(map.CategoryID, localMapList);
                            }

                            localMapList.Add(map);
                        }
                    }
                }
            }
            return dic;
        }
    }
}
