/*
 * Wraps a WPF tree that shows a product hierarchy fetched through ItemBusinessLogic. Each
 * Initialize variant builds a TreeNodeList, then LoadTree rebuilds the TreeViewItems, tagging each
 * with a TreeNodeData that holds its ID, BrandID, node type and siblings, and may expand
 * everything depending on configuration. Selection changes raise HandleSelectedItem for non-Item
 * nodes and record the last selection so RestoreLastSelected can find the node again through
 * FindTreeNode. Return raises EnterSelectedItem, and pressing the left mouse button on an Item
 * node starts a Windows Forms drag through DragDropControl. The handlers cast each node's Tag to
 * TreeNodeData, so the tree must be filled only by LoadTree.
 */
using ZALDETIA.ApplicationObject;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.ParadigmPlus.BusinessLogic;
using ZALDETIA.ParadigmPlus.Data;
using ZALDETIA.CommonLibrary.ProductGroups;
using System.Linq;

namespace ZALDETIA.SeldaVex.UI
{
    public class ProductTreeViewControl : TreeViewExtendedWPF
    {
        /// <summary>
        /// Receives the selected node's data and its TreeViewItem; SetNoTreeNodeAsSelected calls it
        /// with both arguments null.
        /// </summary>
        public delegate void OnSelectedItemHandler(TreeNodeData oTreeNodeData, System.Windows.Controls.TreeViewItem TreeNode);

        /// <summary>
        /// Raised for Branch and TreeNode selections but not for Item (window set) nodes, and with
        /// nulls when the selection is cleared.
        /// </summary>
        public event OnSelectedItemHandler HandleSelectedItem;

        /// <summary>
        /// Raised when Return is pressed in the tree, with this control as sender and the original
        /// key arguments.
        /// </summary>
        public event System.Windows.Input.KeyEventHandler EnterSelectedItem;

        /// <summary>
        /// When non-null, pressing on an Item node starts a drag carrying its TreeNodeData; when
        /// null, no drag ever starts.
        /// </summary>
        public System.Windows.Forms.Control DragDropControl
        {
            get;
            set;
        }

        /// <summary>
        /// Result of the most recent Initialize call; LoadTree reads it to build the visible items.
        /// </summary>
        TreeNodeList treeNodes;

        ItemBusinessLogic m_oItemBusinessLogic = null;

        /// <summary>
        /// Identify the last selected node for RestoreLastSelected; both stay -1 until a node is
        /// first selected.
        /// </summary>
        int m_iLastSelectedTreeID = -1;
        int m_iLastSelectedBrandID = -1;

        ParadigmPlusAppConfig m_oAppConfig = null;

        TreeNodeDataTypes m_eLastSelectedDataType;

        /// <summary>
        /// Uses the Preview (tunneling) mouse event so the handler sees the press before the
        /// clicked item handles it.
        /// </summary>
        public ProductTreeViewControl()
        {
            this.BaseTreeViewControl.KeyDown += new System.Windows.Input.KeyEventHandler(this.ItemWindowTreeView_KeyDown);
            this.BaseTreeViewControl.SelectedItemChanged += new System.Windows.RoutedPropertyChangedEventHandler<object>(this.ItemWindowTreeView_SelectedItemChanged);

            this.BaseTreeViewControl.PreviewMouseLeftButtonDown += ItemWindowTreeView_MouseLeftButtonDown;
        }

        void ItemWindowTreeView_SelectedItemChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<object> e)
        {
            // Every item is a TreeViewItem created by LoadTree, so the cast holds; SelectedItem is
            // null after the selection is cleared, and then nothing is recorded.
            System.Windows.Controls.TreeViewItem oTVI = (System.Windows.Controls.TreeViewItem)this.BaseTreeViewControl.SelectedItem;
            if (oTVI != null)
            {
                TreeNodeData oTND = (TreeNodeData)oTVI.Tag;
                if (oTND.TreeNodeDataType != TreeNodeDataTypes.Item) //for performance, don't execute logic when item is hovered
                {
                    if (this.HandleSelectedItem != null)
                    {
                        this.HandleSelectedItem(oTND, oTVI);
                    }
                }

                // Recorded for every node type, including Item, so RestoreLastSelected can
                // reselect a window set even though no HandleSelectedItem event was raised for it.
                m_iLastSelectedTreeID = oTND.ID;
                m_iLastSelectedBrandID = oTND.BrandID;
                m_eLastSelectedDataType = oTND.TreeNodeDataType;
            }
        }

