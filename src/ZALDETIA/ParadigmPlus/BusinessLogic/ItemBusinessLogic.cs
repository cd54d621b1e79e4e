/*
 * Builds the product-selection tree shown to the user and drives the question-and-answer walk
 * through it. GetProductTree asks each product-selection brand's data access for a tree, then
 * wraps each brand in its own node or merges them. It then adds nomenclature version roots, a
 * favorites node and retail product-category nodes, and the GPS helpers later hang cloned brand
 * subtrees under nomenclature leaves. SelectProductSelectionAnswer applies one answer, trims the
 * later sub-questions of the product-selection section, and appends either the next tree question
 * or the layout questions of a chosen windowset. It can call itself again to auto-advance or to
 * restore earlier answers. Instance members share the per-brand data access, the app config and an
 * optional log, while the static helpers get all their state through parameters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Brands;
using ZALDETIA.ParadigmPlus.Data;
using ZALDETIA.ParadigmPlus.Log;
using ZALDETIA.PartsConfigurator;

namespace ZALDETIA.ParadigmPlus.BusinessLogic
{
    using IDataAccess = ZALDETIA.ParadigmPlus.Data.IDataAccess;

    /// <summary>
    /// Instances carry the per-brand data access, app config and optional application object that
    /// the tree-building members need. Most of the question-flow members are static and act only on
    /// their arguments, so they can be called without an instance.
    /// </summary>
    public class ItemBusinessLogic
    {
        #region Class Definition

        /// <summary>
        /// Per-brand data access. ProductSelectionBrands is iterated to build trees, All is indexed
        /// by brand ID, and the entry under key 0, when present, translates brand texts and info
        /// links.
        /// </summary>
        private MultiBrandDataAccess m_dctDataAccess;
        /// <summary>
        /// Supplies the brand list and the flags that shape the tree: separate brand nodes, guided
        /// product selection, retail product categories and the select-by-brand answer name and
        /// image.
        /// </summary>
        private ParadigmPlusAppConfig m_oAppConfig;
        /// <summary>
        /// May be null. When it is null, GetProductTree adds no favorites node and CreateLogger
        /// never creates a log.
        /// </summary>
        private clsApplicationObject m_BraberenAppObject = null;
        /// <summary>
        /// Created lazily by CreateLogger the first time an error is caught. It stays null if no
        /// application object exists or creation failed, so every use checks it first.
        /// </summary>
        LogUtility m_oDebugLog = null;
        /// <summary>
        /// Set once creating the log has thrown, so later errors do not try again.
        /// </summary>
        bool m_bLogCreationFailed = false;

        #endregion Class Definition

        #region Constructor

        /// <summary>
        /// Stores the three references as given, without validation. Only the application object is
        /// treated as optional by the rest of the class.
        /// </summary>
        public ItemBusinessLogic(MultiBrandDataAccess dctDataAccess, ParadigmPlusAppConfig appConfig, clsApplicationObject braberenAppObject)
        {
            m_dctDataAccess = dctDataAccess;
            m_oAppConfig = appConfig;
            m_BraberenAppObject = braberenAppObject;
        }

        #endregion Constructor

        /// <summary>
        /// Passes a null windowset restriction, so the tree built from the filters is returned
        /// without trimming.
        /// </summary>
        public static TreeNodeList GetProductTreeFromInclusionFilters(IDataAccess dataAccess, StackingInclusionFilterList filters, bool loadWindowsetsIntoTree, int tokenID)
        {
            return GetProductTreeFromInclusionFilters(dataAccess, filters, loadWindowsetsIntoTree, tokenID, null);
        }

        /// <summary>
        /// Builds the filtered tree, optionally trims it to the nodes that also appear in a tree
        /// restricted to the given windowsets, then lets the brand library adjust the result. Only
        /// the first filter's ExistingWSID reaches the library, or -1 when there is no filter.
        /// </summary>
        public static TreeNodeList GetProductTreeFromInclusionFilters(IDataAccess dataAccess, StackingInclusionFilterList filters, bool loadWindowsetsIntoTree, int tokenID, List<int> restrictedWindowsets)
        {
            // The library object is cast to AVSALibrary, so a data access returning any other
            // library type makes the cast throw.
            AVSALibrary libraryObject = (AVSALibrary)dataAccess.GetLibrary();
            TreeNodeList result = dataAccess.BuildProductTreeList(loadWindowsetsIntoTree, tokenID, filters);
            if (restrictedWindowsets != null)
            {
                List<int> includedTreeNodeIDs = new List<int>();
                // This second tree is built with pruning turned on and only the restricted
                // windowsets. Every node ID in its flattened form is kept in the first tree, and
                // any node missing from it is trimmed.
                foreach (TreeNode node in dataAccess.BuildProductTreeList(loadWindowsetsIntoTree, tokenID, true, restrictedWindowsets).GetFlatTreeList())
                {
                    includedTreeNodeIDs.Add(node.ID);
                }
                // TrimTree also keeps a node that is not in the list if one of its descendants is,
                // so the path down to each kept node survives.
                TrimTree(result, includedTreeNodeIDs);
            }
            // -1 tells ModifyProductTree that no existing windowset is involved. It stays -1 when
            // filters is null or empty.
            int existingWindowSetId = -1;
            //if there was a window, the existing window id would be passed in NOTE: only one filter will be in the list
            if (filters != null && filters.Count != 0)
            {
                existingWindowSetId = filters[0].ExistingWSID;
            }
            // A null return from the library means no change, so the unmodified tree is kept.
            TreeNodeList modifiedTree = libraryObject.ModifyProductTree(result, existingWindowSetId);
            if (modifiedTree != null)
            {
                result = modifiedTree;
            }
            return result;
        }

        /// <summary>
        /// Prunes the list in place, bottom-up. A node is removed only when its ID is not in
        /// includedTreeIDs and it has no children left after its own subtree was pruned. Example:
        /// for A(B(C), D) with included {C}, C survives, so B keeps a child and survives, so A
        /// survives, while D is removed.
        /// </summary>
        internal static void TrimTree(IList tree, IEnumerable<int> includedTreeIDs)
        {
            // Walks backwards so that RemoveAt(i) only shifts entries that have already been
            // visited.
            for (int i = tree.Count - 1; i >= 0; i--)
            {
                NormalTreeNode child = (NormalTreeNode)tree[i];

                if (child.Children != null)
                {
                    // Recursing first lets the emptiness test below see the children left after
                    // pruning, not the original children.
                    TrimTree(child.Children, includedTreeIDs);
                }

                // Every entry is cast to NormalTreeNode, so the list may hold no other node type.
                if (!includedTreeIDs.Contains(child.ID) && (child.Children == null || child.Children.Count == 0))
                {
                    tree.RemoveAt(i);
                }
            }
        }

        #region Public Methods

        /// <summary>
        /// Builds the tree starting from the given lower windowset ID and passes that same ID to
        /// the library as the existing windowset when it adjusts the tree. A null result from the
        /// library keeps the unmodified tree.
        /// </summary>
        public TreeNodeList GetProductTreeInitializeFromLowerWSID(IDataAccess dataAccess, int lowerWSID, bool loadWindowsetsIntoTree, int tokenID)
        {
            AVSALibrary libraryObject = (AVSALibrary)dataAccess.GetLibrary();
            TreeNodeList result = dataAccess.BuildProductTreeList(lowerWSID, loadWindowsetsIntoTree, tokenID);
            TreeNodeList modifiedTree = libraryObject.ModifyProductTree(result, lowerWSID);
            if (modifiedTree != null)
            {
                result = modifiedTree;
            }
            return result;
        }

        /// <summary>
        /// Same as the lower-WSID variant, but the data access also receives the custom mulling
        /// location and the opp flag when it builds the tree.
        /// </summary>
        public TreeNodeList GetProductTreeForCustomMullingGrid(IDataAccess dataAccess, int lowerWSID, bool loadWindowsetsIntoTree, CustomLocation location, bool opp, int tokenID)
        {
            AVSALibrary libraryObject = (AVSALibrary)dataAccess.GetLibrary();
            TreeNodeList result = dataAccess.BuildProductTreeList(lowerWSID, loadWindowsetsIntoTree, location, opp, tokenID);
            TreeNodeList modifiedTree = libraryObject.ModifyProductTree(result, lowerWSID);
            if (modifiedTree != null)
            {
                result = modifiedTree;
            }
            return result;
        }


        /// <summary>
        /// Builds one tree per product-selection brand, sorts the trees into nomenclature and
        /// non-nomenclature groups, and assembles the final tree. Non-nomenclature trees are either
        /// wrapped in brand nodes or merged into one level. Nomenclature brands, favorites and
        /// retail categories are then layered on top. Each brand runs in its own try block, so one
        /// failing brand does not stop the others.
        /// </summary>
        public TreeNodeList GetProductTree(string token, bool loadWindowsetsIntoTree, bool pruneTreeNodesWithoutWindowsets, bool useBrandIDAsTreeID,
            IDictionary<int, HashSet<int>> permissibleWindowsetsPerBrand, bool enableMyFavorites, bool ignoreBrandsWithNoPermissibleWindowSets, int selectedGpsLeafNodeID)
        {
            // Each tuple pairs a brand ID with that brand's tree. Brands whose tree is excluded
            // below never enter either list.
            var productTreesForNonNomenclatureBrands = new List<Tuple<int, TreeNodeList>>();
            var productTreesForNomenclatureBrands = new List<Tuple<int, TreeNodeList>>();
            // Becomes true as soon as any single brand finishes its block. It decides whether the
            // collected errors are thrown after the loop.
            bool succeeded = false;
            StringBuilder allErrors = new StringBuilder();
            foreach (IAppDataAccess dataAccess in m_dctDataAccess.ProductSelectionBrands)
            {
                try
                {
                    int brandID = dataAccess.CurrentBrandID;
                    int tokenID = dataAccess.GetTokenNodeID(token);

                    HashSet<int> permissibleWindowsetIDs = null;
                    List<int> permissibleWindowsetIDsList = null;
                    if (permissibleWindowsetsPerBrand != null)
                    {
                        // TryGetValue leaves the set null when the brand has no entry, and a null
                        // list means the brand's tree is built without a windowset restriction.
                        permissibleWindowsetsPerBrand.TryGetValue(brandID, out permissibleWindowsetIDs);
                        if (permissibleWindowsetIDs != null)
                        {
                            permissibleWindowsetIDsList = permissibleWindowsetIDs.ToList();
                            // An empty permissible set skips the brand entirely only when
                            // ignoreBrandsWithNoPermissibleWindowSets is set. Otherwise the empty
                            // list is passed to BuildProductTreeList.
                            if (permissibleWindowsetIDsList.Count == 0 && ignoreBrandsWithNoPermissibleWindowSets)
                            {
                                continue;
                            }
                        }
                    }
                    // Pruning of nodes without windowsets is requested only for non-nomenclature
                    // brands, even when pruneTreeNodesWithoutWindowsets is true.
                    TreeNodeList brandTreeNodeList = dataAccess.BuildProductTreeList(loadWindowsetsIntoTree, tokenID, pruneTreeNodesWithoutWindowsets && !dataAccess.IsNomenclatureBrand, permissibleWindowsetIDsList);

                    bool brandHasWindowSetsAtRootForGPS = false;
                    // Despite its name, a true value for this flag means the brand's tree is left
                    // out of the result. Here that happens when the brand returned no nodes and
                    // its windowsets and quick codes are not at the root.
                    if (brandTreeNodeList.Count == 0 && !dataAccess.IsWindowSetsQuickcodesAtRoot())//Must always check property IsWindowSetsQuickcodesAtRoot() and not include nomenclature brands in case nomenclature brand not first brand in tree
                    {
                        brandHasWindowSetsAtRootForGPS = true;
                    }

                    if (!brandHasWindowSetsAtRootForGPS && dataAccess.IsNomenclatureBrand)
                    {
                        // Collects the root node IDs of the brand's effective nomenclature
                        // versions whose role is GuidedProductSelection. These are the roots the
                        // pruning call is told about.
                        HashSet<int> rootNodeIds = new HashSet<int>(dataAccess.GetEffectiveNomenclatureVersions().Where(x => x.Role == NomenclatureRoles.GuidedProductSelection).Select(x => x.RootNodeID));

                        // The brand is left out when PruneNomenclatureProductSearchTree returns
                        // false.
                        brandHasWindowSetsAtRootForGPS = !dataAccess.PruneNomenclatureProductSearchTree(brandTreeNodeList, rootNodeIds);
                    }

                    if (!brandHasWindowSetsAtRootForGPS)
                    {
                        if (dataAccess.IsNomenclatureBrand)
                        {
                            productTreesForNomenclatureBrands.Add(new Tuple<int, TreeNodeList>(dataAccess.CurrentBrandID, brandTreeNodeList));
                        }
                        else
                        {
                            productTreesForNonNomenclatureBrands.Add(new Tuple<int, TreeNodeList>(dataAccess.CurrentBrandID, brandTreeNodeList));
                        }
                    }
                    // Reaching this line counts as success for the whole call. Brands skipped by
                    // the continue above never set it.
                    succeeded = true;
                }
                catch (Exception e)
                {
                    // The log is created on demand here. Whether or not it exists, the error text
                    // is still added to allErrors below.
                    this.CreateLogger();

                    if (m_oDebugLog != null)
                    {
                        m_oDebugLog.PostMessage("Current brand is " + dataAccess.CurrentBrandID);
                        m_oDebugLog.PostMessage(e);
                    }

                    // Each failure adds one line in the form "Brand 7: message".
                    // ConfiguratorUtilities.FindMessageIgnoringTargetInvocations supplies the
                    // message text.
                    allErrors.AppendLine(string.Format("Brand {0}: ", dataAccess.CurrentBrandID.ToString()) + ConfiguratorUtilities.FindMessageIgnoringTargetInvocations(e));
                }
            }

            // Throws only when no brand succeeded and at least one failed. If every brand was
            // skipped, nothing is thrown and the result is built from empty lists.
            if (!succeeded && allErrors.Length > 0)
                throw new Exception("The following errors have occured: " + Environment.NewLine + allErrors.ToString());

            bool UseCombinedRootNode = false;

            // Combined brand nodes are used only under the separate-node config, and then only if
            // there is a nomenclature tree or more than one non-nomenclature tree. Example:
            // separate-node config with brands 3 and 5 both non-nomenclature gives true; with
            // brand 3 alone it gives false, and its nodes are merged without a brand node.
            UseCombinedRootNode = m_oAppConfig.EachBrandUsesSeparateNodeInProductTree
                ? productTreesForNomenclatureBrands.Count != 0 || productTreesForNonNomenclatureBrands.Count > 1
                : false;

            if (!UseCombinedRootNode)
            {
                // Without combined brand nodes, each non-nomenclature tree is passed through
                // FilterProductTree here. With combined nodes they are left as built.
                for (int i = 0; i < productTreesForNonNomenclatureBrands.Count; i++)
                {
                    TreeNodeList modifiedTree = this.FilterProductTree(productTreesForNonNomenclatureBrands[i].Item2.ToArrayList(), productTreesForNonNomenclatureBrands[i].Item1);
                    productTreesForNonNomenclatureBrands[i] = new Tuple<int, TreeNodeList>(productTreesForNonNomenclatureBrands[i].Item1, modifiedTree);
                }
            }

            TreeNodeList brandProductTreeClones = null;
            // Clones are built only when nomenclature trees exist and guided product selection is
            // enabled. They later serve as the source that MakeGuidedProductSelectionNodesForTree
            // copies series-family subtrees from.
            if (productTreesForNomenclatureBrands.Count != 0 && m_oAppConfig.EnableGuidedProductSelection)
            {
                brandProductTreeClones = new TreeNodeList(productTreesForNonNomenclatureBrands.Count);
                foreach (Tuple<int, TreeNodeList> nameTreePair in productTreesForNonNomenclatureBrands)
                {
                    // Each top-level node is cloned one by one, so the nodes placed in result
                    // below are not the ones stored in the clone list.
                    TreeNodeList clone = new TreeNodeList(nameTreePair.Item2.Count);
                    foreach (NormalTreeNode child in nameTreePair.Item2)
                    {
                        clone.Add(child.Clone());
                    }
                    // The clone list is what CreateBrandTreeNode reparents, so the Parent of the
                    // nodes that go into result is left unchanged by this call.
                    NormalTreeNode brandNode = this.CreateBrandTreeNode(nameTreePair.Item1, GetBrandDisplayName(nameTreePair.Item1), clone, useBrandIDAsTreeID);
                    if (!UseCombinedRootNode)
                    {
                        //this flag needs to be set in order to show the tree even the tree node this node has only one child node
                        //which happens to be auto selected
                        brandNode.HasBeenFiltered = true;
                    }
                    brandProductTreeClones.Add(brandNode);
                }
            }

            TreeNodeList result = new TreeNodeList();
            // With combined nodes, each brand becomes one AVSABrandRootAnswer node holding its
            // tree. Otherwise all brand trees are merged into one list without brand nodes.
            if (UseCombinedRootNode)
            {
                foreach (Tuple<int, TreeNodeList> nameTreePair in productTreesForNonNomenclatureBrands)
                {
                    NormalTreeNode brandNode = this.CreateBrandTreeNode(nameTreePair.Item1, GetBrandDisplayName(nameTreePair.Item1), nameTreePair.Item2, useBrandIDAsTreeID);
                    result.Add(brandNode);
                }
            }
            else
            {
                foreach (Tuple<int, TreeNodeList> nameTreePair in productTreesForNonNomenclatureBrands)
                {
                    result.Merge(nameTreePair.Item2);
                }
            }

            // BuildNomenclatureTree may replace result with a new top level that puts the current
            // tree under a select-brand node, which is why it is passed by ref.
            if (productTreesForNomenclatureBrands.Count != 0)//in order to add guided product selection, the product tree has to contain nomeclature brands
            {
                BuildNomenclatureTree(ref result, m_oAppConfig.EnableGuidedProductSelection, selectedGpsLeafNodeID, productTreesForNomenclatureBrands, brandProductTreeClones, useBrandIDAsTreeID);
            }
            // The favorites node is appended only when requested and an application object exists
            // to supply its name and icon.
            if (enableMyFavorites && m_BraberenAppObject != null)
            {
                BuildFavorites(result);
            }

            // BuildRetailProductCategoriesTree works under the SelectBrandRootAnswer node. Only
            // BuildNomenclatureTree adds that node, so without nomenclature brands this call
            // changes nothing.
            if (m_oAppConfig.UseRetailProductCategory && m_oAppConfig.EachBrandUsesSeparateNodeInProductTree)
            {
                BuildRetailProductCategoriesTree(result);
            }

            return result;
        }

        /// <summary>
        /// Wraps each nomenclature brand's tree in a brand node, filters it, and lifts out each
        /// child that is the root of a GuidedProductSelection version. Lifted roots that are
        /// enabled and mapped become top-level nodes. If any brand or version nodes result, the new
        /// top level is brand nodes, then version roots, then a select-brand node holding the
        /// previous tree.
        /// </summary>
        private void BuildNomenclatureTree(ref TreeNodeList treeNodes, bool isGPSEnabled, int selectedGpsLeafNodeID,
            List<Tuple<int, TreeNodeList>> nomenclatureBrands, TreeNodeList productBrandNodeClones, bool useBrandIDAsTreeID)
        {
            TreeNodeList nomenclatureBrandNodes = new TreeNodeList();
            TreeNodeList nomenclatureVersionNodes = new TreeNodeList();
            foreach (Tuple<int, TreeNodeList> nameTreePair in nomenclatureBrands)
            {
                NormalTreeNode brandNode = this.CreateBrandTreeNode(nameTreePair.Item1, GetBrandDisplayName(nameTreePair.Item1), nameTreePair.Item2, useBrandIDAsTreeID);
                IAppDataAccess dataAccess = m_dctDataAccess.All[nameTreePair.Item1];

                // The brand's top-level children are filtered through the brand library and then
                // swapped back into the same Children list, which keeps the reference
                // CreateBrandTreeNode assigned.
                TreeNodeList filteredChildren = FilterProductTree(brandNode.Children, dataAccess);

                brandNode.Children.Clear();
                brandNode.Children.AddRange(filteredChildren);
                brandNode.HasBeenFiltered = true;//make sure to show Nomenclature Brands node
                List<NomenclatureVersion> versions = dataAccess.GetEffectiveNomenclatureVersions();
                // Walks backwards because matching children are removed with RemoveAt inside the
                // loop.
                for (int i = brandNode.Children.Count - 1; i >= 0; i--)
                {
                    NormalTreeNode oRootNode = brandNode.Children[i] as NormalTreeNode;
                    if (oRootNode != null)
                    {
                        // Only a version whose RootNodeID equals this child's ID and whose role is
                        // GuidedProductSelection counts. Children without such a version stay
                        // under the brand node.
                        NomenclatureVersion version = versions.FirstOrDefault(x => x.RootNodeID == oRootNode.ID && x.Role == NomenclatureRoles.GuidedProductSelection);
                        if (version != null)
                        {
                            // A version root is lifted out in every case, but it is only kept as a
                            // top-level node when GPS is enabled and some non-nomenclature brand
                            // maps to the version. Otherwise it is dropped from the tree
                            // altogether.
                            if (isGPSEnabled && DoesMappingExistToGpsNomenclature(version))
                            {
                                GpsRootNodeData rootNodeData = new GpsRootNodeData();
                                rootNodeData.Version = version;
                                rootNodeData.BrandProductTrees = productBrandNodeClones;
                                oRootNode.Tag = rootNodeData;
                                // GPS nodes under this root are built right away only when the
                                // previously selected GPS leaf lies inside it. That root is then
                                // marked as having its mappings created; no other root's flag is
                                // touched here.
                                if (selectedGpsLeafNodeID > 0 && oRootNode.FindTreeNodeByID(selectedGpsLeafNodeID) != null)
                                {
                                    MakeGuidedProductSelectionNodesForTree(m_dctDataAccess, oRootNode, version, rootNodeData.BrandProductTrees);
                                    rootNodeData.MappingsHaveBeenCreated = true;
                                }
                                // Inserting at index 0 while walking backwards keeps the roots in
                                // their original order within one brand. Example: children [A, B]
                                // give [B] and then [A, B]. A later brand's roots end up before an
                                // earlier brand's.
                                nomenclatureVersionNodes.Insert(0, oRootNode);
                            }

                            // Clearing Parent detaches the root before it becomes a top-level
                            // node.
                            oRootNode.Parent = null;
                            brandNode.Children.RemoveAt(i);
                        }
                    }
                }

                // A brand whose children were all version roots is not shown as a brand node.
                if (brandNode.Children.Count != 0)
                {
                    nomenclatureBrandNodes.Add(brandNode);
                }
            }

            if (nomenclatureBrandNodes.Count != 0 || nomenclatureVersionNodes.Count != 0)
            {
                TreeNodeList newtree = new TreeNodeList();
                newtree.AddRange(nomenclatureBrandNodes);
                newtree.AddRange(nomenclatureVersionNodes);
                // The select-brand node takes the previous tree as its children. Example: one
                // brand node N, one version root V and prior nodes P1 and P2 give [N, V,
                // SelectBrand(P1, P2)].
                newtree.Add(CreateSelectBrandsTreeNode(treeNodes));
                treeNodes = newtree;
            }
        }

        /// <summary>
        /// Regroups the brand nodes under the select-brand node into retail product-category nodes.
        /// A brand with a RetailProductCategory setting goes whole under that one category. Other
        /// brands are cloned into each category they map to, restricted to the mapped tree IDs.
        /// Categories left empty are dropped, and the select node's children are replaced only if
        /// at least one category remains.
        /// </summary>
        private void BuildRetailProductCategoriesTree(TreeNodeList treeNodes)
        {
            string retailProductCategoryTreeNodeIDs = null;
            TreeNodeList retailProductCategoryNodes = new TreeNodeList();
            // Only the top level is searched for the select-brand node. If none is found, the loop
            // is skipped and the category list stays empty, so the tree is unchanged.
            NormalTreeNode selectProductCategoryParentNode = treeNodes.FirstOrDefault(x => x.NodeType == TreeNodeType.SelectBrandRootAnswer) as NormalTreeNode;
            if( selectProductCategoryParentNode != null)
            { 
                foreach (IAppDataAccess dataAccess in m_dctDataAccess.ProductSelectionBrands)
                {
                    if (!dataAccess.IsNomenclatureBrand)
                    {
                        int brandID = dataAccess.CurrentBrandID;
                        // The category nodes come from the first non-nomenclature brand that is
                        // reached, and all later brands add to those same node objects.
                        if (retailProductCategoryNodes.Count == 0)
                        {
                            retailProductCategoryNodes = dataAccess.GetProductCategoryNodes();
                        }

                        // A non-null setting selects the whole-brand placement below and skips the
                        // mapping path for this brand.
                        retailProductCategoryTreeNodeIDs = dataAccess.LoadConfiguratorSettingsValue("RetailProductCategory");
                        if (retailProductCategoryTreeNodeIDs != null)
                        {
                            foreach (NormalTreeNode normalTreeNode in selectProductCategoryParentNode.Children)
                            {
                                if (normalTreeNode.BrandID == brandID)
                                {
                                    foreach (NormalTreeNode node in retailProductCategoryNodes)
                                    {
                                        // The setting is parsed with Convert.ToInt32 for each
                                        // comparison, so a non-numeric value throws a
                                        // FormatException here.
                                        if (node.ID == Convert.ToInt32(retailProductCategoryTreeNodeIDs))
                                        {
                                            if (node.Children == null)
                                            {
                                                node.Children = new ArrayList();
                                            }
                                            // The brand node gains the category as its Parent but
                                            // stays in the select node's list until that list is
                                            // replaced at the end. Re-parenting every child after
                                            // each Add keeps their Parent links consistent.
                                            node.Children.Add(normalTreeNode);
                                            for (int i = 0; i < node.Children.Count; i++)
                                            {
                                                ((NormalTreeNode)node.Children[i]).Parent = node;
                                            }
                                        }
                                    }
                                }
                            } 
                            continue;
                        }

                        // Mapping path: a category is used only if the brand's mappings contain
                        // its ID, and the listed tree IDs decide which parts of the brand node are
                        // cloned.
                        Dictionary<int, List<RetailProductCategoryMapping>> oMappings = dataAccess.GetRetailProductCategoryMappings();
                        foreach (NormalTreeNode categoryNode in retailProductCategoryNodes.Where(x => oMappings.ContainsKey(x.ID)))
                        {
                            NormalTreeNode oSelectBrandParentNode = null;
                            //NOTE: selectProductCategoryParentNode may have multiple brand nodes if useBrandIDAsTreeID is false ,
                            // so oSelectBrandParentNode stores the brand node which has the same BrandID of the answer node.
                            foreach (NormalTreeNode normalTreeNode in selectProductCategoryParentNode.Children)
                            {
                                if (normalTreeNode.BrandID == brandID)
                                {
                                    oSelectBrandParentNode = normalTreeNode;
                                    break;
                                }
                            }
                            if (oSelectBrandParentNode != null)
                            {
                                HashSet<int> ids = new HashSet<int>(oMappings[categoryNode.ID].Select(x => x.TreeID));

                                // Clone(ids) copies the brand node restricted to the mapped IDs.
                                // The copy is attached when it kept any children or when the
                                // mapping lists tree ID 0.
                                NormalTreeNode oClonedRootNode = oSelectBrandParentNode.Clone(ids);
                                if ((oClonedRootNode.Children != null && oClonedRootNode.Children.Count > 0) || ids.Contains(0))
                                {
                                    if (categoryNode.Children == null)
                                    {
                                        categoryNode.Children = new ArrayList();
                                    }

                                    categoryNode.Children.Add(oClonedRootNode);
                                    oClonedRootNode.Parent = categoryNode;
                                }
                            }
                        }
                    }
                }
            }

            // Walks backwards because categories that gained no children are removed with
            // RemoveAt.
            for (int i = retailProductCategoryNodes.Count - 1; i >= 0; i--)
                if (((NormalTreeNode)retailProductCategoryNodes[i]).Children == null || ((NormalTreeNode)retailProductCategoryNodes[i]).Children.Count == 0)
                    retailProductCategoryNodes.RemoveAt(i);

            // When no category survives, the select-brand node keeps its original brand children.
            if (retailProductCategoryNodes.Count != 0)
            {
                foreach (NormalTreeNode node in treeNodes)
                {
                    if (node.NodeType == TreeNodeType.SelectBrandRootAnswer)
                    {
                        // The surviving categories become the only children of the first
                        // select-brand node found, and their Parent is pointed at it.
                        node.Children = new ArrayList(retailProductCategoryNodes);
                        for (int i = 0; i < node.Children.Count; i++)
                        {
                            ((NormalTreeNode)node.Children[i]).Parent = node;
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Appends a favorites node at the top level. Its ID is the top-level count plus one, so
        /// with three nodes already present it gets 4. Its BrandID is the first product-selection
        /// brand's.
        /// </summary>
        private void BuildFavorites(TreeNodeList treeNodes)
        {
            NormalTreeNode myFavorites = new NormalTreeNode();
            myFavorites.ID = treeNodes.Count + 1;
            myFavorites.DisplayName = this.m_BraberenAppObject.AppConfig.MyFavoritesName;
            myFavorites.QuestionName = myFavorites.DisplayName;
            myFavorites.NodeType = TreeNodeType.BraberenFavoritesRootAnswer;
            myFavorites.ImageRelativePath = m_BraberenAppObject.AppConfig.MyFavoritesFolderIcon;
            myFavorites.BrandID = m_dctDataAccess.FirstProductSelectionBrandID;
            treeNodes.Add(myFavorites);
        }


        /// <summary>
        /// Looks up the brand's data access in All and delegates to the static overload.
        /// </summary>
        public TreeNodeList FilterProductTree(ArrayList treeNodes, int brandID)
        {
            return FilterProductTree(treeNodes, m_dctDataAccess.All[brandID]);
        }

        /// <summary>
        /// Copies the given nodes into a new TreeNodeList and lets the brand library adjust it with
        /// -1 as the existing windowset. A null result from the library returns the copied list
        /// unchanged.
        /// </summary>
        public static TreeNodeList FilterProductTree(ArrayList treeNodes, IDataAccess dataAccess)
        {
            AVSALibrary libraryObject = (AVSALibrary)dataAccess.GetLibrary();
            TreeNodeList result = new TreeNodeList();
            foreach (NormalTreeNode child in treeNodes)
            {
                result.Add(child);
            }
            TreeNodeList modifiedTree = libraryObject.ModifyProductTree(result, -1);
            if (modifiedTree != null)
            {
                result = modifiedTree;
            }
            return result;
        }

        /// <summary>
        /// Applies one selection to the product-selection section and returns the next question,
        /// its index and any chosen windowset. Each path first removes sub-questions after the
        /// current one, then runs exactly one branch based on the kind of answer. Afterwards it may
        /// call itself to auto-select a lone answer or to replay an answer saved from the removed
        /// questions.
        /// </summary>
        public static SelectProductSelectionAnswerReturn SelectProductSelectionAnswer(SelectProductSelectionAnswerParams paramInfo, AnsweredBy answeredBy)
        {
            SelectProductSelectionAnswerReturn returnInformation = new SelectProductSelectionAnswerReturn();

            bool UsedAnswerTag = false;
            bool UsedTreeNodeAnswer = false;
            // Layout, stacking-type and center-stacked questions all take the layout-question
            // branch.
            bool UsedLayoutQuestionAnswer = paramInfo.CurrentQuestionInfo.QuestionClass == QuestionClass.LayoutQuestion
                || paramInfo.CurrentQuestionInfo.QuestionClass == QuestionClass.StackingType
                || paramInfo.CurrentQuestionInfo.QuestionClass == QuestionClass.CenterStacked;
            bool UsedApplyLineDefaults = paramInfo.CurrentQuestionInfo.QuestionClass == QuestionClass.ApplyLineDefaults;
            WindowSetImages SelectedWindowsetImage = null;
            // The no-answer branch applies only when neither tag nor text was given and the
            // question is not a layout question.
            bool UsedNoAnswer = paramInfo.SelectedAnswerTag == null && paramInfo.SelectedAnswerText == null && !UsedLayoutQuestionAnswer;

            // The tag's brand, integer ID and tree node are copied onto the current question
            // before any branch runs, including the layout branch.
            if (paramInfo.SelectedAnswerTag != null)
            {
                // A tag with a TreeNode takes the tree-node branch even if it is also a windowset
                // image, because that branch is checked first below.
                UsedAnswerTag = paramInfo.SelectedAnswerTag.TreeNode != null;
                UsedTreeNodeAnswer = paramInfo.SelectedAnswerTag.ProductTreeImageKind.HasValue && paramInfo.SelectedAnswerTag.ProductTreeImageKind.Value == ProductTreeImageType.WindowSet;
                paramInfo.CurrentQuestionInfo.AnswerBrandID = paramInfo.SelectedAnswerTag.BrandID;
                paramInfo.CurrentQuestionInfo.AnswerIntID = paramInfo.SelectedAnswerTag.IntID;

                paramInfo.CurrentQuestionInfo.AnswerTreeNode = paramInfo.SelectedAnswerTag.TreeNode;
            }

            if (paramInfo.ConfiguratorState == CurrentConfiguratorState.DEC || paramInfo.ConfiguratorState == CurrentConfiguratorState.NomenclatureSelection)
            {
                if (paramInfo.ProductSelectionIsForChangeWorkflow)
                {
                    paramInfo.WindowGroup.ChangingUnit = true;
                }
            }

            bool mustSave = false;
            // The restore stack is created only in DEC or NomenclatureSelection when the caller
            // has none. In any other state, restoring is switched off for this call.
            if (paramInfo.RestoreProductSelectionAnswers && paramInfo.PreviouslySelectedQuestions == null)
            {
                if (paramInfo.ConfiguratorState == CurrentConfiguratorState.DEC || paramInfo.ConfiguratorState == CurrentConfiguratorState.NomenclatureSelection)
                {
                    paramInfo.PreviouslySelectedQuestions = new Stack<QuestionInformation>();
                    mustSave = true;
                }
                else
                {
                    paramInfo.RestoreProductSelectionAnswers = false;
                }
            }

            // Removes every sub-question after CurrentQuestionIndex, last first. When the stack
            // was just created, each removed one is pushed. Example: 5 sub-questions and index 1
            // push 4, 3, 2 in that order, so the first Pop returns sub-question 2, the one just
            // after the current.
            while (paramInfo.ProductSelectionSection.SubQuestions.Count > paramInfo.CurrentQuestionIndex + 1)
            {
                if (mustSave)
                {
                    paramInfo.PreviouslySelectedQuestions.Push(paramInfo.ProductSelectionSection.SubQuestions[paramInfo.ProductSelectionSection.SubQuestions.Count - 1]);
                }
                paramInfo.ProductSelectionSection.SubQuestions.RemoveAt(paramInfo.ProductSelectionSection.SubQuestions.Count - 1);
            }

            // The branches are exclusive and tried in this order: tree node, windowset, layout
            // question, no answer, apply line defaults.
            if (UsedAnswerTag)
            {
                paramInfo.CurrentQuestionInfo.AnswerText = paramInfo.SelectedAnswerTag.TreeNode.DisplayName;
                ResetProductSelectionQuestionStopType(paramInfo.CurrentQuestionInfo);
                // The chosen tree node produces the next product-selection question. It is
                // appended to the section and its index becomes the returned index.
                returnInformation.NewQuestion = BusinessLogicQandA.AddProductSelectionQuestion(paramInfo.SelectedAnswerTag.TreeNode, paramInfo.CurrentProductTree, false, paramInfo.AllDataAccess, paramInfo.ConfiguratorAppConfig);
                returnInformation.ProductSelectionWindowset = null;

                returnInformation.NewQuestion.UniqueIdentifier = paramInfo.SelectedAnswerTag.TreeNode.UniqueID;
                // Both the answered question and the new one have their stop type reset:
                // StopAlways only when unlocked and unanswered.
                ResetProductSelectionQuestionStopType(returnInformation.NewQuestion);

                paramInfo.ProductSelectionSection.SubQuestions.Add(returnInformation.NewQuestion);
                returnInformation.NewQuestionIndex = paramInfo.ProductSelectionSection.SubQuestions.Count - 1;

                // Parts are attached only outside DEC and NomenclatureSelection and outside the
                // unit configurator, when parts can be added, the new question has a tree node,
                // and it has no parts answers yet.
                if (paramInfo.ConfiguratorState != CurrentConfiguratorState.DEC && paramInfo.ConfiguratorState != CurrentConfiguratorState.NomenclatureSelection && !paramInfo.InUnitConfigurator && paramInfo.PartDataParams != null && paramInfo.PartDataParams.CanAddParts && returnInformation.NewQuestion.TreeNode != null && returnInformation.NewQuestion.PartsTreeNodeAnswers == null)
                {
                    SetPartDataForQuestion(returnInformation.NewQuestion, paramInfo.PartDataParams.PartsDataAccess, paramInfo.PartDataParams.AllPartTreeNodesByAdditionalDatabaseID);
                }
            }
            else if (UsedTreeNodeAnswer)
            {
                SelectedWindowsetImage = (WindowSetImages)paramInfo.SelectedAnswerTag.ProductTreeImage;
                paramInfo.CurrentQuestionInfo.AnswerText = SelectedWindowsetImage.DisplayName;
                ResetProductSelectionQuestionStopType(paramInfo.CurrentQuestionInfo);

                // The chosen windowset object is built from the image. Filtering by the
                // neighboring windowset follows the configurator state and workflow, as decided by
                // ShouldFilterByNeighboringWindowset.
                returnInformation.ProductSelectionWindowset = paramInfo.AddFormBusinessLogicObject.RetrieveChosenWindowsetObject(SelectedWindowsetImage, paramInfo.WindowGroup, paramInfo.GatherWindowSetIDOnly, ShouldFilterByNeighboringWindowset(paramInfo));


                // PUNCHOUTS: Apply the Nomenclature properties from the punchout 
                // to the new window BEFORE the layout questions are created
                if (paramInfo.ProductListSelections != null && paramInfo.ConfiguratorState != CurrentConfiguratorState.ProductSelectionForMulledUnit)
                {
                    // The punchout parameters come from the chosen windowset's brand. They are
                    // applied only when no required data is missing.
                    ProductListSelectionParameters productNomenclatureParameters = paramInfo.ProductListSelections.GetSelectionParameters(returnInformation.ProductSelectionWindowset.DataAccess.CurrentBrandID);

                    if (!productNomenclatureParameters.IsMissingRequiredData)
                    {
                        returnInformation.ProductSelectionWindowset.ProductListSelections = productNomenclatureParameters;

                        // In ProductSelectionForChange and DEC, empty nomenclature properties are
                        // passed with the ignore flag set.
                        bool ignoreTouchCpNomenclaturePropertinesIfEmpty = paramInfo.ConfiguratorState == CurrentConfiguratorState.ProductSelectionForChange || paramInfo.ConfiguratorState == CurrentConfiguratorState.DEC;
                        returnInformation.ProductSelectionWindowset.LibraryObject.FromProductListSelectionsBeforeLayoutQuestions(
                            new FromProductListSelectionsParameters(returnInformation.ProductSelectionWindowset, ignoreTouchCpNomenclaturePropertinesIfEmpty));
                    }
                }


                bool appliedNumberWide = false;
                // Takeoff data is applied before the layout questions are built. If it set the
                // number wide, the NumberWide question is later skipped when picking the next
                // question.
                if (paramInfo.ConfiguratorState != CurrentConfiguratorState.DEC && paramInfo.ConfiguratorState != CurrentConfiguratorState.NomenclatureSelection
                    && paramInfo.TakeoffData != null && paramInfo.TakeoffData.Count > 0 && returnInformation.ProductSelectionWindowset != null)
                {
                    //apply takeoff before layout questions
                    FromTakeoffBeforeLayoutQuestionsParameters p = new FromTakeoffBeforeLayoutQuestionsParameters();
                    p.WindowSet = returnInformation.ProductSelectionWindowset;
                    p.TakeoffData = paramInfo.TakeoffData;
                    returnInformation.ProductSelectionWindowset.LibraryObject.FromTakeoffBeforeLayoutQuestions(p);
                    appliedNumberWide = p.AppliedNumberWide;
                }

                Question layoutQuestionToSelect = null;
                bool layoutQuestionSyncSuccess = false;

                // With an assessment window group, the required answers from the search result are
                // applied first. The sync counts as done when no layout question still needs
                // input.
                if (paramInfo.AssessmentWindowGroup != null)
                {
                    Dictionary<Guid, HashSet<Guid>> restrictToAnswers = null;
                    paramInfo.LayoutQuestionsBusinessLogic.ApplyRequiredAnswersForSearchResult(paramInfo.AssessmentWindowGroup, returnInformation.ProductSelectionWindowset, ref restrictToAnswers, NomenclatureRoles.Assessment);
                    BusinessLogicLayoutQuestions.LayoutQuestionsNeedInput(returnInformation.ProductSelectionWindowset, out layoutQuestionToSelect, restrictToAnswers);
                    layoutQuestionSyncSuccess = layoutQuestionToSelect == null;
                }

                // If we're in change and we set it to the same element (manufacturer and series family) as the current element, we copy the answers to the new window
                // This boolean stops the sync if there are more validations in the UI to follow (ex. need to answer series family). We want just 1 validation at a time.
                if (!layoutQuestionSyncSuccess)
                {
                    // Layout answers are copied from the previous windowset only in the change
                    // workflow, with one windowset in the group, not clearing answers, and the
                    // same brand before and after. A full copy also turns off answer restoring for
                    // the rest of this call.
                    if (((paramInfo.ConfiguratorState == CurrentConfiguratorState.ProductSelectionForChange || paramInfo.ConfiguratorState == CurrentConfiguratorState.DEC) && paramInfo.SelectedWindowset != null && paramInfo.ProductSelectionIsForChangeWorkflow && paramInfo.WindowGroup.WindowSets.Count == 1)
                            && !paramInfo.ChangeWorkflowIsForClearAnswers && (paramInfo.SelectedWindowset.DataAccess.CurrentBrandID == returnInformation.ProductSelectionWindowset.DataAccess.CurrentBrandID))
                    {
                        layoutQuestionSyncSuccess = SyncLayoutQuestions(paramInfo.SelectedWindowset, returnInformation.ProductSelectionWindowset);
                        paramInfo.RestoreProductSelectionAnswers = false;
                    }
                }

                //if GatherWindowSetIDOnly we poplulate the layout questions list when InitToBriefInfo call
                if (!ShouldOmitAllLayoutQuestions(paramInfo))
                {
                    // For steps or web-API contexts that filter by a neighbor, side-by-side
                    // stacking is set up before the layout questions are built, because the
                    // stacking-type and center-stacked questions depend on its parameters.
                    if (ShouldUseStackingTypeQuestion(paramInfo))
                    {
                        PerformSideBySideInitialLogic(paramInfo, returnInformation.ProductSelectionWindowset);
                    }

                    // Replaces the layout questions in the section and returns the first one to
                    // ask. It stays null when all layout questions are omitted, for example when
                    // only the windowset ID is gathered.
                    returnInformation.NewQuestion = RefreshLayoutQuestions(paramInfo, returnInformation.ProductSelectionWindowset, appliedNumberWide, paramInfo.CurrentQuestionInfo, layoutQuestionToSelect);
                }

                // Three outcomes: point at the next layout question; if there is none and no sync,
                // offer the apply-defaults question; after a successful sync, return no question
                // and index -1.
                if (returnInformation.NewQuestion != null && !layoutQuestionSyncSuccess)
                {
                    returnInformation.NewQuestionIndex = paramInfo.ProductSelectionSection.SubQuestions.IndexOf(returnInformation.NewQuestion);
                }
                else if (!layoutQuestionSyncSuccess)
                {
                    ProcessApplyDefaultsQuestion(paramInfo, returnInformation);
                }
                else
                {
                    returnInformation.NewQuestionIndex = -1;
                    returnInformation.NewQuestion = null;
                }
            }
            else if (UsedLayoutQuestionAnswer)
            {
                // answeredQuestion starts as the question being answered. In DEC it is re-pointed
                // below to the same question on the rebuilt windowset.
                Question answeredQuestion = paramInfo.CurrentQuestionInfo.Question;
                returnInformation.ProductSelectionWindowset = paramInfo.ProductSelectionWindowset;

                // In DEC the windowset is rebuilt from the selected windowset's ID and brand, and
                // the previous layout answers are copied onto it before the new answer is applied.
                if (paramInfo.ConfiguratorState == CurrentConfiguratorState.DEC)
                {
                    returnInformation.ProductSelectionWindowset = paramInfo.AddFormBusinessLogicObject.RetrieveChosenWindowsetObject(paramInfo.SelectedWindowset.WSID,
                        paramInfo.WindowGroup.DataAccess.CurrentBrandID, paramInfo.WindowGroup, false, ShouldFilterByNeighboringWindowset(paramInfo));

                    if (paramInfo.UsingProductList && paramInfo.ProductListSelections != null)
                    {
                        ProductListSelectionParameters productNomenclatureParameters = paramInfo.ProductListSelections.GetSelectionParameters(returnInformation.ProductSelectionWindowset.DataAccess.CurrentBrandID);

                        if (!productNomenclatureParameters.IsMissingRequiredData)
                        {
                            // PUNCHOUTS: Apply the Nomenclature properties from the punchout 
                            // to the new window BEFORE the layout questions are created
                            returnInformation.ProductSelectionWindowset.ProductListSelections = productNomenclatureParameters;

                            bool ignoreTouchCpNomenclaturePropertinesIfEmpty = paramInfo.ConfiguratorState == CurrentConfiguratorState.ProductSelectionForChange || paramInfo.ConfiguratorState == CurrentConfiguratorState.DEC;

                            // Apply the nomenclature selection punchout properties to the new window
                            returnInformation.ProductSelectionWindowset.LibraryObject.FromProductListSelectionsBeforeLayoutQuestions(new FromProductListSelectionsParameters(returnInformation.ProductSelectionWindowset, ignoreTouchCpNomenclaturePropertinesIfEmpty));
                        }
                    }

                    bool bAppliedNumberWide = false;

                    foreach (Question previousQuestion in paramInfo.SelectedWindowset.LayoutQuestions)
                    {
                        // When NumberWide is omitted for this context, its previous answer is not
                        // carried over.
                        if (ShouldOmitNumberWide(paramInfo) && previousQuestion.LayoutQuestionType == LayoutQuestionTypes.NumberWide)
                            continue;

                        foreach (Question newQuestion in returnInformation.ProductSelectionWindowset.LayoutQuestions)
                        {
                            // Questions match by backend name and question type. Only the first
                            // match per previous question is used, because of the break below.
                            if (previousQuestion.BackendName == newQuestion.BackendName && previousQuestion.QuestionType == newQuestion.QuestionType)
                            {
                                // The flag only ensures answeredQuestion is re-pointed once, to
                                // the rebuilt question that matches the one the user answered.
                                if (!bAppliedNumberWide && previousQuestion == answeredQuestion)
                                {
                                    bAppliedNumberWide = true;
                                    answeredQuestion = newQuestion;
                                }

                                switch (previousQuestion.QuestionType)
                                {
                                    case QuestionTypes.FloatingPoint:
                                        paramInfo.LayoutQuestionsBusinessLogic.SetAnswer(newQuestion, previousQuestion.CurrentFloatValue.ToString(), returnInformation.ProductSelectionWindowset, answeredBy);
                                        break;
                                    case QuestionTypes.FreeFormText:
                                        paramInfo.LayoutQuestionsBusinessLogic.SetAnswer(newQuestion, previousQuestion.CurrentStringValue, returnInformation.ProductSelectionWindowset, answeredBy);
                                        break;
                                    case QuestionTypes.SingleSelectList:
                                    case QuestionTypes.MultiSelectList:
                                        // Select-list answers are copied by answer ID, and only
                                        // when the previous question had a current answer.
                                        if (previousQuestion.CurrentAnswer != null)
                                            paramInfo.LayoutQuestionsBusinessLogic.SetAnswer(newQuestion, previousQuestion.CurrentAnswer.ID, returnInformation.ProductSelectionWindowset, answeredBy);
                                        break;
                                }
                                
                                break;
                            }
                        }
                    }
                }

                // Stacking-type and center-stacked answers are written to the windowset passed in
                // paramInfo. Other layout answers go through SetAnswer with the tag's answer ID,
                // or with the free text when there is no tag.
                if (paramInfo.CurrentQuestionInfo.QuestionClass == QuestionClass.StackingType)
                {
                    paramInfo.ProductSelectionWindowset.StackingType = paramInfo.SelectedAnswerTag.StackingType.Value;
                }
                else if (paramInfo.CurrentQuestionInfo.QuestionClass == QuestionClass.CenterStacked)
                {
                    paramInfo.ProductSelectionWindowset.CenterStacked = paramInfo.SelectedAnswerTag.HardcodedTrueFalseAnswer.Value;
                }
                else if (paramInfo.SelectedAnswerTag != null)
                {
                    paramInfo.LayoutQuestionsBusinessLogic.SetAnswer(answeredQuestion, paramInfo.SelectedAnswerTag.Answer.ID, returnInformation.ProductSelectionWindowset, AnsweredBy.Default);
                }
                else
                {
                    paramInfo.LayoutQuestionsBusinessLogic.SetAnswer(answeredQuestion, paramInfo.SelectedAnswerText, returnInformation.ProductSelectionWindowset, AnsweredBy.Default);
                }

                // After the answer, the side-by-side stacking type is recomputed under the same
                // condition that set it up.
                if (ShouldUseStackingTypeQuestion(paramInfo))
                {
                    BusinessLogicStacking.UpdateSideBySideStackingType(paramInfo.SideBySideParams);
                }

                QuestionInformation questionInfo = paramInfo.CurrentQuestionInfo;
                // For ordinary layout questions, the info is rebuilt from the answered question on
                // the returned windowset. RefreshLayoutQuestions uses it to pick the next question
                // after it.
                if (paramInfo.CurrentQuestionInfo.QuestionClass != QuestionClass.StackingType && paramInfo.CurrentQuestionInfo.QuestionClass != QuestionClass.CenterStacked)
                {
                    questionInfo = BusinessLogicQandA.GetLayoutQuestionInfo(answeredQuestion, returnInformation.ProductSelectionWindowset);
                }

                returnInformation.NewQuestion = RefreshLayoutQuestions(paramInfo, returnInformation.ProductSelectionWindowset, false, questionInfo, null);

                if (returnInformation.NewQuestion != null)
                {
                    returnInformation.NewQuestionIndex = paramInfo.ProductSelectionSection.SubQuestions.IndexOf(returnInformation.NewQuestion);
                }
                else
                {
                    // With no further layout question, the apply-defaults question may be offered
                    // instead.
                    ProcessApplyDefaultsQuestion(paramInfo, returnInformation);
                }
            }
            else if (UsedNoAnswer)
            {
                // The no-answer branch clears every answer field and returns the same question at
                // the same index with no windowset.
                paramInfo.CurrentQuestionInfo.AnswerBrandID = null;
                paramInfo.CurrentQuestionInfo.AnswerIntID = null;
                paramInfo.CurrentQuestionInfo.AnswerOverrideDisplayText = String.Empty;
                paramInfo.CurrentQuestionInfo.AnswerText = String.Empty;
                paramInfo.CurrentQuestionInfo.AnswerTreeNode = null;
                returnInformation.NewQuestion = paramInfo.CurrentQuestionInfo;
                returnInformation.NewQuestionIndex = paramInfo.CurrentQuestionIndex;
                returnInformation.ProductSelectionWindowset = null;
            }
            else if (UsedApplyLineDefaults)
            {
                returnInformation.ProductSelectionWindowset = paramInfo.ProductSelectionWindowset;
                returnInformation.NewQuestionIndex = -1;

                // The apply-defaults question is removed only when the index is valid.
                // ApplyLineDefaults is set only when the tag carries a hardcoded true/false value.
                // The returned index is -1 in every case.
                if (paramInfo.CurrentQuestionIndex != -1 && paramInfo.ProductSelectionSection.SubQuestions.Count > paramInfo.CurrentQuestionIndex)
                {
                    paramInfo.ProductSelectionSection.SubQuestions.RemoveAt(paramInfo.CurrentQuestionIndex);
                    if (paramInfo.SelectedAnswerTag != null && paramInfo.SelectedAnswerTag.HardcodedTrueFalseAnswer.HasValue)
                    {
                        returnInformation.ApplyLineDefaults = paramInfo.SelectedAnswerTag.HardcodedTrueFalseAnswer.Value;
                    }
                }
            }

            // Auto-advance needs the caller's flag and a next question. The checks below then turn
            // it off for apply-defaults questions, for brand or series-family nodes in DEC with
            // brand-filtered quick codes on a non-nomenclature brand, after a part-category
            // answer, and for questions with parts answers.
            bool performAutoAdvance = paramInfo.AutoAdvance && returnInformation.NewQuestion != null;

            if (performAutoAdvance && returnInformation.NewQuestion.QuestionClass == QuestionClass.ApplyLineDefaults)
            {
                performAutoAdvance = false;
            }

            if (performAutoAdvance && returnInformation.NewQuestion.TreeNode != null)
            {
                if (returnInformation.NewQuestion.TreeNode.NodeType == TreeNodeType.AVSABrandRootAnswer || returnInformation.NewQuestion.TreeNode.NodeType == TreeNodeType.GuidedProductSelectionSeriesFamily)
                {
                    if (paramInfo.ConfiguratorState == CurrentConfiguratorState.DEC)
                    {
                        if (paramInfo.ConfiguratorAppConfig.EachBrandUsesSeparateNodeInProductTree && paramInfo.ConfiguratorAppConfig.FilterQuickCodesByBrand && !IsNomenclatureBrand(paramInfo.ConfiguratorAppConfig.Brands, returnInformation.NewQuestion.TreeNode.BrandID))
                        {
                            performAutoAdvance = false;
                        }
                    }
                }
            }

            if (performAutoAdvance && paramInfo.SelectedAnswerTag != null && paramInfo.SelectedAnswerTag.TreeNode != null)
            {
                if (paramInfo.SelectedAnswerTag.TreeNode.NodeType == TreeNodeType.PartCategoryAnswer)
                    performAutoAdvance = false;
            }

            if (performAutoAdvance && returnInformation.NewQuestion.PartsTreeNodeAnswers != null && returnInformation.NewQuestion.PartsTreeNodeAnswers.Count > 0)
            {
                performAutoAdvance = false;
            }


            List<AnswerTag> answers = null;
            AnswerTag selectedAnswer = null;

            // DEC and NomenclatureSelection are treated as ProductSelectionForChange both for
            // answer lookup and in recursive calls. So the DEC-only steps at the top, such as
            // ChangingUnit and creating the restore stack, do not repeat.
            CurrentConfiguratorState questionConfiguratorState = paramInfo.ConfiguratorState;
            if (questionConfiguratorState == CurrentConfiguratorState.DEC || questionConfiguratorState == CurrentConfiguratorState.NomenclatureSelection)
            {
                questionConfiguratorState = CurrentConfiguratorState.ProductSelectionForChange;
            }

            if (performAutoAdvance)
            {

                // Answers are fetched only when the tree-node and parts answers together number
                // fewer than two. Example: one child node and no parts gives 1, so the lone answer
                // can be auto-selected.
                if ((returnInformation.NewQuestion.TreeNodeAnswers == null ? 0 : returnInformation.NewQuestion.TreeNodeAnswers.Count) +
                    (returnInformation.NewQuestion.PartsTreeNodeAnswers == null ? 0 : returnInformation.NewQuestion.PartsTreeNodeAnswers.Count) < 2)
                {
                    if (returnInformation.NewQuestion.QuestionClass != QuestionClass.LayoutQuestion)
                    {
                        answers = GetAnswersForProductSelectionQuestion(returnInformation.NewQuestion, ref selectedAnswer, paramInfo.QuickCodeList, paramInfo.WindowGroup, paramInfo.AllDataAccess,
                            paramInfo.ConfiguratorAppConfig, paramInfo.InUnitConfigurator, questionConfiguratorState, paramInfo.ProductSelectionIsForChangeWorkflow,
                            paramInfo.AddFormBusinessLogicObject, paramInfo.IsStacking, paramInfo.SideBySideMulling, paramInfo.MullingSitesForAddWorkflow,
                            paramInfo.MullingSitesForChangeWorkflow, paramInfo.SelectedWindowsetIndex, paramInfo.RestrictToWindowsets, paramInfo.ProductSelectionSection);
                    }
                    else
                    {
                        //Get the correct text for NumberWide questions. Code was not getting the NumberWide string in the case where
                        //the text are set the from the ProductList.
                        bool useUnansweredIfNull = false;//in this case if null we supply generic text like Custom etc
                        // Layout questions get their answers from
                        // BusinessLogicQandA.GetAnswersForQuestion, wrapped as an AnswerTagList,
                        // instead of from the product tree.
                        answers = new AnswerTagList(BusinessLogicQandA.GetAnswersForQuestion(returnInformation.NewQuestion, out selectedAnswer, ref useUnansweredIfNull,
                            paramInfo.ConfiguratorAppConfig.DisplayUnansweredAnswer, paramInfo.NumericDisplayParametersObject, paramInfo.WindowGroup, false, paramInfo.AllDataAccess));
                    }

                    // Exactly one answer is selected by calling this method again. A lone
                    // NoProductTreeNode answer ends the walk and returns the current result.
                    if (answers.Count == 1)
                    {
                        AnswerTag answerTag = answers[0];

                        if (answerTag.ProductTreeImageKind.HasValue && answerTag.ProductTreeImageKind.Value == ProductTreeImageType.NoProductTreeNode)
                        {
                            return returnInformation;
                        }

                        // Dropping the top saved question keeps the stack in step with the
                        // section, since the auto-selected answer fills the position that entry
                        // was saved from.
                        if (paramInfo.PreviouslySelectedQuestions != null && paramInfo.PreviouslySelectedQuestions.Count > 0)
                        {
                            paramInfo.PreviouslySelectedQuestions.Pop();
                        }

                        // Reselect the first product selection answer
                        return SelectProductSelectionAnswer(new SelectProductSelectionAnswerParams(paramInfo)
                        {
                            CurrentQuestionInfo = returnInformation.NewQuestion,
                            CurrentQuestionIndex = returnInformation.NewQuestionIndex,
                            ProductSelectionWindowset = returnInformation.ProductSelectionWindowset,
                            ConfiguratorState = questionConfiguratorState,
                            SelectedAnswerTag = answerTag,
                            SelectedAnswerText = null,
                        }, answeredBy);
                    }
                }
            }

            // Replaying saved answers needs restore on, a non-empty stack and a next question, and
            // it never runs after the apply-defaults branch. Entries are popped until one matches
            // an answer, which is then selected by recursion.
            if (paramInfo.RestoreProductSelectionAnswers
                && paramInfo.PreviouslySelectedQuestions != null && paramInfo.PreviouslySelectedQuestions.Count > 0
                && returnInformation.NewQuestion != null && !UsedApplyLineDefaults)
            {
                QuestionInformation oQuestionToRestore = paramInfo.PreviouslySelectedQuestions.Pop();
                while (oQuestionToRestore != null)
                {
                    //Use the same ConfiguratorState as we would use in GetAnswersForProductSelectionQuestion
                    if (answers == null)
                    {
                        // Answers fetched for auto-advance are reused. Otherwise they are fetched
                        // once here, and every later entry is compared against the same list.
                        if (returnInformation.NewQuestion.QuestionClass != QuestionClass.LayoutQuestion)
                        {
                            answers = GetAnswersForProductSelectionQuestion(returnInformation.NewQuestion, ref selectedAnswer, paramInfo.QuickCodeList, paramInfo.WindowGroup, paramInfo.AllDataAccess,
                                paramInfo.ConfiguratorAppConfig, paramInfo.InUnitConfigurator, questionConfiguratorState, paramInfo.ProductSelectionIsForChangeWorkflow,
                                paramInfo.AddFormBusinessLogicObject, paramInfo.IsStacking, paramInfo.SideBySideMulling, paramInfo.MullingSitesForAddWorkflow,
                                paramInfo.MullingSitesForChangeWorkflow, paramInfo.SelectedWindowsetIndex, paramInfo.RestrictToWindowsets, paramInfo.ProductSelectionSection);
                        }
                        else
                        {
                            //Get the correct text for NumberWide questions. Code was not getting the NumberWide string in the case where
                            //the text are set the from the ProductList.
                            bool useUnansweredIfNull = false;//in this case if null we supply generic text like Custom etc
                            answers = new AnswerTagList(BusinessLogicQandA.GetAnswersForQuestion(returnInformation.NewQuestion, out selectedAnswer, ref useUnansweredIfNull,
                                paramInfo.ConfiguratorAppConfig.DisplayUnansweredAnswer, paramInfo.NumericDisplayParametersObject, paramInfo.WindowGroup, false, paramInfo.AllDataAccess));
                        }
                    }

                    // Matching is by exact AnswerText first.
                    AnswerTag answerTag = answers.Where(x => x.AnswerText == oQuestionToRestore.AnswerText).FirstOrDefault();

                    // A saved windowset answer with an integer ID but no tree node is matched by
                    // the windowset name from the data access, first against answer text and then
                    // against image display names.
                    if (answerTag == null && oQuestionToRestore.AnswerIntID != null && oQuestionToRestore.QuestionClass == QuestionClass.WindowTreeNode && oQuestionToRestore.AnswerTreeNode == null)
                    {
                        //Some previously selected WindowSets, like Cladding (and other "windows" included in the ProductTree) might have been saved 
                        //without a TreeNode. We don't really need a TreeNode, except here where we are trying to match things up. Try to match 
                        //the WindowSet and if we don't find it, then match on by the IntID (foreign key) and find the WindowSet that way.

                        string displayName = paramInfo.WindowGroup.DataAccess.GetWindowSetName(oQuestionToRestore.AnswerIntID.Value);
                        if (!string.IsNullOrWhiteSpace(displayName))
                        {
                            answerTag = answers.Where(x => x.AnswerText == displayName).FirstOrDefault();

                            if (answerTag == null)
                            {
                                foreach (AnswerTag answer in answers)
                                {
                                    if (answer.ProductTreeImage != null && answer.ProductTreeImage.DisplayName == displayName)
                                    {
                                        answerTag = answer;
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    if (answerTag != null)
                    {
                        // Reselect the product selection answer
                        return SelectProductSelectionAnswer(new SelectProductSelectionAnswerParams(paramInfo)
                        {
                            CurrentQuestionInfo = returnInformation.NewQuestion,
                            CurrentQuestionIndex = returnInformation.NewQuestionIndex,
                            ProductSelectionWindowset = returnInformation.ProductSelectionWindowset,
                            ConfiguratorState = questionConfiguratorState,
                            SelectedAnswerTag = answerTag,
                            SelectedAnswerText = null,
                        }, answeredBy);
                    }
                    else
                    {
                        // With no text match, a windowset answer is taken when its rebuilt object
                        // has the same product type, base product type, configuration and shape as
                        // the selected windowset.
                        foreach (AnswerTag tag in answers)
                        {
                            //for punchout we want to match the same size
                            if (tag.ProductTreeImageKind.HasValue && tag.ProductTreeImageKind.Value == ProductTreeImageType.WindowSet)
                            {
                                if (paramInfo.SelectedWindowset != null && paramInfo.SelectedWindowset.ProductType != ProductTypes.None)
                                {
                                    SelectedWindowsetImage = (WindowSetImages)tag.ProductTreeImage;
                                    AWindowset winSet = paramInfo.AddFormBusinessLogicObject.RetrieveChosenWindowsetObject(SelectedWindowsetImage, paramInfo.WindowGroup, false, false);
                                    //Special Logic to check if the object matches what we were selecting;
                                    if (winSet.ProductType == paramInfo.SelectedWindowset.ProductType &&
                                            winSet.BaseProductType == paramInfo.SelectedWindowset.BaseProductType &&
                                            winSet.ProductConfiguration == paramInfo.SelectedWindowset.ProductConfiguration &&
                                            winSet.Shape == paramInfo.SelectedWindowset.Shape)
                                    {
                                        return SelectProductSelectionAnswer(new SelectProductSelectionAnswerParams(paramInfo)
                                        {
                                            CurrentQuestionInfo = returnInformation.NewQuestion,
                                            CurrentQuestionIndex = returnInformation.NewQuestionIndex,
                                            ProductSelectionWindowset = returnInformation.ProductSelectionWindowset,
                                            ConfiguratorState = questionConfiguratorState,
                                            SelectedAnswerTag = tag,
                                            SelectedAnswerText = null,
                                        }, answeredBy);
                                    }
                                }
                            }
                        }
                    }

                    // An unmatched entry is discarded and the next one is tried. When the stack
                    // empties, the loop ends without a selection.
                    if (paramInfo.PreviouslySelectedQuestions.Count > 0)
                    {
                        oQuestionToRestore = paramInfo.PreviouslySelectedQuestions.Pop();
                    }
                    else
                    {
                        oQuestionToRestore = null;
                    }
                }
            }

            // In change states and in mulled-unit selection outside web-API and steps contexts,
            // the last sub-question is set to always stop whenever a question index was returned.
            if (questionConfiguratorState == CurrentConfiguratorState.ProductSelectionForChange || questionConfiguratorState == CurrentConfiguratorState.DEC
                || (questionConfiguratorState == CurrentConfiguratorState.ProductSelectionForMulledUnit && !ContextUsesWebCpApi(paramInfo.WebContext) && !paramInfo.IsStepsConfigurator))
            {
                if (returnInformation.NewQuestionIndex > -1)
                {
                    paramInfo.ProductSelectionSection.SubQuestions[paramInfo.ProductSelectionSection.SubQuestions.Count - 1].StopType = StopTypeEnum.StopAlways;
                }

            }

            return returnInformation;
        }

        /// <summary>
        /// Copies answers from source onto target's visible, unlocked layout questions, matched by
        /// backend name. It returns true only if every such question had a visible, answered
        /// counterpart and ended with the same value. When target hides layout questions, nothing
        /// is checked and the result is true.
        /// </summary>
        private static bool SyncLayoutQuestions(AWindowset source, AWindowset target)
        {
            bool success = true;

            //loop through all new layout questions and apply any previous answers
            //note: we are looping through all layout questions in the target here,
            //regardless of whether or not they are visible. There are cases where
            //a layout question may not be visible now but may later become visible
            //or modify its answer list. We should apply prior answers to all questions
            //in this case

            foreach (Question currentQuestion in target.LayoutQuestions)
            {
                if (currentQuestion.Visible && !currentQuestion.Locked && target.ShowLayoutQuestions)
                {
                    //find the corresponding question in the previously created wall opening 
                    //if one exists

                    Question previousQuestion = source.LayoutQuestions[currentQuestion.BackendName];

                    // A missing, hidden or unanswered source question makes the result false, but
                    // the loop continues so the remaining questions still receive their answers.
                    if (previousQuestion == null ||//must be a valid question to proceed
                        !previousQuestion.Visible || //previous question must have been also visible
                        previousQuestion.IsNotAnswered(true))//previous question must have an answer
                    {
                        //set success to false if either previousQuestion was not
                        //found or if it has no answer
                        success = false;
                        continue;
                    }

                    bool matched = false;

                    //apply the prior answer to the current question
                    switch (currentQuestion.QuestionType)
                    {
                        case QuestionTypes.FloatingPoint:
                            if (previousQuestion.QuestionType == QuestionTypes.FloatingPoint)
                            {
                                // The change is tracked only when the values differ. The
                                // comparison after it decides the match, so a value that
                                // TrackLayoutQuestionChange did not set counts as a mismatch.
                                if (currentQuestion.CurrentFloatValue != previousQuestion.CurrentFloatValue)
                                    target.TrackLayoutQuestionChange(currentQuestion, previousQuestion.CurrentFloatValue, previousQuestion.AnsweredBy);
                                matched = currentQuestion.CurrentFloatValue == previousQuestion.CurrentFloatValue;
                            }
                            break;
                        case QuestionTypes.FreeFormText:
                            if (previousQuestion.QuestionType == QuestionTypes.FreeFormText)
                            {
                                if (currentQuestion.CurrentStringValue != previousQuestion.CurrentStringValue)
                                    target.TrackLayoutQuestionChange(currentQuestion, previousQuestion.CurrentStringValue, previousQuestion.AnsweredBy);
                                matched = currentQuestion.CurrentStringValue == previousQuestion.CurrentStringValue;
                            }
                            break;
                        case QuestionTypes.SingleSelectList:
                        case QuestionTypes.MultiSelectList:
                            if (previousQuestion.QuestionType == QuestionTypes.SingleSelectList || previousQuestion.QuestionType == QuestionTypes.MultiSelectList)
                            {
                                // The previous answer is found by backend name among the current
                                // question's answers. A missing or hidden answer leaves matched
                                // false.
                                Answer newAnswer = currentQuestion.Answers[previousQuestion.CurrentAnswerBackendName];

                                if (newAnswer != null && newAnswer.Visible)
                                {
                                    if (currentQuestion.CurrentAnswer != newAnswer)
                                        target.TrackLayoutQuestionChange(currentQuestion, newAnswer, previousQuestion.AnsweredBy);

                                    matched = currentQuestion.CurrentAnswer == newAnswer;
                                }
                            }
                            break;
                    }
                    // A type mismatch between the two questions also leaves matched false, because
                    // no case above sets it.
                    if (!matched)
                    {
                        success = false;
                    }
                }
            }
            return success;
        }

        public static void ResetProductSelectionQuestionStopType(QuestionInformation Question)
        {
            // Unlocked unanswered questions always stop; locked or answered ones do not.
            Question.StopType = !Question.IsLocked && Question.IsUnanswered() ? StopTypeEnum.StopAlways : StopTypeEnum.NoStop;
        }

        /// <summary>
        /// True in mulled-unit selection. In change or DEC within the change workflow, a custom
        /// mulling workflow needs at least one change mulling site, and any other workflow needs a
        /// windowset index above 0. Every other case is false.
        /// </summary>
        private static bool ShouldFilterByNeighboringWindowset(SelectProductSelectionAnswerParams paramInfo)
        {
            if (paramInfo.ConfiguratorState == CurrentConfiguratorState.ProductSelectionForMulledUnit)
            {
                return true;
            }
            if (paramInfo.ConfiguratorState == CurrentConfiguratorState.ProductSelectionForChange || paramInfo.ConfiguratorState == CurrentConfiguratorState.DEC)
            {
                if (paramInfo.ProductSelectionIsForChangeWorkflow)
                {
                    if (paramInfo.WindowGroup.MullingWorkflow == MullingWorkflows.Custom)
                    {
                        return paramInfo.MullingSitesForChangeWorkflow != null && paramInfo.MullingSitesForChangeWorkflow.Count > 0;
                    }
                    else
                    {
                        return paramInfo.SelectedWindowsetIndex > 0;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Checks run in order, so gathering only the windowset ID wins over everything. The
        /// hybrid, web-API and steps contexts keep layout questions, and mulled-unit selection
        /// omits them otherwise.
        /// </summary>
        private static bool ShouldOmitAllLayoutQuestions(SelectProductSelectionAnswerParams paramInfo)
        {
            if (paramInfo.GatherWindowSetIDOnly)
            {
                return true;
            }
            if (paramInfo.WebContext == WebConfiguratorContext.BrabeRenHybrid) //when we are calling GetGeometry on braberen hybrid . We don't want to omit the "layout" questions.
            {
                return false;
            }
            if (ContextUsesWebCpApi(paramInfo.WebContext) ||  paramInfo.IsStepsConfigurator)
            {
                return false;
            }
            if (paramInfo.ConfiguratorState == CurrentConfiguratorState.ProductSelectionForMulledUnit)
            {
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Only steps or web-API contexts that also filter by a neighboring windowset use the
        /// stacking-type question.
        /// </summary>
        private static bool ShouldUseStackingTypeQuestion(SelectProductSelectionAnswerParams paramInfo)
        {
            if (paramInfo.IsStepsConfigurator || ContextUsesWebCpApi(paramInfo.WebContext))
            {
                if (ShouldFilterByNeighboringWindowset(paramInfo))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// NumberWide is omitted only when filtering by a neighbor without the stacking-type
        /// question, and never in the hybrid context.
        /// </summary>
        private static bool ShouldOmitNumberWide(SelectProductSelectionAnswerParams paramInfo)
        {
            if (paramInfo.WebContext == WebConfiguratorContext.BrabeRenHybrid) //when we are calling GetGeometry on braberen hybrid . We don't want to omit the "NumberWide" question.
            {
                return false;
            }
            if (!ShouldFilterByNeighboringWindowset(paramInfo))
            {
                return false;
            }
            if (ShouldUseStackingTypeQuestion(paramInfo))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Exactly these four contexts return true; every other value returns false.
        /// </summary>
        internal static bool ContextUsesWebCpApi(WebConfiguratorContext context)
        {
            switch (context)
            {
                case WebConfiguratorContext.ReactHybridAddProduct:
                case WebConfiguratorContext.ReactHybridChangeProduct:
                case WebConfiguratorContext.ReactHybridElement:
                case WebConfiguratorContext.ExtJsHybridElement:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// A new windowset from an earlier side-by-side attempt that is still in the group is
        /// cancelled first. Then the parameters are re-initialized with number wide chosen before
        /// stacking type, and the pre-stack step runs only when there are mulling sites.
        /// </summary>
        private static void PerformSideBySideInitialLogic(SelectProductSelectionAnswerParams paramInfo, AWindowset selectedWindowset)
        {
            if (paramInfo.SideBySideParams.NewWindowset != null && paramInfo.SideBySideParams.WindowGroup.WindowSets.Contains(paramInfo.SideBySideParams.NewWindowset))
            {
                paramInfo.AddFormBusinessLogicObject.PerformUserCanceledSideBySideStack(paramInfo.SideBySideParams);
            }

            paramInfo.SideBySideParams.Initialize(paramInfo.WindowGroup, selectedWindowset, paramInfo.MullingSitesForAddWorkflow,false);
            paramInfo.SideBySideParams.ChooseNumberWideBeforeStackingType = true;
            paramInfo.AddFormBusinessLogicObject.PerformSideBySideInitialLogic(paramInfo.SideBySideParams);

            if (paramInfo.SideBySideParams.MullingSites != null && paramInfo.SideBySideParams.MullingSites.Count > 0)
            {
                paramInfo.AddFormBusinessLogicObject.PerformBeforeSideBySideStackStart(paramInfo.SideBySideParams);
            }
        }

        /// <summary>
        /// Clears the returned question and index first, so the caller gets null and -1 unless an
        /// apply-defaults question is added.
        /// </summary>
        private static void ProcessApplyDefaultsQuestion(SelectProductSelectionAnswerParams paramInfo, SelectProductSelectionAnswerReturn returnInformation)
        {
            returnInformation.NewQuestion = null;
            returnInformation.NewQuestionIndex = -1;

            // The question is offered only in DEC or in a change workflow that clears answers,
            // with user configuration changes present, in WinForm, unspecified or web-API
            // contexts.
            if (paramInfo.ConfiguratorState == CurrentConfiguratorState.DEC
                || (paramInfo.ConfiguratorState == CurrentConfiguratorState.ProductSelectionForChange && paramInfo.ChangeWorkflowIsForClearAnswers))
            {
                if (paramInfo.UserConfigurationChanges != null)
                {
                    if (paramInfo.WebContext == WebConfiguratorContext.WinForm
                        || paramInfo.WebContext == WebConfiguratorContext.NotSpecified
                        || ContextUsesWebCpApi(paramInfo.WebContext))
                    {
                        // The brand defaults to the window group's, but the chosen windowset's
                        // brand is used when there is one.
                        int brandID = paramInfo.WindowGroup.DataAccess.CurrentBrandID;
                        if (returnInformation.ProductSelectionWindowset != null)
                        {
                            brandID = returnInformation.ProductSelectionWindowset.DataAccess.CurrentBrandID;
                        }

                        if (paramInfo.UserConfigurationChanges.HasSuggestedChanges(UserConfigurationChangeWorkflows.ChangeWindowset, brandID))
                        {
                            returnInformation.NewQuestion = AddApplyDefaultsQuestion(paramInfo.ProductSelectionSection, paramInfo.ConfiguratorAppConfig.ApplyDefaultsQuestionName, brandID);
                            returnInformation.NewQuestionIndex = paramInfo.ProductSelectionSection.SubQuestions.IndexOf(returnInformation.NewQuestion);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates an unlocked, non-stopping apply-defaults question, adds it to the section and
        /// returns it. An empty config name falls back to the resource text.
        /// </summary>
        private static QuestionInformation AddApplyDefaultsQuestion(QuestionSectionInformation productSelectionSection, string applyDefaultsQuestionName, int brandID)
        {
            QuestionInformation question = new QuestionInformation();
            question.BrandID = brandID;
            question.QuestionClass = QuestionClass.ApplyLineDefaults;
            question.IsLocked = false;
            question.QuestionText = String.IsNullOrEmpty(applyDefaultsQuestionName) ? Resources.Strings.ApplyLineDefaults_QuestionText : applyDefaultsQuestionName;
            question.UniqueIdentifier = BusinessLogicQandA.APPLY_DEFAULTS_ID;
            question.StopType = StopTypeEnum.NoStop;

            productSelectionSection.AddSubQuestion(question);

            return question;
        }

        /// <summary>
        /// Attaches part-category answers to a tree question. Each mapped part tree node becomes a
        /// converted NormalTreeNode subtree. The caller's dictionary caches each additional
        /// database's part nodes, and this method fills it on first use.
        /// </summary>
        public static void SetPartDataForQuestion(QuestionInformation questionToAddPartsTo, ZALDETIA.PartsConfigurator.Data.IDataAccess partsDataAccess, Dictionary<int, List<PartTreeNode>> allPartTreeNodesByAdditionalDatabaseID)
        {
            // Questions without a tree node or on the select-brand node are left unchanged.
            if (questionToAddPartsTo.TreeNode != null && questionToAddPartsTo.TreeNode.NodeType != ZALDETIA.ParadigmPlus.Data.TreeNodeType.SelectBrandRootAnswer)
            {
                int nodeId = questionToAddPartsTo.TreeNode.ID;
                // A negative database ID means the brand has no parts database, so nothing is
                // attached.
                int parentAdditionalDatabaseId = partsDataAccess.GetAdditionalDataBaseID(questionToAddPartsTo.BrandID);

                if (parentAdditionalDatabaseId < 0)//There are no parts for this parent database
                {
                    return;
                }

                List<PartTreeNode> allPartsTreeNodesForParentAdditionalDatabase;

                if (!allPartTreeNodesByAdditionalDatabaseID.TryGetValue(parentAdditionalDatabaseId, out allPartsTreeNodesForParentAdditionalDatabase))
                {
                    allPartsTreeNodesForParentAdditionalDatabase = partsDataAccess.GetAllTreeNodes(parentAdditionalDatabaseId);
                    allPartTreeNodesByAdditionalDatabaseID[parentAdditionalDatabaseId] = allPartsTreeNodesForParentAdditionalDatabase;
                }

                ArrayList directMappedParts = new ArrayList();
                // The tree node ID is passed as a string. Mapped parents are returned in the order
                // given, and each one with no matching part node is skipped.
                List<ZALDETIA.PartsConfigurator.Data.ListTreeParent> mappedTreeParents = partsDataAccess.GetMappedTreePosition(nodeId.ToString(), string.Empty, questionToAddPartsTo.BrandID, false);

                if (mappedTreeParents != null && mappedTreeParents.Count > 0)
                {
                    foreach (ZALDETIA.PartsConfigurator.Data.ListTreeParent item in mappedTreeParents)
                    {
                        var q = from i in allPartsTreeNodesForParentAdditionalDatabase where i.ID == item.TreeID select i;

                        if (q.Count() > 0)
                        {
                            NormalTreeNode normalNode = ConvertPartTreeNodeToNormalTreeNode(q.First(), questionToAddPartsTo.TreeNode, allPartsTreeNodesForParentAdditionalDatabase);
                            directMappedParts.Add(normalNode);
                        }
                    }
                }
                // When the brand has a parts database, the list is always assigned, and it is
                // empty when nothing mapped. Callers test the count, not null.
                questionToAddPartsTo.PartsTreeNodeAnswers = directMappedParts;
            }
        }

        /// <summary>
        /// Converts a part tree node and, recursively, every node whose ParentID equals its ID into
        /// NormalTreeNodes of type PartCategoryAnswer. Each new node keeps the part node in Tag and
        /// takes its brand from the parent tree node.
        /// </summary>
        public static NormalTreeNode ConvertPartTreeNodeToNormalTreeNode(PartTreeNode node, TreeNode parentNode, List<PartTreeNode> allTreeNodesForAdditionalDatabase)
        {
            NormalTreeNode newNode = new NormalTreeNode();

            newNode.BrandID = parentNode.BrandID;
            newNode.DisplayName = node.Label;
            newNode.ImageRelativePath = node.ImageLocation;
            newNode.Parent = parentNode;
            newNode.QuestionName = node.QuestionName;
            newNode.NodeType = TreeNodeType.PartCategoryAnswer;
            newNode.PartTreeNodeID = node.ID;
            newNode.Tag = node;

            var childNodes = from i in allTreeNodesForAdditionalDatabase where i.ParentID == node.ID select i;

            // A LINQ query is never null, so Children is always a list, and it is empty when the
            // node has no children.
            if (childNodes != null)
            {
                newNode.Children = new ArrayList();
                foreach (var j in childNodes)
                {
                    newNode.Children.Add(ConvertPartTreeNodeToNormalTreeNode(j, newNode, allTreeNodesForAdditionalDatabase));
                }
            }
            return newNode;
        }

        /// <summary>
        /// Returns false for an unknown brand ID.
        /// </summary>
        public static bool IsNomenclatureBrand(BrandList brands, int brandID)
        {
            Brand brand = brands.Find(brandID);

            return brand != null && brand.DefinesNomenclature;
        }

        /// <summary>
        /// Returns the first brand that defines nomenclature, or -1 when none does.
        /// </summary>
        public static int FindNomenclatureBrandID(BrandList brands)
        {
            int nomenclatureBrandID = -1;
            foreach (Brand brand in brands)
            {
                if (brand.DefinesNomenclature)
                {
                    nomenclatureBrandID = brand.BrandID;
                    break;
                }
            }
            return nomenclatureBrandID;
        }

        /// <summary>
        /// Removes all layout, stacking-type and center-stacked questions from the section and
        /// appends fresh ones for the windowset. It then picks the question to ask next: the known
        /// question when one is given, otherwise the first unlocked layout question after
        /// previousQuestion.
        /// </summary>
        private static QuestionInformation RefreshLayoutQuestions(SelectProductSelectionAnswerParams paramInfo, AWindowset windowSet, bool skipNumberWideQuestion,
            QuestionInformation previousQuestion, Question KnownLayoutQuestionToSelect)
        {
            QuestionInformation selectedQuestion = null;

            List<QuestionInformation> layoutQuestions = new List<QuestionInformation>();
            List<QuestionInformation> questionsToRemove = new List<QuestionInformation>();

            //add all visible layout questions
            foreach (QuestionInformation mqi in paramInfo.ProductSelectionSection.SubQuestions)
            {
                if (mqi.QuestionClass == QuestionClass.LayoutQuestion || mqi.QuestionClass == QuestionClass.CenterStacked || mqi.QuestionClass == QuestionClass.StackingType)
                {
                    questionsToRemove.Add(mqi);
                }
            }

            foreach (QuestionInformation question in questionsToRemove)
            {
                paramInfo.ProductSelectionSection.SubQuestions.Remove(question);
            }

            // Whether NumberWide is included follows ShouldOmitNumberWide for this call's context.
            foreach (QuestionInformation layoutQuestion in BusinessLogicQandA.GetLayoutQuestions(windowSet, ShouldOmitNumberWide(paramInfo), false))
            {
                layoutQuestions.Add(layoutQuestion);
            }

            // Stacking-type and center-stacked questions are added after the layout questions, and
            // only when the app config does not hide stacking rules.
            if (ShouldUseStackingTypeQuestion(paramInfo) && !windowSet.ParadigmPlusAppConfig.HideStackingRules)
            {
                if (paramInfo.SideBySideParams.AllowCustomAlignmentAnswer)
                {
                    layoutQuestions.Add(BusinessLogicQandA.GetStackingTypeQuestion(windowSet));
                }

                if (BusinessLogicStacking.AllowCenterStacked(paramInfo.SideBySideParams.BeforeStackingRulesDisplayed))
                {
                    layoutQuestions.Add(BusinessLogicQandA.GetCenterStackedQuestion(windowSet));
                }
            }

            if (layoutQuestions.Count > 0)
            {
                paramInfo.ProductSelectionSection.SubQuestions.AddRange(layoutQuestions);
            }

            // A known question is found by reference among the rebuilt questions. If none matches,
            // null is returned.
            if (KnownLayoutQuestionToSelect != null)
            {
                foreach (QuestionInformation qi in paramInfo.ProductSelectionSection.SubQuestions)
                {
                    if (qi.Question == KnownLayoutQuestionToSelect)
                    {
                        selectedQuestion = qi;
                        break;
                    }
                }
            }
            else
            {
                // Only unlocked LayoutQuestion entries are candidates, and NumberWide is skipped
                // when asked. With no previous question, the first candidate wins. Otherwise the
                // first candidate with a higher QuestionOrder wins.
                bool cancelCurrentMatch = false;
                foreach (QuestionInformation newQuestion in paramInfo.ProductSelectionSection.SubQuestions)
                {
                    if (newQuestion.QuestionClass == QuestionClass.LayoutQuestion && !newQuestion.IsLocked)
                    {
                        if (skipNumberWideQuestion && (newQuestion.Question.LayoutQuestionType == LayoutQuestionTypes.NumberWide))
                        {
                            continue;
                        }

                        if (previousQuestion == null || cancelCurrentMatch || previousQuestion.Question == null || newQuestion.Question.QuestionOrder > previousQuestion.Question.QuestionOrder)
                        {
                            selectedQuestion = newQuestion;
                            break;
                        }
                        else if ((newQuestion.UniqueIdentifier == previousQuestion.UniqueIdentifier && newQuestion.UniqueIdentifier != Guid.Empty)
                            || (previousQuestion.Question != null && newQuestion.Question.DisplayName == previousQuestion.Question.DisplayName))
                        {
                            if (newQuestion.QuestionType.HasValue && newQuestion.IsUnanswered())
                            {
                                selectedQuestion = newQuestion;
                                break;
                            }
                            else
                            {
                                cancelCurrentMatch = true;
                            }
                        }
                    }
                }
            }
            return selectedQuestion;
        }

        /// <summary>
        /// Rebuilds the product-selection questions for an existing windowset and appends its
        /// layout questions. The question that RefreshLayoutQuestions selects is not used; only the
        /// section is returned.
        /// </summary>
        internal static QuestionSectionInformation ConstructProductSelectionSectionForWindowSet(TreeNodeList currentProductTree, AWindowset windowSet, AWindowGroup windowGroup, MultiBrandDataAccess allDataAccess,
            AddFormBusinessLogic addFormBusinessLogic, CurrentConfiguratorState currentConfiguratorState, BusinessLogicLayoutQuestions layoutQuestionsBusinessLogic, NumericDisplayParameters numericDisplayParameters)
        {
            QuestionSectionInformation productSelectionSection = BusinessLogicQandA.RefreshProductSelectionQuestions(null, currentProductTree, false, false, windowSet, 0, windowGroup, allDataAccess, true, 0, 0);


            // The last rebuilt sub-question becomes the current question passed to
            // RefreshLayoutQuestions.
            int currentQuestionIndex = productSelectionSection.SubQuestions.Count - 1;
            QuestionInformation currentQuestionInfo = productSelectionSection.SubQuestions[currentQuestionIndex];

            QuestionInformation selectedQuestion = RefreshLayoutQuestions(new SelectProductSelectionAnswerParams(addFormBusinessLogic, allDataAccess, true, windowGroup.ParadigmPlusAppConfig,
                currentConfiguratorState, currentProductTree, currentQuestionIndex, currentQuestionInfo, false, layoutQuestionsBusinessLogic,
                numericDisplayParameters, false, productSelectionSection, windowSet, true, null, null, windowSet, windowGroup.WebContext, windowGroup), windowSet, false, currentQuestionInfo, null);

            return productSelectionSection;
        }

        /// <summary>
        /// Builds the answer list for a product-selection question: child tree nodes plus, where
        /// applicable, windowsets and quick codes. It fills selectedAnswer with the first answer
        /// that matches the question's stored answer. It also loads brand marketing text and lets
        /// each brand library override the display properties of windowset and branch answers.
        /// </summary>
        public static AnswerTagList GetAnswersForProductSelectionQuestion(QuestionInformation questionInfo, ref AnswerTag selectedAnswer, List<QuickCode> quickCodes, AWindowGroup windowGroup, MultiBrandDataAccess allDataAccess,
            ParadigmPlusAppConfig configuratorAppConfig, bool inUnitConfigurator, CurrentConfiguratorState currentConfiguratorState, bool productSelectionIsForChangeWorkflow, AddFormBusinessLogic addFormBusinessLogic,
            bool isStacking, bool sideBySideMulling, MullingSiteList mullingSitesForAddWorkflow, MullingSiteList mullingSitesForChangeWorkflow, int selectedWindowsetIndex,
            Dictionary<int, HashSet<int>> restrictToWindowsets, QuestionSectionInformation productSelectionSection)
        {
            List<int> brandsToReturnAllLayoutQuestions = new List<int>();
            // Windowset and quick-code answers for whole brands are gathered for an unanswered
            // window tree node (its own brand first, then the other product-selection brands), for
            // a brand or series-family node, and for the select-brand node when brands do not use
            // separate nodes.
            if (questionInfo.TreeNode == null)
            {
                if (questionInfo.QuestionClass == QuestionClass.WindowTreeNode)
                {
                    brandsToReturnAllLayoutQuestions.Add(questionInfo.BrandID);
                    brandsToReturnAllLayoutQuestions.AddRange(allDataAccess.ProductSelectionBrands.Where(x => x.CurrentBrandID != questionInfo.BrandID).Select(x => x.CurrentBrandID));
                }
            }
            else if (questionInfo.TreeNode.NodeType == TreeNodeType.AVSABrandRootAnswer || questionInfo.TreeNode.NodeType == TreeNodeType.GuidedProductSelectionSeriesFamily)
            {
                brandsToReturnAllLayoutQuestions.Add(questionInfo.BrandID);
            }
            else if (questionInfo.TreeNode.NodeType == TreeNodeType.SelectBrandRootAnswer && !configuratorAppConfig.EachBrandUsesSeparateNodeInProductTree)
            {
                brandsToReturnAllLayoutQuestions.AddRange(allDataAccess.ProductSelectionBrands.Where(x => !x.IsNomenclatureBrand).Select(x => x.CurrentBrandID));
            }

            NormalTreeNode allCombinedNode = null;

            if (brandsToReturnAllLayoutQuestions.Count > 0)
            {
                // A brand whose restriction set is empty is removed. A missing or null set leaves
                // the brand in.
                if (restrictToWindowsets != null)
                {
                    foreach (KeyValuePair<int, HashSet<int>> brandRestriction in restrictToWindowsets)
                    {
                        if (brandRestriction.Value != null && brandRestriction.Value.Count == 0)
                        {
                            brandsToReturnAllLayoutQuestions.Remove(brandRestriction.Key);
                        }
                    }
                }
                if (brandsToReturnAllLayoutQuestions.Count > 0)
                {
                    // The first brand becomes a node with ID 0, and each other brand is added as a
                    // sibling with ID 0. The answer builder reads all of them together.
                    allCombinedNode = new NormalTreeNode();
                    allCombinedNode.BrandID = brandsToReturnAllLayoutQuestions[0];
                    allCombinedNode.ID = 0;
                    foreach (int brandID in brandsToReturnAllLayoutQuestions)
                    {
                        if (brandID != allCombinedNode.BrandID)
                        {
                            NormalTreeNode brandNode = new NormalTreeNode();
                            brandNode.BrandID = brandID;
                            brandNode.ID = 0;
                            allCombinedNode.Siblings.Add(brandNode);
                        }
                    }
                }
            }
            else if (questionInfo.TreeNode != null && questionInfo.TreeNode.NodeType == TreeNodeType.WindowsetOrQuickCode)
            {
                // A windowset-or-quick-code node in the tree supplies its own windowsets and quick
                // codes.
                allCombinedNode = (NormalTreeNode)questionInfo.TreeNode;
            }

            // The current brand is passed only inside the unit configurator; otherwise -1 is
            // passed.
            List<AnswerTag> childrenAnswers = BusinessLogicQandA.GetTreeNodeChildrenAnswers(
                questionInfo, allDataAccess, configuratorAppConfig,
                inUnitConfigurator, inUnitConfigurator ? windowGroup.DataAccess.CurrentBrandID : -1)
                .ToList();

            List<AnswerTag> windowSetsAndQuickCodes = null;

            if (allCombinedNode != null)
            {
                windowSetsAndQuickCodes = BusinessLogicQandA.GetTreeNodeWindowSetAndQuickCodeAnswers(
                    allCombinedNode, currentConfiguratorState, quickCodes, productSelectionIsForChangeWorkflow, addFormBusinessLogic,
                    windowGroup, allDataAccess.All, isStacking, sideBySideMulling, mullingSitesForAddWorkflow, mullingSitesForChangeWorkflow, null, selectedWindowsetIndex, configuratorAppConfig, restrictToWindowsets).ToList();

                // Windowset answers are narrowed by the selected retail category and then by the
                // selected GPS series family.
                FilterWindowsetAnswersByProductCategory(windowSetsAndQuickCodes, productSelectionSection, configuratorAppConfig, allDataAccess);
                FilterWindowsetAnswersByGPS(windowSetsAndQuickCodes, questionInfo, productSelectionSection, allDataAccess);
            }

            // When both lists have entries, they are merged by tree order. With several brands
            // combined and no separate brand nodes, this happens only if every answer belongs to
            // the first child answer's brand; otherwise child answers come first, then windowsets
            // and quick codes.
            bool keepNodesAndWindowsetsSeparate = (windowSetsAndQuickCodes != null && windowSetsAndQuickCodes.Count > 0 && childrenAnswers != null && childrenAnswers.Count > 0);
            if (keepNodesAndWindowsetsSeparate &&
                allCombinedNode != null && allCombinedNode.Siblings.Count > 0 && !configuratorAppConfig.EachBrandUsesSeparateNodeInProductTree)
            {
                int iFirstBrandID = GetBrandForProductTreeAnswer(childrenAnswers.First());

                keepNodesAndWindowsetsSeparate = childrenAnswers.All(x => GetBrandForProductTreeAnswer(x) == iFirstBrandID)
                    && windowSetsAndQuickCodes.All(x => GetBrandForProductTreeAnswer(x) == iFirstBrandID);
            }

            AnswerTagList allAnswerTags = new AnswerTagList();
            if (!keepNodesAndWindowsetsSeparate)
            {
                if (childrenAnswers != null)
                {
                    allAnswerTags.AddRange(childrenAnswers);
                }
                if (windowSetsAndQuickCodes != null)
                {
                    allAnswerTags.AddRange(windowSetsAndQuickCodes);
                }
            }
            else
            {
                foreach (AnswerTag answerTag in BusinessLogicQandA.MergeTreeNodeWindowSetsAndQuickCodesByTreeOrder(windowSetsAndQuickCodes, childrenAnswers))
                {
                    allAnswerTags.Add(answerTag);
                }
            }

            // selectedAnswer is set only when the caller passed null, and the first matching
            // answer wins.
            foreach (AnswerTag answerTag in allAnswerTags)
            {
                if (selectedAnswer == null && BusinessLogicQandA.ProductTreeQuestionAnswerMatches(questionInfo, answerTag))
                {
                    selectedAnswer = answerTag;
                }

                GetBrandMarketingText(questionInfo, allDataAccess.All, answerTag);

                // Display overrides apply to windowset-or-quick-code and branch tree nodes and to
                // windowset images. Answers whose brand has no data access in All are skipped.
                if (answerTag.TreeNode != null && (answerTag.TreeNode.NodeType == TreeNodeType.WindowsetOrQuickCode || answerTag.TreeNode.NodeType == TreeNodeType.Branch) ||
                    (answerTag.ProductTreeImageKind.HasValue && answerTag.ProductTreeImageKind.Value == ProductTreeImageType.WindowSet))
                {
                    int iBrandID = GetBrandForProductTreeAnswer(answerTag);
                    IAppDataAccess settingsDataAccess;
                    if (allDataAccess.All.TryGetValue(iBrandID, out settingsDataAccess))
                    {
                        ((AVSALibrary)settingsDataAccess.GetLibrary()).OverrideAnswerDisplayPropertiesTreeNodeAnswer(new OverrideAnswerDisplayPropertiesTreeNodeAnswerParam(answerTag.TreeNode, answerTag.MarketingText, answerTag.OverriddenProperties));
                        if (answerTag.MarketingTextDefinedRespectingOverrides())
                        {
                            answerTag.MarketingText = answerTag.MarketingTextRespectingOverrides; 
                        }
                    }

                }
            }

            return allAnswerTags;
        }

        /// <summary>
        /// An explicit BrandID on the answer wins, then the tree node's brand. -1 is returned when
        /// neither exists.
        /// </summary>
        private static int GetBrandForProductTreeAnswer(AnswerTag answer)
        {
            if (answer.BrandID.HasValue)
                return answer.BrandID.Value;
            if (answer.TreeNode != null)
                return answer.TreeNode.BrandID;
            return -1;
        }

        /// <summary>
        /// Removes windowset answers that the current retail category does not allow. Category 0
        /// means none is selected, and then nothing is filtered.
        /// </summary>
        private static void FilterWindowsetAnswersByProductCategory(List<AnswerTag> answers, QuestionSectionInformation productSelectionSection,
           ParadigmPlusAppConfig configuratorAppConfig, MultiBrandDataAccess allDataAccess)
        {
            if (answers.Count != 0)
            {
                int categoryID = GetCurrentProductCategoryID(productSelectionSection, configuratorAppConfig);

                if (categoryID != 0)
                {
                    for (int i = answers.Count - 1; i >= 0; i--)
                    {
                        AnswerTag answer = answers[i];

                        if (answer.ProductTreeImageKind.HasValue && answer.ProductTreeImageKind.Value == ProductTreeImageType.WindowSet)
                        {
                            // Windowset answers must carry IntID and BrandID, since both are read
                            // with .Value.
                            if (!FilterProductCategoryWindowset(answer.IntID.Value, answer.BrandID.Value,
                                allDataAccess.All, configuratorAppConfig,
                                categoryID))
                            {
                                answers.RemoveAt(i);
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// When the question's brand is not a nomenclature brand and a GPS series family is
        /// selected, removes NoProductTreeNode answers and windowset answers outside the family's
        /// windowset IDs. Other answers are kept.
        /// </summary>
        private static void FilterWindowsetAnswersByGPS(List<AnswerTag> answers, QuestionInformation questionInfo, QuestionSectionInformation productSelectionSection, MultiBrandDataAccess allDataAccess)
        {
            if (answers.Count != 0)
            {
                GpsSeriesFamilyNodeData selectedSeriesFamily = null;

                if (!allDataAccess.All[questionInfo.BrandID].IsNomenclatureBrand)
                {
                    NormalTreeNode selectedSeriesFamilyNode = GetSelectedSeriesFamilyNode(productSelectionSection);
                    if (selectedSeriesFamilyNode != null)
                    {
                        selectedSeriesFamily = selectedSeriesFamilyNode.Tag as GpsSeriesFamilyNodeData;
                    }
                }

                if (selectedSeriesFamily != null)
                {
                    for (int i = answers.Count - 1; i >= 0; i--)
                    {
                        AnswerTag answer = answers[i];

                        if (answer.ProductTreeImageKind.HasValue && answer.ProductTreeImageKind.Value == ProductTreeImageType.NoProductTreeNode)
                        {
                            answers.RemoveAt(i);
                            continue;
                        }
                        else if (answer.ProductTreeImageKind.HasValue && answer.ProductTreeImageKind.Value == ProductTreeImageType.WindowSet)
                        {
                            if (!selectedSeriesFamily.WindowSetIDs.Contains(answer.IntID.Value))
                            {
                                answers.RemoveAt(i);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the tree node ID of the first selected retail-category answer in the section. It
        /// returns 0 when categories are off, the section is null or no such answer exists.
        /// </summary>
        public static int GetCurrentProductCategoryID(QuestionSectionInformation productSelectionSection, ParadigmPlusAppConfig configuratorAppConfig)
        {
            if (configuratorAppConfig.UseRetailProductCategory && productSelectionSection != null)
            {
                foreach (QuestionInformation question in productSelectionSection.SubQuestions)
                {
                    if (question.TreeNode != null && question.TreeNode.NodeType == TreeNodeType.RetailProductCategoryAnswer)
                    {
                        return question.TreeNode.ID;
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// The assessment group's brand gets the windowsets its product allows. Every other
        /// product-selection brand gets an empty set, which GetProductTree can use to skip that
        /// brand and GetAnswersForProductSelectionQuestion uses to drop it.
        /// </summary>
        public static Dictionary<int, HashSet<int>> GetRestrictToWindowSetsForConfiguredTouchquoteCatalog(MultiBrandDataAccess DataAccessByBrand, AWindowGroup AssessmentWindowGroup, int productId)
        {
            Dictionary<int, HashSet<int>> ProposalLevelTouchQuoteProducts = new Dictionary<int, HashSet<int>>();
            IAppDataAccess CustomTouchQuoteDataAccess = DataAccessByBrand.All[AssessmentWindowGroup.DataAccess.CurrentBrandID];
            ProposalLevelTouchQuoteProducts.Add(AssessmentWindowGroup.DataAccess.CurrentBrandID, CustomTouchQuoteDataAccess.GetTouchQuoteProductWindowsetFiltering(productId));

            foreach (int iBrandID in from x in DataAccessByBrand.ProductSelectionBrands select x.CurrentBrandID)
            {
                if (!ProposalLevelTouchQuoteProducts.ContainsKey(iBrandID))
                {
                    ProposalLevelTouchQuoteProducts.Add(iBrandID, new HashSet<int>());
                }
            }

            return ProposalLevelTouchQuoteProducts;
        }

        /// <summary>
        /// Groups the assessment search results' windowset IDs by brand. It returns null when there
        /// are no results, and a null map means no restriction. When asked, brands without results
        /// get an empty set.
        /// </summary>
        public static Dictionary<int, HashSet<int>> GetRestrictToWindowSetsPerNomenclature(MultiBrandDataAccess DataAccessByBrand, AWindowGroup AssessmentWindowGroup, bool AddEmptyListForBrandsWithoutAnyWindowSets)
        {
            Dictionary<int, HashSet<int>> ProductCodeIDsPerBrand = null;

            NomenclatureSearchResultList searchResults = BusinessLogicNomenclature.GetNomenclatureSearchResults(DataAccessByBrand, AssessmentWindowGroup, -1, false, NomenclatureRoles.Assessment);
            if (searchResults != null && searchResults.Count > 0)
            {
                ProductCodeIDsPerBrand = new Dictionary<int, HashSet<int>>();
                foreach (NomenclatureSearchResult productCode in searchResults)
                {
                    int iBrandID = productCode.BrandID;
                    HashSet<int> iProductIDs;
                    if (!ProductCodeIDsPerBrand.TryGetValue(iBrandID, out iProductIDs))
                    {
                        iProductIDs = new HashSet<int>();
                        ProductCodeIDsPerBrand[iBrandID] = iProductIDs;
                    }
                    iProductIDs.Add(productCode.WindowSetID);
                }
                // Pn 47782 - Need to include brands with "no windows" - that are waiting for an assessment.
                if (AddEmptyListForBrandsWithoutAnyWindowSets)
                {
                    foreach (int iBrandID in from x in DataAccessByBrand.ProductSelectionBrands
                                             select x.CurrentBrandID)
                    {
                        if (!ProductCodeIDsPerBrand.ContainsKey(iBrandID))
                        {
                            ProductCodeIDsPerBrand[iBrandID] = new HashSet<int>();
                        }
                    }
                }
            }

            return ProductCodeIDsPerBrand;
        }

        /// <summary>
        /// Returns 0 when no GPS leaf is selected. GetProductTree acts on the ID only when it is
        /// above 0.
        /// </summary>
        public static int GetSelectedGuidedProductSelectionLeafNodeID(QuestionSectionInformation productSelectionSection)
        {
            TreeNode selectedGps = GetSelectedGuidedProductSelectionLeafNode(productSelectionSection);
            if (selectedGps != null)
            {
                return selectedGps.ID;
            }
            return 0;
        }

        /// <summary>
        /// Returns the tree node of the first sub-question whose answer is a
        /// GuidedProductSelectionLeaf, or null.
        /// </summary>
        internal static NormalTreeNode GetSelectedGuidedProductSelectionLeafNode(QuestionSectionInformation productSelectionSection)
        {
            if (productSelectionSection != null)
            {
                foreach (QuestionInformation question in productSelectionSection.SubQuestions)
                {
                    if (question.TreeNode != null && question.TreeNode.NodeType == TreeNodeType.GuidedProductSelectionLeaf)
                    {
                        return question.TreeNode as NormalTreeNode;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the tree node of the first sub-question whose answer is a GPS series family, or
        /// null. Its Tag holds the family's windowset IDs.
        /// </summary>
        public static NormalTreeNode GetSelectedSeriesFamilyNode(QuestionSectionInformation productSelectionSection)
        {
            if (productSelectionSection != null)
            {
                foreach (QuestionInformation question in productSelectionSection.SubQuestions)
                {
                    if (question.TreeNode != null && question.TreeNode.NodeType == TreeNodeType.GuidedProductSelectionSeriesFamily)
                    {
                        return question.TreeNode as NormalTreeNode;
                    }
                }
            }

            return null;
        }

        #endregion

        /// <summary>
        /// Lists the UniqueID of every node in the breadth-first order of GetFlattenedTree, so
        /// SetUniqueIdentifiers can reapply them by position.
        /// </summary>
        public static List<Guid> GetUniqueIdentifiers(TreeNodeList tree)
        {
            List<TreeNode> flattenedTree = GetFlattenedTree(tree);

            List<Guid> uniqueIdentifiers = new List<Guid>(flattenedTree.Count);

            foreach (TreeNode node in flattenedTree)
            {
                uniqueIdentifiers.Add(node.UniqueID);
            }

            return uniqueIdentifiers;
        }

        /// <summary>
        /// Reassigns identifiers by position in the same breadth-first order. Nodes past the end of
        /// the list get new GUIDs. Example: 3 identifiers on a 5-node tree set the first three and
        /// give the last two fresh ones.
        /// </summary>
        public static void SetUniqueIdentifiers(TreeNodeList tree, List<Guid> identifiers)
        {
            List<TreeNode> flattenedTree = GetFlattenedTree(tree);

            for (int i = 0; i < flattenedTree.Count; i++)
            {
                if (i < identifiers.Count)
                {
                    flattenedTree[i].UniqueID = identifiers[i];
                }
                else
                {
                    flattenedTree[i].UniqueID = Guid.NewGuid();
                }
            }
        }

        /// <summary>
        /// Breadth-first walk over nodes and their siblings. Each node's siblings are queued right
        /// after it, and children are queued when a NormalTreeNode is dequeued.
        /// </summary>
        private static List<TreeNode> GetFlattenedTree(TreeNodeList tree)
        {
            Queue<TreeNode> nodes = new Queue<TreeNode>();

            EnqueueNodesAndSiblings(tree, nodes);

            List<TreeNode> flattenedTree = new List<TreeNode>();

            while (nodes.Count != 0)
            {
                TreeNode current = nodes.Dequeue();

                flattenedTree.Add(current);

                NormalTreeNode normalTreeNode = current as NormalTreeNode;
                if (normalTreeNode != null)
                {
                    EnqueueNodesAndSiblings(normalTreeNode.Children, nodes);
                }
            }

            return flattenedTree;
        }

        /// <summary>
        /// Recurses into Siblings, so a sibling's own siblings are queued as well. A null list
        /// queues nothing.
        /// </summary>
        private static void EnqueueNodesAndSiblings(IList nodes, Queue<TreeNode> queue)
        {
            if (nodes != null)
            {
                foreach (TreeNode node in nodes)
                {
                    queue.Enqueue(node);

                    EnqueueNodesAndSiblings(node.Siblings, queue);
                }
            }
        }

        /// <summary>
        /// Sets marketing text only on brand-root answers. Under a retail-category question the
        /// category's node ID is used, and otherwise -1 is passed. Null arguments or an answer
        /// without a tree node return at once.
        /// </summary>
        private static void GetBrandMarketingText(QuestionInformation questionInfo, Dictionary<int, IAppDataAccess> allDataAccess, AnswerTag answerTag)
        {
            if (questionInfo == null || answerTag == null || answerTag.TreeNode == null)
                return;

            string sOrderByClause = "ORDER BY DisplayOrder";

            if (questionInfo.TreeNode != null)
            {
                if (questionInfo.TreeNode.NodeType == TreeNodeType.RetailProductCategoryAnswer &&
                    answerTag.TreeNode.NodeType == TreeNodeType.AVSABrandRootAnswer)
                {
                    answerTag.MarketingText = allDataAccess[answerTag.TreeNode.BrandID].LoadMarketingTextForNode(questionInfo.TreeNode.ID, InTreeTypes.QuickCode, sOrderByClause);
                }
                else if (questionInfo.TreeNode.NodeType != TreeNodeType.RetailProductCategoryAnswer &&
                    answerTag.TreeNode.NodeType == TreeNodeType.AVSABrandRootAnswer)
                {
                    answerTag.MarketingText = allDataAccess[answerTag.TreeNode.BrandID].LoadMarketingTextForNode(-1, InTreeTypes.QuickCode, sOrderByClause);
                }
            }
            else if (answerTag.TreeNode.NodeType == TreeNodeType.AVSABrandRootAnswer)
            {
                answerTag.MarketingText = allDataAccess[answerTag.TreeNode.BrandID].LoadMarketingTextForNode(-1, InTreeTypes.QuickCode, sOrderByClause);
            }
        }

        /// <summary>
        /// Keeps a windowset unless its brand is a known non-nomenclature brand, a category is
        /// selected and the brand has no RetailProductCategory setting. In that case it is kept
        /// only if the brand's mapping for the category lists the windowset.
        /// </summary>
        private static bool FilterProductCategoryWindowset(int windowSetID, int brandID, Dictionary<int, IAppDataAccess> allDataAccess, ParadigmPlusAppConfig configuratorAppConfig, int currentCategoryID)
        {
            bool result = true;

            if (brandID >= 0 && !ItemBusinessLogic.IsNomenclatureBrand(configuratorAppConfig.Brands, brandID)
                && currentCategoryID > 0 && string.IsNullOrEmpty(allDataAccess[brandID].LoadConfiguratorSettingsValue("RetailProductCategory")))
            {
                result = false;

                Dictionary<int, List<RetailProductCategoryMapping>> oMappings = allDataAccess[brandID].GetRetailProductCategoryMappings();

                if (oMappings.ContainsKey(currentCategoryID) && oMappings[currentCategoryID].Any(x => x.WindowSetID == windowSetID))
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// The brand display name is translated through the data access under key 0 when one
        /// exists. "Unknown" is returned for a brand not in the config.
        /// </summary>
        private string GetBrandDisplayName(int brandID)
        {
            Brand oBrand = m_oAppConfig.Brands.Find(brandID);
            if (oBrand != null)
            {
                if (m_dctDataAccess.All.ContainsKey(0))
                    return m_dctDataAccess.All[0].TranslateMessage(oBrand.DisplayName, brandID.ToString(), TranslationTables.Brand, "DisplayName");
                else
                    return oBrand.DisplayName;
            }
            return "Unknown";
        }

        /// <summary>
        /// Wraps a brand's top-level nodes in an AVSABrandRootAnswer node. It re-parents those
        /// nodes to the new node and copies them into a new Children list. Brand info-link fields
        /// are copied from the config and, when key 0 exists, translated.
        /// </summary>
        private NormalTreeNode CreateBrandTreeNode(int BrandID, string DisplayName, TreeNodeList Children, bool useBrandIDAsTreeID)
        {
            NormalTreeNode BrandNode = new NormalTreeNode();
            BrandNode.NodeType = TreeNodeType.AVSABrandRootAnswer;
            // The ID has to be unique when the tree is passed to Braberen. Without brand IDs,
            // every brand node shares -1.
            if (useBrandIDAsTreeID)
            {
                // ID has to be unique when passing it to braberen.
                BrandNode.ID = BrandID;
            }
            else
            {
                BrandNode.ID = -1;
            }
            BrandNode.BrandID = BrandID;
            BrandNode.DisplayName = DisplayName;
            // Setting Parent changes the passed nodes themselves, which is why GetProductTree
            // passes clones when the originals must keep their parent.
            foreach (TreeNode treeNode in Children)
            {
                treeNode.Parent = BrandNode;
            }
            BrandNode.Children = new ArrayList(Children);

            Brand oBrand = m_oAppConfig.Brands.Find(BrandID);
            BrandNode.AnswerInfoLink.CopyFrom(oBrand);
            BrandNode.ImageRelativePath = oBrand == null ? null : oBrand.ProductTreeImageLocation;

            if (m_dctDataAccess.All.ContainsKey(0))
            {
                IAppDataAccess settingsDataAccess = m_dctDataAccess.All[0];
                //get info link properties added with multi-language.
                BrandNode.AnswerInfoLink.InfoLinkIconURL = settingsDataAccess.TranslateMessage(oBrand.InfoLinkIconURL, BrandID.ToString(), TranslationTables.Brand, "InfoLinkIconURL");
                BrandNode.AnswerInfoLink.InfoLinkToolTipMessage = settingsDataAccess.TranslateMessage(oBrand.InfoLinkToolTipMessage, BrandID.ToString(), TranslationTables.Brand, "InfoLinkToolTipMessage");
                BrandNode.AnswerInfoLink.InfoLinkURL = settingsDataAccess.TranslateMessage(oBrand.InfoLinkURL, BrandID.ToString(), TranslationTables.Brand, "InfoLinkURL");
            }

            return BrandNode;
        }

        /// <summary>
        /// Creates the select-brand node with ID -2. The prior top level becomes its children,
        /// re-parented to it. It takes the configured name or the resource text, and the first
        /// product-selection brand's ID.
        /// </summary>
        private NormalTreeNode CreateSelectBrandsTreeNode(TreeNodeList Children)
        {
            NormalTreeNode BrandNode = new NormalTreeNode();
            BrandNode.NodeType = TreeNodeType.SelectBrandRootAnswer;
            BrandNode.ID = -2;
            if (String.IsNullOrEmpty(m_oAppConfig.SelectByBrandAnswerName))
                BrandNode.DisplayName = Resources.Strings.SelectABrand;
            else
                BrandNode.DisplayName = m_oAppConfig.SelectByBrandAnswerName;
            BrandNode.ImageRelativePath = m_oAppConfig.SelectByBrandAnswerImageFile;
            foreach (TreeNode treeNode in Children)
            {
                treeNode.Parent = BrandNode;
            }
            BrandNode.Children = new ArrayList(Children);
            BrandNode.BrandID = m_dctDataAccess.FirstProductSelectionBrandID;
            return BrandNode;
        }

        /// <summary>
        /// Returns true as soon as any non-nomenclature product-selection brand maps to the
        /// version.
        /// </summary>
        private bool DoesMappingExistToGpsNomenclature(NomenclatureVersion version)
        {
            foreach (IAppDataAccess dataAccess in m_dctDataAccess.ProductSelectionBrands)
            {
                try
                {
                    if (dataAccess.IsNomenclatureBrand)
                    {
                        continue;
                    }

                    if (dataAccess.BrandContainsMappingToNomenclatureVersion(version))
                    {
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    this.CreateLogger();

                    if (m_oDebugLog != null)
                        m_oDebugLog.PostMessage(ex);

                    // An exception from any brand logs it and returns false at once, without
                    // checking the remaining brands.
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// True only when the tag's tree node is a NormalTreeNode whose Tag is exactly
        /// GpsRootNodeData. A subclass of it does not count.
        /// </summary>
        public static bool IsSelectedAnswerGPS(AnswerTag answerTag)
        {
            bool result = false;
            if (answerTag != null && answerTag.TreeNode is NormalTreeNode)
            {
                if (answerTag.TreeNode.Tag != null)
                {
                    if (answerTag.TreeNode.Tag.GetType() == typeof(GpsRootNodeData))
                    {
                        result = true;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Expands a nomenclature root for GPS. Each leaf gets the answer groups of itself and its
        /// ancestors. Each non-nomenclature brand's mappings matching a leaf are grouped by series
        /// family, and a restricted clone of that brand's node is attached under the leaf per
        /// family. Branches that end with no series family are then pruned.
        /// </summary>
        internal static void MakeGuidedProductSelectionNodesForTree(MultiBrandDataAccess dataAccess, NormalTreeNode rootNode, NomenclatureVersion version, TreeNodeList mainTree)
        {
            // The table from tree node to answer groups comes from the data access of the root
            // node's brand, keyed by the version's backend name.
            var treeNodesToAnswerIDs = dataAccess.All[rootNode.BrandID].GetTreeNodesToAnswerIDsForVersion(version.VersionBackendName);

            Dictionary<int, NomenclatureTreeNodeAnswerGroups> combinedNomenclatureTreeMappings = new Dictionary<int, NomenclatureTreeNodeAnswerGroups>();
            List<NomenclatureTreeNodeAnswerGroups> currentAnswerGroups = new List<NomenclatureTreeNodeAnswerGroups>();

            // GetLeafNodesFromTree returns only the leaves that have answer groups and records
            // their combined groups, so the dictionary lookup below cannot miss for any returned
            // leaf.
            var leafNodes = GetLeafNodesFromTree(rootNode, treeNodesToAnswerIDs, currentAnswerGroups, combinedNomenclatureTreeMappings);

            bool succeeded = false;
            StringBuilder allErrors = new StringBuilder();
            foreach (IAppDataAccess productSelection in dataAccess.ProductSelectionBrands)
            {
                try
                {
                    if (productSelection.IsNomenclatureBrand)
                    {
                        continue;
                    }
                    // Only brand nodes in mainTree whose BrandID equals this brand are used. The
                    // break after the first match stops after that node.
                    foreach (NormalTreeNode productBrandNode in mainTree.Where(x => x.NodeType == TreeNodeType.AVSABrandRootAnswer))
                    {
                        if (productBrandNode.BrandID == productSelection.CurrentBrandID)
                        {
                            List<GpsWindowSetMapping> mappings = productSelection.GetGuidedProductSelectionMappingsForVersion(version);
                            // A brand with no mappings for the version adds nothing but still
                            // counts as a success.
                            if (mappings.Count == 0)
                            {
                                break;
                            }
                            foreach (NormalTreeNode aVSALeafNode in leafNodes)
                            {
                                NomenclatureTreeNodeAnswerGroups answerGroups = combinedNomenclatureTreeMappings[aVSALeafNode.ID];
                                Dictionary<int, HashSet<int>> productTreeNodesForThisGpsLeafNode = new Dictionary<int, HashSet<int>>();
                                Dictionary<int, HashSet<int>> windowSetsForThisGpsLeafNode = new Dictionary<int, HashSet<int>>();

                                // A mapping applies to a leaf when IsMappingForLeafNode accepts
                                // its answer IDs.
                                var applicableMappings = mappings.Where(x => IsMappingForLeafNode(answerGroups, x));

                                foreach (var applicableMapping in applicableMappings)
                                {
                                    HashSet<int> productTreeIDsForThisSeriesFamily;
                                    if (!productTreeNodesForThisGpsLeafNode.TryGetValue(applicableMapping.SeriesFamilyID, out productTreeIDsForThisSeriesFamily))
                                    {
                                        productTreeIDsForThisSeriesFamily = new HashSet<int>();
                                        productTreeNodesForThisGpsLeafNode.Add(applicableMapping.SeriesFamilyID, productTreeIDsForThisSeriesFamily);

                                    }
                                    productTreeIDsForThisSeriesFamily.Add(applicableMapping.BrandProductTreeNodeID);

                                    HashSet<int> windowSetIDsForThisSeriesFamily;
                                    if (!windowSetsForThisGpsLeafNode.TryGetValue(applicableMapping.SeriesFamilyID, out windowSetIDsForThisSeriesFamily))
                                    {
                                        windowSetIDsForThisSeriesFamily = new HashSet<int>();
                                        windowSetsForThisGpsLeafNode.Add(applicableMapping.SeriesFamilyID, windowSetIDsForThisSeriesFamily);
                                    }
                                    windowSetIDsForThisSeriesFamily.Add(applicableMapping.WindowSetID);
                                }
                                foreach (var seriesFamily in productTreeNodesForThisGpsLeafNode)
                                {
                                    int seriesFamilyID = seriesFamily.Key;
                                    HashSet<int> validMappedNodes = seriesFamily.Value;
                                    // The clone keeps only the mapped product-tree nodes. It
                                    // becomes a series-family child of the leaf when it kept
                                    // children or when mapping ID 0 is present.
                                    NormalTreeNode clonedRootNode = productBrandNode.Clone(validMappedNodes);
                                    if ((clonedRootNode.Children != null && clonedRootNode.Children.Count > 0) || validMappedNodes.Contains(0))
                                    {
                                        clonedRootNode.NodeType = TreeNodeType.GuidedProductSelectionSeriesFamily;
                                        Template seriesFamilyTemplate = productSelection.GetSeriesFamily(seriesFamilyID);
                                        clonedRootNode.DisplayName = seriesFamilyTemplate.DisplayName;
                                        clonedRootNode.ImageRelativePath = seriesFamilyTemplate.ImagePath;
                                        // The Tag records the family and its windowset IDs, which
                                        // FilterWindowsetAnswersByGPS later uses to narrow
                                        // windowset answers.
                                        clonedRootNode.Tag = new GpsSeriesFamilyNodeData() { SeriesFamilyID = seriesFamilyID, SeriesFamilyBackendName = seriesFamilyTemplate.BackendName, WindowSetIDs = windowSetsForThisGpsLeafNode[seriesFamilyID] };
                                        clonedRootNode.Parent = aVSALeafNode;
                                        if (aVSALeafNode.Children == null)
                                        {
                                            aVSALeafNode.Children = new ArrayList();
                                        }
                                        aVSALeafNode.Children.Add(clonedRootNode);
                                    }
                                }
                            }
                            break;
                        }
                    }
                    succeeded = true;
                }
                catch (Exception e)
                {
                    allErrors.AppendLine(string.Format("Brand {0}: ", productSelection.CurrentBrandID.ToString()) + ConfiguratorUtilities.FindMessageIgnoringTargetInvocations(e));
                }
            }

            // As in GetProductTree, errors are thrown only when no brand succeeded.
            if (!succeeded && allErrors.Length > 0)
                throw new Exception("The following errors have occured: " + Environment.NewLine + allErrors.ToString());

            // Pruning runs after all brands, so a leaf is removed only when no brand gave it a
            // series family.
            FilterGuidedProductSelectionTree(rootNode);
        }

        /// <summary>
        /// Every answer group must share at least one answer ID with the mapping; groups are ANDed
        /// and IDs within a group ORed. Example: groups {a, b} and {c} accept mapping IDs {b, c}
        /// but reject {a}. A leaf with no groups accepts nothing.
        /// </summary>
        public static bool IsMappingForLeafNode(NomenclatureTreeNodeAnswerGroups combinedMappingsForLeafNode, GpsWindowSetMapping mapping)
        {
            if (combinedMappingsForLeafNode.Count == 0)
            {
                return false;
            }

            bool mappingIsForNode = true;

            foreach (NomenclatureTreeNodeAnswers answerGroup in combinedMappingsForLeafNode)
            {
                bool answerMatchesOneInGroup = false;

                foreach (Guid answerID in answerGroup)
                {
                    if (mapping.AnswerIDs.Contains(answerID))
                    {
                        answerMatchesOneInGroup = true;
                        break;
                    }
                }
                if (!answerMatchesOneInGroup)
                {
                    mappingIsForNode = false;
                    break;
                }
            }
            return mappingIsForNode;
        }

        /// <summary>
        /// Removes every branch that holds no series-family node. Series-family nodes are kept as
        /// they are, and other nodes are kept only while they still have children after their own
        /// pruning.
        /// </summary>
        private static void FilterGuidedProductSelectionTree(NormalTreeNode node)
        {
            if (node.Children != null)
            {
                // Walks backwards because children are removed by index inside the loop.
                for (int i = node.Children.Count - 1; i >= 0; i--)
                {
                    NormalTreeNode child = node.Children[i] as NormalTreeNode;

                    if (child.NodeType != TreeNodeType.GuidedProductSelectionSeriesFamily)
                    {
                        FilterGuidedProductSelectionTree(child);

                        if (child.Children == null || child.Children.Count == 0)
                        {
                            node.Children.RemoveAt(i);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first walk that pushes a node's answer groups onto currentAnswerGroups while its
        /// subtree is visited and pops them afterwards. So each leaf sees its own groups plus those
        /// of its ancestors, in root-to-leaf order.
        /// </summary>
        private static List<NormalTreeNode> GetLeafNodesFromTree(NormalTreeNode node, Dictionary<int, NomenclatureTreeNodeAnswerGroups> treeNodesToAnswerGroups,
            List<NomenclatureTreeNodeAnswerGroups> currentAnswerGroups, Dictionary<int, NomenclatureTreeNodeAnswerGroups> combinedLeafNodeMappings)
        {
            bool mappingAdded = false;
            if (treeNodesToAnswerGroups.ContainsKey(node.ID))
            {
                currentAnswerGroups.Add(treeNodesToAnswerGroups[node.ID]);
                mappingAdded = true;
            }

            List<NormalTreeNode> nodeList = new List<NormalTreeNode>();

            if (node.Children == null || node.Children.Count == 0)
            {
                // Every leaf is retyped as a GPS leaf, but only leaves with at least one group are
                // recorded and returned.
                node.NodeType = TreeNodeType.GuidedProductSelectionLeaf;

                if (currentAnswerGroups.Count > 0)
                {
                    NomenclatureTreeNodeAnswerGroups allGroups = new NomenclatureTreeNodeAnswerGroups();

                    foreach (NomenclatureTreeNodeAnswerGroups group in currentAnswerGroups)
                        allGroups.AddRange(group);

                    // Each returned leaf is added once under its ID, with the groups flattened
                    // into one list.
                    combinedLeafNodeMappings.Add(node.ID, allGroups);
                    nodeList.Add(node);
                }
            }
            else
            {
                foreach (TreeNode child in node.Children)
                {
                    nodeList.AddRange(GetLeafNodesFromTree(child as NormalTreeNode, treeNodesToAnswerGroups, currentAnswerGroups, combinedLeafNodeMappings));
                }
            }
            // Removing the group this node added restores the list for its siblings.
            if (mappingAdded)
            {
                currentAnswerGroups.RemoveAt(currentAnswerGroups.Count - 1);
            }

            return nodeList;
        }

        /// <summary>
        /// The log is created once. If creating it fails, no further attempts are made, and a
        /// missing Braberen object means no log.
        /// </summary>
        private void CreateLogger()
        {
            try
            {
                // Creation is attempted only when an application object exists, no log exists yet
                // and no earlier attempt has failed.
                if (m_BraberenAppObject != null && m_oDebugLog == null && !m_bLogCreationFailed)
                    m_oDebugLog = new LogUtility(m_BraberenAppObject.AppPath, "ConfiguratorBusinessLogic.log", true, 14);
            }
            catch
            {
                m_bLogCreationFailed = true;
            }
        }
    }
}
