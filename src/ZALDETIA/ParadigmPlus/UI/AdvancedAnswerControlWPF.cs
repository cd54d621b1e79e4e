// Missing type of part 016 (the WPF configurator controls), written from its callers.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ZALDETIA.ParadigmPlus.BusinessLogic;

namespace ZALDETIA.ParadigmPlus.UI
{
    /// <summary>An answer row of the advanced (product match) answer list: pictures, name, description and price.</summary>
    public class AdvancedAnswerControlWPF : BaseAnswerControlWPF
    {
        /// <summary>
        /// Builds one row of the list: the windowset picture docked left at 64 pixels, an optional
        /// 32-pixel picture and the price docked right, and the name over the description in the
        /// middle. result is read unconditionally, while additionalImage and price may be null and
        /// then leave their place out.
        /// </summary>
        public AdvancedAnswerControlWPF(NomenclatureSearchResult result, CustomerPricingOutput price, ImageSource windowsetImage, ImageSource additionalImage)
        {
            DockPanel row = new DockPanel();
            Image imgWindowset = new Image { Source = windowsetImage, Width = 64, Height = 64 };
            DockPanel.SetDock(imgWindowset, Dock.Left);
            row.Children.Add(imgWindowset);
            if (additionalImage != null)
            {
                Image imgAdditional = new Image { Source = additionalImage, Width = 32, Height = 32 };
                DockPanel.SetDock(imgAdditional, Dock.Right);
                row.Children.Add(imgAdditional);
            }
            if (price != null)
            {
                TextBlock tbPrice = new TextBlock { Text = price.TotalPrice.ToString("C"), VerticalAlignment = VerticalAlignment.Center };
                // Right-docked children stack inward from the right edge in adding order, so the
                // price sits left of the extra picture.
                DockPanel.SetDock(tbPrice, Dock.Right);
                row.Children.Add(tbPrice);
            }
            StackPanel texts = new StackPanel();
            texts.Children.Add(new TextBlock { Text = result.WindowSetName, FontWeight = FontWeights.Bold });
            texts.Children.Add(new TextBlock { Text = result.Description, TextWrapping = TextWrapping.Wrap });
            // Added last and undocked, the text stack fills the width left over, as a DockPanel
            // stretches its last child by default.
            row.Children.Add(texts);
            Content = row;
        }
    }
}
