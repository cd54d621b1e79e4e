// Stand-in for the RaptorDB key/value store: a store of byte values by string key.
using System;

namespace RaptorDB
{
    public abstract class ARaptorDBString : IDisposable
    {
        /// <summary>The value stored under Key; false when there is none.</summary>
        public abstract bool Get(string Key, out byte[] Value);

        /// <summary>Stores Value under Key, replacing any value there.</summary>
        public abstract void Set(string Key, byte[] Value);

        /// <summary>Writes what is pending and releases the files.</summary>
        public abstract void Shutdown();

        public void Dispose()
        {
            Shutdown();
        }
    }
}
