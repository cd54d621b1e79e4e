// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>Where a custom option sits.</summary>
    public enum CustomLocation
    {
        Interior,
        Exterior,
        Both,
        BOTH,
        LEFT,
        RIGHT
    }
}
