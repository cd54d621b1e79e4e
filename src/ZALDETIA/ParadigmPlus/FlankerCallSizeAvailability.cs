// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>Whether flanker call sizes are available.</summary>
    public enum FlankerCallSizeAvailability
    {
        Available,
        Conditional,
        Both
    }
}
