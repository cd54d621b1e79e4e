/*
 * Holds a list of line item master IDs plus six flags, each naming a kind of amount to leave out.
 * HasExclusions folds them into one test, so callers can skip exclusion handling when nothing is
 * set.
 */
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// What a percentage-based insurance charge leaves out of the amount it insures.
    /// </summary>
    public class PricingOptions
    {
        public PricingOptions()
        {
            // Starting with an empty list lets HasExclusions read Count on a fresh instance, where
            // it returns false.
            ExcludedLineItemMasters = new List<Guid>();
        }

        public List<Guid> ExcludedLineItemMasters { get; set; }
        public bool ExcludeCustomerTaxes { get; set; }
        public bool ExcludeCustomerFreight { get; set; }
        public bool ExcludeCustomerLabor { get; set; }
        public bool ExcludeInstallationCharges { get; set; }
        public bool ExcludeSetupCharges { get; set; }
        public bool ExcludeValueAdd { get; set; }

        /// <summary>
        /// True if at least one master ID is listed or any flag is set. For example, one excluded
        /// master and all flags false gives true.
        /// </summary>
        public bool HasExclusions()
        {
            return ExcludedLineItemMasters.Count > 0
                || ExcludeCustomerTaxes
                || ExcludeCustomerFreight
                || ExcludeCustomerLabor
                || ExcludeInstallationCharges
                || ExcludeSetupCharges
                || ExcludeValueAdd;
        }
    }
}
