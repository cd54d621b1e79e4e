#define ZALDETIA_ParadigmPlus_DLL
#define ZALDETIA_ParadigmPlus_BusinessObjects
using System;
using System.Collections;
using System.IO;
using System.Data;
using System.Data.SQLite;
using System.Data.SqlClient;
using System.Data.Common;
using System.Collections.Generic;
using System.Reflection;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.CentralizedProductFiltering;
using ZALDETIA.CommonLibrary.ProductGroups;
using ZALDETIA.ParadigmPlus.Data.Cache;
using Microsoft.CSharp;

namespace ZALDETIA.ParadigmPlus.Data
{
    internal partial class DataAccessStatic
    {
        internal static IDictionary<string, string> LookupAttributesByAttr1And2(string attr1, string attr2, int groupID, IDbConnection connection, DBSchemaVersions schemaVersion, DateTime effectiveDate, FENMEROObjectCache cache, DataAccessCacheTimeToLiveSettings cacheSettings)
        {
            IDictionary<string, string> attr3Values = new Dictionary<string, string>();

            var attrTableFormat =  GetAttributeTableFormat(connection, AttributesTableType.PerAttr3, groupID, schemaVersion, cache, cacheSettings);
            using (var command = connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                var sql = "SELECT Attr3,AttrValue FROM {0} WHERE GroupID = @GroupID AND Attr1 = @Attr1 AND Attr2 = @Attr2";

                // Get most recent value that isn't in the future.
                if (schemaVersion >= DBSchemaVersions.TimedRangesIntro && attrTableFormat == AttributesTableFormat.OriginalLengths)
                {
                    sql = sql + " AND (EffectiveDate <= @EffectiveDate OR EffectiveDate is null) ORDER BY EffectiveDate DESC";
                }

                if (attrTableFormat == AttributesTableFormat.ExtendedLengths)
                {
                    sql = string.Format(sql, "AttributesN");
                }
                else
                {
                    sql = string.Format(sql, "Attributes");
                }

                command.CommandText = sql;

                DBFactory.AddParameterInt32(command, "@GroupID", groupID);

                if (attrTableFormat == AttributesTableFormat.ExtendedLengths)
                {
                    // using non-indexed table with new unicode column names
                    DBFactory.AddParameterUnicodeString(command, "@Attr1", attr1 ?? string.Empty, 254, false);
                    DBFactory.AddParameterUnicodeString(command, "@Attr2", attr2 ?? string.Empty, 254, false);
                }
                else
                {
                    // using old indexed tables with AnsiString columns
                    DBFactory.AddParameterAnsiString(command, "@Attr1", attr1 ?? string.Empty, 254, false);
                    DBFactory.AddParameterAnsiString(command, "@Attr2", attr2 ?? string.Empty, 254, false);

                    if (schemaVersion >= DBSchemaVersions.TimedRangesIntro)
                    {
                        DBFactory.AddParameterDate(command, "@EffectiveDate", effectiveDate);
                    }
                }

                using (IDataReader dr = command.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        object attr3 = dr[0], attrValue = dr[1];

                        if (attr3 != DBNull.Value && attrValue != DBNull.Value)
                        {
                            string attr3Name = attr3.ToString();

                            if (!attr3Values.ContainsKey(attr3Name))
                            {
                                attr3Values[attr3Name] = attrValue.ToString();
                            }
                        }
                    }
                }
            }

            return attr3Values;
        }

        /// <summary>
        /// Uses the PKDataCache that was passed to the GetPKData method or the CachedGroup object
        /// to evaluate whether the PKDataCache is appropriate and can be used.
        /// Will return null if the PKDataCache cannot be used.
        /// </summary>
        internal static PKCachedData GetPKDataCache(PKDataCache PKDataCache, int CurrentBrandID)
        {
            PKCachedData InternalPKCache = null;

            if (PKDataCache != null)
            {
                if (PKDataCache.BrandCache.ContainsKey(CurrentBrandID))
                {
                    InternalPKCache = PKDataCache.BrandCache[CurrentBrandID];
                }
            }

            return InternalPKCache;
        }

