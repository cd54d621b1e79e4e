// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using System.Reflection;
using ZALDETIA.ParadigmPlus;

namespace ZALDETIA.ParadigmPlus.Data
{
    /// <summary>The cached PK objects of each brand; the Add methods make the brand's entry when needed.</summary>
    [Serializable]
    public class PKBrandCache : Dictionary<int, PKCachedData>
    {
        public PKBrandCache()
        {
        }

        /// <summary>
        /// A serializable Dictionary subclass needs this constructor, because deserialization calls
        /// it to restore the entries.
        /// </summary>
        protected PKBrandCache(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Get-or-create: a brand with no entry gets an empty PKCachedData stored before it is
        /// returned, so every Add method can write into it.
        /// </summary>
        private PKCachedData For(int BrandID)
        {
            PKCachedData oData;
            if (!TryGetValue(BrandID, out oData))
            {
                oData = new PKCachedData();
                this[BrandID] = oData;
            }
            return oData;
        }

        public void AddGrilleAppClass(int BrandID, int GAI, int MRUNumber, AGrilleApp GrilleApp)
        {
            // The indexer replaces an entry with the same GAI instead of throwing, and a null
            // GrilleApp throws at GetType. Only the brand's dictionary is written here; the
            // PKDataCache AllCached lists that eviction walks are not touched.
            For(BrandID).GrilleAppCacheClass[GAI] = new GrilleAppCacheInfo(GrilleApp, GrilleApp.GetType().Assembly, MRUNumber, GAI, BrandID);
        }

        public void AddGrillePatternClass(int BrandID, int GPI, int MRUNumber, AGrillePattern GrillePattern)
        {
            For(BrandID).GrillePatternCacheClass[GPI] = new GrillePatternCacheInfo(GrillePattern, GrillePattern.GetType().Assembly, MRUNumber, GPI, BrandID);
        }

        public void AddWindowClass(int BrandID, int WID, int MRUNumber, AWindow Window)
        {
            For(BrandID).WindowCacheClass[WID] = new WindowCacheInfo(Window, Window.GetType().Assembly, MRUNumber, WID, BrandID);
        }

        /// <summary>
        /// Window sets and wrappings are stored bare, with no MRU number, so the PKDataCache evict
        /// methods never drop them.
        /// </summary>
        public void AddWindowsetClass(int BrandID, int WSID, AWindowset Windowset)
        {
            For(BrandID).WindowSetCacheClass[WSID] = Windowset;
        }

        public void AddWrappingClass(int BrandID, int WrapID, AVSAWrapping Wrapping)
        {
            For(BrandID).WrappingCacheClass[WrapID] = Wrapping;
        }

        public void AddPKLibraryClass(int BrandID, int ID, string ClassName, int MRUNumber, object PKLibrary)
        {
            PKLibraryClassCache oLibraries = For(BrandID).PKLibraryCacheClass;
            PKLibraryCacheInfoList oList;
            // Libraries nest two levels, first by ID and then by class name, and the list for a
            // new ID starts empty (null source).
            if (!oLibraries.TryGetValue(ID, out oList))
            {
                oList = new PKLibraryCacheInfoList(null);
                oLibraries[ID] = oList;
            }
            // Unlike the other Add methods, this one accepts a null PKLibrary and stores it with a
            // null assembly. An entry with the same class name replaces the earlier one.
            oList[ClassName] = new PKLibraryCacheInfo(PKLibrary, PKLibrary == null ? null : PKLibrary.GetType().Assembly, MRUNumber, ID, ClassName, BrandID);
        }
    }
}
