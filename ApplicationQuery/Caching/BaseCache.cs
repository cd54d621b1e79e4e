/*
 * Gives cache implementations one checked entry point for storing items: Set runs every check in
 * ValidateInternal and, only if all pass, hands the item and policy to the subclass's SetInternal.
 * Subclasses declare which features they offer through the three Supports flags, and ValidateItem
 * and ValidatePolicy compare items and policies against them. Storing without a policy uses a
 * freshly constructed policy object.
 */
using System;

namespace ApplicationQuery.Caching
{
    /// <summary>
    /// Simple base cache that takes care of some boilerplate.
    /// </summary>
    public abstract class BaseCache<T> : IApplicationQueryCache<T>
    {
        public abstract bool SupportsAbsoluteExpiration { get; }
        public abstract bool SupportsPartitioning { get; }
        public abstract bool SupportsSlidingExpiration { get; }
        public abstract void Clear();
        public abstract T Get(string key);
        public abstract T Get(string partition, string key);
        public abstract bool Remove(string key);
        public abstract bool Remove(string partition, string key);
        public abstract bool TryGetValue(string key, out T data);
        public abstract bool TryGetValue(string partition, string key, out T data);
        /// <summary>
        /// Reached only after ValidateInternal has passed, so implementations receive non-null
        /// arguments that validated and fit this cache's declared features.
        /// </summary>
        protected abstract void SetInternal(ApplicationQueryCacheItem<T> item, ApplicationQueryCacheItemPolicy policy);

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }


        public void Set(ApplicationQueryCacheItem<T> item)
        {
            Set(item, new ApplicationQueryCacheItemPolicy());
        }

        public void Set(ApplicationQueryCacheItem<T> item, ApplicationQueryCacheItemPolicy policy)
        {
            ValidateInternal(item, policy);
            SetInternal(item, policy);
        }

        public virtual bool ValidateItem(ApplicationQueryCacheItem<T> item)
        {
            // An item with a null or empty partition fits any cache; a named partition is allowed
            // only when partitioning is supported.
            return string.IsNullOrEmpty(item.Partition) || SupportsPartitioning;
        }

        public virtual bool ValidatePolicy(ApplicationQueryCacheItemPolicy fenmeroCacheItemPolicy)
        {
            if (fenmeroCacheItemPolicy.Validate())
            {
                // A policy with no expiration always fits; with one, a set and supported absolute
                // expiration is accepted, otherwise the result depends on sliding expiration being
                // set and supported. Example: absolute set but unsupported plus sliding set and
                // supported gives true; absolute alone on a cache without absolute support gives
                // false.
                if ((fenmeroCacheItemPolicy.AbsoluteExpiration.HasValue || fenmeroCacheItemPolicy.SlidingExpiration.HasValue))
                {
                    if (!fenmeroCacheItemPolicy.AbsoluteExpiration.HasValue || !SupportsAbsoluteExpiration)
                        return fenmeroCacheItemPolicy.SlidingExpiration.HasValue && SupportsSlidingExpiration;
                }
                return true;
            }
            return false;
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        /// <summary>
        /// Checks run in order: nulls, the item's and policy's own Validate, then fit with this
        /// cache; the first failure throws ArgumentException and nothing is stored.
        /// </summary>
        protected void ValidateInternal(ApplicationQueryCacheItem<T> item, ApplicationQueryCacheItemPolicy policy)
        {
            if (item == null)
            {
                throw new ArgumentException("Parameter item cannot be null.", "item");
            }
            if (policy == null)
            {
                throw new ArgumentException("Parameter policy cannot be null.", "policy");
            }
            if (!item.Validate())
            {
                throw new ArgumentException(item.ValidationFailureMessage, "item");
            }
            if (!policy.Validate())
            {
                throw new ArgumentException(policy.ValidationFailureMessage, "item");
            }
            if (!ValidateItem(item))
            {
                throw new ArgumentException("The item is not valid for this cache.", "policy");
            }
            if (!ValidatePolicy(policy))
            {
                throw new ArgumentException("The cache policy is not valid for this cache.", "policy");
            }
        }
    }
}
