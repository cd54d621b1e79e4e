// Missing type of the configurator interface, written from its callers (011, 031): a quote line to be
// brought up to the current catalogue when it is copied, and how its prices are treated.
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.ParadigmPlus
{
    public class CallConfiguratorCopyParams
    {
        /// <summary>The line to update; after the call, the updated line.</summary>
        public clsLineItemMaster LineItemMaster { get; set; }
        public bool KeepPrices { get; set; }
        public bool KeepCustomerPrices { get; set; }
        public bool UseThreadedDialog { get; set; }
    }
}
