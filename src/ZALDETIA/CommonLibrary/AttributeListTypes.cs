// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>Attribute list types.</summary>
    public enum AttributeListTypes
    {
        All
    }
}
