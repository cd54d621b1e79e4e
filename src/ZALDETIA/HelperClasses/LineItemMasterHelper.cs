using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.HelperClasses
{
    /// <summary>Questions about a quote line (line item master).</summary>
    public static class LineItemMasterHelper
    {
        /// <summary>
        /// A service line: every item of it is a service charge (OtherCharge, as QuoteServiceOrderHelper builds
        /// them), so no configurator has a product of it to update.
        /// </summary>
        public static bool IsServiceLine(clsLineItemMaster LineItemMaster)
        {
            if (LineItemMaster == null || LineItemMaster.LineItems.Count == 0)
                return false;
            foreach (clsLineItem oLine in LineItemMaster.LineItems)
            {
                if (oLine.ConfiguratorType != ConfiguratorTypes.OtherCharge)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// A new, empty line item master for the quote, numbered after the quote's last one; added to the
        /// quote's masters only when AddToQuote is set (038 adds it itself).
        /// </summary>
        public static clsLineItemMaster CreateLIMObjectForNewLine(clsQuotation Quote, bool AddToQuote, ZALDETIA.ApplicationObject.clsApplicationObject AppObject)
        {
            clsLineItemMaster oLIM = new clsLineItemMaster(Quote.NextLineItemNumber);
            if (AddToQuote)
                Quote.LineItemMasters.Add(oLIM);
            return oLIM;
        }
    }
}
