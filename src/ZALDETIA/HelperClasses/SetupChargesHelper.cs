/*
 * Finishes adding or editing a setup charge on a quotation. Both paths recalculate the charge's
 * pricing, margin and surtax and then raise the matching programming-point hook. Adding also loads
 * the quote's margin limits and takes tax settings from a client tax code. Editing only resets the
 * dealer tax rates, and only when the caller says the dealer-taxable choice changed.
 * RunPricingMarginUpdates is the shared step and can also be called directly.
 */
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.NameValue;
using ZALDETIA.CommonLibrary.Preferences;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.ParadigmPlus.ProgrammingPoints;
using System;
using ZALDETIA.ProgrammingPoints;

namespace ZALDETIA.HelperClasses
{
    public class SetupChargesHelper
    {
        /// <summary>
        /// Order matters here: margin limits, then tax setup, then pricing, and only then is the
        /// charge appended to quote.SetupCharges and the AfterNewSetupCharge hook raised. Hook code
        /// therefore sees a fully priced charge that is already in the quote.
        /// </summary>
        public static void AfterAddSetupCharge(SetupCharge sc,
                                               clsQuotation quote,
                                               clsApplicationObject appObject,
                                               AProgrammingPoints progPoints,
                                               ClientTaxCode ctc,
                                               float customerDiscount = -1)
        {
            // The limits must be on the charge before RunPricingMarginUpdates, because
            // Pricing.UpdateMargin runs there.
            SetMarginPreferences(sc, quote, appObject);

            // Dealer systems, and setups that price tax codes from the customer side, take
            // customer pricing info from the tax code. Otherwise the charge gets the quote's
            // Tax3/Tax4 as its two dealer taxes before the dealer pricing info is applied.
            if (appObject.AppConfig.DealerSystem || appObject.AppConfig.UseCustomerPriceForTaxCodes)
            {
                sc.SetCustomerPricingInfoFromTaxCode(ctc);
            }
            else
            {
                sc.SetDealerTax1(quote.Tax3);
                sc.SetDealerTax2(quote.Tax4);
                sc.SetDealerPricingInfoFromTaxCode(ctc);
            }

            RunPricingMarginUpdates(sc, quote, appObject, customerDiscount);

            quote.SetupCharges.Add(sc);

            progPoints.AfterNewSetupCharge(new AfterSetupChargeParams(appObject, quote, sc));
        }

        /// <summary>
        /// Unlike adding, editing does not reload margin preferences or reapply a tax code. The
        /// charge is repriced, and then the AfterEditSetupCharge hook is raised.
        /// </summary>
        public static void AfterEditSetupCharge(SetupCharge sc,
                                                clsQuotation quote,
                                                clsApplicationObject appObject,
                                                AProgrammingPoints progPoints,
                                                float customerDiscount = -1,
                                                bool dealerTaxableEdited = false)
        {
            // The rates are reassigned only when dealerTaxableEdited is true. Dealer tax 1 maps to
            // quote.Tax3 and dealer tax 2 to quote.Tax4, and a tax that is excluded is set to 0. A
            // DealerTaxable value outside these four cases leaves both rates unchanged.
            if (dealerTaxableEdited)
            {
                switch (sc.DealerTaxable)
                {
                    case TaxCalculationTypes.NoTax:
                        sc.SetDealerTax1(0);
                        sc.SetDealerTax2(0);
                        break;
                    case TaxCalculationTypes.BothTaxes:
                        sc.SetDealerTax1(quote.Tax3);
                        sc.SetDealerTax2(quote.Tax4);
                        break;
                    case TaxCalculationTypes.Tax1:
                        sc.SetDealerTax1(quote.Tax3);
                        sc.SetDealerTax2(0);
                        break;
                    case TaxCalculationTypes.Tax2:
                        sc.SetDealerTax1(0);
                        sc.SetDealerTax2(quote.Tax4);
                        break;
                }
            }

            RunPricingMarginUpdates(sc, quote, appObject, customerDiscount);

            progPoints.AfterEditSetupCharge(new AfterSetupChargeParams(appObject, quote, sc));
        }

