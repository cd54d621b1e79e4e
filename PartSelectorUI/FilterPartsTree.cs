using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Solvotia.Parts.Library;

namespace PartSelectorUI
{
    /// <summary>
    /// The part selector's filter tree (expanderFilterTree of PartsMainControl); the view is FilterPartsTree.xaml.
    /// Under the catalogue node, a node a brand of the context's parts and under it one a catalog; the node chosen
    /// filters the parts the part list shows (their default view), the catalogue node shows them all.
    /// </summary>
    public partial class FilterPartsTree : UserControl
    {
        public FilterPartsTree()
        {
            InitializeComponent();
            DataContextChanged += (o, e) => FillTree();
        }

        private void FillTree()
        {
            treeViewFilter.Items.Clear();
            PartSelectorMainContext context = DataContext as PartSelectorMainContext;
            if (context == null)
            {
                return;
            }
            TreeViewItem all = new TreeViewItem { Header = PartSelectorUI.resources.Strings.Catalog, IsExpanded = true };
            foreach (IGrouping<string, PartViewModel> brand in context.Parts.GroupBy(p => p.Brand).OrderBy(g => g.Key))
            {
                string sBrand = brand.Key;
                TreeViewItem brandNode = new TreeViewItem { Header = sBrand, Tag = new Predicate<object>(o => ((PartViewModel)o).Brand == sBrand) };
                foreach (string sCatalog in brand.Select(p => p.Catalog).Distinct().OrderBy(c => c))
                {
                    brandNode.Items.Add(new TreeViewItem
                    {
                        Header = sCatalog,
                        Tag = new Predicate<object>(o => ((PartViewModel)o).Brand == sBrand && ((PartViewModel)o).Catalog == sCatalog)
                    });
                }
                all.Items.Add(brandNode);
            }
            treeViewFilter.Items.Add(all);
        }

        private void treeViewFilter_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            PartSelectorMainContext context = DataContext as PartSelectorMainContext;
            TreeViewItem node = e.NewValue as TreeViewItem;
            if (context != null)
            {
                CollectionViewSource.GetDefaultView(context.Parts).Filter = node == null ? null : (Predicate<object>)node.Tag;
            }
        }
    }
}
