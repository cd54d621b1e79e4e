/*
 * Serves data for one brand and lets it reach the brands it depends on. Reference brands are
 * loaded lazily: GetReferenceBrandDA builds one sibling object per referenced brand ID from the
 * brand initialization list, then caches it in m_dicBrandToDA. Configuration loading and PK cache
 * generation both walk those siblings recursively. GeneratePKCache fills one shared cache for the
 * current brand, then each referenced brand not yet visited. Preference methods pass the shared
 * preferences list to static helpers under m_sLocker. The SQL lookups use stored procedures on
 * newer schema versions and inline queries on older ones.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;

namespace ZALDETIA.ParadigmPlus.Data
{
    public partial class RemoteDataAccess : IAppDataAccess, IDataAccess, ICloneable, IDisposable
    {
        /// <summary>
        /// Copied onto each reference-brand object when GetReferenceBrandDA creates it, so a change
        /// after that point does not reach objects already in the dictionary.
        /// </summary>
        public bool UseRaptorDB
        {
            get
            {
                return m_bUseRaptorDB;
            }
            set
            {
                m_bUseRaptorDB = value;
            }
        }

        /// <summary>
        /// Read-only here; GetReferenceBrandDA passes this same factory instance into each
        /// reference brand's Initialize.
        /// </summary>
        public IASIClassFactory ClassFactory
        {
            get
            {
                return this.moClassFactory;
            }
        }

        // Creates a RemoteDataAccess object for a reference brand that is listed as a dependency of the current brand
        private RemoteDataAccess GetReferenceBrandDA(int brandID)
        {
            // Created on first use, with capacity sized to the init list (0 when that list is
            // null).
            if (m_dicBrandToDA == null) { m_dicBrandToDA = new Dictionary<int, RemoteDataAccess>(m_oBrandInitList == null ? 0 : m_oBrandInitList.Count); }

            RemoteDataAccess oReferenceBrandDA;
            // Each brand ID is built at most once per instance; later calls return the object
            // already stored in the dictionary.
            if (!m_dicBrandToDA.TryGetValue(brandID, out oReferenceBrandDA))
            {
                // If this DataAccess object doesn't already exist for the specified brand,
                // create it and save a reference in this object's dictionary collection.
                BrandDataAccessInitialization oReferenceBrandInit = null;
                if (m_oBrandInitList != null)
                {
                    // Find returns the first entry with a matching BrandID, or null when there is
                    // none.
                    oReferenceBrandInit = m_oBrandInitList.Find(oItem => oItem.BrandID == brandID);
                }

                // Both checks must pass: the brand needs init data and must appear in
                // GetReferencedBrandIDs. Below schema 6_0_4_3 that list is always empty, so any
                // brand not already in the dictionary throws here.
                if (oReferenceBrandInit == null || !GetReferencedBrandIDs().Contains(brandID))
                {
                    throw new ApplicationException("The requested brand ID " + brandID.ToString() + " is not a valid reference brand. Ensure the reference brand is active, has been released, and is listed as a dependency of the current brand ID " + CurrentBrandID.ToString() + ".");
                }

                // Only these three keys are carried over from this object's property bag; a key
                // absent here is left out rather than added with a null value.
                Hashtable propertyBag = new Hashtable();
                if (m_ahPropertyBag != null && m_ahPropertyBag.ContainsKey("DesignPoint"))
                {
                    propertyBag.Add("DesignPoint", m_ahPropertyBag["DesignPoint"]);
                }

                if (m_ahPropertyBag != null && m_ahPropertyBag.ContainsKey("TabletBrabeRen"))
                {
                    propertyBag.Add("TabletBrabeRen", m_ahPropertyBag["TabletBrabeRen"]);
                }

                if (m_ahPropertyBag != null && m_ahPropertyBag.ContainsKey("WebAPI"))
                {
                    propertyBag.Add("WebAPI", m_ahPropertyBag["WebAPI"]);
                }

                // The reference brand's config is derived from this object's config plus the
                // target brand ID.
                ParadigmPlusAppConfig oReferenceAppConfig = new ParadigmPlusAppConfig(this.m_oAppConfig, brandID);

                // Brand-specific values (database strings, preferences, PK data, quote, discounts,
                // promotions) come from the brand's init entry; user, security, dates, flags and
                // the init list itself come from this object.
                oReferenceBrandDA = new RemoteDataAccess();
                oReferenceBrandDA.WorkingPath = oReferenceBrandInit.WorkingPath;
                oReferenceBrandDA.Initialize(oReferenceBrandInit.PPDatabaseString, oReferenceBrandInit.Preferences, oReferenceBrandInit.CPDatabaseString, this.sSecurityXML, this.moClassFactory, this.oUser, oReferenceBrandInit.Client, this.ppl, oReferenceBrandInit.PKDataMethod, oReferenceAppConfig, oReferenceBrandInit.PKVersion, propertyBag, dtEffectiveDate, m_dtMarkupDate, m_bEnableTranslator, oReferenceBrandInit.Quote, m_lBrands, oReferenceBrandInit.BrandID, m_eUserType, m_eBackendType, 
                    this.m_oAppConfig.PKCustomSetupChargeName, null, null, oReferenceBrandInit.Discounts, oReferenceBrandInit.Promotions, oReferenceBrandInit.AppliedPromotions, oReferenceBrandInit.Warranties, this.m_oProductGroupHelper.CompareDate, this.m_oBrandInitList, this.CentralizedProductFilterRules, m_eWebContext);

                // Runtime settings are copied only after Initialize, so they take this object's
                // current values rather than anything Initialize set.
                oReferenceBrandDA.DebugMode = this.DebugMode;
                oReferenceBrandDA.OperatingPath = this.OperatingPath;
                oReferenceBrandDA.AppDomainPrivatePath = this.AppDomainPrivatePath;

                // The sibling receives the cache reference this object holds right now, so both
                // work against one cache instance.
                oReferenceBrandDA.PKDataCache = m_oPKDataCache;
                oReferenceBrandDA.PricingVersion = this.PricingVersion;

                oReferenceBrandDA.AppPath = this.AppPath;
                oReferenceBrandDA.AppMDBPath = this.AppMDBPath;
                oReferenceBrandDA.AppImagesPath = this.AppImagesPath;
                oReferenceBrandDA.ConfiguratorPath = this.ConfiguratorPath;
                // PK paths and the configurator images path are brand-specific; the other paths
                // are shared with this object.
                oReferenceBrandDA.PKPath = oReferenceBrandInit.PKPath;
                oReferenceBrandDA.PKMDBPath = oReferenceBrandInit.PKMDBPath;

                oReferenceBrandDA.InSunRoomConfigurator = this.InSunRoomConfigurator;

                oReferenceBrandDA.DLLList = DLLList;
                oReferenceBrandDA.UseRaptorDB = this.UseRaptorDB;

                oReferenceBrandDA.ConfiguratorImagesPath = oReferenceBrandInit.ConfiguratorImagesPath;

                // Added only after full setup. If Initialize or a setter throws, nothing is
                // cached, and the next call for this brand tries again.
                m_dicBrandToDA.Add(brandID, oReferenceBrandDA);
            }

            return oReferenceBrandDA;
        }

        /// <summary>
        /// Only reference objects already created through GetReferenceBrandDA are visited; a
        /// referenced brand never requested yet gets no override settings here.
        /// </summary>
        private void LoadOverrideSettingsForReferenceBrands()
        {
            if (m_dicBrandToDA == null)
            {
                return;
            }

            foreach (RemoteDataAccess oReferenceBrandDA in m_dicBrandToDA.Values)
            {
                // If this reference brand was already loaded, no need to attempt to load it again, as that would cause an infinite loop
                if (oReferenceBrandDA.m_oAppConfig.LoadedBrandID != this.m_oAppConfig.LoadedBrandID)
                {
                    // Regardless of whether the configuration file exists or not, this will copy the settings of this brand and its reference brands to the file if it does not exist yet
                    oReferenceBrandDA.m_oAppConfig.CopyAndAddReferenceBrand(this.m_oAppConfig, oReferenceBrandDA.CurrentBrandID);

                    // Recurses into the sibling's own dictionary, so settings reach reference
                    // brands of reference brands for as deep as objects have been created.
                    oReferenceBrandDA.LoadOverrideSettingsForReferenceBrands();
                }
            }
        }

        /// <summary>
        /// Held under m_sLocker so two callers cannot load the configuration at once. Once the
        /// config reports the current brand as loaded, repeat calls do nothing.
        /// </summary>
        public void LoadBrandConfigurationFile()
        {
            lock (m_sLocker)
            {
                // Example: LoadedBrandID 0 and CurrentBrandID 5 means the file for 5 is loaded and
                // reference brands are updated; a second call that sees 5 skips both steps.
                if (this.m_oAppConfig.LoadedBrandID != this.CurrentBrandID)
                {
                    // Load the ParadigmPlusAppConfig dictionary with the brand-specific settings as available
                    this.m_oAppConfig.LoadConfigurationFile(this.CurrentBrandID);

                    LoadOverrideSettingsForReferenceBrands();
                }
            }
        }

        /// <summary>
        /// The result is memoized in m_oReferencedBrandIDs and never null. Once computed, even as
        /// an empty list, it is not queried again for this instance.
        /// </summary>
        public List<int> GetReferencedBrandIDs()
        {
            if (m_oReferencedBrandIDs == null)
            {
                // The stored procedure is only called at schema 6_0_4_3 or later; older schemas
                // fall through to an empty list.
                if (m_eCurrentSchemaVersion >= DBSchemaVersions.ParadigmPlus6_0_4_3)
                {
                    using (SqlConnection oSqlConn = GetSQLConnection())
                    {
                        SqlCommand oSqlCommand = new SqlCommand("GetReferencedBrandIDs", oSqlConn);
                        oSqlCommand.CommandType = CommandType.StoredProcedure;

                        using (SqlDataReader oReader = oSqlCommand.ExecuteReader())
                        {
                            // The list is created only when rows exist; an empty result reaches
                            // the empty-list branch below.
                            if (oReader.HasRows)
                            {
                                m_oReferencedBrandIDs = new List<int>();
                                while (oReader.Read())
                                {
                                    // Reads the first column of each row as an Int32 brand ID.
                                    m_oReferencedBrandIDs.Add(oReader.GetInt32(0));
                                }
                            }
                        }
                    }
                }

                if (m_oReferencedBrandIDs == null)
                {
                    m_oReferencedBrandIDs = new List<int>(0);
                }
            }

            return m_oReferencedBrandIDs;
        }

        /// <summary>
        /// Loads every non-excluded PK DLL entry for the current brand into the shared cache, then
        /// repeats for each referenced brand. alreadyCached is the visited set passed through the
        /// whole recursion, so each brand is processed once per run. A failure on one entry is
        /// written to the PK cache error log and the loop moves to the next entry.
        /// </summary>
        public void GeneratePKCache(PKDataCache cache, List<CommonLibrary.PKDLLTypes> exclusions, CommonLibrary.PKDLLInfoByVersionList dllList, List<int> alreadyCached)
        {
            // These two settings are in effect while the Get* calls below run, and are reset once
            // the loop ends.
            this.PKDataCache = cache;
            this.CreatingPKCache = true;

            foreach (CommonLibrary.PKDLLInfoByVersion oPKDLLInfoByVersion in dllList.GetBrandSpecificPKDLLInfo(CurrentBrandID))
            {
                if (!exclusions.Contains(oPKDLLInfoByVersion.PKDLLType))
                {
                    switch (oPKDLLInfoByVersion.PKDLLType)
                    {
                        case CommonLibrary.PKDLLTypes.GrilleApp:
                            try
                            {
                                // An entry is loaded when the limit is 0, or when its ID is
                                // already in the brand cache. Example: a GrilleAppLimit of 50 and
                                // an ID not yet cached skips this entry entirely; a limit of 0
                                // loads every grille app.
                                if ((cache.GrilleAppLimit == 0 || cache.BrandCache[oPKDLLInfoByVersion.BrandID].GrilleAppCacheClass.ContainsKey(oPKDLLInfoByVersion.ID)))
                                {
                                    AGrilleApp gApp = (AGrilleApp)GetGrilleApp(oPKDLLInfoByVersion.ID);

                                    // An ID already present is re-added with MRU -1; a new ID
                                    // takes the cache's current grille app MRU number.
                                    int mru = cache.BrandCache[oPKDLLInfoByVersion.BrandID].GrilleAppCacheClass.ContainsKey(oPKDLLInfoByVersion.ID) ? -1 : m_oPKDataCache.CurrentGrilleAppMRUNumber;

                                    cache.BrandCache.AddGrilleAppClass(oPKDLLInfoByVersion.BrandID, oPKDLLInfoByVersion.ID, mru, gApp);

                                    // The MRU number is read back from the cache entry after the
                                    // add, so the log shows what the cache actually stored.
                                    DataAccessStatic.LogPKCacheClassAdd(oPKDLLInfoByVersion.PKDLLType, oPKDLLInfoByVersion.ID.ToString(),
                                        gApp, this.m_oAppConfig, this.m_iCurrentBrandID, cache.BrandCache[oPKDLLInfoByVersion.BrandID].GrilleAppCacheClass[oPKDLLInfoByVersion.ID].MRUNumber);
                                }
                            }
                            catch (Exception exc)
                            {
                                // Errors are logged per entry and the loop continues with the next
                                // DLL.
                                DataAccessStatic.WritePKCacheError(oPKDLLInfoByVersion, exc, this.m_oAppConfig);
                            }
                            break;
                        case CommonLibrary.PKDLLTypes.GrillePattern:
                            try
                            {
                                // Same limit and MRU rule as the grille app branch, applied to
                                // grille patterns.
                                if ((cache.GrillePatternLimit == 0 || cache.BrandCache[oPKDLLInfoByVersion.BrandID].GrillePatternCacheClass.ContainsKey(oPKDLLInfoByVersion.ID)))
                                {
                                    AGrillePattern gPattern = (AGrillePattern)GetGrillePattern(oPKDLLInfoByVersion.ID);

                                    int mru = cache.BrandCache[oPKDLLInfoByVersion.BrandID].GrillePatternCacheClass.ContainsKey(oPKDLLInfoByVersion.ID) ? -1 : m_oPKDataCache.CurrentGrillePatternMRUNumber;

                                    cache.BrandCache.AddGrillePatternClass(oPKDLLInfoByVersion.BrandID, oPKDLLInfoByVersion.ID, mru, gPattern);

                                    DataAccessStatic.LogPKCacheClassAdd(oPKDLLInfoByVersion.PKDLLType, oPKDLLInfoByVersion.ID.ToString(),
                                        gPattern, this.m_oAppConfig, this.m_iCurrentBrandID, cache.BrandCache[oPKDLLInfoByVersion.BrandID].GrillePatternCacheClass[oPKDLLInfoByVersion.ID].MRUNumber);
                                }
                            }
                            catch (Exception exc)
                            {
                                DataAccessStatic.WritePKCacheError(oPKDLLInfoByVersion, exc, this.m_oAppConfig);
                            }
                            break;
                        case CommonLibrary.PKDLLTypes.Window:
                            try
                            {
                                // Same limit rule, but the window is cloned before it is stored,
                                // so the cache holds a copy rather than the object GetWindow
                                // returned.
                                if (cache.WindowLimit == 0 || cache.BrandCache[oPKDLLInfoByVersion.BrandID].WindowCacheClass.ContainsKey(oPKDLLInfoByVersion.ID))
                                {
                                    // The two branches differ only in the MRU value: -1 for an ID
                                    // already cached, the current window MRU number otherwise.
                                    if (cache.BrandCache[oPKDLLInfoByVersion.BrandID].WindowCacheClass.ContainsKey(oPKDLLInfoByVersion.ID))
                                    {
                                        AWindow window =
                                            (AWindow)
                                            ((ICloneable)((AWindow)GetWindow(oPKDLLInfoByVersion.ID))).Clone();
                                        cache.BrandCache.AddWindowClass(oPKDLLInfoByVersion.BrandID, oPKDLLInfoByVersion.ID, -1, window);
                                    }
                                    else
                                    {
                                        AWindow window =
                                            (AWindow)
                                            ((ICloneable)((AWindow)GetWindow(oPKDLLInfoByVersion.ID))).Clone();
                                        cache.BrandCache.AddWindowClass(oPKDLLInfoByVersion.BrandID, oPKDLLInfoByVersion.ID, m_oPKDataCache.CurrentWindowMRUNumber, window);
                                    }

                                    // The logged window is read back from the cache entry, which
                                    // is the clone stored above.
                                    DataAccessStatic.LogPKCacheClassAdd(oPKDLLInfoByVersion.PKDLLType,
                                        oPKDLLInfoByVersion.ID.ToString(),
                                        cache.BrandCache[oPKDLLInfoByVersion.BrandID].WindowCacheClass[oPKDLLInfoByVersion.ID].Window, this.m_oAppConfig, this.m_iCurrentBrandID, cache.BrandCache[oPKDLLInfoByVersion.BrandID].WindowCacheClass[oPKDLLInfoByVersion.ID].MRUNumber);
                                }
                            }
                            catch (Exception exc)
                            {
                                DataAccessStatic.WritePKCacheError(oPKDLLInfoByVersion, exc, this.m_oAppConfig);
                            }
                            break;
                        case CommonLibrary.PKDLLTypes.WindowSet:
                            try
                            {
                                // Window sets have no limit check; they are always loaded, stored
                                // without an MRU number, and logged with -1.
                                cache.BrandCache.AddWindowsetClass(oPKDLLInfoByVersion.BrandID, oPKDLLInfoByVersion.ID, (AWindowset)GetWindowSet(oPKDLLInfoByVersion.ID, false));
                                DataAccessStatic.LogPKCacheClassAdd(oPKDLLInfoByVersion.PKDLLType,
                                    oPKDLLInfoByVersion.ID.ToString(),
                                    cache.BrandCache[oPKDLLInfoByVersion.BrandID].WindowSetCacheClass[
                                                    oPKDLLInfoByVersion.ID], this.m_oAppConfig, this.m_iCurrentBrandID, -1);
                            }
                            catch (Exception exc)
                            {
                                DataAccessStatic.WritePKCacheError(oPKDLLInfoByVersion, exc, this.m_oAppConfig);
                            }
                            break;
                        case CommonLibrary.PKDLLTypes.Wrapping:
                            try
                            {
                                // Wrappings have no limit check either; only the WrappingDLL of
                                // the mull window group is stored.
                                cache.BrandCache.AddWrappingClass(oPKDLLInfoByVersion.BrandID, oPKDLLInfoByVersion.ID,
                                                    ((AMullWindowGroup)GetMullWindowGroup(oPKDLLInfoByVersion.ID)).
                                                            WrappingDLL);
                                DataAccessStatic.LogPKCacheClassAdd(oPKDLLInfoByVersion.PKDLLType,
                                    oPKDLLInfoByVersion.ID.ToString(),
                                    cache.BrandCache[oPKDLLInfoByVersion.BrandID].WrappingCacheClass[
                                                    oPKDLLInfoByVersion.ID],
                                                    this.m_oAppConfig, this.m_iCurrentBrandID, -1);
                            }
                            catch (Exception exc)
                            {
                                DataAccessStatic.WritePKCacheError(oPKDLLInfoByVersion, exc, this.m_oAppConfig);
                            }
                            break;
                        case CommonLibrary.PKDLLTypes.BrabeRen:
                            try
                            {
                                // Same limit gate as the other limited types, applied to PK
                                // libraries.
                                if ((cache.PKLibraryLimit == 0 || cache.BrandCache[oPKDLLInfoByVersion.BrandID].PKLibraryCacheClass.ContainsKey(oPKDLLInfoByVersion.ID)))
                                {
                                    // Here the current PK library MRU number is used when the ID
                                    // is already present and -1 otherwise, the reverse of the
                                    // grille and window branches.
                                    int mru = -1;

                                    if (cache.BrandCache[oPKDLLInfoByVersion.BrandID].PKLibraryCacheClass.ContainsKey(oPKDLLInfoByVersion.ID))
                                    {
                                        mru = m_oPKDataCache.CurrentPKLibraryMRUNumber;
                                    }

                                    // Reloads each class name already recorded under this library
                                    // ID, so only library classes already registered in the brand
                                    // cache are loaded.
                                    foreach (string sKey in cache.BrandCache[oPKDLLInfoByVersion.BrandID].PKLibraryCacheClass[oPKDLLInfoByVersion.ID].Keys)
                                    {
                                        AVSAPKLibrary oPkLibrary = (AVSAPKLibrary)GetPKLibrary(oPKDLLInfoByVersion.ID,
                                            cache.BrandCache[oPKDLLInfoByVersion.BrandID].PKLibraryCacheClass[oPKDLLInfoByVersion.ID][sKey].ClassName);

                                        cache.BrandCache.AddPKLibraryClass(oPKDLLInfoByVersion.BrandID, oPKDLLInfoByVersion.ID, cache.BrandCache[oPKDLLInfoByVersion.BrandID].PKLibraryCacheClass[oPKDLLInfoByVersion.ID][sKey].ClassName, mru, oPkLibrary);

                                        DataAccessStatic.LogPKCacheClassAdd(oPKDLLInfoByVersion.PKDLLType,
                                            oPKDLLInfoByVersion.ID.ToString(), 
                                            oPkLibrary, this.m_oAppConfig, this.m_iCurrentBrandID, cache.BrandCache[oPKDLLInfoByVersion.BrandID].PKLibraryCacheClass[oPKDLLInfoByVersion.ID][sKey].MRUNumber);
                                    }
                                }
                            }
                            catch (Exception exc)
                            {
                                DataAccessStatic.WritePKCacheError(oPKDLLInfoByVersion, exc, this.m_oAppConfig);
                            }
                            break;
                    }
                }
            }

            // The flag and cache reference are reset only after every entry has been attempted.
            this.CreatingPKCache = false;
            this.PKDataCache = null;

            // The brand is marked before recursing, so a referenced brand that refers back is
            // skipped. Example: brand 1 references 2 and 2 references 1; 1 is marked, 2 is
            // processed, and 2 sees 1 in the list and stops.
            alreadyCached.Add(this.CurrentBrandID);

            foreach (int iBrandItem in GetReferencedBrandIDs())
            {
                if (!alreadyCached.Contains(iBrandItem))
                {
                    // The ID comes from GetReferencedBrandIDs, so an exception here can only mean
                    // there is no init entry. That exception is not caught and leaves
                    // GeneratePKCache.
                    RemoteDataAccess oBrandItemDA = GetReferenceBrandDA(iBrandItem);

                    //So here, this will not cause an infinit loop as GetReferenceBrandDA only creates a new RemoteDataAccess object from the existing DataAccessInitializationList
                    // The new DataAccess object is then added to the dictionary so that the existing on is returned (not a new one, since those are created from teh
                    // DataAccessInitializationList when a dependancy is found.
                    if (oBrandItemDA != null)
                        oBrandItemDA.GeneratePKCache(cache, exclusions, dllList, alreadyCached);
                }
            }
        }
        
        /// <summary>
        /// Opens a new connection on every call; the preference methods below call this inside
        /// their lock.
        /// </summary>
        public int GetGrilleQuestionGroupOrder()
        {
            using (SqlConnection oSqlConn = GetSQLConnection())
            {
                return DataAccessStaticPublic.GetGrilleQuestionGroupOrder(oSqlConn, true, m_eCurrentSchemaVersion);
            }
        }

        /// <summary>
        /// The three overloads differ only in the static type of the target and pass identical
        /// arguments, including the fixed true flag.
        /// </summary>
        public void ApplyWindowAndGrillePreference(Object windowOrWindowGroup,
                            ref int WindowPrefsUsed, ref int GrillePrefsUsed, bool setPreferenceForStacking)
        {
            // The lock serializes preference application with the other methods that use
            // m_sLocker.
            lock (m_sLocker)
            {
                DataAccessStatic.ApplyWindowAndGrillePreference(this.preferences, windowOrWindowGroup, 
                    ref WindowPrefsUsed, ref GrillePrefsUsed, 
                        this.UserType, this.GetGrilleQuestionGroupOrder(), true, setPreferenceForStacking);
            }
        }

        public void ApplyWindowAndGrillePreference(AWindow oWindow,
            ref int WindowPrefsUsed, ref int GrillePrefsUsed, bool setPreferenceForStacking)
        {
            lock (m_sLocker)
            {
                DataAccessStatic.ApplyWindowAndGrillePreference(this.preferences, oWindow,
                    ref WindowPrefsUsed, ref GrillePrefsUsed, 
                        this.UserType, this.GetGrilleQuestionGroupOrder(), true, setPreferenceForStacking);
            }
        }

        public void ApplyWindowAndGrillePreference(AWindowGroup windowGroup,
            ref int WindowPrefsUsed, ref int GrillePrefsUsed, bool setPreferenceForStacking)
        {
            lock (m_sLocker)
            {
                DataAccessStatic.ApplyWindowAndGrillePreference(this.preferences, windowGroup,
                    ref WindowPrefsUsed, ref GrillePrefsUsed, 
                        this.UserType, this.GetGrilleQuestionGroupOrder(), true, setPreferenceForStacking);
            }
        }

        /// <summary>
        /// The count of preferences used is discarded; the full int range is passed as the bounds
        /// along with a false flag.
        /// </summary>
        public void ApplyPreferences(Object windowOrWindowGroup)
        {
            int prefsUsed = 0;
            lock (m_sLocker)
            {
                DataAccessStatic.ApplyPreferencesHelper(preferences, windowOrWindowGroup, ref prefsUsed, int.MinValue,
                                                        int.MaxValue, false);
            }
        }
        /// <summary>
        /// Same call as the overload above, except the caller receives the count in
        /// WindowPrefsUsed.
        /// </summary>
        public void ApplyPreferences(Object windowOrWindowGroup, ref int WindowPrefsUsed)
        {
            lock (m_sLocker)
            {
                DataAccessStatic.ApplyPreferencesHelper(preferences, windowOrWindowGroup, ref WindowPrefsUsed, int.MinValue, int.MaxValue, false);
            }
        }

        /// <summary>
        /// Delegates with a local counter whose result is discarded.
        /// </summary>
        public void ApplyWrapPreferences(Object Wrap)
        {
            int WrapPrefsUsed = 0;
            ApplyWrapPreferences(Wrap, ref WrapPrefsUsed);
        }

        public void ApplyWrapPreferences(Object Wrap, ref int WrapPrefsUsed)
        {

            lock (m_sLocker)
            {
                // Anything other than an AMullWindowGroup fails this cast with
                // InvalidCastException.
                DataAccessStatic.ApplyWrapPreferences(preferences, (AMullWindowGroup)Wrap, ref WrapPrefsUsed);
            }
        }
        /// <summary>
        /// Not under m_sLocker; reads the current preferences list directly.
        /// </summary>
        public CommonLibrary.Preferences.clsPreferencesList GetPreferences(List<int> Brands)
        {
            return preferences.GetByBrandID(Brands, true);
        }

        public void UpdatePreference(int BrandID, string GroupBackendName, string GroupName, string HeaderName,
                                     string QuestionName, string AnswerName, string AnswerValue)
        {
            // Changes the shared preferences list without taking m_sLocker.
            DataAccessStatic.UpdatePreference(preferences, BrandID, GroupBackendName, GroupName, HeaderName,
                                              QuestionName, AnswerName, AnswerValue);
        }

        public void GetPreferenceLookupDictionary(
            out IDictionary<string, CommonLibrary.Preferences.clsPreferences> DimensionPreferences,
            out IDictionary<string, CommonLibrary.Preferences.clsPreferences> NonDimensionPreferences)
        {
            // Passes the current preferences list with null as the last argument.
            CommonLibrary.AttributeDisplayData.GetPreferenceLookupDictionary(preferences, out DimensionPreferences,
                                                       out NonDimensionPreferences, null );
        }

        /// <summary>
        /// Replaces the list reference, so every preference method called afterwards reads the new
        /// list.
        /// </summary>
        public void SetPreferences(CommonLibrary.Preferences.clsPreferencesList NewPreferences)
        {
            preferences = NewPreferences;
        }

        /// <summary>
        /// Builds one preference group for the current brand from rows of GetQAForAttributeList.
        /// Headers and questions are grouped only when consecutive rows match, so the rows must
        /// arrive ordered by header and then question. Example: the header sequence A, B, A
        /// produces three headers, two of them named A.
        /// </summary>
        public CommonLibrary.PreferenceGroup GetAttributesForPKTesting()
        {
            CommonLibrary.PreferenceGroup pfGroup = new CommonLibrary.PreferenceGroup();
            pfGroup.BrandID = CurrentBrandID;
            pfGroup.BackendName = String.Empty;
            pfGroup.GroupName = String.Empty;

            using (SqlConnection conn = GetSQLConnection())
            {
                SqlCommand cmd = new SqlCommand("GetQAForAttributeList", conn);
                cmd.CommandType = CommandType.StoredProcedure;

                // Every attribute list type is requested; the translation LCID parameter is sent
                // only when the translator is enabled.
                cmd.Parameters.AddWithValue("@AttributeListType", ZALDETIA.CommonLibrary.AttributeListTypes.All);
                if (m_bEnableTranslator)
                {
                    cmd.Parameters.AddWithValue("@TranslateLCID", CultureInfo.CurrentCulture.LCID);
                }


                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    CommonLibrary.clsPrefHeader Header = null;
                    CommonLibrary.clsPrefQuestion prefQuestion = null;

                    while (reader.Read())
                    {
                        // The header name, question name and type columns are cast directly, so
                        // they are expected to be non-null.
                        string headerName = (string) reader["QG_DisplayName"];
                        string questionName = (string) reader["Q_DisplayName"];
                        CommonLibrary.QuestionTypes questionType = (CommonLibrary.QuestionTypes) (int) reader["Q_Type"];
                        string answerName = null;
                        if (reader["A_DisplayName"] != System.DBNull.Value)
                        {
                            answerName = (string) reader["A_DisplayName"];
                        }
                        // double.MinValue marks a missing A_Value, so a stored value equal to
                        // double.MinValue is also treated as missing.
                        double answerValue = double.MinValue;
                        if (reader["A_Value"] != System.DBNull.Value)
                        {
                            answerValue = (double) reader["A_Value"];
                        }

                        // New Header
                        if (Header == null || Header.Name != headerName)
                        {
                            // Clearing the question makes the first row under a new header always
                            // start a new question, even if the question name repeats.
                            prefQuestion = null;
                            Header = new CommonLibrary.clsPrefHeader();
                            Header.Name = headerName;
                            pfGroup.Headers.Add(Header);
                        }

                        // New question
                        if (prefQuestion == null || prefQuestion.Name != questionName || prefQuestion.QuestionType != questionType)
                        {
                            // A question counts as new when either its name or its type differs
                            // from the previous row.
                            prefQuestion = new CommonLibrary.clsPrefQuestion();
                            prefQuestion.Name = questionName;
                            prefQuestion.QuestionType = questionType;
                            Header.AddQuestion(prefQuestion);
                        }
                        
                        // A row with a null or empty answer name adds only its header and
                        // question, so questions with no answers still appear in the group.
                        if (!string.IsNullOrEmpty(answerName))
                        {
                            CommonLibrary.clsPrefAnswer answer = new CommonLibrary.clsPrefAnswer();
                            answer.Name = answerName;
                            if (answerValue != double.MinValue)
                            {
                                // The value is narrowed to float and formatted round-trip.
                                // Example: 0.1 becomes 0.1f and is written as "0.1".
                                answer.Value = Convert.ToSingle(answerValue).ToString("R");
                            }
                            answer.Visible = true;
                            prefQuestion.AddAnswer(answer);
                        }

                    }
                }
            }
            return pfGroup;
        }



        /// <summary>
        /// This function is used to get the backend name of a standard group.  This 
        /// is used with the Paradigm Performance function to get the correct name of 
        /// the XML file to use for time registers. 
        /// </summary>
        /// <param name="GroupID"></param>
        /// <returns></returns>
        public string GetWindowsetStandardGroupName(Guid GroupID)
        {
            // An empty string is returned when no row matches.
            string result = "";

            using (SqlConnection conn = GetSQLConnection())
            {
                SqlCommand cmd;
                // The stored procedure is used from schema 6_0_4_4 on; older schemas run the
                // inline query with the same @GroupID parameter.
                if (m_eCurrentSchemaVersion >= DBSchemaVersions.ParadigmPlus6_0_4_4)
                {
                    cmd = new SqlCommand("GetWindowsetStandardGroupName", conn);
                    cmd.CommandType = CommandType.StoredProcedure;

                    SqlParameter pGroupID = new SqlParameter("@GroupID", SqlDbType.UniqueIdentifier);
                    pGroupID.Value = GroupID;
                    cmd.Parameters.Add(pGroupID);
                }
                else
                {
                    cmd = new SqlCommand("select groupname from WindowSetStandardGroup with (NOLOCK) where GroupID = @GroupID", conn);
                    cmd.CommandType = CommandType.Text;

                    SqlParameter pGroupID = new SqlParameter("@GroupID", SqlDbType.UniqueIdentifier);
                    pGroupID.Value = GroupID;
                    cmd.Parameters.Add(pGroupID);
                }
                // ExecuteScalar gives null when the query returns no rows, which leaves result
                // empty.
                object oResult = cmd.ExecuteScalar();
                if (oResult != null)
                {
                    result = (string) oResult;   
                }
            }

            return result;    
        }

        /// <summary>
        /// Gets a library ID based on the name
        /// </summary>
        /// <param name="Name"></param>
        /// <returns></returns>
        public int GetPKLibraryID(string Name)
        {
            // 0 is returned when no library matches.
            int iLibraryID = 0;
            using (SqlConnection conn = GetSQLConnection())
            {
                SqlCommand cmd;                
                if (m_eCurrentSchemaVersion >= DBSchemaVersions.ParadigmPlus6_0_4_4)
                {
                    cmd = new SqlCommand("GetPKLibraryID", conn);
                    cmd.CommandType = CommandType.StoredProcedure;

                    // The stored procedure takes the name as @GroupName, declared as NVarChar(64).
                    SqlParameter pGroupName = new SqlParameter("@GroupName", SqlDbType.NVarChar, 64);
                    pGroupName.Value = Name;
                    cmd.Parameters.Add(pGroupName);
                }
                else
                {
                    cmd = new SqlCommand("select ID from PKlibrary with (NOLOCK) where name = @Name", conn);
                    cmd.CommandType = CommandType.Text;

                    SqlParameter pName = new SqlParameter("@Name", SqlDbType.NVarChar);
                    // Only this branch replaces a null name with an empty string.
                    pName.Value = Name ?? string.Empty;
                    cmd.Parameters.Add(pName);
                }

                object oLibraryID = cmd.ExecuteScalar();
                if (oLibraryID != null)
                {
                    // The scalar is unboxed directly, so the ID column must be an int.
                    iLibraryID = (int) oLibraryID;
                }
            }

            return iLibraryID;
        }

        /// <summary>
        /// Gets the set of standard questions in a group
        /// </summary>
        /// <param name="gGroupID"></param>
        /// <returns></returns>
        public object GetWindowSetStandardGroup(Guid gGroupID)
        {
            // The whole query runs under m_sLocker.
            lock (m_sLocker)
            {
                StandardGroupQuestions pGroup = new StandardGroupQuestions();
                
                pGroup.GroupID = gGroupID;

                using (SqlConnection conn = GetSQLConnection())
                {
                    // GetSQLConnection is outside the try, so its exceptions still leave the
                    // method. Any failure after that is swallowed, leaving GroupID set and
                    // Dimensions holding only the rows read so far.
                    try
                    {
                        SqlCommand cmd;
                        if (m_eCurrentSchemaVersion >= DBSchemaVersions.ParadigmPlus6_0_4_4)
                        {
                            cmd = new SqlCommand("GetWindowSetStandardGroup", conn);
                            cmd.CommandType = CommandType.StoredProcedure;

                            SqlParameter pGroupID = new SqlParameter("@GroupID", SqlDbType.UniqueIdentifier);
                            pGroupID.Value = gGroupID;
                            cmd.Parameters.Add(pGroupID);
                        }
                        else 
                        {
                            cmd =
                               new SqlCommand(
                                   "select DimensionID from WindowSetStandardGroupToDimension  with (NOLOCK) where groupid = @GroupID", conn);
                            cmd.CommandType = CommandType.Text;

                            SqlParameter pGroupID = new SqlParameter("@GroupID", SqlDbType.UniqueIdentifier);
                            pGroupID.Value = gGroupID;
                            cmd.Parameters.Add(pGroupID);
                        }

                        // CloseConnection closes the connection when the reader is disposed, in
                        // addition to the using around the connection.
                        using (SqlDataReader reader = cmd.ExecuteReader(CommandBehavior.CloseConnection))
                        {
                            while (reader.Read())    // Dimension_ID
                            {
                                // Each DimensionID is added as the raw column value, without
                                // conversion.
                                pGroup.Dimensions.Add(reader["DimensionID"]);
                            }
                        }
                    }
                    catch
                    {
                        // Return whatever dimensions were read before the failure
                    }
                }

                return pGroup;
            }
        }

    }
}
