namespace ZALDETIA.HelperClasses
{
    using ZALDETIA.CommonLibrary;
    using ZALDETIA.CommonLibrary.Preferences;
    using ZALDETIA.CommonLibrary.Quotation;
    using ZALDETIA.ApplicationConfiguration;
    using ZALDETIA.ApplicationObject;
    using ZALDETIA.ParadigmPlus;
    using ZALDETIA.ParadigmPlus.ProgrammingPoints;
    using ZALDETIA.ParadigmPlus.WebCommon;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Class designed to help with pricing by encapsulating common code
    /// </summary>
    public static class PricingHelper
    {
        #region Public Methods

        /// <summary>
        /// Implement the tiered promotions pricing
        /// </summary>
        /// <param name="oProgrammingPoints">The programming points</param>
        /// <param name="oQuote">The quote</param>
        /// <param name="AppObject">The Application Object</param>
        /// <param name="bUseCustomerListPriceCodes">Whether the client uses customer LPCs</param>
        public static void UpdateMarginWithTieredPromotion(AProgrammingPoints oProgrammingPoints, clsQuotation oQuote, clsApplicationObject AppObject, bool bUseCustomerListPriceCodes)
        {
            LineItemMasterList oLineItemMastersForCurrentBrand;
            // Lines are grouped by brand because tiers are chosen from each brand's own total.
            Dictionary<int, LineItemMasterList> dLineItemMasters = oQuote.GetLineItemMastersByBrands();

            foreach (int iBrandID in dLineItemMasters.Keys)
            {
                oLineItemMastersForCurrentBrand = dLineItemMasters[iBrandID];
                // Passing false skips the plain margin pass, because callers run this only after
                // every line already has its plain margin.
                UpdateMarginWithTieredPromotion(oProgrammingPoints, oQuote, AppObject, bUseCustomerListPriceCodes, oLineItemMastersForCurrentBrand, iBrandID, false);
            }
        }

        /// <summary>
        /// Implements the tiered promotions to grab best tiered promotion. Called while adding a part. 
        /// Needs to be called always from your Margin Helper class after you do the original logic.
        /// If this method is not overridden for a client, then just do the original tiered promotion calculation
        /// </summary>
        /// <param name="oProgrammingPoints">The programming points</param>
        /// <param name="oQuote">The quote</param>
        /// <param name="AppObject">The Application Object</param>
        /// <param name="bUseCustomerListPriceCodes">Whether the given client uses customer LPCs</param>
        /// <param name="oLineItemMasters">The line item master list for the brand</param>
        /// <param name="iBrandID">The brand ID</param>
        /// <returns>bool where return value tells exactly what happens:
        /// false when no changes are made i.e. either DoesTieredPricingExistForBrand returns false 
        /// or GetBestTieredPromotion call returns false;
        /// true when the original tiered pricing logic is applied as with tiered promotions</returns>
        public static bool UpdateMarginWithTieredPromotion(
            AProgrammingPoints oProgrammingPoints, clsQuotation oQuote, clsApplicationObject AppObject,
            bool bUseCustomerListPriceCodes, LineItemMasterList oLineItemMasters, int iBrandID)
        {
            // The plain margin pass defaults to on, so callers passing one brand get a full
            // recalculation.
            return UpdateMarginWithTieredPromotion(oProgrammingPoints, oQuote, AppObject,
                                                    bUseCustomerListPriceCodes, oLineItemMasters,
                                                    iBrandID, true);
        }

        /// <summary>
        /// Implements the tiered promotions to grab best tiered promotion. Called while adding a part or updating
        /// a brand static charge
        /// </summary>
        /// <param name="oProgrammingPoints">The programming points</param>
        /// <param name="oQuote">The quote</param>
        /// <param name="AppObject">The Application Object</param>
        /// <param name="bUseCustomerListPriceCodes">Whether the given client uses customer LPCs</param>
        /// <param name="oLineItemMasters">The line item master list for the brand</param>
        /// <param name="iBrandID">The brand ID</param>
        /// /// <param name="bNeedToUpdateMarginWithoutTieredPromotion">Whether to update the list of LineItemMasters without using Tiered promotion
        /// In scenarios where tiered promotion is handled by itself, this can be false.</param>
        /// <returns>bool where return value tells exactly what happens:
        /// false when no changes are made i.e. either DoesTieredPromotionExistForBrand returns false 
        /// or GetBestTieredPromotion call returns false;
        /// true when the original tiered pricing logic is applied as with tiered promotions</returns>
        public static bool UpdateMarginWithTieredPromotion(
            AProgrammingPoints oProgrammingPoints, clsQuotation oQuote, clsApplicationObject AppObject,
            bool bUseCustomerListPriceCodes, LineItemMasterList oLineItemMasters, int iBrandID,
            bool bNeedToUpdateMarginWithoutTieredPromotion)
        {
            // The same list serves both the plain pass and the tiered pass.
            return UpdateMarginWithTieredPromotion(oProgrammingPoints, oQuote, AppObject, 
                                                    bUseCustomerListPriceCodes, oLineItemMasters,
                                                    iBrandID, bNeedToUpdateMarginWithoutTieredPromotion,
                                                    oLineItemMasters);
        }

