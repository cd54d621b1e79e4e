// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>What a product group links.</summary>
    public enum ProductGroupLinkTypes
    {
        Window,
        WindowSeriesAssociation
    }
}
