// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>Default expanded state of a question group.</summary>
    public enum ExpandedState
    {
        Expanded,
        ExpandLargeOnly
    }
}
