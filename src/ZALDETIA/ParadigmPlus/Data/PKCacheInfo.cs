// Missing types of the catalogue data layer (part 014), written from their callers: the entries of
// the PK object cache (PKCachedData / PKDataCache).
using System;
using System.Collections.Generic;
using System.Reflection;
using ZALDETIA.ParadigmPlus;

namespace ZALDETIA.ParadigmPlus.Data
{
    /// <summary>A cached PK object: its assembly, when it was last used (MRUNumber), its ID and brand.</summary>
    [Serializable]
    public abstract class PKCacheInfo
    {
        /// <summary>
        /// ID holds the kind's own key (GAI, GPI, WID or library ID). PKDataCache eviction uses it
        /// with BrandID to find and remove the entry in that brand's dictionary.
        /// </summary>
        protected PKCacheInfo(Assembly Assembly, int MRUNumber, int ID, int BrandID)
        {
            this.Assembly = Assembly;
            this.MRUNumber = MRUNumber;
            this.ID = ID;
            this.BrandID = BrandID;
        }

        /// <summary>
        /// The assembly is not serialized, so a deserialized entry has a null Assembly while its
        /// numbers survive.
        /// </summary>
        [field: NonSerialized]
        public Assembly Assembly { get; set; }
        /// <summary>
        /// Eviction sorts entries by this number ascending and drops the lowest first, so a higher
        /// number means more recently used.
        /// </summary>
        public int MRUNumber { get; set; }
        public int ID { get; set; }
        public int BrandID { get; set; }
    }

    [Serializable]
    public class GrilleAppCacheInfo : PKCacheInfo
    {
        public GrilleAppCacheInfo(AGrilleApp GrilleApp, Assembly Assembly, int MRUNumber, int GAI, int BrandID)
            : base(Assembly, MRUNumber, GAI, BrandID)
        {
            this.GrilleApp = GrilleApp;
        }

        public AGrilleApp GrilleApp { get; set; }
    }

    [Serializable]
    public class GrillePatternCacheInfo : PKCacheInfo
    {
        public GrillePatternCacheInfo(AGrillePattern GrillePattern, Assembly Assembly, int MRUNumber, int GPI, int BrandID)
            : base(Assembly, MRUNumber, GPI, BrandID)
        {
            this.GrillePattern = GrillePattern;
        }

        public AGrillePattern GrillePattern { get; set; }
    }

    [Serializable]
    public class WindowCacheInfo : PKCacheInfo
    {
        public WindowCacheInfo(object Window, Assembly Assembly, int MRUNumber, int WID, int BrandID)
            : base(Assembly, MRUNumber, WID, BrandID)
        {
            // The cast throws InvalidCastException for an object that is not an AWindow; null
            // passes through and is stored as null.
            this.Window = (AWindow)Window;
        }

        public AWindow Window { get; set; }
    }

    [Serializable]
    public class PKLibraryCacheInfo : PKCacheInfo
    {
        public PKLibraryCacheInfo(object PKLibrary, Assembly Assembly, int MRUNumber, int ID, string ClassName, int BrandID)
            : base(Assembly, MRUNumber, ID, BrandID)
        {
            this.PKLibrary = PKLibrary;
            // ClassName is the key in PKLibraryCacheInfoList, and eviction uses it to remove the
            // entry from the list under the library's ID.
            this.ClassName = ClassName;
        }

        public object PKLibrary { get; set; }
        public string ClassName { get; set; }
    }

    /// <summary>The cached classes of one PK library, by class name.</summary>
    [Serializable]
    public class PKLibraryCacheInfoList : Dictionary<string, PKLibraryCacheInfo>
    {
        /// <summary>
        /// Copies each pair of the source; a null source gives the empty list that PKBrandCache
        /// creates for a new library ID.
        /// </summary>
        public PKLibraryCacheInfoList(IDictionary<string, PKLibraryCacheInfo> Source)
        {
            if (Source != null)
            {
                foreach (KeyValuePair<string, PKLibraryCacheInfo> kvp in Source)
                {
                    Add(kvp.Key, kvp.Value);
                }
            }
        }

        /// <summary>
        /// Restores the entries on deserialization, as Dictionary subclasses need.
        /// </summary>
        protected PKLibraryCacheInfoList(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
