using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Reflection;
using System.Runtime.Caching;
using System.Text;

using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.CentralizedProductFiltering;
using ZALDETIA.CommonLibrary.ProductGroups;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.ParadigmPlus.Data.Cache;
using ZALDETIA.User;

namespace ZALDETIA.ParadigmPlus.Data
{
    /// <summary>
    /// Provides ParadigmPlus methods to access Data and to Provide Large Object Services
    /// </summary>
    public partial class LocalDataAccess : IAppDataAccess, IDataAccess, ICloneable, System.IDisposable
    {

        #region Question Filtering Lookup Table Functions

        /// <summary>lookups the filtering table.</summary>
        /// <param name="GroupID">The group ID.</param>
        /// <returns></returns>
        [Obsolete("Use LookupQAFilteringTable to get the table data in rows instead of columns")]
        public List<List<string>> LookupFilteringTable(int GroupID)
        {
            lock (this.m_oLocker)
            {
                // Results kept here have no expiry and last as long as this instance, unlike the
                // RunCachedLookup results.
                if (m_QuestionFilteringLookupTable == null)
                    m_QuestionFilteringLookupTable = new Dictionary<int, List<List<string>>>();

                List<List<string>> theList;
                if (!m_QuestionFilteringLookupTable.TryGetValue(GroupID, out theList))
                {
                    // The legacy query returns the table by columns. LookupQAFilteringTable
                    // returns it by rows.
                    theList = DataAccessStatic.LookupQAFilteringTableLegacy(this.pplusConn, GroupID, this.CurrentSchemaVersion, m_oCache, m_oCacheSettings);
                    this.m_QuestionFilteringLookupTable.Add(GroupID, theList);
                }

                return theList;
            }
        }

        /// <summary>
        /// Looks up the filtering table from the database.  The resulting list of arrays has one element in the list per attribute record
        /// returned by the database.  CA_ERROR and anything below that is not considered eligible to be returned from the database.
        /// The outer Array is a list of attribute records (each of whith is a string array containing the attribute values for that record).
        /// The Inner array is an array of the attribute values belonging to each attribute record.
        /// For instance, calling LookupQAFilteringTable(1)[0][1] will return the first list in the return list ([0]) and inside of that list
        /// will be the second array ([1]) containing all the attribute values for the first list's attribute record.
        /// </summary>
        /// <param name="groupId">The question group id.</param>
        /// <returns></returns>
        public string[][] LookupQAFilteringTable(int groupId)
        {
            // Cache key parts are joined with "\0||\0" so neighbouring parts cannot run together.
            // For group 12 the key is "FullAttributeRecordsStringArray\0||\012". Unlike the other
            // attribute lookups, this key has no date, so the entry does not change with the
            // effective date.
            return m_oCache.RunCachedLookup(this.m_oCacheSettings,
                DataAccessCacheTimeToLiveSettings.CacheTypes.Attribute,
                string.Join("\0||\0", "FullAttributeRecordsStringArray", groupId.ToString()),
                () =>
                {
                    // The lock covers only the database query on a cache miss. Cache hits never
                    // wait for it.
                    lock (this.m_oLocker)
                    {
                        DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "LookupQAFilteringTable");
#pragma warning disable CS0618 // Type or member is obsolete
                        // The obsolete warning is turned off only around this call.
                        string[][] results = DataAccessStatic.LookupQAFilteringTable(this.pplusConn, groupId, this.CurrentSchemaVersion, m_oCache, m_oCacheSettings);
#pragma warning restore CS0618 // Type or member is obsolete
                        DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
                        return results;
                    }
                });
        }

