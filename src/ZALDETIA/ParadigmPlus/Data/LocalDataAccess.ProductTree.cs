using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.SQLite;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Caching;
using System.Text;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.CentralizedProductFiltering;
using ZALDETIA.CommonLibrary.ProductGroups;
using ZALDETIA.ParadigmPlus.Data.Cache;

namespace ZALDETIA.ParadigmPlus.Data
{
    public partial class LocalDataAccess : IAppDataAccess
    {
        #region IAppDataAccess Members

        /// <summary>Returns the standard group for the given ID</summary>
        /// <param name="StandardGroupID">The ID for the standard group to return</param>
        /// <returns>A standard group query for the given ID</returns>
        public object GetStandardGroup(Guid GroupID)
        {
            lock (m_oLocker)
            {
                DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "GetStandardGroup");
                StandardGroupQuestions sgq = new StandardGroupQuestions();
                sgq.GroupID = GroupID;
                // Any failure in the queries below is swallowed. The caller gets whatever lists
                // were filled before the failure, with GroupID set, and never sees an exception.
                try
                {
                    // The Guid is embedded as a quoted string literal, so the database column must
                    // compare equal to Guid.ToString() text, which is lowercase with hyphens.
                    string s = "select questionid from WindowStandardGroupToQuestion where groupid = '" + GroupID.ToString() + "'";
                    using (DbCommand cmd = DBFactory.GetCommand(m_ProviderType, s, this.pplusConn))
                    {
                        cmd.CommandType = CommandType.Text;

                        using (DbDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                sgq.Questions.Add(reader.GetGuid(0));
                            }
                        }
                    }

                    s = "select DimensionID from WindowStandardGroupToDimension where groupid = '" + GroupID.ToString() + "'";
                    using (DbCommand cmd = DBFactory.GetCommand(m_ProviderType, s, this.pplusConn))
                    {
                        cmd.CommandType = CommandType.Text;

                        using (DbDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                sgq.Dimensions.Add(reader.GetGuid(0));
                            }
                        }
                    }

                    s = "select QuestionID from WindowStandardGroupToWrapQuestion where groupid = '" + GroupID.ToString() + "'";
                    using (DbCommand cmd = DBFactory.GetCommand(m_ProviderType, s, this.pplusConn))
                    {
                        cmd.CommandType = CommandType.Text;

                        using (DbDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                sgq.WrapQuestions.Add(reader.GetGuid(0));
                            }
                        }
                    }

                    StandardGrilleQuestion sgrillequestion = null;
                    // -1 is the "no group yet" marker, so the first row always opens a group. A
                    // stored GAI of -1 would reach the Questions.Add below with a null group.
                    int iSavedGAI = -1;

