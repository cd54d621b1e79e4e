// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>Attribute schema version of a RaptorDB store.</summary>
    public enum RaptorDBAttributeSchemaVersion
    {
        Unknown
    }
}
