// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>Side of a mulling.</summary>
    public enum MullingSides
    {
        Interior,
        Exterior,
        LEFT,
        RIGHT,
        // sides of a mulling site in a window group's drawing (029)
        Left,
        Bottom
    }
}