        /// <summary>
        /// Implements the tiered promotions to grab best tiered promotion. Called while adding a part or updating
        /// a brand static charge
        /// </summary>
        /// <param name="oProgrammingPoints">The programming points</param>
        /// <param name="oQuote">The quote</param>
        /// <param name="AppObject">The Application Object</param>
        /// <param name="bUseCustomerListPriceCodes">Whether the given client uses customer LPCs</param>
        /// <param name="oLineItemMasters">The line item master list for the brand</param>
        /// <param name="iBrandID">The brand ID</param>
        /// <param name="bNeedToUpdateMarginWithoutTieredPromotion">Whether to update the list of LineItemMasters without using Tiered promotion
        /// In scenarios where tiered promotion is handled by itself, this can be false.</param>
        /// <param name="oLineItemMastersToUpdateWithoutTieredPromotion">The line item master list with LineItemMasters to be updated
        /// without tiered promotions</param>
        /// <returns>bool where return value tells exactly what happens:
        /// false when no changes are made i.e. either DoesTieredPromotionExistForBrand returns false 
        /// or GetBestTieredPromotion call returns false;
        /// true when the original tiered pricing logic is applied as with tiered promotions</returns>
        public static bool UpdateMarginWithTieredPromotion(
            AProgrammingPoints oProgrammingPoints, clsQuotation oQuote, clsApplicationObject AppObject,
            bool bUseCustomerListPriceCodes, LineItemMasterList oLineItemMasters, int iBrandID,
            bool bNeedToUpdateMarginWithoutTieredPromotion, LineItemMasterList oLineItemMastersToUpdateWithoutTieredPromotion)
        {
            // The result stays false unless at least one line is repriced with a promotion. An
            // empty brand list returns false even when a promotion exists.
            bool bIsTieredPricingApplied = false;

            // update margin without using tiered promtion first
            if (bNeedToUpdateMarginWithoutTieredPromotion)
            {
                // The list is enumerated through an ArrayList cast, so LineItemMasterList must be
                // an ArrayList at runtime or this throws InvalidCastException.
                foreach (clsLineItemMaster oLineItemMaster in (System.Collections.ArrayList)oLineItemMastersToUpdateWithoutTieredPromotion)
                {
                    //set up before programming point parameters
                    BeforeUpdateMarginParameters oBeforeUpdateMarginParameters = new BeforeUpdateMarginParameters(
                           BeforeUpdateMarginParametersTypes.UpdateLineItemDealerPricing, oQuote, oLineItemMaster, null, AppObject);

                    oProgrammingPoints.BeforeUpdateMargin(oBeforeUpdateMarginParameters);

                    // update margin
                    AppObject.UpdateMarginFromQuote(oLineItemMaster, oQuote, true, bUseCustomerListPriceCodes);

                    //set up after programming point parameters                      
                    AfterUpdateMarginParameters oAfterUpdateMarginParameters = new AfterUpdateMarginParameters(
                        AfterUpdateMarginParametersTypes.UpdateLineItemDealerPricing, oQuote, oLineItemMaster, null, AppObject);

                    oProgrammingPoints.AfterUpdateMargin(oAfterUpdateMarginParameters);
                }
            }

            DoesTieredPricingExistForBrandParameters DoesTieredPromotionExistForBrandParameters =
                    new ZALDETIA.ParadigmPlus.ProgrammingPoints.DoesTieredPricingExistForBrandParameters(oQuote, iBrandID);

            // The plain margin pass above has already run regardless of this result. A false
            // result leaves those plain margins in place.
            if (oProgrammingPoints.DoesTieredPricingExistForBrand(DoesTieredPromotionExistForBrandParameters))
            {
                BrandTotal oBrandTotal = oQuote.GetBrandTotal(iBrandID);
                GetBestTieredPromotionParameters oGetBestTieredPromotionParameters =
                    new ZALDETIA.ParadigmPlus.ProgrammingPoints.GetBestTieredPromotionParameters(AppObject, oQuote, iBrandID, oBrandTotal);

                if (oProgrammingPoints.GetBestTieredPromotion(oGetBestTieredPromotionParameters))
                {
                    CustomerPriceItem oBestTieredPromotion = oGetBestTieredPromotionParameters.Results.BestTieredPromotion;
                    CustomerPriceItemDictionary dCustomerPriceItems =
                        oBestTieredPromotion.BuildCustomerPriceItemsForLines(iBrandID, oBrandTotal, oQuote.LineItemMasters);

                    // Only the brand's lines are repriced, but all of them are. This differs from
                    // the overload taking oLim, which reprices one line.
                    foreach (clsLineItemMaster oLineItemMaster in (System.Collections.ArrayList)oLineItemMasters)
                    {
                        CustomerPriceItem oCustomerPriceItemForCurrentLineItem = null;
                        if (dCustomerPriceItems.ContainsKey(oLineItemMaster.LineItemMasterID))
                        {
                            oCustomerPriceItemForCurrentLineItem = dCustomerPriceItems[oLineItemMaster.LineItemMasterID];
                        }
                        else // looks like this should not be null, just to be safe.
                        {
                            // When the promotion gives no item for a line, the promotion itself is
                            // applied as that line's price item.
                            oCustomerPriceItemForCurrentLineItem = oBestTieredPromotion;
                        }

                        //set up before programming point params
                        BeforeUpdateMarginParameters oBeforeUpdateMarginParameters = new ZALDETIA.ParadigmPlus.ProgrammingPoints.BeforeUpdateMarginParameters(
                            BeforeUpdateMarginParametersTypes.UpdateLineItemDealerPricing, oQuote, oLineItemMaster, null, AppObject,
                            false,  // do not set marking price anyway in this path
                            true // TPS is applied part # level
                        );
                        oProgrammingPoints.BeforeUpdateMargin(oBeforeUpdateMarginParameters);

                        // update margin using the best tiered promotion promo setting
                        AppObject.UpdateMarginFromQuote(oLineItemMaster, oQuote, true,
                            bUseCustomerListPriceCodes, oCustomerPriceItemForCurrentLineItem);

                        //set up after programming point params
                        AfterUpdateMarginParameters oAfterUpdateMarginParameters = new AfterUpdateMarginParameters(
                            AfterUpdateMarginParametersTypes.UpdateLineItemDealerPricing, oQuote, oLineItemMaster, null, AppObject, true);
                        oProgrammingPoints.AfterUpdateMargin(oAfterUpdateMarginParameters);

                        // This is set inside the loop, so true means at least one line of the
                        // brand was repriced with a promotion.
                        bIsTieredPricingApplied = true;
                    }
                }
            }

            return bIsTieredPricingApplied;
        }

