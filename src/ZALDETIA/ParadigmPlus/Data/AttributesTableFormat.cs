// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus.Data
{
    /// <summary>Column layout of a PK attribute table.</summary>
    public enum AttributesTableFormat
    {
        Formatted,
        AttributesN,
        ExtendedLengths,
        NormalizedAttributes,
        OriginalLengths,
        WideAttributes
    }
}
