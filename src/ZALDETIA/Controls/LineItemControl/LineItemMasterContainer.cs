using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace ZALDETIA.Controls.LineItemControl
{
    /// <summary>
    /// The line-item area of the quote screen: the quote view (the line-item list, put in
    /// QuoteViewPanel by the screen) and, when PO functions are on and the user may see them, the
    /// PO grid. ShowPOView switches between the two.
    /// </summary>
    public class LineItemMasterContainer : UserControl
    {
        private bool m_bShowPOView;

        public LineItemMasterContainer()
        {
            QuoteViewPanel = new Panel { Name = "pnlQuoteView", Dock = DockStyle.Fill };
            Controls.Add(QuoteViewPanel);
        }

        public Panel QuoteViewPanel { get; private set; }
        public LineItemControlPO LineItemControlPO { get; private set; }
        public LineItemMasterContainerSettings Settings { get; private set; }

        /// <summary>
        /// Sets which prices the list shows from the user: customer prices unless hidden for the
        /// quote's client, dealer prices as the dealer-price rights allow, manufacturer prices to
        /// manufacturers, list prices unless the user hides them.
        /// </summary>
        public void SetPricingFlags(LineItemControlSettings Settings)
        {
            ZALDETIA.User.clsUser oUser = Settings.AppObject.User;
            Settings.CustomerPriceVisible = !Settings.HideCustomerPricing;
            Settings.DealerPriceVisible = !oUser.ApplicationPreferences.HideDealerPricing && (oUser.Manufacturer || !oUser.ValidateSecurity("HideDealerPricing"));
            Settings.ManufacturerPriceVisible = oUser.Manufacturer && !oUser.ApplicationPreferences.HideManufacturerPricing && !Settings.HideManufacturerPricesOnLIControl;
            Settings.ListPriceVisible = !oUser.ApplicationPreferences.HideListPrice;
        }

        /// <summary>
        /// Takes the screen's settings; the PO grid is made only when PO functions are on and the
        /// user may see a PO view: the class named in the settings (from its assembly), else the
        /// standard grid. It shows at once with ShowPOViewImmediate, or when the quote view is not allowed.
        /// </summary>
        public void Initialize(LineItemMasterContainerSettings Settings)
        {
            this.Settings = Settings;
            if (LineItemControlPO != null)
            {
                Controls.Remove(LineItemControlPO);
                LineItemControlPO.Dispose();
                LineItemControlPO = null;
            }
            if (Settings.EnablePOFunctionality && (Settings.POViewAllowed || Settings.POViewAllowedLimited || Settings.ShowPOViewAdmin))
            {
                LineItemControlPO = CreatePOControl(Settings);
                LineItemControlPO.Dock = DockStyle.Fill;
                LineItemControlPO.Visible = false;
                Controls.Add(LineItemControlPO);
            }
            ShowPOView = LineItemControlPO != null && (Settings.ShowPOViewImmediate || !Settings.QuoteViewAllowed);
        }

        private static LineItemControlPO CreatePOControl(LineItemMasterContainerSettings Settings)
        {
            if (string.IsNullOrEmpty(Settings.POControlAssemblyName) || string.IsNullOrEmpty(Settings.POControlClassName))
                return new LineItemControlPO();
            string sPath = Path.Combine(Settings.POControlAssemblyPath ?? string.Empty, Settings.POControlAssemblyName);
            Assembly oAssembly = Assembly.LoadFrom(sPath);
            return (LineItemControlPO)Activator.CreateInstance(oAssembly.GetType(Settings.POControlClassName, true));
        }

        /// <summary>True: the PO grid shows (when there is one); false: the quote view.</summary>
        public bool ShowPOView
        {
            get { return m_bShowPOView; }
            set
            {
                m_bShowPOView = value && LineItemControlPO != null;
                if (LineItemControlPO != null)
                    LineItemControlPO.Visible = m_bShowPOView;
                QuoteViewPanel.Visible = !m_bShowPOView;
            }
        }

        /// <summary>The quote view shows.</summary>
        public bool QuoteView
        {
            get { return !ShowPOView; }
        }

        /// <summary>Shows the quote's lines in the PO grid.</summary>
        public void DisplayQuote()
        {
            if (LineItemControlPO != null && Settings != null)
                LineItemControlPO.DisplayQuote(Settings.Quote);
        }
    }
}
