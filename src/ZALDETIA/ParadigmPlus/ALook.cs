// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>A look with its standard-size recommendations.</summary>
    public abstract class ALook<TBaseLook, TRecommendation, TAward, TCollection>
    {
    }
}