                    s = "select QuestionID, GAI from WindowStandardGroupToGAQuestion where groupid = '" + GroupID.ToString() + "' order by GAI";
                    using (DbCommand cmd = DBFactory.GetCommand(m_ProviderType, s, this.pplusConn))
                    {
                        cmd.CommandType = CommandType.Text;

                        using (DbDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // Rows come ordered by GAI, so every question sharing a GAI lands
                                // in one StandardGrilleQuestion. A new entry starts only when the
                                // GAI value changes. Without the ORDER BY, a repeated GAI would
                                // produce duplicate groups.
                                if (iSavedGAI != Convert.ToInt32(reader["GAI"]))
                                {
                                    sgrillequestion = new StandardGrilleQuestion();
                                    sgrillequestion.ID = Convert.ToInt32(reader["GAI"]);
                                    sgq.GrilleAppQuestions.Add(sgrillequestion);

                                    iSavedGAI = sgrillequestion.ID;
                                }
                                // The QuestionID is read through ToString and reparsed here, while
                                // the earlier queries use GetGuid. This accepts a column that the
                                // provider returns either as text or as a Guid.
                                sgrillequestion.Questions.Add(new Guid(reader["QuestionID"].ToString()));
                            }
                        }
                    }

                    s = "select QuestionID, GPI from WindowStandardGroupToGPQuestion where groupid = '" + GroupID.ToString() + "' order by GPI";
                    using (DbCommand cmd = DBFactory.GetCommand(m_ProviderType, s, this.pplusConn))
                    {
                        cmd.CommandType = CommandType.Text;

                        using (DbDataReader reader = cmd.ExecuteReader())
                        {
                            // Both markers are reset before the GPI pass, so the pattern groups
                            // start fresh and never extend the last application group. iSavedGAI
                            // is reused here to hold GPI values.
                            sgrillequestion = null;
                            iSavedGAI = -1;
                            while (reader.Read())
                            {
                                if (iSavedGAI != Convert.ToInt32(reader["GPI"]))
                                {
                                    sgrillequestion = new StandardGrilleQuestion();
                                    sgrillequestion.ID = Convert.ToInt32(reader["GPI"]);
                                    sgq.GrillePatternQuestions.Add(sgrillequestion);

                                    iSavedGAI = sgrillequestion.ID;
                                }
                                sgrillequestion.Questions.Add(new Guid(reader["QuestionID"].ToString()));
                            }
                        }
                    }
                }
                catch
                {
                }
                // Tracing is closed even after a swallowed failure, because the catch sits inside
                // this call.
                DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
                return sgq;
            }
        }

        /// <summary>Returns an array of Window Sets for the given tree filtered by the inclusions of the given Window Set</summary>
        /// <param name="TreeID">The ID for the tree to return</param>
        /// <param name="WSID">The ID for the WindowSets query set</param>
        /// <returns>A list of query specifications</returns>
        public ArrayList GetWindowSets(int TreeID, int WSID)
        {
            return GetWindowSetImages(TreeID, WSID).ToArrayList();
        }

        /// <summary>Applies any inclusion setting defined between the two given Window Sets</summary>
        /// <param name="TreeID">The ID for the tree to return</param>
        /// <param name="WSID">The ID for the WindowSets query set</param>
        /// <returns>An array of query specifications</returns>
        /// <remarks>The LowerWSID refers to the Window Set to include within the Window Sets query</remarks>
        public WindowSetImagesList GetWindowSetImages(int TreeID, int WSID)
        {
            lock (m_oLocker)
            {
                return DataAccessStatic.GetWindowSetImages(TreeID, GetInclusionsQuery(WSID), true, sSecurityXML,
                                   m_ProviderType, pplusConn, m_oAppConfig,
                                   UsedProductGroupObjectFilterTypes, m_oProductGroupHelper, ProductGroups, oClientInfo, m_sBizSegmentCode,
                                   m_iCurrentBrandID, m_oWSAltDescriptions,
                                   m_bEnableTranslator, m_oTranslator, CurrentSchemaVersion, ref m_FilteredWindowSetsCache, CentralizedProductFilterRules, m_oCache, m_oCacheSettings);
            }
        }

        public WindowSetImagesList GetWindowSetImages(int TreeID, int WSID, CustomLocation location, bool Opp)
        {
            lock (m_oLocker)
            {
                return DataAccessStatic.GetWindowSetImages(TreeID, GetInclusionsQuery(WSID, location, Opp), true, sSecurityXML,
                                   m_ProviderType, pplusConn, m_oAppConfig,
                                   UsedProductGroupObjectFilterTypes, m_oProductGroupHelper, ProductGroups, oClientInfo, m_sBizSegmentCode,
                                   m_iCurrentBrandID, m_oWSAltDescriptions,
                                   m_bEnableTranslator, m_oTranslator, CurrentSchemaVersion, ref m_FilteredWindowSetsCache, CentralizedProductFilterRules, m_oCache, m_oCacheSettings);
            }
        }

        /// <summary>Applies the filters defined in the StackingInclusionFilterList</summary>
        /// <param name="TreeID">The ID for the tree to return</param>
        /// <param name="Filters">The array of filters to apply to the query</param>
        /// <returns>A list of query specifications</returns>
        public WindowSetImagesList GetWindowSetImages(int TreeID, StackingInclusionFilterList Filters)
        {
            lock (m_oLocker)
            {
                return DataAccessStatic.GetWindowSetImages(TreeID, GetInclusionsQuery(Filters), true, sSecurityXML,
                                   m_ProviderType, pplusConn, m_oAppConfig,
                                   UsedProductGroupObjectFilterTypes, m_oProductGroupHelper, ProductGroups, oClientInfo, m_sBizSegmentCode,
                                   m_iCurrentBrandID, m_oWSAltDescriptions,
                                   m_bEnableTranslator, m_oTranslator, CurrentSchemaVersion, ref m_FilteredWindowSetsCache, CentralizedProductFilterRules, m_oCache, m_oCacheSettings);
            }
        }

        /// <summary>Returns the latest version number of the paradigm plus database structure</summary>
        /// <returns>The integer version number of the Paradigm Plus database structure</returns>
        public int GetLatestPKVersionNumber()
        {
            lock (m_oLocker)
            {

                DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "GetLatestPKVersionNumber");
                // The version defaults to 1 when the version table has no row. A missing table
                // throws, since there is no catch here.
                int iNum = 1;

                string s = "select currentversion from version";
                using (DbCommand cmd = DBFactory.GetCommand(m_ProviderType, s, this.pplusConn))
                {
                    cmd.CommandType = CommandType.Text;

                    using (DbDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            iNum = reader.GetInt32(0);
                        }
                    }
                }
                DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
                return iNum;
            }
        }

        /// <summary>Returns an array of Window Sets for the given tree object using the default security context</summary>
        /// <param name="TreeID">The ID for the tree to return</param>
        /// <returns>A list of query specifications</returns>
        public ArrayList GetWindowSets(int TreeID)
        {
            lock (m_oLocker)
            {
                return GetWindowSetImages(TreeID).ToArrayList();
            }
        }

        /// <summary>
        /// Returns a list of WindowSetImages for the given tree object using the default security context
        /// </summary>
        /// <param name="TreeID">The ID for the tree to return</param>
        /// <returns>A list of images for the given tree</returns>
        /// <remarks>
        /// The WindowSetImage will contain description, comments, MarketingText, and image.
        /// </remarks>
        public WindowSetImagesList GetWindowSetImages(int TreeID)
        {
            lock (m_oLocker)
            {
                return DataAccessStatic.GetWindowSetImages(TreeID, null, true, sSecurityXML,
                    m_ProviderType, pplusConn, m_oAppConfig,
                    UsedProductGroupObjectFilterTypes, m_oProductGroupHelper, ProductGroups, oClientInfo,
                    m_sBizSegmentCode, m_iCurrentBrandID, m_oWSAltDescriptions,
                    m_bEnableTranslator, m_oTranslator, CurrentSchemaVersion, ref m_FilteredWindowSetsCache, CentralizedProductFilterRules, m_oCache, m_oCacheSettings);
            }
        }

        /// <summary>Returns the image for the given Window Set</summary>
        /// <param name="WSID">The Widnow Set ID for the image to return</param>
        /// <returns>A Bitmap of the given image</returns>
        public byte[] GetWindowSetImage(int WSID)
        {
            lock (m_oLocker)
            {
                return DataAccessStatic.GetWindowSetImage(pplusConn, WSID, false);
            }
        }

        /// <summary>Returns true if any meaningful quickcode exists in any root Window Set definition</summary>
        /// <remarks>Optimized because it will not return for a Window Set definition until it finds its first positive quickcode result</remarks>
        /// <returns>True if any meaningful quick code exists</returns>
        public bool IsWindowSetsQuickcodesAtRoot()
        {
            lock (m_oLocker)
            {
                return DataAccessStatic.IsWindowSetsQuickcodesAtRoot(pplusConn, false, m_eCurrentSchemaVersion,
                                                                  oClientInfo, ref m_FilteredWindowSetsCache,
                                                                  CentralizedProductFilterRules,
                                                                  m_ProviderType, m_oCache, m_oCacheSettings);

            }
        }


        /// <summary>
        /// Returns a list of TreeNodes that represent Product Categories that have only Retail Windows
        /// that would be either in Window Sets roots or wrapped with another Window Set.
        /// 
        /// Note: with future versions, all windows in Window Set roots and 
        /// Window Sets containing one of the root WSs will be shortlisted.
        /// 
        /// Each unique instance of a "part tree" node for Product Category will have a TreeNode.
        /// </summary>
        public TreeNodeList GetProductCategoryNodes()
        {
            lock (m_oLocker)
            {
                return DataAccessStatic.GetProductCategoryNodes(pplusConn, false, m_eCurrentSchemaVersion, m_bEnableTranslator, m_oTranslator, ConfiguratorImagesPath, CurrentBrandID);
            }
        }

        /// <summary>
        /// Returns a list of TreeNodes that represent tree nodes of Product Categories that are associated with Window Sets 
        /// that have only Retail Windows that would be either in Window Sets roots or wrapped with another Window Set.
        /// 
        /// Each unique instance of a "part tree" node for Product Category will have a TreeNode.
        /// </summary>
        public TreeNodeList GetWindowSetsToRetailProductCategories()
        {
            lock (m_oLocker)
            {
                // get a list of the Retail Part Trees in the system
                var oPartTreesByCategory = GetRetailProductCategoryMappings();

                var results = new TreeNodeList();

                // Each categoryPartTrees list holds the part trees for one CategoryID. The
                // flattened result therefore holds one node per part-tree mapping, grouped by
                // category in dictionary order.
                foreach (var categoryPartTrees in oPartTreesByCategory.Values)
                {
                    // each "part tree" is a category grouping of Window Sets.
                    results.AddRange(
                        categoryPartTrees.Select(
                            x =>
                                {
                                    var nodeResult = new NormalTreeNode
                                        {
                                            ID = x.TreeID, // primary key, globally unique in TreeNodes table
                                            Tag = x.WindowSetID, // the "meaning" of the TreeNode
                                            PartTreeNodeID = x.CategoryID // indicates its in product category tree,
                                                                          // and also the Category order within that tree.
                                        };

                                    return nodeResult;
                                }));
                }

                return results;
            }
        }

        /// <summary>
        /// Gets Window Set retail trees grouped by Product Categories.
        /// </summary>
        /// <returns>Dictionary, keyed by CategoryID, containing List of Retail Part Trees.</returns>
        /// <remarks> "Retail" trees are true "Part Trees" (vs. meaningless) matching:
        /// - mode = 0
        /// - retail = RetailComponentOnly
        /// - parent = 0
        /// They also have a WindowSetID not null
        /// and the CategoryID is defined by Alt Descriptions
        /// 
        /// The list of window sets associated with the category are defined in the 
        /// by walking the product tree nodes down to the window sets, in each part tree.
        /// 
        /// Caches Retail Product Category table in memory for speed.
        /// </remarks>
        public Dictionary<int, List<RetailProductCategoryMapping>> GetRetailProductCategoryMappings()
        {
            lock (m_oLocker)
            {
                // The mappings are loaded once per instance and then returned from the cache.
                // Callers share the same dictionary, so changing it alters later results.
                if (m_oRetailProductCategoryCache == null)
                {
                    m_oRetailProductCategoryCache = DataAccessStatic.GetRetailProductCategoryMappings(pplusConn, false, m_eCurrentSchemaVersion);
                }

                return m_oRetailProductCategoryCache;
            }
        }

        public ArrayList GetWindowSetNumberWide(int WindowSetID)
        {
            lock (m_oLocker)
            {
                DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "GetWindowSetNumberWide");
                DataSet ds;
                ArrayList ret = new ArrayList();
                string s = "select NumberWide.numberwide FROM NumberWide INNER JOIN WindowSets ON NumberWide.WindowSetID = WindowSets.WindowSetID where windowsets.windowsetid = " + WindowSetID;
                using (DbCommand cmd = DBFactory.GetCommand(m_ProviderType, s, pplusConn))
                {
                    cmd.CommandType = CommandType.Text;

                    using (DbDataAdapter adapter = DBFactory.GetDataAdapter(m_ProviderType, cmd))
                    {
                        ds = new DataSet();
                        adapter.Fill(ds);

                        // An empty result simply returns an empty list. Each NumberWide value is
                        // boxed as an int into the ArrayList.
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            foreach (DataRow dr in ds.Tables[0].Rows)
                            {
                                ret.Add(Convert.ToInt32(dr["NumberWide"]));
                            }
                        }
                    }
                }
                return ret;
            }
        }
        #endregion

        /// <summary>Returns a list of Marketing Text for the given tree definition</summary>
        /// <param name="nodeID">The ID of the node to retrieve Marketing Text for</param>
        public List<string> LoadMarketingTextForNode(int nodeID, InTreeTypes nodeType, string orderByQuery)
        {
            lock (m_oLocker)
            {
                DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "LoadMarketingTextForNode");
                List<string> oResults = DataAccessStatic.LoadMarketingTextForTreeNode(nodeID, nodeType, pplusConn,
                    m_eCurrentSchemaVersion, orderByQuery, m_oAppConfig.EnableMarketingText, m_bEnableTranslator, m_oTranslator);
                DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
                return oResults;
            }
        }

        /// <summary>Returns a TreeNode arraylist defining the system product tree</summary>
        /// <param name="LoadWindowsetsIntoTree">If true will load the queries for each final item within the main product tree, if false will not load the queries</param>
        /// <param name="TokenID">The security token for the security request</param>
        /// <returns>An arraylist containing the tree collection definition</returns>
        public ArrayList BuildProductTree(bool LoadWindowsetsIntoTree, int TokenID)
        {
            return this.BuildProductTreeList(LoadWindowsetsIntoTree, TokenID).ToArrayList();
        }

        /// <summary>Populate a TreeNodeList defining the entire product tree having final tree items</summary>
        /// <param name="LoadWindowsetsIntoTree">If true, will load the queries for each final item within the main product tree. If false, will not load the queries</param>
        /// <param name="TokenID">The security token for the security request</param>
        /// <returns>A TreeNodeList containing the tree collection definition</returns>
        /// <param name="bPruneTreeNodesWithoutWindowsets">Prunes the tree to remove nodes with no WindowSets contained. Will also populate WindowSets IDs into TreeNode.Tag. Used for dynamic tree population only.</param>
        /// <param name="RestrictToWindowSetIDs">If not null or empty, will refine the build to only include Window Sets defined in the tree that have an ID in this list</param>
        public TreeNodeList BuildProductTreeList(bool LoadWindowsetsIntoTree, int TokenID, bool PruneTreeNodesWithoutWindowsets, List<int> RestrictToWindowSetIDs)
        {
            lock (m_oLocker)
            {
                DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "BuildProductTreeList");
                TreeNodeList results = DataAccessStatic.BuildProductTreeList(LoadWindowsetsIntoTree, TokenID, PruneTreeNodesWithoutWindowsets,
                          sSecurityXML, pplusConn, m_ProviderType, m_eCurrentSchemaVersion, m_oAppConfig,
                          UsedProductGroupObjectFilterTypes, m_oProductGroupHelper, ProductGroups, oClientInfo, m_sBizSegmentCode,
                          m_iCurrentBrandID, m_oTreeNodeAltDescriptions, m_oWSAltDescriptions,
                          m_bEnableTranslator, m_oTranslator, RestrictToWindowSetIDs, ref m_FilteredWindowSetsCache, CentralizedProductFilterRules, false, m_oCache, m_oCacheSettings);
                DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
                return results;
            }
        }
        /// <summary>Populate a TreeNodeList defining the entire product tree having final tree items</summary>
        /// <param name="LoadWindowsetsIntoTree">If true, will load the queries for each final item within the main product tree. If false, will not load the queries</param>
        /// <param name="TokenID">The security token for the security request</param>
        /// <param name="bPruneTreeNodesWithoutWindowsets">Prunes the tree to remove nodes with no WindowSets contained. Will also populate WindowSets IDs into TreeNode.Tag. Used for dynamic tree population only.</param>
        /// <returns>A TreeNodeList containing the tree collection definition</returns>
        public TreeNodeList BuildProductTreeList(bool LoadWindowsetsIntoTree, int TokenID, bool PruneTreeNodesWithoutWindowsets)
        {
            return BuildProductTreeList(LoadWindowsetsIntoTree, TokenID, PruneTreeNodesWithoutWindowsets, null);
        }
        /// <summary>Populate a TreeNodeList defining the entire product tree having final tree items</summary>
        /// <param name="LoadWindowsetsIntoTree">If true, will load the queries for each final item within the main product tree. If false, will not load the queries</param>
        /// <param name="TokenID">The security token for the security request</param>
        /// <returns>A TreeNodeList containing the tree collection definition</returns>
        public TreeNodeList BuildProductTreeList(bool LoadWindowsetsIntoTree, int TokenID)
        {
            return BuildProductTreeList(LoadWindowsetsIntoTree, TokenID, false, null);
        }

        /// <summary>Returns a TreeNode arraylist defining the system product tree</summary>
        /// <param name="WSID">The ID for the Window Set to compare against the TreeID</param>
        /// <param name="LoadWindowsetsIntoTree">If true will load the queries for each final item within the main product tree, if false will not load the queries</param>
        /// <param name="TokenID">The security token for the security request</param>
        /// <returns>An arraylist containing the tree collection definition</returns>
        public ArrayList BuildProductTree(int WSID, bool LoadWindowsetsIntoTree, CustomLocation location, bool Opp, int TokenID)
        {
            return this.BuildProductTreeList(WSID, LoadWindowsetsIntoTree, location, Opp, TokenID).ToArrayList();
        }

        /// <summary>Returns a populated TreeNodeList defining the entire product tree with final tree items</summary>
        /// <param name="WSID">The ID for the Window Set to compare against the TreeID</param>
        /// <param name="LoadWindowsetsIntoTree">If true, will load the queries for each final item within the main product tree. If false, will not load the queries</param>
        /// <param name="TokenID">The security token for the security request</param>
        /// <returns>A TreeNodeList containing the tree collection definition</returns>
        public TreeNodeList BuildProductTreeList(int WSID, bool LoadWindowsetsIntoTree, CustomLocation location, bool Opp, int TokenID)
        {
            lock (m_oLocker)
            {
                DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "BuildProductTreeList");
                // The full tree is built first without window sets and unpruned. It is then
                // trimmed to the trees holding sets that stack with WSID, so loading window sets
                // afterwards only touches the surviving nodes.
                TreeNodeList results = this.BuildProductTreeList(false, TokenID, false);
                string s = this.GetInclusionsQuery(WSID, location, Opp);
                // false asks for only the first Tree ID of each matching Window Set.
                List<int> includedTreeIds = GetIncludedTreeIDs(s, false);
                DataAccessStatic.TrimTree(results, includedTreeIds);

                if (LoadWindowsetsIntoTree)
                {
                    foreach (TreeNode t in results)
                    {
                        // The same inclusion query is passed on, so each node gets only the Window
                        // Sets allowed by WSID's custom inclusions.
                        DataAccessStatic.AddWindowSets((NormalTreeNode)t, s, m_oAppConfig, UsedProductGroupObjectFilterTypes, m_iCurrentBrandID, m_oProductGroupHelper, ProductGroups,
                            oClientInfo, m_sBizSegmentCode, sSecurityXML,
                            m_ProviderType, pplusConn, m_oWSAltDescriptions, m_bEnableTranslator, m_oTranslator, CurrentSchemaVersion,
                            ref m_FilteredWindowSetsCache, CentralizedProductFilterRules, m_oCache, m_oCacheSettings);
                    }
                }
                DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
                return results;
            }
        }

        /// <summary>Returns a TreeNodeList defining the system product tree as determined by inclusion filters</summary>
        /// <param name="LoadWindowsetsIntoTree">If true, will load the queries for each final item within the main product tree. If false, will not load the queries</param>
        /// <param name="TokenID">The security token for the security request</param>
        /// <param name="Filters">A collection of filters determining which tree nodes will have Window Sets</param>
        /// <returns>A TreeNodeList containing the tree collection definition</returns>
        public TreeNodeList BuildProductTreeList(bool LoadWindowsetsIntoTree, int TokenID, StackingInclusionFilterList Filters)
        {
            return BuildProductTreeList(LoadWindowsetsIntoTree, TokenID, Filters, false);
        }

        /// <summary>Returns a TreeNode arraylist defining the system product tree</summary>
        /// <param name="WSID">The ID for the Window Set to compare against the TreeID</param>
        /// <param name="LoadWindowsetsIntoTree">If true will load the queries for each final item within the main product tree, if false will not load the queries</param>
        /// <param name="TokenID">The security token for the security request</param>
        /// <returns>An arraylist containing the tree collection definition</returns>
        public ArrayList BuildProductTree(int WSID, bool LoadWindowsetsIntoTree, int TokenID)
        {
            return this.BuildProductTreeList(WSID, LoadWindowsetsIntoTree, TokenID).ToArrayList();
        }

        /// <summary>Returns a populated TreeNodeList defining the entire product tree with final tree items</summary>
        /// <param name="WSID">The ID for the Window Set to compare against the TreeID</param>
        /// <param name="LoadWindowsetsIntoTree">If true, will load the queries for each final item within the main product tree. If false, will not load the queries</param>
        /// <param name="TokenID">The security token for the security request</param>
        /// <returns>A TreeNodeList containing the tree collection definition</returns>
        public TreeNodeList BuildProductTreeList(int WSID, bool LoadWindowsetsIntoTree, int TokenID)
        {
            lock (m_oLocker)
            {
                DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "BuildProductTreeList");
                TreeNodeList results = this.BuildProductTreeList(false, TokenID, false);
                // This overload uses the standard Inclusions table rather than CustomInclusions.
                string s = this.GetInclusionsQuery(WSID);
                List<int> includedTreeIds = GetIncludedTreeIDs(s, false);
                DataAccessStatic.TrimTree(results, includedTreeIds);

                if (LoadWindowsetsIntoTree)
                {
                    foreach (TreeNode t in results)
                    {
                        DataAccessStatic.AddWindowSets((NormalTreeNode)t, s, m_oAppConfig, UsedProductGroupObjectFilterTypes, m_iCurrentBrandID, m_oProductGroupHelper, ProductGroups,
                            oClientInfo, m_sBizSegmentCode, sSecurityXML,
                            m_ProviderType, pplusConn, m_oWSAltDescriptions, m_bEnableTranslator, m_oTranslator, CurrentSchemaVersion,
                            ref m_FilteredWindowSetsCache, CentralizedProductFilterRules, m_oCache, m_oCacheSettings);
                    }
                }
                DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
                return results;
            }
        }

        /// <summary>Returns a TreeNode arraylist defining the empty system product tree</summary>
        /// <param name="TokenID">The security token for the security request</param>
        /// <returns>An arraylist containing the tree collection definition</returns>
        public ArrayList BuildProductTree(int TokenID)
        {
            return BuildProductTree(false, TokenID);
        }

        /// <summary>Returns the primary key for the given product tree library item</summary>
        /// <param name="Name">The name of the library item to return</param>
        /// <returns>The primary key for the given library item</returns>
        public int GetPKLibraryID(string Name)
        {
            // The result is 0 when no library item has that name. Unlike most public members here,
            // this method does not take m_oLocker.
            int i = 0;

            string s = "select ID from PKlibrary where name = @Name";
            using (DbCommand cmd = DBFactory.GetCommand(m_ProviderType, s, this.pplusConn))
            {
                cmd.CommandType = CommandType.Text;

                // The name is passed as a parameter, limited to 64 Unicode characters.
                DBFactory.AddParameterUnicodeString(cmd, "@Name", Name, 64, false);
                using (DbDataReader reader = cmd.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        i = reader.GetInt32(0);
                    }
                }
            }

            return i;
        }

        /// <summary>Returns a TreeNode arraylist defining the empty system product tree</summary>
        /// <param name="WSID">The ID for the Window Set to compare against the TreeID</param>
        /// <param name="TokenID">The security token for the security request</param>
        /// <returns>An arraylist containing the tree collection definition</returns>
        public ArrayList BuildProductTree(int WSID, int TokenID)
        {
            return BuildProductTree(WSID, false, TokenID);
        }

        /// <summary>Returns all of the include records for the given Window Set ID</summary>
        /// <param name="WSID">The ID of the Window Set to return the include list for</param>
        /// <returns>An arraylist containing integer records for each include</returns>
        public ArrayList GetIncludes(int WSID)
        {
            // The three GetIncludes overloads run without m_oLocker, although they use the shared
            // connection.
            DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "GetIncludes");
            ArrayList alResults = new ArrayList();
            string s = GetInclusionsQuery(WSID);

            using (DbCommand cmd = DBFactory.GetCommand(m_ProviderType, s, this.pplusConn))
            {
                cmd.CommandType = CommandType.Text;

                using (DbDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Only the first column is read, so every inclusion query must return the
                        // Window Set ID as its first column.
                        alResults.Add(reader.GetInt32(0));
                    }
                }
            }

            DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
            return alResults;
        }
        /// <summary>Returns all of the include records for the given Window Set ID</summary>
        /// <param name="WSID">The ID of the Window Set to return the include list for</param>
        /// <returns>An arraylist containing integer records for each include</returns>
        public ArrayList GetIncludes(int WSID, CustomLocation location, bool Opp)
        {
            DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "GetIncludes");
            ArrayList alResults = new ArrayList();
            string s = GetInclusionsQuery(WSID, location, Opp);

            using (DbCommand cmd = DBFactory.GetCommand(m_ProviderType, s, this.pplusConn))
            {
                cmd.CommandType = CommandType.Text;

                using (DbDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        alResults.Add(reader.GetInt32(0));
                    }
                }
            }

            DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
            return alResults;
        }

        /// <summary>
        /// Returns all of the include records as defined by the given list of filters
        /// </summary>
        /// <param name="Filters">A list of filters defining the stacking inclusion criteria</param>
        /// <returns>A list of WSIDs of the resulting Window Sets that match the filters</returns>
        public List<int> GetIncludes(StackingInclusionFilterList Filters)
        {
            DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "GetIncludes");
            List<int> alResults = new List<int>();
            string s = GetInclusionsQuery(Filters);
            if (string.IsNullOrEmpty(s))
            {
                DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
                return alResults;
            }

            using (DbCommand cmd = DBFactory.GetCommand(m_ProviderType, s, this.pplusConn))
            {
                using (DbDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        alResults.Add(reader.GetInt32(0));
                    }
                }
            }

            DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
            return alResults;
        }

        /// <summary>Converts the given lower WSID into an inclusion query on the standard inclusions table</summary>
        /// <param name="LowerWSID">The ID of the Window Set whose inclusions should be queried</param>
        /// <returns>A string query of inclusions</returns>
        private string GetInclusionsQuery(int LowerWSID)
        {
            return "select WindowSetIncluded from Inclusions where windowsetid = " + LowerWSID.ToString();
        }

        /// <summary>Converts the parameters into an inclusion query</summary>
        /// <param name="WSID">The ID of the Window Set above/below whose inclusions should be queried</param>
        /// <param name="location">The location of the inclusions to consider</param>
        /// <param name="Opp">If true, will query the WSID as the WindowSetIncluded (below) WSID. If false, will query the WSID as the WindowSetID (above) WSID</param>
        /// <returns>The string SQL query</returns>
        private string GetInclusionsQuery(int WSID, CustomLocation location, bool Opp)
        {
            // Opp swaps direction: it lists the Window Sets that include WSID, not the ones WSID
            // includes. Location rows marked Both match either way.
            if (Opp)
                return "select WindowSetID from CustomInclusions where WindowSetIncluded = " + WSID.ToString() + " and (location = " + Convert.ToInt32(location) + " or location = " + Convert.ToInt32(CustomLocation.Both) + ")";
            else
                return "select WindowSetIncluded from CustomInclusions where windowsetid = " + WSID.ToString() + " and (location = " + Convert.ToInt32(location) + " or location = " + Convert.ToInt32(CustomLocation.Both) + ")";
        }

        /// <summary>Converts the given filter list into an inclusion query as governed by the filters</summary>
        /// <param name="Filters">The list of filters to apply</param>
        /// <returns>The string SQL query</returns>
        private string GetInclusionsQuery(StackingInclusionFilterList Filters)
        {
            // A null or empty filter list yields a null query, and callers pass that on as "no
            // inclusion restriction"; GetIncludes(Filters) returns an empty list.
            if (Filters == null || Filters.Count == 0)
                return (null);

            List<string> alInclusionQueries = new List<string>(Filters.Count);
            foreach (StackingInclusionFilter sif in Filters)
            {
                string sTempQuery;
                // Interior filters read downward (ExistingWSID as WindowSetID, selecting the
                // included sets), and Exterior filters read upward (ExistingWSID as
                // WindowSetIncluded). Each custom-table query also matches rows marked Both.
                if (sif.Side == MullingSides.Interior)
                {
                    if (sif.UseStandardInclusionsTable)
                        sTempQuery = "select WindowSetIncluded as WSID from Inclusions where WindowSetID = " + sif.ExistingWSID;
                    else
                        sTempQuery = "select WindowSetIncluded as WSID from CustomInclusions where (location = " + Convert.ToInt32(CustomLocation.Interior) + " or location = " + Convert.ToInt32(CustomLocation.Both) + ") and WindowSetID = " + sif.ExistingWSID;
                }
                else if (sif.Side == MullingSides.Exterior)
                {
                    if (sif.UseStandardInclusionsTable)
                        sTempQuery = "select WindowSetID as WSID from Inclusions where WindowSetIncluded = " + sif.ExistingWSID;
                    else
                        sTempQuery = "select WindowSetID as WSID from CustomInclusions where (location = " + Convert.ToInt32(CustomLocation.Interior) + " or location = " + Convert.ToInt32(CustomLocation.Both) + ") and WindowSetIncluded = " + sif.ExistingWSID;
                }
                else
                {
                    // Any side other than Interior or Exterior always reads CustomInclusions for
                    // Exterior or Both locations, and ignores UseStandardInclusionsTable.
                    sTempQuery = "select WindowSetIncluded as WSID from CustomInclusions where (location = " + Convert.ToInt32(CustomLocation.Exterior) + " or location = " + Convert.ToInt32(CustomLocation.Both) + ") and WindowSetID = " + sif.ExistingWSID;
                }
                // Every subquery aliases its single column as WSID, because the join built below
                // refers to t0.WSID and incN.WSID.
                alInclusionQueries.Add(sTempQuery);
            }
            if (alInclusionQueries.Count == 0)
                return (null);
            else if (alInclusionQueries.Count == 1)
                return (alInclusionQueries[0]);
            else
            {
                /**
				 *	Construct a string that looks like the following:
				 *	
				 *	string1 AS s INNER JOIN string2 AS s3 ON s.WSID = s3.WSID
				 *	
				 *	and extend it with INNER JOINS, e.g.
				 *	
				 *	(string1 AS s INNER JOIN string2 AS s3 ON s.WSID = s3.WSID) INNER JOIN string3 AS s1 ON s.WSID = s1.WSID
				 *
				 *	(append to the left, extend to the right, and keep the base table name the same, incrementing s by 1 each time)
				**/
                string sOutermostDerivedTableRowName = "t0";  // e.g. t0.WSID
                System.Text.StringBuilder sbOnExpression = new System.Text.StringBuilder("(" + alInclusionQueries[0] + ") AS " + sOutermostDerivedTableRowName);
                for (int i = 1; i < alInclusionQueries.Count; i++)
                {
                    // Each extra join wraps everything built so far in a new opening paren, closed
                    // by the ")" appended after the ON clause, so each join nests inside the next
                    // one out. Jet SQL needs this form for more than one join, and dropping it
                    // would unbalance the parens.
                    sbOnExpression.Insert(0, '(');  // put the last join expression in a new method call delimited by parens
                    string sCurrentDerivedTableRowName = "inc" + i;
                    sbOnExpression.Append(" INNER JOIN (");
                    sbOnExpression.Append(alInclusionQueries[i]);
                    sbOnExpression.Append(") AS ");
                    sbOnExpression.Append(sCurrentDerivedTableRowName);
                    sbOnExpression.Append(" ON ");
                    sbOnExpression.Append(sOutermostDerivedTableRowName);
                    sbOnExpression.Append(".WSID = ");
                    sbOnExpression.Append(sCurrentDerivedTableRowName);
                    sbOnExpression.Append(".WSID)");
                }
                return "SELECT " + sOutermostDerivedTableRowName + ".WSID FROM " + sbOnExpression.ToString();
            }
        }
        /// <summary>Returns a list of Tree IDs associated with the given query</summary>
        /// <param name="SelectIncludedWSIDs">The query to launch to determine which Window Sets are included</param>
        /// <param name="AllWindowSets">If true, will return the Tree ID for every matching Window Set. If false, only the first Tree ID</param>
        public List<int> GetIncludedTreeIDs(string SelectIncludedWSIDs, bool AllWindowSets)
        {
            lock (m_oLocker)
            {
                return DataAccessStatic.GetIncludedTreeIDs(SelectIncludedWSIDs, AllWindowSets, m_ProviderType, pplusConn);
            }
        }
        #region private functions

        private void VerifyDataBase(string sDataBasePath)
        {
            if (!File.Exists(sDataBasePath))
                throw new FileNotFoundException("Database " + sDataBasePath + " is missing");
        }

        public bool CannotUseDBDriven()
        {
            // This starts as true and becomes false only after the probe query runs. A missing
            // Dimensions table, reported by OleDb or SQLite, leaves it true, and any other
            // exception propagates.
            bool bRetVal = true;

            string sql = "SELECT ";

            // Row limiting is written per dialect: TOP for Jet, LIMIT for SQLite. Other providers
            // run the query unlimited.
            if (m_ProviderType == DataProviderType.MSJetDB)
                sql += "TOP 1 ";

            sql += "DimensionID From Dimensions";
            if (m_ProviderType == DataProviderType.SQLite)
                sql += " LIMIT 1";

            using (DbCommand cmd = DBFactory.GetCommand(m_ProviderType, sql, this.pplusConn))
            {
                try
                {
                    cmd.ExecuteScalar();
                    bRetVal = false;
                }
                catch (OleDbException)
                {
                }
                catch (SQLiteException)
                {
                }
            }

            return bRetVal;
        }
        #endregion

        public string AppDomainPrivatePath
        {
            get
            {
                lock (m_oLocker)
                {
                    return (privatepath);
                }
            }
            set
            {
                lock (m_oLocker)
                {
                    privatepath = value;
                    // Each assignment also registers the path with PrivateBinPathManager, so
                    // setting it again registers again.
                    PrivateBinPathManager.AddPrivateBinPath(privatepath);
                }
            }
        }

        public object GetWindowSetClass(int WSID, string monikeranddll)
        {
            return moClassFactory.GetObject("windowset", WSID.ToString(), monikeranddll, m_iCurrentBrandID);
        }

        private SystemSettingList GetWindowSetSystemSettings(int WSID)
        {
            DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "GetWindowSetSystemSettings");
            SystemSettingList ssl = DataAccessStatic.GetWindowSetSystemSettings(WSID, m_eCurrentSchemaVersion, false, pplusConn);
            DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
            return ssl;
        }

        private void LoadWindowDimensions(AWindow window)
        {
            DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "LoadWindowDimensions");

            DimensionList dimensions = new DimensionList();

            string sql = "select WindowDimensions.*, WindowsToDimensions.DefinesStandard ";
            sql += "FROM WindowDimensions INNER JOIN WindowsToDimensions ON WindowDimensions.DimensionID = WindowsToDimensions.DimensionID ";
            sql += "where WindowsToDimensions.WindowID = " + window.WID + " ";
            sql += "order by DimensionOrder";

            using (DbCommand cmd = DBFactory.GetCommand(m_ProviderType, sql, this.pplusConn))
            {
                cmd.CommandType = CommandType.Text;

                using (DbDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        Dimension d = LoadDimensionReader(reader, TranslationTables.DimensionWindows, true);
                        // DefinesStandard is true only when the stored value is exactly 1.
                        d.DefinesStandard = Convert.ToInt32(reader["DefinesStandard"]) == 1;
                        dimensions.Add(d);
                    }
                }
            }


            // Answers are loaded after the reader is disposed, so the connection is free when that
            // call runs.
            DataAccessStatic.LoadDimensionAnswers(window.WID, dimensions, TranslationTables.DimensionWindowAnswers,
                                                  false, this.pplusConn, m_eCurrentSchemaVersion, m_bEnableTranslator, m_oTranslator);

            window.Dimensions = dimensions;
            DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
        }

        private DimensionList GetWindowSetDimensions(int WSID)
        {
            DimensionList dim = new DimensionList();

            string sql = "select Dimensions.* FROM Dimensions INNER JOIN WindowSetsToDimensions";
            sql += " as wstd ON Dimensions.DimensionID = wstd.DimensionID WHERE wstd.WindowSetID = ";
            sql += WSID + " order by DimensionOrder";

            using (DbCommand cmd = DBFactory.GetCommand(m_ProviderType, sql, this.pplusConn))
            {
                using (DbDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        dim.Add(LoadDimensionReader(reader, TranslationTables.Dimensions, false));
                    }
                }
            }

            // This uses the Window Set answer table rather than the window one used in
            // LoadWindowDimensions.
            DataAccessStatic.LoadDimensionAnswers(WSID, dim, TranslationTables.DimensionWindowSetAnswers,
                                                  false, this.pplusConn, m_eCurrentSchemaVersion,
                                                  m_bEnableTranslator, m_oTranslator);

            return dim;
        }
    }
}
