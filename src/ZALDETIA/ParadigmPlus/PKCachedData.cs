// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>
    /// The PK library objects of one brand kept between configurations: grille applications and
    /// patterns, windows, window sets, parametrics, wrappings and library classes, by their IDs.
    /// </summary>
    [Serializable]
    public class PKCachedData
    {
        public PKCachedData()
        {
            GrilleAppCacheClass = new PKClassCache<int, ZALDETIA.ParadigmPlus.Data.GrilleAppCacheInfo>();
            GrillePatternCacheClass = new PKClassCache<int, ZALDETIA.ParadigmPlus.Data.GrillePatternCacheInfo>();
            WindowCacheClass = new PKClassCache<int, ZALDETIA.ParadigmPlus.Data.WindowCacheInfo>();
            WindowSetCacheClass = new PKClassCache<int, AWindowset>();
            ParametricCacheClass = new PKClassCache<string, AParametric>();
            WrappingCacheClass = new PKClassCache<int, AVSAWrapping>();
            PKLibraryCacheClass = new PKLibraryClassCache();
        }

        public PKClassCache<int, ZALDETIA.ParadigmPlus.Data.GrilleAppCacheInfo> GrilleAppCacheClass { get; set; }
        public PKClassCache<int, ZALDETIA.ParadigmPlus.Data.GrillePatternCacheInfo> GrillePatternCacheClass { get; set; }
        public PKClassCache<int, ZALDETIA.ParadigmPlus.Data.WindowCacheInfo> WindowCacheClass { get; set; }
        public PKClassCache<int, AWindowset> WindowSetCacheClass { get; set; }
        public PKClassCache<string, AParametric> ParametricCacheClass { get; set; }
        public PKClassCache<int, AVSAWrapping> WrappingCacheClass { get; set; }
        public PKLibraryClassCache PKLibraryCacheClass { get; set; }
    }

    /// <summary>Cached PK objects by ID.</summary>
    [Serializable]
    public class PKClassCache<TKey, TValue> : Dictionary<TKey, TValue>
    {
        public bool ContainsClass(TKey Key)
        {
            return ContainsKey(Key);
        }
    }

    /// <summary>Cached PK library classes: by library ID, then by class name.</summary>
    [Serializable]
    public class PKLibraryClassCache : PKClassCache<int, ZALDETIA.ParadigmPlus.Data.PKLibraryCacheInfoList>
    {
        public bool ContainsKeyPair(int ID, string ClassName)
        {
            ZALDETIA.ParadigmPlus.Data.PKLibraryCacheInfoList oList;
            return TryGetValue(ID, out oList) && oList != null && oList.ContainsKey(ClassName);
        }
    }
}
