using System.Windows.Controls;

namespace PartSelectorUI
{
    /// <summary>
    /// The list of parts added so far (expanderAddedParts of PartsMainControl); the view is PartsAdded.xaml.
    /// </summary>
    public partial class PartsAdded : UserControl
    {
        public PartsAdded()
        {
            InitializeComponent();
            columnPartNumber.Header = PartSelectorUI.resources.Strings.PartNumberAbbr;
            columnDescription.Header = PartSelectorUI.resources.Strings.Description;
            columnQuantity.Header = PartSelectorUI.resources.Strings.QuantityAbbr;
            columnCutLength.Header = PartSelectorUI.resources.Strings.CutLength;
            columnPrice.Header = PartSelectorUI.resources.Strings.Price;
        }
    }
}
