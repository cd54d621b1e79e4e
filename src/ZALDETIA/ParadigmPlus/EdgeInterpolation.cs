// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>How a lookup handles sizes at the table edge.</summary>
    public enum EdgeInterpolation
    {
        Default,
        None,
        Exact,
        NoInterp,
        Extrapolate,
        Extrapolation
    }
}
