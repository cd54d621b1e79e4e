/*
 * Gives one brand's local product database (SqlCe or SQLite, reached through the pplusConn
 * connection) its data-access behaviour: teardown, password lookup, reference-brand instances, PK
 * cache filling, preference application and quick-code reads. Reference brands are served by child
 * LocalDataAccess instances that GetReferenceBrandDA creates on first use and caches in
 * m_dicBrandToDA; GetReferencedBrandIDs, GeneratePKCache, LoadOverrideSettingsForReferenceBrands
 * and Dispose all walk that cache. GeneratePKCache fills one shared PKDataCache for the current
 * brand and then recurses into each referenced brand, using a list of finished brand IDs to stop
 * repeats. Most public methods take the shared m_oLocker lock before touching the connection or
 * the preferences list, and the preference methods all hand off to DataAccessStatic.
 */
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Preferences;
using ZALDETIA.CommonLibrary.Security;
using ZALDETIA.LocalDataAccess;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

namespace ZALDETIA.ParadigmPlus.Data
{
    public partial class LocalDataAccess : IAppDataAccess
    {
        #region IDispose methods
        /// <summary>   
        /// Helper method to clean up all managed and unmanaged resources.
        /// </summary>   
        protected override void Dispose(bool disposing)
        {
            // Only the managed branch does any work; a call with disposing false releases nothing
            // here.
            if (disposing)
            {
                // Teardown takes the same lock as the public query and preference methods, so a
                // call already running on another thread finishes before its caches and connection
                // go away.
                lock (m_oLocker)
                {
                    m_oPKDataCache = null;
                    m_oQuote = null;
                    if (m_oAttributeTableThreeAttrKey != null) { m_oAttributeTableThreeAttrKey.Dispose(); }
                    if (m_oAttributeTableTwoAttrKey != null) { m_oAttributeTableTwoAttrKey.Dispose(); }
                    // The translator is disposed and then nulled, so the null check keeps a second
                    // Dispose call from reaching it again.
                    if (m_oTranslator != null)
                    {
                        m_oTranslator.Dispose();
                        m_oTranslator = null;
                    }

                    // clear out product groups from memory so there are no stale items from the last release subscribed to.
                    if (m_ProductGroups != null)
                    {
                        // Clear empties the list object itself before the field is dropped, while
                        // the by-name lookup is only dereferenced.
                        m_ProductGroups.Clear();
                        m_ProductGroups = null;
                        m_ProductGroupsByName = null;
                    }

                    if (m_oTreeNodeAltDescriptions != null)
                    {
                        m_oTreeNodeAltDescriptions = null;
                    }

                    if (m_oWSAltDescriptions != null)
                    {
                        m_oWSAltDescriptions = null;
                    }

                    // Opens a trace scope that EndDebugTrace closes after every resource below has
                    // been released.
                    DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "Dispose");

                    // These two caches are disposed and nulled; the caches on the following lines
                    // are disposed but their fields keep their references.
                    if (oCache != null) { oCache.Dispose(); oCache = null; }
                    if (oParametricCache != null) { oParametricCache.Dispose(); oParametricCache = null; }
                    if (m_TemplatedWindowCache != null){ m_TemplatedWindowCache.Dispose();}
                    if (m_LimValCache != null) { m_LimValCache.Dispose(); }
                    if (m_CallSizeCache != null) { m_CallSizeCache.Dispose(); }
                    if (m_WindowsetCallSizeCache != null) { m_WindowsetCallSizeCache.Dispose(); }
                    if (m_ExtraCallSizeCache != null) { m_ExtraCallSizeCache.Dispose(); }
                    if (m_OffsetCache != null) { m_OffsetCache.Dispose(); }
                    if (m_VMullCache != null) { m_VMullCache.Dispose(); }
                    if (m_HMullCache != null) { m_HMullCache.Dispose(); }
                    if (m_WrapQACache != null) { m_WrapQACache.Dispose(); }
                    if (m_WindowSetCache != null) { m_WindowSetCache.Dispose(); }
                    if (libraryobject != null) { libraryobject.Dispose(); libraryobject = null; }
                    // pplusConn is the connection every query in this class hands to
                    // DBFactory.GetCommand, so after this line those methods cannot run on this
                    // instance.
                    if (pplusConn != null) { pplusConn.Dispose(); pplusConn = null; }
                    if (moClassFactory != null) { moClassFactory = null; }
                    if (m_dicBrandToDA != null)
                    {
                        // Each entry is a child instance built by GetReferenceBrandDA with its own
                        // connection and caches, so disposing the parent cascades into every
                        // reference brand it has opened.
                        foreach (IAppDataAccess oDataAccess in m_dicBrandToDA.Values)
                        {
                            oDataAccess.Dispose();
                        }
                        // Dropping the dictionary means a later GetReferenceBrandDA call would
                        // build a fresh one rather than return a disposed child.
                        m_dicBrandToDA = null;
                    }

					DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
				}
            }
        }
        #endregion