        /// <summary>
        /// Gets the full list of attributes associated with the provided group ID.
        /// </summary>
        /// <param name="groupId">The group ID to find attributes for</param>
        /// <returns>The FullAttributeRecords associated with the provided group ID</returns>
        public IReadOnlyList<FullAttributeRecord> GetAttributeRecords(int groupId)
        {
            return m_oCache.RunCachedLookup(m_oCacheSettings,
                DataAccessCacheTimeToLiveSettings.CacheTypes.Attribute,
                string.Join("\0||\0", "FullAttributeRecords", groupId, EffectiveOrCurrentDate.Date.Ticks),
                () =>
                {
                    lock (this.m_oLocker)
                    {
                        DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "GetAttributeRecords");
                        List<FullAttributeRecord> results = DataAccessStatic.GetAttributeRecords(this.pplusConn, groupId,
                            this.EffectiveOrCurrentDate, this.m_eCurrentSchemaVersion, this.m_oCache, this.m_oCacheSettings);
                        DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
                        return results;
                    }
                });
        }

        /// <summary>
        /// Does a query against the provided group ID to find all attributes that match the provided first attribute.
        /// </summary>
        /// <param name="groupId">The group ID to pull attributes from</param>
        /// <param name="attr1">The first attribute that the returned attributes should all have.</param>
        /// <returns>All attributes which have the first attribute (Attr1) value being the provided value.</returns>
        public IReadOnlyList<FullAttributeRecord> LookupAttributesByAttr1(int groupId, string attr1)
        {
            return m_oCache.RunCachedLookup(m_oCacheSettings,
                DataAccessCacheTimeToLiveSettings.CacheTypes.Attribute,
                string.Join("\0||\0", "LookupAttributesByAttr1", groupId, attr1, EffectiveOrCurrentDate.Date.Ticks),
                () =>
                {
                    lock (this.m_oLocker)
                    {
                        DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "LookupAttributesByAttr1");
                        List<FullAttributeRecord> results = DataAccessStatic.LookupAttributesByAttr1(this.pplusConn, groupId, attr1,
                            this.EffectiveOrCurrentDate, this.m_eCurrentSchemaVersion, this.m_oCache, this.m_oCacheSettings);
                        DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
                        return results;
                    }
                });
        }

        /// <summary>
        /// Gets a list of Ids for the client grouping items
        /// </summary>
        /// <returns>The list of client grouping Ids</returns>
        public HashSet<int> GetClientGroupingIds()
        {
            // A new set is built on every call, so callers can change it without touching shared
            // data.
            return new HashSet<int>(DataAccessStatic.GetClientGroupingIds(this.pplusConn, this.m_ProviderType, this.oClientInfo, this.m_eCurrentSchemaVersion, this.m_oCache, this.m_oCacheSettings));
        }

        /// <summary>
        /// lookups the pricing attribute. Performs a basic pricing lookup using attribute codes.
        /// </summary>
        /// <param name="PriceCode">The Attribute for PriceCode.  If the PriceCode is the second in the table, then list it as Attr2 (this is typical).</param>
        /// <param name="PriceGroup">The Attribute Code for price group.  If the PriceCode is the second in the table, then list it as Attr2 (this is typical).</param>
        /// <param name="Attr1">The Attribute for Attr1</param>
        /// <param name="Attr2">The Attribute for Attr2 (this is the default location for Price Code and Price Group, in most cases)</param>
        /// <param name="priceBook">The Price Book ID to search within, with any data specified by pricecode, pricegroup, attr1 or attr2.  Price Book Id is optional.</param>
        /// <param name="bizSegment">The business segment code of the client (only apply to NFRC).</param>
        /// <returns>The PriceMatrixID</returns>
        public float LookupPricingAttr(string PriceCode, string PriceGroup, string Attr1, string Attr2, int priceBook, string bizSegment)
        {
            // The key holds every argument plus the effective day, so each price book and business
            // segment has its own cached price.
            return m_oCache.RunCachedLookup<float>(m_oCacheSettings, //Use parent object's cache settings to determine how long the data is safe to cache.
                DataAccessCacheTimeToLiveSettings.CacheTypes.AttributePricing, //This query can be categorized as a query getting attribute information.
                String.Join("\0||\0", PriceCode, PriceGroup, Attr1, Attr2, priceBook, bizSegment, EffectiveOrCurrentDate.Date.Ticks),
                () =>
                {
                    //This code runs when there is no data in the cache that satisfies the query (or the query result has expired from the cache).
                    lock (this.m_oLocker)
                    {
                        DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "LookupPricingAttr");
                        // The false argument is passed the same way in the other database calls in
                        // this file.
                        float price = DataAccessStatic.LookupPricingAttr(this.pplusConn, false, this.m_ProviderType,
                            this.m_eCurrentSchemaVersion, PriceCode, PriceGroup, Attr1, Attr2, priceBook, bizSegment, this.EffectiveOrCurrentDate,
                            this.m_oCache, this.m_oCacheSettings);
                        DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);

                        return price;
                    }
                }
                );
        }

        /// <summary>
        /// Look ups the pricing attribute.
        /// </summary>
        /// <param name="PriceCode">The price code.</param>
        /// <param name="PriceGroup">The price group.</param>
        /// <param name="Attr1">The attr1.</param>
        /// <param name="Attr2">The attr2.</param>
        /// <param name="priceBook">The price book.</param>
        /// <returns>System.Single.</returns>
        public float LookupPricingAttr(string PriceCode, string PriceGroup, string Attr1, string Attr2, int priceBook)
        {
            // An empty business segment is passed on and becomes part of the cache key.
            return this.LookupPricingAttr(PriceCode, PriceGroup, Attr1, Attr2, priceBook, String.Empty); //There is one overloaded method without bizSegment, which is passed as empty.            
        }

        /// <summary>
        /// Look ups the pricing attribute.
        /// </summary>
        /// <param name="PriceCode">The price code.</param>
        /// <param name="PriceGroup">The price group.</param>
        /// <param name="Attr1">The attr1.</param>
        /// <param name="Attr2">The attr2.</param>
        /// <returns>System.Single.</returns>
        public float LookupPricingAttr(string PriceCode, string PriceGroup, string Attr1, string Attr2)
        {
            // A price book of 0 stands for no specific price book here.
            return this.LookupPricingAttr(PriceCode, PriceGroup, Attr1, Attr2, 0);
        }

        /// <summary>
        /// Gets the attribute table format.
        /// </summary>
        /// <param name="attributesTableType">Type of the attributes table.</param>
        /// <param name="groupId">The group id.</param>
        /// <returns>AttributesTableFormat.</returns>
        public AttributesTableFormat GetAttributeTableFormat(AttributesTableType attributesTableType, int groupId)
        {
            return DataAccessStatic.GetAttributeTableFormat(this.pplusConn, attributesTableType, groupId, this.CurrentSchemaVersion, m_oCache, m_oCacheSettings);
        }

        /// <summary>
        /// Gets the grille engine.
        /// </summary>
        /// <returns>System.Object.</returns>
        public object GetGrilleEngine()
        {
            lock (this.m_oLocker)
            {
                DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "GetGrilleEngine");
                string sQuery = @"select Moniker from GrilleEngine";
                AGrilleEngine ge = null;
                using (DbCommand command = DBFactory.GetCommand(this.m_ProviderType, sQuery, this.pplusConn))
                {
                    command.CommandType = System.Data.CommandType.Text;
                    using (DbDataReader dr = command.ExecuteReader())
                    {
                        // Only the first row of GrilleEngine is read. If the table is empty or its
                        // moniker is null, the result is null and none of the properties are set.
                        if (dr.Read() && !dr.IsDBNull(0))
                        {
                            ge = GetGrilleEngineClass(dr.GetString(0));
                            ge.ParadigmPlusAppConfig = this.m_oAppConfig;
                            ge.RemoteMode = false;
                            ge.DebugMode = this.debugmode;
                            ge.ConfigNameValues = this.cnvList;
                            ge.UserSecurityXML = this.sSecurityXML;
                            ge.UserObject = this.oUser;
                            ge.clientInfo = this.oClientInfo;
                            // Each engine gets its own library object, created by GetLibraryClass
                            // on every call.
                            ge.LibraryObject = GetLibraryClass();
                            ge.paradigmPerformanceList = this.ppl;
                            ge.PropertyBag = m_ahPropertyBag;
                        }
                    }
                }
                DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);

                return ge;
            }
        }

        /// <summary>
        /// Fills the window templates.
        /// </summary>
        /// <param name="wtc">The WTC.</param>
        public void FillWindowTemplateCombo(WindowTemplateCombo wtc)
        {
            // A combo that is already loaded is returned at once, without taking the lock.
            if (wtc.Loaded)
                return;
            lock (this.m_oLocker)
            {
                DataAccessStatic.FillWindowTemplateCombo(wtc, this.pplusConn, false);
            }
        }

        /// <summary>
        /// Gets the window.
        /// </summary>
        /// <param name="WID">The WID.</param>
        /// <returns>System.Object.</returns>
        public object GetWindow(int WID)
        {
            lock (this.m_oLocker)
            {
                DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "GetWindow");
                bool bUseProductGroupDates = m_oAppConfig != null && m_oAppConfig.UseProductGroupDates;
                ProductGroupKey Key = bUseProductGroupDates ? new ProductGroupKey() : null;

                // The PK cache is kept per brand, so the current brand ID picks which cache is
                // used.
                PKCachedData pkc = DataAccessStatic.GetPKDataCache(m_oPKDataCache, this.m_iCurrentBrandID);
                AWindow window = null;

                // The PK cache is used only when this call is not building that cache and the
                // brand has an entry for this WID. On a hit, a clone of the cached window is used
                // and the entry gets the current MRU number, which marks it recently used for the
                // eviction in EvictLeastRecentlyUsedWindows.
                if (CreatingPKCache == false && pkc != null && pkc.WindowCacheClass.ContainsKey(WID))
                {
                    window = pkc.WindowCacheClass[WID].Window.Clone(false, this);
                    pkc.WindowCacheClass[WID].MRUNumber = m_oPKDataCache.CurrentWindowMRUNumber;
                    m_oPKDataCache.WindowHits += 1;
                    DataAccessStatic.LogPKCacheHitOrMiss(PKDLLTypes.Window, WID.ToString(), true, window,
                        m_oAppConfig, CreatingPKCache, m_iCurrentBrandID, m_oPKDataCache.PKCacheUsedExclusions, pkc.WindowCacheClass[WID].MRUNumber);
                }
                else if (pkc != null && this.oCache == null) { this.oCache = new ZALDETIACache(); }

                // A PK cache hit still needs the instance properties and product groups of this
                // data access object, because those depend on the current WSID, client, business
                // segment and brand.
                if (window != null)
                {
                    DataAccessStatic.FillWindowProperties(window, this);
                    DataAccessStatic.LoadWindowProductGroups(window, this.m_iWSID, bUseProductGroupDates, Key, this.UsedProductGroupObjectFilterTypes, this.m_oProductGroupHelper, ProductGroups, this.m_gClientID, this.m_sBizSegmentCode, this.CurrentBrandID, this.CentralizedProductFilterRules);
                }
                else { window = (AWindow)this.oCache.GetData(WID); }

                if (window == null)
                {
                    // The data method decides where the window comes from: database rows or
                    // PK-generated monikers. Any other method throws.
                    if (this.ePKDataMethod == PKDataMethods.Database)
                    {
                        string sQuery = "select Moniker, WrapID";
                        // The ObjectTypeID column is selected only from Schema_1_2_15 on. The read
                        // further down checks the same version, so the query and the row access
                        // must keep the same condition.
                        if (this.m_eCurrentSchemaVersion >= DBSchemaVersions.Schema_1_2_15)
                        {
                            sQuery += ", ObjectTypeID";
                        }
                        sQuery += " from windows where windowid = " + WID.ToString();


                        using (DbCommand command = DBFactory.GetCommand(this.m_ProviderType, sQuery, this.pplusConn))
                        {
                            command.CommandType = System.Data.CommandType.Text;
                            using (DbDataAdapter adp = DBFactory.GetDataAdapter(this.m_ProviderType, command))
                            {
                                var ds = new DataSet();
                                adp.Fill(ds);

                                // A missing windows row is an error. The window is never built
                                // from defaults.
                                if (ds.Tables[0].Rows.Count < 1)
                                    throw new ApplicationException("No window record exists for WID " + WID.ToString());
                                var row = ds.Tables[0].Rows[0];

                                var moniker = (string)row["Moniker"];
                                window = (AWindow)GetWindowClass(WID, moniker);
                                window.Moniker = moniker;
                                window.WID = WID;
                                // Each load gets a new Guid, even for the same WID.
                                window.ID = Guid.NewGuid();

                                DataAccessStatic.FillWindowProperties(window, this);

                                var wrapKey = row["WrapID"];
                                // WrapID is optional. A null leaves the window's default in place.
                                if (wrapKey != DBNull.Value)
                                {
                                    window.WrapID = Convert.ToInt32(wrapKey);
                                }

                                if (this.m_eCurrentSchemaVersion >= DBSchemaVersions.Schema_1_2_15)
                                {
                                    wrapKey = row["ObjectTypeID"];
                                    if (wrapKey != DBNull.Value)
                                    {
                                        // The stored integer is cast to WindowObjectTypes as is,
                                        // without checking its range.
                                        window.ObjectType = (WindowObjectTypes)Convert.ToInt32(wrapKey);
                                    }
                                }

                                // DimensionGroup and WrappingQAGroup are set before questions and
                                // dimensions are loaded. In PKGenerated mode they are also set
                                // before the generated questions.
                                window.DimensionGroup = GetWindowDimensionGroup();
                                window.WrappingQAGroup = GetWrappingQAGroup();
                                this.LoadWindowQuestions(window);
                                window.SystemSettings = GetWindowSystemSettings(WID);
                                LoadWindowDimensions(window);
                            }
                        }
                    }
                    else if (this.ePKDataMethod == PKDataMethods.PKGenerated)
                    {
                        // In PKGenerated mode nothing is read from the windows table. The moniker
                        // is built from the WID, and questions come from LoadWindowPKGeneratedQA
                        // instead of LoadWindowQuestions. No system settings or dimensions are
                        // loaded here.
                        var moniker = "com.asicode://paradigmplus//Window//" + WID.ToString();
                        window = (AWindow)GetWindowClass(WID, moniker);
                        window.Moniker = moniker;
                        window.WID = WID;
                        window.ID = Guid.NewGuid();
                        DataAccessStatic.FillWindowProperties(window, this);

                        window.DimensionGroup = GetWindowDimensionGroup();
                        window.WrappingQAGroup = GetWrappingQAGroup();

                        DataAccessStatic.LoadWindowPKGeneratedQA(window, this.m_oAppConfig);
                    }
                    else
                    {
                        throw new Exception("ERROR - no DB method? " + this.ePKDataMethod.ToString());
                    }

                    // Sub-units are given no standards list.
                    if (!window.IsSubUnit)
                    {
                        StandardList stdlist;

                        // The detailed standards lookup is used only when all four of series,
                        // product type, shape and base product type are positive. If any of them
                        // is zero or negative, the lookup by WID alone is used.
                        if ((window.SeriesID > 0) && (window.ProductTypeID > 0) && (window.ShapeID > 0) &&
                                (window.BaseProductTypeID > 0))
                        {
                            stdlist = (StandardList)GetAllWindowStandards(WID, window.SeriesID, window.ProductTypeID,
                                window.ShapeID, window.BaseProductTypeID, window.ProductConfigurationID);
                        }
                        else
                        {
                            stdlist = (StandardList)GetAllWindowStandards(WID);
                        }

                        // The list replaces the window's standards only if StandardsCouldBeNull is
                        // set or the list has entries. Otherwise an empty result leaves the
                        // standards as they were.
                        if (window.StandardsCouldBeNull != null || stdlist.Count > 0)
                        {
                            window.Standards = stdlist;
                        }
                    }

                    // The grille question group is passed by ref, so one loaded group is kept in
                    // m_oCachedGrilleGroup and reused by later calls.
                    window.GrilleQuestionGroup = DataAccessStaticPublic.GetGrilleQuestionGroupFull(this.pplusConn, false, this.m_eCurrentSchemaVersion, m_bEnableTranslator, m_oTranslator, ref this.m_oCachedGrilleGroup);

                    window.AllGrilleApps = DataAccessStatic.GetWindowGrilleApps(WID,
                        this.m_iWSID, bUseProductGroupDates, Key,
                        m_oAppConfig, this.m_eCurrentSchemaVersion, this.UsedProductGroupObjectFilterTypes, m_oPKDataCache,
                        this, this.pplusConn, m_bEnableTranslator, m_oTranslator, false, this.cnvList, this.sSecurityXML, this.oClientInfo, this.ppl, this.m_ahPropertyBag,
                        this.m_oProductGroupHelper, this.m_gClientID, this.m_sBizSegmentCode, this.ePKDataMethod, this.m_ProviderType, this.CentralizedProductFilterRules);

                    window.AllGrillePatterns = DataAccessStatic.GetWindowGrillePatterns(WID,
                        this.m_iWSID, bUseProductGroupDates, Key, this.m_oAppConfig, m_eCurrentSchemaVersion,
                        false, this, this.UsedProductGroupObjectFilterTypes, m_oPKDataCache, this.pplusConn, this.m_bEnableTranslator, m_oTranslator, this.cnvList, this.sSecurityXML, this.oClientInfo, this.ppl, this.m_ahPropertyBag,
                        this.m_oProductGroupHelper, ProductGroups, this.m_gClientID, this.m_sBizSegmentCode, this.ePKDataMethod, this.m_ProviderType, this.CentralizedProductFilterRules);

                    //Load all subunits and unload all of the stuff I don't need on the outside of the window.
                    window.InitializeWindow();

                    // Product groups are loaded and question change tracking starts only for
                    // standard windows, after InitializeWindow.
                    if (window.ObjectType == WindowObjectTypes.StandardWindow)
                    {
                        DataAccessStatic.LoadWindowProductGroups(window, this.m_iWSID, bUseProductGroupDates, Key,
                            this.UsedProductGroupObjectFilterTypes, this.m_oProductGroupHelper, ProductGroups, this.m_gClientID, this.m_sBizSegmentCode, this.CurrentBrandID, this.CentralizedProductFilterRules);

                        window.TrackQuestionChange();
                    }

                    // The window goes to the local cache when the brand has no PK cache or windows
                    // are excluded from it. A clone is stored, so later changes to the returned
                    // window do not reach the cached copy.
                    if (pkc == null || m_oAppConfig.PKCacheExclusion.Contains(PKDLLTypes.Window))
                    {
                        oCache.AddData(window.Clone(), WID);
                    }
                    else if (CreatingPKCache == false && m_oAppConfig != null && pkc != null && m_oPKDataCache.PKCacheUsedExclusions.Contains(PKDLLTypes.Window) == false)
                    {
                        DataAccessStatic.LogPKCacheHitOrMiss(PKDLLTypes.Window, WID.ToString(), false, window, m_oAppConfig, CreatingPKCache, m_iCurrentBrandID, m_oPKDataCache.PKCacheUsedExclusions);
                        if (m_oPKDataCache.WindowLimit > 0)
                        {
                            int MRUNumber = m_oPKDataCache.CurrentWindowMRUNumber;
                            // The clone is stored with its assembly and MRU number. The new entry
                            // is added to AllCachedWindows before eviction runs, so eviction
                            // counts it against the limit.
                            pkc.WindowCacheClass.Add(WID, new WindowCacheInfo(window.Clone(), Assembly.GetAssembly(window.GetType()), MRUNumber, WID, this.m_iCurrentBrandID));
                            DataAccessStatic.LogPKCacheClassAdd(PKDLLTypes.Window, WID.ToString(), window, m_oAppConfig, m_iCurrentBrandID, MRUNumber);
                            m_oPKDataCache.AllCachedWindows.Add(pkc.WindowCacheClass[WID]);
                            m_oPKDataCache.EvictLeastRecentlyUsedWindows();
                        }
                        // The miss counter goes up only on this branch. Windows that go to the
                        // local cache do not count as PK cache misses.
                        m_oPKDataCache.WindowMisses += 1;
                    }
                }
                else
                {
                    // A cached window is never returned directly. The clone is rebound to this
                    // instance and refilled with its properties, so callers cannot change the
                    // cached copy.
                    window = window.Clone(false, this);
                    DataAccessStatic.FillWindowProperties(window, this);
                }

                // This runs on every path: fresh load, PK cache hit and local cache hit.
                window.InitializeWindowAfterLoad();
                DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
                return window;
            }
        }

        /// <summary>
        /// Gets the window.
        /// </summary>
        /// <param name="WID">The WID.</param>
        /// <param name="windowSet">The window set.</param>
        /// <returns>System.Object.</returns>
        public object GetWindow(int WID, object windowSet)
        {
            AWindow window = (AWindow)GetWindow(WID);
            // ParentWindowset is set only when the configuration asks for it. Otherwise the
            // windowSet argument is ignored.
            if (m_oAppConfig != null && m_oAppConfig.SetParentWindowsetOnLoad)
            { window.ParentWindowset = (AWindowset)windowSet; }
            return window;

        }

        /// <summary>
        /// Retrieves a window from ParadigmPlus by it's WID, applying productgroup template operators and dimension
        /// passed in to this method. Unlike other GetWindow calls, this only returns the root window, not the windowest.
        /// </summary>
        /// <param name="WID">The WID of the window to lookup</param>
        /// <param name="windowSet">The parent windowset (if desired)</param>
        /// <param name="templates">The templates used to apply to this window.</param>
        /// <returns></returns>
        public object GetWindow(int WID, object windowSet, WindowTemplateCombo templates)
        {
            lock (this.m_oLocker)
            {
                // Without templates, this is the same as the two-argument overload, including its
                // ParentWindowset rule.
                if (templates == null)
                {
                    return GetWindow(WID, windowSet);
                }
                // The key combines the WID with the template combo's hash code, so the cached
                // entry depends on what GetHashCode returns for that combo.
                string cacheKey = WID.ToString() + " " + templates.GetHashCode();
                AWindow window = m_TemplatedWindowCache.GetData(cacheKey);
                if (window == null)
                {
                    bool bUseProductGroupDates = m_oAppConfig != null && m_oAppConfig.UseProductGroupDates;
                    ProductGroupKey Key;
                    if (bUseProductGroupDates == true)
                    {
                        Key = new ProductGroupKey();
                    }
                    else
                    {
                        Key = null;
                    }
                    // GetWindow already returns a clone, so applying templates here does not touch
                    // the plain window caches.
                    window = (AWindow)GetWindow(WID);
                    window.LoadFromTemplates(templates);

                    // Product groups are loaded again after LoadFromTemplates, so the filtering
                    // sees the templated window.
                    DataAccessStatic.LoadWindowProductGroups(window, this.m_iWSID, bUseProductGroupDates, Key, this.UsedProductGroupObjectFilterTypes, this.m_oProductGroupHelper, ProductGroups, this.m_gClientID, this.m_sBizSegmentCode, this.CurrentBrandID, this.CentralizedProductFilterRules);

                    // The templated original stays in the cache, and the caller gets a clone. A
                    // later hit is also cloned, so the cached original is never handed out.
                    m_TemplatedWindowCache.AddData(window, cacheKey);
                    // The clone is refilled with this instance's properties before it is returned.
                    window = (AWindow)window.Clone();
                    DataAccessStatic.FillWindowProperties(window, this);
                }
                else
                {
                    window = window.Clone(false, this);
                    DataAccessStatic.FillWindowProperties(window, this);
                }
                if (m_oAppConfig != null && m_oAppConfig.SetParentWindowsetOnLoad)
                {
                    window.ParentWindowset = (AWindowset)windowSet;
                }
                return window;
            }
        }

        /// <summary>
        /// Gets the grille pattern.
        /// </summary>
        /// <param name="GPI">The GPI.</param>
        /// <param name="WID">The WID.</param>
        /// <param name="WSID">The WSID.</param>
        /// <returns>System.Object.</returns>
        public object GetGrillePattern(int GPI, int WID, int WSID)
        {
            lock (this.m_oLocker)
            {
                DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "GetGrillePattern");
                AGrillePattern gp = DataAccessStatic.GetGrillePattern(GPI, WID, WSID,
                    m_oAppConfig, this.UsedProductGroupObjectFilterTypes, this, this.m_oPKDataCache,
                    this.m_eCurrentSchemaVersion, false, new OnDemandConnection(this.pplusConn), m_bEnableTranslator, m_oTranslator, this.cnvList, this.sSecurityXML, this.oClientInfo,
                    this.ppl, this.m_ahPropertyBag, this.m_oProductGroupHelper, ProductGroups, this.m_gClientID,
                    this.m_sBizSegmentCode, this.ePKDataMethod, this.m_ProviderType, this.CentralizedProductFilterRules);
                DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);

                return gp;
            }

        }

        /// <summary>
        /// Gets the grille pattern.
        /// </summary>
        /// <param name="GPI">The GPI.</param>
        /// <returns>System.Object.</returns>
        public object GetGrillePattern(int GPI)
        {
            // A WID and WSID of -1 mean the grille pattern is requested without a window or window
            // set.
            return this.GetGrillePattern(GPI, -1, -1);
        }

        /// <summary>
        /// Gets the grille app.
        /// </summary>
        /// <param name="GAI">The GAI.</param>
        /// <returns>System.Object.</returns>
        public object GetGrilleApp(int GAI)
        {
            // A WID and WSID of -1 mean the grille app is requested without a window or window
            // set.
            return this.GetGrilleApp(GAI, -1, -1);
        }

        /// <summary>
        /// Gets the grille app.
        /// </summary>
        /// <param name="GAI">The GAI.</param>
        /// <param name="WID">The WID.</param>
        /// <param name="WSID">The WSID.</param>
        /// <returns>System.Object.</returns>
        public object GetGrilleApp(int GAI, int WID, int WSID)
        {
            lock (this.m_oLocker)
            {
                DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "GetGrilleApp");
                AGrilleApp ga = DataAccessStatic.GetGrilleApp(GAI, WID, WSID,
                    m_oAppConfig, this.UsedProductGroupObjectFilterTypes, this.m_oPKDataCache, this, this.m_eCurrentSchemaVersion,
                    new OnDemandConnection(this.pplusConn), m_bEnableTranslator, m_oTranslator, this.m_oProductGroupHelper, this.m_gClientID,
                    this.m_sBizSegmentCode, this.ePKDataMethod, false, this.cnvList, this.sSecurityXML, this.oClientInfo, this.ppl, this.m_ahPropertyBag, this.m_ProviderType, this.CentralizedProductFilterRules);
                DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);

                return ga;
            }
        }

        /// <summary>
        /// Gets the DB schema.
        /// </summary>
        /// <param name="Connection">The connection.</param>
        /// <returns>ZALDETIA.ParadigmPlus.DBSchemaVersions.</returns>
        public DBSchemaVersions GetDBSchema(IDbConnection Connection)
        {
            return GetDBSchemaStatic(Connection);
        }

        /// <summary>
        /// Gets the DBSchemaVersions version of the provided database connection
        /// </summary>
        /// <param name="Connection">The connection.</param>
        /// <returns>ZALDETIA.ParadigmPlus.DBSchemaVersions.</returns>
        public static DBSchemaVersions GetDBSchemaStatic(IDbConnection Connection)
        {
            // The false argument matches the one passed to the other static helpers here.
            return DataAccessStaticPublic.GetDBSchemaVersion(Connection, false);
        }

        /// <summary>
        /// determine whether a DimPricing column exists in earlier schema versions.
        /// </summary>
        /// <returns>System.Boolean.</returns>
        protected override bool DimPricingTotalWidthAndHeightColumnExists()
        {
            bool bExists = true;
            // From Schema_1_2_2 on, the column is taken to exist without checking. For older
            // schemas a query that returns no rows ("where 1=0") probes for it, and any exception
            // counts as the column being absent.
            if (this.m_eCurrentSchemaVersion < DBSchemaVersions.Schema_1_2_2)
            {
                try
                {
                    using (DbCommand cmd = DBFactory.GetCommand(this.m_ProviderType, "select TotalWidthAndHeight from dimpricing where 1=0", this.pplusConn))
                    {
                        // Only the lack of an exception matters here. The result is not read.
                        cmd.ExecuteNonQuery();
                    }
                }
                catch
                {
                    // Any failure, not just a missing column, counts as the column not existing.
                    bExists = false;
                }
            }
            return bExists;
        }

        /// <summary>
        /// Gets the window system settings.
        /// </summary>
        /// <param name="WID">The WID.</param>
        /// <returns>ZALDETIA.ParadigmPlus.SystemSettingList.</returns>
        private SystemSettingList GetWindowSystemSettings(int WID)
        {
            DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "GetWindowSystemSettings");

            string sQuery = "select * from WindowSystemSettings where WindowID = " + WID.ToString();

            DataSet ds;
            using (DbCommand cmd = DBFactory.GetCommand(this.m_ProviderType, sQuery, this.pplusConn))
            {
                cmd.CommandType = System.Data.CommandType.Text;

                using (DbDataAdapter wwda = DBFactory.GetDataAdapter(this.m_ProviderType, cmd))
                {
                    ds = new DataSet();
                    wwda.Fill(ds);

                    SystemSetting sSetting;
                    // When the window has no settings rows, the result is null, not an empty list.
                    SystemSettingList returnSettings = null;
                    double tempvalue;
                    // Populate the return data py accessing the datarows
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        returnSettings = new SystemSettingList();

                        foreach (DataRow mydr in ds.Tables[0].Rows)
                        {
                            sSetting = new SystemSetting();
                            // The ID column is converted to text and parsed as a Guid, so any
                            // value whose text is not a Guid throws here.
                            sSetting.ID = new Guid(mydr["ID"].ToString());
                            sSetting.Name = (string)mydr["Name"];
                            // SysValue is converted to double first and then narrowed to float, so
                            // precision beyond float is lost.
                            tempvalue = Convert.ToDouble(mydr["SysValue"]);
                            sSetting.Value = (float)tempvalue;
                            returnSettings.Add(sSetting);
                        }
                    }

                    DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);

                    return returnSettings;
                }
            }
        }

        /// <summary>
        /// Loads the question information onto the window
        /// </summary>
        /// <param name="window">The window.</param>
        private void LoadWindowQuestions(AWindow window)
        {
            DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "LoadWindowQuestions");

            DataAccessStatic.LoadWindowQuestions(window, this.pplusConn, this.m_eCurrentSchemaVersion, m_bEnableTranslator, m_oTranslator, false, m_oAppConfig);

            DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
        }

        #region DLL Class Instantiation

        /// <summary>
        /// Gets the grille pattern class.
        /// </summary>
        /// <param name="GPI">The GPI.</param>
        /// <param name="monikeranddll">The monikeranddll.</param>
        /// <returns>System.Object.</returns>
        public object GetGrillePatternClass(int GPI, string monikeranddll)
        {
            // The object is created through the class factory, keyed by the type name, GPI,
            // moniker and current brand.
            return moClassFactory.GetObject("grillepattern", GPI.ToString(), monikeranddll, this.m_iCurrentBrandID);
        }

        /// <summary>
        /// Gets the grille app class.
        /// </summary>
        /// <param name="GAI">The GAI.</param>
        /// <param name="monikeranddll">The monikeranddll.</param>
        /// <returns>System.Object.</returns>
        public object GetGrilleAppClass(int GAI, string monikeranddll)
        {
            return moClassFactory.GetObject("grilleapp", GAI.ToString(), monikeranddll, this.m_iCurrentBrandID);
        }

        /// <summary>
        /// Gets the grille engine class.
        /// </summary>
        /// <param name="monikeranddll">The monikeranddll.</param>
        /// <returns>System.Object.</returns>
        private AGrilleEngine GetGrilleEngineClass(string monikeranddll)
        {
            // The engine has no numeric ID, so only the moniker and brand select the class.
            return (AGrilleEngine)moClassFactory.GetObject("grilleengine", monikeranddll, this.m_iCurrentBrandID);
        }

        /// <summary>
        /// Gets the window class.
        /// </summary>
        /// <param name="WID">The WID.</param>
        /// <param name="monikeranddll">The monikeranddll.</param>
        /// <returns>System.Object.</returns>
        public object GetWindowClass(int WID, string monikeranddll)
        {
            return moClassFactory.GetObject("window", WID.ToString(), monikeranddll, this.m_iCurrentBrandID);
        }

        #endregion

        /// <summary>
        /// Retrieves a global system setting from the database
        /// </summary>
        /// <param name="Name">Name of the System Setting</param>
        /// <returns>The global setting retrieved</returns>
        public float GetGlobalSystemSetting(string Name)
        {
            // Global settings are cached by name alone, with no brand, client or date in the key.
            return this.m_oCache.RunCachedLookup(this.m_oCacheSettings,
                DataAccessCacheTimeToLiveSettings.CacheTypes.GlobalSystemSetting,
                Name,
                                                    () =>
                                                    {
                                                        lock (this.m_oLocker)
                                                        {
                                                            DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "GetGlobalSystemSetting");
                                                            try
                                                            {
                                                                // The trace ends in finally, so a failing query
                                                                // still closes it.
                                                                return DataAccessStatic.GetGlobalSystemSetting(Name, this.pplusConn);
                                                            }
                                                            finally
                                                            {
                                                                DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
                                                            }
                                                        }
                                                    }
                    );
        }

        #endregion
    }
}
