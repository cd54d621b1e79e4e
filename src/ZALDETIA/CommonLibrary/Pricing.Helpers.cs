#region using

using System;
using ZALDETIA.CommonLibrary.Quotation;
using TraceTool;

#endregion

namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// Pricing helpers used by the quote totals: extended prices, customer markup, dealer taxes,
    /// the abort check and the price totals trace.
    /// </summary>
    public abstract partial class Pricing
    {
        #region Trace

        /// <summary>
        /// Whether the quote totals and discounts write their working to the trace.
        /// </summary>
        public static bool EnablePriceTotalsTrace { get; set; }

        /// <summary>
        /// Whether a trace message opens or closes an indented block.
        /// </summary>
        public enum PriceTraceIndent
        {
            Indent,
            UnIndent
        }

        static void WritePriceTrace(string message)
        {
            TTrace.Debug.Send(message);
        }

        static void WritePriceTrace(string message, PriceTraceIndent indent)
        {
            if (indent == PriceTraceIndent.Indent)
                TTrace.Debug.Indent(message);
            else
                TTrace.Debug.UnIndent(message);
        }

        static void WritePriceTrace(string message, object value, TraceDisplayFlags flags)
        {
            TTrace.Debug.SendObject(message, value, flags);
        }

        static void WritePriceTrace(string message, int color, int column)
        {
            TTrace.Debug.SendBackgroundColor(message, color, column);
        }

        #endregion

        #region Abort

        /// <summary>
        /// Set to stop a quote totals run that is under way; the run returns the totals built so
        /// far. The caller clears it again.
        /// </summary>
        public static bool AbortPricingTotalsRequested { get; set; }

        static bool AbortPricingTotals()
        {
            return AbortPricingTotalsRequested;
        }

        #endregion

        #region Prices

        /// <summary>
        /// Quantity times unit price, rounded to cents (midpoints away from zero).
        /// </summary>
        public static double ComputeExtendedPrice(float quantity, double price)
        {
            return Math.Round(quantity * price, 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// The customer markup of a line item over its quantity.
        /// </summary>
        static double GetExtendedCustomerMarkup(clsLineItem lineItem, ref bool noMarkup, bool twoStepUser, bool twoStep,
            MarkupTypes markupType, QuoteTypes quoteType, bool useCustomerPrice, bool copyDealerPriceToCustomerPriceForManualLines,
            TwoStepCompanyMarkupPriceTypes twoStepCompanyMarkupPriceType)
        {
            return GetCustomerMarkup(lineItem, lineItem.CustomerPrice, ref noMarkup, twoStepUser, twoStep, markupType, quoteType,
                useCustomerPrice, copyDealerPriceToCustomerPriceForManualLines, twoStepCompanyMarkupPriceType);
        }

        /// <summary>
        /// The amount the given customer price is over the seller's cost, times quantity. The
        /// cost is the two-step price for two-step pricing and the dealer price otherwise.
        /// noMarkup is set true when the amount is a markup (zero or more) and false when it is a
        /// discount. The markup and quote types and the price options only matter when customer
        /// prices are set, not here.
        /// </summary>
        static double GetCustomerMarkup(IPriceFields item, double customerPrice, ref bool noMarkup, bool twoStepUser, bool twoStep,
            MarkupTypes markupType, QuoteTypes quoteType, bool useCustomerPrice, bool copyDealerPriceToCustomerPriceForManualLines,
            TwoStepCompanyMarkupPriceTypes twoStepCompanyMarkupPriceType)
        {
            double cost = (twoStep || twoStepUser) ? item.TwoStepPrice : item.DealerPrice;
            double markup = (customerPrice - cost) * item.Quantity;
            noMarkup = markup >= 0;
            return markup;
        }

        #endregion

        #region Dealer taxes

        /// <summary>
        /// Dealer tax 1 of a line: its rate on the discounted dealer price (value adds included)
        /// times quantity, plus the discounted dealer freight, handling and misc charges.
        /// </summary>
        static double CalculateDealerTax1(clsLineItem lineItem, double priceDiscount, double shippingDiscount, double handlingDiscount, double miscDiscount)
        {
            return lineItem.DealerTax1 * DealerTaxableAmount(lineItem, priceDiscount, shippingDiscount, handlingDiscount, miscDiscount);
        }

        static double CalculateDealerTax2(clsLineItem lineItem, double priceDiscount, double shippingDiscount, double handlingDiscount, double miscDiscount)
        {
            return lineItem.DealerTax2 * DealerTaxableAmount(lineItem, priceDiscount, shippingDiscount, handlingDiscount, miscDiscount);
        }

        static double DealerTaxableAmount(clsLineItem lineItem, double priceDiscount, double shippingDiscount, double handlingDiscount, double miscDiscount)
        {
            return (lineItem.DealerPriceIncludingValueAdds() - priceDiscount) * lineItem.Quantity
                + (lineItem.DealerFreight - shippingDiscount)
                + (lineItem.DealerHandling - handlingDiscount)
                + (lineItem.DealerMisc - miscDiscount);
        }

        #endregion
    }
}