        /// <summary>
        /// Reprices the charge, recalculates its margin from the quote's markup settings, and then
        /// derives TotalSurtaxAmt. The customerDiscount value, -1 when omitted, is passed to
        /// Pricing.UpdatePricing unchanged.
        /// </summary>
        public static void RunPricingMarginUpdates(SetupCharge sc,
                                                   clsQuotation quote,
                                                   clsApplicationObject appObject,
                                                   float customerDiscount = -1)
        {
            // Having either the TwoStepUser or the TwoStep right turns on both override flags
            // passed to UpdateMargin.
            bool overrideMargin = appObject.User.ValidateSecurity("TwoStepUser") || appObject.User.ValidateSecurity("TwoStep");

            Pricing.UpdatePricing(sc, customerDiscount, userEnteredParts: appObject.AppConfig.DiscountUserEnteredParts);
            Pricing.UpdateMargin(sc,
                                 quote.CustomerPriceItems,
                                 overrideMargin,
                                 overrideMargin,
                                 quote.MarkupType,
                                 quote.QuoteType,
                                 useCustomerListPrice: appObject.AppConfig.UseCustomerListPrice,
                                 useContributionMargin: true,
                                 copyDealerPriceToCustomerPriceForManualLines: appObject.AppConfig.CopyDealerPriceToCustomerPriceForManualLines,
                                 twoStepCompanyMarkupPriceType: quote.TwoStepCompanyMarkupPriceType,
                                 twoStepCompanyDiscounts: quote.TwoStepCompanyDiscounts);

            // Surtax is a percentage of the dealer price, capped at TotalSurtaxLimit. With a rate
            // of 5 and a limit of 1000, a 1500 price gives 5*1000/100 = 50, and a 400 price gives
            // 5*400/100 = 20.
            if (Convert.ToDecimal(sc.DealerPrice) >= quote.TotalSurtaxLimit)
            {
                sc.TotalSurtaxAmt = (quote.TotalSurtaxRate * quote.TotalSurtaxLimit) / 100;
            }
            else
            {
                sc.TotalSurtaxAmt = (quote.TotalSurtaxRate * Convert.ToDecimal(sc.DealerPrice)) / 100;
            }
        }

        /// <summary>
        /// Looks up the allowed markup amount and markup percent ranges for the quote's client and
        /// two-step company. It checks the charge's current values against them and hands the
        /// ranges, the results and the quote preferences to Pricing.SetMarginPreferences.
        /// </summary>
        private static void SetMarginPreferences(SetupCharge sc,
                                                   clsQuotation quote,
                                                   clsApplicationObject appObject)
        {
            float markupMin = 0;
            float markupMax = 0;
            float markupPctMin = 0;
            float markupPctMax = 0;
            // The range checks below overwrite these starting values. The min/max variables are
            // filled through out parameters.
            bool badMarkupLimitPct = true;
            bool badMarkupLimit = true;

            clsPreferencesList prefsList = appObject.DataAccess.GetQuotePreferences(quote.QuotationID, true);

            // The markup amount is checked against the amount range and the markup percent against
            // the percent range. The results are stored as badMarkupLimit and badMarkupLimitPct.
            badMarkupLimit = PricingShared.CheckMarginAmtRange(quote.ClientID, quote.TwoStepCompanyID, (float)sc.MarkupAmt, out markupMin, out markupMax, appObject.DataAccess);
            badMarkupLimitPct = PricingShared.CheckMarginPctRange(quote.ClientID, quote.TwoStepCompanyID, (float)sc.MarkupPct, out markupPctMin, out markupPctMax, appObject.DataAccess);

            Pricing.SetMarginPreferences(quote, sc, markupMin, markupMax, markupPctMin, markupPctMax, badMarkupLimitPct, badMarkupLimit, prefsList);
        }

    }
}
