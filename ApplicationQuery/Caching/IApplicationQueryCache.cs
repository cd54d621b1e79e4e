using System;
using System.Linq;

namespace ApplicationQuery.Caching
{
    /// <summary>
    /// A cache to be used for temporary storage of query results.
    /// Some aspects of this interface are unlike standard cache implementations, such as its partitions
    /// and the <see cref="ApplicationQueryCacheItem{T}"/> component model.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface IApplicationQueryCache<T> : IDisposable
    {
        /// <summary>
        /// Lets callers check a capability before building a policy that needs it.
        /// </summary>
        bool SupportsAbsoluteExpiration { get; }

        bool SupportsPartitioning { get; }

        bool SupportsSlidingExpiration { get; }

        /// <summary>
        /// Clears all items in an cache, regardless of partition, key, expiration policy, or timeout.
        /// </summary>
        void Clear();

        /// <summary>
        /// Retrieves a cached item with the specified key from the default partition if it is available.
        /// </summary>
        /// <param name="key">A unique identifier for the cache entry to retrieve.</param>
        T Get( string key );

        /// <summary>
        /// Retrieves a cached item with the specified key from the specified partition if it is available.
        /// </summary>
        /// <param name="partition">The partition containing the cached item.</param>
        /// <param name="key">A unique identifier for the cache entry to retrieve.</param>
        T Get( string partition, string key );

        /// <summary>
        /// Removes a cached item with the specified key from the default partition.
        /// </summary>
        /// <param name="key">A unique identifier for the cache entry to remove.</param>
        bool Remove( string key );

        /// <summary>
        /// Removes a cached item with the specified key from the specified partition.
        /// </summary>
        /// <param name="partition">The partition containing the cached item.</param>
        /// <param name="key">A unique identifier for the cache entry to remove.</param>
        bool Remove( string partition, string key );

        /// <summary>
        /// Inserts a cache entry into the cache by using an <see cref="ApplicationQueryCacheItem{T}"/> and <see cref="ApplicationQueryCacheItemPolicy"/> instance to define relationships and eviction details.
        /// </summary>
        /// <param name="item">An <see cref="ApplicationQueryCacheItem{T}"/> instance that references the data to cache.</param>
        /// <param name="policy">An <see cref="ApplicationQueryCacheItemPolicy"/> instance that contains eviction details for the cache entry.</param>
        void Set( ApplicationQueryCacheItem<T> item, ApplicationQueryCacheItemPolicy policy );

        /// <summary>
        /// Inserts a cache entry into the cache instance using an ApplicationQueryCacheItem instance.
        /// </summary>
        /// <param name="item">An ApplicationQueryCacheItem instance that represents a unique key identifier and the associated data to cache.</param>
        void Set( ApplicationQueryCacheItem<T> item );

        /// <summary>
        /// Tries to get a value for the given key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="data">If the key is present, this is the data that's provided.</param>
        /// <returns></returns>
        bool TryGetValue( string key, out T data );

        /// <summary>
        /// Tries to get a value for the given key, out of the given partition.
        /// </summary>
        /// <param name="partition">The partition description.</param>
        /// <param name="key">The key.</param>
        /// <param name="data">If the key is present, this is the data that's provided.</param>
        /// <returns></returns>
        bool TryGetValue( string partition, string key, out T data );

        /// <summary>
        /// Presumably checks an item before Set; implementations define the rule.
        /// </summary>
        bool ValidateItem( ApplicationQueryCacheItem<T> item );

        /// <summary>
        /// Checks to see if this cache supports the given ApplicationQueryCacheItemPolicy.
        /// </summary>
        /// <param name="fenmeroCacheItemPolicy">The ApplicationQueryCacheItemPolicy.</param>
        /// <returns>True if the policy is supported, false if it's not.</returns>
        bool ValidatePolicy( ApplicationQueryCacheItemPolicy fenmeroCacheItemPolicy );
    }
}
