/*
 * Builds the part details panel from its XAML, then fills the placeholder text and field labels
 * from localized string resources. The product, style/shape and replacement code labels are not
 * set here.
 */
using System.Windows;
using System.Windows.Controls;

using Solvotia.Parts.Library;
using Solvotia.Parts.Library.Management;
using SelectorUI;

namespace PartSelectorUI
{
    /// <summary>
    /// Interaction logic for PartDetails.xaml
    /// </summary>
    public partial class PartDetails : UserControl
    {
        public PartDetails()
        {
            // This call must come first because it assigns the named text block fields. Before it
            // runs they are still null.
            InitializeComponent();
            textBlockNoImage.Text = PartSelectorUI.resources.Strings.NoImageDisplay;
            textBlockPartNumberLabel.Text = PartSelectorUI.resources.Strings.PartNumberAbbr;
            textBlockDescriptionLabel.Text = PartSelectorUI.resources.Strings.Description;
            textBlockBrandLabel.Text = PartSelectorUI.resources.Strings.Brand;
            textBlockCatalogLabel.Text = PartSelectorUI.resources.Strings.Catalog;
            textBlockUOMLabel.Text = PartSelectorUI.resources.Strings.UnitOfMeasure;
            textBlockLeadTimeLabel.Text = PartSelectorUI.resources.Strings.LeadTime;
            textBlockAvailableDateLabel.Text = PartSelectorUI.resources.Strings.AvailableDate;
            // The manufacturing date label shows the EndMfgDate string.
            textBlockManufacturingDateLabel.Text = PartSelectorUI.resources.Strings.EndMfgDate;
            textBlockObsoleteDateLabel.Text = PartSelectorUI.resources.Strings.ObsoleteDate;
            textBlockCutLengthLabel.Text = PartSelectorUI.resources.Strings.CutLength;
            textBlockPriceLabel.Text = PartSelectorUI.resources.Strings.Price;
            textBlockQuantityLabel.Text = PartSelectorUI.resources.Strings.Quantity;
        }
    }
}
