// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus.Data.Cache
{
    /// <summary>Least-recently-used cache of values by key.</summary>
    [Serializable]
    public class LRUCache<T>
    {
    }
}
