using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.CallOldParadigm
{
    /// <summary>A line to bring to the newest catalogue (PK) through CallConfigurator.UpdatePKToLatest, and what came back.</summary>
    public class CallConfiguratorUpdatePKToLatestParams
    {
        public clsLineItemMaster LineItemMaster { get; set; }
        /// <summary>Keep the dealer price overrides of the line.</summary>
        public bool KeepPrices { get; set; }
        /// <summary>Keep the customer price overrides of the line.</summary>
        public bool KeepCustomerPrices { get; set; }
        /// <summary>Update even where the line's catalogue data has changed since it was configured.</summary>
        public bool IgnoreChangedPKData { get; set; }
        /// <summary>The messages of the update (message XML, see ConfiguratorUtilities).</summary>
        public string ChangesXml { get; set; }
    }
}
