using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary.Quotation.Tax;

namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// The settings a quote's totals are worked out with: two-step pricing, packing, insurance,
    /// the tax code and the line item masters to leave out.
    /// </summary>
    public class QuotePricingParams
    {
        public QuotePricingParams()
        {
            SpecialOrderBeforePricingSetDisplayTBD = DisplayTBD.OFF;
        }

        /// <summary>
        /// Line item masters left out of every total; null leaves none out.
        /// </summary>
        public List<Guid> ExludedLIMList { get; set; }

        public bool TwoStep { get; set; }
        public bool TwoStepUser { get; set; }
        public bool UseTwoStepPrice { get; set; }
        public bool CalculateTwoStepTaxesUsingDealerData { get; set; }
        public bool UseCustomerPrice { get; set; }
        public bool CopyDealerPriceToCustomerPriceForManualLines { get; set; }

        public bool PackingChargeIncludeQuantity { get; set; }
        public bool PackingChargeIncludedInHandling { get; set; }

        public bool InsuranceCharges { get; set; }
        public bool IncludeIncompletePaymentsInTotals { get; set; }
        public DisplayTBD SpecialOrderBeforePricingSetDisplayTBD { get; set; }

        /// <summary>
        /// The quote's tax code; null means no surtax.
        /// </summary>
        public TaxCode TaxCode { get; set; }
    }
}
