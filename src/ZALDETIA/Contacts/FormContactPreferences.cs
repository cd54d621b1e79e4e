using System.Drawing;
using System.Windows.Forms;

using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Preferences;
using ZALDETIA.LocalDataAccess;
using ZALDETIA.ParadigmPlus.ProgrammingPoints;

namespace ZALDETIA.Contacts
{
    /// <summary>
    /// A contact's preferences for its new quotes, in two pages: the quote page (markups, taxes,
    /// freight, labor, disclaimer, markup type), whose Next answers Yes, and the configurator and
    /// pricing-table page (the preference groups of the installed catalogue). ContactsData hands
    /// the contact in and, after OK or Next, back with the edited preferences.
    /// </summary>
    public class FormContactPreferences : PreferencesDialog
    {
        private readonly clsApplicationObject m_oAppObject;
        private ClientsStruct m_oContact;
        private bool m_bQuotePage = true;


        public FormContactPreferences(Icon FormIcon, clsApplicationObject AppObject, clsDataAccess LocalDataAccess, AProgrammingPoints ProgrammingPoints)
        {
            this.Name = "FormContactPreferences";
            m_oAppObject = AppObject;
            this.Text = AppObject.AppConfig.SystemNameContactSingular + " Preferences";
            if (FormIcon != null)
                this.Icon = FormIcon;
        }

        /// <summary>Which page shows: the quote preferences, or the configurator and pricing-table preferences.</summary>
        public void Initialize(bool QuotePreferences, bool ConfiguratorPreferences)
        {
            m_bQuotePage = QuotePreferences || !ConfiguratorPreferences;
            ctlPreferences.ShowPage(m_bQuotePage, true, true);
            btnNext.Visible = m_bQuotePage;
            this.Text = m_oAppObject.AppConfig.SystemNameContactSingular + (m_bQuotePage ? " Quote Preferences" : " Configurator Preferences");
        }

        /// <summary>The contact: set before the form shows; after OK or Next it carries the edited preferences.</summary>
        public ClientsStruct ContactsData
        {
            get { return m_oContact; }
            set
            {
                m_oContact = value;
                ctlPreferences.MarkupAmt = value.MarginAmtPreference;
                ctlPreferences.MarkupPct = value.MarginPctPreference;
                ctlPreferences.Tax1 = value.Tax1Preference;
                ctlPreferences.Tax2 = value.Tax2Preference;
                ctlPreferences.FreightAmt = value.FreightAmtPreference;
                ctlPreferences.FreightPct = value.FreightPctPreference;
                ctlPreferences.FreightTaxable = value.FreightTaxablePreference;
                ctlPreferences.LaborAmt = value.LaborAmtPreference;
                ctlPreferences.LaborPct = value.LaborPctPreference;
                ctlPreferences.LaborTaxable = value.LaborTaxablePreference;
                ctlPreferences.Disclaimer = value.DisclaimerPreference;
                ctlPreferences.MarkupType = value.MarkupType;
                if (!m_bQuotePage)
                {
                    ctlPreferences.LoadConfiguratorPreferences(PreferenceGroupHelper.LoadGroups(m_oAppObject, PreferenceTypes.Quote, value.ClientID, System.Guid.Empty,
                        m_oAppObject.User, null, m_oAppObject.AppConfig.UseProductGroupDates), value.ConfiguratorPreferences);
                }
            }
        }

        /// <summary>Takes the page's values into the contact and closes with Result.</summary>
        protected override void Accept(DialogResult Result)
        {
            ClientsStruct oContact = m_oContact;
            if (m_bQuotePage)
            {
                oContact.MarginAmtPreference = ctlPreferences.MarkupAmt;
                oContact.MarginPctPreference = ctlPreferences.MarkupPct;
                oContact.Tax1Preference = ctlPreferences.Tax1;
                oContact.Tax2Preference = ctlPreferences.Tax2;
                oContact.FreightAmtPreference = ctlPreferences.FreightAmt;
                oContact.FreightPctPreference = ctlPreferences.FreightPct;
                oContact.FreightTaxablePreference = ctlPreferences.FreightTaxable;
                oContact.LaborAmtPreference = ctlPreferences.LaborAmt;
                oContact.LaborPctPreference = ctlPreferences.LaborPct;
                oContact.LaborTaxablePreference = ctlPreferences.LaborTaxable;
                oContact.DisclaimerPreference = ctlPreferences.Disclaimer;
                oContact.MarkupType = ctlPreferences.MarkupType;
            }
            else
            {
                oContact.ConfiguratorPreferences = ctlPreferences.ConfiguratorPreferences;
            }
            // the new quote's preferences are made from the contact's configurator preferences
            if (oContact.ConfiguratorPreferences == null)
                oContact.ConfiguratorPreferences = new clsPreferencesList();
            oContact.HavePreferences = true;
            m_oContact = oContact;
            this.DialogResult = Result;
        }
    }
}
