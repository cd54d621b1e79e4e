/*
 * Every total goes through the private Sum at the end. The public methods only pick the customer
 * or dealer price, the matching quote discount share and, for taxes, the rate of the line item
 * passed in. The taxable amount is worked out again on each call.
 */
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// The installation charges of a line item. Deleted and non-invoiceable charges count for
    /// nothing. Taxes use the owning line item's rates and its taxable flag. With
    /// lessQuoteDiscount the quote discount share stored on each charge is taken off first.
    /// </summary>
    public class ChargeList : List<Charge>
    {
        /// <summary>Whether the line has any charge that is not deleted.</summary>
        public bool HasCharges()
        {
            // This checks only Deleted, so a non-invoiceable charge counts here. It can return
            // true while every total below is 0.
            return Exists(c => !c.Deleted);
        }

        public double CustomerExtendedPrice(clsLineItem lineItem, bool lessQuoteDiscount)
        {
            // The lineItem argument is not read. With lessQuoteDiscount, a charge of 100 carrying
            // a discount share of 10 adds 90.
            return Sum(c => c.CustomerExtendedPrice - (lessQuoteDiscount ? Convert.ToDouble(c.CustomerExtendedPriceQuoteDiscount) : 0), false);
        }

        public double DealerExtendedPrice(clsLineItem lineItem, bool lessQuoteDiscount)
        {
            return Sum(c => c.DealerExtendedPrice - (lessQuoteDiscount ? Convert.ToDouble(c.DealerExtendedPriceQuoteDiscount) : 0), false);
        }

        public double TotalCustSalesTax(clsLineItem lineItem, bool lessQuoteDiscount)
        {
            // Each part sums the taxable charges again on its own.
            return TotalCustSalesTax1(lineItem, lessQuoteDiscount) + TotalCustSalesTax2(lineItem, lessQuoteDiscount);
        }

        public double TotalCustSalesTax1(clsLineItem lineItem, bool lessQuoteDiscount)
        {
            // The rate multiplies the amount directly: a Tax1 of 0.05 on 90 taxable gives 4.5. A
            // line whose customer is not taxable gives 0 whatever its charges.
            return lineItem.CustomerIsTaxable ? lineItem.Tax1 * TaxableCustomerAmount(lessQuoteDiscount) : 0;
        }

        public double TotalCustSalesTax2(clsLineItem lineItem, bool lessQuoteDiscount)
        {
            return lineItem.CustomerIsTaxable ? lineItem.Tax2 * TaxableCustomerAmount(lessQuoteDiscount) : 0;
        }

        public double TotalDlrSalesTax1(clsLineItem lineItem, bool lessQuoteDiscount)
        {
            // Dealer taxes do not check CustomerIsTaxable, so they apply even when customer taxes
            // are 0.
            return lineItem.DealerTax1 * TaxableDealerAmount(lessQuoteDiscount);
        }

        public double TotalDlrSalesTax2(clsLineItem lineItem, bool lessQuoteDiscount)
        {
            return lineItem.DealerTax2 * TaxableDealerAmount(lessQuoteDiscount);
        }

        private double TaxableCustomerAmount(bool lessQuoteDiscount)
        {
            // These are the same amounts as CustomerExtendedPrice, but only charges marked Taxable
            // are counted.
            return Sum(c => c.CustomerExtendedPrice - (lessQuoteDiscount ? Convert.ToDouble(c.CustomerExtendedPriceQuoteDiscount) : 0), true);
        }

        private double TaxableDealerAmount(bool lessQuoteDiscount)
        {
            return Sum(c => c.DealerExtendedPrice - (lessQuoteDiscount ? Convert.ToDouble(c.DealerExtendedPriceQuoteDiscount) : 0), true);
        }

        private double Sum(Func<Charge, double> amount, bool taxableOnly)
        {
            double total = 0;
            foreach (Charge charge in this)
            {
                if (charge.Deleted || !charge.Invoiceable)
                    continue;
                // A charge that is taxable but deleted or not invoiceable was already skipped
                // above.
                if (taxableOnly && !charge.Taxable)
                    continue;
                total += amount(charge);
            }
            return total;
        }
    }
}
