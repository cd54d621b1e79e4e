using System;

namespace ApplicationQuery.Caching
{
    /// <summary>
    /// When a cached item expires. Without either expiration the item stays until removed.
    /// </summary>
    public class ApplicationQueryCacheItemPolicy
    {
        public DateTimeOffset? AbsoluteExpiration { get; set; }

        public TimeSpan? SlidingExpiration { get; set; }

        /// <summary>
        /// Why the last Validate failed; null after a passing one.
        /// </summary>
        public string ValidationFailureMessage { get; private set; }

        public bool Validate()
        {
            this.ValidationFailureMessage = this.SlidingExpiration < TimeSpan.Zero
                                                ? "The sliding expiration cannot be negative."
                                                : null;
            return this.ValidationFailureMessage == null;
        }
    }
}
