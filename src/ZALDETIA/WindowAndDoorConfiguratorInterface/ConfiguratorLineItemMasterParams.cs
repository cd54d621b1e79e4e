// Missing type of the configurator engine (part 011), written from its callers: the line a quick project
// starts from, and the lines it makes.
using System.Collections.Generic;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.WindowAndDoorConfiguratorInterface
{
    public class ConfiguratorLineItemMasterParams
    {
        public clsLineItemMaster LineItemMaster { get; set; }
        /// <summary>The line a new line copies its line data from.</summary>
        public clsLineItemMaster BaseLIMObjectForNewLine { get; set; }
        public List<clsLineItemMaster> LineItemMasterList { get; set; }
    }
}