        #region "Version Specific Settings"       
        /// <summary>
        /// Simple method to encapsulate the goal of bringing out many different operating database back end password implementations
        /// together under the same umbrella. Each possible back end data source encryption protocol then could evolve as needed.
        /// </summary>
        /// <param name="dbPath"></param>
        /// <returns></returns>
        private string GetLocalDBPassword(string dbPath)
        {
            // Stays null for any provider other than SqlCe and SQLite; the result is passed as the
            // database password when a reference brand is initialized.
            string password = null;
            switch (m_ProviderType)
            {
                // For SqlCe the password is fixed and does not depend on dbPath.
                case DataProviderType.SqlCe:
                    // currently, the same static password is used for all customers and all versions.
                    password = "<local-db-password>";
                    break;
                // For SQLite the password is read from a key file in the given folder.
                case DataProviderType.SQLite:
                    password = GetLocalDBPasswordForSQLLite(dbPath);
                    break;
                default:
                    break;
            }

            return password;
        }
        #endregion

        #region "Public support information"
        /// <summary>
        /// Returns an empty string when PKInfo.dat does not exist in dbPath, otherwise the
        /// decrypted contents of that file.
        /// </summary>
        private string GetLocalDBPasswordForSQLLite(string dbPath)
        {
            string key = string.Empty;
            // Built by plain concatenation with a backslash, so a dbPath of C:\data gives
            // C:\data\PKInfo.dat.
            var pKInfoPath = dbPath + "\\PKInfo.dat";

            if (File.Exists(pKInfoPath))
            {
                // The Encryption key comes from m_btPKDatKey read as UTF-8 text and passed through
                // XOREncryptorDecryptor.EncryptDecrypt; that object then decrypts the file at
                // pKInfoPath.
                var oDecrypter = new Encryption(XOREncryptorDecryptor.EncryptDecrypt(Encoding.UTF8.GetString(m_btPKDatKey)));
                key = oDecrypter.Decrypt(pKInfoPath);
            }

            return key;
        }

        
        /// <summary>
        /// Returns the data access for a reference brand, building and initializing it on the first
        /// request and caching it by brand ID, so later calls and Dispose reach the same instance.
        /// </summary>
        private IAppDataAccess GetReferenceBrandDA(int brandID)
        {
            if (m_dicBrandToDA == null)
            {
                // Capacity is the number of brand init entries, or 0 when that list is null.
                m_dicBrandToDA = new Dictionary<int, IAppDataAccess>(m_oBrandInitList == null ? 0 : m_oBrandInitList.Count);
            }

            IAppDataAccess oReference = null;
            if (!m_dicBrandToDA.TryGetValue(brandID, out oReference))
            {
                BrandDataAccessInitialization oInit = null;
                if (m_oBrandInitList != null)
                {
                    oInit = m_oBrandInitList.Find(oItem => oItem.BrandID == brandID);
                }

                // A brand qualifies only if it has an entry in m_oBrandInitList and also appears
                // in BrandDependencies; for example brand 7 with an init entry but no dependency
                // row is rejected below.
                bool bIsReference = oInit != null;
                if (bIsReference)
                {
                    bIsReference = GetReferencedBrandIDs().Contains(brandID);
                }

                if (!bIsReference)
                {
                    // Nothing is cached before this throw, so a later request for the same brand
                    // repeats the whole check.
                    throw new ApplicationException("The requested brand ID " + brandID.ToString()
                        + " is not a valid reference brand. Ensure the reference brand is active,"
                        + " has been released, and is listed as a dependency of the current brand ID "
                        + CurrentBrandID.ToString() + ".");
                }

                // Only the DesignPoint, TabletBrabeRen and WebAPI entries of the parent's property
                // bag reach the child; any other keys are not passed on.
                Hashtable ahProperties = new Hashtable();
                if (m_ahPropertyBag != null && m_ahPropertyBag.ContainsKey("DesignPoint"))
                {
                    ahProperties.Add("DesignPoint", m_ahPropertyBag["DesignPoint"]);
                }
                if (m_ahPropertyBag != null && m_ahPropertyBag.ContainsKey("TabletBrabeRen"))
                {
                    ahProperties.Add("TabletBrabeRen", m_ahPropertyBag["TabletBrabeRen"]);
                }
                if (m_ahPropertyBag != null && m_ahPropertyBag.ContainsKey("WebAPI"))
                {
                    ahProperties.Add("WebAPI", m_ahPropertyBag["WebAPI"]);
                }

                // The child gets its own configuration object built from the parent's
                // configuration and the reference brand ID.
                ParadigmPlusAppConfig oRefAppConfig = new ParadigmPlusAppConfig(m_oAppConfig, brandID);

                // oNew and oReference point at the same new instance; oNew is used where the class
                // type is needed.
                LocalDataAccess oNew = new LocalDataAccess();
                oReference = oNew;
                // WorkingPath must be set before Initialize, because the password argument in the
                // call below is computed from oReference.WorkingPath.
                oReference.WorkingPath = oInit.WorkingPath;

                // Database strings, preferences, quote, pricing lists and paths come from the
                // brand's init entry, while the user, dates, user and back-end types, filter
                // rules, web context and custom setup charge name come from this parent instance.
                oNew.Initialize(  //Initialize to connect to first Database
                 oInit.PPDatabaseString, oInit.Preferences, oInit.CPDatabaseString, sSecurityXML,
                 moClassFactory, oUser, oInit.Client, ppl, oInit.PKDataMethod, oRefAppConfig, oInit.PKVersion,
                 ahProperties, dtEffectiveDate, m_dtMarkupDate, m_bEnableTranslator, oInit.Quote,
                 m_lBrands, oInit.BrandID, m_eUserType, m_eBackendType, m_oAppConfig.PKCustomSetupChargeName, null, null,
                 oInit.Discounts, oInit.Promotions, oInit.AppliedPromotions, oInit.Warranties, m_oProductGroupHelper.CompareDate,
                 m_oBrandInitList, GetLocalDBPassword(oReference.WorkingPath), CentralizedProductFilterRules, m_eWebContext);
                // After Initialize, the child takes the parent's debug mode, paths and pricing
                // version, except PKPath, PKMDBPath and ConfiguratorImagesPath, which come from
                // the brand's init entry.
                oReference.DebugMode = DebugMode;
                oReference.OperatingPath = OperatingPath;
                oReference.AppDomainPrivatePath = AppDomainPrivatePath;
                // The child is given the parent's current PK data cache object rather than a cache
                // of its own.
                oReference.PKDataCache = m_oPKDataCache;
                oReference.PricingVersion = PricingVersion;
                oReference.AppPath = AppPath;
                oReference.AppMDBPath = AppMDBPath;
                oReference.AppImagesPath = AppImagesPath;
                oReference.ConfiguratorPath = ConfiguratorPath;
                oReference.PKPath = oInit.PKPath;
                ////The reference brand object doesn't get a valid PKMDBPath on its own,
                ////product initialization sets it only for the first brand, leaving it null on reference brands.
                ////For custom warranties, the PKMDBPath is copied here to support it.
                oReference.PKMDBPath = oInit.PKMDBPath;
                oReference.InSunRoomConfigurator = InSunRoomConfigurator;
                oNew.DLLList = DLLList;
                // UseRaptorDB and DLLList are copied only here, so changing them on the parent
                // later does not reach children that already exist.
                oNew.UseRaptorDB = UseRaptorDB;
                oReference.ConfiguratorImagesPath = oInit.ConfiguratorImagesPath;
                // The instance is cached only once setup is complete; if Initialize throws, no
                // entry is added.
                m_dicBrandToDA.Add(brandID, oReference);
            }

            return oReference;
        }

