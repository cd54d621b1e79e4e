/*
 * Carries the results of one pricing run as plain settable properties, grouped into customer,
 * dealer, surtax and quote-wide sections, plus the discount breakdown. Nothing here computes or
 * checks a value: each property keeps whatever the pricing code assigns. A new instance holds
 * zeros, false and a null discount reference. Customer and dealer amounts are double, while surtax
 * figures are decimal like the discount types, so mixing the two kinds needs an explicit
 * conversion.
 */
namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// The customer and dealer totals of a quote, as Pricing.GetQuoteTotals works them out.
    /// </summary>
    public class QuotePricingTotals
    {
        /// <summary>
        /// References the per-item and quote-wide discount results. It stays null unless pricing
        /// assigns it, so readers must check for null before use.
        /// </summary>
        public QuoteDiscountTotals QuoteDiscountTotals { get; set; }

        #region Customer
        public double CustomerSubTotal { get; set; }
        public double CustomerSubTotalExtended { get; set; }
        public double CustomerTotalMarkup { get; set; }
        public double CustomerTotalDiscount { get; set; }
        public bool CustomerHasDiscount { get; set; }
        public double CustomerTax1 { get; set; }
        public double CustomerTax2 { get; set; }
        public double CustomerTotalSalesTax { get; set; }
        public double CustomerTotalFreightCharge { get; set; }
        public double CustomerTotalLaborCharge { get; set; }
        public double CustomerTotalInstallCharge { get; set; }
        public double CustomerTotalChargesCost { get; set; }
        public double CustomerInsuranceTotal { get; set; }
        /// <summary>
        /// A flag stored next to the insurance total rather than derived from it. It keeps its
        /// value until it is assigned again.
        /// </summary>
        public bool CustomerInsuranceUpdated { get; set; }
        public double CustomerUnitTotal { get; set; }
        public double CustomerNonConfigPartsTotal { get; set; }
        public double CustomerGrandTotal { get; set; }
        public double CustomerGrandTotalWithoutDiscount { get; set; }
        #endregion

        #region Dealer
        public double DealerSubTotal { get; set; }
        public double DealerTotalSalesTax1 { get; set; }
        public double DealerTotalSalesTax2 { get; set; }
        public double DealerTotalMiscCharge { get; set; }
        public double DealerTotalHandlingCharge { get; set; }
        public double DealerTotalPackingCharge { get; set; }
        public double DealerTotalFreightCharge { get; set; }
        public double DealerTotalInstallCharge { get; set; }
        public double DealerTotalChargesCost { get; set; }
        public double DealerUnitTotal { get; set; }
        public double DealerNonConfigPartsTotal { get; set; }
        public double DealerGrandTotal { get; set; }
        public double DealerGrandTotalWithoutDiscount { get; set; }
        #endregion

        #region Surtax
        public decimal SurTaxRate { get; set; }
        public decimal SurTaxLimit { get; set; }
        public decimal TotalSurtax { get; set; }
        #endregion

        #region Quote
        public double TotalListPrice { get; set; }
        public double TotalManufacturerPrice { get; set; }
        public double TotalCustomerListPrice { get; set; }
        public double TotalSaving { get; set; }
        public double TotalProfit { get; set; }
        public double TotalRetention { get; set; }
        public double TotalPayments { get; set; }
        /// <summary>
        /// A flag for the quote as a whole, kept apart from the amounts. It is false on a new
        /// instance.
        /// </summary>
        public bool AnyLinesDisplayTBD { get; set; }
        #endregion
    }
}
