#region using

using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary.NameValue;
using ZALDETIA.CommonLibrary.Preferences;
using ZALDETIA.CommonLibrary.Quotation;

#endregion

namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// Repricing of single lines and setup charges: dealer prices from list prices and
    /// discounts, customer prices from the markup, taxes from tax codes. Discounts and markup
    /// discounts are percentages (20 is twenty percent; a line's LineItemDiscount holds it as a
    /// fraction), markup percentages fractions (0.1); a discount of -1 means none was given.
    /// </summary>
    public abstract partial class Pricing
    {
        #region Dealer prices

        /// <summary>
        /// Reprices the dealer price of a line or setup charge from its list price with the given
        /// discount (-1: no discount). Prices entered by hand are kept, and lines entered by the
        /// user are only discounted when userEnteredParts is set.
        /// </summary>
        public static void UpdatePricing(IPriceFields item, float customerDiscount, bool userEnteredParts = false)
        {
            clsLineItem line = item as clsLineItem;
            if (line != null)
            {
                UpdateDealerPrice(line, customerDiscount, customerDiscount >= 0, userEnteredParts);
                return;
            }

            SetupCharge sc = item as SetupCharge;
            if (sc == null || sc.OverrideDealerPrice || sc.ListPrice == 0)
            {
                return;
            }
            double discount = customerDiscount >= 0 && (!sc.Custom || userEnteredParts) ? customerDiscount / 100.0 : 0;
            sc.DealerPrice = Math.Round(sc.ListPrice * (1 - discount), 2, MidpointRounding.AwayFromZero);
            sc.OriginalDealerPrice = sc.DealerPrice;
        }

        /// <summary>Reprices the dealer price of every line of a master (sub lines too).</summary>
        public static void UpdatePricing(clsLineItemMaster lim, float customerDiscount, bool userEnteredParts)
        {
            foreach (clsLineItem line in AllLines(lim.LineItems))
            {
                UpdatePricing(line, customerDiscount, userEnteredParts);
            }
        }

        /// <summary>
        /// Sets a line's dealer price to its list price less its discount. With updateQuoteDiscount
        /// the quote's discount replaces the line's discounts that were not entered by hand;
        /// otherwise the line keeps its own (an overridden one first). A dealer price entered by
        /// hand, a line without list price, and a user-entered line (unless userEnteredParts) keep
        /// their price. True when the dealer price changed.
        /// </summary>
        public static bool UpdateDealerPrice(clsLineItem lineItem, float quoteDiscount, bool updateQuoteDiscount, bool userEnteredParts)
        {
            if (lineItem.OverrideDealerDiscount || lineItem.ListPrice == 0
                || (lineItem.ConfiguratorType == ConfiguratorTypes.CONFIGURATOR_TYPE_NORMAL && !userEnteredParts))
            {
                return false;
            }

            LineItemDiscount overridden = FindOverriddenDiscount(lineItem.Discounts);
            if (updateQuoteDiscount && quoteDiscount >= 0 && overridden == null)
            {
                lineItem.Discounts.Clear();
                lineItem.Discounts.Add(new LineItemDiscount { Name = "Quote", Percent = quoteDiscount / 100.0 });
            }

            double discount = overridden != null ? overridden.Percent
                : lineItem.Discounts.Count > 0 ? lineItem.Discounts[0].Percent : 0;
            double dealerPrice = Math.Round(lineItem.ListPrice * (1 - discount), 2, MidpointRounding.AwayFromZero);
            bool changed = dealerPrice != lineItem.DealerPrice;
            lineItem.DealerPrice = dealerPrice;
            return changed;
        }

        /// <summary>The discount entered by hand; null when there is none.</summary>
        public static LineItemDiscount FindOverriddenDiscount(List<LineItemDiscount> discounts)
        {
            if (discounts == null)
            {
                return null;
            }
            return discounts.Find(d => d.Overridden);
        }

        #endregion

        #region Customer prices (margin)

        /// <summary>
        /// Sets a setup charge's customer price from its cost (the two-step price for two-step
        /// users, else the dealer price) and its markup. Percentage markup adds to the cost
        /// (cost × (1 + pct) + amt); the other types take the margin from the selling price
        /// (cost / (1 − pct) + amt). The further options only matter for configured lines.
        /// </summary>
        public static void UpdateMargin(IPriceFields item, CustomerPriceItemDictionary customerPriceItems, bool twoStepUser, bool twoStep,
            MarkupTypes markupType, QuoteTypes quoteType, bool useCustomerListPrice = false, bool useContributionMargin = false,
            bool keepCustomerPrice = false, bool customerPriceLocked = false, CustomerPriceItem customerPriceItem = null,
            clsPreferencesList preferences = null, bool isTieredPromotion = false, UserContexts userContext = UserContexts.DEFAULT,
            float customerDiscount = -1, bool copyDealerPriceToCustomerPriceForManualLines = false,
            TwoStepCompanyMarkupPriceTypes twoStepCompanyMarkupPriceType = default(TwoStepCompanyMarkupPriceTypes),
            clsNamefValueList twoStepCompanyDiscounts = null, object touchTimePreferences = null)
        {
            SetupCharge sc = item as SetupCharge;
            clsLineItem line = item as clsLineItem;
            if (keepCustomerPrice || customerPriceLocked || (line != null && line.CustomerPriceLocked))
            {
                return;
            }

            double markupAmt = sc != null ? sc.MarkupAmt : line != null ? line.MarkupAmt : 0;
            double markupPct = sc != null ? sc.MarkupPct : line != null ? line.MarkupPct : 0;
            double customerPrice = customerPriceItem != null
                ? customerPriceItem.CustomerPrice
                : MarkedUpPrice((twoStep || twoStepUser) ? item.TwoStepPrice : item.DealerPrice, markupAmt, markupPct, markupType);

            if (sc != null)
            {
                sc.CustomerPrice = customerPrice;
            }
            else if (line != null)
            {
                line.CustomerPrice = customerPrice;
            }
        }

        static double MarkedUpPrice(double cost, double markupAmt, double markupPct, MarkupTypes markupType)
        {
            double price = markupType == MarkupTypes.Percentage || markupPct >= 1
                ? cost * (1 + markupPct)
                : cost / (1 - markupPct);
            return Math.Round(price + markupAmt, 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Gives a setup charge the quote's margin preferences. A preference outside the allowed
        /// range (the in-range flags false) is held to the nearest limit.
        /// </summary>
        public static void SetMarginPreferences(clsQuotation quote, SetupCharge sc, float markupAmtMin, float markupAmtMax, float markupPctMin,
            float markupPctMax, bool markupPctInRange, bool markupAmtInRange, clsPreferencesList preferences)
        {
            double amt = quote.MarginAmtPreference;
            double pct = quote.MarginPctPreference;
            if (!markupAmtInRange)
            {
                amt = Math.Min(Math.Max(amt, markupAmtMin), markupAmtMax);
            }
            if (!markupPctInRange)
            {
                pct = Math.Min(Math.Max(pct, markupPctMin), markupPctMax);
            }
            sc.MarkupAmt = amt;
            sc.MarkupPct = pct;
        }

        #endregion

        #region Taxes

        /// <summary>
        /// Writes changed tax rates into the quote's lines (all masters, or the one given). Tax1 and
        /// Tax2 are the customer taxes of taxable lines; Tax3 and Tax4 the dealer taxes 1 and 2.
        /// Installation lines of a service order take only dealer taxes, unless
        /// autoUpdateInstallationLineTaxes; wholesale quotes charge no customer tax. True when a
        /// rate changed.
        /// </summary>
        public static bool UpdateTaxes(List<KeyValuePair<TaxFieldTypes, double>> taxesChanged, bool forceAll, clsQuotation quote, Guid lineItemMasterID,
            int taxCodeID, bool installationLinesEnabled, bool serviceOrderEnabled, bool autoUpdateInstallationLineTaxes,
            bool useDealerTaxForServiceOrderEnabled, bool isWholesale)
        {
            bool changed = false;
            bool serviceOrder = serviceOrderEnabled && quote.ChildType == ChildQuoteTypes.ServiceOrder;
            foreach (clsLineItemMaster lim in quote.LineItemMasters)
            {
                if (lineItemMasterID != Guid.Empty && lim.LineItemMasterID != lineItemMasterID)
                {
                    continue;
                }
                foreach (clsLineItem line in AllLines(lim.LineItems))
                {
                    bool installationLine = installationLinesEnabled && line.InstallationCharges.Count > 0;
                    if (installationLine && !autoUpdateInstallationLineTaxes)
                    {
                        continue;
                    }
                    bool customerTaxes = !isWholesale && (forceAll || line.CustomerIsTaxable)
                        && !(serviceOrder && useDealerTaxForServiceOrderEnabled);
                    foreach (var kvp in taxesChanged)
                    {
                        switch (kvp.Key)
                        {
                            case TaxFieldTypes.Tax1:
                                if (customerTaxes && line.Tax1 != kvp.Value) { line.Tax1 = kvp.Value; changed = true; }
                                break;
                            case TaxFieldTypes.Tax2:
                                if (customerTaxes && line.Tax2 != kvp.Value) { line.Tax2 = kvp.Value; changed = true; }
                                break;
                            case TaxFieldTypes.Tax3:
                                if (line.DealerTax1 != kvp.Value) { line.DealerTax1 = kvp.Value; changed = true; }
                                break;
                            case TaxFieldTypes.Tax4:
                                if (line.DealerTax2 != kvp.Value) { line.DealerTax2 = kvp.Value; changed = true; }
                                break;
                        }
                    }
                }
            }
            return changed;
        }

        /// <summary>
        /// Writes changed customer tax rates (Tax1/Tax2) into a setup charge that is taxable, or
        /// into any with forceAll. True when a rate changed.
        /// </summary>
        public static bool UpdateTaxField(List<KeyValuePair<TaxFieldTypes, double>> taxesChanged, SetupCharge setupCharge, bool forceAll)
        {
            bool changed = false;
            if (!setupCharge.CustomerIsTaxable && !forceAll)
            {
                return false;
            }
            foreach (var kvp in taxesChanged)
            {
                if (kvp.Key == TaxFieldTypes.Tax1 && setupCharge.Tax1 != kvp.Value) { setupCharge.Tax1 = kvp.Value; changed = true; }
                else if (kvp.Key == TaxFieldTypes.Tax2 && setupCharge.Tax2 != kvp.Value) { setupCharge.Tax2 = kvp.Value; changed = true; }
            }
            return changed;
        }

        /// <summary>
        /// Makes the dealer freight, handling and misc charges of every line taxable when the tax
        /// code charges a rate, and untaxed when there is no code or it charges none. True when a
        /// line changed.
        /// </summary>
        public static bool CopyDealerChargesTaxableAllLines(clsQuotation quote, ClientTaxCode taxCode)
        {
            bool taxable = taxCode != null && (taxCode.Tax1 != 0 || taxCode.Tax2 != 0);
            bool changed = false;
            foreach (clsLineItemMaster lim in quote.LineItemMasters)
            {
                foreach (clsLineItem line in AllLines(lim.LineItems))
                {
                    if (line.DealerFreightTaxable != taxable || line.DealerHandlingTaxable != taxable || line.DealerMiscTaxable != taxable)
                    {
                        line.DealerFreightTaxable = taxable;
                        line.DealerHandlingTaxable = taxable;
                        line.DealerMiscTaxable = taxable;
                        changed = true;
                    }
                }
            }
            return changed;
        }

        #endregion

        static IEnumerable<clsLineItem> AllLines(LineItemList lines)
        {
            foreach (clsLineItem line in lines)
            {
                yield return line;
                foreach (clsLineItem sub in AllLines(line.LineItems))
                {
                    yield return sub;
                }
            }
        }
    }
}