        /// <summary>
        /// Touches only reference-brand instances that GetReferenceBrandDA has already created;
        /// brands not yet requested get their settings when they are built.
        /// </summary>
        private void LoadOverrideSettingsForReferenceBrands()
        {
            if(m_dicBrandToDA == null)
            {
                return;
            }
            // The loop casts each entry to LocalDataAccess, which holds because
            // GetReferenceBrandDA only adds LocalDataAccess instances.
            foreach (LocalDataAccess oDataAccess in m_dicBrandToDA.Values)
            {
                // Children whose configuration already has the parent's loaded brand are skipped;
                // the others receive a copy of the parent's configuration, and the step then
                // repeats inside that child's own reference brands.
                if(oDataAccess.m_oAppConfig.LoadedBrandID != m_oAppConfig.LoadedBrandID)
                {
                    oDataAccess.m_oAppConfig.CopyAndAddReferenceBrand(m_oAppConfig, oDataAccess.CurrentBrandID);
                    oDataAccess.LoadOverrideSettingsForReferenceBrands();
                }
            }
        }

        public void LoadBrandConfigurationFile()
        {
            lock (m_oLocker)
            {
                // Loading happens only when the configured brand differs from CurrentBrandID, so a
                // second call for the same brand does nothing.
                if (m_oAppConfig.LoadedBrandID != CurrentBrandID)
                {
                    m_oAppConfig.LoadConfigurationFile(CurrentBrandID);
                    LoadOverrideSettingsForReferenceBrands();
                }
            }
        }

        /// <summary>
        /// Reads BrandDependencies once and keeps the list for the life of the instance, so rows
        /// added later are not seen; schemas before FortyThree give an empty list.
        /// </summary>
        public List<int> GetReferencedBrandIDs()
        {
            if (m_oReferencedBrandIDs == null)
            {
                if (m_eCurrentSchemaVersion >= DBSchemaVersions.FortyThree)
                {
                    string sql = "select ReferencedBrandID from BrandDependencies";

                    using (DbCommand cmd = DBFactory.GetCommand(m_ProviderType, sql, pplusConn))
                    {
                        using (DbDataReader oReader = cmd.ExecuteReader())
                        {
                            // The list is created only after the reader opens, so a failing query
                            // leaves the field null and the next call tries again.
                            m_oReferencedBrandIDs = new List<int>();
                            while (oReader.Read())
                            {
                                m_oReferencedBrandIDs.Add(oReader.GetInt32(0));
                            }
                        }
                    }
                }
                // Guarantees a non-null result for old schemas, so callers such as
                // GetReferenceBrandDA and GeneratePKCache can call Contains or iterate without a
                // null check.
                if (m_oReferencedBrandIDs == null)
                {
                    m_oReferencedBrandIDs = new List<int>(0);
                }
            }

            // The cached list itself is returned, so a caller that changes it changes what every
            // later call sees.
            return m_oReferencedBrandIDs;
        }

