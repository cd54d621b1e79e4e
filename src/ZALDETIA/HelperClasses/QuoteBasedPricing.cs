/*
 * Recomputes a quote's automatic setup charges from the configured setup charge rules and the
 * parametric line items whose extra fields name those rules. Both public paths run the same steps
 * in the same order: load the rules, run CalculateNewQuantities, then run CalculateNewPrices. The
 * SetupChargeDataList built in the first step carries the accumulated values, computed prices and
 * Remove flags into each later step. CheckForErrors only reports entries below a rule's minimum
 * order value. CalculateSetupCharges writes the results into the quote's setup charge collection
 * and then fires a programming point. Charges marked Custom are never edited or removed, and a
 * customer discount of -1 means no flat percentage is applied.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;
using ZALDETIA.ParadigmPlus.ProgrammingPoints;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.CommonLibrary.Preferences;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.CommonLibrary.NameValue;

namespace ZALDETIA.HelperClasses
{
    /// <summary>
    /// Keeps one quote and its pricing context so the instance methods can forward to the static
    /// pipeline without the caller passing them again.
    /// </summary>
    public class QuoteBasedPricing
    {
        private ZALDETIA.CommonLibrary.Quotation.clsQuotation Quote { get; set; }
        /// <summary>
        /// Percentage taken off list price for rules with Discount set. For example, 15 turns a 200
        /// list price into a 170 dealer price. A value of -1 means no flat discount, so the range's
        /// discount type decides the dealer price instead.
        /// </summary>
        public float CustomerDiscount { get; set; }
        private ApplicationObject.clsApplicationObject AppObject { get; set; }
        private AProgrammingPoints ProgrammingPoints { get; set; }
        
        public QuoteBasedPricing(ZALDETIA.CommonLibrary.Quotation.clsQuotation quote, float customerDiscount, 
            ApplicationObject.clsApplicationObject appObject, AProgrammingPoints programmingPoints)
        {
            Quote = quote;
            CustomerDiscount = customerDiscount;
            AppObject = appObject;
            ProgrammingPoints = programmingPoints;
        }

        /// <summary>
        /// Runs the quantity and price steps without changing the quote and returns only minimum
        /// order violations. Unlike CalculateSetupCharges it does not check
        /// SuppressSCRecomputation. A null quote yields an empty list.
        /// </summary>
        public QuoteHeaderErrorList CheckForErrors()
        {
            if (Quote != null)
            {
                SetupChargeRuleList rules = AppObject.AppConfig.GetSetupChargeRules();

                SetupChargeDataList dataList = CalculateNewQuantities(Quote, rules);
                CalculateNewPrices(Quote, CustomerDiscount, AppObject, ProgrammingPoints, rules, dataList);
                return CheckForErrors(rules, dataList);
            }
            else
            {
                return new QuoteHeaderErrorList();
            }
        }

        public bool CalculateSetupCharges()
        {
            return CalculateSetupCharges(Quote, CustomerDiscount, AppObject, ProgrammingPoints);
        }

        /// <summary>
        /// Rebuilds the quote's setup charges and returns true if any charge was changed, added or
        /// removed. Nothing runs, and false is returned, when the quote is null or
        /// SuppressSCRecomputation is set.
        /// </summary>
        public static bool CalculateSetupCharges(ZALDETIA.CommonLibrary.Quotation.clsQuotation quote, float customerDiscount, 
            ApplicationObject.clsApplicationObject appObject, AProgrammingPoints programmingPoints)
        {
            bool UpdatesApplied = false;

            if ((quote != null) && (quote.SetupCharges.SuppressSCRecomputation == false))
            {
                SetupChargeRuleList rules = appObject.AppConfig.GetSetupChargeRules();

                SetupChargeDataList dataList = CalculateNewQuantities(quote, rules);
                CalculateNewPrices(quote, customerDiscount, appObject, programmingPoints, rules, dataList);
                UpdatesApplied = ApplyUpdates(quote, customerDiscount, appObject, rules, dataList);

                // The AfterSetupChargesCalculated hook runs after every recomputation, whether or
                // not ApplyUpdates changed anything.
                AfterSetupChargesCalculatedInfo afterSetupChargesCalculatedInfo = new AfterSetupChargesCalculatedInfo(appObject, quote);
                programmingPoints.AfterSetupChargesCalculated(afterSetupChargesCalculatedInfo);
            }

            return UpdatesApplied;
        }

        /// <summary>
        /// Per-rule accumulator. QtyValue totals the contribution of every matching line item, the
        /// prices are set later by CalculateNewPrices, and Remove marks an entry whose total falls
        /// in no price range.
        /// </summary>
        class SetupChargeData
        {
            public string Name;
            public double ListPrice;
            public double DealerPrice;
            /// <summary>
            /// Selects the price range, and for non-gross ranges it also multiplies the range
            /// price.
            /// </summary>
            public float QtyValue;
            /// <summary>
            /// LineItemData for each line item that fed this charge; ApplyUpdates later copies
            /// their IDs as links on the SetupCharge.
            /// </summary>
            public ArrayList LineItems;
            /// <summary>
            /// Set when no range covers the quantity. ApplyUpdates then deletes an existing
            /// non-custom charge with this name and creates none.
            /// </summary>
            public bool Remove;
            /// <summary>
            /// Overwritten by each contributing line item, together with ProductCode, so the values
            /// from the last item processed are kept.
            /// </summary>
            public int BrandID;
            public string ProductCode;

            public SetupChargeData()
            {
                LineItems = new ArrayList();
                Name = "";
                ListPrice = 0;
                DealerPrice = 0;
                QtyValue = 0;
                Remove = false;
                BrandID = 0;
                ProductCode = string.Empty;
            }
        }

        /// <summary>
        /// Snapshot of one contributing line item. Its list and dealer prices drive the
        /// ItemPricingDiscount calculations.
        /// </summary>
        class LineItemData
        {
            public Guid LineItemID;
            public float LineItemValue;
            public double ListPrice;
            public double DealerPrice;
            public float Qty;
        }

        /// <summary>
        /// Untyped list of SetupChargeData that is searched by name, ignoring case and surrounding
        /// spaces.
        /// </summary>
        class SetupChargeDataList : ArrayList
        {
            /// <summary>
            /// The getter returns the first matching entry, or null if none matches. The setter
            /// replaces every matching entry and adds nothing when no name matches.
            /// </summary>
            public SetupChargeData this[string name]
            {
                get
                {
                    foreach (SetupChargeData data in this)
                    {
                        if (data.Name.Trim().ToUpper() == name.Trim().ToUpper())
                        {
                            return data;
                        }
                    }
                    return null;
                }
                set
                {
                    for (int i = 0; i < this.Count; i++)
                    {
                        if (((SetupChargeData)(this[i])).Name.Trim().ToUpper() == name.Trim().ToUpper())
                        {
                            this[i] = value;
                        }
                    }
                }
            }

            /// <summary>
            /// Uses the same name comparison as the indexer and stops at the first match.
            /// </summary>
            public bool HasData(string Name)
            {
                bool hasData = false;
                foreach (object data in this)
                {
                    if (((SetupChargeData)(data)).Name.Trim().ToUpper() == Name.Trim().ToUpper())
                    {
                        hasData = true;
                        break;
                    }
                }
                return hasData;
            }
        }

        /// <summary>
        /// Builds one SetupChargeData per rule that at least one qualifying line item names in its
        /// extra fields. Rules that no item names get no entry, which later causes ApplyUpdates to
        /// drop their non-custom charges.
        /// </summary>
        private static SetupChargeDataList CalculateNewQuantities(ZALDETIA.CommonLibrary.Quotation.clsQuotation quote, SetupChargeRuleList rules)
        {
            SetupChargeDataList dataList = new SetupChargeDataList();
            int ii;
            int i;

            // Calculate the Setup Charge Quantities based on the Setup Charge Configurations
            for (ii = 0; ii < quote.LineItemMasters.Count; ii++)
            {
                clsLineItemMaster lineItemMaster = quote.LineItemMasters[ii];
                for (i = 0; i < lineItemMaster.LineItems.Count; i++)
                {
                    clsLineItem lineItem = lineItemMaster.LineItems[i];
                    // Only parametric line items that are not canceled count toward setup charges.
                    if ((lineItem.ConfiguratorType == ConfiguratorTypes.Parametric) && (lineItem.Canceled == CanceledStatus.False))
                    {
                        foreach (SetupChargeRule chargeRule in rules)
                        {
                            float fValue = 0;
                            bool hasField = false;
                            // The first extra field whose name equals the rule name, ignoring case
                            // and surrounding spaces, supplies the value.
                            foreach (ZALDETIA.CommonLibrary.NameValue.clsNameValue nameValue in lineItem.ExtraDataClass.ExtraFields)
                            {
                                if (nameValue.Name.Trim().ToUpper() == chargeRule.Name.Trim().ToUpper())
                                {
                                    hasField = true;
                                    // float.Parse uses the current culture. If the value fails to
                                    // parse, fValue stays 0 but the field still counts as present,
                                    // so the item is linked to the charge with a zero value.
                                    try
                                    {
                                        fValue = float.Parse(nameValue.Value);
                                        break;
                                    }
                                    catch
                                    {
                                        break;
                                    }
                                }
                            }

                            if (hasField == true)
                            {
                                SetupChargeData data = null;
                                // Entries are created on first use, so the order of line items and
                                // rules decides the list order.
                                if (dataList.HasData(chargeRule.Name) == true)
                                {
                                    data = dataList[chargeRule.Name];
                                }
                                else
                                {
                                    data = new SetupChargeData();
                                    data.Name = chargeRule.Name;
                                    dataList.Add(data);
                                }

                                LineItemData lineItemData = new LineItemData();
                                lineItemData.DealerPrice = lineItem.DealerPrice;
                                lineItemData.LineItemID = lineItem.LineItemID;
                                lineItemData.ListPrice = lineItem.ListPrice;
                                lineItemData.Qty = lineItem.Quantity;

                                // Example with two items of quantity 3 and 2 whose field values
                                // are 4 and 5. Quantity sums 3+2=5, Value_Per_Quote sums 4+5=9,
                                // and any other rule type sums 4*3+5*2=22.
                                if (chargeRule.SetupChargeRuleType == SetupChargeRuleTypes.Quantity)
                                {
                                    data.QtyValue += lineItem.Quantity;
                                    lineItemData.LineItemValue = lineItem.Quantity;
                                }
                                else if (chargeRule.SetupChargeRuleType == SetupChargeRuleTypes.Value_Per_Quote)
                                {
                                    data.QtyValue += fValue;
                                    lineItemData.LineItemValue = fValue;
                                }
                                else
                                {
                                    data.QtyValue += (fValue * lineItem.Quantity);
                                    lineItemData.LineItemValue = (fValue * lineItem.Quantity);
                                }

                                data.BrandID = lineItemMaster.BrandID;
                                data.ProductCode = lineItem.ProductCode;
                                data.LineItems.Add(lineItemData);
                            }
                        }
                    }
                }
            }

            return dataList;
        }

        /// <summary>
        /// Sets ListPrice and DealerPrice for each accumulated entry from the range that matches
        /// its QtyValue. Entries with no matching range are flagged Remove instead.
        /// </summary>
        private static void CalculateNewPrices(ZALDETIA.CommonLibrary.Quotation.clsQuotation quote, float customerDiscount, ApplicationObject.clsApplicationObject appObject,
            AProgrammingPoints programmingPoints, SetupChargeRuleList rules, SetupChargeDataList dataList)
        {
            // Returning early skips the GetDiscountEffectiveDate programming point when there is
            // nothing to price.
            if (dataList.Count == 0)
            {
                return;
            }

            // The effective date returned by the programming point decides which client discounts
            // are loaded in the GlobalDiscount branches.
            var discountEffectiveDateParams = new GetDiscountEffectiveDateParams(appObject, quote);
            DateTime discountEffectiveDate = programmingPoints.GetDiscountEffectiveDate(discountEffectiveDateParams);

            // Calculate the new setup charge pricing based on the values calulated above
            foreach (SetupChargeData data in dataList)
            {
                // Each entry's name was copied from a rule, so this lookup finds the rule that
                // created the entry.
                SetupChargeRule rule = rules[data.Name];
                SetupChargeRuleRange rangeData = null;
                // Convert.ToInt32 rounds to the nearest integer, with halves going to the even
                // number. So a QtyValue of 2.5 looks up range 2, and 3.5 looks up range 4.
                rangeData = rule.SetupChargeRuleRangeList.GetSetupChargeRuleRange(Convert.ToInt32(data.QtyValue));
                if (rangeData != null)
                {
                    if (rule.Discount == true)
                    {
                        // A gross price is a flat charge that does not depend on the accumulated
                        // quantity.
                        if (rangeData.SetupChargePriceType == SetupChargePriceTypes.GrossPrice)
                        {
                            data.ListPrice = rangeData.Price;
                            if (customerDiscount != -1)
                            {
                                // Example: a range price of 200 with a customer discount of 15
                                // gives 200 - 200 * 0.15 = 170.
                                data.DealerPrice = data.ListPrice - (data.ListPrice * (customerDiscount / 100));
                            }
                            else if (rangeData.setupChargeDiscount.DiscountType == SetupChargeDiscountTypes.GlobalDiscount)
                            {
                                double fDiscount = 0;
                                clsNamefValueList discounts = appObject.DataAccess.GetDiscountsForClient(quote.ClientID, discountEffectiveDate);
                                // Looks up the client's discount that matches the range's
                                // discount, by ID first and then by name.
                                fDiscount = GetDiscount(discounts, rangeData.setupChargeDiscount);
                                if (fDiscount > 0)
                                {
                                    data.DealerPrice = data.ListPrice * fDiscount;
                                }
                            }
                            else if (rangeData.setupChargeDiscount.DiscountType == SetupChargeDiscountTypes.ItemPricingDiscount)
                            {
                                // Applies the contributing items' combined discount share to the
                                // charge. For example, list prices 100 and 300 with dealer prices
                                // 80 and 240 give (400 - 320) / 400 = 0.2. A 150 charge then gets
                                // a dealer price of 150 * 0.8 = 120.
                                double fDiscountDollars = 0;
                                double fDiscountPct = 0;
                                double fListPriceTally = 0;
                                double fDealerPriceTally = 0;
                                foreach (LineItemData liData in data.LineItems)
                                {
                                    fListPriceTally += liData.ListPrice;
                                    fDealerPriceTally += liData.DealerPrice;
                                }
                                // A zero list total would divide by zero, so in that case no
                                // dealer price is derived.
                                if (fListPriceTally > 0)
                                {
                                    fDiscountDollars = fListPriceTally - fDealerPriceTally;
                                    fDiscountPct = fDiscountDollars / fListPriceTally;
                                    data.DealerPrice = data.ListPrice * (1.0 - fDiscountPct);
                                }
                            }
                        }
                        else
                        {
                            // Per-unit range. For example, a QtyValue of 22 at a range price of 5
                            // gives a list price of 110.
                            data.ListPrice = data.QtyValue * rangeData.Price;
                            if (customerDiscount != -1)
                            {
                                data.DealerPrice = data.ListPrice - (data.ListPrice * (customerDiscount / 100));
                            }
                            else if (rangeData.setupChargeDiscount.DiscountType == SetupChargeDiscountTypes.GlobalDiscount)
                            {
                                clsNamefValueList discounts = appObject.DataAccess.GetDiscountsForClient(quote.ClientID, discountEffectiveDate);
                                double dAdderDollars = 0;
                                double discount = GetDiscount(discounts, rangeData.setupChargeDiscount);
                                dAdderDollars += data.ListPrice - (data.ListPrice * discount * data.QtyValue);
                                data.DealerPrice = dAdderDollars;
                            }
                            else if (rangeData.setupChargeDiscount.DiscountType == SetupChargeDiscountTypes.ItemPricingDiscount)
                            {
                                double dAdderDollars = 0;
                                foreach (LineItemData liData in data.LineItems)
                                {
                                    double dPercentage = 0;
                                    if (liData.ListPrice > 0)
                                    {
                                        dPercentage = (liData.ListPrice - liData.DealerPrice) / liData.ListPrice;
                                    }
                                    dAdderDollars += data.ListPrice - (data.ListPrice * dPercentage * data.QtyValue);
                                }
                                data.DealerPrice = dAdderDollars;
                            }
                        }
                    }
                    else
                    {
                        // Rules without Discount charge the dealer the same amount as the list
                        // price.
                        if (rangeData.SetupChargePriceType == SetupChargePriceTypes.GrossPrice)
                        {
                            data.ListPrice = rangeData.Price;
                            data.DealerPrice = data.ListPrice;
                        }
                        else
                        {
                            data.ListPrice = data.QtyValue * rangeData.Price;
                            data.DealerPrice = data.ListPrice;
                        }
                    }
                }
                else
                {
                    // ApplyUpdates and CheckForErrors both skip pricing for an entry flagged here.
                    data.Remove = true;
                }
            }
        }

        /// <summary>
        /// Adds an error for each priced entry whose QtyValue is below its rule's MinimumOrderQty.
        /// Entries flagged Remove are skipped.
        /// </summary>
        private static QuoteHeaderErrorList CheckForErrors(SetupChargeRuleList rules, SetupChargeDataList dataList)
        {
            QuoteHeaderErrorList errorList = new QuoteHeaderErrorList();

            foreach (SetupChargeData data in dataList)
            {
                if (data.Remove == false)
                {
                    SetupChargeRule rule = rules[data.Name];

                    if (data.QtyValue < rule.MinimumOrderQty)
                    {
                        QuoteHeaderError errorInfo = new QuoteHeaderError();
                        // A rule's own non-empty message is used when present; otherwise a generic
                        // message states the required and current values.
                        if (rule.MinimumOrderErrorMessage != null && rule.MinimumOrderErrorMessage.Length > 0)
                        {
                            errorInfo.ErrorMessage = rule.MinimumOrderErrorMessage;
                        }
                        else
                        {
                            errorInfo.ErrorMessage = "A minimum order qty/value of " + rule.MinimumOrderQty.ToString() + " is required.  Your current qty/value is " + data.QtyValue.ToString();
                        }
                        // ErrorTypes.SetupCharge marks each error as coming from setup charge
                        // rules.
                        errorInfo.ErrorType = ErrorTypes.SetupCharge;
                        errorList.Add(errorInfo);
                    }
                }
            }

            return errorList;
        }

        /// <summary>
        /// Writes the computed entries into quote.SetupCharges and returns whether anything
        /// changed. Non-custom charges are updated or created, or removed when their entry is
        /// flagged Remove or missing altogether; custom charges are left as they are.
        /// </summary>
        private static bool ApplyUpdates(ZALDETIA.CommonLibrary.Quotation.clsQuotation quote, float customerDiscount, ApplicationObject.clsApplicationObject appObject, 
            SetupChargeRuleList rules, SetupChargeDataList dataList)
        {
            bool UpdateApplied = false;
            // Removals are queued and applied only after each loop. The second pass enumerates
            // quote.SetupCharges itself and must not change it during enumeration.
            List<SetupCharge> removeList = new List<SetupCharge>();

            // Apply the updates to the Setup Charges
            if (dataList.Count != 0)
            {
				// Evaluated once and passed as both two-step flags of every UpdateMargin call.
				bool userHasTwoStepUserSecurity = appObject.User.ValidateSecurity("TwoStepUser") || appObject.User.ValidateSecurity("TwoStep");
                foreach (SetupChargeData data in dataList)
                {
                    if (quote.SetupCharges.HasCharge(data.Name) == true)
                    {
                        SetupCharge setupCharge = quote.SetupCharges[data.Name];
                        if (data.Remove == false)
                        {
                            // An existing non-custom charge is fully overwritten, including its
                            // line item links, and any manual dealer price override is cleared.
                            if (setupCharge.Custom == false)
                            {
                                UpdateApplied = true;
                                SetupChargeRule rule = rules[data.Name];
                                setupCharge.DealerPrice = data.DealerPrice;
                                setupCharge.Description = rule.Description;
                                setupCharge.ListPrice = data.ListPrice;
                                setupCharge.OriginalDealerPrice = data.DealerPrice;
                                setupCharge.OverrideDealerPrice = false;
                                setupCharge.BrandID = data.BrandID;
                                setupCharge.ProductCode = data.ProductCode;
                                setupCharge.LineItems.Clear();
                                foreach (LineItemData lineItemData in data.LineItems)
                                {
                                    SetupChargeLineItem setupChargeLineItem = new SetupChargeLineItem();
                                    setupChargeLineItem.LineItemID = lineItemData.LineItemID;
                                    setupCharge.LineItems.Add(setupChargeLineItem);
                                }

                                // Rules without Discount pass -1, the same value CustomerDiscount
                                // uses for no flat discount.
                                if (rule.Discount == true)
                                {
                                    Pricing.UpdatePricing(setupCharge, customerDiscount, appObject.AppConfig.DiscountUserEnteredParts);
                                }
                                else
                                {
                                    Pricing.UpdatePricing(setupCharge, -1, appObject.AppConfig.DiscountUserEnteredParts);
                                }

                                // Margins are recalculated after pricing so they reflect the new
                                // list and dealer prices.
                                Pricing.UpdateMargin(setupCharge, quote.CustomerPriceItems,
                                    userHasTwoStepUserSecurity, userHasTwoStepUserSecurity, quote.MarkupType, quote.QuoteType, appObject.AppConfig.UseCustomerListPrice,
                                    true, false, false, null, null, false, UserContexts.BusinessLogicLayer, -1, appObject.AppConfig.CopyDealerPriceToCustomerPriceForManualLines, quote.TwoStepCompanyMarkupPriceType, quote.TwoStepCompanyDiscounts, null);
                            }
                        }
                        else
                        {
                            if (setupCharge.Custom == false)
                            {
                                removeList.Add(setupCharge);
                            }
                        }
                    }
                    else
                    {
                        // A charge is created only when its range was priced. A Remove entry with
                        // no existing charge needs no action.
                        if (data.Remove == false)
                        {
                            SetupCharge setupCharge = new SetupCharge();
                            SetupChargeRule rule = rules[data.Name];
                            setupCharge.Name = rule.Name;
                            setupCharge.DealerPrice = data.DealerPrice;
                            setupCharge.Description = rule.Description;
                            setupCharge.ListPrice = data.ListPrice;
                            setupCharge.OriginalDealerPrice = data.DealerPrice;
                            setupCharge.OverrideDealerPrice = false;
                            setupCharge.BrandID = data.BrandID;
                            setupCharge.ProductCode = data.ProductCode;
                            float fMarginPct = 0;
                            float fMarginAmt = 0;
                            float fUpperRange = 0;
                            float fLowerRange = 0;
                            bool isAmountInRange = true;
                            bool isPercentageInRange = true;

                            // These quote preferences feed the margin settings applied by
                            // SetMarginPreferences.
                            clsPreferencesList prefs = appObject.DataAccess.GetQuotePreferences(quote.QuotationID, true); ;
                            
                            // Both range checks use the new charge's current markup values and
                            // return their limits through the out parameters.
                            isAmountInRange = PricingShared.CheckMarginAmtRange(quote.ClientID, quote.TwoStepCompanyID, (float)setupCharge.MarkupAmt, out fMarginAmt, out fMarginPct, appObject.DataAccess);
                            isPercentageInRange = PricingShared.CheckMarginPctRange(quote.ClientID, quote.TwoStepCompanyID, (float)setupCharge.MarkupPct, out fLowerRange, out fUpperRange, appObject.DataAccess);

                            Pricing.SetMarginPreferences(quote, setupCharge, fMarginAmt, fMarginPct, fLowerRange, fUpperRange, isPercentageInRange, isAmountInRange, prefs);

                            // The dealer tax fields are set from Tax3, Tax4 and the client tax
                            // code only when this is not a dealer system and customer price is not
                            // used for tax codes. Otherwise only customer pricing info is set from
                            // the tax code.
                            if (appObject.AppConfig.DealerSystem == false && appObject.AppConfig.UseCustomerPriceForTaxCodes == false)
                            {
                                setupCharge.SetDealerTax1(quote.Tax3);
                                setupCharge.SetDealerTax2(quote.Tax4);
                                setupCharge.SetDealerPricingInfoFromTaxCode(appObject.DataAccess.GetClientTaxCode(quote.ClientTaxCodeID));
                            }
                            else
                            {
                                setupCharge.SetCustomerPricingInfoFromTaxCode(appObject.DataAccess.GetClientTaxCode(quote.ClientTaxCodeID));
                            }
                            
                            setupCharge.LineItems.Clear();
                            foreach (LineItemData lineItemData in data.LineItems)
                            {
                                SetupChargeLineItem setupChargeLineItem = new SetupChargeLineItem();
                                setupChargeLineItem.LineItemID = lineItemData.LineItemID;
                                setupCharge.LineItems.Add(setupChargeLineItem);
                            }

                            UpdateApplied = true;
                            // The charge is added to the quote before UpdatePricing and
                            // UpdateMargin run, the same pricing steps used for an updated charge.
                            quote.SetupCharges.Add(setupCharge);
                            if (rule.Discount == true)
                            {
                                Pricing.UpdatePricing(setupCharge, customerDiscount, appObject.AppConfig.DiscountUserEnteredParts);
                            }
                            else
                            {
                                Pricing.UpdatePricing(setupCharge, -1, appObject.AppConfig.DiscountUserEnteredParts);
                            }

                            Pricing.UpdateMargin(setupCharge, quote.CustomerPriceItems, userHasTwoStepUserSecurity, userHasTwoStepUserSecurity, quote.MarkupType,
                                quote.QuoteType, appObject.AppConfig.UseCustomerListPrice, true, false, false, null, null, false, UserContexts.BusinessLogicLayer, -1, appObject.AppConfig.CopyDealerPriceToCustomerPriceForManualLines, quote.TwoStepCompanyMarkupPriceType, quote.TwoStepCompanyDiscounts, null);
                        }
                    }
                }
            }

            // Charges whose entries were flagged Remove are deleted here.
            if (removeList.Count > 0)
            {
                UpdateApplied = true;
                foreach (SetupCharge setupCharge in removeList)
                {
                    quote.SetupCharges.Remove(setupCharge);
                }
            }

            // The second pass removes non-custom charges whose name has no entry at all. For
            // example, when the last line item carrying a field named after a rule is canceled,
            // that rule's charge disappears here. Entries flagged Remove still have an entry and
            // were handled above.
            removeList.Clear();
            foreach (SetupCharge setupCharge in quote.SetupCharges)
            {
                bool hasRule = false;
                foreach (SetupChargeData data in dataList)
                {
                    // Uses the same name comparison as the list indexer, ignoring case and
                    // surrounding spaces.
                    if (data.Name.Trim().ToUpper() == setupCharge.Name.Trim().ToUpper())
                    {
                        hasRule = true;
                        break;
                    }
                }

                if ((hasRule == false) && (setupCharge.Custom == false))
                {
                    removeList.Add(setupCharge);
                }
            }

            if (removeList.Count != 0)
            {
                UpdateApplied = true;
                foreach (SetupCharge setupCharge in removeList)
                {
                    quote.SetupCharges.Remove(setupCharge);
                }
            }

            return UpdateApplied;
        }

        // Gets discount based on Setup Charge Setup
        private static double GetDiscount(ZALDETIA.CommonLibrary.NameValue.clsNamefValueList alDiscounts, SetupChargeDiscount discount)
        {
            // Holds the matched discount value, and stays 0 when nothing matches.
            double discountId = 0;

            foreach (clsNamefValue rec in alDiscounts)
            {
                // A match on the discount ID is tried first.
                if (rec.ID == discount.DiscountID)
                {
                    discountId = rec.Value;
                    break;
                }
            }

            // A name match is tried when no ID matched, or when the ID match carried a value of 0.
            // This name comparison ignores case but not surrounding spaces.
            if (discountId == 0)
            {
                foreach (clsNamefValue rec in alDiscounts)
                {
                    if (rec.Name.ToUpper() == discount.DiscountName.ToUpper())
                    {
                        discountId = rec.Value;
                        break;
                    }
                }
            }

            return discountId;
        }
    }
}
