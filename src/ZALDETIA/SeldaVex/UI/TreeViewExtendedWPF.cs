// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.
using System.Windows.Controls;

namespace ZALDETIA.SeldaVex.UI
{
    /// <summary>
    /// WPF control holding a tree view (BaseTreeViewControl), with the helpers the product tree uses.
    /// </summary>
    public class TreeViewExtendedWPF : UserControl
    {
        public TreeViewExtendedWPF()
        {
            BaseTreeViewControl = new TreeView();
            Content = BaseTreeViewControl;
        }

        public TreeView BaseTreeViewControl { get; private set; }

        /// <summary>Expands every node of the tree.</summary>
        public void ExpandAll()
        {
            foreach (object oItem in BaseTreeViewControl.Items)
            {
                ExpandAll(oItem as TreeViewItem);
            }
        }

        private static void ExpandAll(TreeViewItem Item)
        {
            if (Item == null)
            {
                return;
            }
            Item.IsExpanded = true;
            foreach (object oChild in Item.Items)
            {
                ExpandAll(oChild as TreeViewItem);
            }
        }
    }
}
