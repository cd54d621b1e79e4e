// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;

namespace ZALDETIA.WindowAndDoorConfiguratorInterface
{
    /// <summary>The window and door configurator's own calls.</summary>
    public interface IWindowAndDoorConfigurator
    {
        /// <summary>Runs a line through the update used for copying a line item (CallConfigurator.UpdateLIMForCopy).</summary>
        bool NewLineItemMasterFromStockUnit(ref ZALDETIA.CommonLibrary.Quotation.clsLineItemMaster oLIM);

        /// <summary>Applies global changes to one line (a serialized GlobalChangesParameters, returned with its results).</summary>
        bool ApplyGlobalChanges(ref string Params);

        /// <summary>
        /// Configures Params.LineItemMaster, or a new line from Params.BaseLIMObjectForNewLine with the window set
        /// WindowSetID (0: chosen in the window), in the configurator window; the built lines go to Params.LineItemMasterList.
        /// </summary>
        bool ConfigureLineItemMaster(ConfiguratorLineItemMasterParams Params, int WindowSetID, bool ReadOnly);
    }
}
