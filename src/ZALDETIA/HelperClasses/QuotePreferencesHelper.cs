using System;
using System.Globalization;
using System.Xml.Linq;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.HelperClasses
{
    /// <summary>
    /// Keeps a quote's preferences XML in step with its preference fields.
    /// </summary>
    public static class QuotePreferencesHelper
    {
        /// <summary>
        /// Sets a fresh quote's preferences (not a copy's): the preferences XML is made from the quote's
        /// preference fields and the markup type it took from its client.
        /// </summary>
        public static void SetQuotePreferences(clsQuotation quote, clsApplicationObject appObject)
        {
            RegenerateQuotePreferencesXml(quote);
        }

        /// <summary>
        /// Rebuilds quote.Preferences from the quote's preference fields, markup type and pricing
        /// profile. The tax rates are only held in the XML, so they are carried over from it.
        /// </summary>
        public static void RegenerateQuotePreferencesXml(clsQuotation quote)
        {
            double tax1 = 0;
            double tax2 = 0;
            if (!string.IsNullOrEmpty(quote.Preferences))
            {
                XElement oldPrefs = XElement.Parse(quote.Preferences);
                double.TryParse((string)oldPrefs.Element("Tax1"), NumberStyles.Float, CultureInfo.InvariantCulture, out tax1);
                double.TryParse((string)oldPrefs.Element("Tax2"), NumberStyles.Float, CultureInfo.InvariantCulture, out tax2);
            }

            quote.Preferences = clsQuotation.GeneratePreferencesXML(
                quote.ConfiguratorPreferences,
                quote.MarginAmtPreference,
                quote.MarginPctPreference,
                tax1,
                tax2,
                quote.FreightPctPreference,
                quote.FreightAmtPreference,
                quote.LaborAmtPreference,
                quote.LaborPctPreference,
                quote.FreightTaxablePreference,
                quote.LaborTaxablePreference,
                quote.DisclaimerPreference,
                quote.TwoStepMarginAmtPreference,
                quote.TwoStepMarginPctPreference,
                quote.DiscountCodePreferences,
                quote.CustomerListPriceCodePreferences,
                quote.CPCMarginAmtPreference,
                quote.CPCMarginPctPreference,
                quote.TouchTimePreferences,
                quote.MarkupType,
                quote.PricingProfile);
        }
    }
}
