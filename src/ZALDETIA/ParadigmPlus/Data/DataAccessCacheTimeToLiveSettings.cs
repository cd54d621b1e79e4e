// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.ParadigmPlus;

namespace ZALDETIA.ParadigmPlus.Data
{
    /// <summary>
    /// How long each kind of cached catalogue data lives (sliding). A time of zero turns caching
    /// of that kind off.
    /// </summary>
    public class DataAccessCacheTimeToLiveSettings
    {
        /// <summary>The kinds of cached catalogue data.</summary>
        public enum CacheTypes
        {
            General,
            Attribute,
            Attributes,
            AttributePricing,
            AttributeTableFormat,
            DynamicPricing,
            EntryDoorTemplate,
            GlobalSystemSetting,
            LookupDictionaries,
            Lookups,
            PKClientGroupingIds,
            QuestionExtraFields
        }

        /// <summary>The time to live of every kind that has none of its own.</summary>
        public static readonly TimeSpan DefaultTimeToLive = TimeSpan.FromMinutes(20);

        private readonly Dictionary<CacheTypes, TimeSpan> m_dicTimeToLive = new Dictionary<CacheTypes, TimeSpan>();

        public DataAccessCacheTimeToLiveSettings(ParadigmPlusAppConfig AppConfig)
        {
        }

        /// <summary>Sets the time to live of one kind (zero turns it off).</summary>
        public void SetTimeToLive(CacheTypes CacheType, TimeSpan TimeToLive)
        {
            m_dicTimeToLive[CacheType] = TimeToLive;
        }

        public TimeSpan TimeToLive(CacheTypes CacheType)
        {
            TimeSpan ts;
            return m_dicTimeToLive.TryGetValue(CacheType, out ts) ? ts : DefaultTimeToLive;
        }

        public bool Enabled(CacheTypes CacheType)
        {
            return TimeToLive(CacheType) > TimeSpan.Zero;
        }
    }
}
