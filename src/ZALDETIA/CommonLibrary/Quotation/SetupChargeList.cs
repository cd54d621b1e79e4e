using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// The setup charges of a quote and their totals. While IncludeQuoteDiscounts is set, the
    /// taxes and charges are worked from the prices less each charge's entry in
    /// QuoteDiscountTotals, the same way pricing treats line items. The price totals themselves
    /// never take the discount off: pricing subtracts the quote discounts once, from the grand
    /// totals.
    /// </summary>
    public class SetupChargeList : List<SetupCharge>
    {
        public QuoteDiscountTotals QuoteDiscountTotals { get; set; }
        public bool IncludeQuoteDiscounts { get; set; }

        #region Prices
        public double GetCustomerPrice() { return Sum(sc => Pricing.ComputeExtendedPrice(sc.Quantity, sc.CustomerPrice)); }
        public double GetDealerPrice() { return Sum(sc => Pricing.ComputeExtendedPrice(sc.Quantity, sc.DealerPrice)); }
        public double GetTwoStepPrice() { return Sum(sc => Pricing.ComputeExtendedPrice(sc.Quantity, sc.TwoStepPrice)); }
        public double GetListPrice() { return Sum(sc => Pricing.ComputeExtendedPrice(sc.Quantity, sc.ListPrice)); }
        #endregion

        #region Customer charges and taxes
        public double GetCustomerFreightCharge() { return Sum(CustomerFreight); }
        public double GetCustomerLaborCharge() { return Sum(CustomerLabor); }

        public double GetCustomerSalesTax() { return GetCustomerSalesTax1() + GetCustomerSalesTax2(); }
        public double GetCustomerSalesTax1() { return Sum(sc => sc.CustomerIsTaxable ? sc.Tax1 * DiscountedCustomerAmount(sc) : 0); }
        public double GetCustomerSalesTax2() { return Sum(sc => sc.CustomerIsTaxable ? sc.Tax2 * DiscountedCustomerAmount(sc) : 0); }

        public double GetTaxableCustomerFreightCharge() { return GetTaxableCustomerFreightCharge1() + GetTaxableCustomerFreightCharge2(); }
        public double GetTaxableCustomerFreightCharge1() { return Sum(sc => TaxesFreight(sc) ? sc.Tax1 * CustomerFreight(sc) : 0); }
        public double GetTaxableCustomerFreightCharge2() { return Sum(sc => TaxesFreight(sc) ? sc.Tax2 * CustomerFreight(sc) : 0); }

        public double GetTaxableCustomerLaborCharge() { return GetTaxableCustomerLaborCharge1() + GetTaxableCustomerLaborCharge2(); }
        public double GetTaxableCustomerLaborCharge1() { return Sum(sc => TaxesLabor(sc) ? sc.Tax1 * CustomerLabor(sc) : 0); }
        public double GetTaxableCustomerLaborCharge2() { return Sum(sc => TaxesLabor(sc) ? sc.Tax2 * CustomerLabor(sc) : 0); }

        /// <summary>
        /// Two-step taxes are on the two-step price, without quote discounts.
        /// </summary>
        public double GetTwoStepSalesTax() { return GetTwoStepSalesTax1() + GetTwoStepSalesTax2(); }
        public double GetTwoStepSalesTax1() { return Sum(sc => sc.CustomerIsTaxable ? sc.Tax1 * Pricing.ComputeExtendedPrice(sc.Quantity, sc.TwoStepPrice) : 0); }
        public double GetTwoStepSalesTax2() { return Sum(sc => sc.CustomerIsTaxable ? sc.Tax2 * Pricing.ComputeExtendedPrice(sc.Quantity, sc.TwoStepPrice) : 0); }
        #endregion

        #region Dealer charges and taxes
        public double GetDealerFreight() { return Sum(sc => sc.DealerFreight - Convert.ToDouble(Discount(sc, d => d.DealerShippingChargeDiscount))); }
        public double GetDealerHandling() { return Sum(sc => sc.DealerHandling - Convert.ToDouble(Discount(sc, d => d.DealerHandlingChargeDiscount))); }
        public double GetDealerMisc() { return Sum(sc => sc.DealerMisc - Convert.ToDouble(Discount(sc, d => d.DealerMiscChargeDiscount))); }
        public double GetDealerTax1() { return Sum(sc => sc.DealerTax1 * DiscountedDealerAmount(sc)); }
        public double GetDealerTax2() { return Sum(sc => sc.DealerTax2 * DiscountedDealerAmount(sc)); }

        /// <summary>
        /// Adds the surtax on the setup charges' discounted dealer prices to the surtax reached by
        /// the line items, at the quote's surtax rate, and caps the result at the rate applied to
        /// the quote's surtax limit.
        /// </summary>
        public decimal GetDealerSurTaxAmt(clsQuotation quote, decimal lineItemSurtax)
        {
            if (quote.TotalSurtaxRate <= 0m || quote.TotalSurtaxLimit <= 0m)
                return lineItemSurtax;

            decimal surtax = lineItemSurtax + quote.TotalSurtaxRate * Convert.ToDecimal(Sum(DiscountedDealerAmount)) / 100;
            return Math.Min(surtax, quote.TotalSurtaxRate * quote.TotalSurtaxLimit / 100);
        }
        #endregion

        #region Helpers
        private double Sum(Func<SetupCharge, double> amount)
        {
            double total = 0;
            foreach (SetupCharge sc in this)
                total += amount(sc);
            return total;
        }

        private bool TaxesFreight(SetupCharge sc) { return sc.CustomerIsTaxable && sc.FreightTaxable; }
        private bool TaxesLabor(SetupCharge sc) { return sc.CustomerIsTaxable && sc.LaborTaxable; }

        /// <summary>
        /// The charge's quote discount value, or zero when discounts are not included or the
        /// charge has no entry.
        /// </summary>
        private decimal Discount(SetupCharge sc, Func<QuoteDiscountItemLevelTotal, decimal> value)
        {
            if (!IncludeQuoteDiscounts || QuoteDiscountTotals == null || !QuoteDiscountTotals.ContainsKey(sc.SetupChargeID))
                return 0m;
            return value(QuoteDiscountTotals[sc.SetupChargeID]);
        }

        private double DiscountedCustomerAmount(SetupCharge sc)
        {
            return (sc.CustomerPrice - Convert.ToDouble(Discount(sc, d => d.CustomerPriceDiscount))) * sc.Quantity;
        }

        private double DiscountedDealerAmount(SetupCharge sc)
        {
            return (sc.DealerPrice - Convert.ToDouble(Discount(sc, d => d.DealerPriceDiscount))) * sc.Quantity;
        }

        private double CustomerFreight(SetupCharge sc)
        {
            return (sc.FreightPct * (sc.CustomerPrice - Convert.ToDouble(Discount(sc, d => d.CustomerPriceDiscountForChargeCalculation)))
                + sc.FreightCharge - Convert.ToDouble(Discount(sc, d => d.CustomerFreightAmountDiscount))) * sc.Quantity;
        }

        private double CustomerLabor(SetupCharge sc)
        {
            return (sc.LaborBucketPct * (sc.CustomerPrice - Convert.ToDouble(Discount(sc, d => d.CustomerPriceDiscountForChargeCalculation)))
                + sc.LaborBucketAmt - Convert.ToDouble(Discount(sc, d => d.CustomerLaborAmountDiscount))) * sc.Quantity;
        }
        #endregion
    

        #region Used by the quote helpers (part 022)
        /// <summary>While set, the setup charges are not recalculated from the rules.</summary>
        public bool SuppressSCRecomputation { get; set; }

        /// <summary>Whether a charge of that name (case and surrounding spaces ignored) is on the quote.</summary>
        public bool HasCharge(string Name)
        {
            return Exists(sc => sc.Name != null && string.Equals(sc.Name.Trim(), Name.Trim(), StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Sets the first dealer tax of the charges taxed with it; true when one changed.</summary>
        public bool SetDealerTax1(double Tax)
        {
            bool bChanged = false;
            foreach (SetupCharge sc in this)
            {
                if (sc.DealerTaxable == TaxCalculationTypes.Tax1 || sc.DealerTaxable == TaxCalculationTypes.BothTaxes)
                    bChanged |= sc.SetDealerTax1(Tax);
            }
            return bChanged;
        }

        /// <summary>Sets the second dealer tax of the charges taxed with it; true when one changed.</summary>
        public bool SetDealerTax2(double Tax)
        {
            bool bChanged = false;
            foreach (SetupCharge sc in this)
            {
                if (sc.DealerTaxable == TaxCalculationTypes.Tax2 || sc.DealerTaxable == TaxCalculationTypes.BothTaxes)
                    bChanged |= sc.SetDealerTax2(Tax);
            }
            return bChanged;
        }

        public bool SetDealerPricingInfoFromTaxCode(ClientTaxCode TaxCode)
        {
            bool bChanged = false;
            foreach (SetupCharge sc in this)
                bChanged |= sc.SetDealerPricingInfoFromTaxCode(TaxCode);
            return bChanged;
        }
        #endregion
    

        #region Used by the quote helpers (part 022), by name
        /// <summary>The charge of that name (case and surrounding spaces ignored); null when there is none.</summary>
        public SetupCharge this[string Name]
        {
            get { return Find(sc => sc.Name != null && string.Equals(sc.Name.Trim(), Name.Trim(), StringComparison.OrdinalIgnoreCase)); }
        }
        #endregion
    }
}
