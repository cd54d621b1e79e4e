/*
 * Compares an old and a new line item master of a quote after an update to the latest PK, and
 * turns the differences into display records. GetPricingChanges totals each price type on both
 * sides, runs the display rules and optional programming-point hooks, and returns one change entry
 * per shown difference. GetPromotionChanges does the same for applied customer promotions, and the
 * two summary methods add extended totals onto an existing change record. Every pricing path
 * shares the recursive GetValueAddTotals and one rule: new-side top-level items of configurator
 * type VP whose part number is in the remove list are left out, while the old side is never
 * filtered. The remaining methods read a customer discount from the quote header and run the
 * configurator that produces the new line item master.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using ZALDETIA.CallOldParadigm;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.ConfiguratorAndEditor;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.CommonLibrary.Security;
using ZALDETIA.ApplicationObject;
using ZALDETIA.ApplicationConfiguration;
using ZALDETIA.HelperClasses;
using ZALDETIA.HelperClasses.Resources;
using ZALDETIA.UpdatePKBusinessLogic;
using ZALDETIA.ParadigmPlus.ProgrammingPoints;


namespace ZALDETIA.UpdatePK
{
    /// <summary>
    /// Holds only static methods and no fields, so callers pass in all state and results come back
    /// through return values, ref or out parameters, or the change records passed in.
    /// </summary>
    public class UpdateLineItemsShared
    {
        /// <summary>
        /// Determines the price changes between the old and the new line item master.
        /// </summary>
        public static List<UpdatePKChange> GetPricingChanges(clsApplicationObject appObject, clsQuotation quote, clsLineItemMaster oldLIM, clsLineItemMaster newLIM, List<int> lRemoveList, AProgrammingPoints programmingPoints)
        {
            // Builds change entries by first summing both masters into per-price-type totals, then
            // comparing each type and applying visibility rules, translations and hooks.
            var lChanges = new List<UpdatePKChange>();

            // Both dictionaries are seeded with every PriceType at 0 so later indexing never
            // throws. A type with no running sum below stays 0 on both sides and so never differs.
            var oldPrices = new Dictionary<UpdatePKBusinessLogic.PriceType, double>();
            var newPrices = new Dictionary<UpdatePKBusinessLogic.PriceType, double>();

            foreach (UpdatePKBusinessLogic.PriceType priceType in Enum.GetValues(typeof(UpdatePKBusinessLogic.PriceType)))
            {
                oldPrices.Add(priceType, 0.0);
                newPrices.Add(priceType, 0.0);
            }

            // Unit prices are summed with no quantity factor, and the old side takes no
            // remove-list filter.
            foreach (clsLineItem oldLI in oldLIM.LineItems)
            {
                oldPrices[UpdatePKBusinessLogic.PriceType.ListPrice] = oldPrices[UpdatePKBusinessLogic.PriceType.ListPrice] + oldLI.ListPrice;
                oldPrices[UpdatePKBusinessLogic.PriceType.ManufacturerPrice] = oldPrices[UpdatePKBusinessLogic.PriceType.ManufacturerPrice] + oldLI.ManufacturerPrice;
                oldPrices[UpdatePKBusinessLogic.PriceType.DealerPrice] = oldPrices[UpdatePKBusinessLogic.PriceType.DealerPrice] + oldLI.DealerPrice;
                oldPrices[UpdatePKBusinessLogic.PriceType.CustomerPrice] = oldPrices[UpdatePKBusinessLogic.PriceType.CustomerPrice] + oldLI.CustomerPrice;
                oldPrices[UpdatePKBusinessLogic.PriceType.TwoStepPrice] = oldPrices[UpdatePKBusinessLogic.PriceType.TwoStepPrice] + oldLI.TwoStepPrice;
            }

            // Customer price also takes the nested value-add lines' customer extended prices, not
            // multiplied by quantity (bExtended is false). Example: an item at 100 with one
            // value-add child at 15 gives 115.
            double customerPriceOldValue = oldPrices[UpdatePKBusinessLogic.PriceType.CustomerPrice];
            foreach (clsLineItem oldLI in oldLIM.LineItems)
            {
                UpdateLineItemsShared.GetValueAddTotals(oldLI, oldLI.Quantity, false, ref customerPriceOldValue);
            }
            oldPrices[UpdatePKBusinessLogic.PriceType.CustomerPrice] = customerPriceOldValue;

            foreach (clsLineItem newLI in newLIM.LineItems)
            {
                // Only VP items can be dropped, and only when their part number is in the remove
                // list; an empty list short-circuits before Contains.
                if ((newLI.ConfiguratorType != ConfiguratorTypes.VP) || ((lRemoveList.Count <= 0) || !lRemoveList.Contains(newLI.PartNumber)))
                {
                    newPrices[UpdatePKBusinessLogic.PriceType.ListPrice] = newPrices[UpdatePKBusinessLogic.PriceType.ListPrice] + newLI.ListPrice;
                    newPrices[UpdatePKBusinessLogic.PriceType.ManufacturerPrice] = newPrices[UpdatePKBusinessLogic.PriceType.ManufacturerPrice] + newLI.ManufacturerPrice;
                    newPrices[UpdatePKBusinessLogic.PriceType.DealerPrice] = newPrices[UpdatePKBusinessLogic.PriceType.DealerPrice] + newLI.DealerPrice;
                    newPrices[UpdatePKBusinessLogic.PriceType.CustomerPrice] = newPrices[UpdatePKBusinessLogic.PriceType.CustomerPrice] + newLI.CustomerPrice;
                    newPrices[UpdatePKBusinessLogic.PriceType.TwoStepPrice] = newPrices[UpdatePKBusinessLogic.PriceType.TwoStepPrice] + newLI.TwoStepPrice;
                }
            }

            double customerPriceNewValue = newPrices[UpdatePKBusinessLogic.PriceType.CustomerPrice];
            foreach (clsLineItem newLI in newLIM.LineItems)
            {
                // Same filter as the unit-price loop, so a removed VP item adds neither its own
                // price nor its value-adds.
                if ((newLI.ConfiguratorType != ConfiguratorTypes.VP) || ((lRemoveList.Count == 0) || !lRemoveList.Contains(newLI.PartNumber)))
                {
                    UpdateLineItemsShared.GetValueAddTotals(newLI, newLI.Quantity, lRemoveList, false, ref customerPriceNewValue);
                }
            }
            newPrices[UpdatePKBusinessLogic.PriceType.CustomerPrice] = customerPriceNewValue;
            // Worked out once and used both by the display rules below and by the hook parameters.
            var isTwoStepUser = appObject.User.ValidateSecurity("TwoStepUser") || appObject.User.ValidateSecurity("TwoStep");
            // Two-step totals get value-adds only on two-step quotes, and there they use the
            // value-adds' CustomerListPrice (bListPrice true). Example: two-step sum 80 plus a
            // value-add list price 20 gives 100.
            if (quote.QuoteType == QuoteTypes.TwoStep)
            {
                double twoStepOldValue = oldPrices[UpdatePKBusinessLogic.PriceType.TwoStepPrice];
                foreach (clsLineItem oldLI in oldLIM.LineItems)
                {
                    // The old side passes an empty remove list, so none of its nested value-adds
                    // are skipped.
                    UpdateLineItemsShared.GetValueAddTotals(oldLI, oldLI.Quantity, new List<int>(), false, true, ref twoStepOldValue);
                }
                oldPrices[UpdatePKBusinessLogic.PriceType.TwoStepPrice] = twoStepOldValue;

                double twoStepNewValue = newPrices[UpdatePKBusinessLogic.PriceType.TwoStepPrice];
                foreach (clsLineItem newLI in newLIM.LineItems)
                {
                    if ((newLI.ConfiguratorType != ConfiguratorTypes.VP) || ((lRemoveList.Count == 0) || !lRemoveList.Contains(newLI.PartNumber)))
                    {
                        UpdateLineItemsShared.GetValueAddTotals(newLI, newLI.Quantity, lRemoveList, false, true, ref twoStepNewValue);
                    }
                }
                newPrices[UpdatePKBusinessLogic.PriceType.TwoStepPrice] = twoStepNewValue;
            }

            // Price types are handled in enum order, so change entries come out in that order.
            foreach (UpdatePKBusinessLogic.PriceType priceType in Enum.GetValues(typeof(UpdatePKBusinessLogic.PriceType)))
            {
                double oldLastSavedQuoteValue = oldPrices[priceType];
                double newPriceQuoteValue = newPrices[priceType];

                // Cleared only inside the change branch, so for an unchanged price it stays true
                // and the hook block further down still runs for that type.
                var dispPrice = true;

                // Differences of 0.001 or less are treated as no change. Example: 250.0004 against
                // 250.0 adds no entry here.
                if (Math.Abs(oldLastSavedQuoteValue - newPriceQuoteValue) > 0.001)
                {
                    // Stays empty when the branch below hides the price; no entry uses the name in
                    // that case.
                    string changeName = string.Empty;

                    //For twostep users, twostep prices show, even though they are added to the customer price.
                    //Account for this when looking at their creators translation.
                    if (quote.QuoteType == QuoteTypes.TwoStep)
                    {
                        // For a two-step quote viewed by a user without two-step rights, the
                        // customer price shows the two-step totals in place of its own totals, as
                        // the line-item list does. The 0.001 test above has already been made on
                        // the customer price's own totals.
                        if (!isTwoStepUser && priceType == UpdatePKBusinessLogic.PriceType.CustomerPrice)
                        {
                            oldLastSavedQuoteValue = oldPrices[UpdatePKBusinessLogic.PriceType.TwoStepPrice];
                            newPriceQuoteValue = newPrices[UpdatePKBusinessLogic.PriceType.TwoStepPrice];
                        }
                    }

                    // When the configuration says only customer price shows on the line-item
                    // control, every other type is hidden for users lacking the contractor
                    // security setting, whatever the per-type rules say.
                    if ((priceType != UpdatePKBusinessLogic.PriceType.CustomerPrice) && appObject.AppConfig.OnlyDisplayCustomerPriceOnLIControl && !appObject.User.ValidateSecurity(appObject.AppConfig.ContractorSecuritySetting))
                    {
                        dispPrice = false;
                    }
                    else
                    {
                        switch (priceType)
                        {
                            case UpdatePKBusinessLogic.PriceType.ManufacturerPrice:
                                // Manufacturer price is hidden in dealer systems, for
                                // non-manufacturer users, when hiding is forced with the hide
                                // button disabled, or by user preference. Its label comes from the
                                // translation config when that is set.
                                if (appObject.AppConfig.DealerSystem || !appObject.User.Manufacturer ||
                                    (appObject.AppConfig.HideManufacturerPricesOnLIControl && appObject.AppConfig.DisableHidePricingButtonOnLIControl) ||
                                    (appObject.User.ApplicationPreferences.HideManufacturerPricing))
                                    dispPrice = false;

                                if (appObject.TranslationConfig != null && !string.IsNullOrEmpty(appObject.TranslationConfig.ManufacturerPrice))
                                    changeName = appObject.TranslationConfig.ManufacturerPrice;
                                else
                                    changeName = appObject.AppConfig.SystemNameManufacturerPriceSingular + Strings.PriceSuffix;
                                break;
                            case UpdatePKBusinessLogic.PriceType.DealerPrice:
                                // Dealer price is hidden by vendor-scoped security for
                                // non-manufacturers, by forced hiding, for two-step users on
                                // two-step quotes, or by preference. Its label always comes from
                                // the system name.
                                if ((appObject.User.ValidateSecurity("HideDealerPricing", newLIM.DealerVendor.VendorID) && !appObject.User.Manufacturer) ||
                                    (appObject.AppConfig.HideManufacturerPricesOnLIControl && appObject.AppConfig.DisableHidePricingButtonOnLIControl) ||
                                    ((((quote.QuoteType == QuoteTypes.TwoStep) && isTwoStepUser) || (appObject.User.ApplicationPreferences.HideDealerPricing))))
                                    dispPrice = false;
                                changeName = appObject.AppConfig.SystemNameDealerPriceSingular + Strings.PriceSuffix;
                                break;
                            case UpdatePKBusinessLogic.PriceType.CustomerPrice:
                                // Customer price visibility depends only on the quote's client,
                                // via HideCustomerPrice.
                                if (appObject.HideCustomerPrice(quote.ClientID, false))
                                    dispPrice = false;

                                if (appObject.TranslationConfig != null && !string.IsNullOrEmpty(appObject.TranslationConfig.CustomerPriceNamePriceSuffix))
                                    changeName = appObject.TranslationConfig.CustomerPriceNamePriceSuffix;
                                else
                                    changeName = appObject.AppConfig.SystemNameCustomerPriceSingular + Strings.PriceSuffix;
                                break;
                            case UpdatePKBusinessLogic.PriceType.ListPrice:
                                changeName = Strings.List + Strings.PriceSuffix;
                                // List price is hidden by vendor-scoped security, by user
                                // preference, or for two-step users on two-step quotes.
                                if (appObject.User.ValidateSecurity("HideListPrices", newLIM.DealerVendor.VendorID) || appObject.User.ApplicationPreferences.HideListPrice || ((quote.QuoteType == QuoteTypes.TwoStep) && isTwoStepUser))
                                    dispPrice = false;
                                break;
                            case UpdatePKBusinessLogic.PriceType.TwoStepPrice:
                                // The two-step price is never shown outside two-step quotes.
                                if (quote.QuoteType != QuoteTypes.TwoStep)
                                    dispPrice = false;
                                changeName = Strings.TwoStep + Strings.PriceSuffix;
                                break;
                        }
                    }

                    // With no programming points the entry is built directly. Otherwise the record
                    // hook alone decides whether an entry is added.
                    if (dispPrice)
                    {
                        //Programming point can override the pricing detail
                        if (programmingPoints != null)
                        {
                            // The values passed here are the ones after any two-step substitution
                            // above. Display strings use the "c" format of the current culture,
                            // and the hook may replace the name and every display string.
                            var overrideParams = new UpdateLineItemsPricingChangeOverrideParameters(appObject, quote) { PricingChangeNameToDisplay = changeName, CurrentPriceType = priceType, OldLineItemMaster = oldLIM, NewLineItemMaster = newLIM, RemoveList = lRemoveList, OldValue = oldLastSavedQuoteValue, NewValue = newPriceQuoteValue, PriceDifference = (newPriceQuoteValue - oldLastSavedQuoteValue), OldValueToDisplay = oldLastSavedQuoteValue.ToString("c"), NewValueToDisplay = newPriceQuoteValue.ToString("c") };
                            overrideParams.PriceDifferenceToDisplay = overrideParams.PriceDifference.ToString("c");
                            overrideParams.TwoStepUser = isTwoStepUser;
                            overrideParams.StringsList = Strings.List;
                            overrideParams.StringsPriceSuffix = Strings.PriceSuffix;
                            overrideParams.StringsTwoStep = Strings.TwoStep;
                            // Copies of the full totals, keyed by object, so the hook can look at
                            // other price types than the current one.
                            overrideParams.OldPrices = oldPrices.ToDictionary(k => (object)k.Key, k => k.Value);
                            overrideParams.NewPrices = newPrices.ToDictionary(k => (object)k.Key, k => k.Value);
                            // A true return adds an entry built from the parameters as the hook
                            // left them; false drops the entry.
                            if (programmingPoints.UpdateLineItemsPricingChangeOverrideCurrentRecord(overrideParams))
                            {
                                lChanges.Add(new UpdatePKChange(overrideParams.PricingChangeNameToDisplay, overrideParams.OldValueToDisplay, overrideParams.NewValueToDisplay, overrideParams.PriceDifferenceToDisplay, priceType));
                            }
                        }
                        else
                            lChanges.Add(new UpdatePKChange(changeName, oldLastSavedQuoteValue.ToString("c"), newPriceQuoteValue.ToString("c"), (newPriceQuoteValue - oldLastSavedQuoteValue).ToString("c"), priceType));
                    }
                }

                // Runs for every visible price type, changed or not, so the general hook can add
                // entries even where the totals match. For a changed type it runs after the record
                // hook and can add a second entry.
                if ((dispPrice) && (programmingPoints != null))
                {
                    // PricingChangeNameToDisplay is not set here, so the hook supplies any name it
                    // wants shown.
                    var overrideParams = new UpdateLineItemsPricingChangeOverrideParameters(appObject, quote) { CurrentPriceType = priceType, OldLineItemMaster = oldLIM, NewLineItemMaster = newLIM, RemoveList = lRemoveList, OldValue = oldLastSavedQuoteValue, NewValue = newPriceQuoteValue, PriceDifference = (newPriceQuoteValue - oldLastSavedQuoteValue), OldValueToDisplay = oldLastSavedQuoteValue.ToString("c"), NewValueToDisplay = newPriceQuoteValue.ToString("c") };
                    overrideParams.PriceDifferenceToDisplay = overrideParams.PriceDifference.ToString("c");
                    overrideParams.TwoStepUser = isTwoStepUser;
                    overrideParams.StringsList = Strings.List;
                    overrideParams.StringsPriceSuffix = Strings.PriceSuffix;
                    overrideParams.StringsTwoStep = Strings.TwoStep;
                    overrideParams.OldPrices = oldPrices.ToDictionary(k => (object)k.Key, k => k.Value);
                    overrideParams.NewPrices = newPrices.ToDictionary(k => (object)k.Key, k => k.Value);
                    if (programmingPoints.UpdateLineItemsPricingChangeOverride(overrideParams))
                    {
                        lChanges.Add(new UpdatePKChange(overrideParams.PricingChangeNameToDisplay, overrideParams.OldValueToDisplay, overrideParams.NewValueToDisplay, overrideParams.PriceDifferenceToDisplay, priceType));
                    }
                }
            }

            // Empty when nothing changed beyond 0.001 and no hook added entries.
            return lChanges;
        }

        /// <summary>
        /// Value add totals
        /// </summary>
        public static void GetValueAddTotals(clsLineItem lineItem, float lineParentQty, bool bExtended, ref double valueAddTotal)
        {
            // Defaults: nothing removed and customer extended prices rather than list prices.
            GetValueAddTotals(lineItem, lineParentQty, new List<int>(), bExtended, false, ref valueAddTotal);
        }

        public static void GetValueAddTotals(clsLineItem lineItem, float lineParentQty, List<int> lRemoveList, bool bExtended, ref double valueAddTotal)
        {
            // Defaults bListPrice to false, so customer extended prices are summed.
            GetValueAddTotals(lineItem, lineParentQty, lRemoveList, bExtended, false, ref valueAddTotal);
        }
        public static void GetValueAddTotals(clsLineItem lineItem, float lineParentQty, List<int> lRemoveList, bool bExtended, bool bListPrice, ref double valueAddTotal)
        {
            // Adds to the caller's running total rather than replacing it, so callers seed
            // valueAddTotal with the sum they already have.
            foreach (clsLineItem nestedLine in lineItem.LineItems)
            {
                // Only ValueAdd children add to the total, but the recursion below visits every
                // child, so value-adds nested under other lines still count.
                if (nestedLine.ConfiguratorType == ConfiguratorTypes.ValueAdd)
                {
                    // Here the remove list applies to every value-add part number, not only to VP
                    // items.
                    if ((lRemoveList.Count <= 0) || !lRemoveList.Contains(nestedLine.PartNumber))
                    {
                        double lineItemValueAddTotal;

                        // bListPrice picks CustomerListPrice, which the two-step paths use;
                        // otherwise CustomerExtendedPrice.
                        if (bListPrice)
                            lineItemValueAddTotal = nestedLine.CustomerListPrice;
                        else
                            lineItemValueAddTotal = nestedLine.CustomerExtendedPrice;

                        // The quantity is the top-level item's and goes down the recursion
                        // unchanged, so depth adds no further factor. Example: quantity 3 and a
                        // value-add at 10 add 30.
                        if (bExtended)
                            lineItemValueAddTotal *= lineParentQty;

                        valueAddTotal = valueAddTotal + lineItemValueAddTotal;
                    }
                }
                // Recurses into value-add lines too, so their own nested value-adds are summed as
                // well.
                GetValueAddTotals(nestedLine, lineParentQty, lRemoveList, bExtended, bListPrice, ref valueAddTotal);
            }
        }

        public static List<UpdatePKBusinessLogic.UpdatePKPromotionsChange> GetPromotionChanges(clsLineItemMaster oldLIM, clsLineItemMaster newLIM)
        {
            // Defaults to matching line items by LineItemID.
            return GetPromotionChanges(oldLIM, newLIM, false);
        }

        public static List<UpdatePKBusinessLogic.UpdatePKPromotionsChange> GetPromotionChanges(clsLineItemMaster oldLIM, clsLineItemMaster newLIM, bool isClonedLIM)
        {
            // Compares only top-level line items present in both masters. A line item with no
            // counterpart on the other side adds no promotion entries.
            var lChanges = new List<UpdatePKBusinessLogic.UpdatePKPromotionsChange>();

            foreach (clsLineItem oldLI in oldLIM.LineItems)
            {
                foreach (clsLineItem newLI in newLIM.LineItems)
                {
                    // Cloned masters carry new line item IDs, so they are matched through
                    // OriginalLineItemID instead.
                    if (isClonedLIM ? oldLI.OriginalLineItemID == newLI.OriginalLineItemID : oldLI.LineItemID == newLI.LineItemID)
                    {
                        // Every old promotion is looked up on the new line by description, start
                        // date and end date together.
                        foreach (AppliedCustomerPromotion oldCP in oldLI.AppliedCustomerPromotions)
                        {
                            AppliedCustomerPromotion newCP = null;
                            foreach (AppliedCustomerPromotion searchCP in newLI.AppliedCustomerPromotions)
                            {
                                if (oldCP.DefaultDescription == searchCP.DefaultDescription &&
                                    oldCP.StartDate == searchCP.StartDate && oldCP.EndDate == searchCP.EndDate)
                                {
                                    newCP = searchCP;
                                    break;
                                }
                            }

                            // A promotion missing from the new line is reported as Removed, with
                            // the old savings.
                            if (newCP == null)
                                lChanges.Add(new UpdatePKBusinessLogic.UpdatePKPromotionsChange(oldCP.Description, UpdatePKBusinessLogic.UpdatePKPromotionsChange.ActionTypes.Removed, oldCP.Savings));
                            else
                            {
                                // Savings are compared at two decimals. Example: 5.004 and 5.001
                                // both round to 5.00, so no entry; 5.00 against 5.10 adds a
                                // Differences entry with the new savings.
                                var roundedOld = Math.Round(oldCP.Savings, 2);
                                var roundedNew = Math.Round(newCP.Savings, 2);
                                if (roundedOld != roundedNew)
                                    lChanges.Add(new UpdatePKBusinessLogic.UpdatePKPromotionsChange(oldCP.Description, UpdatePKBusinessLogic.UpdatePKPromotionsChange.ActionTypes.Differences, newCP.Savings));
                            }
                        }

                        // The reverse pass only finds additions; matched promotions were already
                        // checked for savings above.
                        foreach (AppliedCustomerPromotion newCP in newLI.AppliedCustomerPromotions)
                        {
                            AppliedCustomerPromotion oldCP = null;
                            foreach (AppliedCustomerPromotion searchCP in oldLI.AppliedCustomerPromotions)
                            {
                                if (newCP.DefaultDescription == searchCP.DefaultDescription &&
                                    newCP.StartDate == searchCP.StartDate && newCP.EndDate == searchCP.EndDate)
                                {
                                    // Any match makes oldCP non-null, which is all the check below
                                    // needs.
                                    oldCP = newCP;
                                    break;
                                }
                            }

                            // A new promotion with no match on the old line is reported as Added,
                            // with its savings.
                            if (oldCP == null)
                            {
                                lChanges.Add(new UpdatePKBusinessLogic.UpdatePKPromotionsChange(newCP.Description, UpdatePKBusinessLogic.UpdatePKPromotionsChange.ActionTypes.Added, newCP.Savings));
                            }
                        }

                        // Only the first new line item matching the ID is compared.
                        break;
                    }
                }
            }

            return lChanges;
        }

        public static void GetCustomerPricingSummary(clsLineItemMaster oldLIM, clsLineItemMaster newLIM, UpdatePKBusinessLogic.UpdatePKChange customerPricingSummary)
        {
            // Same summary with nothing removed.
            UpdateLineItemsShared.GetCustomerPricingSummary(oldLIM, newLIM, new List<int>(), customerPricingSummary);
        }

        public static void GetCustomerPricingSummary(clsLineItemMaster oldLIM, clsLineItemMaster newLIM, List<int> lRemoveList, UpdatePKBusinessLogic.UpdatePKChange customerPricingSummary)
        {
            // The record's existing strings are parsed with the current culture's currency rules
            // as starting values, so totals are added onto them. A string that does not parse
            // makes double.Parse throw.
            double oldLastSavedQuoteValue = double.Parse(customerPricingSummary.OldValue, System.Globalization.NumberStyles.Currency);
            double newPriceQuoteValue = double.Parse(customerPricingSummary.NewValue, System.Globalization.NumberStyles.Currency);
            double priceDifference = double.Parse(customerPricingSummary.PriceDifference, System.Globalization.NumberStyles.Currency);

            foreach (clsLineItem oldLi in oldLIM.LineItems)
            {
                // Uses extended prices, so quantity is already part of each top-level item.
                oldLastSavedQuoteValue = oldLastSavedQuoteValue + oldLi.CustomerExtendedPrice;
            }

            foreach (clsLineItem oldLi in oldLIM.LineItems)
            {
                // bExtended true multiplies each value-add by its top-level item's quantity.
                // Example: start 0, item 200, value-add 10 at quantity 2 gives 220.
                UpdateLineItemsShared.GetValueAddTotals(oldLi, oldLi.Quantity, true, ref oldLastSavedQuoteValue);
            }

            foreach (clsLineItem newLi in newLIM.LineItems)
            {
                // New-side items take the same VP remove-list filter as in GetPricingChanges.
                if ((newLi.ConfiguratorType != ConfiguratorTypes.VP) || ((lRemoveList.Count == 0) || !lRemoveList.Contains(newLi.PartNumber)))
                {
                    newPriceQuoteValue = newPriceQuoteValue + newLi.CustomerExtendedPrice;
                }
            }

            foreach (clsLineItem newLi in newLIM.LineItems)
            {
                if ((newLi.ConfiguratorType != ConfiguratorTypes.VP) || ((lRemoveList.Count == 0) || !lRemoveList.Contains(newLi.PartNumber)))
                {
                    UpdateLineItemsShared.GetValueAddTotals(newLi, newLi.Quantity, lRemoveList, true, ref newPriceQuoteValue);
                }
            }

            // The totals and their difference are written back as currency strings, replacing what
            // was parsed.
            customerPricingSummary.OldValue = oldLastSavedQuoteValue.ToString("c");
            customerPricingSummary.NewValue = newPriceQuoteValue.ToString("c");
            customerPricingSummary.PriceDifference = (newPriceQuoteValue - oldLastSavedQuoteValue).ToString("c");
        }

        public static void GetTwoStepPricingSummary(clsLineItemMaster oldLIM, clsLineItemMaster newLIM, UpdatePKBusinessLogic.UpdatePKChange twoStepPricingSummary)
        {
            // Same summary with nothing removed.
            UpdateLineItemsShared.GetTwoStepPricingSummary(oldLIM, newLIM, new List<int>(), twoStepPricingSummary);
        }

        public static void GetTwoStepPricingSummary(clsLineItemMaster oldLIM, clsLineItemMaster newLIM, List<int> lRemoveList, UpdatePKBusinessLogic.UpdatePKChange twoStepPricingSummary)
        {
            // As in the customer summary, the record's strings are the starting values and must
            // parse as currency.
            double oldLastSavedQuoteValue = double.Parse(twoStepPricingSummary.OldValue, System.Globalization.NumberStyles.Currency);
            double newPriceQuoteValue = double.Parse(twoStepPricingSummary.NewValue, System.Globalization.NumberStyles.Currency);
            double priceDifference = double.Parse(twoStepPricingSummary.PriceDifference, System.Globalization.NumberStyles.Currency);

            foreach (clsLineItem oldLi in oldLIM.LineItems)
            {
                // Two-step extended prices form the base of the two-step total.
                oldLastSavedQuoteValue = oldLastSavedQuoteValue + oldLi.TwoStepExtendedPrice;
            }

            foreach (clsLineItem oldLi in oldLIM.LineItems)
            {
                // Value-adds count at CustomerListPrice times quantity, matching the two-step
                // totals in GetPricingChanges except for the quantity factor.
                UpdateLineItemsShared.GetValueAddTotals(oldLi, oldLi.Quantity, new List<int>(), true, true, ref oldLastSavedQuoteValue);
            }

            foreach (clsLineItem newLi in newLIM.LineItems)
            {
                if ((newLi.ConfiguratorType != ConfiguratorTypes.VP) || ((lRemoveList.Count == 0) || !lRemoveList.Contains(newLi.PartNumber)))
                {
                    newPriceQuoteValue = newPriceQuoteValue + newLi.TwoStepExtendedPrice;
                }
            }

            foreach (clsLineItem newLi in newLIM.LineItems)
            {
                // The remove list is passed on too, so removed value-add part numbers are skipped
                // inside kept items.
                if ((newLi.ConfiguratorType != ConfiguratorTypes.VP) || ((lRemoveList.Count == 0) || !lRemoveList.Contains(newLi.PartNumber)))
                {
                    UpdateLineItemsShared.GetValueAddTotals(newLi, newLi.Quantity, lRemoveList, true, true, ref newPriceQuoteValue);
                }
            }

            // Results replace the record's strings in current-culture currency format.
            twoStepPricingSummary.OldValue = oldLastSavedQuoteValue.ToString("c");
            twoStepPricingSummary.NewValue = newPriceQuoteValue.ToString("c");
            twoStepPricingSummary.PriceDifference = (newPriceQuoteValue - oldLastSavedQuoteValue).ToString("c");
        }

        public static float GetCustomerDiscountFromQuoteHeaderXML(clsQuotation quote, clsApplicationObject appObject, string brabeRenLocation)
        {
            // -1 is the not-found result, kept when no discount can be found or parsed on the
            // paths below.
            float discount = -1.0F;

            BaseQuoteHeaderField quoteHeaderPriceCodeField;
            // When the quote header configuration maps a Discount field, the header's discount
            // value is a price code name looked up in a list. Otherwise a raw number is read.
            var hasDiscountInConfig = appObject.AppConfig.baseQuoteHeaderConfiguration.ConfigValues.TryGetValue("Discount", out quoteHeaderPriceCodeField);

            if (hasDiscountInConfig)
            {
                // Holds a code name, not a number, on this path.
                var priceCode = quote.QuoteHeader.GetStandardQuoteHeaderNodeValue("discount");

                if (!String.IsNullOrEmpty(priceCode))
                {
                    var priceCodes = new List<PriceCode>();
                    string sDiscounts = null;

                    // The file is looked for beside this assembly, unless DebugAppPath is set. A
                    // non-empty brabeRenLocation takes priority over both.
                    string filePath = (typeof(UpdateLineItemsShared).Assembly.Location);
                    // Cuts the file name off the assembly path, leaving its folder.
                    filePath = filePath.Substring(0, filePath.LastIndexOf("\\"));
                    if (!String.IsNullOrEmpty(appObject.AppConfig.DebugAppPath))
                        filePath = appObject.AppConfig.DebugAppPath;
                    if (!String.IsNullOrEmpty(brabeRenLocation))
                        filePath = brabeRenLocation;

                    // The discounts list is an encrypted XML file in the chosen folder.
                    var fileName = filePath + @"\Discounts.xml.enc";

                    // A missing file leaves sDiscounts null, so the list holds at most the custom
                    // entry.
                    if (File.Exists(fileName))
                    {
                        sDiscounts = new Encryption().Decrypt(fileName);
                    }

                    if (sDiscounts != null)
                    {
                        var remotePriceCodeDoc = new XmlDocument();
                        // Each child of the root element supplies a Value and a Name node.
                        remotePriceCodeDoc.LoadXml(sDiscounts);

                        // Values are parsed with the invariant culture so the file reads the same
                        // under any regional setting.
                        var formatInfo = System.Globalization.CultureInfo.InvariantCulture;

                        foreach (XmlNode remoteDiscountCode in remotePriceCodeDoc.DocumentElement)
                        {
                            var remoteDiscount = new PriceCode();
                            remoteDiscount.fDiscount = Single.Parse(remoteDiscountCode.SelectSingleNode("Value").InnerText, formatInfo);
                            remoteDiscount.sPriceCode = remoteDiscountCode.SelectSingleNode("Name").InnerText;
                            priceCodes.Add(remoteDiscount);
                        }
                    }

                    // When custom values are allowed, a Custom entry is appended after the file's
                    // codes.
                    if (quoteHeaderPriceCodeField.AllowCustom)
                    {
                        var remoteDiscount = new PriceCode();
                        remoteDiscount.fDiscount = -1.0F;
                        remoteDiscount.sPriceCode = Strings.Custom;
                        remoteDiscount.bCustom = true;
                        priceCodes.Add(remoteDiscount);
                    }

                    // The first code whose name equals the header value wins, and file codes come
                    // before the custom entry.
                    foreach (PriceCode code in priceCodes)
                    {
                        if (code.sPriceCode == priceCode)
                        {
                            if (code.bCustom)
                            {
                                // On a parse failure TryParse leaves 0, so an unreadable custom
                                // value gives a discount of 0, not -1.
                                Single.TryParse(quote.QuoteHeader.GetStandardQuoteHeaderNodeValue("customdiscount"), out discount); //Xml Node names must be Case Sensitive.
                            }
                            else
                            {
                                // The file value is returned as read, before any multiplier step
                                // below.
                                discount = code.fDiscount;
                            }

                            break;
                        }
                    }
                    // A multiplier field stores the complement of the discount. For example, a 30
                    // percent discount becomes 70. When no code matched, -1 is kept as is.
                    if (quoteHeaderPriceCodeField.Multiplier && discount != -1.0F)
                    {
                        discount = 100.0F - discount;
                    }
                }
            }
            else //There is a pricecode to use, just discount is not mapped in QHeader
            {
                // Without a Discount mapping, a discount is read only when the header has a
                // non-empty pricecode.
                if (!String.IsNullOrEmpty(quote.QuoteHeader.GetStandardQuoteHeaderNodeValue("pricecode")))
                {
                    var dCode = -1.0F;

                    var strDiscount = quote.QuoteHeader.GetStandardQuoteHeaderNodeValue("discount");
                    // Parsed with the current culture. A failed parse leaves -1, and no multiplier
                    // step applies on this path.
                    if (!string.IsNullOrEmpty(strDiscount) && float.TryParse(strDiscount, out dCode))
                    {
                        discount = dCode;
                    }
                }
            }

            return discount;
        }

        public static bool RunConfiguratorForUpdateToLatestPK(ref clsLineItemMaster lineToUpdate, out string changesXml, clsQuotation quote, clsApplicationObject appObject, AProgrammingPoints programmingPoints, bool keepDealerPriceOverrides, bool keepCustomerPriceOverrides, string overrideBrabeRenPath, bool forceRemoteModeConfigurator, WebConfiguratorContext webContext, IntPtr? parentWindowHandle = null)
        {
            // Service lines are not run through a configurator; they report success with an empty
            // message list.
            if (LineItemMasterHelper.IsServiceLine(lineToUpdate))
            {
                changesXml = "<messages></messages>";
                return true;
            }
            bool didPkUpdateSucceed;
            ConfiguratorStructList allConfigurators;
            // Local data access is preferred when present, otherwise the configurator list comes
            // from the remote data access.
            if (appObject.LocalDataAccess != null)
                allConfigurators = appObject.LocalDataAccess.GetAllConfigurators(true, false);
            else
                allConfigurators = appObject.DataAccess.GetAllConfigurators(true);

            // The line decides which configurator ID its update needs.
            var configNeededForLine = lineToUpdate.GetConfiguratorIDForUpdates();

            // Find returns null when that configurator is not in the list.
            var currentlyInstalled = allConfigurators.Find(x => x.ConfiguratorID == configNeededForLine);

            if (currentlyInstalled != null)
            {
                // Every configurator is indexed by ID for the call; Hashtable.Add throws on a
                // duplicate ID.
                var hashtable = new System.Collections.Hashtable();
                foreach (var configStruct in allConfigurators)
                {
                    hashtable.Add(configStruct.ConfiguratorID, configStruct);
                }
                //Don't show the 'live' pricing since we aren't actually updating the line, we are copying it then updating it.
                CallConfigurator callConfigurator = new CallConfigurator(currentlyInstalled, appObject, programmingPoints, quote, hashtable);
                // The parent window handle is set only when the caller gives one.
                if (parentWindowHandle.HasValue)
                    callConfigurator.ParentWindowHandle = parentWindowHandle.Value;

                callConfigurator.UseLatestPK = true;
                // Remote mode is only ever switched on here; when the flag is false the
                // configurator's own setting is kept.
                if (forceRemoteModeConfigurator == true)
                    callConfigurator.RemoteMode = true;
                callConfigurator.WebContext = webContext;
                callConfigurator.BrabeRenOverridePath = overrideBrabeRenPath;

                // Dealer and customer price overrides are kept as the caller asks, and changed PK
                // data is ignored.
                var pkParams = new CallConfiguratorUpdatePKToLatestParams
                {
                    LineItemMaster = lineToUpdate,
                    KeepPrices = keepDealerPriceOverrides,
                    KeepCustomerPrices = keepCustomerPriceOverrides,
                    IgnoreChangedPKData = true
                };

                // The configurator reports success and fills the parameter object with its result.
                didPkUpdateSucceed = callConfigurator.UpdatePKToLatest(pkParams);

                // The line is read back from the parameters because the configurator may put a
                // different master there; the ref parameter hands it to the caller.
                lineToUpdate = pkParams.LineItemMaster;
                changesXml = pkParams.ChangesXml;
            }
            else
            {
                // No configurator found: an error message XML marked as needing a configurator is
                // returned and the call fails.
                changesXml = ConfiguratorUtilities.GenerateErrorXml(Strings.NoConfiguratorIsInstalledToConfigureThisItem, PKConversionErrorLevelsCommonLibrary.RequiresConfigurator, string.Empty);
                didPkUpdateSucceed = false;
            }
            return didPkUpdateSucceed;
        }
    }
}
