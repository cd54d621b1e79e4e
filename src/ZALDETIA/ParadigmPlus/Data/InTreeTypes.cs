// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus.Data
{
    /// <summary>Kind of product-tree node that marketing text belongs to.</summary>
    public enum InTreeTypes
    {
        WindowSet,
        TreeWindowSets,
        QuickCode
    }
}