        /// <summary>
        /// Fills the shared cache for this brand, then for each referenced brand not yet in
        /// alreadyCached; for example, if brand 1 references 2 and 2 references 1, brand 1 adds
        /// itself, brand 2 adds itself, sees 1 already listed and stops.
        /// </summary>
        public void GeneratePKCache(PKDataCache cache, List<PKDLLTypes> exclusions,
            PKDLLInfoByVersionList dllList, List<int> alreadyCached)
        {

            // PKDataCache and CreatingPKCache stay set for this brand's pass and are reset before
            // the recursion below, so each child sets its own.
            PKDataCache = cache;
            CreatingPKCache = true;

            // Only DLLs belonging to the current brand are visited, and any whose type appears in
            // exclusions are skipped.
            foreach (PKDLLInfoByVersion dll in dllList.GetBrandSpecificPKDLLInfo(CurrentBrandID))
            {
                if (!exclusions.Contains(dll.PKDLLType))
                {
                    switch (dll.PKDLLType)
                    {
                        case PKDLLTypes.GrilleApp:
                            try
                            {
                                // A limit of 0 loads every grille app; otherwise only IDs already
                                // present in the brand cache are reloaded.
                                if ((cache.GrilleAppLimit == 0) || cache.BrandCache[dll.BrandID].GrilleAppCacheClass.ContainsKey(dll.ID))
                                {
                                    AGrilleApp oGA = (AGrilleApp)GetGrilleApp(dll.ID, -1, -1);
                                    // An entry already in the cache is re-added with hit value -1,
                                    // while a new one takes the current grille-app MRU number from
                                    // m_oPKDataCache.
                                    int hitValue = cache.BrandCache[dll.BrandID].GrilleAppCacheClass.ContainsKey(dll.ID) ? -1 : m_oPKDataCache.CurrentGrilleAppMRUNumber;

                                    cache.BrandCache.AddGrilleAppClass(dll.BrandID, dll.ID, hitValue, oGA);
                                    DataAccessStatic.LogPKCacheClassAdd(dll.PKDLLType, dll.ID.ToString(),
                                    oGA, m_oAppConfig, m_iCurrentBrandID, cache.BrandCache[dll.BrandID].GrilleAppCacheClass[dll.ID].MRUNumber);
                                }
                            }
                            catch (Exception exc)
                            {
                                DataAccessStatic.WritePKCacheError(dll, exc, m_oAppConfig);
                            }
                            break;
                        case PKDLLTypes.GrillePattern:
                            try
                            {
                                // Same rule as grille apps: limit 0 loads everything, otherwise
                                // only IDs already cached are refreshed, with -1 for existing
                                // entries.
                                if ((cache.GrillePatternLimit == 0) || cache.BrandCache[dll.BrandID].GrillePatternCacheClass.ContainsKey(dll.ID))
                                {
                                    AGrillePattern oGP = (AGrillePattern)GetGrillePattern(dll.ID, -1, -1);
                                    int hitValue = cache.BrandCache[dll.BrandID].GrillePatternCacheClass.ContainsKey(dll.ID) ? -1 : m_oPKDataCache.CurrentGrillePatternMRUNumber;

                                    cache.BrandCache.AddGrillePatternClass(dll.BrandID, dll.ID, hitValue, oGP);
                                    DataAccessStatic.LogPKCacheClassAdd(dll.PKDLLType, dll.ID.ToString(),
                                    oGP, m_oAppConfig, m_iCurrentBrandID, cache.BrandCache[dll.BrandID].GrillePatternCacheClass[dll.ID].MRUNumber);
                                }
                            }
                            catch (Exception exc)
                            {
                                DataAccessStatic.WritePKCacheError(dll, exc, m_oAppConfig);
                            }
                            break;
                        case PKDLLTypes.Window:
                            try
                            {
                                if ((cache.WindowLimit == 0) || cache.BrandCache[dll.BrandID].WindowCacheClass.ContainsKey(dll.ID))
                                {
                                    // The window returned by GetWindow is cloned before storing,
                                    // and an existing entry gets -1 while a new one gets the
                                    // current window MRU number.
                                    if (cache.BrandCache[dll.BrandID].WindowCacheClass.ContainsKey(dll.ID))
                                    {
                                        cache.BrandCache.AddWindowClass(dll.BrandID, dll.ID, -1, (AWindow)((AWindow)GetWindow(dll.ID)).Clone());
                                    }
                                    else
                                    {
                                        cache.BrandCache.AddWindowClass(dll.BrandID, dll.ID,
                                        m_oPKDataCache.CurrentWindowMRUNumber, (AWindow)((AWindow)GetWindow(dll.ID)).Clone());
                                    }

                                    DataAccessStatic.LogPKCacheClassAdd(dll.PKDLLType, dll.ID.ToString(),
                                        cache.BrandCache[dll.BrandID].WindowCacheClass[dll.ID].Window,
                                        m_oAppConfig, m_iCurrentBrandID, cache.BrandCache[dll.BrandID].WindowCacheClass[dll.ID].MRUNumber);
                                }
                            }
                            catch (Exception exc)
                            {
                                DataAccessStatic.WritePKCacheError(dll, exc, m_oAppConfig);
                            }
                            break;
                        case PKDLLTypes.Windowset:
                            try
                            {
                                // Windowsets have no limit check: every non-excluded windowset is
                                // loaded and logged with MRU -1.
                                cache.BrandCache.AddWindowsetClass(dll.BrandID, dll.ID, (AWindowset)GetWindowSet(dll.ID, false));
                                DataAccessStatic.LogPKCacheClassAdd(dll.PKDLLType, dll.ID.ToString(),
                                    cache.BrandCache[dll.BrandID].WindowSetCacheClass[dll.ID], m_oAppConfig, m_iCurrentBrandID, -1);
                            }
                            catch (Exception exc)
                            {
                                DataAccessStatic.WritePKCacheError(dll, exc, m_oAppConfig);
                            }
                            break;
                        case PKDLLTypes.Wrapping:
                            try
                            {
                                // Only the WrappingDLL of the loaded mull window group is cached
                                // under this ID.
                                AMullWindowGroup mg1 = (AMullWindowGroup)GetMullWindowGroup(dll.ID, -1, -1);
                                cache.BrandCache.AddWrappingClass(dll.BrandID, dll.ID, mg1.WrappingDLL);
                                DataAccessStatic.LogPKCacheClassAdd(dll.PKDLLType, dll.ID.ToString(),
                                    cache.BrandCache[dll.BrandID].WrappingCacheClass[dll.ID], m_oAppConfig, m_iCurrentBrandID, -1);
                            }
                            catch (Exception exc)
                            {
                                DataAccessStatic.WritePKCacheError(dll, exc, m_oAppConfig);
                            }
                            break;
                        case PKDLLTypes.PKLibrary:
                            try
                            {
                                if ((cache.PKLibraryLimit == 0) || cache.BrandCache[dll.BrandID].PKLibraryCacheClass.ContainsKey(dll.ID))
                                {
                                    // Here an existing ID gets the current PK library MRU number
                                    // and any other case keeps -1.
                                    int startMRUNumber = -1;
                                    if (cache.BrandCache[dll.BrandID].PKLibraryCacheClass.ContainsKey(dll.ID))
                                    {
                                        startMRUNumber = m_oPKDataCache.CurrentPKLibraryMRUNumber;
                                    }

                                    // Iterates the class names already recorded under this library
                                    // ID and reloads each one by its stored class name.
                                    foreach (string className in cache.BrandCache[dll.BrandID].PKLibraryCacheClass[dll.ID].Keys)
                                    {
                                        AVSAPKLibrary pkLibrary = (AVSAPKLibrary)GetPKLibrary(dll.ID,
                                            cache.BrandCache[dll.BrandID].PKLibraryCacheClass[dll.ID][className].ClassName);

                                        cache.BrandCache.AddPKLibraryClass(dll.BrandID, dll.ID,
                                            cache.BrandCache[dll.BrandID].PKLibraryCacheClass[dll.ID][className].ClassName,
                                            startMRUNumber, pkLibrary);
                                        DataAccessStatic.LogPKCacheClassAdd(dll.PKDLLType, dll.ID.ToString(),
                                          pkLibrary, m_oAppConfig, m_iCurrentBrandID,
                                          cache.BrandCache[dll.BrandID].PKLibraryCacheClass[dll.ID][className].MRUNumber);
                                    }
                                }
                            }
                            catch (Exception exc)
                            {
                                DataAccessStatic.WritePKCacheError(dll, exc, m_oAppConfig);
                            }
                            break;
                        default:
                            break;
                    }
                }
            }

            // Reset before any reference brand is visited.
            CreatingPKCache = false;
            PKDataCache = null;

            // The current brand is recorded before the references are walked, which is what stops
            // a cycle from coming back to it.
            alreadyCached.Add(CurrentBrandID);
            foreach (int brand in GetReferencedBrandIDs())
            {
                if (!alreadyCached.Contains(brand))
                {
                    // GetReferenceBrandDA throws for a brand that lacks a valid init entry; unlike
                    // per-DLL errors that exception is not caught here and ends the remaining
                    // walk.
                    IAppDataAccess oDA = GetReferenceBrandDA(brand);
                    if (oDA != null)
                    {
                        oDA.GeneratePKCache(cache, exclusions, dllList, alreadyCached);
                    }
                }
            }
        }
        #endregion

