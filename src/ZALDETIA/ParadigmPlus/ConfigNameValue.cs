// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>A configurator setting name and value.</summary>
    [Serializable]
    public class ConfigNameValue
    {
        public ConfigNameValue()
        {
        }

        public ConfigNameValue(string ConfiguratorSecurityXML)
        {
            this.ConfiguratorSecurityXML = ConfiguratorSecurityXML;
        }

        public string ConfiguratorSecurityXML { get; set; }
    }
}
