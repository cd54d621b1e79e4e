// Missing type of part 016 (the WPF configurator controls), written from its callers.
using System;

namespace ZALDETIA.ParadigmPlus.DECGraphic.Wrap
{
    /// <summary>Helpers the configurator screens share.</summary>
    public static class WrapConfiguratorControlStaticHelper
    {
    }
}
