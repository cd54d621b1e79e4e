// Stand-in for the RaptorDB key/value store: a store of byte values by key of type T, kept in one
// file (FileName + ".kv") that is read whole when opened and written back on Shutdown/Dispose.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace RaptorDB
{
    public class RaptorDB<T> : IDisposable
    {
        private readonly RaptorDBString32 m_oStore;

        private RaptorDB(string FileName, bool CaseInsensitive, bool ReadOnly)
        {
            m_oStore = new RaptorDBString32(FileName, CaseInsensitive, ReadOnly);
        }

        public static RaptorDB<T> Open(string FileName, bool CaseInsensitive, bool ReadOnly)
        {
            return new RaptorDB<T>(FileName, CaseInsensitive, ReadOnly);
        }

        private static string Key(T Key)
        {
            return Convert.ToString(Key, CultureInfo.InvariantCulture);
        }

        /// <summary>The value stored under Key; false when there is none.</summary>
        public bool Get(T Key, ref byte[] Value)
        {
            byte[] btValue;
            if (m_oStore.Get(RaptorDB<T>.Key(Key), out btValue))
            {
                Value = btValue;
                return true;
            }
            return false;
        }

        public void Set(T Key, byte[] Value)
        {
            m_oStore.Set(RaptorDB<T>.Key(Key), Value);
        }

        public void Shutdown()
        {
            m_oStore.Shutdown();
        }

        public void Dispose()
        {
            m_oStore.Shutdown();
        }
    }
}
