/*
 * Implements the cache contract on one MemoryCache, so every partition shares that store and is
 * told apart only by a key prefix. The overloads without a partition pass null, which maps to the
 * bare key, and SetInternal turns the given policy into a CacheItemPolicy.
 */
using System.Linq;
using System.Runtime.Caching;

namespace ApplicationQuery.Caching
{
    /// <summary>
    /// In-memory cache over System.Runtime.Caching.MemoryCache. Partitions are kept apart by
    /// prefixing the key; an absolute expiration wins over a sliding one.
    /// </summary>
    public class DefaultCache<T> : BaseCache<T>
    {
        /// <summary>
        /// A control character between partition and key: partition "A" with key "B" is stored as
        /// A, the separator, then B, so it cannot clash with the bare key "AB".
        /// </summary>
        private const char PartitionSeparator = '\u001F';
        private readonly MemoryCache _cache = new MemoryCache("ApplicationQuery");

        public override bool SupportsAbsoluteExpiration
        {
            get { return true; }
        }

        public override bool SupportsPartitioning
        {
            get { return true; }
        }

        public override bool SupportsSlidingExpiration
        {
            get { return true; }
        }

        public override void Clear()
        {
            // Keys are copied to a list first so removal does not alter the sequence being
            // enumerated; every partition is emptied.
            foreach (var key in this._cache.Select(e => e.Key).ToList())
            {
                this._cache.Remove(key);
            }
        }

        public override T Get(string key)
        {
            return Get(null, key);
        }

        public override T Get(string partition, string key)
        {
            T data;
            TryGetValue(partition, key, out data);
            return data;
        }

        public override bool Remove(string key)
        {
            return Remove(null, key);
        }

        public override bool Remove(string partition, string key)
        {
            return this._cache.Remove(GetCacheKey(partition, key)) != null;
        }

        public override bool TryGetValue(string key, out T data)
        {
            return TryGetValue(null, key, out data);
        }

        public override bool TryGetValue(string partition, string key, out T data)
        {
            object value = this._cache.Get(GetCacheKey(partition, key));
            // A missing key and a stored value that is not a T both yield default(T) and false.
            data = value is T ? (T)value : default(T);
            return value is T;
        }

        protected override void SetInternal(ApplicationQueryCacheItem<T> item, ApplicationQueryCacheItemPolicy policy)
        {
            var cachePolicy = new CacheItemPolicy();
            // With neither expiration set, the CacheItemPolicy keeps its defaults and the entry
            // does not expire by time.
            if (policy.AbsoluteExpiration.HasValue)
            {
                cachePolicy.AbsoluteExpiration = policy.AbsoluteExpiration.Value;
            }
            else if (policy.SlidingExpiration.HasValue)
            {
                cachePolicy.SlidingExpiration = policy.SlidingExpiration.Value;
            }
            this._cache.Set(GetCacheKey(item.Partition, item.Key), item.Data, cachePolicy);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this._cache.Dispose();
            }
        }

        private static string GetCacheKey(string partition, string key)
        {
            // A null or empty partition both give the bare key, so Get(key) and Get("", key) reach
            // the same entry.
            return string.IsNullOrEmpty(partition) ? key : partition + PartitionSeparator + key;
        }
    }
}
