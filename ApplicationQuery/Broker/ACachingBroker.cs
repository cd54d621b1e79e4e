/*
 * Answers single-value and context queries through a read-through cache: each request is keyed by
 * its GetKey(), looked up in the matching cache, and only on a miss handed to the subclass's
 * GetData, whose result is checked, stored and returned. The two result types live in two separate
 * caches. Either the parameterless constructor creates them and the broker disposes them, or the
 * caller supplies them and dispose leaves them alone. Subclasses supply the data domains and the
 * two GetData overloads, while the public RequestData overloads drive the whole flow.
 */
using System;
using System.Collections.Generic;
using ApplicationQuery.Caching;


namespace ApplicationQuery.Broker
{
    /// <summary>
    /// Simple base broker that takes care of some basic stuff; including caching
    /// query results.
    ///
    /// A request queries the broker's cache first. If the value was not
    /// found in the cache, it will call this class' `GetData()` method and
    /// cache the resulting `ApplicationQueryCacheItemWithPolicy<T>`.
    /// </summary>
    public abstract class ACachingBroker : AQueryBroker, IDisposable
    {
        /// <summary>
        /// Holds context query results keyed by ContextQuery.GetKey(), kept apart from the
        /// single-value cache because the stored types differ.
        /// </summary>
        private readonly IApplicationQueryCache<ContextQueryResultTree> _contextQueryCache;

        /// <summary>
        /// True only when this broker built its own caches in the parameterless constructor, so
        /// only then does Dispose(bool) dispose them.
        /// </summary>
        private readonly bool _shouldDisposeCache;
        private readonly IApplicationQueryCache<QueryFieldValue> _singleValueCache;
        private bool _disposed;

        public abstract override IEnumerable<string> GetDataDomains();

        /// <summary>
        /// Called only on a cache miss; the returned item's Key must equal request.GetKey() or
        /// RequestData throws, and its policy is used only if the cache accepts it.
        /// </summary>
        protected abstract ApplicationQueryCacheItemWithPolicy<QueryFieldValue> GetData(SingleValueQuery request,
                                                                                        ContextQueryResultTree
                                                                                            contextTree);

        protected abstract ApplicationQueryCacheItemWithPolicy<ContextQueryResultTree> GetData(ContextQuery request,
                                                                                               ContextQueryResultTree
                                                                                                   contextTree);

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public override QueryFieldValue RequestData(SingleValueQuery request,
                                                    ContextQueryResultTree contextTree)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }
            QueryFieldValue result;
            string key = request.GetKey();
            // On a hit the subclass is never consulted, so the cached value is returned as is.
            if (!_singleValueCache.TryGetValue(key, out result))
            {
                ApplicationQueryCacheItemWithPolicy<QueryFieldValue> data = GetData(request, contextTree);
                // A null item or a mismatched key would store data under a key the next lookup
                // never uses, so both are rejected before anything is cached.
                if (data.Item == null || data.Item.Key != key)
                {
                    throw new Exception("Broker did not return a valid item.");
                }
                // If the cache does not accept the returned policy, the item is still cached,
                // through the single-argument Set, instead of being discarded.
                if (data.ValidatePolicy(_singleValueCache))
                {
                    _singleValueCache.Set(data.Item, data.Policy);
                }
                else
                {
                    _singleValueCache.Set(data.Item);
                }

                // The data comes from the item just stored, so the caller gets the same value a
                // later cache hit would return.
                result = data.Item.Data;
            }
            return result;
        }

        public QueryFieldValue RequestData(string domain, string key, ContextQueryResultTree contextTree)
        {
            // Wraps the pair in a SingleValueQuery so the same key building and miss handling
            // apply.
            return RequestData(new SingleValueQuery(domain, key), contextTree);
        }

        public QueryFieldValue RequestData(string key, ContextQueryResultTree contextTree)
        {
            // Uses the literal domain "None", so these lookups share cache entries with
            // RequestData("None", key, ...).
            return RequestData(new SingleValueQuery("None", key), contextTree);
        }
        
        public override ContextQueryResultTree RequestData(ContextQuery request,
                                                           ContextQueryResultTree contextTree)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }
            ContextQueryResultTree result;
            string key = request.GetKey();
            if (!_contextQueryCache.TryGetValue(key, out result))
            {
                // Same miss path as the single-value overload, run against the context cache.
                ApplicationQueryCacheItemWithPolicy<ContextQueryResultTree> data = GetData(request, contextTree);
                if (data.Item == null || data.Item.Key != key)
                {
                    throw new Exception("Broker did not return a valid item.");
                }
                if (data.ValidatePolicy(_contextQueryCache))
                {
                    _contextQueryCache.Set(data.Item, data.Policy);
                }
                else
                {
                    _contextQueryCache.Set(data.Item);
                }
                result = data.Item.Data;
            }
            return result;
        }

        protected ACachingBroker()
        {
            // Caches created here belong to the broker, which is why the flag below marks them for
            // disposal.
            _singleValueCache = new DefaultCache<QueryFieldValue>();
            _contextQueryCache = new DefaultCache<ContextQueryResultTree>();
            _shouldDisposeCache = true;
            _disposed = false;
        }

        protected ACachingBroker(
            IApplicationQueryCache<QueryFieldValue> singleValueQueryCache,
            IApplicationQueryCache<ContextQueryResultTree> contextQueryCache)
        {
            _singleValueCache = singleValueQueryCache;
            _contextQueryCache = contextQueryCache;
            // Injected caches belong to the caller, so disposing the broker leaves them open.
            _shouldDisposeCache = false;
            _disposed = false;
        }

        /// <summary>
        ///     Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing">
        ///     <c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only
        ///     unmanaged resources.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            // Cleanup runs only when disposing is true; a call with false does nothing here.
            if (!_disposed & disposing)
            {
                if (_shouldDisposeCache)
                {
                    _disposed = true;
                    _singleValueCache.Dispose();
                    _contextQueryCache.Dispose();
                }
            }
        }
    }
}
