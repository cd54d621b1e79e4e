// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>
    /// A typed keyed cache. With a capacity, the oldest entry is dropped when a new key would
    /// exceed it. Safe for use from several threads.
    /// </summary>
    [Serializable]
    public class ZALDETIACacheGeneric<TKey, TValue> : IDisposable
    {
        private readonly Dictionary<TKey, TValue> m_dicData = new Dictionary<TKey, TValue>();
        private readonly LinkedList<TKey> m_lOrder = new LinkedList<TKey>();
        private readonly int m_iCapacity;

        public ZALDETIACacheGeneric()
        {
        }

        /// <summary>A cache of at most Capacity entries (0 = no limit).</summary>
        public ZALDETIACacheGeneric(int Capacity)
        {
            m_iCapacity = Capacity;
        }

        /// <summary>A copy of another cache (its entries, order and capacity).</summary>
        public ZALDETIACacheGeneric(ZALDETIACacheGeneric<TKey, TValue> Source)
        {
            lock (Source.m_dicData)
            {
                m_iCapacity = Source.m_iCapacity;
                foreach (TKey key in Source.m_lOrder)
                {
                    m_dicData[key] = Source.m_dicData[key];
                    m_lOrder.AddLast(key);
                }
            }
        }

        /// <summary>Stores Value under Key, replacing what was there.</summary>
        public void AddData(TValue Value, TKey Key)
        {
            lock (m_dicData)
            {
                if (m_dicData.ContainsKey(Key))
                {
                    m_lOrder.Remove(Key);
                }
                else if (m_iCapacity > 0 && m_dicData.Count >= m_iCapacity)
                {
                    m_dicData.Remove(m_lOrder.First.Value);
                    m_lOrder.RemoveFirst();
                }
                m_dicData[Key] = Value;
                m_lOrder.AddLast(Key);
            }
        }

        /// <summary>The value under Key, or the type's default when there is none.</summary>
        public TValue GetData(TKey Key)
        {
            lock (m_dicData)
            {
                TValue value;
                return m_dicData.TryGetValue(Key, out value) ? value : default(TValue);
            }
        }

        public bool ContainsKey(TKey Key)
        {
            lock (m_dicData)
            {
                return m_dicData.ContainsKey(Key);
            }
        }

        public int Count
        {
            get { lock (m_dicData) { return m_dicData.Count; } }
        }

        public void Dispose()
        {
            lock (m_dicData)
            {
                m_dicData.Clear();
                m_lOrder.Clear();
            }
        }
    }
}
