/*
 * Loads the grille apps and grille patterns linked to one window. For each kind it builds a SQL
 * query whose columns and table hints depend on the schema version and remote mode, then reads it
 * row by row. Each row is either cloned from a per-brand PK data cache or created fresh from the
 * reader, and then gets a product group filter type from up to four legacy and centralized checks
 * that share and overwrite one ProductGroupKey. After the reader closes, a second pass loads
 * questions. Cached objects get only product group data, and uncached ones are loaded through a
 * stored-procedure call, an embedded resource or database initialisation, depending on
 * PKDataMethod. New objects are then added to the cache, hit and miss counters change, and
 * least-recently-used eviction runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.ProductGroups;
using ZALDETIA.CommonLibrary.CentralizedProductFiltering;

namespace ZALDETIA.ParadigmPlus.Data
{
    internal static partial class DataAccessStatic
    {
        /// <summary>
        /// Returns the grille apps linked to window WID, in GrilleAppOrder order, each with
        /// FilterType set and Visible true. WID is the only value bound into the SQL; WSID only
        /// reaches product group keys and question loading. Several arguments mirror members of
        /// DataAccess, but DataAccess is still read for CurrentBrandID, CreatingPKCache and
        /// ProductGroups, so callers must pass values that agree with it. An exception from the
        /// query, a question loader or an unknown PKDataMethod propagates, and no partial list is
        /// returned.
        /// </summary>
        internal static GrilleAppList GetWindowGrilleApps(int WID,        // Window ID for Grille Apps
                                                          int WSID,       // Window Set ID for Grille Apps
                                                          bool bUseProductGroups,
                                                          ProductGroupKey oProductGroupKey,
                                                          ParadigmPlusAppConfig AppConfig,
                                                          DBSchemaVersions SchemaVersion,

                                                // Some properties that cannot be extracted from the DataAccess argument. /////////////////////////////////////
                                                          LinkedObjectsForProductGroupsFlags UsedProductGroupObjectFilterTypes,    // DataAccess.UsedProductGroupObjectFilterTypes
                                                          PKDataCache PKDataCache,                                                 // DataAccess.PKDataCache
                                                          IDataAccess DataAccess,                                                  // This: PARAMETER ADDED DURING REFACTORING
                                                          IDbConnection Connection,                                                // DataAccess.Connection
                                                          bool EnableTranslator,                                                   // DataAccess.EnableTranslator
                                                          Translator Translator,                                                   // DataAccess.Translator
                                                          bool RemoteMode,                                                         // DataAccess.RemoteMode
                                                          ConfigNameValue ConfigNameValues,                                        // DataAccess.ConfigNameValues
                                                          string UserSecurityXML,                                                  // DataAccess.UserSecurityXML
                                                          ClientInfo ClientInfo,                                                   // DataAccess.ClientInfo
                                                          ParadigmPerformanceList PerformanceData,                                 // DataAccess.PerformanceData
                                                          Hashtable PropertyBag,                                                   // DataAccess.PropertyBag
                                                          clsProductGroupsHelper ProductGroupHelper,                               // DataAccess.ProductGroupHelper
                                                          Guid ClientID,                                                           // This: PARAMETER ADDED DURING REFACTORING
                                                          string BusinessSegmentCode,                                              // This: PARAMETER ADDED DURING REFACTORING
                                                          PKDataMethods PKDataMethod,                                              // This: PARAMETER ADDED DURING REFACTORING
                                                          DataProviderType? LocalDataProviderType,                                 // This: PARAMETER ADDED DURING REFACTORING
                                                          CentralizedProductFilterRuleSet cpfRuleSets)                             // This: PARAMETER ADDED DURING REFACTORING
        {
            // Filled in reader order with cached and uncached items interleaved, so the result
            // keeps the query's ORDER BY no matter which rows were cache hits.
            GrilleAppList retGrilleApps = new GrilleAppList();

            // Do not perform shared initialization of grille apps/questions/answers component objects of the grille app or window grille app.
            // Do not use the client data cache, ever.

            bool bDoNotCacheComponents = (AppConfig != null) && AppConfig.WindowGrilleAppsAndGrillePatternsContainGenericObjects;

            // Base column list. Optional columns are appended by schema version, which is why
            // CreateGrilleAppFromDataReader also receives SchemaVersion and reads only the columns
            // that exist.
            string strSQLGrilleAppInfo = "SELECT GA.GAI,GA.DisplayName,GA.BarThickness,GA.ExteriorOffset,GA.InteriorOffset,GA.InternalOffset,GA.LightSpeedOffsetHead,GA.LightSpeedOffsetSide,GA.MinDistance,GA.TDL,GA.Moniker,GA.GrilleAppOrder";

            if (SchemaVersion >= DBSchemaVersions.PK30_5)
            {
                strSQLGrilleAppInfo += ",GA.helpimage,GA.HelpDescription";
            }

            // Hover text is aliased HoverText. Because the join added below is a LEFT JOIN, an app
            // with no hover row still comes back, with a null HoverText.
            if (SchemaVersion >= DBSchemaVersions.PK70)
            {
                strSQLGrilleAppInfo += ",GAAH.Text AS HoverText ";
            }

            // The parentheses wrap the inner join so that the optional hover LEFT JOIN attaches to
            // its result. With RemoteMode false and a schema below PK70, the tail reads "FROM (
            // GrilleApp GA INNER JOIN GrilleAppToWindow ON GA.GAI = GrilleAppToWindow.GAI) WHERE
            // GrilleAppToWindow.WindowID = @WindowID ORDER BY grilleapporder".
            strSQLGrilleAppInfo += " FROM ( " +
                                "GrilleApp GA ";

            // Query Optimizer HINT
            if (RemoteMode)
            {
                // In remote mode a NOLOCK table hint follows each table name, before the next join
                // keyword. Without remote mode the query carries no hints.
                strSQLGrilleAppInfo += "WITH (NOLOCK) ";
            }
            // Query Optimizer HINT

            strSQLGrilleAppInfo += "INNER JOIN GrilleAppToWindow ";

            // Query Optimizer HINT
            if (RemoteMode)
            {
                strSQLGrilleAppInfo += "WITH (NOLOCK) ";
            }
            // Query Optimizer HINT

            strSQLGrilleAppInfo += "ON GA.GAI = GrilleAppToWindow.GAI)";

            if (SchemaVersion >= DBSchemaVersions.PK70)
            {
                // Hover rows are matched by AnswerID equal to the grille app's GAI. The hint goes
                // after the alias, as for the other two tables.
                strSQLGrilleAppInfo += " LEFT JOIN GrilleAppTypeAnswerHoverData GAAH";
                if (RemoteMode)
                {
                    strSQLGrilleAppInfo += " WITH (NOLOCK) ";
                }
                strSQLGrilleAppInfo += " ON GA.GAI=GAAH.AnswerID ";
            }
            // The window ID is the only parameter. Every other fragment is a fixed string chosen
            // by schema version or remote mode, so no caller value is concatenated into the text.
            strSQLGrilleAppInfo += " WHERE GrilleAppToWindow.WindowID = @WindowID ORDER BY grilleapporder";

            // Do the work like this to minimize the work done if the processing in this method doesn't involve product groups!
            bool bUsingWindowGrilleAppPGFilters = bUseProductGroups && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.Grille_Apps_in_Windows_Filtering_Restrictions, UsedProductGroupObjectFilterTypes);
            // The legacy flags need both bUseProductGroups and the matching flag in
            // UsedProductGroupObjectFilterTypes. They are computed once, so the per-row loop only
            // tests booleans.
            bool bUsingGrilleAppPGFilters = bUseProductGroups && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.Grille_Apps, UsedProductGroupObjectFilterTypes);
            // The centralized flags ignore bUseProductGroups. They depend only on a non-empty
            // cpfRuleSets whose own UsedFilterTypes contain the matching flag, so a null or empty
            // rule set turns both off.
            bool bUsingCentralizedPGFilteringForWGA = cpfRuleSets != null && cpfRuleSets.Count > 0 && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.Grille_Apps_in_Windows_Centralized, cpfRuleSets.UsedFilterTypes);
            bool bUsingCentralizedPGFilteringForGA = cpfRuleSets != null && cpfRuleSets.Count > 0 && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.Grille_Apps_Centralized, cpfRuleSets.UsedFilterTypes);

            if (bUsingCentralizedPGFilteringForWGA || bUsingCentralizedPGFilteringForGA)
            {
                // Runs once per call, and only when a centralized check will run. Both arguments
                // are passed by ref, so the per-row checks use whatever rule set and key this call
                // leaves behind.
                BuildProductFilterRulesHash(ref cpfRuleSets, ref oProductGroupKey);
            }
            // Do the work like this to minimize the work done if the processing in this method doesn't involve product groups!

            PKCachedData entry = null;

            if (!bDoNotCacheComponents)
            {
                // The cache entry is per brand, looked up by DataAccess.CurrentBrandID. It stays
                // null when components are not cached, and a null entry disables hits, cache
                // writes and eviction below.
                entry = GetPKDataCache(PKDataCache, DataAccess.CurrentBrandID);
            }

            // Rows are split between these two lists so the second pass knows which objects came
            // from the cache and which still need their questions loaded.
            List<AGrilleApp> cachedGrilleAppList = new List<AGrilleApp>();
            List<AGrilleApp> notCachedGrilleAppList = new List<AGrilleApp>();

            // The command and reader are disposed by using blocks. Question loading happens only
            // after the reader is disposed, and the SP question loader receives this same
            // Connection.
            using (IDbCommand Command = Connection.CreateCommand())
            {
                Command.CommandText = strSQLGrilleAppInfo;
                Command.CommandType = CommandType.Text;
                IDbDataParameter p1 = Command.CreateParameter();
                p1.ParameterName = "@WindowID";
                p1.DbType = DbType.Int32;
                p1.Value = WID;
                Command.Parameters.Add(p1);

                using (IDataReader DataReader = Command.ExecuteReader())
                {
                    while (DataReader.Read())
                    {
                        int GAI = Convert.ToInt32(DataReader["GAI"]);

                        // A hit needs a cache entry holding this GAI and never happens while the
                        // PK cache is being created. During cache creation every app is therefore
                        // read fresh from the row.
                        bool bGrilleAppDataCached = !DataAccess.CreatingPKCache && (entry != null) && entry.GrilleAppCacheClass.ContainsClass(GAI);

                        AGrilleApp oGrilleApp = null;

                        if (bGrilleAppDataCached)
                        {
                            // Use the cached data.
                            oGrilleApp = entry.GrilleAppCacheClass[GAI].GrilleApp.Clone(DataAccess);
                            // On a hit the object is a clone made with this DataAccess. The hit
                            // counter rises and the cache item's MRUNumber is set to the cache's
                            // current grille app MRU number.
                            PKDataCache.GrilleAppHits++;
                            entry.GrilleAppCacheClass[GAI].MRUNumber = PKDataCache.CurrentGrilleAppMRUNumber;
                            // The hit log receives the refreshed MRU number. The miss log below
                            // receives none and is written only when a cache entry exists.
                            LogPKCacheHitOrMiss(PKDLLTypes.GrilleApp, GAI.ToString(), true, oGrilleApp, AppConfig, DataAccess.CreatingPKCache, DataAccess.CurrentBrandID, PKDataCache.PKCacheUsedExclusions, entry.GrilleAppCacheClass[GAI].MRUNumber);
                        }
                        else
                        {
                            // Instantiate the grille app, but do not allocate the child objects (to save memory).
                            oGrilleApp = CreateGrilleAppFromDataReader(GAI, DataReader, bDoNotCacheComponents, SchemaVersion, DataAccess, EnableTranslator, Translator, true);
                            // A miss is logged here only when caching is active for this call. The
                            // miss counter itself is updated later, in the second pass, and only
                            // if its own conditions hold.
                            if (entry != null)
                            {
                                LogPKCacheHitOrMiss(PKDLLTypes.GrilleApp, Convert.ToString(GAI), false, oGrilleApp, AppConfig, DataAccess.CreatingPKCache, DataAccess.CurrentBrandID, PKDataCache.PKCacheUsedExclusions);
                            }
                        }

                        // Fill Grille App Properties ///////////////////////////////////////
                        FillGrilleAppProperties(oGrilleApp, (IAppDataAccess)DataAccess);
                        /////////////////////////////////////////////////////////////////////

                        FilteringTypes gaFilterType = FilteringTypes.None;

                        // Do the work like this to minimize the work done if the processing in this method doesn't involve product groups!
                        oGrilleApp.ActiveProductGroup = null;

                        // Precedence: the window-specific legacy filter runs first, and the
                        // general grille app filter runs only if that left None. When enabled, the
                        // centralized grille app check overwrites either result, and the
                        // centralized window check runs last if the result is None or Independent.
                        // For example, if the legacy window filter gives Independent, centralized
                        // GA is off and centralized WGA is on, the WGA rule result replaces
                        // Independent. Each step calls SetData on the shared oProductGroupKey
                        // before it evaluates.
                        if (bUsingWindowGrilleAppPGFilters)
                        {
                            // This key carries the window set, window and grille app IDs, so the
                            // same grille app can get a different filter type in different
                            // windows.
                            oProductGroupKey.SetData(LinkedObjectsForProductGroups.Grille_Apps_In_Windows, WSID, WID, GAI);
                            gaFilterType = ProductGroupHelper.GetObjectFilterType(DataAccess.ProductGroups, oProductGroupKey, ClientID, BusinessSegmentCode, oGrilleApp);
                        }
                        if (bUsingGrilleAppPGFilters && gaFilterType == FilteringTypes.None)
                        {
                            // Reached only when the window-level lookup was off or gave None. This
                            // key carries only the GAI.
                            oProductGroupKey.SetData(LinkedObjectsForProductGroups.Grille_Apps, GAI);
                            gaFilterType = ProductGroupHelper.GetObjectFilterType(DataAccess.ProductGroups, oProductGroupKey, ClientID, BusinessSegmentCode, oGrilleApp);
                        }
                        if (bUsingCentralizedPGFilteringForGA)
                        {
                            // This centralized key carries no object IDs, unlike the window-level
                            // centralized key below, which carries the GAI.
                            oProductGroupKey.SetData(LinkedObjectsForProductGroups.Grille_Apps_Centralized, null, null, null, null);
                            gaFilterType = cpfRuleSets.DetermineObjectRuleFilterType(oProductGroupKey);
                        }
                        if ((gaFilterType == FilteringTypes.None || gaFilterType == FilteringTypes.Independent) && bUsingCentralizedPGFilteringForWGA)
                        {
                            oProductGroupKey.SetData(LinkedObjectsForProductGroups.Grille_Apps_In_Windows_Centralized, null, null, null, oGrilleApp.GAI);
                            gaFilterType = cpfRuleSets.DetermineObjectRuleFilterType(oProductGroupKey);
                        }
                        // Do the work like this to minimize the work done if the processing in this method doesn't involve product groups!

                        // Give the object the filterType.
                        oGrilleApp.FilterType = gaFilterType;
                        // Every returned app is marked visible, whatever its filter type, so this
                        // method itself hides nothing.
                        oGrilleApp.Visible = true;

                        // Cached apps go to one list and new ones to the other. Every app also
                        // goes into the result, whichever list it is in.
                        if (bGrilleAppDataCached)
                        {
                            cachedGrilleAppList.Add(oGrilleApp);
                        }
                        else
                        {
                            notCachedGrilleAppList.Add(oGrilleApp);
                        }

                        retGrilleApps.Add(oGrilleApp);

                    } //end while loop
                }//end DataReader

            }//end command

            // The second pass runs only when components may be cached. With bDoNotCacheComponents
            // true, this method loads no questions.
            if (!bDoNotCacheComponents)
            {
                // Load the cached questions for each of the cached grille apps.
                foreach (AGrilleApp cachedGrilleApp in cachedGrilleAppList)
                {
                    // Cached apps keep the questions that came with their clone, so only question
                    // product group data is applied. The true argument marks a grille app, and the
                    // app's own FilterType is passed down.
                    LoadGrilleQuestionProductGroups(cachedGrilleApp.Questions, WID, WSID, cachedGrilleApp.GAI, true, bUseProductGroups, oProductGroupKey, ProductGroupHelper, UsedProductGroupObjectFilterTypes, DataAccess.ProductGroups, ClientID, BusinessSegmentCode, cpfRuleSets, cachedGrilleApp.FilterType);
                }

                // Load the questions for the non-cached grille apps.
                foreach (AGrilleApp notCachedGrilleApp in notCachedGrilleAppList)
                {
                    // PKDataMethod picks the loader. SP queries questions through
                    // GetGrilleAppQuestions, which takes the product group arguments itself, and
                    // then sets default answers. LINQ loads questions from a resource or the
                    // database and applies product groups afterwards. Any other value throws.
                    if (PKDataMethod == PKDataMethods.SP)
                    {
                        //***grille questions
                        notCachedGrilleApp.Questions = GetGrilleAppQuestions(notCachedGrilleApp.GAI,
                                                                             WID,
                                                                             WSID,
                                                                             bUseProductGroups,
                                                                             oProductGroupKey,
                                                                             Connection,
                                                                             UsedProductGroupObjectFilterTypes,
                                                                             ProductGroupHelper,
                                                                             ClientID,
                                                                             BusinessSegmentCode,
                                                                             DataAccess.ProductGroups,
                                                                             SchemaVersion,
                                                                             EnableTranslator,
                                                                             Translator,
                                                                             RemoteMode,
                                                                             LocalDataProviderType,
                                                                             cpfRuleSets,
                                                                             notCachedGrilleApp.FilterType);
                        // Default answers are set from the app's own typed config, after its
                        // questions are assigned.
                        SetDefaultAnswer(notCachedGrilleApp.Questions, notCachedGrilleApp.ParadigmPlusAppConfigTyped);
                    }
                    else if (PKDataMethod == PKDataMethods.LINQ)
                    {
                        // Check for injected items
                        System.IO.Stream mStream = ExtractResource("Injected.bin", Assembly.GetAssembly(notCachedGrilleApp.GetType()));
                        // The resource is looked up in the assembly that defines the app's
                        // concrete type. When ExtractResource returns a stream,
                        // GrilleAppDataWrapper supplies the questions and default answers are set;
                        // otherwise InitDatabaseObjects(WID) loads them for this window.
                        if (mStream != null)
                        {
                            GrilleAppDataWrapper MsgPack = new GrilleAppDataWrapper();
                            MsgPack.LoadBinarySerialization(mStream);
                            notCachedGrilleApp.Questions = MsgPack.Questions;
                            SetDefaultAnswer(notCachedGrilleApp.Questions, notCachedGrilleApp.ParadigmPlusAppConfigTyped);
                        }
                        else
                        {
                            // Load from the database.
                            notCachedGrilleApp.InitDatabaseObjects(WID);
                        }
                        // Runs after either LINQ source, so resource-based and database-loaded
                        // questions get the same product group handling, with the app's FilterType
                        // passed down.
                        LoadGrilleQuestionProductGroups(notCachedGrilleApp.Questions, WID, WSID, notCachedGrilleApp.GAI, true, bUseProductGroups, oProductGroupKey, ProductGroupHelper, UsedProductGroupObjectFilterTypes, DataAccess.ProductGroups, ClientID, BusinessSegmentCode, cpfRuleSets, notCachedGrilleApp.FilterType);
                    }
                    else
                    {
                        // Thrown inside the loop, so earlier apps may already have questions and
                        // cache entries when the exception propagates.
                        throw new Exception("ERROR - no DB method? " + PKDataMethod.ToString());
                    }

                    // An uncached app is stored only when all of these hold: the cache is not
                    // being created, an entry exists, a config exists, grille apps are not in the
                    // PK cache exclusions, and the entry has no key for this GAI yet.
                    if (!DataAccess.CreatingPKCache && entry != null && AppConfig != null && !PKDataCache.PKCacheUsedExclusions.Contains(PKDLLTypes.GrilleApp) && !entry.GrilleAppCacheClass.ContainsKey(notCachedGrilleApp.GAI))
                    {
                        // A GrilleAppLimit of zero or less stores nothing, but the miss below is
                        // still counted because it sits outside this check.
                        if (PKDataCache.GrilleAppLimit > 0)
                        {
                            int GrilleAppMRUNumber = PKDataCache.CurrentGrilleAppMRUNumber;
                            // The cache receives a clone, not the returned object, together with
                            // the assembly of the app's concrete type, the current MRU number, the
                            // GAI and the brand ID.
                            entry.GrilleAppCacheClass.Add(notCachedGrilleApp.GAI, new GrilleAppCacheInfo((AGrilleApp)notCachedGrilleApp.Clone(), Assembly.GetAssembly(notCachedGrilleApp.GetType()), GrilleAppMRUNumber, notCachedGrilleApp.GAI, DataAccess.CurrentBrandID));
                            LogPKCacheClassAdd(PKDLLTypes.GrilleApp, notCachedGrilleApp.GAI.ToString(), notCachedGrilleApp, AppConfig, DataAccess.CurrentBrandID, GrilleAppMRUNumber);
                            // The info object just added is read back by GAI and appended to
                            // AllCachedGrilleApps, so both collections hold the same instance.
                            PKDataCache.AllCachedGrilleApps.Add(entry.GrilleAppCacheClass[notCachedGrilleApp.GAI]);
                        }
                        PKDataCache.GrilleAppMisses++;
                    }
                }
            }

            // Eviction runs whenever a cache entry was used outside cache creation, even if
            // nothing was added in this call.
            if (!DataAccess.CreatingPKCache && entry != null)
            {
                PKDataCache.EvictLeastRecentlyUsedGrilleApps();
            }

            return retGrilleApps;
        }

        /// <summary>
        /// Returns the grille patterns linked to window WID in GrillePatternOrder order, following
        /// the same path as GetWindowGrilleApps. Product group lookups use the ProductGroups
        /// argument, not DataAccess.ProductGroups, and question product group calls pass false and
        /// FilteringTypes.None.
        /// </summary>
        internal static GrillePatternList GetWindowGrillePatterns(int WID, int WSID, bool bUseProductGroups,
                                                                  ProductGroupKey oProductGroupKey,
                                                                  ParadigmPlusAppConfig AppConfig,
                                                                  DBSchemaVersions SchemaVersion,
                                                                  bool RemoteMode, // passed just for SP Optimize Hint
                                                                  IDataAccess DataAccess,

                                          // Some properties that cannot be extracted from the DataAccess argument. /////////////////////////////////////
                                                                  LinkedObjectsForProductGroupsFlags UsedProductGroupObjectFilterTypes,    // DataAccess.UsedProductGroupObjectFilterTypes
                                                                  PKDataCache PKDataCache,                                                 // DataAccess.PKDataCache
                                                                  IDbConnection Connection,                                                // DataAccess.Connection
                                                                  bool EnableTranslator,                                                   // DataAccess.EnableTranslator
                                                                  Translator Translator,                                                   // DataAccess.Translator
                                                                  ConfigNameValue ConfigNameValues,                                        // DataAccess.ConfigNameValues
                                                                  string UserSecurityXML,                                                  // DataAccess.UserSecurityXML
                                                                  ClientInfo ClientInfo,                                                   // DataAccess.ClientInfo
                                                                  ParadigmPerformanceList PerformanceData,                                 // DataAccess.PerformanceData
                                                                  Hashtable PropertyBag,                                                   // DataAccess.PropertyBag
                                                                  clsProductGroupsHelper ProductGroupHelper,                               // DataAccess.ProductGroupHelper
                                                                  Hashtable ProductGroups,                                                 // This: PARAMETER ADDED DURING REFACTORING
                                                                  Guid ClientID,                                                           // This: PARAMETER ADDED DURING REFACTORING
                                                                  string BusinessSegmentCode,                                              // This: PARAMETER ADDED DURING REFACTORING
                                                                  PKDataMethods PKDataMethod,                                              // This: PARAMETER ADDED DURING REFACTORING
                                                                  DataProviderType? LocalDataProviderType,                                 // This: PARAMETER ADDED DURING REFACTORING
                                                                  CentralizedProductFilterRuleSet cpfRuleSets)                             // This: PARAMETER ADDED DURING REFACTORING
        {
            // Filled in reader order, so the ORDER BY of the query carries through to callers.
            GrillePatternList retGrillePatterns = new GrillePatternList();
            // Do not perform shared initialization of grille apps/questions/answers component objects of the grille app or window grille app.
            // Do not use the client data cache, ever.

            bool bDoNotCacheComponents = (AppConfig != null) && AppConfig.WindowGrilleAppsAndGrillePatternsContainGenericObjects;

            string strSQLGPI = "SELECT GP.GPI,GP.DisplayName,GP.Moniker,GP.GrillePatternOrder";

            if (SchemaVersion >= DBSchemaVersions.PK30_5)
            {
                strSQLGPI += ",GP.HelpImage,GP.HelpDescription";
            }

            if (SchemaVersion >= DBSchemaVersions.PK63)
            {
                // These columns are selected only when the schema has them, and
                // CreateGrillePatternFromDataReader receives SchemaVersion to match.
                strSQLGPI += ",GP.IsStandardPattern,GP.ParentGrillePatternID,GP.BackendName";
            }

            strSQLGPI += " FROM GrillePattern GP ";

            // Query Optimizer HINT
            if (RemoteMode)
            {
                strSQLGPI += "WITH (NOLOCK) ";
            }
            // Query Optimizer HINT

            strSQLGPI += "INNER JOIN GrillePatternToWindow ";

            // Query Optimizer HINT
            if (RemoteMode)
            {
                strSQLGPI += "WITH (NOLOCK) ";
            }
            // Query Optimizer HINT

            strSQLGPI += $"ON GP.GPI = GrillePatternToWindow.GPI WHERE GrillePatternToWindow.WindowID = @WindowID ORDER BY grillepatternorder";

            // Do the work like this to minimize the work done if the processing in this method doesn't involve product groups!
            bool bUsingWindowGrillePatternPGFilters = bUseProductGroups && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.Grille_Patterns_in_Windows_Filtering_Restrictions, UsedProductGroupObjectFilterTypes);
            bool bUsingGrillePatternPGFilters = bUseProductGroups && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.Grille_Patterns, UsedProductGroupObjectFilterTypes);
            // As for grille apps, the centralized flags ignore bUseProductGroups and need a
            // non-empty cpfRuleSets that uses the matching flag.
            bool bUsingCentralizedPGFilteringForWGP = cpfRuleSets != null && cpfRuleSets.Count > 0 && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.Grille_Patterns_in_Windows_Centralized, cpfRuleSets.UsedFilterTypes);
            bool bUsingCentralizedPGFilteringForGP = cpfRuleSets != null && cpfRuleSets.Count > 0 && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.Grille_Patterns_Centralized, cpfRuleSets.UsedFilterTypes);

            if (bUsingCentralizedPGFilteringForWGP || bUsingCentralizedPGFilteringForGP)
            {
                // Runs once, before the loop, and may replace both the rule set and the key,
                // because both are passed by ref.
                BuildProductFilterRulesHash(ref cpfRuleSets, ref oProductGroupKey);
            }
            // Do the work like this to minimize the work done if the processing in this method doesn't involve product groups!

            PKCachedData entry = null;

            if (!bDoNotCacheComponents)
            {
                // The per-brand entry stays null when components are not cached, which later
                // disables hits, cache writes and eviction.
                entry = GetPKDataCache(PKDataCache, DataAccess.CurrentBrandID);
            }

            List<AGrillePattern> cachedGrillePatternList = new List<AGrillePattern>();
            List<AGrillePattern> notCachedGrillePatternList = new List<AGrillePattern>();
            using (IDbCommand Command = Connection.CreateCommand())
            {
                Command.CommandText = strSQLGPI;
                Command.CommandType = CommandType.Text;
                IDbDataParameter p1 = Command.CreateParameter();
                p1.ParameterName = "@WindowID";
                p1.DbType = DbType.Int32;
                p1.Value = WID;
                Command.Parameters.Add(p1);

                using (IDataReader DataReader = Command.ExecuteReader())
                {
                    while (DataReader.Read())
                    {
                        // Get the grille pattern's Global Identifier.
                        int GPI = Convert.ToInt32(DataReader["GPI"]);

                        // Same hit rule as for grille apps: no hits during cache creation and none
                        // without an entry that holds this GPI.
                        bool bGrillePatternCached = !DataAccess.CreatingPKCache && (entry != null) && entry.GrillePatternCacheClass.ContainsClass(GPI);

                        AGrillePattern oGrillePattern = null;

                        if (bGrillePatternCached)
                        {
                            // Use the cached data.
                            oGrillePattern = entry.GrillePatternCacheClass[GPI].GrillePattern.Clone(DataAccess);
                            PKDataCache.GrillePatternHits++;
                            entry.GrillePatternCacheClass[GPI].MRUNumber = PKDataCache.CurrentGrillePatternMRUNumber;
                            LogPKCacheHitOrMiss(PKDLLTypes.GrillePattern, GPI.ToString(), true, oGrillePattern, AppConfig, DataAccess.CreatingPKCache, DataAccess.CurrentBrandID, PKDataCache.PKCacheUsedExclusions, entry.GrillePatternCacheClass[GPI].MRUNumber);
                        }
                        else
                        {
                            // Instantiate the grille pattern, but do not allocate the child objects (to save memory).
                            oGrillePattern = CreateGrillePatternFromDataReader(GPI, DataReader, bDoNotCacheComponents, DataAccess, EnableTranslator, Translator, SchemaVersion);
                            // A miss is logged only when caching is active; it is counted later,
                            // in the second pass.
                            if (entry != null)
                            {
                                LogPKCacheHitOrMiss(PKDLLTypes.GrillePattern, GPI.ToString(), false, oGrillePattern, AppConfig, DataAccess.CreatingPKCache, DataAccess.CurrentBrandID, PKDataCache.PKCacheUsedExclusions);
                            }
                        }

                        FillGrillePatternProperties(oGrillePattern, (IAppDataAccess)DataAccess);

                        FilteringTypes gpFilterType = FilteringTypes.None;

                        // Do the work like this to minimize the work done if the processing in this method doesn't involve product groups!
                        oGrillePattern.ActiveProductGroup = null;

                        // Same precedence as for grille apps: window legacy, then general legacy
                        // if None, then centralized GP overwriting, then centralized WGP if None
                        // or Independent. For example, if the general pattern filter gives a type
                        // and centralized GP is on, the centralized result replaces it.
                        if (bUsingWindowGrillePatternPGFilters)
                        {
                            oProductGroupKey.SetData(LinkedObjectsForProductGroups.Grille_Patterns_In_Windows, WSID, WID, GPI);
                            // ProductGroups here is the argument, not DataAccess.ProductGroups,
                            // and the key carries window set, window and pattern IDs.
                            gpFilterType = ProductGroupHelper.GetObjectFilterType(ProductGroups, oProductGroupKey, ClientID, BusinessSegmentCode, oGrillePattern);
                        }
                        if (bUsingGrillePatternPGFilters && gpFilterType == FilteringTypes.None)
                        {
                            oProductGroupKey.SetData(LinkedObjectsForProductGroups.Grille_Patterns, GPI);
                            gpFilterType = ProductGroupHelper.GetObjectFilterType(ProductGroups, oProductGroupKey, ClientID, BusinessSegmentCode, oGrillePattern);
                        }
                        if (bUsingCentralizedPGFilteringForGP)
                        {
                            // No object IDs go into this key, while the window-level centralized
                            // key below carries the GPI.
                            oProductGroupKey.SetData(LinkedObjectsForProductGroups.Grille_Patterns_Centralized, null, null, null, null);
                            gpFilterType = cpfRuleSets.DetermineObjectRuleFilterType(oProductGroupKey);
                        }
                        if ((gpFilterType == FilteringTypes.None || gpFilterType == FilteringTypes.Independent) && bUsingCentralizedPGFilteringForWGP)
                        {
                            oProductGroupKey.SetData(LinkedObjectsForProductGroups.Grille_Patterns_In_Windows_Centralized, null, null, null, oGrillePattern.GPI);
                            gpFilterType = cpfRuleSets.DetermineObjectRuleFilterType(oProductGroupKey);
                        }
                        // Do the work like this to minimize the work done if the processing in this method doesn't involve product groups!

                        // Give the object the filterType.
                        oGrillePattern.FilterType = gpFilterType;
                        // Every pattern is returned visible. This method records FilterType and
                        // hides nothing.
                        oGrillePattern.Visible = true;

                        if (bGrillePatternCached)
                        {
                            cachedGrillePatternList.Add(oGrillePattern);
                        }
                        else
                        {
                            notCachedGrillePatternList.Add(oGrillePattern);
                        }

                        retGrillePatterns.Add(oGrillePattern);
                    } // end while loop
                } // end DataReader

            } // end Command

            if (!bDoNotCacheComponents)
            {
                // Load the cached questions for each of the cached grille patterns.
                foreach (AGrillePattern cachedGrillePattern in cachedGrillePatternList)
                {
                    // Cached patterns pass false, marking a pattern rather than a grille app, and
                    // FilteringTypes.None instead of the pattern's own FilterType.
                    LoadGrilleQuestionProductGroups(cachedGrillePattern.Questions, WID, WSID, cachedGrillePattern.GPI, false, bUseProductGroups, oProductGroupKey, ProductGroupHelper, UsedProductGroupObjectFilterTypes, ProductGroups, ClientID, BusinessSegmentCode, cpfRuleSets, FilteringTypes.None);
                }

                foreach (AGrillePattern notCachedGrillePattern in notCachedGrillePatternList)
                {
                    // In this SP branch, GetGrillePatternQuestions receives RemoteMode and the
                    // product group arguments. No default-answer or question product group step
                    // follows in this branch.
                    if (PKDataMethod == PKDataMethods.SP)
                    {
                        notCachedGrillePattern.Questions = GetGrillePatternQuestions(notCachedGrillePattern.GPI,
                                                                                     WID,
                                                                                     WSID,
                                                                                     bUseProductGroups,
                                                                                     oProductGroupKey,
                                                                                     Connection,
                                                                                     RemoteMode,
                                                                                     UsedProductGroupObjectFilterTypes,
                                                                                     EnableTranslator,
                                                                                     Translator,
                                                                                     ProductGroupHelper,
                                                                                     ProductGroups,
                                                                                     ClientID,
                                                                                     BusinessSegmentCode,
                                                                                     SchemaVersion,
                                                                                     LocalDataProviderType);
                    }
                    else if (PKDataMethod == PKDataMethods.LINQ)
                    {
                        // Check for injected items
                        System.IO.Stream mStream = ExtractResource("Injected.bin", Assembly.GetAssembly(notCachedGrillePattern.GetType()));

                        // The resource is sought in the assembly of the pattern's concrete type.
                        // If it exists, GrillePatternDataWrapper supplies the questions and
                        // default answers are set; otherwise InitDatabaseObjects(WID) loads them.
                        if (mStream != null)
                        {
                            GrillePatternDataWrapper MsgPack = new GrillePatternDataWrapper();
                            MsgPack.LoadBinarySerialization(mStream);
                            notCachedGrillePattern.Questions = MsgPack.Questions;
                            SetDefaultAnswer(notCachedGrillePattern.Questions, notCachedGrillePattern.ParadigmPlusAppConfigTyped);
                        }
                        else
                        {
                            // Load from the database.
                            notCachedGrillePattern.InitDatabaseObjects(WID);
                        }
                        // Applied after either LINQ source, always with false and
                        // FilteringTypes.None for patterns.
                        LoadGrilleQuestionProductGroups(notCachedGrillePattern.Questions, WID, WSID, notCachedGrillePattern.GPI, false, bUseProductGroups, oProductGroupKey, ProductGroupHelper, UsedProductGroupObjectFilterTypes, ProductGroups, ClientID, BusinessSegmentCode, cpfRuleSets, FilteringTypes.None);
                    }
                    else
                    {
                        // Thrown mid-loop, so earlier patterns may already be loaded and cached
                        // when the exception leaves the method.
                        throw new Exception("ERROR - no DB method? " + PKDataMethod.ToString());
                    }

                    // Storage conditions mirror the grille app case: no cache creation, an entry
                    // and config present, patterns not excluded, and the GPI not already in the
                    // pattern cache.
                    if (!DataAccess.CreatingPKCache && entry != null && AppConfig != null && !PKDataCache.PKCacheUsedExclusions.Contains(PKDLLTypes.GrillePattern) && !entry.GrillePatternCacheClass.ContainsClass(notCachedGrillePattern.GPI))
                    {
                        // A GrillePatternLimit of zero or less skips storage, but the miss is
                        // still counted.
                        if (PKDataCache.GrillePatternLimit > 0)
                        {
                            // The local holds the pattern cache's current MRU number and is used
                            // for both the stored info and the log entry.
                            int GrilleAppMRUNumber = PKDataCache.CurrentGrillePatternMRUNumber;
                            entry.GrillePatternCacheClass.Add(notCachedGrillePattern.GPI, new GrillePatternCacheInfo((AGrillePattern)notCachedGrillePattern.Clone(), Assembly.GetAssembly(notCachedGrillePattern.GetType()), GrilleAppMRUNumber, notCachedGrillePattern.GPI, DataAccess.CurrentBrandID));
                            LogPKCacheClassAdd(PKDLLTypes.GrillePattern, notCachedGrillePattern.GPI.ToString(), notCachedGrillePattern, AppConfig, DataAccess.CurrentBrandID, GrilleAppMRUNumber);
                            // The stored info is read back by GPI and appended to
                            // AllCachedGrillePatterns, so both collections share one instance.
                            PKDataCache.AllCachedGrillePatterns.Add(entry.GrillePatternCacheClass[notCachedGrillePattern.GPI]);
                        }
                        PKDataCache.GrillePatternMisses++;
                    }
                }
            }

            // Pattern eviction runs after every call that used a cache entry outside cache
            // creation, whether or not anything was added.
            if (!DataAccess.CreatingPKCache && entry != null)
            {
                PKDataCache.EvictLeastRecentlyUsedGrillePatterns();
            }

            return retGrillePatterns;
        }
    }
}
