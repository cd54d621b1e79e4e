using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// The installed configurators.
    /// </summary>
    public class ConfiguratorStructList : List<ConfiguratorStruct>
    {
    }
}
