using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// The newest catalogue (PK) version of each configurator type.
    /// </summary>
    public class ConfiguratorLatestVersionList : Dictionary<ConfiguratorTypes, int>
    {
    }
}
