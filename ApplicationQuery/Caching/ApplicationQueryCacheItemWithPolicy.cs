namespace ApplicationQuery.Caching
{
    /// <summary>
    /// What a caching broker's GetData returns: the item and the policy it asks the cache for.
    /// </summary>
    public class ApplicationQueryCacheItemWithPolicy<T>
    {
        public ApplicationQueryCacheItemWithPolicy(ApplicationQueryCacheItem<T> item, ApplicationQueryCacheItemPolicy policy)
        {
            this.Item = item;
            this.Policy = policy;
        }

        public ApplicationQueryCacheItem<T> Item { get; private set; }

        public ApplicationQueryCacheItemPolicy Policy { get; private set; }

        /// <summary>
        /// True when the cache can honour the policy; a missing policy cannot be honoured.
        /// </summary>
        public bool ValidatePolicy(IApplicationQueryCache<T> cache)
        {
            return this.Policy != null && cache.ValidatePolicy(this.Policy);
        }
    }
}
