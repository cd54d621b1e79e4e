// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>Kind of product template.</summary>
    public enum TemplateTypes
    {
        Series,
        Shape,
        Style,
        Configuration,
        BaseProductType,
        SubUnitType
    }
}