        void ItemWindowTreeView_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                if (this.EnterSelectedItem != null)
                {
                    this.EnterSelectedItem(this, e);
                }
            }
        }

        /// <summary>
        /// Builds the business logic and loads the tree for the given token name; a null result
        /// leaves the currently shown items untouched, since LoadTree, which clears them, is
        /// skipped.
        /// </summary>
        public void Initialize(MultiBrandDataAccess dctDataAccess, ParadigmPlusAppConfig AppConfig, bool LoadWindowsetsIntoTree, string sToken, bool PruneTreeNodesWithoutWindowsets)
        {
            m_oAppConfig = AppConfig;

            m_oItemBusinessLogic = new ItemBusinessLogic(dctDataAccess, m_oAppConfig, null);
            // Only the token name and the two flags vary here; the remaining arguments are fixed
            // values.
            treeNodes =
                m_oItemBusinessLogic.GetProductTree(sToken, LoadWindowsetsIntoTree, PruneTreeNodesWithoutWindowsets, false, null, false, false, -1);
            
            if (treeNodes != null)
            {
                LoadTree();
                if (m_oAppConfig.ExpandProductTree)
                {
                    ExpandAll();
                }
            }
        }

        void ExpandAll()
        {
            foreach (System.Windows.Controls.TreeViewItem TreeNode in this.BaseTreeViewControl.Items)
            {
                ExpandAll(TreeNode);
            }
        }

        /// <summary>
        /// Depth-first: sets IsExpanded on this item, then on every descendant.
        /// </summary>
        void ExpandAll(System.Windows.Controls.TreeViewItem TreeNode)
        {
            TreeNode.IsExpanded = true;
            foreach (System.Windows.Controls.TreeViewItem oSubTN in TreeNode.Items)
            {
                ExpandAll(oSubTN);
            }
        }

        /// <summary>
        /// Wraps the data access in a MultiBrandDataAccess and turns the token ID into its node
        /// name, then delegates to the string-token overload, which also stores the config.
        /// </summary>
        public void Initialize(IAppDataAccess oIDA, ParadigmPlusAppConfig AppConfig, bool LoadWindowsetsIntoTree, int TokenID, bool PruneTreeNodesWithoutWindowsets)
        {
            Initialize(new MultiBrandDataAccess(oIDA),
                      AppConfig, LoadWindowsetsIntoTree,
                      oIDA.GetTokenNodeName(TokenID),
                      PruneTreeNodesWithoutWindowsets);
        }

        /// <summary>
        /// With nLowerWSID of -1 the list is empty, so LoadTree clears the tree and TreeIsEmpty
        /// becomes true. Expansion here is the inverse of Initialize: everything is expanded unless
        /// CompressTreeOnCustomItems is set.
        /// </summary>
        public void InitializeCustom(IAppDataAccess oIDA, int nLowerWSID, ParadigmPlusAppConfig AppConfig, bool LoadWindowsetsIntoTree, CustomLocation location, bool Opp,int TokenID)
        {
            m_oItemBusinessLogic = new ItemBusinessLogic(
                new MultiBrandDataAccess(oIDA),
                AppConfig, null);

            if (nLowerWSID == -1)
            {
                treeNodes = new TreeNodeList();
            }
            else
            {
                treeNodes = m_oItemBusinessLogic.GetProductTreeForCustomMullingGrid(oIDA, nLowerWSID, LoadWindowsetsIntoTree, location, Opp,TokenID);
            }
            if (treeNodes != null)
            {
                LoadTree();
                if (!AppConfig.CompressTreeOnCustomItems)
                {
                    ExpandAll();
                }
            }

        }

        /// <summary>
        /// Same load-and-expand steps as InitializeCustom, but the tree is built from the lower
        /// window set ID without a custom location.
        /// </summary>
        public void InitializeFromLowerWSID(IAppDataAccess oIDA, int nLowerWSID, ParadigmPlusAppConfig AppConfig, bool LoadWindowsetsIntoTree,int TokenID)
        {
            m_oItemBusinessLogic = new ItemBusinessLogic(
                new MultiBrandDataAccess(oIDA),
                AppConfig, null);

            treeNodes = m_oItemBusinessLogic.GetProductTreeInitializeFromLowerWSID(oIDA, nLowerWSID, LoadWindowsetsIntoTree,TokenID);

            if (treeNodes != null)
            {
                LoadTree();
                if (!AppConfig.CompressTreeOnCustomItems)
                {
                    ExpandAll();
                }
            }

        }

        public void InitializeFromInclusionFilters(IAppDataAccess oIDA, StackingInclusionFilterList Filters, ParadigmPlusAppConfig AppConfig, bool LoadWindowsetsIntoTree,int TokenID)
        {
            m_oItemBusinessLogic = new ItemBusinessLogic(
                new MultiBrandDataAccess(oIDA),
                AppConfig, null);

            // The tree comes from the static filter-based builder rather than from the instance
            // created just above.
            treeNodes = ItemBusinessLogic.GetProductTreeFromInclusionFilters(oIDA, Filters, LoadWindowsetsIntoTree, TokenID, null);

            if (treeNodes != null)
            {
                LoadTree();
                if (!AppConfig.CompressTreeOnCustomItems)
                {
                    ExpandAll();
                }
            }

        }

        /// <summary>
        /// Clears every existing item, then adds one item per top-level entry, each treated as a
        /// NormalTreeNode; window sets can therefore appear only below the top level, through
        /// LoadTreeChildren.
        /// </summary>
        void LoadTree()
        {
            this.BaseTreeViewControl.Items.Clear();
            System.Windows.Controls.TreeViewItem oTN;
            foreach (NormalTreeNode otnnOrdinaryNode in treeNodes)
            {
                oTN = new System.Windows.Controls.TreeViewItem();
                oTN.Header = otnnOrdinaryNode.DisplayName;

                TreeNodeData oTND = new TreeNodeData();
                oTND.ID = otnnOrdinaryNode.ID;

                // A Token node becomes Branch; any other NodeType becomes TreeNode.
                oTND.TreeNodeDataType =
                    (otnnOrdinaryNode.NodeType == TreeNodeType.Token) ?
                    TreeNodeDataTypes.Branch :
                    TreeNodeDataTypes.TreeNode;

                oTND.ImageRelativePath = otnnOrdinaryNode.ImageRelativePath;
                oTND.BrandID = otnnOrdinaryNode.BrandID;
                oTND.TreeIcon = otnnOrdinaryNode.TreeIcon;
                oTND.AddSiblings(otnnOrdinaryNode.Siblings);

                oTN.Tag = oTND;
                this.BaseTreeViewControl.Items.Add(oTN);
                if (otnnOrdinaryNode.Children != null)
                {
                    LoadTreeChildren(otnnOrdinaryNode, oTN);
                }
            }
        }

        /// <summary>
        /// Recurses through the children: NormalTreeNode entries become Branch or TreeNode items
        /// and are descended into, WindowSetTreeNode entries become leaf Item nodes keyed by
        /// WindowSetID with no image path, and any other TreeNode subtype is skipped.
        /// </summary>
        void LoadTreeChildren(ZALDETIA.ParadigmPlus.Data.NormalTreeNode oParent, System.Windows.Controls.TreeViewItem ParentNode)
        {
            System.Windows.Controls.TreeViewItem oTN;
            foreach (TreeNode tnNode in oParent.Children)
            {
                if (tnNode is NormalTreeNode)
                {
                    NormalTreeNode otnnNode = (NormalTreeNode)tnNode;
                    oTN = new System.Windows.Controls.TreeViewItem();
                    oTN.Header = otnnNode.DisplayName;

                    TreeNodeData oTND = new TreeNodeData();
                    oTND.ID = otnnNode.ID;
                    oTND.TreeNodeDataType =
                        (otnnNode.NodeType == TreeNodeType.Token) ?
                        TreeNodeDataTypes.Branch :
                        TreeNodeDataTypes.TreeNode;

                    oTND.BrandID = otnnNode.BrandID;
                    oTND.ImageRelativePath = otnnNode.ImageRelativePath;
                    oTND.TreeIcon = otnnNode.TreeIcon;
                    oTND.AddSiblings(otnnNode.Siblings);

                    oTN.Tag = oTND;

                    ParentNode.Items.Add(oTN);

                    if (otnnNode.Children != null)
                    {
                        LoadTreeChildren(otnnNode, oTN);
                    }

                }
                else if (tnNode is WindowSetTreeNode)
                {
                    WindowSetTreeNode otnwWSNode = (WindowSetTreeNode)tnNode;
                    oTN = new System.Windows.Controls.TreeViewItem();
                    oTN.Header = otnwWSNode.DisplayName;

                    TreeNodeData oTND = new TreeNodeData();
                    oTND.ID = otnwWSNode.WindowSetID;
                    oTND.TreeNodeDataType = TreeNodeDataTypes.Item;
                    oTND.BrandID = otnwWSNode.BrandID;
                    oTND.TreeIcon = otnwWSNode.TreeIcon;
                    oTND.AddSiblings(otnwWSNode.Siblings);

                    oTN.Tag = oTND;

                    // Inventory-filtered window sets are built but never attached, so they cannot
                    // be shown, selected or found.
                    if (otnwWSNode.FilterType != FilteringTypes.Inventory)
                    {
                        ParentNode.Items.Add(oTN);
                    }
                }

            }
        }

        /// <summary>
        /// Returns the control's live item collection, so changes to it affect the displayed tree.
        /// </summary>
        public System.Windows.Controls.ItemCollection BaseLevelTreeNodes()
        {
            return this.BaseTreeViewControl.Items;
        }

        /// <summary>
        /// Selecting the found item raises SelectedItemChanged, which updates the last-selected
        /// fields and may raise HandleSelectedItem; when no node matches, the selection is left as
        /// it was and false is returned.
        /// </summary>
        public bool SelectTreeNode(int TreeID, int BrandID, TreeNodeDataTypes NodeType)
        {
            System.Windows.Controls.TreeViewItem oTN = FindTreeNode(TreeID, BrandID, NodeType, this.BaseTreeViewControl.Items);
            if (oTN != null)
            {
                oTN.BringIntoView();
                oTN.IsSelected = true;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Pre-order search: a node matches when its own data or any of its siblings equals all
        /// three keys, and a sibling match returns the node carrying that sibling. Example:
        /// searching ID 5, brand 2, TreeNode while a node with ID 7 lists a sibling {5, 2,
        /// TreeNode} returns the ID 7 item. Children are searched only after the node and its
        /// siblings, and the first match wins.
        /// </summary>
        System.Windows.Controls.TreeViewItem FindTreeNode(int TreeID, int BrandID, TreeNodeDataTypes NodeType, System.Windows.Controls.ItemCollection Nodes)
        {
            foreach (System.Windows.Controls.TreeViewItem oTN in Nodes)
            {
                TreeNodeData oTND = (TreeNodeData)oTN.Tag;
                if (oTND.ID == TreeID && oTND.BrandID == BrandID && oTND.TreeNodeDataType == NodeType)
                {
                    return oTN;
                }
                else
                {
                    if (oTND.Siblings != null)
                    {
                        foreach (TreeNodeData oSiblingTND in oTND.Siblings)
                        {
                            if (oSiblingTND.ID == TreeID && oSiblingTND.BrandID == BrandID && oSiblingTND.TreeNodeDataType == NodeType)
                            {
                                return oTN;
                            }
                        }
                    }
                    System.Windows.Controls.TreeViewItem oFoundTN = FindTreeNode(TreeID, BrandID, NodeType, oTN.Items);
                    if (oFoundTN != null)
                    {
                        return oFoundTN;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Does nothing when ForceSelectNothing is false and nothing is selected; otherwise it
        /// deselects every item and then raises HandleSelectedItem with nulls. The last-selected
        /// fields are kept, so RestoreLastSelected can still return to that node.
        /// </summary>
        public void SetNoTreeNodeAsSelected(bool ForceSelectNothing)
        {
            if (ForceSelectNothing || this.BaseTreeViewControl.SelectedItem != null)
            {
                ClearSelectedTreeNode();
                if (this.HandleSelectedItem != null)
                {
                    this.HandleSelectedItem(null, null);
                }
            }
        }

        void ClearSelectedTreeNode()
        {
            foreach (System.Windows.Controls.TreeViewItem oNode in this.BaseTreeViewControl.Items)
            {
                ClearSelectedTreeNode(oNode);
            }
        }

        /// <summary>
        /// Visits the whole subtree, because the selected item may be at any depth.
        /// </summary>
        void ClearSelectedTreeNode(System.Windows.Controls.TreeViewItem TreeNode)
        {
            if (TreeNode.IsSelected)
            {
                TreeNode.IsSelected = false;
            }
            foreach (System.Windows.Controls.TreeViewItem oNode in TreeNode.Items)
            {
                ClearSelectedTreeNode(oNode);
            }
        }

        /// <summary>
        /// Counts only the top-level items.
        /// </summary>
        public bool TreeIsEmpty
        {
            get { return this.BaseTreeViewControl.Items.Count == 0; }
        }

        /// <summary>
        /// Before any selection this searches for ID -1 and brand -1 with the enum's default node
        /// type.
        /// </summary>
        public bool RestoreLastSelected()
        {
            if (SelectTreeNode(m_iLastSelectedTreeID, m_iLastSelectedBrandID, m_eLastSelectedDataType))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        void ItemWindowTreeView_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (this.DragDropControl != null)
            {
                System.Windows.DependencyObject originalSource = e.OriginalSource as System.Windows.DependencyObject;
                // Walks up the visual tree from the clicked element to its nearest TreeViewItem; a
                // click outside every item reaches null and starts no drag.
                while (originalSource != null && !(originalSource is System.Windows.Controls.TreeViewItem))
                {
                    originalSource = System.Windows.Media.VisualTreeHelper.GetParent(originalSource);
                }

                if (originalSource != null)
                {
                    System.Windows.Controls.TreeViewItem oNode = originalSource as System.Windows.Controls.TreeViewItem;
                    if (oNode != null)
                    {
                        TreeNodeData oTND = (TreeNodeData)oNode.Tag;
                        // Only window set (Item) nodes can be dragged; branches and tree nodes are
                        // ignored.
                        if (oTND.TreeNodeDataType == TreeNodeDataTypes.Item)
                        {
                            this.DragDropControl.DoDragDrop(oTND, System.Windows.Forms.DragDropEffects.All);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Selecting the first top-level item raises SelectedItemChanged like any other selection;
        /// an empty tree is left alone.
        /// </summary>
        public void SelectFirstNodeAndFocus()
        {
            if (this.BaseTreeViewControl.Items.Count > 0)
            {
                System.Windows.Controls.TreeViewItem oTN = (System.Windows.Controls.TreeViewItem)this.BaseTreeViewControl.Items[0];
                oTN.IsSelected = true;
                oTN.Focus();
            }
        }
    }
}
