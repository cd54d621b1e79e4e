using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// The result of working out a quote's discounts: one item-level total per line item and
    /// setup charge (keyed by its ID), the installation charges that received a share, and the
    /// quote-wide discount totals.
    /// </summary>
    public class QuoteDiscountTotals : Dictionary<Guid, QuoteDiscountItemLevelTotal>
    {
        public QuoteDiscountTotals()
        {
            InstallCharges = new QuoteDiscountInstallChargeList();
        }

        /// <summary>
        /// True once pricing has filled these totals.
        /// </summary>
        public bool CalculatedValues { get; set; }

        public QuoteDiscountInstallChargeList InstallCharges { get; private set; }

        public decimal TotalCustomerDiscount { get; set; }
        public decimal TotalDealerDiscount { get; set; }
        public decimal TotalCustomerDiscountWithCharges { get; set; }
        public decimal TotalDealerDiscountWithCharges { get; set; }
    }
}
