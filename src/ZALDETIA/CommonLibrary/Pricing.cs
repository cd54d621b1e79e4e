/*
 * Computes a quote's customer and dealer totals by pricing each line item of each line item
 * master, then adding setup charges, rounding taxes, applying quote-level dealer overrides and
 * adding insurance charges. GetQuoteTotals first gets per-line discounts from
 * CalculateQuoteDiscounts, keyed by line item ID, and subtracts them throughout. It gathers every
 * figure in one QuotePricingTotals object, which it returns early with partial sums whenever
 * AbortPricingTotals reports a stop. It also writes to the quote: line surtax amounts, retention
 * values, template option retention totals, insurance charges and the setup charges'
 * IncludeQuoteDiscounts flag. ProcessQuoteTotals runs it and copies the grand totals and dealer
 * charge totals back onto the quote.
 */
using ZALDETIA.CommonLibrary.Quotation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// The price class that contains all of the information needed to return the price of the quote.
    /// </summary>
    public abstract partial class Pricing
    {
        #region Methods

        /// <summary>
        /// Gets the quote totals.
        /// </summary>
        /// <param name="quote">The quote.</param>
        /// <param name="pricingParams">The params.</param>
        /// <returns>The Quote Pricing Totals</returns>
        public static QuotePricingTotals GetQuoteTotals(clsQuotation quote, QuotePricingParams pricingParams)
        {
            #region Init

            // The matching UnIndent and the field dump of the totals are written only when a run
            // reaches the end.
            if (Pricing.EnablePriceTotalsTrace) { WritePriceTrace("GetQuoteTotals", Pricing.PriceTraceIndent.Indent); }

            // All accumulators start at their defaults; each abort return hands back whatever has
            // been summed so far, without the rounding and grand totals computed at the end.
            QuotePricingTotals totals = new QuotePricingTotals();

            // AbortPricingTotals is polled between most steps, so a stop request is honoured
            // quickly even inside the nested line loops.
            if (Pricing.AbortPricingTotals())
            { return totals; }

            // The discount totals must exist before the loop, because every priced line looks up
            // its own entry by LineItemID to subtract price, charge and tax discounts.
            totals.QuoteDiscountTotals = CalculateQuoteDiscounts(quote, pricingParams);

            if (Pricing.AbortPricingTotals())
            { return totals; }

            // Both stay unset unless insurance charges are requested and a percentage-based charge
            // exists. Every later use of the options is guarded by hasInsuranceExclusions, so the
            // null options object is never read.
            bool hasInsuranceExclusions = false;
            PricingOptions insurancePricingOptions = null;

            if (Pricing.AbortPricingTotals())
            { return totals; }

            // InsuranceCharges is tested first, so HasPercentageBasedCharge is not called when
            // insurance is turned off.
            if (pricingParams.InsuranceCharges && quote.InsuranceCharges.HasPercentageBasedCharge())
            {
                insurancePricingOptions = quote.InsuranceCharges.GetPercentageBasedCharge().PricingOptions;
                hasInsuranceExclusions = insurancePricingOptions.HasExclusions();
            }

            if (Pricing.AbortPricingTotals())
            { return totals; }

            // Retention totals are reset before pricing; after the loop only options whose quote
            // ID collected a retention value receive a new RetentionTotal.
            if (quote.WasCreatedFromTemplate)
            { quote.TemplateInfo.ResetRetentionTotals(); }

            if (Pricing.AbortPricingTotals())
            { return totals; }

            // Maps an option's quote ID to the sum of retention values from every line retention
            // tied to that option.
            System.Collections.Generic.Dictionary<Guid, double> retentionUpdates = new System.Collections.Generic.Dictionary<Guid, double>();
            // With no tax code, rate and limit are zero, which skips the surtax block for every
            // line.
            totals.SurTaxRate = (pricingParams.TaxCode == null) ? 0.0m : pricingParams.TaxCode.SurTaxRate;
            totals.SurTaxLimit = (pricingParams.TaxCode == null) ? 0.0m : pricingParams.TaxCode.SurTaxLimit;
            // Running discounted dealer price over all lines, used to cap the quote-level surtax
            // at the limit.
            decimal TotalDealerPriceForSurTax = 0.0m;
            // Passed by ref to every markup call for lines and setup charges, so its value is
            // shared across the whole quote; after each call it chooses the markup or the discount
            // bucket, and at the end it sets CustomerHasDiscount.
            bool noMarkup = true;

            if (Pricing.AbortPricingTotals())
            { return totals; }
            #endregion

            #region Main
            foreach (clsLineItemMaster lim in quote)
            {
                // An excluded master contributes nothing: no totals, no taxes and no retention
                // values for any of its lines.
                if (pricingParams.ExludedLIMList != null && pricingParams.ExludedLIMList.Contains(lim.LineItemMasterID))
                { continue; }

                // A master feeds CustomerInsuranceTotal line by line only when exclusions exist
                // and it is not itself excluded; with no exclusions the whole grand total becomes
                // the insurance base later.
                bool includeInInsuranceTotal = hasInsuranceExclusions
                    && !insurancePricingOptions.ExcludedLineItemMasters.Contains(lim.LineItemMasterID);

                if (Pricing.AbortPricingTotals())
                { return totals; }

                foreach (clsLineItem li in lim)
                {
                    // Sums this line's taxes, charges and extended price whatever the insurance
                    // exclusions say; it is the base that retention percentages are applied to.
                    double insuranceLineTotal = 0;

                    // Canceled and deleted line items are skipped, as in CalculateQuoteDiscounts,
                    // so the rest of the master is still priced.
                    if (li.Canceled == CanceledStatus.True)
                    { continue; }

                    if (li.Deleted)
                    { continue; }

                    #region IPriceField Pricing

                    // The markup for the line and for each of its value-add children is summed, so
                    // the whole amount lands in a single bucket below.
                    double extendedCustomerMarkup = GetExtendedCustomerMarkup(li, ref noMarkup, pricingParams.TwoStepUser, pricingParams.TwoStep,
                        quote.MarkupType, quote.QuoteType, pricingParams.UseCustomerPrice,
                        pricingParams.CopyDealerPriceToCustomerPriceForManualLines, quote.TwoStepCompanyMarkupPriceType);

                    if (Pricing.AbortPricingTotals())
                    { return totals; }

                    foreach (clsLineItem subli in li.LineItems)
                    {
                        if (Pricing.AbortPricingTotals())
                        { return totals; }

                        // Only value-add children add markup here; other child types are ignored.
                        if (subli.ConfiguratorType == ConfiguratorTypes.ValueAdd)
                            extendedCustomerMarkup += GetExtendedCustomerMarkup(subli, ref noMarkup, pricingParams.TwoStepUser,
                                pricingParams.TwoStep, quote.MarkupType, quote.QuoteType, pricingParams.UseCustomerPrice,
                                pricingParams.CopyDealerPriceToCustomerPriceForManualLines, quote.TwoStepCompanyMarkupPriceType);
                    }

                    if (Pricing.AbortPricingTotals())
                    { return totals; }

                    // The bucket follows noMarkup as left by the last markup call for this line.
                    if (noMarkup)
                    { totals.CustomerTotalMarkup += extendedCustomerMarkup; }
                    else
                    { totals.CustomerTotalDiscount += extendedCustomerMarkup; }

                    if (li.CustomerIsTaxable)
                    {
                        if (Pricing.AbortPricingTotals())
                        { return totals; }

                        double tax1 = 0, tax2 = 0;

                        // Two-step tax uses the two-step price with no discount; otherwise the
                        // per-unit customer discount is subtracted first. Example: Tax1 0.08,
                        // price 100, discount 10, quantity 3 gives 0.08 × 90 × 3 = 21.6.
                        if (pricingParams.UseTwoStepPrice)
                        {
                            tax1 = li.Tax1 * li.TwoStepPriceIncludingValueAdds() * li.Quantity;
                            tax2 = li.Tax2 * li.TwoStepPriceIncludingValueAdds() * li.Quantity;
                        }
                        else
                        {
                            tax1 = li.Tax1 * (li.CustomerPriceIncludingValueAdds() -
                                Convert.ToDouble(totals.QuoteDiscountTotals[li.LineItemID].CustomerPriceDiscount)) * li.Quantity;
                            tax2 = li.Tax2 * (li.CustomerPriceIncludingValueAdds() -
                                Convert.ToDouble(totals.QuoteDiscountTotals[li.LineItemID].CustomerPriceDiscount)) * li.Quantity;
                        }

                        if (Pricing.AbortPricingTotals())
                        { return totals; }

                        totals.CustomerTax1 += tax1;
                        totals.CustomerTax2 += tax2;

                        // Line taxes count toward insurance only when customer taxes are not
                        // excluded.
                        if (includeInInsuranceTotal && !insurancePricingOptions.ExcludeCustomerTaxes)
                        { totals.CustomerInsuranceTotal += tax1 + tax2; }

                        if (Pricing.AbortPricingTotals())
                        { return totals; }

                        // Added even when the master is outside the insurance total, since
                        // retentions use the full line amount.
                        insuranceLineTotal += tax1 + tax2;
                    }

                    double freight = 0.00;

                    // Freight exists only outside two-step pricing: a percentage of the
                    // charge-calculation discounted price plus a flat charge less its discount,
                    // both per unit. Example: 0.05 × (200 − 20) × 2 = 18, plus (10 − 4) × 2 = 12,
                    // gives 30.
                    if (!pricingParams.UseTwoStepPrice)
                    {
                        freight = li.FreightPct
                            * (li.CustomerPriceIncludingValueAdds() - Convert.ToDouble(totals.QuoteDiscountTotals[li.LineItemID].CustomerPriceDiscountForChargeCalculation))
                            * li.Quantity;

                        freight += (li.FreightCharge - Convert.ToDouble(totals.QuoteDiscountTotals[li.LineItemID].CustomerFreightAmountDiscount)) * li.Quantity;
                        totals.CustomerTotalFreightCharge += freight;
                        insuranceLineTotal += freight;
                    }

                    if (Pricing.AbortPricingTotals())
                    { return totals; }

                    // In two-step pricing freight is zero, so this adds nothing.
                    if (includeInInsuranceTotal && !insurancePricingOptions.ExcludeCustomerFreight)
                        totals.CustomerInsuranceTotal += freight;

                    if (Pricing.AbortPricingTotals())
                    { return totals; }

                    // Tax on freight needs both the freight and the customer to be taxable; it
                    // goes into the running sales tax and is split into the Tax1 and Tax2 totals.
                    if (li.FreightTaxable && li.CustomerIsTaxable)
                    {
                        double salesTax = (li.Tax1 + li.Tax2) * freight;
                        totals.CustomerTotalSalesTax += salesTax;

                        if (Pricing.AbortPricingTotals())
                        { return totals; }

                        totals.CustomerTax1 += li.Tax1 * freight;
                        totals.CustomerTax2 += li.Tax2 * freight;

                        // Freight tax counts toward insurance only when neither freight nor taxes
                        // are excluded.
                        if (includeInInsuranceTotal && !insurancePricingOptions.ExcludeCustomerFreight && !insurancePricingOptions.ExcludeCustomerTaxes)
                        { totals.CustomerInsuranceTotal += salesTax; }

                        if (Pricing.AbortPricingTotals())
                        { return totals; }

                        insuranceLineTotal += salesTax;
                    }

                    double labor = 0.00;

                    if (!pricingParams.UseTwoStepPrice)
                    {
                        // Labor follows the freight pattern: a percentage of the discounted price
                        // plus a flat amount less its discount, times quantity.
                        labor = li.LaborBucketPct *
                            (li.CustomerPriceIncludingValueAdds()
                            - Convert.ToDouble(totals.QuoteDiscountTotals[li.LineItemID].CustomerPriceDiscountForChargeCalculation)) * li.Quantity;
                        labor += (li.LaborBucketAmt - Convert.ToDouble(totals.QuoteDiscountTotals[li.LineItemID].CustomerLaborAmountDiscount)) * li.Quantity;
                        totals.CustomerTotalLaborCharge += labor;
                    }

                    if (Pricing.AbortPricingTotals())
                    { return totals; }

                    if (includeInInsuranceTotal && !insurancePricingOptions.ExcludeCustomerLabor)
                        totals.CustomerInsuranceTotal += labor;

                    // Added outside the two-step check; in two-step pricing labor stays zero.
                    insuranceLineTotal += labor;

                    if (Pricing.AbortPricingTotals())
                    { return totals; }

                    if (li.LaborTaxable && li.CustomerIsTaxable)
                    {
                        double salesTax = (li.Tax1 + li.Tax2) * labor;
                        totals.CustomerTotalSalesTax += salesTax;

                        if (Pricing.AbortPricingTotals())
                        { return totals; }

                        totals.CustomerTax1 += li.Tax1 * labor;
                        totals.CustomerTax2 += li.Tax2 * labor;

                        if (includeInInsuranceTotal && !insurancePricingOptions.ExcludeCustomerLabor && !insurancePricingOptions.ExcludeCustomerTaxes)
                        { totals.CustomerInsuranceTotal += salesTax; }

                        if (Pricing.AbortPricingTotals())
                        { return totals; }

                        insuranceLineTotal += salesTax;
                    }

                    // Cleared first so that a line keeps no surtax from an earlier run when the
                    // surtax block is skipped.
                    li.TotalSurtaxAmt = 0.0m;

                    // Surtax applies only when both the limit and the rate are positive.
                    if (totals.SurTaxLimit > 0m && totals.SurTaxRate > 0m)
                    {
                        // Discounted dealer price including value adds, extended by quantity.
                        decimal dealerprice = Convert.ToDecimal((li.DealerPriceIncludingValueAdds() -
                                Convert.ToDouble(totals.QuoteDiscountTotals[li.LineItemID].DealerPriceDiscount)) * li.Quantity);

                        // The line surtax is the rate as a percent of the smaller of the price and
                        // the limit. Example: rate 2, limit 1000: a 1500 line gives 20, a 400 line
                        // gives 8.
                        if (dealerprice >= totals.SurTaxLimit) { li.TotalSurtaxAmt = (totals.SurTaxRate) * totals.SurTaxLimit / 100; }
                        else { li.TotalSurtaxAmt = (totals.SurTaxRate) * dealerprice / 100; }

                        if (Pricing.AbortPricingTotals())
                        { return totals; }

                        TotalDealerPriceForSurTax += dealerprice;

                        // The quote surtax is recomputed from the running total rather than summed
                        // from line surtaxes. Example: rate 2, limit 1000, lines of 600 and 700
                        // give 12, then 20, not 26.
                        if (TotalDealerPriceForSurTax >= totals.SurTaxLimit)
                        { totals.TotalSurtax = (totals.SurTaxRate) * totals.SurTaxLimit / 100; }
                        else { totals.TotalSurtax = (totals.SurTaxRate) * TotalDealerPriceForSurTax / 100; }
                    }

                    if (Pricing.AbortPricingTotals())
                    { return totals; }

                    // For two-step users, dealer tax either comes from dealer data with dealer
                    // discounts or from the undiscounted two-step price times quantity; other
                    // users always use dealer data.
                    if (pricingParams.TwoStep || pricingParams.TwoStepUser)
                    {
                        if (pricingParams.CalculateTwoStepTaxesUsingDealerData)
                        {
                            totals.DealerTotalSalesTax1 += CalculateDealerTax1(li,
                                Convert.ToDouble(totals.QuoteDiscountTotals[li.LineItemID].DealerPriceDiscount),
                                Convert.ToDouble(totals.QuoteDiscountTotals[li.LineItemID].DealerShippingChargeDiscount),
                                Convert.ToDouble(totals.QuoteDiscountTotals[li.LineItemID].DealerHandlingChargeDiscount),
                                Convert.ToDouble(totals.QuoteDiscountTotals[li.LineItemID].DealerMiscChargeDiscount));

                            totals.DealerTotalSalesTax2 += CalculateDealerTax2(li,
                                Convert.ToDouble(totals.QuoteDiscountTotals[li.LineItemID].DealerPriceDiscount),
                                Convert.ToDouble(totals.QuoteDiscountTotals[li.LineItemID].DealerShippingChargeDiscount),
                                Convert.ToDouble(totals.QuoteDiscountTotals[li.LineItemID].DealerHandlingChargeDiscount),
                                Convert.ToDouble(totals.QuoteDiscountTotals[li.LineItemID].DealerMiscChargeDiscount));
                        }
                        else
                        {
                            totals.DealerTotalSalesTax1 += li.Tax1 * li.TwoStepPriceIncludingValueAdds() * li.Quantity;
                            totals.DealerTotalSalesTax2 += li.Tax2 * li.TwoStepPriceIncludingValueAdds() * li.Quantity;
                        }
                    }
                    else
                    {
                        totals.DealerTotalSalesTax1 += CalculateDealerTax1(li, Convert.ToDouble(totals.QuoteDiscountTotals[li.LineItemID].DealerPriceDiscount),
                            Convert.ToDouble(totals.QuoteDiscountTotals[li.LineItemID].DealerShippingChargeDiscount),
                            Convert.ToDouble(totals.QuoteDiscountTotals[li.LineItemID].DealerHandlingChargeDiscount),
                            Convert.ToDouble(totals.QuoteDiscountTotals[li.LineItemID].DealerMiscChargeDiscount));

                        totals.DealerTotalSalesTax2 += CalculateDealerTax2(li, Convert.ToDouble(totals.QuoteDiscountTotals[li.LineItemID].DealerPriceDiscount),
                            Convert.ToDouble(totals.QuoteDiscountTotals[li.LineItemID].DealerShippingChargeDiscount),
                            Convert.ToDouble(totals.QuoteDiscountTotals[li.LineItemID].DealerHandlingChargeDiscount),
                            Convert.ToDouble(totals.QuoteDiscountTotals[li.LineItemID].DealerMiscChargeDiscount));
                    }

                    if (Pricing.AbortPricingTotals())
                    { return totals; }

                    // Misc and handling are taken per line less their discounts, without
                    // multiplying by quantity.
                    totals.DealerTotalMiscCharge += li.DealerMisc - Convert.ToDouble(totals.QuoteDiscountTotals[li.LineItemID].DealerMiscChargeDiscount);
                    totals.DealerTotalHandlingCharge += li.DealerHandling - Convert.ToDouble(totals.QuoteDiscountTotals[li.LineItemID].DealerHandlingChargeDiscount);

                    if (Pricing.AbortPricingTotals())
                    { return totals; }

                    // With PackingChargeIncludeQuantity the discounted unit charge is rounded to
                    // cents and then multiplied. Example: 3.456 with quantity 4 gives 3.46 × 4 =
                    // 13.84; otherwise 3.456 is used once.
                    if (li.PackingCharge > 0)
                    {
                        double packingCharge = pricingParams.PackingChargeIncludeQuantity
                            ? Math.Round(li.PackingCharge - Convert.ToDouble(totals.QuoteDiscountTotals[li.LineItemID].DealerPackingChargeDiscount), 2) * li.Quantity
                            : li.PackingCharge - Convert.ToDouble(totals.QuoteDiscountTotals[li.LineItemID].DealerPackingChargeDiscount);

                        // Packing is counted in exactly one of the two totals, never both.
                        if (pricingParams.PackingChargeIncludedInHandling)
                        { totals.DealerTotalHandlingCharge += packingCharge; }
                        else
                        { totals.DealerTotalPackingCharge += packingCharge; }
                    }

                    if (Pricing.AbortPricingTotals())
                    { return totals; }

                    totals.DealerTotalFreightCharge += li.DealerFreight - Convert.ToDouble(totals.QuoteDiscountTotals[li.LineItemID].DealerShippingChargeDiscount);

                    #region Install Charges

                    // Same charge list as li.InstallationCharges, used for the tax calls below.
                    ChargeList installCharges = li.InstallationCharges;

                    totals.DealerTotalInstallCharge += li.InstallationCharges.DealerExtendedPrice(li, false);

                    if (Pricing.AbortPricingTotals())
                    { return totals; }

                    double custTotal = 0;

                    // Customer install charges stay zero in two-step pricing, while dealer install
                    // charges above are always counted.
                    if (!pricingParams.UseTwoStepPrice)
                        custTotal = li.InstallationCharges.CustomerExtendedPrice(li, false);

                    if (Pricing.AbortPricingTotals())
                    { return totals; }

                    totals.CustomerTotalInstallCharge += custTotal;

                    if (includeInInsuranceTotal && !insurancePricingOptions.ExcludeInstallationCharges)
                        totals.CustomerInsuranceTotal += custTotal;

                    insuranceLineTotal += custTotal;

                    if (Pricing.AbortPricingTotals())
                    { return totals; }

                    // Dealer install taxes are added whatever the pricing mode.
                    totals.DealerTotalSalesTax1 += installCharges.TotalDlrSalesTax1(li, true);
                    totals.DealerTotalSalesTax2 += installCharges.TotalDlrSalesTax2(li, true);

                    if (Pricing.AbortPricingTotals())
                    { return totals; }

                    // Break out totals by Unit, Part Non-Config
                    switch (li.ConfiguratorType)
                    {
                        // The discount is a per-unit value multiplied by the discount record's
                        // ItemQty and taken from the extended price; any configurator type other
                        // than Unit and NonConfigPart adds to neither subtotal.
                        case ConfiguratorTypes.Unit:
                            totals.CustomerUnitTotal += li.CustomerExtendedPrice -
                                Convert.ToDouble(totals.QuoteDiscountTotals[li.LineItemID].CustomerPriceDiscount
                                    * totals.QuoteDiscountTotals[li.LineItemID].ItemQty);
                            totals.DealerUnitTotal += li.DealerExtendedPrice -
                                Convert.ToDouble(totals.QuoteDiscountTotals[li.LineItemID].DealerPriceDiscount
                                    * totals.QuoteDiscountTotals[li.LineItemID].ItemQty);
                            break;

                        case ConfiguratorTypes.NonConfigPart:
                            totals.CustomerNonConfigPartsTotal += li.CustomerExtendedPrice -
                                Convert.ToDouble(totals.QuoteDiscountTotals[li.LineItemID].CustomerPriceDiscount
                                    * totals.QuoteDiscountTotals[li.LineItemID].ItemQty);
                            totals.DealerNonConfigPartsTotal += li.DealerExtendedPrice -
                                Convert.ToDouble(totals.QuoteDiscountTotals[li.LineItemID].DealerPriceDiscount
                                    * totals.QuoteDiscountTotals[li.LineItemID].ItemQty);
                            break;
                    }

                    if (Pricing.AbortPricingTotals())
                    { return totals; }

                    // Install sales tax, like the install price, is zero in two-step pricing.
                    double installSalesTax = 0;
                    if (!pricingParams.UseTwoStepPrice)
                        installSalesTax = installCharges.TotalCustSalesTax(li, true);

                    totals.CustomerTotalSalesTax += installSalesTax;

                    if (Pricing.AbortPricingTotals())
                    { return totals; }

                    if (!pricingParams.UseTwoStepPrice)
                    {
                        // Split install tax feeds the Tax1 and Tax2 totals, which later become the
                        // final customer sales tax.
                        totals.CustomerTax1 += installCharges.TotalCustSalesTax1(li, true);
                        totals.CustomerTax2 += installCharges.TotalCustSalesTax2(li, true);
                    }

                    // Install tax counts toward insurance only when neither install charges nor
                    // taxes are excluded.
                    if (includeInInsuranceTotal && !insurancePricingOptions.ExcludeInstallationCharges && !insurancePricingOptions.ExcludeCustomerTaxes)
                        totals.CustomerInsuranceTotal += installSalesTax;

                    insuranceLineTotal += installSalesTax;

                    if (Pricing.AbortPricingTotals())
                    { return totals; }

                    #endregion

                    // TotalListPrice already includes value adds; the customer list total adds
                    // them separately just below.
                    totals.TotalListPrice += ComputeExtendedPrice(li.Quantity, li.ListPriceIncludingValueAdds());
                    totals.TotalManufacturerPrice += li.ManufacturerExtendedPrice;
                    totals.TotalCustomerListPrice += ComputeExtendedPrice(li.Quantity, li.CustomerListPrice);

                    if (Pricing.AbortPricingTotals())
                    { return totals; }

                    // A value-add line is not given its own value-add list prices a second time.
                    if (li.ConfiguratorType != ConfiguratorTypes.ValueAdd)
                    {
                        totals.TotalCustomerListPrice += li.Quantity * GetValueAddTotalListPrices(li);
                    }

                    // Saving uses the undiscounted customer price per unit, with no value adds.
                    totals.TotalSaving += (li.CustomerListPrice - li.CustomerPrice) * li.Quantity;

                    // The dealer subtotal depends on TwoStep or TwoStepUser, while the customer
                    // subtotal depends on UseTwoStepPrice, so the two can use different price
                    // types.
                    if (pricingParams.TwoStep || pricingParams.TwoStepUser)
                        totals.DealerSubTotal += li.TwoStepExtendedPriceIncludingValueAdds();
                    else
                        totals.DealerSubTotal += li.DealerExtendedPriceIncludingValueAdds();

                    if (Pricing.AbortPricingTotals())
                    { return totals; }

                    // Both subtotals get the same line amount; they later differ because only
                    // CustomerSubTotal receives install charges.
                    if (pricingParams.UseTwoStepPrice)
                    {
                        totals.CustomerSubTotal += li.TwoStepExtendedPriceIncludingValueAdds();
                        totals.CustomerSubTotalExtended += li.TwoStepExtendedPriceIncludingValueAdds();
                    }
                    else
                    {
                        totals.CustomerSubTotal += li.CustomerExtendedPriceIncludingValueAdds();
                        totals.CustomerSubTotalExtended += li.CustomerExtendedPriceIncludingValueAdds();
                    }

                    if (Pricing.AbortPricingTotals())
                    { return totals; }

                    // The line's own extended price counts toward insurance here; its value adds
                    // are added separately below, subject to ExcludeValueAdd.
                    if (includeInInsuranceTotal && !pricingParams.UseTwoStepPrice)
                        totals.CustomerInsuranceTotal += li.CustomerExtendedPrice;

                    insuranceLineTotal += li.CustomerExtendedPriceIncludingValueAdds();

                    if (Pricing.AbortPricingTotals())
                    { return totals; }

                    //Added to cover Value Add item, A LineItem may or may not have multiple ValueAdd item
                    foreach (clsLineItem valueAddLi in li.LineItems)
                    {
                        // A value add is extended by its own quantity times the parent quantity,
                        // so 2 per parent on 3 parents is priced as 6.
                        if (valueAddLi.ConfiguratorType == ConfiguratorTypes.ValueAdd)
                        {
                            double valueAddExtendedPrice = 0; // This is the extended price with the value add price and quantity multiplied in

                            if (pricingParams.UseTwoStepPrice)
                                valueAddExtendedPrice = ComputeExtendedPrice(valueAddLi.Quantity * li.Quantity, valueAddLi.TwoStepPrice);
                            else
                                valueAddExtendedPrice = ComputeExtendedPrice(valueAddLi.Quantity * li.Quantity, valueAddLi.CustomerPrice);

                            if (Pricing.AbortPricingTotals())
                            { return totals; }

                            if (includeInInsuranceTotal && !insurancePricingOptions.ExcludeValueAdd)
                                totals.CustomerInsuranceTotal += valueAddExtendedPrice;
                        }
                    }

                    if (Pricing.AbortPricingTotals())
                    { return totals; }

                    // The flag is OR-ed, so once any line is an unpriced special-order unit it
                    // stays true.
                    if (pricingParams.SpecialOrderBeforePricingSetDisplayTBD != DisplayTBD.OFF)
                        totals.AnyLinesDisplayTBD |= (li.SpecialOrderUnit && !li.SpecialUnitPricingSet);

                    foreach (LineItemRetention r in li.Retentions)
                    {
                        if (!r.Deleted)
                        {
                            // The retention is a percentage of the full line amount, scaled by its
                            // share of the quantity when one is set. Example: 0.1 × 500 = 50, and
                            // a retention quantity of 1 of 4 gives 12.5.
                            double retentionValue = r.Percentage * insuranceLineTotal;

                            if (r.Quantity > 0.0f)
                            { retentionValue *= r.Quantity / li.Quantity; }

                            if (Pricing.AbortPricingTotals())
                            { return totals; }

                            // The value is stored on the retention itself as well as being summed.
                            r.RetentionValue = retentionValue;

                            // If Quote was created from a template, a new value needs to be calculated and assigned
                            // For the corresponding Option's property 'RetentionTotal'
                            if (r.OptionQuoteID != Guid.Empty && quote.WasCreatedFromTemplate)
                            {
                                // Values for the same option are summed across all lines and
                                // masters.
                                if (retentionUpdates.ContainsKey(r.OptionQuoteID))
                                    retentionUpdates[r.OptionQuoteID] += retentionValue;
                                else
                                    retentionUpdates.Add(r.OptionQuoteID, retentionValue);
                            }

                            // All non-deleted retentions count, including those tied to no option.
                            totals.TotalRetention += r.RetentionValue;
                        }
                    }

                    #endregion IPriceField Pricing
                }
            }

            // This rounding applies to the running total; the final value is rebuilt from the Tax1
            // and Tax2 totals after the setup charges.
            totals.CustomerTotalSalesTax = Math.Round(totals.CustomerTotalSalesTax, 2, MidpointRounding.AwayFromZero);

            // If Quote was created from a template, need to update each corresponding Option's 'RetentionTotal' property
            if (quote.WasCreatedFromTemplate)
            {
                // Options not found by quote ID are skipped; only found options get the summed
                // value.
                foreach (KeyValuePair<Guid, double> retentionUpdate in retentionUpdates)
                {
                    if (Pricing.AbortPricingTotals())
                    { return totals; }

                    TemplateInfo ti = quote.TemplateInfo.FindOptionByQuoteID(retentionUpdate.Key);

                    if (ti != null)
                        ti.RetentionTotal = retentionUpdate.Value;
                }
            }
            #endregion

            #region Setups
            // Install charges join the subtotals only after the loop, so CustomerSubTotalExtended
            // never includes them.
            totals.CustomerSubTotal += totals.CustomerTotalInstallCharge;
            totals.DealerSubTotal += totals.DealerTotalInstallCharge;

            if (Pricing.AbortPricingTotals())
            { return totals; }

            // Setup charge markup updates the same noMarkup flag and the same markup or discount
            // totals as the line items.
            foreach (SetupCharge setupCharge in quote.SetupCharges)
            {
                if (Pricing.AbortPricingTotals())
                { return totals; }

                double cust;
                if (pricingParams.UseTwoStepPrice)
                    cust = GetCustomerMarkup(setupCharge, setupCharge.TwoStepPrice, ref noMarkup, pricingParams.TwoStepUser, pricingParams.TwoStep,
                        quote.MarkupType, quote.QuoteType, pricingParams.UseCustomerPrice,
                        pricingParams.CopyDealerPriceToCustomerPriceForManualLines, quote.TwoStepCompanyMarkupPriceType);

                else
                    cust = GetCustomerMarkup(setupCharge, setupCharge.CustomerPrice, ref noMarkup, pricingParams.TwoStepUser, pricingParams.TwoStep,
                        quote.MarkupType, quote.QuoteType, pricingParams.UseCustomerPrice,
                        pricingParams.CopyDealerPriceToCustomerPriceForManualLines, quote.TwoStepCompanyMarkupPriceType);

                if (noMarkup)
                { totals.CustomerTotalMarkup += cust; }
                else
                { totals.CustomerTotalDiscount += cust; }
            }

            // In two-step pricing only the three setup tax values are read; the freight and labor
            // figures stay zero.
            double setupSalesTax = 0;
            double extendedTaxableCustomerFreightCharge = 0;
            double extendedTaxableCustomerLaborCharge = 0;
            double extendedCustomerFreightCharge = 0;
            double extendedCustomerLaborCharge = 0;
            double customerSalesTax1 = 0;
            double extendedCustomerFreightCharge1 = 0;
            double extendedCustomerLaborCharge1 = 0;
            double customerSalesTax2 = 0;
            double extendedCustomerFreightCharge2 = 0;
            double extendedCustomerLaborCharge2 = 0;

            if (pricingParams.UseTwoStepPrice)
            {
                setupSalesTax = quote.SetupCharges.GetTwoStepSalesTax();
                customerSalesTax1 = quote.SetupCharges.GetTwoStepSalesTax1();
                customerSalesTax2 = quote.SetupCharges.GetTwoStepSalesTax2();
            }
            else
            {
                setupSalesTax = quote.SetupCharges.GetCustomerSalesTax();
                extendedTaxableCustomerFreightCharge = quote.SetupCharges.GetTaxableCustomerFreightCharge();
                extendedTaxableCustomerLaborCharge = quote.SetupCharges.GetTaxableCustomerLaborCharge();
                extendedCustomerFreightCharge = quote.SetupCharges.GetCustomerFreightCharge();
                extendedCustomerLaborCharge = quote.SetupCharges.GetCustomerLaborCharge();

                if (Pricing.AbortPricingTotals())
                { return totals; }

                customerSalesTax1 = quote.SetupCharges.GetCustomerSalesTax1();
                extendedCustomerFreightCharge1 = quote.SetupCharges.GetTaxableCustomerFreightCharge1();
                extendedCustomerLaborCharge1 = quote.SetupCharges.GetTaxableCustomerLaborCharge1();
                customerSalesTax2 = quote.SetupCharges.GetCustomerSalesTax2();
                extendedCustomerFreightCharge2 = quote.SetupCharges.GetTaxableCustomerFreightCharge2();
                extendedCustomerLaborCharge2 = quote.SetupCharges.GetTaxableCustomerLaborCharge2();
            }

            if (Pricing.AbortPricingTotals())
            { return totals; }

            // The setup tax and the taxable freight and labor figures go into the running sales
            // tax total.
            totals.CustomerTotalSalesTax += setupSalesTax + extendedTaxableCustomerFreightCharge + extendedTaxableCustomerLaborCharge;
            totals.CustomerTotalFreightCharge += extendedCustomerFreightCharge;
            totals.CustomerTotalLaborCharge += extendedCustomerLaborCharge;
            // The split setup taxes feed the Tax1 and Tax2 totals that become the final sales tax.
            totals.CustomerTax1 += customerSalesTax1 + extendedCustomerFreightCharge1 + extendedCustomerLaborCharge1;
            totals.CustomerTax2 += customerSalesTax2 + extendedCustomerFreightCharge2 + extendedCustomerLaborCharge2;

            // Setup price follows UseTwoStepPrice, like the line subtotals.
            double setupPrice;
            if (pricingParams.UseTwoStepPrice)
                setupPrice = quote.SetupCharges.GetTwoStepPrice();
            else
                setupPrice = quote.SetupCharges.GetCustomerPrice();

            if (Pricing.AbortPricingTotals())
            { return totals; }

            totals.CustomerSubTotal += setupPrice;
            totals.CustomerSubTotalExtended += setupPrice;

            // Setup amounts feed insurance only when exclusions exist; combined tax figures need
            // both their charge type and taxes to be included.
            if (hasInsuranceExclusions && !insurancePricingOptions.ExcludeSetupCharges)
            {
                totals.CustomerInsuranceTotal += setupPrice;

                if (!insurancePricingOptions.ExcludeCustomerTaxes)
                { totals.CustomerInsuranceTotal += setupSalesTax; }

                if (!insurancePricingOptions.ExcludeCustomerTaxes && !insurancePricingOptions.ExcludeCustomerFreight)
                { totals.CustomerInsuranceTotal += extendedTaxableCustomerFreightCharge; }

                if (!insurancePricingOptions.ExcludeCustomerTaxes && !insurancePricingOptions.ExcludeCustomerLabor)
                { totals.CustomerInsuranceTotal += extendedTaxableCustomerLaborCharge; }

                if (!insurancePricingOptions.ExcludeCustomerFreight)
                { totals.CustomerInsuranceTotal += extendedCustomerFreightCharge; }

                if (!insurancePricingOptions.ExcludeCustomerLabor)
                { totals.CustomerInsuranceTotal += extendedCustomerLaborCharge; }
            }

            if (Pricing.AbortPricingTotals())
            { return totals; }

            // Dealer setup taxes and charges are added before rounding and before any quote
            // override replaces them.
            totals.DealerTotalSalesTax1 += quote.SetupCharges.GetDealerTax1();
            totals.DealerTotalSalesTax2 += quote.SetupCharges.GetDealerTax2();
            totals.DealerTotalMiscCharge += quote.SetupCharges.GetDealerMisc();

            if (Pricing.AbortPricingTotals())
            { return totals; }

            totals.DealerTotalHandlingCharge += quote.SetupCharges.GetDealerHandling();
            totals.DealerTotalFreightCharge += quote.SetupCharges.GetDealerFreight();

            // The sales tax is replaced, not added to: it becomes the rounded Tax1 plus the
            // rounded Tax2. Example: 10.005 and 3.334 give 10.01 + 3.33 = 13.34.
            totals.CustomerTotalSalesTax = (double)Math.Round((decimal)totals.CustomerTax1, 2, MidpointRounding.AwayFromZero);
            totals.CustomerTotalSalesTax += (double)Math.Round((decimal)totals.CustomerTax2, 2, MidpointRounding.AwayFromZero);
            totals.DealerTotalSalesTax1 = (double)Math.Round((decimal)totals.DealerTotalSalesTax1, 2, MidpointRounding.AwayFromZero);
            totals.DealerTotalSalesTax2 = (double)Math.Round((decimal)totals.DealerTotalSalesTax2, 2, MidpointRounding.AwayFromZero);

            // Setup price for the dealer subtotal follows the same TwoStep or TwoStepUser test as
            // the lines.
            if (pricingParams.TwoStep || pricingParams.TwoStepUser)
                totals.DealerSubTotal += quote.SetupCharges.GetTwoStepPrice();
            else
                totals.DealerSubTotal += quote.SetupCharges.GetDealerPrice();

            if (Pricing.AbortPricingTotals())
            { return totals; }

            // The setup charges receive the running surtax and return the new quote surtax.
            totals.TotalSurtax = quote.SetupCharges.GetDealerSurTaxAmt(quote, totals.TotalSurtax);
            // The setup list price is added to both the list and the manufacturer totals.
            totals.TotalListPrice += quote.SetupCharges.GetListPrice();
            totals.TotalManufacturerPrice += quote.SetupCharges.GetListPrice();

            if (Pricing.AbortPricingTotals())
            { return totals; }

            // Profit is the discounted customer subtotal less the discounted dealer subtotal.
            // Example: (1000 − 50) − (700 − 20) = 270.
            totals.TotalProfit = totals.CustomerSubTotal - Convert.ToDouble(totals.QuoteDiscountTotals.TotalCustomerDiscount)
                - (totals.DealerSubTotal - Convert.ToDouble(totals.QuoteDiscountTotals.TotalDealerDiscount));

            // Markup is added to charges cost only when noMarkup is true after all lines and
            // setups.
            totals.CustomerTotalChargesCost = totals.CustomerTotalSalesTax + totals.CustomerTotalLaborCharge + totals.CustomerTotalFreightCharge;

            if (noMarkup)
            { totals.CustomerTotalChargesCost += totals.CustomerTotalMarkup; }

            if (Pricing.AbortPricingTotals())
            { return totals; }

            // The grand totals differ only by the total customer discount; insurance is added to
            // the discounted total later.
            totals.CustomerGrandTotalWithoutDiscount = totals.CustomerSubTotal + totals.CustomerTotalSalesTax + totals.CustomerTotalLaborCharge + totals.CustomerTotalFreightCharge;

            totals.CustomerGrandTotal = totals.CustomerSubTotal + totals.CustomerTotalSalesTax + totals.CustomerTotalLaborCharge + totals.CustomerTotalFreightCharge
                - Convert.ToDouble(totals.QuoteDiscountTotals.TotalCustomerDiscount);

            totals.CustomerHasDiscount = !noMarkup;

            // The dealer overrides below run after rounding, so an overridden value replaces the
            // computed one exactly as stored on the quote.
            if (Pricing.AbortPricingTotals())
            { return totals; }

            //----------------------this part handle the dealer total override

            if (quote.TotalDealerTax1OverRide)
            { totals.DealerTotalSalesTax1 = quote.TotalDealerTax1; }

            if (quote.TotalDealerTax2OverRide)
            { totals.DealerTotalSalesTax2 = quote.TotalDealerTax2; }

            if (Pricing.AbortPricingTotals())
            { return totals; }
            //------------------------------------------------------------

            if (quote.TotalDealerSHOverRide)
            { totals.DealerTotalFreightCharge = quote.TotalDealerSH; }

            // Misc and handling overrides likewise replace the summed line and setup values.
            if (quote.TotalDealerMiscOverRide)
            { totals.DealerTotalMiscCharge = quote.TotalDealerMisc; }

            if (quote.TotalDealerHOverRide)
            { totals.DealerTotalHandlingCharge = quote.TotalDealerH; }

            if (Pricing.AbortPricingTotals())
            { return totals; }

            // Charges cost includes surtax and packing and uses any overridden values.
            totals.DealerTotalChargesCost = totals.DealerTotalSalesTax1 + totals.DealerTotalSalesTax2 + totals.DealerTotalMiscCharge + totals.DealerTotalHandlingCharge
                + totals.DealerTotalFreightCharge + Convert.ToDouble(totals.TotalSurtax) + totals.DealerTotalPackingCharge;

            totals.DealerGrandTotalWithoutDiscount = totals.DealerSubTotal + totals.DealerTotalChargesCost;

            totals.DealerGrandTotal = totals.DealerSubTotal + totals.DealerTotalChargesCost
                - Convert.ToDouble(totals.QuoteDiscountTotals.TotalDealerDiscount);

            if (Pricing.AbortPricingTotals())
            { return totals; }

            // Payments are read from the quote and do not change the grand totals.
            totals.TotalPayments = quote.CashDepositsTotal(pricingParams.IncludeIncompletePaymentsInTotals);

            // With no exclusions, the insurance base is the discounted customer grand total; the
            // resulting insurance amount is then added onto that grand total.
            if (pricingParams.InsuranceCharges)
            {
                if (!hasInsuranceExclusions)
                { totals.CustomerInsuranceTotal = totals.CustomerGrandTotal; }

                totals.CustomerInsuranceUpdated = quote.InsuranceCharges.UpdateInsuranceCharges(totals.CustomerInsuranceTotal);

                if (Pricing.AbortPricingTotals())
                { return totals; }

                totals.CustomerGrandTotal += quote.InsuranceCharges.CustomerInsuranceTotal();
            }
            // Reached only by a run that completes; an aborted run leaves the flag as it was.
            quote.SetupCharges.IncludeQuoteDiscounts = false;

            if (Pricing.EnablePriceTotalsTrace)
            {
                WritePriceTrace("Total Prices", totals, TraceTool.TraceDisplayFlags.ShowFields);
                WritePriceTrace("GetQuoteTotals", Pricing.PriceTraceIndent.UnIndent);
            }
            #endregion

            // The totals are returned only after all steps; the same object is returned early when
            // a stop is requested.
            return totals;
        }
        /// <summary>
        /// Updates dealer charge totals based on the tax and charge calculation for outsourced orders.
        /// </summary>
        /// <param name="quote">The quote.</param>
        /// <param name="pricingTotals">The pricing totals.</param>
        public static void UpdateDealerTaxAndChargeTotalsOnQuote(clsQuotation quote, QuotePricingTotals pricingTotals)
        {
            //Update Dealer Total Tax Change for tax update for Dealer change in S.P.
            quote.TotalDealerTax1 = pricingTotals.DealerTotalSalesTax1;
            // Writing back keeps the quote in step with the totals; where an override flag was
            // set, this stores the same value the quote already held.
            quote.TotalDealerTax2 = pricingTotals.DealerTotalSalesTax2;
            quote.TotalDealerSH = pricingTotals.DealerTotalFreightCharge;
            quote.TotalDealerMisc = pricingTotals.DealerTotalMiscCharge;
            quote.TotalDealerH = pricingTotals.DealerTotalHandlingCharge;
            // Surtax amount, rate and limit are stored together, taken from the same totals
            // object.
            quote.TotalSurtaxAmt = pricingTotals.TotalSurtax;
            quote.TotalSurtaxRate = pricingTotals.SurTaxRate;
            quote.TotalSurtaxLimit = pricingTotals.SurTaxLimit;

        }

        /// <summary>
        /// Processes the quote.
        /// </summary>
        /// <param name="quote">The quote.</param>
        /// <param name="pricingParams">The params.</param>
        public static QuotePricingTotals ProcessQuoteTotals(clsQuotation quote, QuotePricingParams pricingParams)
        {
            // A run stopped by AbortPricingTotals still returns its totals, and they are written
            // to the quote unchanged.
            QuotePricingTotals totals = GetQuoteTotals(quote, pricingParams);

            // Sales tax is the rounded Tax1 plus Tax2 figure; freight is the customer freight
            // total including setup freight.
            quote.TotalSalesTax = totals.CustomerTotalSalesTax;
            quote.TotalFreightCharges = totals.CustomerTotalFreightCharge;

            // Both grand totals are stored after discounts; the customer one includes insurance
            // when insurance charges are requested.
            quote.TotalDealerPrice = totals.DealerGrandTotal;
            quote.TotalCustomerPrice = totals.CustomerGrandTotal;
            UpdateDealerTaxAndChargeTotalsOnQuote(quote, totals);

            return totals;
        }
        #endregion Methods
    }
}
