using System;
using System.Globalization;
using System.Xml.Linq;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.NameValue;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>
    /// Pricing steps shared by the quote helpers and the customer add-ons: margin limits and
    /// preferences, default taxes and the price book.
    /// </summary>
    public static class PricingShared
    {
        /// <summary>
        /// Whether a markup amount lies within the client's limits. The limits are the
        /// MarkupAmtMin/MarkupAmtMax entries of the client's rights (with its two-step company's);
        /// a limit not given does not restrict.
        /// </summary>
        public static bool CheckMarginAmtRange(Guid ClientID, Guid TwoStepCompanyID, float MarkupAmt, out float Min, out float Max, ZALDETIA.IDataAccess.IDataAccess DataAccess)
        {
            return CheckRange(DataAccess.GetClientSecurityXML(TwoStepCompanyID, ClientID), "MarkupAmt", MarkupAmt, out Min, out Max);
        }

        /// <summary>Whether a markup percentage lies within the client's MarkupPctMin/MarkupPctMax limits.</summary>
        public static bool CheckMarginPctRange(Guid ClientID, Guid TwoStepCompanyID, float MarkupPct, out float Min, out float Max, ZALDETIA.IDataAccess.IDataAccess DataAccess)
        {
            return CheckRange(DataAccess.GetClientSecurityXML(TwoStepCompanyID, ClientID), "MarkupPct", MarkupPct, out Min, out Max);
        }

        static bool CheckRange(string SecurityXML, string Name, float Value, out float Min, out float Max)
        {
            Min = float.MinValue;
            Max = float.MaxValue;
            if (!string.IsNullOrEmpty(SecurityXML))
            {
                XElement oRights = XElement.Parse(SecurityXML);
                foreach (XElement e in oRights.DescendantsAndSelf())
                {
                    float f;
                    if (!float.TryParse(e.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
                        continue;
                    if (e.Name.LocalName == Name + "Min")
                        Min = f;
                    else if (e.Name.LocalName == Name + "Max")
                        Max = f;
                }
            }
            return Value >= Min && Value <= Max;
        }

        /// <summary>
        /// Keeps the contact's pricing profile only while it is in force (today within its start and end
        /// dates); a profile out of its dates is dropped, so new quotes are priced without it.
        /// </summary>
        public static void UpdateContactPricingProfile(ClientsStruct Contact, ZALDETIA.IDataAccess.IDataAccess DataAccess)
        {
            PricingProfile oProfile = Contact.PricingProfile;
            if (oProfile == null)
                return;
            DateTime dtToday = DateTime.Today;
            if (dtToday < oProfile.StartDate.Date || dtToday > oProfile.EndDate.Date)
                Contact.PricingProfile = null;
        }

        /// <summary>
        /// Gives a line the quote's margin preferences (held to the client's limits) and marks
        /// them set. With UseQuotePreferences false the line's own markup is only held to the limits.
        /// </summary>
        public static void SetMarginPreferences(clsQuotation Quote, clsLineItem Line, bool UseQuotePreferences, clsApplicationObject AppObject, int BrandID)
        {
            float fAmt = UseQuotePreferences ? Quote.MarginAmtPreference : (float)Line.MarkupAmt;
            float fPct = UseQuotePreferences ? Quote.MarginPctPreference : (float)Line.MarkupPct;
            float fMin, fMax;
            if (!CheckMarginAmtRange(Quote.ClientID, Quote.TwoStepCompanyID, fAmt, out fMin, out fMax, AppObject.DataAccess))
                fAmt = Math.Min(Math.Max(fAmt, fMin), fMax);
            if (!CheckMarginPctRange(Quote.ClientID, Quote.TwoStepCompanyID, fPct, out fMin, out fMax, AppObject.DataAccess))
                fPct = Math.Min(Math.Max(fPct, fMin), fMax);
            Line.MarkupAmt = fAmt;
            Line.MarkupPct = fPct;
            Line.MarginPreferencesSet = true;
        }

        /// <summary>
        /// Gives the lines of a master the quote's taxes: the dealer taxes are the quote's Tax3 and
        /// Tax4, and taxable lines take the customer rates of the quote's tax code.
        /// </summary>
        public static void SetDefaultTaxes(clsApplicationObject AppObject, clsQuotation Quote, Guid LineItemMasterID)
        {
            clsLineItemMaster oLim = Quote.GetLineItemMaster(LineItemMasterID);
            if (oLim == null)
                return;
            ClientTaxCode oTaxCode = Quote.ClientTaxCodeID != 0 ? AppObject.DataAccess.GetClientTaxCode(Quote.ClientTaxCodeID) : null;
            foreach (clsLineItem oLine in oLim.LineItems)
            {
                oLine.DealerTax1 = Quote.Tax3;
                oLine.DealerTax2 = Quote.Tax4;
                if (oTaxCode != null && oLine.CustomerIsTaxable)
                {
                    oLine.Tax1 = oTaxCode.Tax1;
                    oLine.Tax2 = oTaxCode.Tax2;
                }
            }
        }

        /// <summary>
        /// Moves the quote to a price book and reprices its lines with the client's discount for
        /// that book (the discount whose ID is the book's) as of the effective date.
        /// </summary>
        public static void UpdatePriceBook(int PriceBookID, clsQuotation Quote, clsApplicationObject AppObject, Guid ClientID, DateTime EffectiveDate)
        {
            Quote.PriceBook = PriceBookID;
            clsNamefValueList oDiscounts = AppObject.DataAccess.GetDiscountsForClient(ClientID, EffectiveDate);
            clsNamefValue oDiscount = oDiscounts == null ? null : oDiscounts.Find(d => d.ID == PriceBookID);
            float fDiscount = oDiscount != null ? oDiscount.Value : -1;
            foreach (clsLineItemMaster oLim in Quote.LineItemMasters)
            {
                Pricing.UpdatePricing(oLim, fDiscount, AppObject.AppConfig.DiscountUserEnteredParts);
            }
        }
    }
}