        #region Public Object access
        /// <summary>
        /// Returns Guid.Empty for every workstation ID.
        /// </summary>
        [Obsolete]
        public Guid GetWorkStationBranch(int WorkStationID)
        {
            return Guid.Empty;
        }

        /// <summary>
        /// Returns a boxed integer 0 for every workstation ID.
        /// </summary>
        public object GetWorkStationBranchV2(int WorkStationID)
        {
            return 0;
        }

        #endregion

        #region PLUS 7 Additions

        /// <summary>
        /// Children read this value only when GetReferenceBrandDA creates them.
        /// </summary>
        public bool UseRaptorDB
        {
            get { return m_bUseRaptorDB; }
            set { m_bUseRaptorDB = value; }
        }

        /// <summary>
        /// Null once Dispose has run.
        /// </summary>
        public IASIClassFactory ClassFactory
        {
            get { return moClassFactory; }
        }

        #endregion

        #region Preferences
        /// <summary>
        /// Queries the connection on every call with no caching here;
        /// ApplyWindowAndGrillePreference calls it inside the lock each time.
        /// </summary>
        public int GetGrilleQuestionGroupOrder()
        {
            return DataAccessStaticPublic.GetGrilleQuestionGroupOrder(pplusConn, false, m_eCurrentSchemaVersion);
        }
        /// <summary>
        /// Process available window and grille preferences based on user-defined preferences that have been set with the SetPreferences method.
        /// </summary>
        /// <param name="windowOrWindowGroup">A reference to the window or window group object which is having preferences applied on top of it.</param>
        /// <param name="windowPrefsUsed">An 'out' value that is set by processing a preference rule group - value represents the effect that was acheived for that rule.</param>
        /// <param name="grillePrefsUsed">An 'out' value that is set by processing a preference rule group - value represents the effect that was acheived for that rule.</param>
        /// <param name="setPreferenceForStacking">True if you want to set preference for stacking. This is a win app specific preference</param>
        public void ApplyWindowAndGrillePreference(object windowOrWindowGroup, ref int WindowPrefsUsed, ref int GrillePrefsUsed, bool setPreferenceForStacking)
        {
            lock (m_oLocker)
            {
                DataAccessStatic.ApplyWindowAndGrillePreference(preferences, windowOrWindowGroup, ref WindowPrefsUsed, ref GrillePrefsUsed, UserType, GetGrilleQuestionGroupOrder(), false, setPreferenceForStacking);
            }
        }

