using System.Globalization;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;

using ZALDETIA.ApplicationConfiguration;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Preferences;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.HelperClasses;
using ZALDETIA.LocalDataAccess;
using ZALDETIA.ParadigmPlus.ProgrammingPoints;
using ZALDETIA.User;

namespace ZALDETIA.QuotePreferences
{
    /// <summary>
    /// A quote's preferences, in two pages: the quote page (markups and markup type, taxes when
    /// customer taxes are enabled, freight, labor, disclaimer), whose Next answers Yes, and the
    /// configurator and pricing-table page (the preference groups of the configurator given, as
    /// far as the user's security lets him see them). The quote takes the values on OK or Next and
    /// its preferences XML is made again.
    /// </summary>
    public class QuotePrefs : PreferencesDialog
    {
        private readonly clsQuotation m_oQuote;
        private readonly bool m_bQuotePage;


        public QuotePrefs(clsDataAccess LocalDataAccess, ConfiguratorStruct Configurator, PreferenceTypes PreferenceType, clsQuotation Quote, clsUser User,
            bool ReadOnly, bool GlobalChanges, bool EnableGCCustomerTaxes, bool UseProductGroupDates, bool ShowPricingTab,
            clsApplicationConfiguration AppConfig, clsApplicationObject AppObject, AProgrammingPoints ProgrammingPoints, bool QuotePage, bool ConfiguratorPage)
        {
            this.Name = "QuotePrefs";
            m_oQuote = Quote;
            m_bQuotePage = QuotePage || !ConfiguratorPage;
            if (AppConfig.ApplicationIconActual != null)
                this.Icon = AppConfig.ApplicationIconActual;
            ctlPreferences.ShowPage(m_bQuotePage, EnableGCCustomerTaxes, ShowPricingTab);
            ctlPreferences.Enabled = !ReadOnly;
            btnNext.Visible = m_bQuotePage && !ReadOnly;
            if (m_bQuotePage)
            {
                ctlPreferences.MarkupAmt = Quote.MarginAmtPreference;
                ctlPreferences.MarkupPct = Quote.MarginPctPreference;
                ctlPreferences.Tax1 = ReadTax(Quote, "Tax1");
                ctlPreferences.Tax2 = ReadTax(Quote, "Tax2");
                ctlPreferences.FreightAmt = Quote.FreightAmtPreference;
                ctlPreferences.FreightPct = Quote.FreightPctPreference;
                ctlPreferences.FreightTaxable = Quote.FreightTaxablePreference;
                ctlPreferences.LaborAmt = Quote.LaborAmtPreference;
                ctlPreferences.LaborPct = Quote.LaborPctPreference;
                ctlPreferences.LaborTaxable = Quote.LaborTaxablePreference;
                ctlPreferences.Disclaimer = Quote.DisclaimerPreference;
                ctlPreferences.MarkupType = Quote.MarkupType;
            }
            else
            {
                // the configurator's preference groups for the quote's client; groups whose
                // security the user lacks are left out
                PreferenceGroupList oGroups = new PreferenceGroupList();
                if (Configurator != null && !string.IsNullOrEmpty(Configurator.Preferences))
                {
                    XmlDocument oDoc = new XmlDocument { XmlResolver = null };
                    oDoc.LoadXml(Configurator.Preferences);
                    oGroups.LoadXML(oDoc.DocumentElement, Quote.ClientID, User, (sSecurity, iBrandID, oState) =>
                        !string.IsNullOrEmpty(sSecurity) && (User == null || !User.ValidateSecurity(sSecurity)), Quote.ClientID, UseProductGroupDates);
                }
                ctlPreferences.LoadConfiguratorPreferences(oGroups, Quote.ConfiguratorPreferences);
            }
        }

        /// <summary>A tax rate of the quote's preferences XML (the quote holds them only there); 0 when none.</summary>
        private static double ReadTax(clsQuotation Quote, string Name)
        {
            double dTax = 0;
            if (!string.IsNullOrEmpty(Quote.Preferences))
                double.TryParse((string)XElement.Parse(Quote.Preferences).Element(Name), NumberStyles.Float, CultureInfo.InvariantCulture, out dTax);
            return dTax;
        }

        /// <summary>Takes the page's values into the quote, makes its preferences XML again and closes with Result.</summary>
        protected override void Accept(DialogResult Result)
        {
            if (m_bQuotePage)
            {
                m_oQuote.MarginAmtPreference = ctlPreferences.MarkupAmt;
                m_oQuote.MarginPctPreference = ctlPreferences.MarkupPct;
                m_oQuote.FreightAmtPreference = ctlPreferences.FreightAmt;
                m_oQuote.FreightPctPreference = ctlPreferences.FreightPct;
                m_oQuote.FreightTaxablePreference = ctlPreferences.FreightTaxable;
                m_oQuote.LaborAmtPreference = ctlPreferences.LaborAmt;
                m_oQuote.LaborPctPreference = ctlPreferences.LaborPct;
                m_oQuote.LaborTaxablePreference = ctlPreferences.LaborTaxable;
                m_oQuote.DisclaimerPreference = ctlPreferences.Disclaimer;
                m_oQuote.SetMarkupType(ctlPreferences.MarkupType);
                // the taxes are held in the XML only: it is made with the rates of the page
                m_oQuote.Preferences = new XElement("QuotePreferences", new XElement("Tax1", ctlPreferences.Tax1.ToString(CultureInfo.InvariantCulture)),
                    new XElement("Tax2", ctlPreferences.Tax2.ToString(CultureInfo.InvariantCulture))).ToString();
            }
            else
            {
                m_oQuote.ConfiguratorPreferences = ctlPreferences.ConfiguratorPreferences;
            }
            QuotePreferencesHelper.RegenerateQuotePreferencesXml(m_oQuote);
            this.DialogResult = Result;
        }
    }
}
