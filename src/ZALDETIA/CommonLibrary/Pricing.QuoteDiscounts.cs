/*
 * Computes a quotation's quote-level discounts and spreads them over its line items, installation
 * charges and setup charges. The first pass sums dealer and customer prices and charges for the
 * line items that count, and reads the setup charge totals. These sums give each discount its base
 * total, and a fixed-amount discount is turned into a percentage of that base. Later passes apply
 * each discount's percentage per unit to every line item and setup charge. Per-item results go
 * into a QuoteDiscountTotals keyed by item ID, and each discount's own totals are accumulated on
 * the discount. The totals are then rounded and summed, optionally checked in the trace, and
 * attached to the quote and its setup charges. GetValueAddTotalListPrices separately sums the
 * extended customer list prices of ValueAdd items through a nested line item tree.
 */
#region using

using System;
using System.Data.SqlClient;
using System.Drawing;
using System.Linq;
using ZALDETIA.CommonLibrary.Quotation;
using TraceTool;

#endregion

namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// Pricing is a class that will hold all pricing related functions
    /// </summary>
    public abstract partial class Pricing
    {
        /// <summary>
        /// Calculate quote discounts
        /// </summary>
        /// <param name="Quote"></param>
        /// <param name="PricingParams">Pricing parameters</param>
        /// <returns></returns>
        static QuoteDiscountTotals CalculateQuoteDiscounts(clsQuotation Quote, QuotePricingParams PricingParams)
        {
            // qdTotals works as a keyed collection from item ID to per-item discount totals
            // (ContainsKey, indexer, Add, Values). It also holds grand totals and a record list of
            // discounted installation charges. The CalculatedValues flag is set before any item is
            // added.
            QuoteDiscountTotals qdTotals = new QuoteDiscountTotals();
            qdTotals.CalculatedValues = true;

            // The totals object is attached to the setup charges before any discount has been
            // computed, and the same object is later assigned to the quote and returned.
            Quote.SetupCharges.QuoteDiscountTotals = qdTotals;

            // Every trace call that passes Indent has a matching UnIndent later, so the trace
            // output nests by section; keep the pairs balanced when adding or removing trace
            // blocks.
            if (EnablePriceTotalsTrace)
            {
                WritePriceTrace("CalculateQuoteDiscounts", PriceTraceIndent.Indent);
            }

            // These eight decimal sums become the base totals for the discounts. Prices and
            // charges are kept apart, dealer and customer are kept apart, and so are line items
            // and setup charges. The ...SetupChargesCharges pair holds the setup charges' own
            // freight, labor, misc and handling amounts, separate from their price.
            decimal TotalCustomerPrice = 0;
            decimal TotalDealerPrice = 0;
            decimal TotalCustomerCharges = 0;
            decimal TotalDealerCharges = 0;
            decimal TotalCustomerSetupCharges = 0;
            decimal TotalDealerSetupCharges = 0;
            decimal TotalCustomerSetupChargesCharges = 0;
            decimal TotalDealerSetupChargesCharges = 0;

            if (EnablePriceTotalsTrace)
            {
                WritePriceTrace("Calculate Totals for proportion calculations", PriceTraceIndent.Indent);
            }

            //Calculate totals in $
            //Line item masters
            foreach (clsLineItemMaster lim in Quote)
            {
                // Line item masters in the excluded list add nothing to the base totals. The apply
                // pass below also skips them, though only after their containers are made and
                // their installation charge discounts are reset.
                if (PricingParams.ExludedLIMList != null && PricingParams.ExludedLIMList.Contains(lim.LineItemMasterID))
                    continue;

                foreach (clsLineItem li in lim)
                {
                    // Ignore Canceled line items, for both discounts and charges.
                    if (li.Canceled == CanceledStatus.True) continue;
                    // Deleted line items are skipped here and again in the apply pass, so they
                    // take part in neither the base totals nor the discounts.
                    if (li.Deleted) continue;

                    //Customer charges
                    decimal LineCustomerFreightCharge = Convert.ToDecimal(li.FreightPct * li.CustomerPrice * li.Quantity);
                    // Customer freight is a percentage part plus a flat part, both scaled by
                    // quantity. FreightPct is multiplied in directly as a fraction, with no
                    // division by 100. For example, FreightPct 0.05, CustomerPrice 200 and
                    // Quantity 3 give 30, and a FreightCharge of 10 adds 30 more, for 60.
                    LineCustomerFreightCharge = LineCustomerFreightCharge + Convert.ToDecimal(li.FreightCharge * li.Quantity);
                    TotalCustomerCharges = TotalCustomerCharges + LineCustomerFreightCharge;

                    // Labor follows the same pattern as freight: LaborBucketPct is applied as a
                    // fraction of price times quantity, and LaborBucketAmt is a flat per-unit
                    // amount times quantity. The products are computed in double and then
                    // converted to decimal.
                    decimal LineCustomerLaborCharge = Convert.ToDecimal(li.LaborBucketPct * li.CustomerPrice * li.Quantity);
                    LineCustomerLaborCharge = LineCustomerLaborCharge + Convert.ToDecimal(li.LaborBucketAmt * li.Quantity);
                    TotalCustomerCharges = TotalCustomerCharges + LineCustomerLaborCharge;

                    //Dealer charges
                    TotalDealerCharges = TotalDealerCharges + Convert.ToDecimal(li.DealerMisc);
                    // Dealer misc, handling and freight are added as line amounts, without
                    // quantity. The dealer discount pass below discounts them the same way,
                    // without quantity.
                    TotalDealerCharges = TotalDealerCharges + Convert.ToDecimal(li.DealerHandling);
                    // A packing charge of zero or less adds nothing to the dealer charges.
                    if (li.PackingCharge > 0)
                    {
                        // With PackingChargeIncludeQuantity, the charge counts as a per-unit
                        // amount: it is rounded to two places and multiplied by quantity (2.456
                        // becomes 2.46, times 4 gives 9.84). Otherwise it counts as a single
                        // amount for the whole line.
                        decimal dPackingCharge = PricingParams.PackingChargeIncludeQuantity ? Convert.ToDecimal(Math.Round(li.PackingCharge, 2)
                                                                                                                        * li.Quantity)
                                                                                            : Convert.ToDecimal(li.PackingCharge);

                        TotalDealerCharges = TotalDealerCharges + dPackingCharge;
                    }
                    TotalDealerCharges = TotalDealerCharges + Convert.ToDecimal(li.DealerFreight);


                    //Bubble out
                    if (li.DealerExtendedPrice > 9999999999999.99)
                        break;

                    // An extended price above 9999999999999.99 on either side leaves the loop over
                    // this master's line items. The current line's charges have already been added
                    // but its prices have not, and the later lines of the same master are not
                    // summed at all.
                    if (li.CustomerExtendedPrice > 9999999999999.99)
                        break;

                    // Each line's price total is its extended price plus the extended price of its
                    // installation charges. So installation charges are part of the base that
                    // fixed-amount discounts are measured against.
                    TotalDealerPrice = TotalDealerPrice + Convert.ToDecimal(li.DealerExtendedPrice);
                    TotalCustomerPrice = TotalCustomerPrice + Convert.ToDecimal(li.CustomerExtendedPrice);
                    TotalCustomerPrice = TotalCustomerPrice + Convert.ToDecimal(li.InstallationCharges.CustomerExtendedPrice(li, false));
                    TotalDealerPrice = TotalDealerPrice + Convert.ToDecimal(li.InstallationCharges.DealerExtendedPrice(li, false));
                }
            }

            // Trace output only; nothing here changes the computed totals.
            if (EnablePriceTotalsTrace)
            {
                WritePriceTrace("TotalCustomerPrice : " + TotalCustomerPrice.ToString());
                WritePriceTrace("TotalDealerPrice : " + TotalDealerPrice.ToString());
            }

            // The customer freight and labor of the setup charges go into their own sum. That sum
            // is added to a base only when a discount includes both charges and setup charges.
            TotalCustomerSetupChargesCharges = TotalCustomerSetupChargesCharges + Convert.ToDecimal(Quote.SetupCharges.GetCustomerFreightCharge());
            TotalCustomerSetupChargesCharges = TotalCustomerSetupChargesCharges + Convert.ToDecimal(Quote.SetupCharges.GetCustomerLaborCharge());
            // The customer setup price is assigned directly because the sum still holds zero at
            // this point; the dealer side below adds to zero, which gives the same result.
            TotalCustomerSetupCharges = Convert.ToDecimal(Quote.SetupCharges.GetCustomerPrice());

            // The dealer misc, handling and freight of the setup charges go into their own sum,
            // apart from the dealer setup price.
            TotalDealerSetupChargesCharges = TotalDealerSetupChargesCharges + Convert.ToDecimal(Quote.SetupCharges.GetDealerMisc());
            TotalDealerSetupChargesCharges = TotalDealerSetupChargesCharges + Convert.ToDecimal(Quote.SetupCharges.GetDealerHandling());
            TotalDealerSetupChargesCharges = TotalDealerSetupChargesCharges + Convert.ToDecimal(Quote.SetupCharges.GetDealerFreight());
            TotalDealerSetupCharges = TotalDealerSetupCharges + Convert.ToDecimal(Quote.SetupCharges.GetDealerPrice());


            if (EnablePriceTotalsTrace)
            {
                WritePriceTrace("TotalCustomerSetupCharges : " + TotalCustomerSetupCharges.ToString());
                WritePriceTrace("TotalDealerSetupChargesCharges : " + TotalDealerSetupCharges.ToString());

                WritePriceTrace("Calculate Totals for proportion calculations", PriceTraceIndent.UnIndent);
            }

            // The flag is set after the setup charge totals above have been read and before any
            // discount is applied to a setup charge.
            Quote.SetupCharges.IncludeQuoteDiscounts = true;

            if (EnablePriceTotalsTrace)
            {
                WritePriceTrace("Calculate proportions", PriceTraceIndent.Indent);
            }

            //Calculate Percentages for fixed value discounts
            foreach (QuoteDiscount qd in Quote.QuoteDiscounts)
            {
                // Trace only: marks the start of each discount's base-total calculation.
                if (EnablePriceTotalsTrace)
                {
                    WritePriceTrace("Start - Processing Quote Discount: "
                                        + qd.Name + " ("
                                        + qd.PriceLevel.ToString() + ")", PriceTraceIndent.Indent);
                }
                //Setup
                qd.CalculatedPercentageFromFixedValue = decimal.Zero;
                qd.CalculatedDiscountTotal = decimal.Zero;
                qd.CalculatedDiscountTotalWithCharges = decimal.Zero;
                qd.CalculatedTotalPrice = decimal.Zero;

                // The base total depends on the discount's price level and flags. For a dealer
                // discount with both IncludeCharges and IncludeSetupCharges: price 1000 plus
                // charges 50 plus setup price 200 plus setup charges' charges 20 gives 1270. A
                // price level other than Dealer or Customer leaves the base at zero.
                switch (qd.PriceLevel)
                {
                    case QuoteDiscountPriceLevel.Dealer:
                        qd.CalculatedTotalPrice = TotalDealerPrice;

                        if (qd.IncludeCharges)
                            qd.CalculatedTotalPrice = qd.CalculatedTotalPrice + TotalDealerCharges;

                        if (qd.IncludeSetupCharges)
                            qd.CalculatedTotalPrice = qd.CalculatedTotalPrice + TotalDealerSetupCharges;

                        // The setup charges' own charges join the base only when both flags are
                        // set, since they are both charges and setup charges.
                        if (qd.IncludeSetupCharges && qd.IncludeCharges)
                            qd.CalculatedTotalPrice = qd.CalculatedTotalPrice + TotalDealerSetupChargesCharges;

                        break;
                    case QuoteDiscountPriceLevel.Customer:
                        qd.CalculatedTotalPrice = TotalCustomerPrice;

                        if (qd.IncludeCharges)
                            qd.CalculatedTotalPrice = qd.CalculatedTotalPrice + TotalCustomerCharges;

                        if (qd.IncludeSetupCharges)
                            qd.CalculatedTotalPrice = qd.CalculatedTotalPrice + TotalCustomerSetupCharges;

                        // As on the dealer side, customer setup freight and labor count only when
                        // the discount includes both charges and setup charges.
                        if (qd.IncludeSetupCharges && qd.IncludeCharges)
                            qd.CalculatedTotalPrice = qd.CalculatedTotalPrice + TotalCustomerSetupChargesCharges;
                        break;
                }

                // Only fixed-amount discounts are converted. A fixed-percentage discount uses its
                // Value as a whole-number percentage, which the passes below divide by 100.
                if (qd.ValueType == QuoteDiscountValueType.FixedAmount)
                {
                    // The amount is expressed as a percentage of the base, so it can be spread in
                    // proportion to each item's price. For example, 127 over a base of 1270 gives
                    // 10. With a base of zero or less, the percentage stays zero and the discount
                    // takes nothing off any item.
                    if (qd.CalculatedTotalPrice > 0)
                        qd.CalculatedPercentageFromFixedValue = Convert.ToDecimal(qd.Value / qd.CalculatedTotalPrice * 100);

                    if (EnablePriceTotalsTrace)
                    {
                        WritePriceTrace("calculated total for percentage : " + qd.CalculatedTotalPrice);
                        WritePriceTrace(qd.Name + " ($" + qd.Value + ") " +
                                    "calculated percentage = " + qd.CalculatedPercentageFromFixedValue);
                    }
                }

                // Trace only: closes the section opened for this discount.
                if (EnablePriceTotalsTrace)
                {
                    WritePriceTrace("End - Processing Quote Discount: "
                        + qd.Name + " ("
                        + qd.PriceLevel.ToString() + ")", PriceTraceIndent.UnIndent);
                }
            }

            if (EnablePriceTotalsTrace)
            {
                WritePriceTrace("Calculate proportions", PriceTraceIndent.UnIndent);
            }

            //Now we know the Percentages, apply these accross the board for line items master
            QuoteDiscountItemLevelTotal lineitemDiscountTotal;
            // TotalItemDiscount holds the per-unit discount for the current item and discount; it
            // is reused through the line item and setup charge passes.
            decimal TotalItemDiscount;
            // This pass walks LineItemMasters and LineItems, while the totals pass walked the
            // quote and master enumerators. Both use the same exclusion, canceled and deleted
            // tests.
            foreach (clsLineItemMaster lim in Quote.LineItemMasters)
            {
                foreach (clsLineItem li in lim.LineItems)
                {
                    if (EnablePriceTotalsTrace)
                    {
                        WritePriceTrace("Line Item: " + lim.NumberForDisplay.ToString() + "-" + li.Number.ToString(), PriceTraceIndent.Indent);
                    }

                    //Add containers
                    if (qdTotals.ContainsKey(li.LineItemID))
                    {
                        lineitemDiscountTotal = qdTotals[li.LineItemID];
                    }
                    else
                    {
                        lineitemDiscountTotal = new QuoteDiscountItemLevelTotal(li.LineItemID,
                                                                    Convert.ToDecimal(li.Quantity),
                                                                    QuoteDiscountItemLevelTotalTypes.LineItem);
                        qdTotals.Add(li.LineItemID, lineitemDiscountTotal);
                    }

                    // Every installation charge discount is reset, including on lines skipped
                    // below. Otherwise a skipped line would keep its discounts from a previous
                    // run, and the grand total loop further down, which reads every charge, would
                    // count them again.
                    foreach (Charge charge in li.InstallationCharges)
                    {
                        charge.DealerExtendedPriceQuoteDiscount = 0;
                        charge.CustomerExtendedPriceQuoteDiscount = 0;
                    }

                    if (PricingParams.ExludedLIMList != null && PricingParams.ExludedLIMList.Contains(lim.LineItemMasterID))
                        continue;

                    if (li.Canceled == CanceledStatus.True) continue;
                    if (li.Deleted) continue;

                    // Each discount is worked out on the undiscounted price, so discounts do not
                    // compound. On a price of 100, two 10% discounts give 10 plus 10, making 20,
                    // not 19.
                    foreach (QuoteDiscount qd in Quote.QuoteDiscounts)
                    {
                        if (EnablePriceTotalsTrace)
                        {
                            WritePriceTrace("Start - Processing Quote Discount: "
                                    + qd.Name + " ("
                                    + qd.PriceLevel.ToString() + ")", PriceTraceIndent.Indent);
                        }
                        switch (qd.PriceLevel)
                        {
                            case QuoteDiscountPriceLevel.Dealer:
                                decimal percentage;

                                // The percentage is either the discount's own value or the one
                                // derived from its fixed amount in the pass above; that pass must
                                // run first.
                                if (qd.ValueType == QuoteDiscountValueType.FixedPercentage)
                                {
                                    percentage = qd.Value;
                                }
                                else
                                {
                                    percentage = qd.CalculatedPercentageFromFixedValue;
                                }

                                // This is the discount per unit. For example, DealerPrice 250 at
                                // 8% gives 20 per unit. The container keeps the per-unit 20, while
                                // the discount's own totals add 20 times quantity, so 60 for a
                                // quantity of 3.
                                TotalItemDiscount = Convert.ToDecimal(li.DealerPrice) * (percentage / 100);

                                if (EnablePriceTotalsTrace)
                                {
                                    WritePriceTrace("Percentage: " + percentage.ToString());
                                    WritePriceTrace("Price: " + li.DealerPrice.ToString());
                                    WritePriceTrace("Discount $: " + TotalItemDiscount.ToString());
                                }

                                lineitemDiscountTotal.DealerPriceDiscount = lineitemDiscountTotal.DealerPriceDiscount
                                                                                    + TotalItemDiscount;

                                qd.CalculatedDiscountTotal = qd.CalculatedDiscountTotal
                                                                + (TotalItemDiscount * Convert.ToDecimal(li.Quantity));

                                qd.CalculatedDiscountTotalWithCharges = qd.CalculatedDiscountTotalWithCharges
                                                                + (TotalItemDiscount * Convert.ToDecimal(li.Quantity));

                                if (qd.IncludeCharges)
                                {
                                    // The charge discounts below are summed over every dealer-level
                                    // discount that includes charges.
                                    lineitemDiscountTotal.DealerPriceDiscountForChargeCalculation = lineitemDiscountTotal.DealerPriceDiscountForChargeCalculation + TotalItemDiscount;
                                    // Handling, misc and freight are line amounts, so their
                                    // discounts are not scaled by quantity, which matches how they
                                    // entered the dealer charge total.
                                    decimal handlingDiscount = Convert.ToDecimal(li.DealerHandling) * (percentage / 100);
                                    decimal miscDiscount = Convert.ToDecimal(li.DealerMisc) * (percentage / 100);
                                    decimal shippingDiscount = Convert.ToDecimal(li.DealerFreight) * (percentage / 100);
                                    lineitemDiscountTotal.DealerHandlingChargeDiscount = lineitemDiscountTotal.DealerHandlingChargeDiscount + handlingDiscount;
                                    lineitemDiscountTotal.DealerMiscChargeDiscount = lineitemDiscountTotal.DealerMiscChargeDiscount + miscDiscount;
                                    lineitemDiscountTotal.DealerShippingChargeDiscount = lineitemDiscountTotal.DealerShippingChargeDiscount + shippingDiscount;
                                    decimal packingDiscount = 0;

                                    // When the line has no packing charge, every discount on it
                                    // also finds none, so resetting the field to zero only keeps
                                    // it at zero.
                                    if (li.PackingCharge > 0)
                                    {
                                        packingDiscount = Convert.ToDecimal(li.PackingCharge) * (percentage / 100);
                                        lineitemDiscountTotal.DealerPackingChargeDiscount = lineitemDiscountTotal.DealerPackingChargeDiscount + packingDiscount;
                                    }
                                    else
                                    {
                                        lineitemDiscountTotal.DealerPackingChargeDiscount = 0;
                                    }

                                    //Build quote discount total with charges
                                    //we use the charges to build a total in $ for future percentage calculations
                                    //if we use a percentage here we will end up compounding the percentage on
                                    //top of itself which leads to incorrect percentages and totals
                                    qd.CalculatedDiscountTotalWithCharges = qd.CalculatedDiscountTotalWithCharges
                                                                + handlingDiscount;

                                    qd.CalculatedDiscountTotalWithCharges = qd.CalculatedDiscountTotalWithCharges
                                                                + miscDiscount;

                                    qd.CalculatedDiscountTotalWithCharges = qd.CalculatedDiscountTotalWithCharges
                                                                + shippingDiscount;

                                    // The quantity rule matches the packing rule in the base
                                    // totals: with PackingChargeIncludeQuantity the packing
                                    // discount is per unit and is multiplied by quantity,
                                    // otherwise it is taken once for the line.
                                    if (PricingParams.PackingChargeIncludeQuantity)
                                    {
                                        qd.CalculatedDiscountTotalWithCharges = qd.CalculatedDiscountTotalWithCharges
                                                                    + (packingDiscount
                                                                        * Convert.ToDecimal(li.Quantity));
                                    }
                                    else
                                    {
                                        qd.CalculatedDiscountTotalWithCharges = qd.CalculatedDiscountTotalWithCharges
                                                                    + packingDiscount;
                                    }

                                    if (EnablePriceTotalsTrace)
                                    {
                                        WritePriceTrace("DealerPriceDiscountForChargeCalculation : "
                                                            + lineitemDiscountTotal.DealerPriceDiscountForChargeCalculation);
                                        WritePriceTrace("DealerHandlingChargeDiscount : "
                                                            + lineitemDiscountTotal.DealerHandlingChargeDiscount);
                                        WritePriceTrace("DealerMiscChargeDiscount : "
                                                            + lineitemDiscountTotal.DealerMiscChargeDiscount);
                                        WritePriceTrace("DealerShippingChargeDiscount : "
                                                            + lineitemDiscountTotal.DealerShippingChargeDiscount);
                                        WritePriceTrace("DealerPackingChargeDiscount : "
                                                            + lineitemDiscountTotal.DealerPackingChargeDiscount);
                                    }
                                }

                                //Installation Charges
                                foreach (Charge charge in li.InstallationCharges)
                                {
                                    // Deleted or non-invoiceable installation charges get no
                                    // discount and keep the zero set above.
                                    if ((charge.Deleted) || (!charge.Invoiceable))
                                        continue;

                                    // Each installation charge discount is taken on the charge's
                                    // extended price, so no quantity is applied. The stored value
                                    // is summed over every discount at the same level.
                                    decimal installDiscount = Convert.ToDecimal(charge.DealerExtendedPrice) * (percentage / 100);
                                    charge.DealerExtendedPriceQuoteDiscount = charge.DealerExtendedPriceQuoteDiscount + installDiscount;

                                    qd.CalculatedDiscountTotal = qd.CalculatedDiscountTotal
                                                                + installDiscount;

                                    qd.CalculatedDiscountTotalWithCharges = qd.CalculatedDiscountTotalWithCharges
                                                                    + installDiscount;

                                    // The charge is recorded against its line item ID in the
                                    // totals' install charge records once for each dealer discount
                                    // that reaches it.
                                    qdTotals.InstallCharges.AddRecord(charge, li.LineItemID);
                                    if (EnablePriceTotalsTrace)
                                    {
                                        WritePriceTrace("Install Charge discount (" + charge.ChargeName + ") : " + charge.DealerExtendedPriceQuoteDiscount);
                                    }
                                }

                                break;
                            case QuoteDiscountPriceLevel.Customer:
                                decimal percentage2;

                                if (qd.ValueType == QuoteDiscountValueType.FixedPercentage)
                                {
                                    percentage2 = qd.Value;
                                }
                                else
                                {
                                    percentage2 = qd.CalculatedPercentageFromFixedValue;
                                }

                                //price discounts
                                TotalItemDiscount = Convert.ToDecimal(li.CustomerPrice) * percentage2 / 100;

                                if (EnablePriceTotalsTrace)
                                {
                                    WritePriceTrace("Percentage: " + percentage2.ToString());
                                    WritePriceTrace("Price: " + li.CustomerPrice.ToString());
                                    WritePriceTrace("Discount $: " + TotalItemDiscount.ToString());
                                }

                                lineitemDiscountTotal.CustomerPriceDiscount = lineitemDiscountTotal.CustomerPriceDiscount
                                                                                    + TotalItemDiscount;

                                qd.CalculatedDiscountTotal = qd.CalculatedDiscountTotal
                                                                + (TotalItemDiscount * Convert.ToDecimal(li.Quantity));

                                qd.CalculatedDiscountTotalWithCharges = qd.CalculatedDiscountTotalWithCharges
                                                                + (TotalItemDiscount * Convert.ToDecimal(li.Quantity));

                                //Additional data that can be used for charge calculations.
                                if (qd.IncludeCharges)
                                {
                                    // Added only for discounts that include charges, this keeps
                                    // the price discount apart for any later charge calculation.
                                    lineitemDiscountTotal.CustomerPriceDiscountForChargeCalculation = lineitemDiscountTotal.CustomerPriceDiscountForChargeCalculation + TotalItemDiscount;
                                    // Flat freight and labor amounts are per unit. Their discounts
                                    // are summed over every customer-level discount that includes
                                    // charges, and scaled by quantity when added to the total with charges.
                                    decimal freightAmountDiscount = Convert.ToDecimal(li.FreightCharge) * (percentage2 / 100);
                                    decimal laborAmountDiscount = Convert.ToDecimal(li.LaborBucketAmt) * (percentage2 / 100);
                                    lineitemDiscountTotal.CustomerFreightAmountDiscount = lineitemDiscountTotal.CustomerFreightAmountDiscount + freightAmountDiscount;
                                    lineitemDiscountTotal.CustomerLaborAmountDiscount = lineitemDiscountTotal.CustomerLaborAmountDiscount + laborAmountDiscount;

                                    //Totals with Charges - This is also used to calculate summary setup charges later, we calc these
                                    //seperatly as we have used an amount based on charges (see clsQuote)
                                    decimal CustomerFreightPercentDiscount = Convert.ToDecimal(li.FreightPct * li.CustomerPrice * li.Quantity
                                                                                - li.FreightPct * (li.CustomerPrice - Convert.ToDouble(TotalItemDiscount)) * li.Quantity);

                                    // A percentage charge's discount is the charge on the full
                                    // price minus the charge on the discounted price, across the
                                    // whole quantity, which works out to Pct times discount times
                                    // quantity. For example, FreightPct 0.05, price 200, discount
                                    // 20 and quantity 3 give 30 minus 27, which is 3.
                                    decimal CustomerLabourPercentDiscount = Convert.ToDecimal(li.LaborBucketPct * li.CustomerPrice * li.Quantity
                                                                                - li.LaborBucketPct * (li.CustomerPrice - Convert.ToDouble(TotalItemDiscount)) * li.Quantity);

                                    // These percentage-based charge discounts already include
                                    // quantity, so they are added as they stand; the flat per-unit
                                    // amounts below are multiplied by quantity instead.
                                    qd.CalculatedDiscountTotalWithCharges = qd.CalculatedDiscountTotalWithCharges
                                                                                + CustomerFreightPercentDiscount;

                                    qd.CalculatedDiscountTotalWithCharges = qd.CalculatedDiscountTotalWithCharges
                                                                                + CustomerLabourPercentDiscount;

                                    qd.CalculatedDiscountTotalWithCharges = qd.CalculatedDiscountTotalWithCharges
                                                                                + (freightAmountDiscount * Convert.ToDecimal(li.Quantity));

                                    qd.CalculatedDiscountTotalWithCharges = qd.CalculatedDiscountTotalWithCharges
                                                                                + (laborAmountDiscount * Convert.ToDecimal(li.Quantity));

                                    if (EnablePriceTotalsTrace)
                                    {
                                        WritePriceTrace("CustomerPriceDiscountForChargeCalculation : "
                                                            + lineitemDiscountTotal.CustomerPriceDiscountForChargeCalculation);
                                        WritePriceTrace("CustomerFreightAmountDiscount : "
                                                            + lineitemDiscountTotal.CustomerFreightAmountDiscount);
                                        WritePriceTrace("CustomerLaborAmountDiscount : "
                                                            + lineitemDiscountTotal.CustomerLaborAmountDiscount);
                                        WritePriceTrace("Customer Freight $ from % is : "
                                                            + CustomerFreightPercentDiscount);
                                        WritePriceTrace("Customer Labor $ from % is : "
                                                            + CustomerLabourPercentDiscount);
                                    }
                                }

                                //Installation Charges
                                foreach (Charge charge in li.InstallationCharges)
                                {
                                    // As on the dealer side, deleted or non-invoiceable charges
                                    // keep a zero customer discount.
                                    if ((charge.Deleted) || (!charge.Invoiceable))
                                        continue;

                                    // The customer installation charge discount is on the extended
                                    // price and is summed over every customer-level
                                    // discount.
                                    decimal installDiscount2 = Convert.ToDecimal(charge.CustomerExtendedPrice) * (percentage2 / 100);
                                    charge.CustomerExtendedPriceQuoteDiscount = charge.CustomerExtendedPriceQuoteDiscount + installDiscount2;

                                    qd.CalculatedDiscountTotal = qd.CalculatedDiscountTotal
                                                                + installDiscount2;

                                    qd.CalculatedDiscountTotalWithCharges = qd.CalculatedDiscountTotalWithCharges
                                                                    + installDiscount2;

                                    // Customer-level discounts also add records for the charge, so
                                    // a charge may be recorded for both dealer and customer
                                    // discounts.
                                    qdTotals.InstallCharges.AddRecord(charge, li.LineItemID);
                                    if (EnablePriceTotalsTrace)
                                    {
                                        WritePriceTrace("Install Charge discount (" + charge.ChargeName + ") : " + charge.CustomerExtendedPriceQuoteDiscount);
                                    }
                                }
                                break;
                        }

                        if (EnablePriceTotalsTrace)
                        {
                            WritePriceTrace("End - Processing Quote Discount: " + qd.Name, PriceTraceIndent.UnIndent);
                        }
                    }

                    if (EnablePriceTotalsTrace)
                    {
                        WritePriceTrace("Line Item: " + lim.NumberForDisplay.ToString() + "-" + li.Number.ToString(), PriceTraceIndent.UnIndent);
                    }
                }
            }

            //Now we know the Percentages, apply these accross the board for line items
            foreach (SetupCharge sc in Quote.SetupCharges)
            {
                if (EnablePriceTotalsTrace)
                {
                    WritePriceTrace("Setup Charge: " + sc.Name, PriceTraceIndent.Indent);
                }

                // A setup charge's container shares the collection with the line item containers
                // and is looked up by SetupChargeID among the same keys.
                QuoteDiscountItemLevelTotal setupChargeDiscountTotal;

                //Add containers
                if (qdTotals.ContainsKey(sc.SetupChargeID))
                {
                    setupChargeDiscountTotal = qdTotals[sc.SetupChargeID];
                }
                else
                {
                    // The setup charge quantity is stored as ItemQty, so the grand totals scale
                    // the setup charge per-unit discounts the same way as the line items.
                    setupChargeDiscountTotal = new QuoteDiscountItemLevelTotal(sc.SetupChargeID,
                                                                                    Convert.ToDecimal(sc.Quantity),
                                                                                    QuoteDiscountItemLevelTotalTypes.SetupCharge);
                    qdTotals.Add(sc.SetupChargeID, setupChargeDiscountTotal);
                }

                foreach (QuoteDiscount qd in Quote.QuoteDiscounts)
                {
                    if (EnablePriceTotalsTrace)
                    {
                        WritePriceTrace("Start - Processing Quote Discount: "
                                            + qd.Name + " ("
                                            + qd.PriceLevel.ToString() + ")", PriceTraceIndent.Indent);
                    }

                    switch (qd.PriceLevel)
                    {
                        case QuoteDiscountPriceLevel.Customer:
                            // Only discounts with IncludeSetupCharges touch setup charges, which
                            // matches the fact that only those discounts put setup prices into
                            // their base.
                            if (qd.IncludeSetupCharges)
                            {
                                decimal percentage;

                                if (qd.ValueType == QuoteDiscountValueType.FixedPercentage)
                                {
                                    percentage = qd.Value;
                                }
                                else
                                {
                                    percentage = qd.CalculatedPercentageFromFixedValue;
                                }

                                // As for line items, this per-unit discount is multiplied by the
                                // setup charge quantity in the quote discount totals.
                                TotalItemDiscount = Convert.ToDecimal(sc.CustomerPrice) * (percentage / 100);

                                if (EnablePriceTotalsTrace)
                                {
                                    WritePriceTrace("Percentage: " + percentage.ToString());
                                    WritePriceTrace("Price: " + sc.CustomerPrice.ToString());
                                    WritePriceTrace("Discount $: " + TotalItemDiscount.ToString());
                                }

                                setupChargeDiscountTotal.CustomerPriceDiscount = setupChargeDiscountTotal.CustomerPriceDiscount
                                                                                    + TotalItemDiscount;
                                // The discount's own totals take the per-unit discount times the
                                // setup charge quantity, while the container keeps the per-unit
                                // value.
                                qd.CalculatedDiscountTotal += TotalItemDiscount * Convert.ToDecimal(sc.Quantity);
                                qd.CalculatedDiscountTotalWithCharges += TotalItemDiscount * Convert.ToDecimal(sc.Quantity);
                                if (qd.IncludeCharges)
                                {
                                    setupChargeDiscountTotal.CustomerPriceDiscountForChargeCalculation = setupChargeDiscountTotal.CustomerPriceDiscountForChargeCalculation + TotalItemDiscount;
                                    // Flat setup freight and labor are per-unit amounts, so they
                                    // are multiplied by the setup charge quantity when added
                                    // below.
                                    decimal freightAmountDiscount = Convert.ToDecimal(sc.FreightCharge) * (percentage / 100);
                                    decimal laborAmountDiscount = Convert.ToDecimal(sc.LaborBucketAmt) * (percentage / 100);
                                    setupChargeDiscountTotal.CustomerFreightAmountDiscount = setupChargeDiscountTotal.CustomerFreightAmountDiscount + freightAmountDiscount;
                                    setupChargeDiscountTotal.CustomerLaborAmountDiscount = setupChargeDiscountTotal.CustomerLaborAmountDiscount + laborAmountDiscount;

                                    //Totals with Charges - This is also used to calculate summary setup charges later, we calc these
                                    //seperatly as we have used an amount based on charges (see clsQuote)
                                    decimal CustomerFreightPercentDiscount = Convert.ToDecimal(Convert.ToDecimal(sc.FreightPct * sc.CustomerPrice)
                                                                                - Convert.ToDecimal(sc.FreightPct) * (Convert.ToDecimal(sc.CustomerPrice) - TotalItemDiscount));

                                    // Unlike the line item formula, this one leaves quantity out,
                                    // giving a per-unit amount that is multiplied by sc.Quantity
                                    // below. For example, FreightPct 0.1, price 50 and discount 5
                                    // give 5 minus 4.5, which is 0.5 per unit, or 1.0 at a
                                    // quantity of 2.
                                    decimal CustomerLabourPercentDiscount = Convert.ToDecimal(Convert.ToDecimal(sc.LaborBucketPct * sc.CustomerPrice)
                                                        - Convert.ToDecimal(sc.LaborBucketPct) * (Convert.ToDecimal(sc.CustomerPrice) - TotalItemDiscount));

                                    qd.CalculatedDiscountTotalWithCharges += CustomerFreightPercentDiscount * Convert.ToDecimal(sc.Quantity);
                                    qd.CalculatedDiscountTotalWithCharges += CustomerLabourPercentDiscount * Convert.ToDecimal(sc.Quantity);
                                    qd.CalculatedDiscountTotalWithCharges += freightAmountDiscount * Convert.ToDecimal(sc.Quantity);
                                    qd.CalculatedDiscountTotalWithCharges += laborAmountDiscount * Convert.ToDecimal(sc.Quantity);
                                    if (EnablePriceTotalsTrace)
                                    {
                                        WritePriceTrace("CustomerPriceDiscountForChargeCalculation : "
                                                            + setupChargeDiscountTotal.CustomerPriceDiscountForChargeCalculation);
                                        WritePriceTrace("CustomerFreightAmountDiscount : "
                                                            + setupChargeDiscountTotal.CustomerFreightAmountDiscount);
                                        WritePriceTrace("CustomerLaborAmountDiscount : "
                                                            + setupChargeDiscountTotal.CustomerLaborAmountDiscount);
                                        WritePriceTrace("Customer Freight $ from % is : "
                                                            + CustomerFreightPercentDiscount);
                                        WritePriceTrace("Customer Labor $ from % is : "
                                                            + CustomerLabourPercentDiscount);
                                    }
                                }
                            }
                            break;
                        case QuoteDiscountPriceLevel.Dealer:
                            // Dealer setup charges get a discount only from dealer discounts that
                            // include setup charges.
                            if (qd.IncludeSetupCharges)
                            {
                                decimal percentage;

                                if (qd.ValueType == QuoteDiscountValueType.FixedPercentage)
                                {
                                    percentage = qd.Value;
                                }
                                else
                                {
                                    percentage = qd.CalculatedPercentageFromFixedValue;
                                }

                                // For example, a DealerPrice of 40 at 10% gives 4 per unit on the
                                // setup charge.
                                TotalItemDiscount = Convert.ToDecimal(sc.DealerPrice) * (percentage / 100);

                                if (EnablePriceTotalsTrace)
                                {
                                    WritePriceTrace("Percentage: " + percentage.ToString());
                                    WritePriceTrace("Price: " + sc.DealerPrice.ToString());
                                    WritePriceTrace("Discount $: " + TotalItemDiscount.ToString());
                                }

                                setupChargeDiscountTotal.DealerPriceDiscount = setupChargeDiscountTotal.DealerPriceDiscount
                                                                                    + TotalItemDiscount;
                                qd.CalculatedDiscountTotal += TotalItemDiscount * Convert.ToDecimal(sc.Quantity);
                                qd.CalculatedDiscountTotalWithCharges += TotalItemDiscount * Convert.ToDecimal(sc.Quantity);
                                if (qd.IncludeCharges)
                                {
                                    setupChargeDiscountTotal.DealerPriceDiscountForChargeCalculation = setupChargeDiscountTotal.DealerPriceDiscountForChargeCalculation + TotalItemDiscount;
                                    // Setup charge handling, misc and freight discounts are added
                                    // without quantity, as on line items, and there is no packing
                                    // charge step for setup charges.
                                    decimal handlingDiscount = Convert.ToDecimal(sc.DealerHandling) * (percentage / 100);
                                    decimal miscDiscount = Convert.ToDecimal(sc.DealerMisc) * (percentage / 100);
                                    decimal shippingDiscount = Convert.ToDecimal(sc.DealerFreight) * (percentage / 100);
                                    setupChargeDiscountTotal.DealerHandlingChargeDiscount = setupChargeDiscountTotal.DealerHandlingChargeDiscount + handlingDiscount;
                                    setupChargeDiscountTotal.DealerMiscChargeDiscount = setupChargeDiscountTotal.DealerMiscChargeDiscount + miscDiscount;
                                    setupChargeDiscountTotal.DealerShippingChargeDiscount = setupChargeDiscountTotal.DealerShippingChargeDiscount + shippingDiscount;

                                    qd.CalculatedDiscountTotalWithCharges += handlingDiscount;
                                    qd.CalculatedDiscountTotalWithCharges += miscDiscount;
                                    qd.CalculatedDiscountTotalWithCharges += shippingDiscount;

                                    if (EnablePriceTotalsTrace)
                                    {
                                        WritePriceTrace("DealerPriceDiscountForChargeCalculation : "
                                                            + setupChargeDiscountTotal.DealerPriceDiscountForChargeCalculation);
                                        WritePriceTrace("DealerHandlingChargeDiscount : "
                                                            + setupChargeDiscountTotal.DealerHandlingChargeDiscount);
                                        WritePriceTrace("DealerMiscChargeDiscount : "
                                                            + setupChargeDiscountTotal.DealerMiscChargeDiscount);
                                        WritePriceTrace("DealerShippingChargeDiscount : "
                                                            + setupChargeDiscountTotal.DealerShippingChargeDiscount);
                                    }
                                }
                            }
                            break;
                    }

                    if (EnablePriceTotalsTrace)
                    {
                        WritePriceTrace("End - Processing Quote Discount: " + qd.Name, PriceTraceIndent.UnIndent);
                    }
                }

                if (EnablePriceTotalsTrace)
                {
                    WritePriceTrace("Setup Charge: " + sc.Name, PriceTraceIndent.UnIndent);
                }
            }

            foreach (QuoteDiscount qd in Quote.QuoteDiscounts)
            {
                // Each discount's totals are rounded once, after every pass has added into them,
                // with halves rounded away from zero, so 12.345 becomes 12.35. The per-item
                // container values stay unrounded.
                qd.CalculatedDiscountTotal = Math.Round(qd.CalculatedDiscountTotal, 2, MidpointRounding.AwayFromZero);
                qd.CalculatedDiscountTotalWithCharges = Math.Round(qd.CalculatedDiscountTotalWithCharges, 2, MidpointRounding.AwayFromZero);
            }

            //Total up item refs
            foreach (QuoteDiscountItemLevelTotal totals in qdTotals.Values)
            {
                // The grand totals are each container's per-unit discount times its stored
                // quantity, across line items and setup charges alike. A container with a per-unit
                // dealer discount of 20 and ItemQty 3 adds 60.
                qdTotals.TotalCustomerDiscount = qdTotals.TotalCustomerDiscount
                                                    + totals.CustomerPriceDiscount * totals.ItemQty;

                qdTotals.TotalDealerDiscount = qdTotals.TotalDealerDiscount
                                                    + totals.DealerPriceDiscount * totals.ItemQty;
            }

            // Installation charge discounts are kept on the charges rather than in the item
            // containers, so they are added to the grand totals in this separate walk.
            foreach (clsLineItemMaster lim in Quote.LineItemMasters)
            {
                foreach (clsLineItem li in lim.LineItems)
                {
                    // This walks every installation charge, including deleted and non-invoiceable
                    // ones. Those add nothing, as the discount pass above set every charge to zero.
                    foreach (Charge charge in li.InstallationCharges)
                    {
                        qdTotals.TotalCustomerDiscount = qdTotals.TotalCustomerDiscount
                                                            + charge.CustomerExtendedPriceQuoteDiscount;

                        qdTotals.TotalDealerDiscount = qdTotals.TotalDealerDiscount
                                                        + charge.DealerExtendedPriceQuoteDiscount;
                    }
                }
            }

            //Now produce a total with charges
            foreach (QuoteDiscount qd in Quote.QuoteDiscounts)
            {
                // Any price level other than Customer goes into the dealer total here, while the
                // earlier passes give such a level no discount at all.
                switch (qd.PriceLevel)
                {
                    case QuoteDiscountPriceLevel.Customer:
                        qdTotals.TotalCustomerDiscountWithCharges += qd.CalculatedDiscountTotalWithCharges;
                        break;
                    default:
                        qdTotals.TotalDealerDiscountWithCharges += qd.CalculatedDiscountTotalWithCharges;
                        break;
                }
            }

            if (EnablePriceTotalsTrace)
            {
                // The totals object is written to the trace with its fields shown.
                WritePriceTrace("Quote discount Totals", qdTotals, TraceTool.TraceDisplayFlags.ShowFields);

                WritePriceTrace("Quote discount validation", PriceTraceIndent.Indent);

                //Validation
                foreach (QuoteDiscount qd in Quote.QuoteDiscounts)
                {
                    WritePriceTrace("Quote Discount: "
                                        + qd.Name + " ("
                                        + qd.PriceLevel.ToString() + ") ["
                                        + qd.ValueType.ToString() + "]", PriceTraceIndent.Indent);
                    if (qd.ValueType == QuoteDiscountValueType.FixedPercentage) WritePriceTrace("Value: " + qd.Value + "%");
                    else WritePriceTrace("Value: $" + qd.Value);

                    WritePriceTrace("CalculatedDiscountTotal: " + qd.CalculatedDiscountTotal);
                    WritePriceTrace("CalculatedDiscountTotalWithCharges: " + qd.CalculatedDiscountTotalWithCharges);

                    // The charge part of a discount is its total with charges minus its total
                    // without them.
                    if (qd.CalculatedDiscountTotalWithCharges > 0)
                    {
                        WritePriceTrace("Charge Discounts: " + (Convert.ToDecimal(qd.CalculatedDiscountTotalWithCharges)
                                                                            - Convert.ToDecimal(qd.CalculatedDiscountTotal)));
                    }
                    else
                    {
                        WritePriceTrace("Charge Discounts: 0");
                    }

                    //Valid?
                    if (qd.ValueType == QuoteDiscountValueType.FixedAmount)
                    {
                        // A fixed-amount discount counts as valid when its spread total with
                        // charges adds back up to its amount to the cent; for example, 127 against
                        // a spread total of 127.00 gives True.
                        if (Math.Round(qd.Value, 2) == Math.Round(qd.CalculatedDiscountTotalWithCharges, 2))
                            WritePriceTrace("Valid: True", Color.Green.ToArgb(), 3);
                        else
                            WritePriceTrace("Valid: False", Color.Red.ToArgb(), 3);
                    }

                    if (qd.ValueType == QuoteDiscountValueType.FixedPercentage)
                    {
                        // A fixed-percentage discount counts as valid when its spread total with
                        // charges equals its base times its percentage; for example, 1270 at 10%
                        // is 127. The result is only traced and changes no value.
                        decimal TotalAfterCharges = Convert.ToDecimal(qd.CalculatedDiscountTotalWithCharges);
                        decimal TotalAfterDiscount = Convert.ToDecimal(qd.CalculatedTotalPrice)
                                                            * ((qd.Value) / 100);

                        if (Math.Round(TotalAfterCharges, 2) == Math.Round(TotalAfterDiscount, 2))
                            WritePriceTrace("Valid: True", Color.Green.ToArgb(), 3);
                        else
                            WritePriceTrace("Valid: False", Color.Red.ToArgb(), 3);
                    }

                    WritePriceTrace("Quote Discount: "
                                        + qd.Name + " ("
                                        + qd.PriceLevel.ToString() + ") ["
                                        + qd.ValueType.ToString() + "]", PriceTraceIndent.UnIndent);
                }

                WritePriceTrace("Quote discount validation", PriceTraceIndent.UnIndent);


            }

            // The same totals object is stored on the quote and returned to the caller.
            Quote.QuoteDiscountTotal = qdTotals;

            if (EnablePriceTotalsTrace)
            {
                WritePriceTrace("CalculateQuoteDiscounts", PriceTraceIndent.UnIndent);
            }

            return qdTotals;
        }

        /// <summary>
        /// For a ValueAdd item, adds only that item's extended customer list price and does not
        /// look at its sub items. For any other item, adds nothing for the item itself and recurses
        /// into its sub items. The recursion goes as deep as the line item nesting, and an item
        /// with no sub items that is not ValueAdd returns 0.
        /// </summary>
        static double GetValueAddTotalListPrices(clsLineItem lineItem)
        {
            double totalPrice = 0;

            if (lineItem.ConfiguratorType == ConfiguratorTypes.ValueAdd)
            {
                // The extended price comes from ComputeExtendedPrice with the item's quantity and
                // customer list price.
                totalPrice = totalPrice + ComputeExtendedPrice(lineItem.Quantity, lineItem.CustomerListPrice);
            }
            else
            {
                foreach (clsLineItem subLineItem in lineItem.LineItems)
                {
                    // The sub items' totals are added up, so ValueAdd items at any depth under a
                    // non-ValueAdd item are counted.
                    totalPrice = totalPrice + GetValueAddTotalListPrices(subLineItem);
                }
            }

            return totalPrice;
        }
    }
}