        /// <summary>
        /// Applies the preferences to the window or window group passed in.
        /// </summary>
        /// <param name="windowOrWindowGroup">The window or window group.</param>
        public void ApplyPreferences(object windowOrWindowGroup)
        {
            // The preference count is kept only to satisfy the helper's ref parameter and is
            // discarded.
            int iWindowPrefsUsed = 0;
            lock (m_oLocker)
            {
                // Applies the current preferences list, passing the full int range as the helper's
                // two bounds.
                DataAccessStatic.ApplyPreferencesHelper(preferences, windowOrWindowGroup, ref iWindowPrefsUsed, int.MinValue, int.MaxValue, false);
            }
        }

        /// <summary>
        /// Process available window preferences based on user-defined preferences that have been set with the SetPreferences method.
        /// </summary>
        /// <param name="windowOrWindowGroup">A reference to the window or window group object which is having preferences applied on top of it.</param>
        /// <param name="windowPrefsUsed">An 'out' value that is set by processing a preference rule group - value represents the effect that was acheived for that rule.</param>
        public void ApplyPreferences(object windowOrWindowGroup, ref int WindowPrefsUsed)
        {
            lock (m_oLocker)
            {
                DataAccessStatic.ApplyPreferencesHelper(preferences, windowOrWindowGroup, ref WindowPrefsUsed, int.MinValue, int.MaxValue, false);
            }
        }

        /// <summary>
        /// Applies the preferences to the wrap passed in for all appropriate wrap cuts.
        /// This will internally use the GrilleType and the LiteCut to sort out the proper
        /// preference settings to use to update the insert properties.
        /// </summary>
        /// <param name="Wrap"></param>
        public void ApplyWrapPreferences(object Wrap)
        {
            // Same as the two-argument overload, with the count discarded.
            int iWrapPrefsUsed = 0;
            ApplyWrapPreferences(Wrap, ref iWrapPrefsUsed);
        }

