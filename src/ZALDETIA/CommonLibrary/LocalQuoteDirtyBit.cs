// Missing type of the server data layer (part 048), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>Whether a quote has changes not yet sent; stored as numbers.</summary>
    public enum LocalQuoteDirtyBit
    {
        Clean
    }
}
