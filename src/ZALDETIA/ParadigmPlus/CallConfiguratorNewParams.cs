// Missing type of the configurator interface, written from its callers (the SKU entry form of PeldaRo, part 041).
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>A new quote line to be configured from a window set of the catalogue.</summary>
    public class CallConfiguratorNewParams
    {
        /// <summary>The new line; after the call, the configured line.</summary>
        public clsLineItemMaster LineItemMaster { get; set; }
        public int WindowSetID { get; set; }
    }
}