        /// <summary>
        /// Implements the tiered promotions to grab best tiered promotion. Called while adding a part or updating
        /// a brand static charge
        /// </summary>
        /// <param name="oProgrammingPoints">The programming points</param>
        /// <param name="oQuote">The quote</param>
        /// <param name="AppObject">The Application Object</param>
        /// <param name="bUseCustomerListPriceCodes">Whether the given client uses customer LPCs</param>
        /// <param name="oLineItemMasters">The line item master list for the brand</param>
        /// <param name="iBrandID">The brand ID</param>
        /// <param name="oLim">To compute tiered promotions either even without this line item, or with this line item.</param>
        public static void UpdateMarginWithTieredPromotion(AProgrammingPoints oProgrammingPoints, clsQuotation oQuote, clsApplicationObject AppObject,
            bool bUseCustomerListPriceCodes, LineItemMasterList oLineItemMasters, int iBrandID, clsLineItemMaster oLim)
        {
            // to make a deep copy of line item master list, which is needed by GetBestTieredPromotionParameters
            LineItemMasterList oCopyOfLineItemMasters = new LineItemMasterList();

            // Builds the brand list used to choose the tier. Lines other than oLim are smart
            // clones, so the margin recalculated here changes only the copies and never the
            // quote's real lines.
            foreach (clsLineItemMaster oLim2 in (System.Collections.ArrayList)oLineItemMasters)
            {
                clsLineItemMaster oLim3 = null;

                //For LIMs other than the one for which UpdateMarginFromQuote was called, a copy of LIM is used,
                //in order to check against the Tiered Promotion rules without the line item material added.
                //Otherwise - if there was only one LIM existing and the user has added the material thru the Add Materials screen,
                //GetBestTieredPromotion call returns false and hence *No tiered promtions* are applied.

                // smart clone it instead of reloading from db. Otherwise the newly added percentage margin gets lost
                if (oLim2.LineItemMasterID != oLim.LineItemMasterID)
                    oLim3 = oLim2.SmartClone(oLim2.Number, false);
                else
                    oLim3 = oLim;

                oCopyOfLineItemMasters.Add(oLim3);

                BeforeUpdateMarginParameters oBeforeUpdateMarginParameters = new ZALDETIA.ParadigmPlus.ProgrammingPoints.BeforeUpdateMarginParameters(
                  BeforeUpdateMarginParametersTypes.UpdateLineItemDealerPricing, oQuote, oLim3, null, AppObject);

                oProgrammingPoints.BeforeUpdateMargin(oBeforeUpdateMarginParameters);

                AppObject.UpdateMarginFromQuote(oLim3, oQuote, true, bUseCustomerListPriceCodes);

                AfterUpdateMarginParameters oAfterUpdateMarginParameters = new AfterUpdateMarginParameters(
                    AfterUpdateMarginParametersTypes.UpdateLineItemDealerPricing, oQuote, oLim3, null, AppObject);

                oProgrammingPoints.AfterUpdateMargin(oAfterUpdateMarginParameters);

            }

            DoesTieredPricingExistForBrandParameters DoesTieredPromotionExistForBrandParameters =
        new ZALDETIA.ParadigmPlus.ProgrammingPoints.DoesTieredPricingExistForBrandParameters(oQuote, iBrandID);

            if (oProgrammingPoints.DoesTieredPricingExistForBrand(DoesTieredPromotionExistForBrandParameters))
            {
                // The brand total comes from the copied list, not from the quote. This way the
                // tier is chosen from the freshly recalculated values, including oLim.
                BrandTotal oBrandTotal = oQuote.GetBrandTotal(oCopyOfLineItemMasters);
                GetBestTieredPromotionParameters oGetBestTieredPromotionParameters =
                    new ZALDETIA.ParadigmPlus.ProgrammingPoints.GetBestTieredPromotionParameters(AppObject, oQuote, iBrandID, oBrandTotal, oCopyOfLineItemMasters);

                if (oProgrammingPoints.GetBestTieredPromotion(oGetBestTieredPromotionParameters))
                {
                    CustomerPriceItem oBestTieredPromotion = oGetBestTieredPromotionParameters.Results.BestTieredPromotion;

                    CustomerPriceItemDictionary dCustomerPriceItems =
                        oBestTieredPromotion.BuildCustomerPriceItemsForLines(iBrandID, oBrandTotal, oQuote.LineItemMasters);

                    // Only oLim receives the tiered promotion here. Other lines of the brand are
                    // left unchanged by this method.
                    CustomerPriceItem oCustomerPriceItemForCurrentLineItem = null;
                    if (dCustomerPriceItems.ContainsKey(oLim.LineItemMasterID))
                    {
                        oCustomerPriceItemForCurrentLineItem = dCustomerPriceItems[oLim.LineItemMasterID];
                    }
                    else // looks like this should not be null, just to be safe.
                    {
                        // When the promotion gives no item for this line, the promotion itself is
                        // applied as the line's price item.
                        oCustomerPriceItemForCurrentLineItem = oBestTieredPromotion;
                    }

                    //set up before programming point params
                    BeforeUpdateMarginParameters oBeforeUpdateMarginParameters = new ZALDETIA.ParadigmPlus.ProgrammingPoints.BeforeUpdateMarginParameters(
                        BeforeUpdateMarginParametersTypes.UpdateLineItemDealerPricing, oQuote, oLim, null, AppObject,
                        false,  // do not set the marking price anyway in this path
                        true    // TPS is applied at part # level
                    );

                    oProgrammingPoints.BeforeUpdateMargin(oBeforeUpdateMarginParameters);

                    // update the margin using the best tiered promotion promo settigns
                    AppObject.UpdateMarginFromQuote(oLim, oQuote, true,
                        bUseCustomerListPriceCodes, oCustomerPriceItemForCurrentLineItem);

                    //set up after programming point params

                    AfterUpdateMarginParameters oAfterUpdateMarginParameters = new AfterUpdateMarginParameters(
                        AfterUpdateMarginParametersTypes.UpdateLineItemDealerPricing, oQuote, oLim, null, AppObject,
                        true // TPS is applied at part # level
                    );

                    oProgrammingPoints.AfterUpdateMargin(oAfterUpdateMarginParameters);
                }
            }
        }

