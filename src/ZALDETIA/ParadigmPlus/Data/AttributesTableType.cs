// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus.Data
{
    /// <summary>Kind of PK attribute table.</summary>
    public enum AttributesTableType
    {
        Attributes,
        AttrPricing,
        AttributesPricing,
        Full,
        PerAttr3
    }
}
