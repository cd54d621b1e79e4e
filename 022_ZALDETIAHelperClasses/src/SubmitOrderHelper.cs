using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.HelperClasses
{
    /// <summary>
    /// Checks made before a quote is submitted as an order or to engineering.
    /// </summary>
    public static class SubmitOrderHelper
    {
        /// <summary>
        /// Whether a canceled line of the quote needs engineering (a special order unit or a line
        /// with engineering below it). Such lines are not engineered again unless the
        /// configuration allows it.
        /// </summary>
        public static bool QuoteHasCanceledEngineeringLines(clsQuotation quote, clsApplicationObject appObject)
        {
            foreach (clsLineItemMaster lim in quote.LineItemMasters)
            {
                foreach (clsLineItem li in lim.LineItems)
                {
                    if (li.Canceled == CanceledStatus.True
                        && (li.SpecialOrderUnit || SubmitEngineeringHelper.HaveEngineerLines(li)))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
