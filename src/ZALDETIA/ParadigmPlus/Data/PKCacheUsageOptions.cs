// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus.Data
{
    /// <summary>PK cache statistics.</summary>
    public enum PKCacheUsageOptions
    {
        CacheHits,
        CacheMisses,
        ClassesAdded
    }
}