        internal static AGrilleApp GetGrilleApp(int GAI, int WID, int WSID, ParadigmPlusAppConfig AppConfig, LinkedObjectsForProductGroupsFlags UsedProductGroupObjectFilterTypes, PKDataCache PKDataCache, IDataAccess DataAccess, DBSchemaVersions SchemaVersion, OnDemandConnection OnDemandConnection, bool EnableTranslator, Translator Translator, clsProductGroupsHelper ProductGroupHelper, Guid ClientID, string BusinessSegmentCode, PKDataMethods PKDataMethod, bool RemoteMode, ConfigNameValue ConfigNameValues, string UserSecurityXML, ClientInfo ClientInfo, ParadigmPerformanceList PerformanceData, Hashtable PropertyBag, DataProviderType? LocalDataProviderType, CentralizedProductFilterRuleSet cpfRuleSets)
        {
            AGrilleApp RetVal = null;
            // No point in even creating product group key if the dates are turned off for collision analysis.
            bool UseProductGroupDates = (AppConfig != null && AppConfig.UseProductGroupDates);
            ProductGroupKey ObjectPGKey = UseProductGroupDates ? new ProductGroupKey() : null;
            bool fwUsed = UseProductGroupDates && UsedProductGroupObjectFilterTypes.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.LITHGrilleAppXGPX);
            bool pgoUsed = UseProductGroupDates && UsedProductGroupObjectFilterTypes.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.GrilleAppObj);

            // CPF Setup - Load Rules and Group up !
            bool cpfUsedGrille = (cpfRuleSets != null)
                                 && (cpfRuleSets.Count > 0)
                                 && (cpfRuleSets.UsedFilterTypes.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.POFGRILLE));
            bool cpfUsedBuildOptions = (cpfRuleSets != null)
                                 && (cpfRuleSets.Count > 0)
                                 && (cpfRuleSets.UsedFilterTypes.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.POFBUILDOPTIONS));
            bool cpfUsedGrilleApp = (cpfRuleSets != null)
                                 && (cpfRuleSets.Count > 0)
                                 && (cpfRuleSets.UsedFilterTypes.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.POFGRILLEAPP));
            bool cpfUsedGrilleOptions = (cpfRuleSets != null)
                                 && (cpfRuleSets.Count > 0)
                                 && (cpfRuleSets.UsedFilterTypes.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.POFGRILLEOPTIONS));

#if ZALDETIA_ParadigmPlus_BusinessObjects
            if (cpfUsedGrille || cpfUsedBuildOptions || cpfUsedGrilleApp || cpfUsedGrilleOptions)
            {
                BuildProductFilterRulesHash(ref cpfRuleSets, ref ObjectPGKey);
            }
