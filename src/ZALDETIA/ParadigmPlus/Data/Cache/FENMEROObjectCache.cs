// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Runtime.Caching;

namespace ZALDETIA.ParadigmPlus.Data.Cache
{
    /// <summary>
    /// Cache of catalogue lookups for one PK version and brand. Entries are kept by region (the
    /// kind of data) and key; the value is made once, on first use, by the caller's function.
    /// </summary>
    public class FENMEROObjectCache : IDisposable
    {
        private readonly MemoryCache m_oCache;

        public FENMEROObjectCache(int PKVersion, int BrandID)
        {
            m_oCache = new MemoryCache("FENMEROObjectCache_" + PKVersion + "_" + BrandID);
        }

        /// <summary>
        /// The cached value of region/key; when absent (or when Refresh is set) the entry is made
        /// with the policy given and acquireData runs once when its value is first read.
        /// </summary>
        public Lazy<T> Get<T>(string Region, string Key, Func<CacheItemPolicy> Policy, bool Refresh, Func<T> acquireData)
        {
            string sKey = Region + "|" + Key;
            if (Refresh)
            {
                m_oCache.Remove(sKey);
            }
            Lazy<T> oNew = new Lazy<T>(acquireData, true);
            Lazy<T> oExisting = m_oCache.AddOrGetExisting(sKey, oNew, Policy()) as Lazy<T>;
            return oExisting ?? oNew;
        }

        /// <summary>The cached value of the kind and key (made by acquireData when absent or expired).</summary>
        public V RunCachedLookup<V>(DataAccessCacheTimeToLiveSettings Settings, DataAccessCacheTimeToLiveSettings.CacheTypes CacheType, string Key, Func<V> acquireData)
        {
            return DataAccessStatic.RunCachedLookup<V>(this, Settings, CacheType, Key, acquireData);
        }

        public V RunCachedLookup<V, T>(DataAccessCacheTimeToLiveSettings Settings, DataAccessCacheTimeToLiveSettings.CacheTypes CacheType, string Key, Func<V> acquireData, Func<V, T> transformBeforeCache, Func<T, V> transformAfterCache)
        {
            return DataAccessStatic.RunCachedLookup<V, T>(this, Settings, CacheType, Key, acquireData, transformBeforeCache, transformAfterCache);
        }

        public void Dispose()
        {
            m_oCache.Dispose();
        }
    }
}
