/*
 * Shared data-access helpers that pick the PK data version from a marker file, read settings and
 * question extra fields through parameterized ADO.NET commands, and wrap lookups in an optional
 * object cache. They also open RaptorDB attribute stores once per key kind under a caller-supplied
 * lock, and assign product-group and centralized product-filter-rule (CPRF) filter types to a
 * windowset, its dimensions, its layout questions and their answers. The filter routines reuse one
 * mutable ProductGroupKey, calling SetData before each lookup. Any CPRF lookup is preceded by
 * BuildProductFilterRulesHash on the rule set and that key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Caching;
using System.Text;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Brands;
using ZALDETIA.CommonLibrary.CentralizedProductFiltering;
using ZALDETIA.CommonLibrary.Constants;
using ZALDETIA.CommonLibrary.ProductGroups;
using ZALDETIA.ParadigmPlus.Data.Cache;
using RaptorDB;

namespace ZALDETIA.ParadigmPlus.Data
{
    /// <summary>
    /// This class contains methods that can be used as either static or non-static methods
    /// in the data access objects.  Having a class that contains these methods allows us
    /// to share the implementation for both versions of the method.
    /// </summary>
    internal partial class DataAccessStatic
    {
        /// <summary>
        /// Compute if 4.X (PK_VERSION = 2) or 3.X (PK_VERSION = 1) should be used.
        /// This method is used by both the static and
        /// non-static methods that determine what PK_VERSION_XX is.
        /// </summary>
        internal static PKDataMethods DeterminePKVersionAccess(string basePath)
        {
            // Only the file's presence matters, not its content; the path is joined with a literal
            // backslash, so a basePath of C:\Cfg checks C:\Cfg\Inject.dat.
            if (File.Exists(basePath + "\\Inject.dat"))
                return PKDataMethods.PK_VERSION_2;
            return PKDataMethods.PK_VERSION_1;
        }

        /// <summary>
        /// The pipes are wrapped in NUL characters, which ordinary text values rarely contain.
        /// </summary>
        internal const string KeySeparator = "\0||\0";

        internal static bool IsNomenclatureBrand(ParadigmPlusAppConfig appConfig, int brandID)
        {
            // A missing config or brand list gives false instead of throwing; an unknown brand ID
            // also gives false, because Find's result is null-checked below.
            if (appConfig == null || appConfig.Brands == null)
                return false;

            Brand brand = appConfig.Brands.Find(brandID);
            return (brand != null && brand.DefinesNomenclature);
        }

        /// <summary>
        /// Returns the rule filter type for a windowset-plus-series or a series-only design, or
        /// None when neither applies. A windowset ID without a series ID is never checked, so for
        /// example iWindowSet=7 with iSeriesID=null returns None.
        /// </summary>
        internal static FilteringTypes DetermineCPRFForWindowsetOrSeries
            (int? iWindowSet, int? iSeriesID, CentralizedProductFilterRuleSet cpfRuleSets)
        {
            //Determine if CPRF needs to be checked for Windowset or Series to avoid < 1% case designs from slowing down performance
            bool hasWinSetCPRF = false, hasSeriesCPRF = false;
            // The two branches are exclusive, so at most one of the flags can become true. Each
            // also needs a non-empty rule set whose UsedFilterTypes include that kind; otherwise
            // the costly hash build below is skipped.
            if (iWindowSet != null && iSeriesID != null)
            {
                hasWinSetCPRF = cpfRuleSets != null && cpfRuleSets.Count > 0 && 
                    LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.Windowsets, cpfRuleSets.UsedFilterTypes);
            }
            else if (iSeriesID != null)
            {
                hasSeriesCPRF = cpfRuleSets != null && cpfRuleSets.Count > 0 && 
                    LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.SeriesWithoutWindowset, cpfRuleSets.UsedFilterTypes);
            }

            if (hasWinSetCPRF || hasSeriesCPRF)
            {
                ProductGroupKey cprfRuleKey = new ProductGroupKey();
                if (hasWinSetCPRF)
                {
                    // Value is read without a check because the windowset flag is only set when
                    // both IDs are non-null.
                    cprfRuleKey.SetData(LinkedObjectsForProductGroups.Windowsets, null, null, iSeriesID.Value, iWindowSet.Value);
                }
                else
                {
                    // Reaching here means hasSeriesCPRF is true, which the branch above only sets
                    // when iSeriesID is non-null.
                    cprfRuleKey.SetData(LinkedObjectsForProductGroups.SeriesWithoutWindowset, null, null, iSeriesID.Value);
                }

                // The rules hash is built before the lookup that reads it. Because cpfRuleSets is
                // a by-value parameter, any reassignment made through ref reaches only this
                // method's local variable, not the caller.
                BuildProductFilterRulesHash(ref cpfRuleSets, ref cprfRuleKey);
                return cpfRuleSets.DetermineObjectRuleFilterType(cprfRuleKey);
            }

            return FilteringTypes.None;
        }

        /// <summary>
        /// Returns the first matching row's value, or 0 when no row matches. The connection must
        /// already be open.
        /// </summary>
        internal static float GetGlobalSystemSetting(String Name, IDbConnection connection)
        {
            float returnValue = 0;
            // Create the query command to get the global setting.
            using (IDbCommand queryCommand = connection.CreateCommand())
            {
                // Set the command string and parameter.
                queryCommand.CommandText = @"select sysvalue from globalSystemSettings where Name = @Name";
                queryCommand.CommandType = CommandType.Text;

                // The name is bound as a parameter rather than spliced into the SQL text.
                AddAndReturnParameter(queryCommand, "@Name", Name, DbType.String);


                // Get the results of the search.
                using (IDataReader reader = queryCommand.ExecuteReader())
                {
                    // Get the results...
                    if (reader.Read())
                        returnValue = (float)Convert.ToDouble(reader[0]);
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Order of the array follows the dictionary's enumeration order; a null dictionary gives
        /// null, and an empty one gives an empty array.
        /// </summary>
        internal static System.Tuple<K, V>[] DictionaryToArray<K, V>(IDictionary<K, V> dict)
        {
            if (dict == null)
                return null;

            return dict.Select(pair => new Tuple<K, V>(pair.Key, pair.Value)).ToArray();
        }

        /// <summary>
        /// Reverse of DictionaryToArray. Add throws on a repeated key, so an array holding the same
        /// key twice fails instead of keeping the last value.
        /// </summary>
        internal static IDictionary<K, V> ArrayToDictionary<K, V>(Tuple<K, V>[] arr)
        {
            if (arr == null)
                return null;

            var s = new Dictionary<K, V>(arr.Length);
            foreach (var t in arr)
                s.Add(t.Item1, t.Item2);

            return s;
        }
        /// <summary>
        /// This retrieves the value of the specifed QuestionExtraValues
        /// parameter.  This assumes that a connection to pplus.mdb has
        /// already been created and is active.
        /// </summary>
        /// <param name="questionIntID">The table int id for the question.</param>
        /// <param name="questionID">The table ID for the question.</param>
        /// <param name="questionType">The type of parameter to retrieve (i.e 4)</param>
        /// <returns>An array containing the values for the associated name</returns>
        internal static KeyValuePair<String, String>[] GetQuestionExtraFields(
            int? questionIntID, Guid? questionID, QuestionExtraFieldType questionType, DataProviderType? localDataProviderType,
            IDbConnection pplusConn)
        {
            // Create the list of values.
            List<KeyValuePair<String, String>> retList =
                new List<KeyValuePair<string, string>>();

            // Create the query.
            using (IDbCommand queryCommand = pplusConn.CreateCommand())
            {
                // Set the command text.
                string queryStr =
                    @"SELECT FieldName, Value FROM QuestionExtraValues " +
                    @"WHERE QuestionType = @questionType ";
                // Parameters are added while the SQL text is still being built; the finished text
                // is assigned to the command further down.
                AddAndReturnParameter(queryCommand, "@questionType", Convert.ToInt32(questionType), DbType.Int32);

                // Do we have an questionIntID to search by?
                if (questionIntID != null)
                {
                    // An integer ID takes precedence; the GUID is only used when questionIntID is
                    // null.
                    queryStr += @" AND QuestionIntID = @questionIntID";
                    AddAndReturnParameter(queryCommand, "@questionIntID", questionIntID.Value, DbType.Int32);
                }
                else if (questionID != null)
                {
                    queryStr += @" AND QuestionID = @questionID";
                    // Define a DBParameter specifically so that it doesn't truncate the GUID.
                    var questionIDParam = queryCommand.CreateParameter();
                    questionIDParam.ParameterName = "@questionID";
                    // With no provider type specified or SQL Server, pass the value as a GUID
                    if (localDataProviderType == null || localDataProviderType == DataProviderType.SQLServer)
                    {
                        questionIDParam.DbType = DbType.Guid;
                        questionIDParam.Value = questionID.Value;
                    }
                    else
                    {
                        // Other providers receive the GUID as fixed-length text produced by
                        // questionID.ToString(), declared with a size of 38.
                        questionIDParam.DbType = DbType.StringFixedLength;
                        questionIDParam.Size = 38;
                        questionIDParam.Value = questionID.ToString();
                    }
                    queryCommand.Parameters.Add(questionIDParam);
                }
                else
                    // We don't need either so at this point return the default null.
                    if (questionType != QuestionExtraFieldType.VARIABLE
                        && questionType != QuestionExtraFieldType.RADIOBUTTON
                        && questionType != QuestionExtraFieldType.CHECKBOXLIST
                        && questionType != QuestionExtraFieldType.COMBOBOX
                        && questionType != QuestionExtraFieldType.WIDTHBUCKET
                        && questionType != QuestionExtraFieldType.CHECKBOX
                        && questionType != QuestionExtraFieldType.TOOLTIP)
                    return null;

                // With neither ID given, the listed types fall through and match every row of that
                // question type. Any other type has already returned null, so callers must handle
                // both null and an empty array.
                queryCommand.CommandText = queryStr;

                // Execute the reader for the search.
                using (var reader = queryCommand.ExecuteReader())
                {
                    // Each row becomes a pair of its first two columns read as strings; the rows
                    // are kept in reader order.
                    while (reader.Read())
                    {
                        // Create the key pair.
                        retList.Add(new KeyValuePair<string, string>(reader.GetString(0), reader.GetString(1)));
                    }
                }
            }

            // Return the array of values.
            return retList.ToArray();
        }

        /// <summary>
        /// Single-type overload: it passes null transforms, so the cached value is V itself.
        /// </summary>
        internal static V RunCachedLookup<V>(FENMEROObjectCache cache, DataAccessCacheTimeToLiveSettings settings, DataAccessCacheTimeToLiveSettings.CacheTypes cacheType, string key, Func<V> acquireData)
        {
            return RunCachedLookup<V, V>(cache, settings, cacheType, key, acquireData, null, null);
        }

        internal static V RunCachedLookup<V, T>(FENMEROObjectCache cache, DataAccessCacheTimeToLiveSettings settings, DataAccessCacheTimeToLiveSettings.CacheTypes cacheType, string key, Func<V> acquireData, Func<V, T> transformBeforeCache, Func<T, V> transformAfterCache)
        {
            // With no cache or with caching off for this type, acquireData runs on every call.
            if (cache == null || !settings.Enabled(cacheType))
            {
                return acquireData();
            }
            else
            {
                // The policy is passed as a factory; its sliding expiration comes from the
                // per-type time-to-live, so each read inside the window extends the entry's
                // lifetime.
                var policy = new Func<CacheItemPolicy>(() =>
                 {
                     CacheItemPolicy p = new CacheItemPolicy();
                     p.SlidingExpiration = settings.TimeToLive(cacheType);
                     return p;
                 });
                // Both transforms are needed to cache a converted form. If either is null, the raw
                // V is cached and neither transform is used.
                if (transformAfterCache == null || transformBeforeCache == null)
                {
                    // The cache type's name is passed together with the key, so equal keys under
                    // different cache types do not collide.
                    return cache.Get<V>(cacheType.ToString(), key, policy, false, acquireData).Value;
                }
                else
                {
                    // What gets cached is T, produced once when the entry is loaded;
                    // transformAfterCache then runs on every read, hit or miss. DictionaryToArray
                    // and ArrayToDictionary have matching shapes for this pair.
                    var transformedAcquireData = new Func<T>(() =>
                    {
                        return transformBeforeCache(acquireData());
                    });

                    T transformedResult = cache.Get<T>(cacheType.ToString(), key, policy, false, transformedAcquireData).Value;
                    return transformAfterCache(transformedResult);
                }

            }
        }

        /// <summary>
        /// Lazily opens the RaptorDB attribute store for either the two-key or the three-key layout
        /// and writes it, its schema version and the looked-up flag back through ref parameters.
        /// Callers must pass the same locker object and fields on every call for the once-only
        /// check to hold.
        /// </summary>
        internal static void InitRaptorDB(Boolean twoAttrKey, object locker, bool useRaptorDB, int pkVersion, 
            PKDLLInfoByVersionList pkDLLList, int currentBrandID, BrandList brands, string configuratorPath,
            ref RaptorDBAttributeSchemaVersion raptorAttributeSchemaVersion,
            ref bool lookedUpRaptorTwoKeyDBInfo, ref RaptorDB.ARaptorDBString attributeTableTwoAttrKey,
            ref bool lookedUpRaptorThreeKeyDBInfo, ref RaptorDB.ARaptorDBString attributeTableThreeAttrKey)
        {
            lock (locker)
            {
                if (useRaptorDB)
                {
                    // Each key kind is attempted once; later calls for that kind skip straight
                    // through.
                    if ((twoAttrKey && !lookedUpRaptorTwoKeyDBInfo) || (!twoAttrKey && !lookedUpRaptorThreeKeyDBInfo))
                    {
                        PKDLLInfoByVersion raptorDBInfo = null;
                        // A negative pkVersion skips the version-list search and instead takes the
                        // create path below.
                        if (pkVersion >= 0)
                        {
                            raptorDBInfo = pkDLLList.Find(delegate(PKDLLInfoByVersion oDLLInfo)
                            {
                                return (oDLLInfo.BrandID == currentBrandID && oDLLInfo.PKDLLType == PKDLLTypes.AttributeTables);
                            });
                        }

                        if (twoAttrKey)
                        {
                            // The flag is set before anything is opened, so a missing directory,
                            // an absent version entry or an exception from the constructor is not
                            // retried on later calls.
                            lookedUpRaptorTwoKeyDBInfo = true;
                        }
                        else
                        {
                            lookedUpRaptorThreeKeyDBInfo = true;
                        }

                        bool doCreate = (pkVersion < 0);
                        // With a non-negative version and no AttributeTables entry for the current
                        // brand, nothing is opened and the store stays unassigned.
                        if (raptorDBInfo != null || doCreate)
                        {
                            string raptorDBDirPath = MakeRaptorDBDirPath(twoAttrKey, raptorDBInfo, pkVersion, currentBrandID, brands, configuratorPath);
                            string raptorDBFilename = raptorDBDirPath + (twoAttrKey ? "\\AttributeDB12" : "\\AttributeDB");

                            // The store is opened only if its directory already exists; otherwise
                            // the ref store field is left unassigned.
                            bool raptorDBUsed = Directory.Exists(raptorDBDirPath);
                            if (raptorDBUsed)
                            {
                                // Load up the Raptor DB
                                // false & false = normal paradigm runtime mode of operation
                                if (twoAttrKey)
                                {
                                    attributeTableTwoAttrKey = new RaptorDBString32(raptorDBFilename, false, true);
                                    // Both branches write the same schema-version field, so it
                                    // reflects whichever key kind was opened most recently.
                                    raptorAttributeSchemaVersion = RaptorDataAccessStatic.GetSchemaVersion(attributeTableTwoAttrKey);
                                }
                                else
                                {
                                    attributeTableThreeAttrKey = new RaptorDBString32(raptorDBFilename, false, true);
                                    raptorAttributeSchemaVersion = RaptorDataAccessStatic.GetSchemaVersion(attributeTableThreeAttrKey);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds configuratorPath\PK&lt;version&gt;[\&lt;backend&gt;]\Attributes or \Attributes12.
        /// For example, configuratorPath C:\Cfg, DLLPKVersion 4, brand 3 with backend X and
        /// twoAttrKey true gives C:\Cfg\PK4\X\Attributes12. A negative pkVersion is used as is, so
        /// -1 gives PK-1, and raptorDBInfo may then be null.
        /// </summary>
        private static string MakeRaptorDBDirPath(bool twoAttrKey, PKDLLInfoByVersion raptorDBInfo, int pkVersion,
            int currentBrandID, BrandList brands, string configuratorPath)
        {
            // Find the brand backend name.
            string brandBackendPath = brands.Find(currentBrandID).BackendName;
            // Find runs before this check, so the brand ID must resolve to a brand even when it is
            // 0; brand 0 then gets no backend subfolder.
            if (currentBrandID != 0)
                brandBackendPath = @"\" + brandBackendPath;
            else
                brandBackendPath = String.Empty;

            return configuratorPath + "\\PK" + (pkVersion < 0 ? pkVersion.ToString() : raptorDBInfo.DLLPKVersion.ToString()) + brandBackendPath +
                (twoAttrKey ? "\\Attributes12" : "\\Attributes");
        }

        /// <summary>
        /// Helper method to add a parameter to a command.
        /// </summary>
        /// <param name="command">The database command.</param>
        /// <param name="Name">The name of the parameter</param>
        /// <param name="Value">The value of the parameter</param>
        /// <param name="type">The type of parameter</param>
        /// <returns>Returns the new parameter created.</returns>
        internal static IDbDataParameter AddAndReturnParameter(IDbCommand command, string Name, object Value, DbType type)
        {
            // Returning the parameter lets callers adjust properties such as Size after it has
            // been added.
            IDbDataParameter dbParam = command.CreateParameter();
            dbParam.ParameterName = Name;
            dbParam.DbType = type;
            dbParam.Value = Value;
            command.Parameters.Add(dbParam);
            return dbParam;
        }


        /// <summary>
        /// Sets FilterType, and clears ActiveProductGroup, on the windowset, each dimension and its
        /// answers, and each layout question and its answers. Product-group lookups try the
        /// windowset-specific link first and the general link only when that returns None; a CPRF
        /// lookup, where used, then decides the final type.
        /// </summary>
        internal static void LoadWindowSetProductGroups(AWindowset oWindowSet, bool bUseProductGroups, LinkedObjectsForProductGroupsFlags UsedProductGroupObjectFilterTypes, 
            clsProductGroupsHelper ProductGroupHelper, Hashtable ProductGroups, Guid ClientID, string BizSegmentCode, CentralizedProductFilterRuleSet cpfRuleSets)
        {
            int wsIDStr = oWindowSet.WSID;
            // The key is only created when product groups are on; the CPRF paths below also write
            // into it through SetData.
            ProductGroupKey pgKey = bUseProductGroups ? new ProductGroupKey() : null;
            FilteringTypes retFilterType;

            // Set product group filter
            if (bUseProductGroups && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.Windowsets, UsedProductGroupObjectFilterTypes))
            {
                pgKey.SetData(LinkedObjectsForProductGroups.Windowsets, wsIDStr);
                retFilterType = ProductGroupHelper.GetObjectFilterType(ProductGroups, pgKey, ClientID, BizSegmentCode, oWindowSet);
            }
            else
            {
                // Without a windowset-level product group, any previously active group is cleared
                // so a stale one is not kept.
                oWindowSet.ActiveProductGroup = null;
                retFilterType = FilteringTypes.None;
            }
            oWindowSet.FilterType = retFilterType;

            // Which link kinds are in use is worked out once here, not per item inside the loops.
            bool bUsesLayoutDimPG = bUseProductGroups && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.DimensionsWithWindowset, UsedProductGroupObjectFilterTypes);
            bool bUsesDimPG = bUseProductGroups && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.Dimensions, UsedProductGroupObjectFilterTypes);
            bool bUsesLayoutAnsPG = bUseProductGroups && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.AnswersWithWindowset, UsedProductGroupObjectFilterTypes);
            bool bUsesAnsPG = bUseProductGroups && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.Answers, UsedProductGroupObjectFilterTypes);
            bool bUsesLayoutQPG = bUseProductGroups && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.QuestionsWithWindowset, UsedProductGroupObjectFilterTypes);
            bool bUsesQPG = bUseProductGroups && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.Questions, UsedProductGroupObjectFilterTypes); 
            bool bUsesLayoutQAnsPG = bUseProductGroups && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.QuestionAnswersWithWindowset, UsedProductGroupObjectFilterTypes);
            bool bUsesQAnsPG = bUseProductGroups && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.QuestionAnswers, UsedProductGroupObjectFilterTypes);
             
            //CPRF
            bool bUsesDimCPRF = cpfRuleSets != null && cpfRuleSets.Count > 0 && 
                LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.DimensionsWithoutWindowset, cpfRuleSets.UsedFilterTypes);
            bool bUsesDimAnsCPRF = cpfRuleSets != null && cpfRuleSets.Count > 0 && 
                LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.AnswersWithDimension, cpfRuleSets.UsedFilterTypes);

            bool bUsesQuestionCPRF = cpfRuleSets != null && cpfRuleSets.Count > 0 && 
                LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.QuestionsWithoutWindowset, cpfRuleSets.UsedFilterTypes);
            bool bUsesQuestionAnsCPRF = cpfRuleSets != null && cpfRuleSets.Count > 0 && 
                LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.AnswersWithQuestion, cpfRuleSets.UsedFilterTypes);
            // The rules hash is built once for the whole windowset, and only when at least one
            // CPRF link kind is in use.
            if (bUsesDimCPRF || bUsesDimAnsCPRF || bUsesQuestionCPRF || bUsesQuestionAnsCPRF)
            {
                BuildProductFilterRulesHash(ref cpfRuleSets, ref pgKey);
            }

            foreach (Dimension oDim in oWindowSet.Dimensions)
            {
                // The result and active group are reset for each dimension so values from the
                // previous item do not carry over.
                retFilterType = FilteringTypes.None;
                oDim.ActiveProductGroup = null;
                if (bUsesLayoutDimPG)
                {
                    pgKey.SetData(LinkedObjectsForProductGroups.DimensionsWithWindowset, wsIDStr, oDim.DimensionID);
                    retFilterType = ProductGroupHelper.GetObjectFilterType(ProductGroups, pgKey, ClientID, BizSegmentCode, oDim);
                }
                // The general dimension link is only consulted when the windowset-specific one
                // produced None.
                if (bUsesDimPG && retFilterType == FilteringTypes.None)
                {
                    pgKey.SetData(LinkedObjectsForProductGroups.Dimensions, oDim.DimensionID);
                    retFilterType = ProductGroupHelper.GetObjectFilterType(ProductGroups, pgKey, ClientID, BizSegmentCode, oDim);
                }

                // The CPRF result replaces any product-group result for the dimension, even a
                // non-None one.
                if (bUsesDimCPRF)
                {
                    pgKey.SetData(LinkedObjectsForProductGroups.DimensionsWithoutWindowset, oDim.DimensionID, null, null);
                    retFilterType = cpfRuleSets.DetermineObjectRuleFilterType(pgKey);
                }

                // Set before the answer loop because each answer's CPRF step reads this value.
                oDim.FilterType = retFilterType;

                foreach (Answer oAns in oDim.Answers)
                {
                    retFilterType = FilteringTypes.None;
                    oAns.ActiveProductGroup = null;
                    // Answers follow the same layout-first, then general, order as their
                    // dimension.
                    if (bUsesLayoutAnsPG)
                    {
                        pgKey.SetData(LinkedObjectsForProductGroups.AnswersWithWindowset, wsIDStr, oDim.DimensionID, oAns.ID);
                        retFilterType = ProductGroupHelper.GetObjectFilterType(ProductGroups, pgKey, ClientID, BizSegmentCode, oAns);
                    }
                    if (bUsesAnsPG && retFilterType == FilteringTypes.None)
                    {
                        pgKey.SetData(LinkedObjectsForProductGroups.Answers, oAns.ID);
                        retFilterType = ProductGroupHelper.GetObjectFilterType(ProductGroups, pgKey, ClientID, BizSegmentCode, oAns);
                    }

                    //If there wasnt a product group from either layout or dimension+answer - then add the cprf
                    if ((oDim.FilterType == FilteringTypes.None || oDim.FilterType == FilteringTypes.IncludeProductsAndAccessories) && bUsesDimAnsCPRF)
                    {
                        // Runs only when the parent dimension's final type is None or
                        // IncludeProductsAndAccessories. For example, a dimension filtered as None
                        // lets the answer's CPRF type replace its product-group result, while any
                        // other dimension type keeps the product-group result.
                        pgKey.SetData(LinkedObjectsForProductGroups.AnswersWithDimension, oDim.DimensionID, oAns.ID, null, null);
                        retFilterType = cpfRuleSets.DetermineObjectRuleFilterType(pgKey);
                    }
                    oAns.FilterType = retFilterType;
                }
            }

            // Layout questions and their answers repeat the dimension logic with the
            // question-specific link kinds.
            foreach (Question oQuest in oWindowSet.LayoutQuestions)
            {
                retFilterType = FilteringTypes.None;
                oQuest.ActiveProductGroup = null;
                if (bUsesLayoutQPG)
                {
                    pgKey.SetData(LinkedObjectsForProductGroups.QuestionsWithWindowset, wsIDStr, oQuest.QuestionID);
                    retFilterType = ProductGroupHelper.GetObjectFilterType(ProductGroups, pgKey, ClientID, BizSegmentCode, oQuest);
                }
                if (bUsesQPG && retFilterType == FilteringTypes.None)
                {
                    pgKey.SetData(LinkedObjectsForProductGroups.Questions, oQuest.QuestionID);
                    retFilterType = ProductGroupHelper.GetObjectFilterType(ProductGroups, pgKey, ClientID, BizSegmentCode, oQuest);
                }

                // As with dimensions, the CPRF result overrides the product-group result for the
                // question.
                if (bUsesQuestionCPRF)
                {
                    pgKey.SetData(LinkedObjectsForProductGroups.QuestionsWithoutWindowset, oQuest.QuestionID, null, null);
                    retFilterType = cpfRuleSets.DetermineObjectRuleFilterType(pgKey);
                }

                // Set before the answer loop because each answer's CPRF step reads this value.
                oQuest.FilterType = retFilterType;

                foreach (Answer oAns in oQuest.Answers)
                {
                    retFilterType = FilteringTypes.None;
                    oAns.ActiveProductGroup = null;
                    if (bUsesLayoutQAnsPG)
                    {
                        pgKey.SetData(LinkedObjectsForProductGroups.QuestionAnswersWithWindowset, wsIDStr, oQuest.QuestionID, oAns.ID);
                        retFilterType = ProductGroupHelper.GetObjectFilterType(ProductGroups, pgKey, ClientID, BizSegmentCode, oAns);
                    }
                    if (bUsesQAnsPG && retFilterType == FilteringTypes.None)
                    {
                        pgKey.SetData(LinkedObjectsForProductGroups.QuestionAnswers, oAns.ID);
                        retFilterType = ProductGroupHelper.GetObjectFilterType(ProductGroups, pgKey, ClientID, BizSegmentCode, oAns);
                    }

                    //If there wasnt a product group from either layout or question+answer - then add the cprf
                    if ((oQuest.FilterType == FilteringTypes.None || oQuest.FilterType == FilteringTypes.IncludeProductsAndAccessories) && bUsesQuestionAnsCPRF)
                    {
                        // Applies only when the parent question's final type is None or
                        // IncludeProductsAndAccessories, and then replaces the answer's
                        // product-group result.
                        pgKey.SetData(LinkedObjectsForProductGroups.AnswersWithQuestion, oQuest.QuestionID, oAns.ID, null, null);
                        retFilterType = cpfRuleSets.DetermineObjectRuleFilterType(pgKey);
                    }

                    // The answer keeps its product-group result when the CPRF step did not run.
                    oAns.FilterType = retFilterType;
                }
            }
        }

    }
}
