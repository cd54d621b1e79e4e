using System.Windows.Controls;

namespace ZALDETIA.ParadigmPlus.DECGraphic.ProductList
{
    /// <summary>
    /// Interaction logic for ProductListControl.xaml: the product-list picker's view, bound to a ProductListViewModel.
    /// </summary>
    public partial class ProductListControl : UserControl
    {
        public ProductListControl()
        {
            InitializeComponent();
        }
    }
}
