// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using RaptorDB;

namespace ZALDETIA.ParadigmPlus.Data
{
    /// <summary>
    /// Attribute look-ups in the RaptorDB attribute stores that ship with a PK: the three-key store
    /// holds the value of Attr1|Attr2|Attr3|Group, the two-key store the Attr3 values of
    /// Attr1|Attr2|Group (a serialized string dictionary). Values valid from a date are stored with
    /// the date's ticks as a last key part; the newest one not after the effective date wins.
    /// The store's own schema version is kept under the key "$SchemaVersion".
    /// </summary>
    internal static class RaptorDataAccessStatic
    {
        private const string SCHEMA_VERSION_KEY = "$SchemaVersion";

        public static RaptorDBAttributeSchemaVersion GetSchemaVersion(ARaptorDBString Store)
        {
            byte[] btValue;
            int iVersion;
            if (Store != null && Store.Get(SCHEMA_VERSION_KEY, out btValue)
                && int.TryParse(Encoding.UTF8.GetString(btValue), out iVersion))
            {
                return (RaptorDBAttributeSchemaVersion)iVersion;
            }
            return RaptorDBAttributeSchemaVersion.Unknown;
        }

        /// <summary>The value of the three attributes in the group, or null when the store has none.</summary>
        public static string LookupAttribute(ARaptorDBString Store, RaptorDBAttributeSchemaVersion SchemaVersion, string Attr1, string Attr2, string Attr3, string Group, DateTime EffectiveDate)
        {
            byte[] btValue = Find(Store, string.Join("|", Attr1, Attr2, Attr3, Group), EffectiveDate);
            return btValue == null ? null : Encoding.UTF8.GetString(btValue);
        }

        /// <summary>The Attr3 values (with their values) of the first two attributes in the group.</summary>
        public static IDictionary<string, string> LookupAttributeByAttribute1And2(ARaptorDBString Store, RaptorDBAttributeSchemaVersion SchemaVersion, string Attr1, string Attr2, string Group, DateTime EffectiveDate)
        {
            byte[] btValue = Find(Store, string.Join("|", Attr1, Attr2, Group), EffectiveDate);
            if (btValue == null)
            {
                return new Dictionary<string, string>();
            }
            using (MemoryStream ms = new MemoryStream(btValue))
            {
                return (IDictionary<string, string>)new BinaryFormatter().Deserialize(ms);
            }
        }

        private static byte[] Find(ARaptorDBString Store, string Key, DateTime EffectiveDate)
        {
            byte[] btValue;
            // Dated values: Key|<ticks of the date it is valid from>; the plain key holds the
            // undated value.
            byte[] btDates;
            if (Store.Get(Key + "|$Dates", out btDates))
            {
                long lBest = long.MinValue;
                foreach (string sTicks in Encoding.UTF8.GetString(btDates).Split(','))
                {
                    long lTicks;
                    if (long.TryParse(sTicks, out lTicks) && lTicks <= EffectiveDate.Ticks && lTicks > lBest)
                    {
                        lBest = lTicks;
                    }
                }
                if (lBest != long.MinValue && Store.Get(Key + "|" + lBest, out btValue))
                {
                    return btValue;
                }
            }
            return Store.Get(Key, out btValue) ? btValue : null;
        }
    }
}
