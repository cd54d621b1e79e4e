using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.HelperClasses
{
    /// <summary>Checks made on a quote before it is ordered. Written from its callers (038).</summary>
    public static class QuoteValidationHelper
    {
        /// <summary>
        /// Whether every dealer-vendor line of the quote names a vendor that is configured; when ShowMessage is
        /// set, the first line that does not is told to the user.
        /// </summary>
        public static bool QuoteHasValidVendors(clsApplicationObject AppObject, clsQuotation Quote, bool ShowMessage)
        {
            foreach (clsLineItemMaster oLIM in Quote.LineItemMasters)
            {
                if (oLIM.IsDealerVendorLine && AppObject.VendorDefinitionList.GetVendor(oLIM.DealerVendor.VendorID) == null)
                {
                    if (ShowMessage)
                        ZALDETIA.CommonLibrary.ZALDETIABox.Show("Line " + oLIM.Number + " names vendor " + oLIM.DealerVendor.VendorID + ", which is not configured.", "Vendors");
                    return false;
                }
            }
            return true;
        }
    }
}
