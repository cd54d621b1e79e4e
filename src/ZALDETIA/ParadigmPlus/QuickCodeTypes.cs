// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>What a quick code stands for.</summary>
    public enum QuickCodeTypes
    {
        QuickCode,
        WindowStandard,
        WindowSetStandard,
        WindowSetStandard2,
        WindowSetVariableStandard,
        FullyConfigured,
        FullyConfiguredQuickCode,
        FullyConfiguredUnit,
        // named by the WPF configurator controls (016)
        Normal = QuickCode
    }
}