        /// <summary>
        /// Applies the preferences to the wrap passed in for all appropriate wrap cuts.
        /// This will internally use the GrilleType and the LiteCut to sort out the proper
        /// preference settings to use to update the insert properties.
        /// </summary>
        /// <param name="Wrap"></param>
        /// <param name="WrapPrefsUsed"></param>
        public void ApplyWrapPreferences(object Wrap, ref int WrapPrefsUsed)
        {
            lock (m_oLocker)
            {
                DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "ApplyWrapPreferences");
                // The argument is cast to AMullWindowGroup, so any other object type raises
                // InvalidCastException here.
                DataAccessStatic.ApplyWrapPreferences(preferences, (AMullWindowGroup)Wrap, ref WrapPrefsUsed);
                DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
            }
        }

        /// <summary>
        /// Applies the preferences to the window passed in for all appropriate  grille cuts.
        /// This will internally use the GrilleType and the LiteCut to sort out the proper
        /// preference settings to use to update the insert properties.
        /// </summary>
        /// <param name="oWindow"></param>
        public void ApplyGrillePreferences(object oWindow)
        {
            int iGrillePrefsUsed = 0;
            // The measurement type passed on is whatever UserType currently holds.
            ApplyGrillePreferences(oWindow, Convert.ToInt32(UserType), ref iGrillePrefsUsed);
        }

        /// <summary>
        /// Applies the preferences to the window passed in for all appropriate  grille cuts.
        /// This will internally use the GrilleType and the LiteCut to sort out the proper
        /// preference settings to use to update the insert properties.
        /// </summary>
        /// <param name="oWindow"></param>
        /// <param name="GrillePrefsUsed"></param>
        public void ApplyGrillePreferences(object oWindow, ref int GrillePrefsUsed)
        {
            // Uses the current UserType and reports the count through GrillePrefsUsed.
            ApplyGrillePreferences(oWindow, Convert.ToInt32(UserType), ref GrillePrefsUsed);
        }

        /// <summary>
        /// Applies the preferences to the window passed in for all appropriate
        /// grille cuts.
        /// This will internally use the GrilleType and the LiteCut to sort out the proper
        /// preference settings to use to update the insert properties.
        /// </summary>
        /// <param name="oWindow"></param>
        /// <param name="measurementType"></param>
        public void ApplyGrillePreferences(object oWindow, int measurementType)
        {
            int iGrillePrefsUsed = 0;
            ApplyGrillePreferences(oWindow, measurementType, ref iGrillePrefsUsed);
        }

        /// <summary>
        /// Applies the preferences to the window passed in for all appropriate
        /// grille cuts.
        /// This will internally use the GrilleType and the LiteCut to sort out the proper
        /// preference settings to use to update the insert properties.
        /// </summary>
        /// <param name="oWindow"></param>
        /// <param name="measurmentType"></param>
        /// <param name="GrillePrefsUsed"></param>
        public void ApplyGrillePreferences(object oWindow, int measurmentType, ref int GrillePrefsUsed)
        {
            lock (m_oLocker)
            {
                DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "ApplyGrillePreferences");
                // Stores the given measurement type into UserType, so overloads that read UserType
                // later use it; for example a call with 2 makes a following
                // ApplyGrillePreferences(window) also use 2.
                UserType = (ManufacturerMeasurementTypes)measurmentType;
                // The argument is cast to AWindow, so a window group or other object raises
                // InvalidCastException.
                DataAccessStatic.ApplyGrillePreferences(preferences, (AWindow)oWindow, ref GrillePrefsUsed, false, UserType);
                DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
            }
        }

        public clsPreferencesList GetPreferences(List<int> Brands)
        {
            // Filters the current preferences list by the given brand IDs.
            return preferences.GetByBrandID(Brands, true);
        }

        public void UpdatePreference(int BrandID, string GroupBackendName, string GroupName, string HeaderName, string QuestionName, string AnswerName, string AnswerValue)
        {
            // Edits the answer value inside the current preferences list in place.
            DataAccessStatic.UpdatePreference(preferences, BrandID, GroupBackendName, GroupName, HeaderName, QuestionName, AnswerName, AnswerValue);
        }

        public void GetPreferenceLookupDictionary(out IDictionary<string, clsPreferences> DimensionPreferences, out IDictionary<string, clsPreferences> NonDimensionPreferences)
        {
            // Splits the current preferences into dimension and non-dimension lookups keyed by
            // string.
            AttributeDisplayData.GetPreferenceLookupDictionary(preferences, out DimensionPreferences,
                out NonDimensionPreferences, null);
        }

        public void SetPreferences(ZALDETIA.CommonLibrary.Preferences.clsPreferencesList NewPreferences)
        {
            // Replaces the list reference without taking the lock; each Apply method reads
            // whatever list is set when it runs.
            preferences = NewPreferences;
        }

        public PreferenceGroup GetAttributesForPKTesting()
        {
            // Always throws in local mode.
            throw new NotImplementedException("GetAttributesForPKTesting is not supported for local data access. Use remote mode.");
        }
        #endregion

        #region Lead time code
        /// <summary>
        /// Helper method to return the value of the sql cascade quote lead time column for the given lead time code.
        /// </summary>
        /// <param name="LeadTimeCode"></param>
        /// <returns></returns>
        public int GetLeadTimeCodeValue(string LeadTimeCode)
        {
            lock (m_oLocker)
            {
                // Returns 0 when the BrabeRen database or the code is blank, or when no matching
                // code is found.
                int iLeadTime = 0;
                // Returns 0 when either the BrabeRen database or the code is blank, or when no
                // matching code is found.
                if (!string.IsNullOrWhiteSpace(m_sBrabeRenDB) && !string.IsNullOrWhiteSpace(LeadTimeCode))
                {
                    // The lookup goes through the BrabeRen database named in m_sBrabeRenDB, not
                    // through pplusConn.
                    var oLeadTimeCode = ZALDETIA.LocalDataAccess.clsDataAccessStatic.GetLeadTimeCode(m_sBrabeRenDB, LeadTimeCode);
                    if (oLeadTimeCode != null)
                    {
                        iLeadTime = oLeadTimeCode.LeadTime;
                    }
                }
                return iLeadTime;
            }
        }
        #endregion

        #region CompatibilityDataAccess
        /// <summary>
        /// Not supported for local data access.
        /// </summary>
        /// <param name="WID">The window set iD.</param>
        public ArrayList GetWindowStandardGUIDS(int WID)
        {
            lock (m_oLocker)
            {
                // Always throws; taking the lock does not change the outcome.
                throw new NotImplementedException("GetWindowStandardsGUIDs not implemented in LDA");
            }
        }

        /// <summary>
        /// Helper method to gather a count of inclusions with the specified window set id.
        /// </summary>
        /// <param name="WSID">The windowset id to check inclusions counts for.</param>
        /// <returns>An integer containing the number of inclusions for the specified windowset.</returns>
        public int GetWindowSetInclusionCount(int WSID)
        {
            lock (m_oLocker)
            {
                DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "GetWindowSetInclusionCount");

                int count = 0;

                // The integer ID is written directly into the SQL text; a count query yields a
                // single row.
                string sql = "select count(windowsetid) from Inclusions where windowsetid = " + WSID;

                using (DbCommand cmd = DBFactory.GetCommand(m_ProviderType, sql, pplusConn))
                {
                    cmd.CommandType = CommandType.Text;
                    using (DbDataReader Dr = cmd.ExecuteReader())
                    {
                        // The loop keeps the last value read, which for this single-row count is
                        // the count itself.
                        while (Dr.Read())
                        {
                            count = Dr.GetInt32(0);
                        }
                    }
                }

                DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);

                return count;
            }
        }

        #endregion

        #region AuditLog related methods
        public void AddAuditRecord(string Message)
        {
        }
        #endregion

        /// <summary>
        /// Null becomes an empty string and any other value is sent as its ToString text; for
        /// example an ID of 42 is bound as "42".
        /// </summary>
        private static void AddQuickCodeParameter(DbCommand cmd, string name, object value)
        {
            DbParameter parameter = cmd.CreateParameter();
            parameter.ParameterName = name;
            parameter.Value = value == null ? string.Empty : value.ToString();
            cmd.Parameters.Add(parameter);
        }

        /// <summary>
        /// The code argument must not be null, since its QuickCodeType is read at once; an empty
        /// string comes back when no row matches.
        /// </summary>
        public string GetQuickCodeXML(QuickCode code)
        {
            lock (m_oLocker)
            {
                DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "GetQuickCodeXML");

                string xml = "";

                // Fully configured units are looked up by ID in FullyConfiguredQuickCodes, and
                // every other quick-code type by code in WindowsetStandards.
                if (code.QuickCodeType == QuickCodeTypes.FullyConfiguredUnit)
                {
                    string sql = "";
                    // The compressed XMLComp column is selected only from schema TwentyEight on,
                    // since older databases are read without it.
                    if (m_eCurrentSchemaVersion >= DBSchemaVersions.TwentyEight)
                    {
                        sql = "select XML, XMLComp from FullyConfiguredQuickCodes where ID = @ID";
                    }
                    else
                    {
                        sql = "select XML from FullyConfiguredQuickCodes where ID = @ID";
                    }

                    using (DbCommand cmd = DBFactory.GetCommand(m_ProviderType, sql, pplusConn))
                    {
                        cmd.CommandType = CommandType.Text;
                        AddQuickCodeParameter(cmd, "@ID", code.ID);
                        using (DbDataReader Dr = cmd.ExecuteReader())
                        {
                            if (Dr.Read())
                            {
                                // Plain XML takes priority; the compressed column is unzipped only
                                // when XML is null and the schema has that column.
                                if (Dr["XML"] != DBNull.Value)
                                {
                                    xml = (string)Dr["XML"];
                                }
                                else if (m_eCurrentSchemaVersion >= DBSchemaVersions.TwentyEight &&
                                    Dr["XMLComp"] != DBNull.Value)
                                {
                                    xml = Zip.UnZipData((byte[])Dr["XMLComp"]);
                                }
                            }
                        }
                    }
                }
                else
                {
                    //Else it must be a window.

                    string sql = "select xml from WindowsetStandards where QuickCode = @QuickCode";
                    // Only the first matching row is read.
                    using (DbCommand cmd = DBFactory.GetCommand(m_ProviderType, sql, pplusConn))
                    {
                        cmd.CommandType = CommandType.Text;
                        AddQuickCodeParameter(cmd, "@QuickCode", code.Code);
                        using (DbDataReader Dr = cmd.ExecuteReader())
                        {
                            if (Dr.Read())
                            {
                                xml = (string)Dr["XML"];
                            }
                        }
                    }
                }

                DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);

                return xml;
            }
        }

        /// <summary>
        /// Returns null for a null code, a schema before ThirtyFive, a missing row, or a null or
        /// empty drawing; otherwise a stream over the unzipped bytes.
        /// </summary>
        public Stream GetQuickCodeDrawing(QuickCode code)
        {
            Stream oReturn = null;

            // Tracing starts before the checks and ends after them, so every call path records
            // both ends.
            DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "GetQuickCodeDrawing");
            if (code != null && m_eCurrentSchemaVersion >= DBSchemaVersions.ThirtyFive)
            {
                // The lock is taken only around the query, not around the schema check or the
                // tracing.
                lock (m_oLocker)
                {
                    string sql = "SELECT Drawing FROM FullyConfiguredQuickCodes WHERE ID = @ID";

                    using (DbCommand cmd = DBFactory.GetCommand(m_ProviderType, sql, pplusConn))
                    {
                        cmd.CommandType = CommandType.Text;
                        AddQuickCodeParameter(cmd, "@ID", code.ID);
                        using (DbDataReader oReader = cmd.ExecuteReader())
                        {
                            if (oReader.Read())
                            {
                                if (oReader["Drawing"] != DBNull.Value)
                                {
                                    byte[] czipped = (byte[])oReader["Drawing"];
                                    if (czipped != null && czipped.Length > 0)
                                    {
                                        // A new MemoryStream is returned, and the caller is
                                        // responsible for disposing it.
                                        oReturn = new MemoryStream(Zip.UnZipDataByte(czipped));
                                    }
                                }
                            }
                        }
                    }
                }
            }

            DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);

            return oReturn;
        }
    }
}
