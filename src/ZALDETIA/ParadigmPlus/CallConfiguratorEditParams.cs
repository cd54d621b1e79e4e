// Missing type of the configurator interface, written from its callers (the SKU entry form of PeldaRo, part 041).
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>A quote line to be edited in its configurator, and how.</summary>
    public class CallConfiguratorEditParams
    {
        /// <summary>The line to edit; after the call, the edited line.</summary>
        public clsLineItemMaster LineItemMaster { get; set; }
        public bool AllowMultiSelect { get; set; }
        public bool ConfiguratorCalledFromPurchaseView { get; set; }
        public bool ReadOnly { get; set; }
        public bool UpdatePreferences { get; set; }
    }
}
