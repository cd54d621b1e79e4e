// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using ZALDETIA.ParadigmPlus;

namespace ZALDETIA.ParadigmPlus.Data
{
    /// <summary>
    /// The PK object cache shared by the data access objects of a session: per brand the cached
    /// objects (BrandCache), and per kind the entries in use order, the hit/miss counts and the
    /// most entries kept (0 = none cached). Each use of an entry stamps it with the current
    /// MRU number; the evict methods drop the entries with the lowest numbers above the limit.
    /// </summary>
    [Serializable]
    public class PKDataCache
    {
        public PKDataCache()
        {
            BrandCache = new PKBrandCache();
            PKCacheUsedExclusions = new List<PKDLLTypes>();
            AllCachedGrilleApps = new List<GrilleAppCacheInfo>();
            AllCachedGrillePatterns = new List<GrillePatternCacheInfo>();
            AllCachedWindows = new List<WindowCacheInfo>();
            AllCachedPKLibraries = new List<PKLibraryCacheInfo>();
        }

        public PKBrandCache BrandCache { get; set; }
        public List<PKDLLTypes> PKCacheUsedExclusions { get; set; }

        public List<GrilleAppCacheInfo> AllCachedGrilleApps { get; set; }
        public int GrilleAppLimit { get; set; }
        public int GrilleAppHits { get; set; }
        public int GrilleAppMisses { get; set; }
        public int CurrentGrilleAppMRUNumber { get; set; }

        public List<GrillePatternCacheInfo> AllCachedGrillePatterns { get; set; }
        public int GrillePatternLimit { get; set; }
        public int GrillePatternHits { get; set; }
        public int GrillePatternMisses { get; set; }
        public int CurrentGrillePatternMRUNumber { get; set; }

        public List<WindowCacheInfo> AllCachedWindows { get; set; }
        public int WindowLimit { get; set; }
        public int WindowHits { get; set; }
        public int WindowMisses { get; set; }
        public int CurrentWindowMRUNumber { get; set; }

        public List<PKLibraryCacheInfo> AllCachedPKLibraries { get; set; }
        public int PKLibraryLimit { get; set; }
        public int CurrentPKLibraryMRUNumber { get; set; }

        public void EvictLeastRecentlyUsedGrilleApps()
        {
            CurrentGrilleAppMRUNumber++;
            Evict(AllCachedGrilleApps, GrilleAppLimit, delegate(PKCachedData c, GrilleAppCacheInfo i) { c.GrilleAppCacheClass.Remove(i.ID); });
        }

        public void EvictLeastRecentlyUsedGrillePatterns()
        {
            CurrentGrillePatternMRUNumber++;
            Evict(AllCachedGrillePatterns, GrillePatternLimit, delegate(PKCachedData c, GrillePatternCacheInfo i) { c.GrillePatternCacheClass.Remove(i.ID); });
        }

        public void EvictLeastRecentlyUsedWindows()
        {
            CurrentWindowMRUNumber++;
            Evict(AllCachedWindows, WindowLimit, delegate(PKCachedData c, WindowCacheInfo i) { c.WindowCacheClass.Remove(i.ID); });
        }

        public void EvictLeastRecentlyUsedPKLibraries()
        {
            CurrentPKLibraryMRUNumber++;
            Evict(AllCachedPKLibraries, PKLibraryLimit, delegate(PKCachedData c, PKLibraryCacheInfo i)
            {
                PKLibraryCacheInfoList oList;
                if (c.PKLibraryCacheClass.TryGetValue(i.ID, out oList) && oList != null)
                {
                    oList.Remove(i.ClassName);
                }
            });
        }

        /// <summary>Drops the least recently used entries until at most Limit are left.</summary>
        private void Evict<T>(List<T> All, int Limit, Action<PKCachedData, T> Remove) where T : PKCacheInfo
        {
            if (All.Count <= Limit)
            {
                return;
            }
            All.Sort(delegate(T a, T b) { return a.MRUNumber.CompareTo(b.MRUNumber); });
            while (All.Count > Limit)
            {
                T oOldest = All[0];
                All.RemoveAt(0);
                PKCachedData oBrand;
                if (BrandCache.TryGetValue(oOldest.BrandID, out oBrand))
                {
                    Remove(oBrand, oOldest);
                }
            }
        }
    }
}
