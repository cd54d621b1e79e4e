namespace ApplicationQuery.Caching
{
    /// <summary>
    /// A value to cache under a key, optionally in a partition.
    /// </summary>
    public class ApplicationQueryCacheItem<T>
    {
        public ApplicationQueryCacheItem(string key, T data, string partition = null)
        {
            this.Key = key;
            this.Data = data;
            this.Partition = partition;
        }

        public T Data { get; private set; }

        public string Key { get; private set; }

        public string Partition { get; private set; }

        /// <summary>
        /// Why the last Validate failed; null after a passing one.
        /// </summary>
        public string ValidationFailureMessage { get; private set; }

        /// <summary>
        /// An item needs a key and data; a cache cannot hold a null value.
        /// </summary>
        public bool Validate()
        {
            if (string.IsNullOrEmpty(this.Key))
            {
                this.ValidationFailureMessage = "The cache item key cannot be null or empty.";
            }
            else if (this.Data == null)
            {
                this.ValidationFailureMessage = "The cache item data cannot be null.";
            }
            else
            {
                this.ValidationFailureMessage = null;
            }
            return this.ValidationFailureMessage == null;
        }
    }
}