#endif

            PKCachedData InternalPKCache = GetPKDataCache(PKDataCache, DataAccess.CurrentBrandID);
            bool FoundInCache = !DataAccess.CreatingPKCache && InternalPKCache != null && InternalPKCache.GrilleAppCacheClass.ContainsClass(GAI);

            if (FoundInCache)
            {
                RetVal = InternalPKCache.GrilleAppCacheClass[GAI].GrilleApp.Clone(DataAccess);
                PKDataCache.GrilleAppHits++;
                InternalPKCache.GrilleAppCacheClass[GAI].MRUNumber = PKDataCache.CurrentGrilleAppMRUNumber;

                LogPKCacheHitOrMiss(PKDLLTypes.DOOR, GAI.ToString(), true, RetVal, AppConfig, DataAccess.CreatingPKCache, DataAccess.CurrentBrandID, PKDataCache.PKCacheUsedExclusions, InternalPKCache.GrilleAppCacheClass[GAI].MRUNumber);
            }
            else
            {
                string strSQL = "SELECT DisplayName,BarThickness,ExteriorOffset,InteriorOffset,InternalOffset,LightSpeedOffsetHead,LightSpeedOffsetSide,MinDistance,TDL,Moniker,GrilleAppOrder";

                if (SchemaVersion >= DBSchemaVersions.Catalog2016Update1)
                {
                    strSQL = strSQL + ",HelpImage,HelpDescription";
                }

                strSQL = strSQL + " FROM GrilleApp ";

                if (RemoteMode)
                    strSQL += "WITH (NOLOCK) ";

                strSQL += "WHERE GAI = @GrilleAppID";

                using (IDbCommand DoorCommand = OnDemandConnection.Connection.CreateCommand())
                {
                    DoorCommand.CommandText = strSQL;
                    DoorCommand.CommandType = CommandType.Text;

                    IDbDataParameter GrilleAppIDParam = DoorCommand.CreateParameter();
                    GrilleAppIDParam.ParameterName = "@GrilleAppID";
                    GrilleAppIDParam.DbType = DbType.Int32;
                    GrilleAppIDParam.Value = GAI;
                    DoorCommand.Parameters.Add(GrilleAppIDParam);

                    using (IDataReader dr = DoorCommand.ExecuteReader())
                        if (dr.Read())
                        {
                            RetVal = CreateGrilleAppFromDataReader(GAI, dr, false, SchemaVersion, DataAccess, EnableTranslator, Translator, false);

                            if (InternalPKCache != null)
                            {
                                LogPKCacheHitOrMiss(PKDLLTypes.DOOR, GAI.ToString(), false, RetVal, AppConfig, DataAccess.CreatingPKCache, DataAccess.CurrentBrandID, PKDataCache.PKCacheUsedExclusions);
                            }
                        }
                }
            }

            if (RetVal != null)
            {
                FillGrilleAppProperties(RetVal, (IAppDataAccess)DataAccess);

                // Initial setup
                FilteringTypes PGFilterType = new FilteringTypes();
                RetVal.ActiveProductGroup = null;

                if (fwUsed)
                {
                    // FRAME + WIDTH + HEIGHT indexed grille objects
                    ObjectPGKey.SetData(LinkedObjectsForProductGroups.LITHGrilleAppXGPX, WSID, WID, GAI);
                    PGFilterType = ProductGroupHelper.GetObjectFilterType(DataAccess.ProductGroups, ObjectPGKey, ClientID, BusinessSegmentCode, RetVal);
                }

                if (pgoUsed && PGFilterType == FilteringTypes.NONE)
                {
                    // GAI indexed grille objects
                    ObjectPGKey.SetData(LinkedObjectsForProductGroups.GrilleAppObject, GAI);
                    PGFilterType = ProductGroupHelper.GetObjectFilterType(DataAccess.ProductGroups, ObjectPGKey, ClientID, BusinessSegmentCode, RetVal);
                }

                if (cpfUsedGrille)
                {
                    // POFGRILLE
                    ObjectPGKey.SetData(LinkedObjectsForProductGroups.POFGrille);
#if ZALDETIA_ParadigmPlus_BusinessObjects
                    PGFilterType = cpfRuleSets.DetermineObjectRuleFilterType(ObjectPGKey);
#endif
                }

                if (cpfUsedBuildOptions && (PGFilterType == FilteringTypes.NONE || PGFilterType == FilteringTypes.CPFPATTERN))
                {
                    // POFBUILDOPTIONS
                    ObjectPGKey.SetData(LinkedObjectsForProductGroups.POFBuildOptions, GrilleAppID: RetVal.GAI);
#if ZALDETIA_ParadigmPlus_BusinessObjects
                    PGFilterType = cpfRuleSets.DetermineObjectRuleFilterType(ObjectPGKey);
#endif
                }

                RetVal.FilterType = PGFilterType;
                // overriding grille app openness with all product groups logic
                RetVal.Visible = true;

                if (FoundInCache)
                {
                    LoadGrilleQuestionProductGroups(RetVal.Questions, WID, WSID, RetVal.GAI, true, UseProductGroupDates, ObjectPGKey, ProductGroupHelper, UsedProductGroupObjectFilterTypes, DataAccess.ProductGroups, ClientID, BusinessSegmentCode, cpfRuleSets, RetVal.FilterType);
                }
                else
                {
                    if (PKDataMethod == PKDataMethods.Database)
                    {
                        RetVal.Questions = GetGrilleAppQuestions(RetVal.GAI, WID, WSID, UseProductGroupDates, ObjectPGKey, OnDemandConnection.Connection, UsedProductGroupObjectFilterTypes, ProductGroupHelper, ClientID, BusinessSegmentCode, DataAccess.ProductGroups, SchemaVersion, EnableTranslator, Translator, RemoteMode, LocalDataProviderType, cpfRuleSets, RetVal.FilterType);
                        SetDefaultAnswer(RetVal.Questions, RetVal.ParadigmPlusAppConfigTyped);
                    }
                    else if (PKDataMethod == PKDataMethods.Resource)
                    {
                        Stream InjectedData = ExtractResource("Injected.bin", Assembly.GetAssembly(RetVal.GetType()));

                        if (InjectedData != null)
                        {
                            GrilleAppDataWrapper DataWrapper = new GrilleAppDataWrapper();
                            DataWrapper.LoadBinarySerialization(InjectedData, null);
                            RetVal.Questions = DataWrapper.Questions;
                            SetDefaultAnswer(RetVal.Questions, RetVal.ParadigmPlusAppConfigTyped);
                        }
                        else
                        {
                            RetVal.InitDatabaseObjects(WID);
                        }

                        LoadGrilleQuestionProductGroups(RetVal.Questions, WID, WSID, RetVal.GAI, true, UseProductGroupDates, ObjectPGKey, ProductGroupHelper, UsedProductGroupObjectFilterTypes, DataAccess.ProductGroups, ClientID, BusinessSegmentCode, cpfRuleSets, RetVal.FilterType);
                    }
                    else
                    {
                        throw new Exception("ERROR - no DB method? " + PKDataMethod.ToString());
                    }

                    if (DataAccess.CreatingPKCache == false && InternalPKCache != null && AppConfig != null && PKDataCache.PKCacheUsedExclusions.Contains(PKDLLTypes.DOOR) == false)
                    {
                        if (PKDataCache.GrilleAppLimit > 0)
                        {
                            int MRUNumber = PKDataCache.CurrentGrilleAppMRUNumber;
                            InternalPKCache.GrilleAppCacheClass.Add(GAI, new GrilleAppCacheInfo((AGrilleApp)RetVal.Clone(), Assembly.GetAssembly(RetVal.GetType()), MRUNumber, GAI, DataAccess.CurrentBrandID));

                            LogPKCacheClassAdd(PKDLLTypes.DOOR, GAI.ToString(), RetVal, AppConfig, DataAccess.CurrentBrandID, MRUNumber);

                            PKDataCache.AllCachedGrilleApps.Add(InternalPKCache.GrilleAppCacheClass[GAI]);
                            PKDataCache.EvictLeastRecentlyUsedGrilleApps();
                        }
                        PKDataCache.GrilleAppMisses++; // Failed to find it in the Cache
                    }
                }
            }

            return RetVal;
        }

        internal static AGrillePattern GetGrillePattern(int GPI, int WID, int WSID, ParadigmPlusAppConfig AppConfig, LinkedObjectsForProductGroupsFlags UsedProductGroupObjectFilterTypes, IDataAccess DataAccess, PKDataCache PKDataCache, DBSchemaVersions SchemaVersion, bool RemoteMode, OnDemandConnection OnDemandConnection, bool EnableTranslator, Translator Translator, ConfigNameValue ConfigNameValues, string UserSecurityXML, ClientInfo ClientInfo, ParadigmPerformanceList PerformanceData, Hashtable PropertyBag, clsProductGroupsHelper ProductGroupHelper, Hashtable ProductGroups, Guid ClientID, string BusinessSegmentCode, PKDataMethods PKDataMethod, DataProviderType? LocalDataProviderType, CentralizedProductFilterRuleSet cpfRuleSets)
        {
            AGrillePattern RetVal = null;
            // No point in even creating product group key if the dates are turned off for collision analysis.
            bool UseProductGroupDates = (AppConfig != null && AppConfig.UseProductGroupDates);
            ProductGroupKey ObjectPGKey = UseProductGroupDates ? new ProductGroupKey() : null;
            bool gpiUsed = UseProductGroupDates && UsedProductGroupObjectFilterTypes.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.GPXPROD);
            bool pgoUsed = UseProductGroupDates && UsedProductGroupObjectFilterTypes.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.ProdGrpObj);
            bool cpfUsedPattern = (cpfRuleSets != null)
                                 && (cpfRuleSets.Count > 0)
                                 && (cpfRuleSets.UsedFilterTypes.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.POFPATTERN));
            bool cpfUsedWall = (cpfRuleSets != null)
                                 && (cpfRuleSets.Count > 0)
                                 && (cpfRuleSets.UsedFilterTypes.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.POFKOW));

