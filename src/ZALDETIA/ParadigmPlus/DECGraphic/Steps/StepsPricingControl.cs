// Missing type of part 016 (the WPF configurator controls), written from its callers: the view is StepsPricingControl.xaml.
using System;
using System.Windows;
using System.Windows.Controls;
using ZALDETIA.ParadigmPlus.BusinessLogic;

namespace ZALDETIA.ParadigmPlus.DECGraphic.Steps
{
    /// <summary>The price of the unit being configured.</summary>
    public partial class StepsPricingControl : UserControl
    {
        public StepsPricingControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the unit's customer price (nothing for none or a price to be determined), the promotions' savings and
        /// the message of a price that is not valid.
        /// </summary>
        public void RefreshPricing(CustomerPricingOutput Pricing)
        {
            textBlockPrice.Text = Pricing == null || Pricing.IsTBDPrice ? string.Empty : Pricing.TotalPrice.ToString("C");
            textBlockSavings.Text = Pricing != null && Pricing.TotalSavings > 0 ? "-" + Pricing.TotalSavings.ToString("C") : string.Empty;
            textBlockMessage.Text = Pricing != null && !Pricing.PricingValid ? Pricing.ErrorMessage : string.Empty;
        }
    }
}
