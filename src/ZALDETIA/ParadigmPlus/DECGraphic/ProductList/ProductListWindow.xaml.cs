/*
 * Shows a product list view model as a dialog: the constructor gives the view model a close
 * callback, merges resource dictionaries found next to the executing assembly, then binds the view
 * model. When the view model calls that callback after a tile is chosen, the dialog closes with a
 * true result, and GetSelections reads the choices back.
 */
using ZALDETIA.ParadigmPlus.BusinessLogic;
using System.Windows;

namespace ZALDETIA.ParadigmPlus.DECGraphic.ProductList
{
  /// <summary>
  /// Interaction logic for ProductListWindow.xaml
  /// </summary>
  public partial class ProductListWindow : System.Windows.Window
  {
    public ProductListWindow(ProductListViewModel context)
    {
      InitializeComponent();

      context.CloseAction = HandleViewModelRequestClose;

      var resourceFileNames = new System.Collections.Generic.List<string>() { "ProductListResourceDictionary.xaml", "CustomProductListResourceDictionary.xaml" };
      var resourceSearchPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
      var resourceDictionaries = ZALDETIA.CommonLibrary.WPF.ResourceDictionaryManager.GetMergedResourceDictionaries(resourceSearchPath, resourceFileNames);
      if (resourceDictionaries != null)
      {
        foreach (var item in resourceDictionaries)
        {
          this.Resources.MergedDictionaries.Add(item);
        }
      }
      DataContext = context;
    }

    private void HandleViewModelRequestClose()
    {
      // Setting DialogResult closes a window opened with ShowDialog; on a window not shown as a
      // dialog, WPF throws instead.
      DialogResult = true;
    }

    /// <summary>
    /// Gets the object of selections.
    /// </summary>
    /// <returns></returns>
    public ProductListSelections GetSelections()
    {
      // The cast relies on DataContext still holding the view model assigned in the constructor.
      return ((ProductListViewModel)DataContext).GetSelections();
    }
  }
}
