/*
 * Holds a quote's insurance charges. Percentage-based charges get their customer price from an
 * insured amount, and the total then adds the current price of every charge.
 */
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// The insurance charges of a quote.
    /// </summary>
    public class InsuranceChargeList : List<InsuranceCharge>
    {
        public bool HasPercentageBasedCharge()
        {
            return GetPercentageBasedCharge() != null;
        }

        public InsuranceCharge GetPercentageBasedCharge()
        {
            // Only the first percentage-based charge is returned, although UpdateInsuranceCharges
            // prices all of them.
            return Find(c => c.PercentageBased);
        }

        /// <summary>
        /// Prices each percentage-based charge on the insured amount, rounded to cents. Returns
        /// true when any price changed.
        /// </summary>
        public bool UpdateInsuranceCharges(double insuredAmount)
        {
            bool updated = false;
            foreach (InsuranceCharge charge in this)
            {
                if (!charge.PercentageBased)
                    continue;

                // Percentage is in whole percent: 2.5 on an insured 1,000 gives 25. Results are
                // rounded to cents, with midpoints away from zero.
                double price = Math.Round(insuredAmount * charge.Percentage / 100, 2, MidpointRounding.AwayFromZero);
                // Only a changed price sets the flag, so a second call with the same amount
                // returns false.
                if (price != charge.CustomerPrice)
                {
                    charge.CustomerPrice = price;
                    updated = true;
                }
            }
            return updated;
        }

        public double CustomerInsuranceTotal()
        {
            double total = 0;
            // Fixed and percentage-based charges are added alike.
            foreach (InsuranceCharge charge in this)
                total += charge.CustomerPrice;
            return total;
        }
    }
}
