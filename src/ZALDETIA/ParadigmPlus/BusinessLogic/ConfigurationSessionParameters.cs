// Missing type of the configurator business logic (part 012), written from its caller
// (WindowAndDoorConfigurator.NewQuickProject): what a configuration session hands back.
using System.Collections.Generic;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.ParadigmPlus.BusinessLogic
{
    /// <summary>What a configuration session hands back to its caller.</summary>
    public class ConfigurationSessionParameters
    {
        /// <summary>The quote lines the session built (Build More adds one per row).</summary>
        public List<clsLineItemMaster> OutputLineItemMasters { get; set; } = new List<clsLineItemMaster>();
    }
}
