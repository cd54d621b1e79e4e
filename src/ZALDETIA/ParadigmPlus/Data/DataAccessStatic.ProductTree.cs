/*
 * Reads the product tree and its related product data from the database into tree node lists,
 * dictionaries and byte arrays, using only ADO.NET interfaces on a connection the caller supplies.
 * BuildProductTreeList is the main path: it reads ID/Parent rows, links them into parent/child
 * nodes, cuts the result down by centralized product filtering and quick-code nodes, fills in
 * display details with a second query, sorts the nodes, and can attach window sets. The other
 * methods are separate lookups: filter-to-window-set links, marketing text, quick-code tree IDs,
 * series and window-set filter results, window set icons, retail product categories and their
 * mappings. Each method makes and disposes its own command. Table hints such as "with (NOLOCK)"
 * are added only when no local provider type is given or remote mode is on.
 */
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
            // The lock hint is used only when no provider type is given, so local providers get
            // plain SQL without the SQL Server table hint.
            string noLock = !providerType.HasValue ? " with (NOLOCK)" : string.Empty;
            using (IDbCommand command = connection.CreateCommand())
            {
                // Each row links a product filter and its client grouping ID to one window set
                // through the join on ProductFilterID.
                command.CommandText = "Select pfws.ProductFilterID, pf.PKClientGroupingID, pfws.WindowSetID From ProductFiltersToWindowSets pfws " + noLock + " inner join ProductFilters pf" + noLock + " on pfws.ProductFilterID = pf.ID";
                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Values are read by ordinal, so the select list order (filter, grouping,
                        // window set) must stay in step with these three reads.
                        list.Add(new WindowSetFilter()
                        {
                            FilterID = reader.GetInt32(0),
                            PKgroupID = reader.GetInt32(1),
                            WindowSetID = reader.GetInt32(2)
                        });
                    }
                }
            }
            // Returns an empty list, not null, when no filter is linked to any window set.
            return list;
        }


        /// <summary>
        /// Builds the visible product tree in stages: security and token rules shape the first Tree
        /// query; rows are linked into a hierarchy; the cached filtered window set IDs cut the tree
        /// down; a second query fills in names, icons and info; roots and children are sorted; then
        /// window sets are added, or the tree is pruned by window set presence.
        /// lFilteredWindowsCache is passed by ref, so a null value is computed once here and handed
        /// back to the caller for later calls and for each AddWindowSets call.
        /// </summary>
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
            // Shared holder for raw column values; it is reused for every nullable field read in
            // both queries.
            object fieldValue;
            TreeNodeList list = new TreeNodeList();
            // Later steps read Client.ClientID, so a null client is replaced with a default one
            // instead of failing.
            if (Client == null)
            {
                Client = new ClientInfo();
            }
            // The security XML yields the tag labels to hide, plus two SQL list fragments that
            // become NOT IN clauses in the Tree query below.
            GetHiddenTreeInformation(SecurityXML, out TreeTagList hiddenTreeLabels, out string visibleCriteria, out string hiddenCriteria, RemoteMode, SchemaVersion);
            IDbCommand command = Connection.CreateCommand();
            try
            {
                command.CommandType = CommandType.Text;
                bool isSqlCe = LocalDataProviderType.HasValue && (LocalDataProviderType.Value == DataProviderType.SqlCe);
                bool tagColumnExists = true;
                // Schemas from Seven on are taken to have the Tag column; older ones are probed
                // with a one-row query first.
                bool isSchemaSevenOrLater = SchemaVersion >= DBSchemaVersions.Seven;
                if (!isSchemaSevenOrLater)
                {
                    // The probe reads as "SELECT TOP 1 Tag FROM Tree" for non-SqlCe providers and
                    // "SELECT Tag FROM Tree LIMIT 1" for SqlCe.
                    string query = "SELECT ";
                    if (!isSqlCe)
                    {
                        query += "TOP 1 ";
                    }
                    query += "Tag FROM Tree";
                    if (isSqlCe)
                    {
                        query += " LIMIT 1";
                    }
                    command.CommandText = query;
                    // Any exception from the probe, whatever its cause, is taken to mean the Tag
                    // column is absent, and tag hiding is switched off.
                    try
                    {
                        // Test to see if the Tag column exists
                        command.ExecuteScalar();
                    }
                    catch
                    {
                        // if there is an exception, the Tag column doesn't exist in this database
                        tagColumnExists = false;
                    }
                }
                // Tag is selected and checked only when the column exists and there is at least
                // one label to hide.
                bool useHiddenLabels = tagColumnExists && (hiddenTreeLabels.Count > 0);
                StringBuilder builder = new StringBuilder();
                builder.Append("SELECT ID,Parent");
                if (useHiddenLabels)
                {
                    builder.Append(",Tag");
                }
                builder.Append(" FROM Tree");
                // Tracks whether WHERE has been written, so the first condition opens with WHERE
                // and every later one with AND.
                bool whereClauseAlreadyAdded = false;
                // The visible criteria fragment is used as an ID exclusion list, so the IDs it
                // lists are left out of the query.
                if (!string.IsNullOrEmpty(visibleCriteria))
                {
                    builder.Append(whereClauseAlreadyAdded ? " AND " : " WHERE ");
                    whereClauseAlreadyAdded = true;
                    builder.Append("(ID NOT IN (");
                    builder.Append(visibleCriteria);
                    builder.Append("))");
                }
                // The hidden criteria fragment excludes rows by Name, not by ID.
                if (!string.IsNullOrEmpty(hiddenCriteria))
                {
                    builder.Append(whereClauseAlreadyAdded ? " AND " : " WHERE ");
                    whereClauseAlreadyAdded = true;
                    builder.Append("(Name NOT IN (");
                    builder.Append(hiddenCriteria);
                    builder.Append("))");
                }
                // To filter out the windowsets which are not allowed for the token based configurator (i.e which are not under the token database token allow folder)).
                if (isSchemaSevenOrLater && AppConfig != null && AppConfig.UseTokenFiltering)
                {
                    // With token filtering on and a positive token, only nodes with no token node
                    // (null or not above zero) or with exactly this token are kept; for TokenID 7
                    // the clause is "TokenNodeID IS NULL OR TokenNodeID <= 0 OR TokenNodeID = 7".
                    if (TokenID > 0)
                    {
                        builder.Append(whereClauseAlreadyAdded ? " AND " : " WHERE ");
                        whereClauseAlreadyAdded = true;
                        builder.Append("(TokenNodeID IS NULL OR TokenNodeID <= 0 OR TokenNodeID = ");
                        builder.Append(TokenID.ToString());
                        builder.Append(")");
                    }
                }
                // Ascending ID order matters to the parent check below: when a node is read, any
                // accepted parent with a lower ID is already in the dictionary.
                builder.Append(" ORDER BY ID");
                // Need one node structure to store the parent ID, the
                // public tree node no longer stores this priority
                // Use a dictionary - where the key is the pt id - smoke test on 45k nodes indicated a 33% increase in speed
                Dictionary<int, TreeNodeWithParent> dictionary = new Dictionary<int, TreeNodeWithParent>();
                // Folder-level product group date filtering runs only when the config enables
                // product group dates and folder filtering is among the used filter types.
                bool checkForProductGroupDates = AppConfig?.UseProductGroupDates == true
                                                 && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.FolderID, UsedProductGroupObjectFilterTypes);
                // One key object is reused for every row, with new data set each time, rather than
                // one key per node.
                ProductGroupKey key = checkForProductGroupDates ? new ProductGroupKey() : null;
                command.CommandText = builder.ToString();
                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        int treeNodeId = Convert.ToInt32(reader["ID"]);
                        int parentId = Convert.ToInt32(reader["Parent"]);
                        // A row is kept when it is not its own parent and either is a root (parent
                        // 0), has a parent with a higher ID that has not been read yet, or has a
                        // lower-ID parent that was already accepted. So exclusion cascades: if
                        // node 4 was hidden, its child 10 (parent 4) is dropped here, while node 3
                        // with parent 8 is kept for now and checked in the linking pass.
                        if (parentId != treeNodeId && (parentId == 0 || parentId >= treeNodeId || dictionary.ContainsKey(parentId)))
                        {
                            if (checkForProductGroupDates)
                            {
                                key.SetData(LinkedObjectsForProductGroups.FolderID, treeNodeId);
                                // Any filter result other than NA drops the folder, so date rules
                                // can only remove folders here, never add them.
                                if (ProductGroupHelper.GetObjectFilterType(ProductGroups, key, Client.ClientID, BusinessSegmentCode, null) != FilteringTypes.NA)
                                {
                                    continue;
                                }
                            }
                            if (useHiddenLabels)
                            {
                                fieldValue = reader["Tag"];
                                if (fieldValue != DBNull.Value)
                                {
                                    string item = fieldValue.ToString();
                                    // Nodes with a null or empty tag are never hidden by tag; only
                                    // non-empty tags go to the label check.
                                    if (!string.IsNullOrEmpty(item) && HideThisTagNode(hiddenTreeLabels, item))
                                    {
                                        continue;
                                    }
                                }
                            }
                            // The indexer is used, so a repeated ID replaces the earlier entry
                            // instead of throwing.
                            dictionary[treeNodeId] = new TreeNodeWithParent(treeNodeId, parentId);
                        }
                    }
                }

                // Now that all nodes are in the dictionary - construe the parent hierarchy for the public tree nodes
                List<int> nodeIds = new List<int>();
                // The keys are copied into a separate list so the loop below can go on even if the
                // calls inside it change the dictionary; the same list is later passed on as the
                // tree IDs to filter.
                foreach (int nodeId in dictionary.Keys)
                {
                    nodeIds.Add(nodeId);
                }
                foreach (int nodeId in nodeIds)
                {
                    TreeNodeWithParent withParent = dictionary[nodeId];
                    NormalTreeNode treeNode = withParent.TreeNode;
                    int parentId = withParent.ParentID;
                    // A parent ID of 0 marks a root; only roots go into the returned list, and all
                    // other nodes are reached through Children.
                    if (parentId != 0)
                    {
                        // Links both ways: the child gets its Parent reference and is added to the
                        // parent's Children, which is created only when the first child arrives.
                        if (dictionary.TryGetValue(parentId, out TreeNodeWithParent parentEntry))
                        {
                            NormalTreeNode parentNode = parentEntry.TreeNode;
                            treeNode.Parent = parentNode;
                            if (parentNode.Children == null)
                            {
                                parentNode.Children = new ArrayList();
                            }
                            parentNode.Children.Add(treeNode);
                            continue;
                        }
                        // The parent is not in the dictionary, for example a higher-ID parent that
                        // was excluded, so the node is given to RemoveTreeNodeAndChildren and is
                        // not attached anywhere.
                        RemoveTreeNodeAndChildren(treeNode, dictionary);
                        continue;
                    }
                    list.Add(treeNode);
                }

                if (list.Count > 0)
                {
                    // check the windowset list against which ever filtering logic has been loaded
                    // only if the caller hasnt passed on an object now. If caller doesnt pass the object, it will increase service call time.
                    // For more reference wsFENMEROConfigurator.asmx LoadProductCategories

                    if (lFilteredWindowsCache == null)
                    {
                        lFilteredWindowsCache = GetFilteredWindowsets(Connection, LocalDataProviderType, Client, SchemaVersion, cache, cacheSettings, cpfRuleSets, nodeIds.ToArray());
                    }
                    // An empty filtered set means no trimming; otherwise the IDs become a comma
                    // list, are turned into tree IDs, extended with quick-code nodes, and the tree
                    // is trimmed to that list.
                    if (lFilteredWindowsCache.Count > 0)
                    {
                        string @queryString = string.Join(",", Array.ConvertAll<int, string>(lFilteredWindowsCache.ToArray(), x => x.ToString()));
                        List<int> lFilteredNodeID = GetIncludedTreeIDs(@queryString, false
                                                                        , LocalDataProviderType, Connection, true);
                        // Quick-code nodes are added to the included IDs before trimming, so
                        // quick-code nodes under included parents or at the root survive TrimTree.
                        GetQuickCodeTreeNodes(Connection, LocalDataProviderType, lFilteredNodeID);
                        TrimTree(list, lFilteredNodeID);
                    }
                        
                }

                if (list.Count > 0)
                {
                    // The optional columns depend on schema version; info text also needs a null
                    // provider type, so local providers never select ShortInfo or LongInfo.
                    bool hasImageLocation = SchemaVersion >= DBSchemaVersions.ThrTy;
                    bool hasQuestionName = SchemaVersion >= DBSchemaVersions.FouTy;
                    bool hasInfoText = !LocalDataProviderType.HasValue && (SchemaVersion >= DBSchemaVersions.TwetyThree);
                    builder = new StringBuilder();
                    builder.Append("SELECT ID,Name,TreeOrder,Icon");
                    if (hasInfoText)
                    {
                        builder.Append(",ShortInfo,LongInfo");
                    }
                    if (hasImageLocation)
                    {
                        builder.Append(",ImageLocation");
                    }
                    if (hasQuestionName)
                    {
                        builder.Append(",QuestionName");
                    }
                    // Two sets of info link columns are selected: the plain tree set and the
                    // "_Child" set, read back below into the question and answer info links.
                    if (SchemaVersion >= DBSchemaVersions.SixtySix)
                    {
                        builder.Append(AddInfoLinksSelect("tree"));
                        builder.Append(AddInfoLinksSelect("tree", "_Child"));
                    }
                    // The IN list is built from every node accepted into the dictionary, including
                    // any that were trimmed away above; their details are still loaded into the
                    // dictionary nodes.
                    builder.Append(" FROM Tree WHERE ID IN (");
                    bool idAppended = false;
                    foreach (int nodeId in dictionary.Keys)
                    {
                        if (idAppended)
                        {
                            builder.Append(",");
                        }
                        else
                        {
                            idAppended = true;
                        }
                        builder.Append(nodeId.ToString());
                    }
                    builder.Append(")");
                    command.CommandText = builder.ToString();
                    using (IDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            int treeNodeId = Convert.ToInt32(reader["ID"]);
                            string idString = treeNodeId.ToString();
                            string name = reader["Name"].ToString();
                            // Each returned ID came from the dictionary's own keys, so the lookup
                            // finds the node object that is already linked into the tree.
                            NormalTreeNode node = dictionary[treeNodeId].TreeNode;
                            node.BrandID = BrandID;
                            // An alternate description for this node ID wins over the stored Name;
                            // only when there is none is the Name translated against the tree
                            // table.
                            fieldValue = TreeNodeAltDescriptions[treeNodeId];
                            node.DisplayName = (fieldValue != null) ? fieldValue.ToString() : Translate(name, TranslationTables.TreeTable, idString, "Name", EnableTranslator, Translator);
                            fieldValue = reader["Icon"];
                            if (fieldValue != DBNull.Value)
                            {
                                // The Icon column holds image bytes that are decoded straight into
                                // a Bitmap; a null icon leaves TreeIcon unset.
                                node.TreeIcon = new Bitmap(new MemoryStream((byte[])fieldValue));
                            }
                            fieldValue = reader["TreeOrder"];
                            if (fieldValue != DBNull.Value)
                            {
                                node.Order = Convert.ToInt32(fieldValue);
                            }
                            if (hasInfoText)
                            {
                                fieldValue = reader["ShortInfo"];
                                if (fieldValue != DBNull.Value)
                                {
                                    node.ShortInfo = fieldValue.ToString();
                                }
                                fieldValue = reader["LongInfo"];
                                if (fieldValue != DBNull.Value)
                                {
                                    node.LongInfo = fieldValue.ToString();
                                }
                            }
                            if (hasImageLocation)
                            {
                                fieldValue = reader["ImageLocation"];
                                if (fieldValue != DBNull.Value)
                                {
                                    node.ImageRelativePath = fieldValue.ToString();
                                }
                            }
                            if (hasQuestionName)
                            {
                                fieldValue = reader["QuestionName"];
                                if (fieldValue != DBNull.Value)
                                {
                                    var questionName = fieldValue.ToString();
                                    // Question names are translated only from schema FrtyNine on;
                                    // before that the raw text is used.
                                    if (SchemaVersion >= DBSchemaVersions.FrtyNine)
                                    {
                                        questionName = Translate(questionName, TranslationTables.TreeTable, idString, "QuestionName", EnableTranslator, Translator);
                                    }

                                    node.QuestionName = questionName;
                                }

                                // Info links are filled only inside the question name branch, so
                                // they also need hasQuestionName to be true.
                                if (SchemaVersion >= DBSchemaVersions.SixtySix)
                                {
                                    AddInfoLinks("Tree", node.QuestionInfoLink, reader, TranslationTables.TreeTable, treeNodeId.ToString(), EnableTranslator, Translator);
                                    AddInfoLinks("Tree", node.AnswerInfoLink, reader, "_Child", TranslationTables.TreeTable, treeNodeId.ToString(), EnableTranslator, Translator);
                                }
                            }
                        }
                    }
                }
                // Roots are sorted first, then each root's subtree is sorted by SortTreeChildren
                // with the same comparer, so ordering is the same at every level.
                TreeNodeComparer comparer = new TreeNodeComparer();
                list.Sort(comparer);
                foreach (TreeNode node in list)
                {
                    SortTreeChildren((NormalTreeNode)node, comparer);
                }
                // A null restriction list stays null and means no window set restriction;
                // otherwise the IDs become a comma-separated string, for example 3,8,12.
                string @restrictWSIDs = null;
                if (RestrictToWindowSetIDs != null)
                {
                    @restrictWSIDs = string.Join(",", Array.ConvertAll<int, string>(RestrictToWindowSetIDs.ToArray(), Convert.ToString));
                }
                // When window sets are loaded, each root gets its window sets through
                // AddWindowSets, all sharing the same filtered cache by ref, and the method
                // returns from inside this branch.
                if (LoadWindowsetsIntoTree)
                {
                    foreach (TreeNode node in list)
                    {
                        AddWindowSets((NormalTreeNode)node, @restrictWSIDs, AppConfig, UsedProductGroupObjectFilterTypes,
                                      BrandID, ProductGroupHelper, ProductGroups, Client, BusinessSegmentCode, SecurityXML,
                                      LocalDataProviderType, Connection, WSAltDescriptions, EnableTranslator,
                                      Translator, SchemaVersion, ref lFilteredWindowsCache, cpfRuleSets, cache, cacheSettings);
                    }
                    // Prune out all the nodes that don't have any windowsets;
                    if (PruneTreeNodesWithoutWindowsets)
                    {
                        // Pruning here works on the window set nodes just added, removing tree
                        // nodes that ended up with none.
                        TrimTreeNodesWithoutWindowSetNodes(list);
                    }
                    return list;
                }
                // Prune out all the nodes that don't have any windowsets;
                if (PruneTreeNodesWithoutWindowsets)
                {
                    // Without window sets loaded, pruning instead asks the database which tree IDs
                    // hold window sets; the second argument is true exactly when there is no
                    // restriction list.
                    TrimTree(list, GetIncludedTreeIDs(@restrictWSIDs, @restrictWSIDs == null
                                                                    , LocalDataProviderType, Connection));
                }
            }
            finally
            {
                // The command is not in a using block, so it is disposed here to cover every exit
                // from the try, including the early return.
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
            // Checks the connection before any query is built.
            PreConditionHelper.ArgumentIsNull(connection);
            List<string> results = new List<string>();

            // Both conditions must hold: schema EighTyTwo or later and marketing text turned on;
            // otherwise an empty list is returned with no query run.
            if (schemaVersion >= DBSchemaVersions.EighTyTwo & enableMarketingText)
            {
                // orderByQuery is added as-is after the WHERE clause, so it is expected to be an
                // ORDER BY clause or an empty string.
                string query = $"SELECT ID, DisplayOrder, Text FROM ProductTreeMarketingText WHERE TreeNodeID = {nodeID} AND TreeNodeType = {(int)nodeType} {orderByQuery}";
                using (IDbCommand command = connection.CreateCommand())
                {
                    command.CommandText = query;
                    using (IDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Each text is translated with its own row ID as the key, so
                            // translations follow individual marketing text rows, not the tree
                            // node.
                            results.Add(Translate(reader["Text"].ToString(), TranslationTables.ProductTreeMarketingTextTable, reader["ID"].ToString(), "Text", enableTranslator, translator));
                        }
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// Adds to IncludedTreeIDs the tree IDs of fully configured quick codes and of quick codes
        /// whose parent is a root or is already included. The list passed in is changed in place;
        /// if null is passed, a new local list is filled and the caller never sees it.
        /// </summary>
        internal static void GetQuickCodeTreeNodes(IDbConnection Connection, DataProviderType? LocalDataProviderType, List<int> IncludedTreeIDs)
        {
            int fullyConfiguredParentId;
            int quickCodeParentId;

            if (IncludedTreeIDs == null)
            {
                IncludedTreeIDs = new List<int>();
            }

            // The same hint string fills both {0} placeholders in each query, once for each table
            // in the join.
            string noLock = !LocalDataProviderType.HasValue ? " with (NOLOCK)" : string.Empty;
            using (IDbCommand command = Connection.CreateCommand())
            {
                string query = "SELECT FCQC.TreeID, T.Parent FROM FullyConfiguredQuickCodes FCQC {0} INNER JOIN Tree T {0} ON FCQC.TreeID = T.ID WHERE T.PARENT IS NOT NULL";
                query = string.Format(query, noLock);
                command.CommandText = query;
                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        fullyConfiguredParentId = int.Parse(reader["Parent"].ToString());
                        // A node is added when its parent is the root (0) or already included;
                        // Contains keeps the list free of duplicates.
                        if ((fullyConfiguredParentId == 0) || IncludedTreeIDs.Contains(fullyConfiguredParentId))
                        {
                            int item = int.Parse(reader["TreeID"].ToString());

                            if (!IncludedTreeIDs.Contains(item))
                            {
                                IncludedTreeIDs.Add(item);
                            }
                        }
                    }

                }
                // This pass runs after the fully configured one, so nodes added there can serve as
                // included parents here. Within each pass, a child whose parent is added by a
                // later row of the same pass is not picked up.
                query = "SELECT QC.TreeID, T.Parent FROM QuickCode QC {0} INNER JOIN Tree T {0} ON QC.TreeID = T.ID WHERE T.PARENT IS NOT NULL";
                query = string.Format(query, noLock);
                command.CommandText = query;
                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        quickCodeParentId = int.Parse(reader["Parent"].ToString());
                        if ((quickCodeParentId == 0) || IncludedTreeIDs.Contains(quickCodeParentId))
                        {
                            int item = int.Parse(reader["TreeID"].ToString());

                            if (!IncludedTreeIDs.Contains(item))
                            {
                                IncludedTreeIDs.Add(item);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns a map from window set ID to Exclusion or Restriction for window sets under the
        /// given tree IDs, judged first by their series and then by the window set itself. An empty
        /// map comes back when the rule set is null or empty, or uses neither series nor window set
        /// filters.
        /// </summary>
        internal static Dictionary<int, FilteringTypes> FilterOutSeriesWindowSeriesByCPFR(IDbConnection Connection, DataProviderType? LocalDataProviderType, CentralizedProductFilterRuleSet cpfRuleSets, params int[] TreeIDs)
        {
            List<WindowSetSeries> windowSetSeriesList = new List<WindowSetSeries>();
            Dictionary<int, FilteringTypes> dictionary = new Dictionary<int, FilteringTypes>();
            ProductGroupKey pgKey = new ProductGroupKey();
            FilteringTypes allowedOption = FilteringTypes.NA;
            bool filterSeries = cpfRuleSets != null && cpfRuleSets.Count > 0 && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.WindowSeries, cpfRuleSets.UsedFilterTypes);
            bool filterWindowsets = cpfRuleSets != null && cpfRuleSets.Count > 0 && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.Windowset, cpfRuleSets.UsedFilterTypes);
            if (filterSeries || filterWindowsets)
            {
                // The rule hash table is built only on first use, when it is still empty.
                if (cpfRuleSets.FilterRulesHash.Count == 0)
                {
                    cpfRuleSets.BuildFilterRulesHashTable();
                }
                // With no tree IDs given, every ID in the Tree table is used.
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

                // When there are still no tree IDs, no window set query runs and the series and
                // window set passes find nothing to filter.
                if (TreeIDs.Length > 0)
                {
                    // Builds the comma list, for example 4,9,15 for three IDs; Aggregate needs at
                    // least one element, which the length check above makes sure of.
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



                if (filterSeries)//If series nodes needs filter
                {
                    // Series IDs are taken from the rows that remain after WindowSetSeriesComparer
                    // removes duplicates, and each one is checked once against the rules.
                    var seriesItemsList = windowSetSeriesList.Distinct(new WindowSetSeriesComparer()).Select(windowSetSeries => new { seriesID = windowSetSeries.SeriesID }).ToList();

                    foreach (var oSeriesNode in seriesItemsList)
                    {
                        // A series-level key carries only the series ID, so the rule result
                        // applies to every window set in that series.
                        pgKey.SetData(LinkedObjectsForProductGroups.WindowSeries, null, null, oSeriesNode.seriesID, null);
                        allowedOption = cpfRuleSets.DetermineObjectRuleFilterType(pgKey);
                        if ((allowedOption == FilteringTypes.Exclusion) || (allowedOption == FilteringTypes.Restriction))
                        {
                            // Getting windowsetids from proposed windowseries ids
                            foreach (int Id in windowSetSeriesList.Where(oItem => oItem.SeriesID == oSeriesNode.seriesID).Select(oItem => oItem.WindowSetID))
                            {
                                // Each window set in an excluded or restricted series is recorded
                                // with the series result.
                                dictionary.Add(Id, allowedOption);
                            }
                        }
                    }
                }
                // The window-set pass adds only IDs not already recorded, so a result from the
                // series pass takes precedence over a window-set rule.
                if (filterWindowsets)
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

        /// <summary>
        /// Reads one window set's Icon bytes using a parameterized ID; as byte[] returns null both
        /// when no row exists and when the column is DBNull.
        /// </summary>
        internal static byte[] GetWindowSetImage(IDbConnection Connection, int WSID, bool RemoteMode)
        {
            using (IDbCommand command = Connection.CreateCommand())
            {
                string query = "SELECT Icon FROM WindowSets ";
                if (RemoteMode)
                {
                    query += "WITH (NOLOCK) ";
                }
                query += "WHERE WindowSetID = @WindowSetID";
                command.CommandText = query;
                IDbDataParameter parameter = command.CreateParameter();
                parameter.ParameterName = "@WindowSetID";
                parameter.Value = WSID;
                command.Parameters.Add(parameter);
                return (command.ExecuteScalar() as byte[]);
            }
        }

        /// <summary>
        /// From schema SixtySix on, reads retail product categories as flat Category nodes with
        /// translated names and image paths, all stamped with the current brand; earlier schemas
        /// get an empty list.
        /// </summary>
        internal static TreeNodeList GetProductCategoryNodes(IDbConnection connection, bool remoteMode, DBSchemaVersions schemaVersion, bool enableTranslator, Translator translator, string configuratorImagesPath, int currentBrandID)
        {
            TreeNodeList list = new TreeNodeList();
            if (schemaVersion >= DBSchemaVersions.SixtySix)
            {
                object fieldValue;
                string query = "SELECT CategoryID, DisplayName, ImageLocation FROM RetailProductCategories ";
                if (remoteMode)
                {
                    query += "WITH (NOLOCK) ";
                }
                query += "order by ";
                // From schema Ninety on, sorting by negated DisplayOrder descending gives
                // ascending DisplayOrder while, on SQL Server, NULL orders sort last: 1, 2, NULL
                // become -1, -2, NULL and keep that order. DisplayName then breaks ties.
                if (schemaVersion >= DBSchemaVersions.Ninety)
                {
                    query += " -DisplayOrder DESC,";
                }
                query += " DisplayName ASC";

                using (IDbCommand command = connection.CreateCommand())
                {
                    command.CommandText = query;
                    command.CommandType = CommandType.Text;
                    using (IDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            NormalTreeNode node = new NormalTreeNode
                            {
                                ID = Convert.ToInt32(reader["CategoryID"])
                            };
                            fieldValue = reader["DisplayName"];
                            if (fieldValue != DBNull.Value)
                            {
                                node.DisplayName = Translate(reader["DisplayName"].ToString(), TranslationTables.ConfiguratorShared, node.ID.ToString(), "DisplayName", enableTranslator, translator);
                            }
                            fieldValue = reader["ImageLocation"];
                            if (fieldValue != DBNull.Value)
                            {
                                node.ImageRelativePath = Translate(reader["ImageLocation"].ToString(), TranslationTables.ConfiguratorShared, node.ID.ToString(), "ImageLocation", enableTranslator, translator);
                                // The translated image path is kept only if that file exists under
                                // the configurator images folder; otherwise the untranslated path
                                // is used.
                                if (!File.Exists(Path.Combine(configuratorImagesPath, node.ImageRelativePath)))
                                {
                                    node.ImageRelativePath = fieldValue.ToString();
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

        /// <summary>
        /// From schema SixtySix on, groups every window set to retail category link by category ID,
        /// each entry also carrying the window set's tree ID; a window set linked to several
        /// categories shows up in each of those lists.
        /// </summary>
        internal static Dictionary<int, List<RetailProductCategoryMapping>> GetRetailProductCategoryMappings(IDbConnection connection, bool remoteMode, DBSchemaVersions schemaVersion)
        {
            Dictionary<int, List<RetailProductCategoryMapping>> dic = new Dictionary<int, List<RetailProductCategoryMapping>>();
            if (schemaVersion >= DBSchemaVersions.SixtySix)
            {
                // Get all mappings between product categories and window-set nodes
                string query = "SELECT WindowSets.TreeID, WindowSets.WindowSetID, WindowSetsToRetailProductCategories.CategoryID FROM WindowSets ";
                if (remoteMode)
                {
                    query += "WITH (NOLOCK) ";
                }
                query += "INNER JOIN WindowSetsToRetailProductCategories ";
                if (remoteMode)
                {
                    query += "WITH (NOLOCK) ";
                }
                query += "ON WindowSets.WindowSetID = WindowSetsToRetailProductCategories.WindowSetID ";

                using (IDbCommand command = connection.CreateCommand())
                {
                    command.CommandText = query;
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

                            // The list for a category is created when its first mapping is read,
                            // so each category ID holds exactly one list.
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