#if ZALDETIA_ParadigmPlus_BusinessObjects
            if (cpfUsedPattern || cpfUsedWall)
            {
                BuildProductFilterRulesHash(ref cpfRuleSets, ref ObjectPGKey);
            }
#endif

            PKCachedData InternalPKCache = GetPKDataCache(PKDataCache, DataAccess.CurrentBrandID);
            bool FoundInCache = !DataAccess.CreatingPKCache && InternalPKCache != null && InternalPKCache.GrillePatternCacheClass.ContainsClass(GPI);

            if (FoundInCache)
            {
                RetVal = InternalPKCache.GrillePatternCacheClass[GPI].GrillePattern.Clone(DataAccess);
                PKDataCache.GrillePatternHits++;
                InternalPKCache.GrillePatternCacheClass[GPI].MRUNumber = PKDataCache.CurrentGrillePatternMRUNumber;

                LogPKCacheHitOrMiss(PKDLLTypes.GRILLE, GPI.ToString(), true, RetVal, AppConfig, DataAccess.CreatingPKCache, DataAccess.CurrentBrandID, PKDataCache.PKCacheUsedExclusions, InternalPKCache.GrillePatternCacheClass[GPI].MRUNumber);
            }
            else
            {
                string strSQL = "SELECT DisplayName,Moniker,GrillePatternOrder";

                if (SchemaVersion >= DBSchemaVersions.Catalog2016Update1)
                {
                    strSQL = strSQL + ",HelpImage,HelpDescription";
                }

                if (SchemaVersion >= DBSchemaVersions.PinningRules)
                {
                    strSQL = strSQL + ",IsStandardPattern,ParentGrillePatternID,BackendName";
                }

                strSQL = strSQL + " FROM GrillePattern ";

                if (RemoteMode)
                    strSQL += "WITH (NOLOCK) ";

                strSQL += "WHERE GPI = @GrillePatternID";

                using (IDbCommand GrillePatternCommand = OnDemandConnection.Connection.CreateCommand())
                {
                    GrillePatternCommand.CommandText = strSQL;
                    GrillePatternCommand.CommandType = CommandType.Text;

                    IDbDataParameter GrillePatternIDParam = GrillePatternCommand.CreateParameter();
                    GrillePatternIDParam.ParameterName = "@GrillePatternID";
                    GrillePatternIDParam.DbType = DbType.Int32;
                    GrillePatternIDParam.Value = GPI;
                    GrillePatternCommand.Parameters.Add(GrillePatternIDParam);

                    using (IDataReader dr = GrillePatternCommand.ExecuteReader())
                        if (dr.Read())
                        {
                            RetVal = CreateGrillePatternFromDataReader(GPI, dr, false, DataAccess, EnableTranslator, Translator, SchemaVersion);

                            if (InternalPKCache != null)
                            {
                                LogPKCacheHitOrMiss(PKDLLTypes.GRILLE, GPI.ToString(), false, RetVal, AppConfig, DataAccess.CreatingPKCache, DataAccess.CurrentBrandID, PKDataCache.PKCacheUsedExclusions);
                            }
                        }
                }
            }

            if (RetVal != null)
            {
                FillGrillePatternProperties(RetVal, (IAppDataAccess)DataAccess);

                // Initial setup
                FilteringTypes PGFilterType = FilteringTypes.NONE;
                RetVal.ActiveProductGroup = null;

                // GPI indexed grille patterns
                if (gpiUsed)
                {
                    ObjectPGKey.SetData(LinkedObjectsForProductGroups.GPXProduct, WSID, WID, GPI);
                    PGFilterType = ProductGroupHelper.GetObjectFilterType(ProductGroups, ObjectPGKey, ClientID, BusinessSegmentCode, RetVal);
                }

                if (pgoUsed && (PGFilterType == FilteringTypes.NONE))
                {
                    ObjectPGKey.SetData(LinkedObjectsForProductGroups.ProductGroupObject, GPI);
                    PGFilterType = ProductGroupHelper.GetObjectFilterType(ProductGroups, ObjectPGKey, ClientID, BusinessSegmentCode, RetVal);
                }

                if (cpfUsedPattern)
                {
                    // POFPATTERN
                    ObjectPGKey.SetData(LinkedObjectsForProductGroups.POFPattern);
#if ZALDETIA_ParadigmPlus_BusinessObjects
                    PGFilterType = cpfRuleSets.DetermineObjectRuleFilterType(ObjectPGKey);
#endif

                }

                if (cpfUsedWall && (PGFilterType == FilteringTypes.NONE || PGFilterType == FilteringTypes.CPFPATTERN))
                {
                    // POFKOW
                    ObjectPGKey.SetData(LinkedObjectsForProductGroups.POFKOW, KOWGrillePatternID: RetVal.GPI);
#if ZALDETIA_ParadigmPlus_BusinessObjects
                    PGFilterType = cpfRuleSets.DetermineObjectRuleFilterType(ObjectPGKey);
#endif
                }

                RetVal.FilterType = PGFilterType;
                RetVal.Visible = true;

                if (FoundInCache)
                {
                    LoadGrilleQuestionProductGroups(RetVal.Questions, WID, WSID, RetVal.GPI, false, UseProductGroupDates, ObjectPGKey, ProductGroupHelper, UsedProductGroupObjectFilterTypes, ProductGroups, ClientID, BusinessSegmentCode, null, FilteringTypes.NONE);
                }
                else
                {
                    if (PKDataMethod == PKDataMethods.Database)
                    {
                        RetVal.Questions = GetGrillePatternQuestions(RetVal.GPI, WID, WSID, UseProductGroupDates, ObjectPGKey, OnDemandConnection.Connection, RemoteMode, UsedProductGroupObjectFilterTypes, EnableTranslator, Translator, ProductGroupHelper, ProductGroups, ClientID, BusinessSegmentCode, SchemaVersion, LocalDataProviderType);
                    }
                    else if (PKDataMethod == PKDataMethods.Resource)
                    {
                        Stream InjectedData = ExtractResource("Injected.bin", Assembly.GetAssembly(RetVal.GetType()));

                        if (InjectedData != null)
                        {
                            GrillePatternDataWrapper DataWrapper = new GrillePatternDataWrapper();
                            DataWrapper.LoadBinarySerialization(InjectedData, null);
                            RetVal.Questions = DataWrapper.Questions;
                            SetDefaultAnswer(RetVal.Questions, RetVal.ParadigmPlusAppConfigTyped);
                        }
                        else
                        {
                            RetVal.InitDatabaseObjects(WID);
                        }

                        LoadGrilleQuestionProductGroups(RetVal.Questions, WID, WSID, RetVal.GPI, false, UseProductGroupDates, ObjectPGKey, ProductGroupHelper, UsedProductGroupObjectFilterTypes, ProductGroups, ClientID, BusinessSegmentCode, null, FilteringTypes.NONE);
                    }
                    else
                    {
                        throw new Exception("ERROR - no DB method? " + PKDataMethod.ToString());
                    }

                    if (DataAccess.CreatingPKCache == false && InternalPKCache != null && AppConfig != null && PKDataCache.PKCacheUsedExclusions.Contains(PKDLLTypes.GRILLE) == false)
                    {
                        if (PKDataCache.GrillePatternLimit > 0)
                        {
                            int MRUNumber = PKDataCache.CurrentGrillePatternMRUNumber;
                            InternalPKCache.GrillePatternCacheClass.Add(GPI, new GrillePatternCacheInfo((AGrillePattern)RetVal.Clone(), Assembly.GetAssembly(RetVal.GetType()), MRUNumber, GPI, DataAccess.CurrentBrandID));

                            LogPKCacheClassAdd(PKDLLTypes.GRILLE, GPI.ToString(), RetVal, AppConfig, DataAccess.CurrentBrandID, MRUNumber);

                            PKDataCache.AllCachedGrillePatterns.Add(InternalPKCache.GrillePatternCacheClass[GPI]);
                            PKDataCache.EvictLeastRecentlyUsedGrillePatterns();
                        }
                        PKDataCache.GrillePatternMisses++; // Failed to find it in the Cache
                    }
                }
            }

            return RetVal;
        }
    }
}