        /// <summary>
        /// Updates all line item masters in the quote (used after editing quote customer discount for example)
        /// </summary>
        /// <param name="quote">The quote</param>
        /// <param name="customerDiscount">The new quote discount</param>
        /// <param name="appObject">The application object</param>
        /// <param name="programmingPoints">The programming points</param>
        /// <returns>A value indicating whether the operations were performed or bypass (because of business rules)</returns>
        public static bool UpdatePricing(
            clsQuotation quote,
            float customerDiscount,
            clsApplicationObject appObject,
            AProgrammingPoints programmingPoints)
        {
            // The null test comes first so the client lookup is not reached for a missing quote.
            bool bUseCustomerListPriceCodes = quote != null && appObject.UseCustomerListPriceCodes(quote.ClientID);
            // When this returns false, nothing on the quote is touched, including tiered
            // promotions.
            if (quote != null && (quote.Status == QuoteStatus.Entered
                    || (quote.Status == QuoteStatus.OrderReceived && appObject.User.ValidateSecurity("ReOrderQuote"))
                    || (quote.Status == QuoteStatus.Acknowledged && appObject.AppConfig.UpdateCertifedPricing)))
            {
                for (int i = 0; i < quote.LineItemMasters.Count; i++)
                {
                    clsLineItemMaster lim = quote.LineItemMasters[i];
                    // Contract adjustments, return lines and dealer vendor lines without
                    // independent pricing keep their prices as they are.
                    if (!lim.ContractAdjustment
                        && lim.ReturnLIM == ReturnLIMTypes.NotReturnLIM
                        && (!lim.IsDealerVendorLine
                            || lim.VendorIndependentPricing))
                    {
                        // The new discount is applied before the margin is recalculated, since the
                        // margin is computed from the discounted price.
                        ZALDETIA.CommonLibrary.Pricing.UpdatePricing(lim, customerDiscount, appObject.AppConfig.DiscountUserEnteredParts);

                        BeforeUpdateMarginParameters oBeforeUpdateMarginParameters = new ZALDETIA.ParadigmPlus.ProgrammingPoints.BeforeUpdateMarginParameters(
                            BeforeUpdateMarginParametersTypes.UpdateLineItemDealerPricing,
                            quote,
                            lim,
                            null,
                            appObject
                            );
                        programmingPoints.BeforeUpdateMargin(oBeforeUpdateMarginParameters);
                        appObject.UpdateMarginFromQuote(lim, quote, true, bUseCustomerListPriceCodes);

                        AfterUpdateMarginParameters oAfterUpdateMarginParameters = new ZALDETIA.ParadigmPlus.ProgrammingPoints.AfterUpdateMarginParameters(
                            AfterUpdateMarginParametersTypes.UpdateLineItemDealerPricing,
                            quote,
                            lim,
                            null,
                            appObject
                            );
                        programmingPoints.AfterUpdateMargin(oAfterUpdateMarginParameters);
                    }
                }

                // The tiered pass runs once after the loop, so every brand total already reflects
                // the new discount.
                HelperClasses.PricingHelper.UpdateMarginWithTieredPromotion(programmingPoints, quote,
                    appObject, bUseCustomerListPriceCodes);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Updates all line item masters in the quote (used after editing quote customer discount for example)
        /// </summary>
        /// <param name="quote">The quote</param>
        /// <param name="customerDiscount">The new quote discount</param>
        /// <param name="appObject">The application object</param>
        /// <param name="programmingPoints">The programming points</param>
        public static void UpdateQuotePricing(
            clsQuotation quote,
            float customerDiscount,
            clsApplicationObject appObject,
            AProgrammingPoints programmingPoints)
        {
            if (quote != null)
            {
                // pass -1 as customerDiscount to just refresh the pricing using its existing parameters
                bool isRedoPricing = customerDiscount > -1;

                bool bUseCustomerListPriceCodes = appObject.UseCustomerListPriceCodes(quote.ClientID);
                for (int i = 0; i < quote.LineItemMasters.Count; i++)
                {
                    clsLineItemMaster lim = quote.LineItemMasters[i];
                    var shouldUpdateLIM = !lim.ContractAdjustment
                                        && lim.ReturnLIM == ReturnLIMTypes.NotReturnLIM
                                        && (!lim.IsDealerVendorLine || lim.VendorIndependentPricing);
                    if (isRedoPricing)
                    {
                        // Lines from a quote template are held back only when a new discount is
                        // being applied. A plain refresh still recalculates them.
                        shouldUpdateLIM &= !lim.isFromQuoteTemplate;
                    }

                    if (shouldUpdateLIM)
                    {
                        if (isRedoPricing)
                        {
                            ZALDETIA.CommonLibrary.Pricing.UpdatePricing(
                                lim,
                                customerDiscount,
                                appObject.AppConfig.DiscountUserEnteredParts);
                        }

                        BeforeUpdateMarginParameters oBeforeUpdateMarginParameters = new ZALDETIA.ParadigmPlus.ProgrammingPoints.BeforeUpdateMarginParameters(
                            BeforeUpdateMarginParametersTypes.UpdateLineItemDealerPricing,
                            quote,
                            lim,
                            null,
                            appObject
                            );
                        programmingPoints.BeforeUpdateMargin(oBeforeUpdateMarginParameters);
                        appObject.UpdateMarginFromQuote(lim, quote, true, bUseCustomerListPriceCodes);

                        AfterUpdateMarginParameters oAfterUpdateMarginParameters = new ZALDETIA.ParadigmPlus.ProgrammingPoints.AfterUpdateMarginParameters(
                            AfterUpdateMarginParametersTypes.UpdateLineItemDealerPricing,
                            quote,
                            lim,
                            null,
                            appObject);
                        programmingPoints.AfterUpdateMargin(oAfterUpdateMarginParameters);

                        // May need this to update Markup %/$ functions in config
                        quote.EditLineItemMaster(lim);
                    }
                }

                // Tiered promotions run only after every line has its plain margin, because the
                // best tier depends on brand totals built from those margins.
                HelperClasses.PricingHelper.UpdateMarginWithTieredPromotion(programmingPoints, quote,
                    appObject, bUseCustomerListPriceCodes);
            }
        }

        /// <summary>
        /// Updates the margins for all line item masters in the quote.  This is generally used when the markup method is changed, and
        /// thus the base points for the margins is changing for each line.
        /// </summary>
        /// <param name="quote">The quote</param>
        /// <param name="appObject">The application object</param>
        /// <param name="programmingPoints">The programming points</param>
        /// <param name="skipPreferencesCheck">Whether margin preferences should be skipped (will be set if not already set for lines)</param>
        /// <param name="excludeSetupCharges">Whether setup charges should be skipped (already set)</param>
        public static void UpdateMargin(
            clsQuotation quote,
            clsApplicationObject appObject,
            AProgrammingPoints programmingPoints,
            bool skipPreferencesCheck = false,
            bool excludeSetupCharges = false)
        {
            bool bUseCustomerListPriceCodes = appObject.UseCustomerListPriceCodes(quote.ClientID);

            for (int i = 0; i < quote.LineItemMasters.Count; i++)
            {
                clsLineItemMaster lim = quote.LineItemMasters[i];
                // validate the line items on each line item master have margin preferences set
                // if not, then set them to the default values
                if (!skipPreferencesCheck)
                {
                    foreach (clsLineItem line in lim.LineItems)
                    {
                        if (!line.MarginPreferencesSet)
                        {
                            // Missing margin preferences are filled with defaults for the line's
                            // brand. This happens even on lines skipped by the filter below.
                            PricingShared.SetMarginPreferences(quote, line, true, appObject, lim.BrandID);
                        }
                    }
                }

                if (!lim.ContractAdjustment
                    && lim.ReturnLIM == ReturnLIMTypes.NotReturnLIM
                    && (!lim.IsDealerVendorLine
                        || lim.VendorIndependentPricing))
                {
                    BeforeUpdateMarginParameters oBeforeUpdateMarginParameters = new ZALDETIA.ParadigmPlus.ProgrammingPoints.BeforeUpdateMarginParameters(
                        BeforeUpdateMarginParametersTypes.UpdateLineItemDealerPricing,
                        quote,
                        lim,
                        null,
                        appObject
                        );
                    programmingPoints.BeforeUpdateMargin(oBeforeUpdateMarginParameters);

                    appObject.UpdateMarginFromQuote(lim, quote, true, bUseCustomerListPriceCodes);

                    AfterUpdateMarginParameters oAfterUpdateMarginParameters = new ZALDETIA.ParadigmPlus.ProgrammingPoints.AfterUpdateMarginParameters(
                        AfterUpdateMarginParametersTypes.UpdateLineItemDealerPricing,
                        quote,
                        lim,
                        null,
                        appObject
                        );
                    programmingPoints.AfterUpdateMargin(oAfterUpdateMarginParameters);
                }
            }
            // The tiered pass runs before setup charges and after all line margins are set.
            UpdateMarginWithTieredPromotion(programmingPoints, quote,
                   appObject, bUseCustomerListPriceCodes);

            if (!excludeSetupCharges)
            {
                foreach (SetupCharge setupCharge in quote.SetupCharges)
                {
                    // Setup charges take a null line item master, so their margin is computed from
                    // the quote alone.
                    appObject.UpdateMarginFromQuote(null, setupCharge, quote, true, false, bUseCustomerListPriceCodes);
                }
            }
        }

        /// <summary>
        /// Updates the quote pricing and margin preferences after something changes on a line (like adding, updating or deleting a part)
        /// </summary>
        /// <param name="quote">The quote</param>
        /// <param name="customerDiscount">The customer discount</param>
        /// <param name="appObject">The application object</param>
        /// <param name="programmingPoints">The programming points</param>
        public static void UpdateQuoteAfterLineChanges(
            clsQuotation quote,
            float customerDiscount,
            clsApplicationObject appObject,
            AProgrammingPoints programmingPoints)
        {
            // The quote token is refreshed first. Setup charges are then recalculated before
            // totals, so the totals include the new charges.
            quote.UpdateQuoteToken();

            QuoteBasedPricing.CalculateSetupCharges(quote, customerDiscount, appObject, programmingPoints);

            QuotePricingParams quotePricingParams = appObject.GetQuotePricingParams(quote);
            Pricing.ProcessQuoteTotals(quote, quotePricingParams);
        }

        /// <summary>
        /// Gets the markup type for a new quote based on the client and two step company settings
        /// </summary>
        /// <param name="clientId">The client ID</param>
        /// <param name="appObject">The application object</param>
        /// <returns>The markup type</returns>
        public static MarkupTypes GetNewQuoteMarkupType(Guid clientId, clsApplicationObject appObject)
        {
            MarkupTypes markupType = appObject.DataAccess.GetClientMarkupType(clientId);

            // Either security right marks the user as two-step.
            bool isTwoStep = appObject.User.ValidateSecurity("TwoStepUser") || appObject.User.ValidateSecurity("TwoStep");
            Guid TwoStepCompanyID = appObject.DataAccess.GetDefaultTwoStepCompanyID(
                appObject.User.UserID,
                isTwoStep,
                clientId);

            // Guid.Empty means the user has no default two-step company, so the client's markup
            // type stands.
            if (isTwoStep
                &&
                appObject.AppConfig.EnableTwoStepCompanyPricingFields
                &&
                TwoStepCompanyID != Guid.Empty)
            {
                var TwoStepMarkupType = appObject.DataAccess.GetTwoStepCompanyMarkupType(TwoStepCompanyID);

                // UseClientDefault, and any value not matched below, leave the client's markup
                // type unchanged.
                if (TwoStepMarkupType == TwoStepCompanyMarkupTypes.UseClientDefault)
                {
                    // Not filling in from TwoStepCompany
                }
                else if (TwoStepMarkupType == TwoStepCompanyMarkupTypes.Multiply)
                {
                    // The Multiply company setting maps to percentage markup, and Divide maps to
                    // division markup.
                    markupType = MarkupTypes.Percentage;
                }
                else if (TwoStepMarkupType == TwoStepCompanyMarkupTypes.Divide)
                {
                    markupType = MarkupTypes.Division;
                }
            }

            return markupType;
        }

        /// <summary>
        /// Sets the currency for quote.
        /// </summary>
        /// <param name="quote">The quote.</param>
        /// <param name="appObject">The application object.</param>
        public static void SetDefaultCurrencyForQuote(clsQuotation quote, clsApplicationObject appObject)
        {
            // Without multiple currencies, the quote's CurrencyID is left untouched.
            if (appObject.AppConfig.UseMultipleCurrencies)
            {
                // Set the default currency from the clients master record. 
                if (appObject.User.Manufacturer || appObject.LocalDataAccess == null)
                {
                    quote.CurrencyID = appObject.RemoteDataAccessSQL.GetClientData(quote.ClientID).CurrencyID;
                }
                else
                {
                    int iTempCurrencyID = 0;
                    // A missing or non-numeric local value leaves the currency as 0.
                    int.TryParse(appObject.LocalDataAccess.GetClientFieldAsString(quote.ClientID, "CurrencyID"), out iTempCurrencyID);
                    quote.CurrencyID = iTempCurrencyID;
                }
            }
        }

        /// <summary>
        /// Sets the default orice book for a quote (usually when a quote is created manually)
        /// </summary>
        /// <param name="quote">The quote</param>
        /// <param name="appObject">The application object</param>
        /// <param name="programmingPoints">The programming points</param>
        public static void SetDefaultPriceBookForQuote(clsQuotation quote, clsApplicationObject appObject, AProgrammingPoints programmingPoints)
        {
            // 0 is passed as the current price book, so the client's default is chosen rather than
            // a previous selection.
            UpdatePriceBookForQuote(quote, appObject, programmingPoints, 0, quote.ClientID);
        }

        /// <summary>
        /// Updates the price book used for a quote (after a new quote is loaded, or the client changes)
        /// </summary>
        /// <param name="quote">The quote</param>
        /// <param name="appObject">The application object</param>
        /// <param name="programmingPoints">The programming points</param>
        /// <param name="currentPriceBookID">The value of the currently selected price book ID</param>
        /// <param name="clientID">Client for the quote</param>
        public static void UpdatePriceBookForQuote(clsQuotation quote, clsApplicationObject appObject, AProgrammingPoints programmingPoints, int currentPriceBookID, Guid clientId)
        {
            // The effective date comes from the programming point, so customised builds can price
            // against a different date.
            var effectiveDate = programmingPoints.GetPriceBookEffectiveDate(new GetPriceBookEffectiveDateParams(appObject, quote, false));
            PricingShared.UpdatePriceBook(currentPriceBookID, quote, appObject, clientId, effectiveDate);
        }

        /// <summary>
        /// Updates the taxes from a tax code (fall out)
        /// </summary>
        /// <param name="quote">The quote</param>
        /// <param name="newTaxCode">The new tax code</param>
        /// <param name="newTax1">The new tax 1 value</param>
        /// <param name="newTax2">The new tax 2 value</param>
        /// <param name="appConfig">The application configuration</param>
        /// <param name="forceRefresh">Whether to full recalc</param>
        /// <returns>A value indicating whether taxes were changed by this operation</returns>
        public static bool UpdateTaxesFromTaxCode(clsQuotation quote, ClientTaxCode newTaxCode, double newTax1, double newTax2, clsApplicationConfiguration appConfig, bool forceRefresh)
        {
            bool pricingChanged = false;

            // A null appConfig makes every flag false, and the dealer-price setting becomes No.
            var isDealerSystem = appConfig != null && (appConfig.DealerSystem || appConfig.UseCustomerPriceForTaxCodes);
            var installationLinesEnabled = appConfig != null && appConfig.InstallationLinesEnabled;
            var serviceOrderEnabled = appConfig != null && appConfig.ServiceOrderEnabled;
            var useDealerTaxForServiceOrderEnabled = appConfig != null && appConfig.ApplyDealerTaxToServiceOrderLines;
            var isWholesale = appConfig != null && appConfig.DisableUpdateNewTaxCodeRatesToQuote;
            var editDealerPricesSetting = appConfig != null ? appConfig.AllowVendorIndependentPricingChanges : AllowVendorIndependentPricingChanges.No;

            List<KeyValuePair<TaxFieldTypes, double>> TaxesChangedDict = new List<KeyValuePair<TaxFieldTypes, double>>();

            // A null tax code is stored as 0. Clearing the code therefore counts as a change
            // whenever the quote had one.
            int newTaxCodeId = newTaxCode != null ? newTaxCode.ID : 0;
            // forceRefresh reapplies the rates even when the code is unchanged.
            bool taxChangesOccurred = newTaxCodeId != quote.ClientTaxCodeID || forceRefresh;
            if (taxChangesOccurred)
            {
                quote.ClientTaxCodeID = newTaxCodeId;

                if (editDealerPricesSetting != AllowVendorIndependentPricingChanges.No)
                {
                    foreach (clsLineItemMaster lim in quote.LineItemMasters)
                    {
                        // Any line whose vendor-independent pricing flag changes marks the result
                        // as changed.
                        pricingChanged |= lim.SetVendorIndependentPricing(editDealerPricesSetting);
                    }
                }
            }

            // Dealer systems write the rates into Tax1/Tax2 and the quote preferences. Others
            // write them into the quote's Tax3/Tax4.
            if (isDealerSystem)
            {
                if (taxChangesOccurred)
                {
                    // When a new tax code was selected
                    TaxesChangedDict.Add(new KeyValuePair<TaxFieldTypes, double>(TaxFieldTypes.Tax1, newTax1));
                    TaxesChangedDict.Add(new KeyValuePair<TaxFieldTypes, double>(TaxFieldTypes.Tax2, newTax2));
                    pricingChanged = Pricing.UpdateTaxes(TaxesChangedDict, false, quote, Guid.Empty, newTaxCodeId, installationLinesEnabled, serviceOrderEnabled, appConfig.AutoUpdateInstalltionLineTaxes, useDealerTaxForServiceOrderEnabled, isWholesale);
                    foreach (SetupCharge setupChargeRow in quote.SetupCharges)
                    {
                        pricingChanged |= Pricing.UpdateTaxField(TaxesChangedDict, setupChargeRow, false);
                    }

                    // Preferences are rebuilt with the new rates, and every other preference is
                    // carried over from the quote.
                    quote.Preferences = clsQuotation.GeneratePreferencesXML(
                        quote.ConfiguratorPreferences,
                        quote.MarginAmtPreference,
                        quote.MarginPctPreference,
                        newTax1,
                        newTax2,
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
                        quote.MarkupTypeFromDealerPoint);
                }
            }
            else
            {
                if (taxChangesOccurred)
                {
                    pricingChanged |= Pricing.CopyDealerChargesTaxableAllLines(quote, newTaxCode);
                    pricingChanged |= quote.SetupCharges.SetDealerPricingInfoFromTaxCode(newTaxCode);
                }

                bool taxChangesSinceSetup = false;
                // A changed rate alone triggers an update, even when the tax code stays the same.
                if (quote.Tax3 != newTax1 || taxChangesOccurred)
                {
                    quote.Tax3 = newTax1;
                    TaxesChangedDict.Add(new KeyValuePair<TaxFieldTypes, double>(TaxFieldTypes.Tax3, quote.Tax3));
                    taxChangesSinceSetup = true;
                }
                if (quote.Tax4 != newTax2 || taxChangesOccurred)
                {
                    quote.Tax4 = newTax2;
                    TaxesChangedDict.Add(new KeyValuePair<TaxFieldTypes, double>(TaxFieldTypes.Tax4, quote.Tax4));
                    taxChangesSinceSetup = true;
                }

                // Line taxes are recalculated only when at least one of Tax3/Tax4 changed.
                if (taxChangesSinceSetup)
                {
                    pricingChanged |= Pricing.UpdateTaxes(TaxesChangedDict, false, quote, Guid.Empty, newTaxCodeId, installationLinesEnabled, serviceOrderEnabled, appConfig != null && appConfig.AutoUpdateInstalltionLineTaxes, useDealerTaxForServiceOrderEnabled, isWholesale);

                    // Setup charges receive only the dealer taxes that changed. Tax3 maps to
                    // dealer tax 1 and Tax4 maps to dealer tax 2.
                    foreach (var kvp in TaxesChangedDict)
                    {
                        if (kvp.Key == TaxFieldTypes.Tax3)
                        {
                            // Okay, now lets update the quote setup charges from older columns
                            pricingChanged |= quote.SetupCharges.SetDealerTax1(quote.Tax3);
                        }
                        else if (kvp.Key == TaxFieldTypes.Tax4)
                        {
                            // Okay, now lets update the quote setup charges from older columns
                            pricingChanged |= quote.SetupCharges.SetDealerTax2(quote.Tax4);
                        }
                    }
                }
            }

            return pricingChanged;
        }

        /// <summary>
        /// Checks business rules to see whether the user can update the discount on a quote
        /// </summary>
        /// <param name="quoteDiscountValue">The quote discount value</param>
        /// <param name="quote">The quote</param>
        /// <param name="appObject">The application object</param>
        /// <returns>A value indicating whether the user can update the discount</returns>
        public static bool CanUpdateQuoteDiscount(float quoteDiscountValue, clsQuotation quote, clsApplicationObject appObject)
        {
            // The reorder permission is looked up from the current user's "ReOrderQuote" security
            // right.
            return CanUpdateQuoteDiscount(quoteDiscountValue, quote, appObject, appObject.User.ValidateSecurity("ReOrderQuote"));
        }

        /// <summary>
        /// Checks business rules to see whether the user can update the discount on a quote
        /// </summary>
        /// <param name="quoteDiscountValue">The quote discount value</param>
        /// <param name="quote">The quote</param>
        /// <param name="appObject">The application object</param>
        /// <param name="reorderAllowed">Whether re-ordering quotes is allowed</param>
        /// <returns>A value indicating whether the user can update the discount</returns>
        public static bool CanUpdateQuoteDiscount(float quoteDiscountValue, clsQuotation quote, clsApplicationObject appObject, bool reorderAllowed)
        {
            // -1 is the "no new discount" value, so it never permits an update whatever the quote
            // status is.
            return quoteDiscountValue != -1 && (
                    quote.Status == QuoteStatus.Entered
                    || (quote.Status == QuoteStatus.OrderReceived && reorderAllowed)
                    || (quote.Status == QuoteStatus.Acknowledged && appObject.AppConfig.UpdateCertifedPricing)
                );
        }

        /// <summary>
        /// Optional recalc of line dealer pricing fields (primary conversion, discount, extended)
        /// </summary>
        /// <param name="lineItem">The line item being added</param>
        /// <param name="quote">the quote</param>
        /// <param name="appObject">the application object</param>
        /// <param name="quoteDiscountValue">If set, forces a refresh of the line's dealer price using the given discount. -1 means use the line's existing discount</param>
        /// <returns>A value indicating whether any data was changed on the line item</returns>
        public static bool UpdateDealerPriceAfterEditingPriceMods(
            clsLineItem lineItem,
            clsQuotation quote,
            clsApplicationObject appObject,
            float? quoteDiscountValue = null)
        {
            bool pricingChanged = false;

            // Even if not always checked with properties dialog, keep this for when it is (needs to recalc DP to remove override flags before it is stored)
            if (lineItem.OverrideDealerDiscount)
            {
                // The override is undone only when no discount in the list is flagged as
                // overridden. Otherwise the override flag and markup are kept as they are.
                if (Pricing.FindOverriddenDiscount(lineItem.Discounts) == null)
                {
                    if (quote.MarkupType == MarkupTypes.Percentage)
                    {
                        // Strips the dealer markup before it is cleared, treating DealerPrice as
                        // base × (1 + pct) + amt. For example, DealerPrice 115 with amt 5 and pct
                        // 0.10 gives (115 − 5) / 1.1 = 100. This must run before the markup fields
                        // are zeroed below.
                        lineItem.DealerPrice = (lineItem.DealerPrice - lineItem.DealerMarkupAmt) / (1 + lineItem.DealerMarkupPct);
                    }
                    else
                    {
                        // This is the inverse for the non-percentage markup type, treating
                        // DealerPrice as base × (1 − pct) − amt. For example, DealerPrice 85 with
                        // amt 5 and pct 0.10 gives (85 + 5) / 0.9 = 100.
                        lineItem.DealerPrice = (lineItem.DealerPrice + lineItem.DealerMarkupAmt) / (1 - lineItem.DealerMarkupPct);
                    }
                    // The markup is zeroed only after it has been removed from DealerPrice. This
                    // keeps it from being stripped a second time on a later call.
                    lineItem.DealerMarkupPct = 0;
                    lineItem.DealerMarkupAmt = 0;
                    lineItem.OverrideDealerDiscount = false;
                    pricingChanged = true;
                }
            }

            // A null discount becomes -1, which CanUpdateQuoteDiscount always rejects. The line's
            // existing discount is then used and the quote discount is not pushed.
            bool updateQuoteDiscount = CanUpdateQuoteDiscount(quoteDiscountValue ?? -1, quote, appObject);
            pricingChanged |= Pricing.UpdateDealerPrice(lineItem, quoteDiscountValue ?? -1, updateQuoteDiscount, appObject.AppConfig.DiscountUserEnteredParts);

            return pricingChanged;
        }

        #endregion Public Methods
    }
}
