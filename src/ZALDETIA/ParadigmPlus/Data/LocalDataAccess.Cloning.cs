/*
 * Clones the local data access object and answers read-only product, translation, NFRC, step-set
 * and product-list lookups. Most lookups pass this instance's connection (pplusConn), provider
 * type, schema version and translator settings to DataAccessStatic. Many of them check
 * m_eCurrentSchemaVersion first and return null, an empty list or a default value when the schema
 * is too old. Clone builds a new instance, runs Initialize with the source's settings, opens the
 * clone's own connection and then copies or shares the caches. Series family lookups fill a cache
 * on first use. The A/B test handlers stored by SetABTestCodeEvaluator are read by
 * IsTestCodeActive and IsActionCodeActive.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.Data.OleDb;
using System.Data;
using System.Data.SqlClient;
using System.Data.SQLite;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Brands;
using ZALDETIA.CommonLibrary.NameValue;
using ZALDETIA.ParadigmPlus;
using RaptorDB;
using System.Data.Common;
using System.Data.ProviderBase;
using System.Runtime.Caching;
using ZALDETIA.StockUnitDataAccess;
using TraceTool;
using ZALDETIA.CommonLibrary.ProductGroups;
using ZALDETIA.CommonLibrary.CentralizedProductFiltering;
using ZALDETIA.ParadigmPlus.DoorModels;

namespace ZALDETIA.ParadigmPlus.Data
{
    public partial class LocalDataAccess : IAppDataAccess, IDataAccess, ICloneable, IDisposable
    {

        private static readonly TimeSpan NFRC_MUTEX_TIMEOUT = TimeSpan.FromSeconds(30);



        /// <summary>
        /// Builds an independent data access object from this one. If appConfig is null, the
        /// source's m_oAppConfig is passed to Initialize. The steps must stay in this order:
        /// configuration fields, then Initialize, then the new connection, then the caches.
        /// Collections that get a new container hold the same element objects as the source, so
        /// editing an element affects both instances. Fields assigned directly are the same objects
        /// in both instances.
        /// </summary>
        public IAppDataAccess Clone(ParadigmPlusAppConfig appConfig)
        {
            // The stock unit access is cloned before Initialize because Initialize takes it as an
            // argument. It stays null when the source has none.
            ZALDETIA.StockUnitDataAccess.IStockUnitDataAccess clonedStockUnitAccess = null;
            if (this.StockUnitDataAccess != null)
                clonedStockUnitAccess = this.StockUnitDataAccess.Clone(null);
            // These settings are set before Initialize runs. IsClone marks the new instance as a
            // copy.
            LocalDataAccess clona = new LocalDataAccess();
            clona.SQLiteBufferSize = SQLiteBufferSize;
            clona.WorkingPath = WorkingPath;
            clona.IsClone = true;
            clona.m_sBizSegmentCode = m_sBizSegmentCode;
            // The new Hashtable and Dictionary let keys be added to or removed from the clone
            // without changing the source. The clsProductGroup values are the same objects in
            // both.
            if (ProductGroups != null)
                clona.m_ProductGroups = new Hashtable(ProductGroups);
            if (ProductGroupsByName != null)
                clona.m_ProductGroupsByName = new Dictionary<string, clsProductGroup>(ProductGroupsByName);
            // These two fields are assigned directly rather than copied into a new container.
            clona.m_UsedProductGroupObjectFilterTypes = UsedProductGroupObjectFilterTypes;
            clona.m_UsedProductGroupDatesForProductGroupLoading = this.m_UsedProductGroupDatesForProductGroupLoading;

            clona.m_bNewDimPricingTable = this.m_bNewDimPricingTable;
            clona.m_bEnableTranslator = this.m_bEnableTranslator;
            // The clone takes the result of CreateCloneWithoutConnections instead of the source's
            // translator reference. It stays null when the source has no translator.
            if (this.m_oTranslator != null)
                clona.m_oTranslator = (Translator) this.m_oTranslator.CreateCloneWithoutConnections();
            clona.m_bIsNomenclatureBrand = this.m_bIsNomenclatureBrand;

            // Centralized product filter rules have three outcomes. If the source has no rule set,
            // null is passed to Initialize. If the source has a rule set with Count 0, an empty
            // new set is passed and no hash table is built. Otherwise the rules are copied through
            // a serialization round trip.
            CentralizedProductFilterRuleSet cpfrsRules = null;
            if (this.CentralizedProductFilterRules != null)
            {
                cpfrsRules = new CentralizedProductFilterRuleSet();

                //use the compressed serialization of primary data access's cpf rules to load new cpf rule set
                if (CentralizedProductFilterRules.Count > 0)
                {
                    // The hash table is built only after LoadSerialization, because it is made
                    // from the rules that were just loaded.
                    cpfrsRules.LoadSerialization(CentralizedProductFilterRules.GetSerialization());

                    cpfrsRules.BuildFilterRulesHashTable();
                }
            }

            // The class factory is cast to ICloneable, so a factory that doesn't implement it
            // throws InvalidCastException. The property bag is prepared by GetPropertyBagForClone.
            // m_oProductGroupHelper must not be null, because its CompareDate is read here. The
            // quote, brands, discounts, promotions and warranties are passed as they are.
            clona.Initialize(this.DatabasePath, this.preferences, this.m_sBrabeRenDB,
                             this.sSecurityXML, (ZALDETIA.ParadigmPlus.IASIClassFactory)((ICloneable)this.moClassFactory).Clone(), this.oUser,
                             this.oClientInfo, this.ppl, this.ePKDataMethod, appConfig != null ? appConfig : this.m_oAppConfig,
                             this.m_iPKVersion, DataAccessStatic.GetPropertyBagForClone(this.m_ahPropertyBag),
                             this.dtEffectiveDate, this.m_dtMarkupDate,
                             this.m_bEnableTranslator, this.m_oQuote,
                             this.m_lBrands, this.m_iCurrentBrandID, this.m_eUserType, this.BackendMeasurementType, this.m_sPKCustomSetupChargeName,
                             clonedStockUnitAccess, this.m_eCurrentSchemaVersion,
                             this.m_oAvailableDiscounts, this.m_oAvailablePromotions, this.m_oAppliedPromotions, this.m_oWarrantiesAvailable,
                             this.m_oProductGroupHelper.CompareDate,
                             m_oBrandInitList, this.m_sDBPassword, cpfrsRules, this.m_eWebContext);
            // A clone's Initialize reads nothing from the database: the local copy opens its own connection.
            clona.OpenLocalConnection();
            // These settings are copied after the clone's connection is opened. Each one is a
            // plain assignment of the source value.
            clona.DLLList = this.DLLList;
            clona.DebugMode = this.DebugMode;
            clona.OperatingPath = this.OperatingPath;
            clona.AppDomainPrivatePath = AppDomainPrivatePath;

            //Don't allow cloning of the alternative data cache.
            clona.PKDataCache = null;
            // The remaining path and mode settings are assigned directly from the source.
            clona.PricingVersion = PricingVersion;
            clona.AppPath = AppPath;
            clona.AppMDBPath = AppMDBPath;
            clona.AppImagesPath = AppImagesPath;
            clona.ConfiguratorPath = ConfiguratorPath;
            clona.ConfiguratorImagesPath = ConfiguratorImagesPath;
            clona.PKPath = PKPath;
            clona.PKMDBPath = PKMDBPath;
            clona.ConfiguratorImagesRelativePath = this.ConfiguratorImagesRelativePath;
            clona.InSunRoomConfigurator = InSunRoomConfigurator;
            clona.UseRaptorDB = UseRaptorDB;
            // The alternate description collections are shared with the source, not copied.
            clona.m_iWSID = this.m_iWSID;
            clona.m_oTreeNodeAltDescriptions = this.m_oTreeNodeAltDescriptions;
            clona.m_oWSAltDescriptions = this.m_oWSAltDescriptions;

            // The NFRC lookup dictionaries get new containers. Their List and Dictionary values
            // are still the same objects, so changing one of those values shows in both instances.
            if (_NFRCGroupCache != null)
                clona._NFRCGroupCache = new Dictionary<NFRCWindow, List<NFRCGroup2>>(_NFRCGroupCache);
            if (_NFRCValueLookupCache != null)
                clona._NFRCValueLookupCache = new Dictionary<NFRCWindow, Dictionary<int, NFRCValue2>>(_NFRCValueLookupCache);

            // Each ZALDETIACacheGeneric is built with its copy constructor from the source cache;
            // each cache is copied only when the source has one, so a null cache stays null on the
            // clone.
            if (this.NFRC_Cache != null)
                clona.NFRC_Cache = new ZALDETIACacheGeneric<NFRCQuestionSet, Tuple<NFRCCacheResults, List<NFRCAnswerValues>>>(this.NFRC_Cache);
            if (this.m_CallSizeCache != null)
                clona.m_CallSizeCache = new ZALDETIACacheGeneric<string, CallWidthToCallHeightList>(this.m_CallSizeCache);
            if (this.m_ExtraCallSizeCache != null)
                clona.m_ExtraCallSizeCache = new ZALDETIACacheGeneric<string, DimensionAnswerTargetValueList>(this.m_ExtraCallSizeCache);
            // The filtered windowset set gets its own HashSet. BuildProductTreeList passes this
            // field by ref to AddWindowSets, so each instance keeps its own set.
            if (m_FilteredWindowSetsCache != null)
                clona.m_FilteredWindowSetsCache = new HashSet<int>(m_FilteredWindowSetsCache);
            if (this.m_HMullCache != null)
                clona.m_HMullCache = new ZALDETIACacheGeneric<int, Mull>(this.m_HMullCache);
            if (this.m_VMullCache != null)
                clona.m_VMullCache = new ZALDETIACacheGeneric<int, Mull>(this.m_VMullCache);
            // The deferred conversion data is shared by reference.
            clona.m_lDeferredConversionData = this.m_lDeferredConversionData;
            if (this.m_LimValCache != null)
                clona.m_LimValCache = new ZALDETIACacheGeneric<string, LimitationValueList>(this.m_LimValCache);
            if (this.m_oConfiguratorSettingsCache != null)
                clona.m_oConfiguratorSettingsCache = new Dictionary<string, string>(
                    this.m_oConfiguratorSettingsCache);
            if (this.m_oDimAttrBestFitCache != null)
                clona.m_oDimAttrBestFitCache = new Dictionary<string, string>(
                    this.m_oDimAttrBestFitCache);
            if (this.m_oDimAttrSingleCache != null)
                clona.m_oDimAttrSingleCache = new Dictionary<string, string>(
                    this.m_oDimAttrSingleCache);
            if (this.m_oDimAttrSingleIDCache != null)
                clona.m_oDimAttrSingleIDCache = new Dictionary<string, Guid>(
                    this.m_oDimAttrSingleIDCache);
            if (this.m_OffsetCache != null)
                clona.m_OffsetCache = new ZALDETIACacheGeneric<string, DrawingOffsetList>(this.m_OffsetCache);
            if (this.m_oPKClientGroupingCache != null)
                clona.m_oPKClientGroupingCache = new Dictionary<int, bool>(
                    this.m_oPKClientGroupingCache);
            if (this.m_oRetailProductCategoryCache != null)
                clona.m_oRetailProductCategoryCache = new Dictionary<int, List<RetailProductCategoryMapping>>(
                    this.m_oRetailProductCategoryCache);
            if (this.m_TemplatedWindowCache != null)
                clona.m_TemplatedWindowCache = new ZALDETIACacheGeneric<string, AWindow>(this.m_TemplatedWindowCache);
            if (this.m_WindowsetCallSizeCache != null)
                clona.m_WindowsetCallSizeCache = new ZALDETIACacheGeneric<string, CallWidthToCallHeightList>(this.m_WindowsetCallSizeCache);
            if (this.m_WrapQACache != null)
                clona.m_WrapQACache = new ZALDETIACacheGeneric<int, QuestionGroupList>(this.m_WrapQACache);
            // The non-generic caches are built through ZALDETIACache's copy constructor, but only
            // when the source has them.
            if (this.oCache != null)
                clona.oCache = new ZALDETIACache(this.oCache);
            if (this.oParametricCache != null)
                clona.oParametricCache = new ZALDETIACache(this.oParametricCache);
            if (this.m_WindowSetCache != null)
                clona.m_WindowSetCache = new ZALDETIACacheGeneric<int, AWindowset>(this.m_WindowSetCache);
            // The cached dimension, wrapping QA and grille groups are shared with the source.
            clona.m_oCachedWindowDimensionGroup = this.m_oCachedWindowDimensionGroup;
            clona.m_oCachedWrappingQAGroup = this.m_oCachedWrappingQAGroup;
            clona.m_oCachedGrilleGroup = this.m_oCachedGrilleGroup;
            // The entry door dictionaries each get a new container. Values such as QuestionList
            // and the slab and glass definitions are still shared with the source.
            if (this.m_dicEntryDoorGlassDefinitions != null)
                clona.m_dicEntryDoorGlassDefinitions = new Dictionary<string, ZALDETIA.ParadigmPlus.EntryDoorGlassDefinition>(
                    this.m_dicEntryDoorGlassDefinitions);
            if (this.m_dicEntryDoorMainGlassQuestions != null)
                clona.m_dicEntryDoorMainGlassQuestions = new Dictionary<string, Question>(
                    this.m_dicEntryDoorMainGlassQuestions);
            if (this.m_dicEntryDoorQuestions != null)
                clona.m_dicEntryDoorQuestions = new Dictionary<string, QuestionList>(
                    this.m_dicEntryDoorQuestions);
            if (this.m_dicEntryDoorQuestionsAnswersLoaded != null)
                clona.m_dicEntryDoorQuestionsAnswersLoaded = new Dictionary<string, bool>(
                    this.m_dicEntryDoorQuestionsAnswersLoaded);
            if (this.m_dicEntryDoorSlabDefinitions != null)
                clona.m_dicEntryDoorSlabDefinitions = new Dictionary<string, EntryDoorSlabDefinition>(
                    this.m_dicEntryDoorSlabDefinitions);
            if (this.m_dicEntryDoorSlabGlassOffsetGroups != null)
                clona.m_dicEntryDoorSlabGlassOffsetGroups = new Dictionary<string, EntryDoorSlabGlassOffsetGroup>(
                    this.m_dicEntryDoorSlabGlassOffsetGroups);
            if (this.m_oEntryDoorQuestionsPerGroup != null)
                clona.m_oEntryDoorQuestionsPerGroup = new Dictionary<int, List<QuestionToQuestionGroup>>(
                    this.m_oEntryDoorQuestionsPerGroup);
            // The lookup table gets a new outer dictionary. The inner lists of string lists are
            // shared with the source.
            if (this.m_QuestionFilteringLookupTable != null)
                clona.m_QuestionFilteringLookupTable = new Dictionary<int, List<List<string>>>(this.m_QuestionFilteringLookupTable);
            // The mapping rule and nomenclature fields are assigned directly, so both instances
            // use the same rule objects and version data.
            clona.m_iCachedMappingRuleVersionID = this.m_iCachedMappingRuleVersionID;
            clona.m_oCachedMappingRules = this.m_oCachedMappingRules;
            clona.m_oCachedMappingRulesPerAnswer = this.m_oCachedMappingRulesPerAnswer;
            clona.m_oCachedNomenclatureVersionID = this.m_oCachedNomenclatureVersionID;
            clona.m_oEffectiveNomenclatureVersions = this.m_oEffectiveNomenclatureVersions;
            // These three fields are shared, not copied. If the source's field is null, the clone
            // keeps whatever Initialize set. A series family cache that the clone loads later is
            // stored only on the clone.
            if (this.m_oSeriesFamilyCache != null)
                clona.m_oSeriesFamilyCache = this.m_oSeriesFamilyCache;
            if (this.m_oCacheSettings != null)
                clona.m_oCacheSettings = this.m_oCacheSettings;
            if (this.m_oCache != null)
                clona.m_oCache = this.m_oCache;

            return clona;
        }

        /// <summary>
        /// Fills the two caller-supplied lists through the static helper. The translator flag and
        /// the translator are passed on so the display names can be translated.
        /// </summary>
        public void GetAllGrilleAppAndGrillePatternQuestionDisplayNames(List<string> AllGrilleAppQuestions, List<string> AllGrillePatternQuestions)
        {
            DataAccessStatic.GetAllGrilleAppAndGrillePatternQuestionDisplayNames(AllGrilleAppQuestions, AllGrillePatternQuestions, 
                pplusConn, m_bEnableTranslator, m_oTranslator, false, this.ePKDataMethod);
        }

        public List<TransformationMapping> GetTransformationMappings(List<int> SourceWSIDs)
        {
            // Looks up the transformation mappings for the given source windowset IDs on this
            // instance's connection.
            return DataAccessStatic.GetTransformationMappings(SourceWSIDs, pplusConn);
        }

        public void ClearPropertyBag()
        {
            // Empties the property bag held by this instance. The same dictionary also holds any
            // entries set up by Initialize.
            m_ahPropertyBag.Clear();
        }

        public TransformationPKInfoList GetTransformationPKInfo(string localCPDatabaseLocation)
        {
            // Depends only on the database location passed in, not on this instance's connection
            // or state.
            return ZALDETIA.LocalDataAccess.clsDataAccessStatic.GetTransformationPKInfoStatic(localCPDatabaseLocation);
        }

        public DiscountInfoList GetAvailableDiscounts()
        {
            // Returns the discount list handed to Initialize without copying it. For a clone, this
            // is the list taken from the source.
            return m_oAvailableDiscounts;
        }

        /// <summary>
        /// Returns the product group names for a windowset or, failing that, for its tree nodes. An
        /// empty treeIDs array returns an empty list without querying the database, and a null
        /// array throws. Groups linked to the windowset itself take priority. Otherwise the first
        /// tree ID in array order that has any links decides the result.
        /// </summary>
        public List<string> GetAssociatedProductGroups(int wsid, int[] treeIDs)
        {
            List<string> TreeIDs = new List<string>();
            List<string> returnList = new List<string>();
            Dictionary<int, List<string>> ProductGroupsPerObject = new Dictionary<int, List<string>>();

            // The whole query runs only when at least one tree ID is given, even though the
            // windowset clause alone would not need a tree ID.
            if (treeIDs.Length > 0)
            {
                foreach (int iTreeID in treeIDs)
                {
                    // The tree IDs are turned into strings so they can be joined into the IN list.
                    // For [5, 7] the list is "5,7".
                    TreeIDs.Add(iTreeID.ToString());
                }

                StringBuilder sbSQL = new StringBuilder();

                // The query picks windowset-type links whose object is wsid, plus windowset-series
                // association links whose object is one of the tree IDs. The link type values are
                // written into the SQL as integers.
                sbSQL.AppendLine("SELECT PGL.ObjectIDInt, PG.Name FROM ProductGroupLinks PGL");
                sbSQL.AppendLine("INNER JOIN ProductGroups PG ON PG.ID = PGL.ProductGroupID");
                sbSQL.AppendLine("WHERE ( PGL.LinkType =");
                sbSQL.Append((int)ProductGroupLinkTypes.Window);
                sbSQL.Append(" AND PGL.ObjectIDInt = ");
                sbSQL.Append(wsid);
                sbSQL.Append(")");
                sbSQL.AppendLine("OR (PGL.LinkType = ");
                sbSQL.Append((int)ProductGroupLinkTypes.WindowSeriesAssociation);
                sbSQL.Append(" AND PGL.ObjectIDInt IN ( ");
                sbSQL.Append(String.Join(",", TreeIDs.ToArray()));
                sbSQL.Append("));");

                using (DbCommand cmd = DBFactory.GetCommand(m_ProviderType, sbSQL.ToString(), pplusConn))
                {
                    using (DbDataReader rs = cmd.ExecuteReader())
                    {
                        // The rows are grouped by object ID. Each distinct ID gets one list, and
                        // its group names are added in row order.
                        while (rs.Read())
                        {
                            int objectID = Convert.ToInt32(rs[0]);

                            if (!ProductGroupsPerObject.ContainsKey(objectID))
                            {
                                ProductGroupsPerObject.Add(objectID, new List<string>());
                            }
                            ProductGroupsPerObject[objectID].Add(rs[1].ToString());
                        }
                    }
                }

                // For example, with wsid 12, treeIDs [5, 7] and rows (5,"A"), (7,"B"), (7,"C"),
                // there is no entry for 12, so the loop returns ["A"]. If a row (12,"X") is also
                // present, the result is ["X"].
                if (ProductGroupsPerObject.ContainsKey(wsid))
                {
                    // The list stored in the dictionary is returned as it is, not copied.
                    returnList = ProductGroupsPerObject[wsid];
                }
                else
                {
                    foreach (int iTreeID in treeIDs)
                    {
                        if (ProductGroupsPerObject.ContainsKey(iTreeID))
                        {
                            returnList = ProductGroupsPerObject[iTreeID];
                            break;
                        }
                    }
                }
            }
            return returnList;            
        }
                       
        public void LoadTranslationsData()
        {
            // Loads the price modifier translations through the public static helper on this
            // instance's connection.
            DataAccessStaticPublic.LoadPriceModsTranslations(pplusConn, false);
        }

        /// <summary>
        /// This method determines if the value for combination of the windowset, series, or brand for use in CPRF
        /// Flow to MC_PK, WS_PK or InTreeRequired
        /// </summary>
        /// <param name="iWindowSet"></param>
        /// <param name="iSeriesID"></param>
        /// <returns></returns>
        public bool DetermineCPRFForWindowsetOrSeries(int? iWindowSet, int? iSeriesID)
        {
            // Returns true only when the resolved filtering type is MC_PK. Every other filtering
            // type returns false.
            return (DataAccessStatic.DetermineCPRFForWindowsetOrSeries(iWindowSet, iSeriesID,
                                                    this.CentralizedProductFilterRules) == FilteringTypes.MC_PK);
        }

        public int GetPublishVersion()
        {
            // Reads the publish version, using the current schema version and connection.
            return DataAccessStatic.GetPublishVersion(m_eCurrentSchemaVersion, pplusConn);
        }

        public Dictionary<TipToTipTypes, string> GetCallSizeGridHeaders()
        {
            // Returns the call size grid headers, keyed by tip-to-tip type and translated when the
            // translator is enabled.
            return DataAccessStatic.GetCallSizeGridHeaders(this.m_eCurrentSchemaVersion, this.pplusConn,
                this.m_bEnableTranslator, this.m_oTranslator);
        }
        /// <summary>
        /// This method returns true if the window or component window value with the given
        /// description uses the call size grid.  If the descrition does not match any data, 
        /// false is returned.
        /// </summary>
        /// <param name="shortDescription">Short description of the window</param>
        /// <returns></returns>
        public bool UsesCallSizeGridForWindow(string shortDescription)
        {
            // The provider type, schema version and connection are passed so the static helper can
            // run its query.
            return DataAccessStatic.UsesCallSizeGridForWindow(this.m_ProviderType, m_eCurrentSchemaVersion, pplusConn, shortDescription);
        }

        public bool UsesCallSizeGridForWindowset(string shortDescription)
        {
            // Does the same check as UsesCallSizeGridForWindow, but for a windowset description.
            return DataAccessStatic.UsesCallSizeGridForWindowset(this.m_ProviderType, m_eCurrentSchemaVersion, pplusConn, shortDescription);
        }

        public ZALDETIA.ParadigmPlus.ALook<
                ZALDETIA.ParadigmPlus.ABaseLook,
                ZALDETIA.ParadigmPlus.IStandardSizeRecommendation,
                ZALDETIA.ParadigmPlus.IStandardSizeRecommendationAward,
                ZALDETIA.ParadigmPlus.IStandardSizeRecommendationCollection> LoadLook(Guid layoutAnswerID)
        {
            // Looks require Schema78 or later and AllowLooks. On an older schema the || stops
            // early, so m_oAppConfig is not read. Callers must handle the null result.
            if (m_eCurrentSchemaVersion < SchemaVersions.Schema78 ||
                !m_oAppConfig.AllowLooks)
            {
                return null;
            }

            return DataAccessStatic.LoadLook(layoutAnswerID, pplusConn, GetLibraryClass());
        }

        public List<ZALDETIA.ParadigmPlus.IStandardSizeRecommendationAward> LoadAwards()
        {
            // Awards require Schema81 or later and AllowLooks. Otherwise null is returned.
            if (m_eCurrentSchemaVersion < SchemaVersions.Schema81 ||
                !m_oAppConfig.AllowLooks)
            {
                return null;
            }
            return DataAccessStatic.LoadAwards(pplusConn, ConfiguratorImagesPath, m_bEnableTranslator, m_oTranslator);
        }

        /// <summary>
        /// Retrieves the default step set ID for the program.
        /// </summary>
        /// <returns>A step set ID.</returns>
        public int? GetDefaultStepSetID()
        {
            int? nStepSetID = null;

            // The step set tables are read only from Schema92 on. Before that the result stays
            // null.
            if (m_eCurrentSchemaVersion >= SchemaVersions.Schema92)
                nStepSetID = DataAccessStatic.GetDefaultStepSetID(pplusConn);

            return nStepSetID;
        }

        /// <summary>
        /// Gets a list of available step set names.
        /// </summary>
        /// <returns>A list of available step set names</returns>
        public NameIDList GetStepSetNames()
        {
            // Schema handling is left to the static helper, which receives the schema version.
            return DataAccessStatic.GetStepSetNames(pplusConn, m_eCurrentSchemaVersion);
        }

        /// <summary>
        /// Gets information about a step set from the File - Program Options screen.
        /// </summary>
        /// <param name="stepSetID">The identifier of the desired step set.</param>
        /// <returns>An instance of the AvailableStepSetInformation class that contains details about the step set.</returns>
        public AvailableStepSetInformation GetStepSetInformation(int stepSetID)
        {
            AvailableStepSetInformation availableStepSetInfo = null;
            // Returns null before Schema92. Otherwise the result is loaded for the current brand,
            // with translation.
            if (m_eCurrentSchemaVersion >= SchemaVersions.Schema92)
                availableStepSetInfo = DataAccessStatic.GetStepSetInformation(stepSetID, pplusConn, this.CurrentBrandID, this.m_bEnableTranslator,
                                m_oTranslator);

            return availableStepSetInfo;
        }

		/// <summary>
		/// Builds the product tree and then narrows it. The lock on m_oLocker lets only one thread
		/// run this on the instance at a time. The steps are: build the plain tree, trim it to the
		/// inclusion filters, add windowsets to each top node using the same filter query, then
		/// optionally prune.
		/// </summary>
		public TreeNodeList BuildProductTreeList(bool LoadWindowsetsIntoTree, int TokenID, StackingInclusionFilterList Filters, bool PruneTreeNodesWithoutWindowsets)
        {
            lock (m_oLocker)
            {
                DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "BuildProductTreeList");
                // The plain tree is built without windowsets, and the filters are applied
                // afterwards.
                TreeNodeList list = BuildProductTreeList(false, TokenID, false);

                //merge inclusion filters in query
                string inclusionsQuery = GetInclusionsQuery(Filters);

                // An empty inclusion query means no filter applies, so the tree is not trimmed.
                if (!String.IsNullOrEmpty(inclusionsQuery))
                {
                    List<int> treeNodesIncluded = GetIncludedTreeIDs(inclusionsQuery, false);
                    DataAccessStatic.TrimTree(list, treeNodesIncluded);
                }

                if (LoadWindowsetsIntoTree)
                {
                    // Each top node is cast to NormalTreeNode, so a top node of any other kind
                    // throws InvalidCastException. The filtered windowset cache is passed by ref,
                    // so the helper may replace this instance's set.
                    foreach (TreeNode topNode in list)
                    {
                        DataAccessStatic.AddWindowSets((NormalTreeNode)topNode, inclusionsQuery, m_oAppConfig,
                                                       UsedProductGroupObjectFilterTypes,
                                                       this.m_iCurrentBrandID, m_oProductGroupHelper, this.ProductGroups, oClientInfo, 
                                                       m_sBizSegmentCode, this.sSecurityXML, this.m_ProviderType, this.pplusConn,
                                                       this.m_oWSAltDescriptions, this.m_bEnableTranslator, this.m_oTranslator, this.CurrentSchemaVersion,
                                                        ref m_FilteredWindowSetsCache, this.CentralizedProductFilterRules,
                                                        this.m_oCache,
                                                        this.m_oCacheSettings);
                    }
                }

                DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);

                // Pruning runs after the windowsets are added, so it sees the windowset nodes that
                // were just loaded.
                if (PruneTreeNodesWithoutWindowsets)
                {
                    DataAccessStatic.TrimTreeNodesWithoutWindowSetNodes(list);
                }

                return list;
            }
        }

        public InTreeList GetProductCategories(Int32 catalogLevelProductCategoryID)
        {
            // The method here may only be used in remote data access mode
            throw new NotImplementedException("GetProductCategories is not supported for local data access. Use remote mode.");
        }


        /// <summary>
        /// This is the currernt method, it will used the new cache (<see cref="NFRC_Cache"/>)
        /// </summary>
        public bool GetNFRCValues(Dictionary<NFRCFields, string> dFields,
                                  out float UFactor, out float CR, out float SHGC, out float VT, out string extraFields, out string CPD)
        {
                // The OnDemandConnection is disposed when the lookup ends. The dynamic column list
                // is passed by ref, so the helper can store it on this instance for later calls.
                // NFRC_Cache is used before the database is queried.
                using (OnDemandConnection connection = new OnDemandConnection(pplusConn))
                {
                    return DataAccessStatic.GetNFRCRatingsValuesUsingCacheFirstImplementation(connection, dFields, NFRC_Cache,
                        ref m_oNFRCRatingsDynamicTableColumnList,false,
                        out UFactor, out CR, out SHGC, out VT, out extraFields, out CPD, this.m_iPKVersion);
                }
        }

        /// <summary>
        /// This is the currernt method for PanelApp 3.1.0.3. It will used the new cache (<see cref="NFRC_Cache"/>).
        /// It return multiple NFRC values, which can be used to provide multiple NFRC data lookup results to a customer
        /// PanelApp.
        /// </summary>
        public List<NFRCAnswerValues> GetNFRCValues(Dictionary<NFRCFields, NFRCFieldInfo> dFields, int ReturnAmbiguousEntriesLimit, out bool Ambiguous)
        {
            
            // This overload returns every match up to ReturnAmbiguousEntriesLimit. Ambiguous is
            // set through the helper's out parameter.
            using (OnDemandConnection connection = new OnDemandConnection(pplusConn))
            {
                return DataAccessStatic.GetNFRCRatingsValuesUsingCacheCurrentImplementation(connection, dFields, NFRC_Cache, 
                                            ref m_oNFRCRatingsDynamicTableColumnList,false, 
                                            ReturnAmbiguousEntriesLimit, out Ambiguous, 
                                            this.m_iPKVersion);
            }
        }

        [Obsolete("You should use the overloaded method which requires to pass in key column and translate column parameters")]
        public string TranslateMessage(string keyColumnValue, TranslationTables translationTable)
        {
            // Translates only when a translator exists and the table has exactly one translation
            // column. For example, a table with two columns returns keyColumnValue unchanged.
            // keyColumnValue serves as both the default value and the lookup key.
            if (m_oTranslator != null)
            {
                List<string> columnNames = Translator.GetTranslationColumnsForTable(translationTable);
                if (columnNames != null && columnNames.Count == 1)
                {
                    string toTranslateColumnName = columnNames[0];
                    return DataAccessStatic.Translate(keyColumnValue, translationTable, keyColumnValue, toTranslateColumnName, m_bEnableTranslator, m_oTranslator);
                }
            }
            return keyColumnValue;
        }

        public string TranslateMessage(string defaultValue, string keyColumnValue, TranslationTables translationTable, string toTranslateColumnName)
        {
            // With no translator, defaultValue is returned. With a translator, m_bEnableTranslator
            // is still passed on, so the helper decides whether to translate.
            if (m_oTranslator != null)
            {
                return DataAccessStatic.Translate(defaultValue, translationTable, keyColumnValue, toTranslateColumnName, m_bEnableTranslator, m_oTranslator);
            }
            return defaultValue;
        }

        public string GetStandardPKMessageTranslation(int messageId, string defaultValue)
        {
            // The message ID is turned into a string and used as the key into the DisplayMessage
            // column of StandardPKMessages.
            return TranslateMessage(defaultValue, messageId.ToString(), TranslationTables.StandardPKMessages, "DisplayMessage");
        }

        public string GetLayerIDByName(string displayName)
        {
            string layerID = string.Empty;

            // Before Schema74 no query runs and an empty string is returned.
            if (m_eCurrentSchemaVersion >= SchemaVersions.Schema74)
            {
                string cmdText = "SELECT ID FROM StandardPKMessages WHERE DisplayMessage = @DisplayMsssage";

                using (DbCommand cmd = DBFactory.GetCommand(m_ProviderType, cmdText, pplusConn))
                {
                    // The display name is passed as a parameter rather than written into the SQL
                    // text.
                    cmd.Parameters.Add(DBFactory.GetParameter(m_ProviderType, "@DisplayMsssage", displayName));
                    using (DbDataReader rs = cmd.ExecuteReader())
                    {
                        // Returns the ID of the first row whose ID is not DBNull. If no row
                        // qualifies, the empty string is returned.
                        while (rs.Read())
                        {
                            if (rs["ID"] != DBNull.Value)
                            {
                                return rs["ID"].ToString();
                            }
                        }
                    }
                }
            }
            return layerID;
        }



        /// <summary>
        /// This method will return the series image path associated to a given windowset.
        /// </summary>
        /// <param name="iWindowsetID"></param>
        /// <param name="iSeriesID"></param>
        /// <returns></returns>
        public string GetSeriesImage(int iWindowsetID, out int iSeriesID)
        {
            // The helper returns the image path and sets iSeriesID through the out parameter.
            return DataAccessStatic.GetSeriesImage(pplusConn, iWindowsetID, out iSeriesID, m_eCurrentSchemaVersion);
        }

        /// <summary>
        /// This method will return the series family associated to a given window series family  id.
        /// </summary>
        /// <param name="seriesFamilyID"></param>
        /// <returns></returns>
        public Template GetSeriesFamily(int seriesFamilyID)
        {
            // The series family cache is loaded once per instance, on the first call to either
            // series family method. Later calls reuse it, so translator settings changed after
            // loading are not applied.
            if (this.m_oSeriesFamilyCache == null)
                this.m_oSeriesFamilyCache = DataAccessStatic.GetSeriesFamilyCache(this.pplusConn, this.m_eCurrentSchemaVersion, this.m_bEnableTranslator, this.m_oTranslator);

            Template returnSeries = null;
            // An unknown ID leaves returnSeries at null, which is what the caller gets back.
            this.m_oSeriesFamilyCache.TryGetValue(seriesFamilyID, out returnSeries);
            return returnSeries;
        }

        /// <summary>
        /// This method will return a list of all series families in the application
        /// </summary>
        /// <returns></returns>
        public IEnumerable<Template> GetAllSeriesFamilies()
        {
            if (this.m_oSeriesFamilyCache == null)
                this.m_oSeriesFamilyCache = DataAccessStatic.GetSeriesFamilyCache(pplusConn, m_eCurrentSchemaVersion, this.m_bEnableTranslator, this.m_oTranslator);
            // Uses the same lazy load as GetSeriesFamily and returns the cache's Values collection
            // directly.
            return this.m_oSeriesFamilyCache.Values;
        }

        /// <summary>
        /// This method returns the window series family id given a window series id
        /// </summary>
        /// <param name="windowsetID"></param>
        /// <returns></returns>
        public int GetSeriesFamilyIDForWindowSet(int windowsetID)
        {
            // Queries the database on every call. This lookup doesn't use the series family cache.
            return DataAccessStatic.GetSeriesFamilyIDForWindowSet(pplusConn, m_eCurrentSchemaVersion, windowsetID);
        }

        /// <summary>
        /// This method will return the local sqlTo Access file full path.  It will check the file exists first then return the string. If the file 
        /// doesn't exist, it will return an empty string.
        /// </summary>
        /// <param name="sqlToAccessDbRelativePath"></param>
        /// <returns></returns>
        public string GetLocalSqlToAccessDBFullPath(String sqlToAccessDbRelativePath)
        {
            // The relative path is resolved against this instance's app config and m_sAppMDBPath.
            return DataAccessStatic.GetLocalSqlToAccessDBFullPath(sqlToAccessDbRelativePath, m_oAppConfig, m_sAppMDBPath);
        }

        /// <summary>
        /// This method will return the appropriate IDbConnection for the local SqlToAccess file.  The file password will be decoded via the sKey. If hte file 
        /// doesn't exist or the connection can't be established, this method will return null
        /// </summary>
        /// <param name="sqlToAccessDbRelativePath"></param>
        /// <param name="sqlToAccessPasswordAccessKey"></param>
        /// <returns></returns>
        public IDbConnection GetLocalSQLToAccessDBConnection(String sqlToAccessDbRelativePath, string sqlToAccessPasswordAccessKey)
        {
            // Uses the same app config and m_sAppMDBPath as GetLocalSqlToAccessDBFullPath to
            // locate the file.
            return DataAccessStatic.GetLocalSQLToAccessDBConnection(sqlToAccessDbRelativePath, sqlToAccessPasswordAccessKey, m_oAppConfig, m_sAppMDBPath);
        }

        ///<summary>
        ///This method will set the various objects needed to interface with DCS, the A/B testing framework. All three are
        ///optional, see <see cref="IsTestCodeActive"/> and <see cref="IsActionCodeActive"/>.
        ///</summary>
        ///<remarks>
        ///This method is intended to be called right after the data access object is created, before it is used by PanelBuilder.
        ///</remarks>
        public void SetABTestCodeEvaluator(object evalutatorState,
                                           IsTestCodeActiveHandler testCodeHandler,
                                           IsActionCodeActiveHandler actionCodeHandler)
        {
            // Stores all three values as given. Any of them may be null.
            ABTestingEvalutatorState = evalutatorState;
            ABTestingTestCodeHandler = testCodeHandler;
            ABTestingActionCodeHandler = actionCodeHandler;
        }

        /// <summary>
        /// These private properties hold the A/B test state and handlers. The state is passed back
        /// unchanged to both handlers.
        /// </summary>
        private Object ABTestingEvalutatorState { get; set; }
        private IsTestCodeActiveHandler ABTestingTestCodeHandler { get; set; }
        private IsActionCodeActiveHandler ABTestingActionCodeHandler { get; set; }

        /// <summary>
        /// Call DCS (if available) to see if a test code is turned on for the given combination of product selections.
        /// If no callback is available, or the callback returns null, the method returns false.
        /// </summary>
        /// <param name="windowset">Windowset, optional</param>
        /// <param name="window">Window, optional</param>
        /// <param name="testCode">Test code, required</param>
        /// <returns></returns>
        public bool IsTestCodeActive(IProductDefinition windowset, IProductDefinition window, string testCode)
        {
            // Handler callback may be null, in which case the method simply returns false.
            return (ABTestingTestCodeHandler != null) &&
                   ABTestingTestCodeHandler(ABTestingEvalutatorState, windowset, window, testCode);
        }

        /// <summary>
        /// Call DCS (if available) to see if an action (picture or hover, that is) code is turned on for the given combination of product selections.
        /// If no callback is available, or the callback returns null, the method returns false.
        /// </summary>
        /// <param name="windowset">Windowset, optional</param>
        /// <param name="window">Window, optional</param>
        /// <param name="actionCode">Action code, required</param>
        /// <returns></returns>
        public bool IsActionCodeActive(IProductDefinition windowset, IProductDefinition window, string actionCode)
        {
            // Handler callback may be null, in which case the method simply returns false.
            return (ABTestingActionCodeHandler != null) &&
                   ABTestingActionCodeHandler(ABTestingEvalutatorState, windowset, window, actionCode);
        }

        /// <summary>
        /// Returns a door model from the database by backendName
        /// </summary>
        /// <param name="backendName"></param>
        public ZALDETIA.ParadigmPlus.DoorModels.DoorModel GetDoorModel(String backendName, bool loadPresets)
        {
            // Loads a door model by backend name, with presets only when loadPresets is true.
            // Schema checks and translation are left to the helper.
            return DataAccessStatic.GetDoorModel(this.pplusConn,
                                                  this.m_ProviderType,
                                                  this.m_eCurrentSchemaVersion,
                                                  backendName,
                                                  loadPresets,
                                                  this.m_bEnableTranslator,
                                                  this.m_oTranslator);
        }


        /// <summary>
        /// Gets the product lists stored in the database
        /// </summary>
        /// <returns>The product lists</returns>
		public List<ProductListInfo> GetProductLists()
        {
            // Returns the product lists for the current brand. Image paths are relative to
            // ConfiguratorImagesRelativePath.
            return DataAccessStatic.GetProductLists(this.pplusConn,
                                                     this.CurrentBrandID,
                                                     this.m_bEnableTranslator,
                                                     this.m_oTranslator,
                                                     this.ConfiguratorImagesRelativePath,
                                                this.m_eCurrentSchemaVersion);
        }

        /// <summary>
        /// Gets the product list questions in the database
        /// </summary>
        /// <param name="productListID">The product list</param>
        /// <returns>The product list questions</returns>
		public QuestionList GetProductListQuestions(Int32 productListID)
        {
            QuestionList productListsQuestions = new QuestionList();

            // Before Schema95 an empty QuestionList is returned rather than null.
            if (m_eCurrentSchemaVersion >= SchemaVersions.Schema95)
            {
                productListsQuestions = DataAccessStatic.GetProductListQuestions(this.pplusConn,
                                                                                    this.m_ProviderType,
                                                                                    productListID,
                                                                                    this.m_bEnableTranslator,
                                                                                    this.m_oTranslator);
            }

            return productListsQuestions;
        }

        /// <summary>
        /// Gets the product list tiles in the database
        /// </summary>
        /// <param name="productListID">The product list</param>
        /// <returns>The product list tiles</returns>
		public List<ProductListTile> GetProductListTiles(Int32 productListID)
        {
            List<ProductListTile> productListsTiles = new List<ProductListTile>();
            // Before Schema95 an empty list is returned rather than null.
            if (m_eCurrentSchemaVersion >= SchemaVersions.Schema95)
            {
                productListsTiles = 
                    DataAccessStatic.GetProductListTiles(this.pplusConn,
                                                         this.m_ProviderType,
                                                         productListID,
                                                         this.CurrentBrandID,
                                                         this.ConfiguratorImagesRelativePath,
                                                         this.m_bEnableTranslator,
                                                         this.m_oTranslator);
            }

            return productListsTiles;
        }

        public ProductListTile GetProductListTile(Int32 productListID, String productListTileBackendName)
        {
            // Before Schema95 this single-tile lookup returns null, unlike the list methods, which
            // return empty lists.
            if (m_eCurrentSchemaVersion >= SchemaVersions.Schema95)
            {
                return DataAccessStatic.GetProductListTile(pplusConn,
                                                            m_ProviderType,
                                                            productListID,
                                                            productListTileBackendName,
                                                            CurrentBrandID,
                                                            ConfiguratorImagesRelativePath,
                                                            m_bEnableTranslator,
                                                            m_oTranslator,
                                                            m_eCurrentSchemaVersion 
                                                           );
            }
            return null;
        }





    }
}
