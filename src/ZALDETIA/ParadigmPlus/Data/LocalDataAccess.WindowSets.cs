/*
 * Loads window-set and dimension data for the product configurator from the local database, under
 * the schema version recorded in m_eCurrentSchemaVersion. GetWindowSet is the central path. It
 * serves a window set from the brand's PK data cache first, then from a per-instance generic
 * cache, and otherwise builds it from the windowsets row plus tree, standards, dimensions and
 * questions. Every result is a clone that FillWindowSetProperties binds to this instance's session
 * state. The public lookups take m_oLocker so that concurrent callers do not share the connection.
 * The tree and token helpers walk the tree table upward from a leaf node.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Runtime.Caching;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.CentralizedProductFiltering;
using ZALDETIA.CommonLibrary.ProductGroups;
using ZALDETIA.ParadigmPlus;

namespace ZALDETIA.ParadigmPlus.Data
{
    public partial class LocalDataAccess : IAppDataAccess, IDataAccess, ICloneable, IDisposable
    {
        /// <summary>
        /// Fills oWG.Dimensions with the dimensions linked to window group ID 1 through
        /// WindowGroupsToDimensions, sorted by DimensionOrder. It then loads their answers for the
        /// same group ID.
        /// </summary>
        private void LoadWindowGroupDimensions(AWindowGroup oWG)
        {
            DimensionList DimList = new DimensionList();
            string qry = @"select WindowGroupDimensions.* FROM WindowGroupDimensions INNER JOIN WindowGroupsToDimensions";
            qry += " as wgtd ON WindowGroupDimensions.DimensionID = wgtd.DimensionID WHERE wgtd.WindowGroupID = 1";
            qry += " order by DimensionOrder";
            // The query has no parameters, so the command is executed as built.
            // LoadRequireAllUnits is false here, so the RequireAllUnitsInWindowSetSelected column
            // is never read for window-group dimensions.
            using (var cmd = DBFactory.GetCommand(m_ProviderType, qry, pplusConn))
            {
                using (var reader = cmd.ExecuteReader())
                    while (reader.Read())
                        DimList.Add(LoadDimensionReader(reader, TranslationTables.WSG_Dimensions, false));
            }
            // Answers are attached only after every dimension row has been read, because the
            // helper fills the whole DimList in one call.
            DataAccessStatic.LoadDimensionAnswers(1, DimList, TranslationTables.WSG_Dimensions_Answers, false, pplusConn,
                m_eCurrentSchemaVersion, m_bEnableTranslator, m_oTranslator);
            oWG.Dimensions = DimList;
        }

        /// <summary>
        /// Builds one Dimension from the reader's current row. Columns added in later schemas are
        /// read only when m_eCurrentSchemaVersion reaches the version that added them, so older
        /// databases never see a missing-column read. Nullable columns leave the Dimension's own
        /// default in place.
        /// </summary>
        private Dimension LoadDimensionReader(IDataReader reader, TranslationTables eTranslationTable, bool LoadRequireAllUnits)
        {
            Dimension retval = new Dimension();

            retval.DimensionID = new Guid(reader["DimensionID"].ToString());
            // The flag columns are stored as integers, so they go through Convert.ToInt32 before
            // Convert.ToBoolean: 0 gives false and any other value gives true.
            retval.ConvertUOM = Convert.ToBoolean(Convert.ToInt32(reader["uomConvert"]));
            // DisplayName is passed through the translator, keyed by the dimension GUID and the
            // column name. BackendName below uses the untranslated column.
            retval.DisplayName = DataAccessStatic.Translate(reader["DisplayName"].ToString(), eTranslationTable, retval.DimensionID.ToString(), "DisplayName", m_bEnableTranslator, m_oTranslator);
            retval.Locked = Convert.ToBoolean(Convert.ToInt32(reader["locked"]));
            retval.MeasurementKind = (MeasurementTypes)Convert.ToInt32(reader["MeasurementType"]);
            retval.QuestionType = (QuestionTypes)Convert.ToInt32(reader["QuestionType"]);
            if (reader["CommonLogicValue"] != DBNull.Value)
                retval.CommonLogicValue = (CommonLogicValues)Convert.ToInt32(reader["CommonLogicValue"]);
            if (m_eCurrentSchemaVersion >= DBSchemaVersions.Schema_3 && reader["IncludeInAttributeDisplay"] != DBNull.Value)
                retval.IncludeInAttributeDisplay = Convert.ToBoolean(reader["IncludeInAttributeDisplay"]);
            if (m_eCurrentSchemaVersion >= DBSchemaVersions.Schema_33)
            {
                if (reader["ConsistencyCheck"] != DBNull.Value)
                    retval.CheckConsistency = Convert.ToBoolean(reader["ConsistencyCheck"]);
                if (reader["ConsistencyCheckLockedForExternal"] != DBNull.Value)
                    retval.InconsistencyCheckLocked = Convert.ToBoolean(reader["ConsistencyCheckLockedForExternal"]);
            }
            // RequireAllUnitsInWindowSetSelected is read only when the caller asks for it and the
            // schema is 10 or later, because not every query that feeds this method selects that
            // column.
            if (LoadRequireAllUnits && m_eCurrentSchemaVersion >= DBSchemaVersions.Schema_10)
            {
                if (reader["RequireAllUnitsInWindowSetSelected"] != DBNull.Value)
                    retval.RequireAllUnitsInWindowSetSelected = Convert.ToBoolean(reader["RequireAllUnitsInWindowSetSelected"]);
            }

            // If the BackendName column is null, missing from the result set, or not a string, the
            // catch falls back to the raw DisplayName text. The backend name is therefore never
            // left unset.
            try
            {
                if (reader["BackendName"] != DBNull.Value)
                    retval.BackendName = (string)reader["BackendName"];
                else
                    retval.BackendName = reader["DisplayName"].ToString();
            }
            catch
            {
                retval.BackendName = reader["DisplayName"].ToString();
            }
            if (m_eCurrentSchemaVersion >= DBSchemaVersions.Schema_14 && reader["UnansweredStopType"] != DBNull.Value)
                retval.UnansweredStopType = (StopTypeEnum)Convert.ToInt32(reader["UnansweredStopType"]);
            if (m_eCurrentSchemaVersion >= DBSchemaVersions.Schema_25 && reader["ShowAlternateUOM"] != DBNull.Value)
                retval.ShowAlternateUOM = Convert.ToBoolean(reader["ShowAlternateUOM"]);

            if (m_eCurrentSchemaVersion >= DBSchemaVersions.Schema_66)
                DataAccessStatic.AddInfoLinks(retval, reader, eTranslationTable, retval.DimensionID.ToString(), m_bEnableTranslator, m_oTranslator);

            // The stored value is read as a double and narrowed to float. It is recorded as
            // answered by UsersEvent, so the loaded value counts as a real answer rather than a
            // default.
            double dimensionValue = Convert.ToDouble(reader["DimensionValue"]);
            retval.SetValueAndAnsweredBy((float)dimensionValue, AnsweredBy.UsersEvent);
            retval.Visible = Convert.ToBoolean(Convert.ToInt32(reader["Visible"]));
            retval.Order = Convert.ToInt32(reader["DimensionOrder"]);
            return retval;
        }

        /// <summary>
        /// Appends one Answer per DataRow to dimension.Answers, in the order the rows arrive.
        /// AnswerOrder is copied only when present, so it does not re-sort anything.
        /// </summary>
        private void LoadDimensionAnswerRows(Dimension dimension, DataRowCollection Rows)
        {
            foreach (DataRow row in Rows)
            {
                Answer answer = new Answer();
                answer.ID = new Guid(row["AnswerID"].ToString());
                answer.DisplayName = (string)row["DisplayName"];
                // A null BackendName falls back to DisplayName. DisplayName itself is cast
                // directly, so a null DisplayName throws here.
                if (!row.IsNull("BackendName"))
                    answer.BackendName = (string)row["BackendName"];
                else
                    answer.BackendName = (string)row["DisplayName"];

                if (row["AnswerOrder"] != DBNull.Value)
                    answer.Order = Convert.ToInt32(row["AnswerOrder"]);

                double answerFloat = Convert.ToDouble(row["FloatValue"]);
                answer.FloatValue = (float)answerFloat;
                // Visible is stored both as the current and as the default visibility, which gives
                // later visibility changes a baseline to return to.
                bool answerVisible = Convert.ToBoolean(Convert.ToInt32(row["Visible"]));
                answer.Visible = answerVisible;
                answer.DefaultVisible = answerVisible;
                dimension.Answers.Add(answer);
                // The answer is already in the collection, but it is the same object, so help
                // fields set afterwards still appear on it.
                if (m_eCurrentSchemaVersion >= DBSchemaVersions.Schema_10)
                {
                    if (row["HelpImage"] != DBNull.Value)
                        answer.HelpImage = (string)row["HelpImage"];
                    if (row["HelpDescription"] != DBNull.Value)
                        answer.HelpDescription = (string)row["HelpDescription"];
                }
            }
        }

        #region -- WindowSet --

        /// <summary>
        /// Returns the window set's Name column, or an alternate description registered in
        /// m_oWSAltDescriptions for the ID. It returns an empty string when no windowsets row
        /// exists, even if an alternate description exists.
        /// </summary>
        public string GetWindowSetFullName(int WindowSetID)
        {
            lock (m_oLocker)
            {
                DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "GetWindowSetFullName");
                string qry = "select Name from windowsets where windowsetID = @WindowsetID", ret = "";
                using (var cmd = DBFactory.GetCommand(m_ProviderType, qry, pplusConn))
                {
                    cmd.Parameters.Add(DBFactory.GetParameter(m_ProviderType, "@WindowSetID", WindowSetID.ToString()));
                    cmd.CommandType = CommandType.Text;
                    using (var reader = cmd.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            // The alternate description is consulted only after a row was found,
                            // so it overrides the stored name but never creates a result for an
                            // unknown ID.
                            if (m_oWSAltDescriptions[WindowSetID] != null)
                                ret = (string)m_oWSAltDescriptions[WindowSetID];
                            else
                                ret = (string)reader["NAME"];
                        }
                    }
                }
                DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
                return ret;
            }
        }

        /// <summary>
        /// Same lookup as GetWindowSetFullName, but it returns DISPNAME. The ID is concatenated
        /// into the SQL as an integer rather than bound as a parameter.
        /// </summary>
        public string GetWindowSetName(int WindowSetID)
        {
            lock (m_oLocker)
            {
                DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "GetWindowSetName");
                string ret = "";
                string qry = "select DISPNAME, Name from windowsets where windowsetID = " + WindowSetID.ToString();
                using (var cmd = DBFactory.GetCommand(m_ProviderType, qry, pplusConn))
                {
                    cmd.CommandType = CommandType.Text;
                    using (var reader = cmd.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            if (m_oWSAltDescriptions[WindowSetID] != null)
                                ret = (string)m_oWSAltDescriptions[WindowSetID];
                            else
                                ret = (string)reader["DISPNAME"];
                        }
                    }
                }
                DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
                return ret;
            }
        }

        /// <summary>
        /// Shortcut that skips the filtered-window-set check.
        /// </summary>
        public Object GetWindowSet(int WSID)
        {
            return this.GetWindowSet(WSID, false);
        }

        /// <summary>
        /// Returns the window set for WSID as an AWindowset typed as Object, or null when no
        /// windowsets row exists. When CheckPKUpdate is true and client info is set, a window set
        /// that the client's filter rules hide throws FilteredWindowsetException instead. m_iWSID
        /// is updated to WSID on every completed call, including those that return null.
        /// </summary>
        public Object GetWindowSet(int WSID, bool CheckPKUpdate)
        {
            lock (m_oLocker)
            {
                DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "GetWindowSet");

                if (CheckPKUpdate && oClientInfo != null && GetFilteredWindowSetIDs().Contains(WSID))
                {
                    // GetWindowSetFullName takes m_oLocker again. C# lock is re-entrant on the
                    // same thread, so this nested call does not block.
                    string wsName = GetWindowSetFullName(WSID);
                    throw new FilteredWindowsetException(String.Format(Strings.WindowSetHidden, wsName, WSID));
                }

                PKCachedData oCachedData = DataAccessStatic.GetPKDataCache(m_oPKDataCache, m_iCurrentBrandID);

                AWindowset windowset = null;

                // The PK cache is bypassed while CreatingPKCache is set, so a cache being built is
                // never read half-filled. A hit is cloned against this instance so the cached
                // master object is not handed out.
                if (!CreatingPKCache && oCachedData != null && oCachedData.WindowSetCacheClass.ContainsKey(WSID))
                {
                    AWindowset cachewindowset = oCachedData.WindowSetCacheClass[WSID];
                    windowset = cachewindowset.Clone(this);
                    FillWindowSetProperties(windowset);
                    DataAccessStatic.LogPKCacheHitOrMiss(PKDLLTypes.PKDataAccess, WSID.ToString(), true, cachewindowset, m_oAppConfig,
                        CreatingPKCache, m_iCurrentBrandID, m_oPKDataCache.PKCacheUsedExclusions);
                }
                else
                {
                    // When the generic cache is first created it is empty, so the lookup is
                    // skipped and the window set falls through to the database load.
                    if (m_WindowSetCache == null)
                        m_WindowSetCache = new ZALDETIACacheGeneric<int, AWindowset>();
                    else
                    {
                        AWindowset ws = m_WindowSetCache.GetData(WSID);
                        if (ws != null)
                        {
                            windowset = ws.Clone(this);
                            FillWindowSetProperties(windowset);
                        }
                    }

                    if (windowset == null)
                    {
                        //load from the db
                        string qry = "select Moniker, DISPNAME, NAME, TreeID, Facing, Stackable, KeepGrowVisible, CenterStack, MullsDefineStandard";
                        if (m_eCurrentSchemaVersion >= DBSchemaVersions.Schema_6)
                            qry += ", ShapeID, ProductTypeID, SeriesID, ProductConfigurationID, BaseProductTypeID, ObjectTypeID";
                        if (m_eCurrentSchemaVersion >= DBSchemaVersions.Schema_54)
                            qry += ", FlankerCallSizeAvailability";
                        qry += " from windowsets where windowsetid = " + WSID.ToString();

                        using (var cmd = DBFactory.GetCommand(m_ProviderType, qry, pplusConn))
                        {
                            bool found = false;
                            string moniker = null;
                            string dispname = null;
                            string name = null;
                            // These locals hold the row values so the reader can be closed before
                            // the follow-up queries below run on the same connection. With no row,
                            // found stays false and windowset stays null.
                            int treeID = -1;
                            //since there may be genuine database values assigned to the next set of variables, we don't want to default them
                            object productConfigurationObject = DBNull.Value, shapeObject = DBNull.Value, productTypeObject = DBNull.Value, seriesObject = DBNull.Value, baseProductTypeObject = DBNull.Value, objectTypeObject = DBNull.Value;
                            FacingTypes facing = FacingTypes.Either;
                            bool stackable = false;
                            bool keepGrowVisible = false;
                            bool centerStack = false;
                            object mullsDefineStandard = DBNull.Value;
                            FlankerCallSizeAvailability flankerCallSizeAvailability = FlankerCallSizeAvailability.Both;
                            using (var reader = cmd.ExecuteReader())
                            {
                                if (reader.Read())
                                {
                                    found = true;
                                    moniker = (string)reader["Moniker"];
                                    dispname = reader["DISPNAME"].ToString();
                                    name = reader["Name"].ToString();
                                    treeID = Convert.ToInt32(reader["TreeID"]);
                                    if (m_eCurrentSchemaVersion >= DBSchemaVersions.Schema_6)
                                    {
                                        productConfigurationObject = reader["ProductConfigurationID"];
                                        shapeObject = reader["ShapeID"];
                                        productTypeObject = reader["ProductTypeID"];
                                        seriesObject = reader["SeriesID"];
                                        baseProductTypeObject = reader["BaseProductTypeID"];
                                        objectTypeObject = reader["ObjectTypeID"];
                                    }
                                    facing = (FacingTypes)Convert.ToInt32(reader["Facing"]);
                                    stackable = Convert.ToBoolean(Convert.ToInt32(reader["Stackable"]));
                                    keepGrowVisible = Convert.ToBoolean(Convert.ToInt32(reader["KeepGrowVisible"]));
                                    centerStack = Convert.ToBoolean(Convert.ToInt32(reader["CenterStack"]));
                                    mullsDefineStandard = reader["MullsDefineStandard"];
                                    // FlankerCallSizeAvailability is stored as a byte. A null
                                    // value or an older schema keeps the Both default set above.
                                    if (m_eCurrentSchemaVersion >= DBSchemaVersions.Schema_54 && reader["FlankerCallSizeAvailability"] != DBNull.Value)
                                        flankerCallSizeAvailability = (FlankerCallSizeAvailability)Convert.ToByte(reader["FlankerCallSizeAvailability"]);
                                }
                            }
                            if (found)
                            {
                                // GetWindowSetClass picks the concrete AWindowset type from the
                                // moniker. A fresh GUID is assigned, so two loads of the same WSID
                                // get different IDs.
                                windowset = (AWindowset)this.GetWindowSetClass(WSID, moniker);
                                windowset.Moniker = moniker;
                                windowset.ID = System.Guid.NewGuid();
                                windowset.WSID = WSID;

                                FillWindowSetProperties(windowset);

                                // A PK-cache miss is logged only when cache data exists for the
                                // brand, so a brand without a cache does not produce miss entries.
                                if (oCachedData != null)
                                    DataAccessStatic.LogPKCacheHitOrMiss(PKDLLTypes.PKDataAccess, WSID.ToString(), false, windowset, m_oAppConfig,
                                        CreatingPKCache, m_iCurrentBrandID, m_oPKDataCache.PKCacheUsedExclusions);

                                windowset.DisplayName = DataAccessStatic.Translate(dispname, TranslationTables.Windowset, windowset.WSID.ToString(), "DispName", m_bEnableTranslator, m_oTranslator);
                                windowset.Name = DataAccessStatic.Translate(name, TranslationTables.Windowset, windowset.WSID.ToString(), "Name", m_bEnableTranslator, m_oTranslator);

                                windowset.TreeID = treeID;
                                // Each schema-6 reference column is applied only when it is not
                                // null, so null keeps the window set's own default rather than
                                // enum value 0.
                                if (m_eCurrentSchemaVersion >= DBSchemaVersions.Schema_6)
                                {
                                    if (productConfigurationObject != DBNull.Value)
                                        windowset.ProductConfiguration = (ProductConfigurations)Convert.ToInt32(productConfigurationObject);
                                    if (shapeObject != DBNull.Value)
                                        windowset.Shape = (WindowTypes)Convert.ToInt32(shapeObject);
                                    if (productTypeObject != DBNull.Value)
                                        windowset.ProductType = (ProductTypes)Convert.ToInt32(productTypeObject);
                                    if (seriesObject != DBNull.Value)
                                    {
                                        windowset.SeriesID = Convert.ToInt32(seriesObject);
                                        windowset.SeriesName = GetSeriesNameFromID(windowset.SeriesID);
                                    }
                                    if (baseProductTypeObject != DBNull.Value)
                                        windowset.BaseProductType = (ProductTypes)Convert.ToInt32(baseProductTypeObject);
                                    if (objectTypeObject != DBNull.Value)
                                        windowset.ObjectType = (WindowObjectTypes)Convert.ToInt32(objectTypeObject);
                                }

                                windowset.Facing = facing;

                                // Facing Either is treated as the unanswered default. Any specific
                                // facing counts as answered by UsersEvent.
                                windowset.FacingAnsweredBy = facing == FacingTypes.Either ? AnsweredBy.DefaultValue : AnsweredBy.UsersEvent;
                                windowset.Stackable = stackable;
                                windowset.KeepGrowVisible = keepGrowVisible;
                                windowset.AllowCenterStack = centerStack;
                                windowset.FlankerCallSizeAvailability = flankerCallSizeAvailability;

                                // Tree parents, token, standards and stackability apply only to
                                // Window objects. A stackable flag survives only when
                                // GetWindowSetInclusionCount returns non-zero, so a stackable set
                                // with no inclusions ends up not stackable.
                                if (windowset.ObjectType == WindowObjectTypes.Window)
                                {
                                    int tokenID;
                                    windowset.TreeParentIDs = GetTreeParentArrayAndToken(windowset.TreeID, out tokenID);
                                    windowset.TokenID = tokenID;
                                    windowset.Standards = GetAllWindowSetStandards(WSID);
                                    if (windowset.Stackable)
                                        windowset.Stackable = GetWindowSetInclusionCount(WSID) != 0;
                                }

                                // With product-group dates enabled, only the first WID that
                                // ExecuteScalar returns is kept. If no row matches, AssociatedWID
                                // is left untouched.
                                if (m_oAppConfig != null && m_oAppConfig.UseProductGroupDates && m_eCurrentSchemaVersion >= DBSchemaVersions.Schema_4 && windowset.ObjectType == WindowObjectTypes.Window)
                                {
                                    qry = "select WID from WindowsToWindowSets where WSID = " + WSID.ToString();
                                    using (var widCmd = DBFactory.GetCommand(m_ProviderType, qry, pplusConn))
                                    {
                                        object o = widCmd.ExecuteScalar();
                                        if (o != DBNull.Value && o != null)
                                            windowset.AssociatedWID = Convert.ToInt32(o);
                                    }
                                }

                                // A MullsDefineStandard value that cannot be converted to an
                                // integer is ignored, and the property keeps its default.
                                if (mullsDefineStandard != DBNull.Value)
                                {
                                    try
                                    {
                                        windowset.MullsDefineStandard = Convert.ToBoolean(Convert.ToInt32(mullsDefineStandard));
                                    }
                                    catch
                                    { }
                                }

                                // Questions and dimensions come either straight from the database
                                // tables or from PK-generated code. Any other ePKDataMethod
                                // throws, so the window set is never returned without its question
                                // data.
                                if (ePKDataMethod == PKDataMethods.DIRECTDB)
                                {
                                    windowset.Dimensions = GetWindowSetDimensions(windowset.WSID);
                                    windowset.LayoutQuestions = DataAccessStatic.GetWindowSetLayoutQuestions(windowset.WSID,
                                        m_eCurrentSchemaVersion, false, m_ProviderType, m_bEnableTranslator, m_oTranslator, pplusConn,
                                        m_oAppConfig);
                                    windowset.SystemSettings = GetWindowSetSystemSettings(WSID);
                                }
                                else if (ePKDataMethod == PKDataMethods.PKGENERATEDCODE)
                                {
                                    DataAccessStatic.LoadWindowsetPKGeneratedQA(windowset, m_oAppConfig);
                                }
                                else
                                    throw new Exception("ERROR - no DB method? " + ePKDataMethod.ToString());
                                // This method group is passed as a callback, so the template merge
                                // can obtain other window sets through GetWindowSet.
                                DataAccessStatic.MergeWithTemplateWindowSets(pplusConn, false, windowset, WSID,
                                    m_eCurrentSchemaVersion, GetWindowSet);
                                // m_oCachedGrilleGroup is passed by reference, which lets the
                                // helper reuse or replace the grille group cached on this
                                // instance.
                                windowset.GrilleQuestionGroup = DataAccessStaticPublic.GetGrilleQuestionGroupFull(pplusConn,
                                    false, m_eCurrentSchemaVersion, m_bEnableTranslator, m_oTranslator,
                                    ref m_oCachedGrilleGroup);
                                // save in cache
                                m_WindowSetCache.AddData((AWindowset)windowset.Clone(), WSID);
                            }
                        }
                    }
                }

                // These steps run for PK-cache hits, generic-cache hits and fresh loads alike.
                // Alternate descriptions and product groups are therefore applied to every
                // returned Window, never baked into a cached copy.
                if (windowset != null && windowset.ObjectType == WindowObjectTypes.Window)
                {
                    if (m_oWSAltDescriptions[WSID] != null)
                    {
                        windowset.DisplayName = (string)m_oWSAltDescriptions[WSID];
                    }

                    DataAccessStatic.LoadWindowSetProductGroups(windowset, m_oAppConfig != null && m_oAppConfig.UseProductGroupDates,
                        this.UsedProductGroupObjectFilterTypes, m_oProductGroupHelper, this.ProductGroups, m_gClientID,
                        m_sBizSegmentCode, this.CentralizedProductFilterRules);

                    try
                    {
                        windowset.InitializeWrap();
                    }
                    catch (Exception ex)
                    {
                        // Errors from InitializeWrap are passed to clsPKError.HandleError, and are
                        // rethrown only when it returns false. Otherwise the window set is
                        // returned anyway.
                        if (!PKError.clsPKError.HandleError(ex))
                        {
                            throw;

                        }
                    }
                }
                DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
                m_iWSID = WSID;
                return windowset;
            }
        }

        /// <summary>
        /// Gets the filtered window set IDs.
        /// </summary>
        /// <returns></returns>
        public HashSet<int> GetFilteredWindowSetIDs()
        {
            // The filtered ID set is computed once per instance and reused. Rule or client changes
            // made later are not reflected until m_FilteredWindowSetsCache is cleared.
            if (m_FilteredWindowSetsCache == null)
            {
                m_FilteredWindowSetsCache = DataAccessStatic.GetFilteredWindowsets(pplusConn, m_ProviderType, this.oClientInfo,
                    m_eCurrentSchemaVersion, m_oCache, m_oCacheSettings, this.CentralizedProductFilterRules);
            }

            return m_FilteredWindowSetsCache;
        }

        /// <summary>
        /// Looks up the series backend name in Templates rows of Type 1. Returns an empty string
        /// when no row matches or the name is null.
        /// </summary>
        public string GetSeriesNameFromID(int seriesID)
        {
            string ret = string.Empty;

            string qry = "SELECT BackendName FROM Templates WHERE [Type] = 1 AND ID = " + seriesID.ToString();

            using (var cmd = DBFactory.GetCommand(m_ProviderType, qry, pplusConn))
            using (var reader = cmd.ExecuteReader())
            {
                if (reader.Read())
                {
                    object o = reader["BackendName"];
                    if (o != DBNull.Value)
                    {
                        ret = (string)o;
                    }
                }
            }

            return ret;
        }

        #endregion -- WindowSet --

        /// <summary>
        /// Binds a window set to this data access instance's runtime context: library, user, client
        /// info, security XML, property bag and configuration. It is called on every clone and on
        /// every newly built object before it is returned, so cached copies pick up the current
        /// session's state.
        /// </summary>
        private void FillWindowSetProperties(AWindowset windowset)
        {
            windowset.DataAccess = this;
            windowset.LibraryObject = GetLibraryClass();
            windowset.RemoteMode = false;
            windowset.DebugMode = debugmode;
            windowset.ConfigNameValues = cnvList;
            windowset.UserSecurityXML = sSecurityXML;
            windowset.UserObject = oUser;
            windowset.clientInfo = oClientInfo;
            windowset.paradigmPerformanceList = ppl;
            windowset.PropertyBag = m_ahPropertyBag;
            windowset.ParadigmPlusAppConfig = m_oAppConfig;
        }

        #region DATATABLE

        /// <summary>
        /// Returns the token node name for ID, or an empty string when the schema is older than 4,
        /// ID is zero or negative, no row matches, or the name is null.
        /// </summary>
        public string GetTokenNodeName(int ID)
        {
            string name = "";

            if (m_eCurrentSchemaVersion >= DBSchemaVersions.Schema_4 && ID > 0)
            {
                using (var cmd = DBFactory.GetCommand(m_ProviderType, "select name from tokennodes where ID = " + ID.ToString(), pplusConn))
                using (var rdr = cmd.ExecuteReader())
                {
                    if (rdr.Read() && !rdr.IsDBNull(0))
                        name = rdr.GetString(0);
                }
            }
            return name;
        }

        /// <summary>
        /// Reverse of GetTokenNodeName. It returns 0 for a null or empty name, an older schema, no
        /// match, or a null ID.
        /// </summary>
        public int GetTokenNodeID(string Name)
        {
            int ID = 0;

            if (m_eCurrentSchemaVersion >= DBSchemaVersions.Schema_4 && Name != null && Name.Length > 0)
            {
                using (var cmd = DBFactory.GetCommand(m_ProviderType, "select id from tokennodes where Name = @Name", pplusConn))
                {
                    cmd.Parameters.Add(DBFactory.GetParameter(m_ProviderType, "@Name", Name));
                    using (var rdr = cmd.ExecuteReader())
                    {
                        if (rdr.Read() && !rdr.IsDBNull(0))
                            ID = rdr.GetInt32(0);
                    }
                }
            }
            return ID;
        }

        /// <summary>
        /// Returns the Parent of tree node TreeID, or 0 when the row or value is missing, which
        /// ends the upward walk. While FoundTokenID is still unset, it also reads TokenNodeID and
        /// stores the first non-zero value. Once a token is found, later calls leave that column
        /// out of the query.
        /// </summary>
        private int GetTreeParentID(int TreeID, ref int? FoundTokenID)
        {
            int ParentID = 0;
            string qry = "SELECT Parent";

            if (m_eCurrentSchemaVersion >= DBSchemaVersions.Schema_4 && !FoundTokenID.HasValue)
                qry += ",TokenNodeID";
            qry += " from tree where id = " + TreeID.ToString();

            using (var cmd = DBFactory.GetCommand(m_ProviderType, qry, pplusConn))
            using (var rdr = cmd.ExecuteReader())
            {
                if (rdr.Read())
                {
                    object val = rdr["Parent"];
                    if (val != null && val != DBNull.Value)
                        ParentID = Convert.ToInt32(val);

                    if (m_eCurrentSchemaVersion >= DBSchemaVersions.Schema_4 && !FoundTokenID.HasValue)
                    {
                        val = rdr["TokenNodeID"];
                        if (val != null && val != DBNull.Value)
                        {
                            int foundTokenID = Convert.ToInt32(val);
                            if (foundTokenID != 0)
                                FoundTokenID = foundTokenID;
                        }
                    }
                }
            }
            return ParentID;
        }

        /// <summary>
        /// Walks from leafTreeID up through Parent links until a parent of 0 or less, and returns
        /// the visited IDs with the leaf first. The token is the one nearest the leaf. For example,
        /// leaf 12 with parent 5, whose parent is 0, gives [12, 5]. If only node 5 has TokenNodeID
        /// 7, TokenID is 7. With no token on the path, TokenID is 0.
        /// </summary>
        private int[] GetTreeParentArrayAndToken(int leafTreeID, out int TokenID)
        {
            int? tokenID = null;
            List<int> treeIds = new List<int>(8);

            int cur = leafTreeID;
            // A leafTreeID of 0 or less returns an empty array with TokenID 0. The loop relies on
            // the tree data ending at a non-positive parent.
            while (cur > 0)
            {
                treeIds.Add(cur);
                cur = GetTreeParentID(cur, ref tokenID);
            }
            if (!tokenID.HasValue)
                tokenID = 0;
            TokenID = tokenID.Value;
            return treeIds.ToArray();
        }

        #endregion DATATABLE

        // Pricing Dimension Stuff

        public float LookupPricingDimInterpolation(string PriceCode, int PriceGroup, float Width, float Height, int priceBook, EdgeInterpolation edgeInterpolation)
        {
            // Forwards to the overload that takes an extra string argument, passing an empty
            // string for it.
            return LookupPricingDimInterpolation(PriceCode, PriceGroup, Width, Height, priceBook, string.Empty, edgeInterpolation);
        }
    }
}
