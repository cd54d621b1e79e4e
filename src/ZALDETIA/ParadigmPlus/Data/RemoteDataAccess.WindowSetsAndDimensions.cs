/*
 * Loads window sets and their dimensions, system settings, tree tokens and related lookups from
 * the SQL database for a remote data-access session. The schema version decides whether it sends
 * inline query text or calls stored procedures. GetWindowSet is the main path: it rejects IDs
 * filtered for the client, tries the PK data cache, then a per-instance window set cache, and only
 * then queries the database. A database load fills the object through the tree, token, dimension,
 * settings and series helpers below, all on one shared connection. Every window set handed out is
 * bound to this instance's session state by FillWindowSetProperties, and GetWindowSet and
 * GetWindowSetVMulls serialize on m_sLocker.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using ZALDETIA.CommonLibrary;
using RaptorDB;

namespace ZALDETIA.ParadigmPlus.Data
{
    public partial class RemoteDataAccess : ZALDETIA.ParadigmPlus.Data.IAppDataAccess, IDataAccess, System.ICloneable, IDisposable
    {
        #region Windowsets window set related
        /// <summary>
        /// Returns a window set for WSID, or null when the windowsets table has no row for it.
        /// Lookup order is PK cache, then the instance cache, then the database, and a database
        /// load stores a copy in the instance cache for later calls. Every result then goes through
        /// the alternate-description, product-group and InitializeWrap steps at the end.
        /// </summary>
        public object GetWindowSet(int WSID, bool CheckPKUpdate)
        {
            lock (m_sLocker)
            {
                // The filter applies only once client info is set. A filtered ID throws with the
                // window set's full name and ID in the message instead of returning null.
                if ((oClientInfo != null) && (GetFilteredWindowSetIDs().Contains(WSID)))
                {
                    string name = GetWindowSetFullName(WSID);
                    throw new ZALDETIA.CommonLibrary.FilteredWindowsetException(string.Format(Strings.WindowSetHidden, name, WSID));
                }

                ZALDETIA.ParadigmPlus.PKCachedData oPKCache = GetPKDataCache();
                AWindowset myWindowSet = null;
                // While CreatingPKCache is true the PK cache is never read, so every load goes to
                // the instance cache or the database.
                if (!CreatingPKCache && (oPKCache != null) && (oPKCache.WindowSetCacheClass.ContainsKey(WSID)))
                {
                    AWindowset oCachedWS = oPKCache.WindowSetCacheClass[WSID];
                    // The cached entry itself is never returned. Clone(this) makes a new object,
                    // and FillWindowSetProperties rebinds its session fields (user, client info,
                    // config) to this instance.
                    myWindowSet = oCachedWS.Clone(this);
                    FillWindowSetProperties(myWindowSet);

                    // Logged as a hit (true); the fresh-load path below logs a miss (false), but
                    // only when a PK cache exists.
                    DataAccessStatic.LogPKCacheHitOrMiss(CommonLibrary.PKDLLTypes.Parametrics, WSID.ToString(), true, oCachedWS, m_oAppConfig, CreatingPKCache, m_iCurrentBrandID, m_oPKDataCache.PKCacheUsedExclusions);
                }
                else
                {
                    // On the first call the instance cache is created and the lookup is skipped,
                    // since nothing can be in it yet.
                    if (m_WindowSetCache == null)
                    {
                        m_WindowSetCache = new ZALDETIACacheGeneric<int, AWindowset>();
                    }
                    else
                    {
                        AWindowset cachedWindowSet = m_WindowSetCache.GetData(WSID);
                        if (cachedWindowSet != null)
                        {
                            myWindowSet = cachedWindowSet.Clone(this);
                            FillWindowSetProperties(myWindowSet);
                        }
                    }

                    // Null here means both caches missed, so the window set is built from the
                    // database.
                    if (myWindowSet == null)
                    {
                        // The column list grows with the schema version: base columns always, six
                        // product columns from version 6, FlankerCallSizeAvailability from version
                        // 54. The reads below check the same thresholds, so they never touch a
                        // column that was not selected.
                        string strSQL = "select Moniker, DISPNAME, NAME, TreeID, Facing, Stackable, KeepGrowVisible, CenterStack, MullsDefineStandard";
                        if ((int)m_eCurrentSchemaVersion >= 6)
                        {
                            strSQL = strSQL + ", ShapeID, ProductTypeID, SeriesID, ProductConfigurationID, BaseProductTypeID, ObjectTypeID";
                        }
                        if ((int)m_eCurrentSchemaVersion >= 54)
                        {
                            strSQL = strSQL + ", FlankerCallSizeAvailability";
                        }
                        strSQL = strSQL + " from windowsets  with (NOLOCK) where windowsetid = @WindowSetID";
                        using (SqlConnection pplusConn = GetSQLConnection())
                        {
                            DataSet ds = new DataSet();
                            using (SqlCommand cmd = new SqlCommand(strSQL, pplusConn))
                            {
                                SqlParameter oParameter = new SqlParameter("@WindowSetID", System.Data.SqlDbType.Int);
                                oParameter.Value = WSID;
                                cmd.Parameters.Add(oParameter);

                                using (SqlDataAdapter adapter = new SqlDataAdapter(cmd))
                                {
                                    adapter.Fill(ds, "WindowSet");
                                }
                            }
                            // With zero rows myWindowSet stays null and nothing is cached. The
                            // method still sets m_iWSID and returns null.
                            if (ds.Tables[0].Rows.Count > 0)
                            {
                                DataRow myRow = ds.Tables[0].Rows[0];
                                string myMoniker = (string)myRow["Moniker"];
                                // GetWindowSetClass builds the concrete object from the ID and
                                // moniker. Each fresh load gets a new Guid in ID, which is
                                // separate from the integer WSID.
                                myWindowSet = (AWindowset)GetWindowSetClass(WSID, myMoniker);
                                myWindowSet.Moniker = myMoniker;
                                myWindowSet.ID = Guid.NewGuid();
                                myWindowSet.WSID = WSID;
                                FillWindowSetProperties(myWindowSet);
                                if (oPKCache != null)
                                {
                                    DataAccessStatic.LogPKCacheHitOrMiss(CommonLibrary.PKDLLTypes.Parametrics, WSID.ToString(), false, myWindowSet, m_oAppConfig, CreatingPKCache, m_iCurrentBrandID, m_oPKDataCache.PKCacheUsedExclusions);
                                }

                                // Translation is keyed by the table, the WSID as text and the
                                // column name, so DispName and Name are looked up as separate
                                // entries.
                                myWindowSet.DisplayName = DataAccessStatic.Translate(myRow["DISPNAME"].ToString(), TranslationTables.WindowSetDetails, myWindowSet.WSID.ToString(), "DispName", m_bEnableTranslator, m_oTranslator);
                                myWindowSet.Name = DataAccessStatic.Translate(myRow["Name"].ToString(), TranslationTables.WindowSetDetails, myWindowSet.WSID.ToString(), "Name", m_bEnableTranslator, m_oTranslator);
                                myWindowSet.TreeID = (int)myRow["TreeID"];
                                if ((int)m_eCurrentSchemaVersion >= 6)
                                {
                                    // Each of these columns is nullable, and a DBNull leaves the
                                    // property at its default. ProductConfigurationID and
                                    // ObjectTypeID go through Convert.ToInt32, while the others
                                    // are unboxed straight to int and must therefore come back as
                                    // int.
                                    object oProductConfigID = myRow["ProductConfigurationID"];
                                    if (oProductConfigID != System.DBNull.Value)
                                    {
                                        myWindowSet.ProductConfiguration = (ProductConfigurations)Convert.ToInt32(oProductConfigID);
                                    }
                                    oProductConfigID = myRow["ShapeID"];
                                    if (oProductConfigID != System.DBNull.Value)
                                    {
                                        myWindowSet.Shape = (WindowTypes)(int)oProductConfigID;
                                    }
                                    oProductConfigID = myRow["ProductTypeID"];
                                    if (oProductConfigID != System.DBNull.Value)
                                    {
                                        myWindowSet.ProductType = (ProductTypes)(int)oProductConfigID;
                                    }
                                    oProductConfigID = myRow["SeriesID"];
                                    if (oProductConfigID != System.DBNull.Value)
                                    {
                                        myWindowSet.SeriesID = (int)oProductConfigID;
                                        // The series name is read on the same open connection; it
                                        // comes back as an empty string when Templates has no
                                        // matching row.
                                        myWindowSet.SeriesName = GetSeriesNameFromID(myWindowSet.SeriesID, pplusConn);
                                    }
                                    oProductConfigID = myRow["BaseProductTypeID"];
                                    if (oProductConfigID != System.DBNull.Value)
                                    {
                                        myWindowSet.BaseProductType = (ProductTypes)(int)oProductConfigID;
                                    }

                                    oProductConfigID = myRow["ObjectTypeID"];
                                    if (oProductConfigID != System.DBNull.Value)
                                    {
                                        myWindowSet.ObjectType = (WindowObjectTypes)Convert.ToInt32(oProductConfigID);
                                    }
                                }
                                myWindowSet.Facing = (FacingTypes)myRow["Facing"];
                                // Worked cases: a stored Automatic facing marks the answer as
                                // chosen by the system, and any explicit facing such as a specific
                                // side is marked as answered by the user.
                                myWindowSet.FacingAnsweredBy = (myWindowSet.Facing == FacingTypes.Automatic) ? AnsweredBy.System : AnsweredBy.User;
                                // These flags are stored as int columns. Convert.ToBoolean treats
                                // any nonzero value as true, so both 1 and 2 give true.
                                myWindowSet.Stackable = Convert.ToBoolean((int)myRow["Stackable"]);
                                myWindowSet.KeepGrowVisible = Convert.ToBoolean((int)myRow["KeepGrowVisible"]);
                                myWindowSet.AllowCenterStack = Convert.ToBoolean((int)myRow["CenterStack"]);
                                // The version check comes first, so the column is only read from a
                                // row that selected it.
                                if (((int)m_eCurrentSchemaVersion >= 54) && myRow["FlankerCallSizeAvailability"] != System.DBNull.Value)
                                {
                                    myWindowSet.FlankerCallSizeAvailability = (FlankerCallSizeAvailability)System.Convert.ToByte(myRow["FlankerCallSizeAvailability"]);
                                }

                                // Tree path, token, standards and the stackable check apply only
                                // to the WindowSet object type; other object types keep their
                                // defaults for these.
                                if (myWindowSet.ObjectType == WindowObjectTypes.WindowSet)
                                {
                                    // The tree path is leaf first and root last, and the token is
                                    // the first nonzero TokenNodeID found walking up that path
                                    // from index 0.
                                    myWindowSet.TreeParentIDs = GetTreeParentArray(myWindowSet.TreeID, pplusConn);
                                    myWindowSet.TokenID = GetTokenID(myWindowSet.TreeParentIDs, 0, pplusConn);

                                    myWindowSet.Standards = (StandardList)GetAllWindowSetStandards(WSID, null, pplusConn);

                                    if (myWindowSet.Stackable)
                                    {
                                        // Stackable can only be turned off here. A window set
                                        // flagged stackable stays so only when it has at least one
                                        // inclusion, and a stored 0 is never raised to true.
                                        myWindowSet.Stackable = GetWindowSetInclusionCount(WSID, pplusConn) != 0;
                                    }
                                }

                                // The WID lookup is skipped only when config exists, product-group
                                // dates are on, the schema is at least 4 and the object is a
                                // WindowSet. Failing any one of these runs the lookup.
                                if (m_oAppConfig == null || !m_oAppConfig.UseProductGroupDates || (int)m_eCurrentSchemaVersion < 4 ||
                                    myWindowSet.ObjectType != WindowObjectTypes.WindowSet)
                                {
                                    // Get the associated WID
                                    strSQL = "select WID from WindowsToWindowSets with (NOLOCK) where WSID = @WindowSetID";
                                    using (SqlCommand cmdWID = new SqlCommand(strSQL, pplusConn))
                                    {
                                        SqlParameter oWIDParam = new SqlParameter("@WindowSetID", System.Data.SqlDbType.Int);
                                        oWIDParam.Value = WSID;
                                        cmdWID.Parameters.Add(oWIDParam);
                                        // ExecuteScalar gives the first column of the first row.
                                        // It returns null when there is no row and DBNull when the
                                        // value is NULL, and either case leaves AssociatedWID
                                        // unset.
                                        object result = cmdWID.ExecuteScalar();
                                        if (result != System.DBNull.Value && result != null)
                                        {
                                            myWindowSet.AssociatedWID = (int)result;
                                        }
                                    }
                                }

                                // set optional property MullsDefineStandard (it does not exist in all DBs)
                                try
                                {
                                    // Any exception from reading or casting this column is
                                    // swallowed, which leaves MullsDefineStandard at whatever
                                    // value it had before.
                                    if (myRow["MullsDefineStandard"] != System.DBNull.Value)
                                    {
                                        myWindowSet.MullsDefineStandard = Convert.ToBoolean((int)myRow["MullsDefineStandard"]);
                                    }
                                }
                                catch
                                {
                                    // ignore
                                }

                                // External loads dimensions, layout questions and system settings
                                // from SQL, and RaptorDB fills the answers from generated data.
                                // Any other method throws before the caching step, so nothing is
                                // stored for this WSID.
                                if (ePKDataMethod == PKDataMethods.External)
                                {
                                    myWindowSet.Dimensions = GetWindowSetDimensions(myWindowSet.WSID, pplusConn);
                                    myWindowSet.LayoutQuestions = DataAccessStatic.GetWindowSetLayoutQuestions(myWindowSet.WSID, m_eCurrentSchemaVersion, true, null, m_bEnableTranslator, m_oTranslator, pplusConn, m_oAppConfig);
                                    myWindowSet.SystemSettings = GetWindowSetSystemSettings(WSID, pplusConn);
                                }
                                else if (ePKDataMethod == PKDataMethods.RaptorDB)
                                {
                                    DataAccessStatic.LoadWindowsetPKGeneratedQA(myWindowSet, m_oAppConfig);
                                }
                                else
                                {
                                    throw new Exception("ERROR - no DB method? " + ePKDataMethod);
                                }

                                // GetWindowSet itself is passed as the callback for template
                                // merging. A C# lock is re-entrant on the same thread, so a call
                                // back into this method from the merge does not block on
                                // m_sLocker. The grille question group is then loaded with
                                // m_oCachedGrilleGroup passed by ref, which lets that helper reuse
                                // or replace the instance's cached group.
                                DataAccessStatic.MergeWithTemplateWindowSets(pplusConn, true, myWindowSet, WSID, m_eCurrentSchemaVersion, GetWindowSet);
                                // These need to be merged onto the actual windowset
                                myWindowSet.GrilleQuestionGroup = DataAccessStaticPublic.GetGrilleQuestionGroupFull(pplusConn, true, m_eCurrentSchemaVersion, m_bEnableTranslator, m_oTranslator, ref m_oCachedGrilleGroup);

                                // The stored entry is a clone taken before the
                                // alternate-description, product-group and InitializeWrap steps.
                                // Those steps therefore run again on every call, cache hits
                                // included.
                                m_WindowSetCache.AddData(((AWindowset)myWindowSet.Clone()), WSID);
                            }
                        }
                    }
                }

                if (myWindowSet != null)
                {
                    // Check if there is an alternate description for this windowset.
                    if (myWindowSet.ObjectType == WindowObjectTypes.WindowSet)
                    {
                        // An alternate description, when one is stored for this WSID, replaces the
                        // translated display name on each call, cached or fresh.
                        if (m_oWSAltDescriptions[WSID] != null)
                        {
                            myWindowSet.DisplayName = (string)m_oWSAltDescriptions[WSID];
                        }

                        // Product groups are filtered by date only when config exists and
                        // UseProductGroupDates is on; with no config they load unfiltered.
                        bool filterByDate = m_oAppConfig != null && m_oAppConfig.UseProductGroupDates;
                        DataAccessStatic.LoadWindowSetProductGroups(myWindowSet, filterByDate,
                        UsedProductGroupObjectFilterTypes, m_oProductGroupHelper, ProductGroups, m_gClientID, m_sBizSegmentCode, CentralizedProductFilterRules);

                        // Do any business logic needed for based upon the properties set.
                        try
                        {
                            myWindowSet.InitializeWrap();
                        }
                        catch (Exception e)
                        {
                            // When HandleError returns true the exception is rethrown with its
                            // original stack. Otherwise it is swallowed and the window set is
                            // still returned.
                            if (PKError.clsPKError.HandleError(e))
                            {
                                throw;
                            }
                        }
                    }
                }

                // m_iWSID records the last requested ID even when the result is null.
                m_iWSID = WSID;
                return myWindowSet;
            }
        }

        #region FilteredWindowsets

        /// <summary>
        /// Returns filtered windowsetids for
        /// current ClientInfo
        /// </summary>
        /// <returns></returns>
        public HashSet<int> GetFilteredWindowSetIDs()
        {
            // The set is computed once per instance and reused afterwards. This method takes no
            // lock, and a null result from the helper means the query runs again on the next call.
            if (m_FilteredWindowSetsCache == null)
            {
                using (var pplusConn = GetSQLConnection())
                {
                    m_FilteredWindowSetsCache = DataAccessStatic.GetFilteredWindowsets(pplusConn, null,
                        oClientInfo, m_eCurrentSchemaVersion, m_oCache, m_oCacheSettings, CentralizedProductFilterRules, null);
                }
            }

            return m_FilteredWindowSetsCache;
        }

        #endregion // FilteredWindowsets

        #region Variations whatever
        #region C4 - checked
        /// <summary>
        /// The public overload opens and disposes its own connection. The private one serves
        /// callers that already hold an open connection, such as GetWindowSet.
        /// </summary>
        public string GetSeriesNameFromID(int seriesID)
        {
            using (var pplusConn = GetSQLConnection())
            {
                return GetSeriesNameFromID(seriesID, pplusConn);
            }
        }

        private string GetSeriesNameFromID(int seriesID, SqlConnection pplusConn)
        {
            string ret = string.Empty;
            // Only Templates rows with Type 1 are searched. The result is an empty string when
            // there is no row or BackendName is NULL.
            string sCommand = "SELECT BackendName FROM Templates WHERE [Type] = 1 AND ID = " + seriesID.ToString();

            using (SqlCommand cmd = new SqlCommand(sCommand, pplusConn))
            {
                using (IDataReader dr = cmd.ExecuteReader())
                {
                    // Only the first row is read, so if the ID matched several rows the first one
                    // returned wins.
                    if (dr.Read())
                    {
                        object retVal = dr["BackendName"];
                        if (retVal != DBNull.Value)
                        {
                            ret = (string)retVal;
                        }
                    }
                }
            }

            return ret;
        }
        #endregion //C4

        /// <summary>
        /// Binds a window set to this instance's session: data access, library, user, security XML,
        /// client info, performance list, property bag and app config. Both cache hits and fresh
        /// loads pass through here, so a cloned window set never keeps another session's values.
        /// </summary>
        private void FillWindowSetProperties(AWindowset windowset)
        {
            windowset.DataAccess = this;
            windowset.LibraryObject = GetLibraryClass();
            windowset.RemoteMode = true;
            windowset.DebugMode = debugmode;
            windowset.ConfigNameValues = cnvList;
            windowset.UserSecurityXML = sSecurityXML;
            windowset.UserObject = oUser;
            windowset.clientInfo = oClientInfo;
            windowset.paradigmPerformanceList = ppl;
            windowset.PropertyBag = m_ahPropertyBag;
            windowset.ParadigmPlusAppConfig = m_oAppConfig;
        }
        #endregion // Variations whatever
        #endregion // Windowsets window set related

        #region Remote Setup queries
        /// <summary>
        /// Returns an empty string when the schema is below 4, TokenID is 0 or negative, no row
        /// matches, or the name is NULL.
        /// </summary>
        public string GetTokenNodeName(int TokenID)
        {
            string retVal = "";
            if ((int)m_eCurrentSchemaVersion >= 4 && TokenID > 0)
            {
                using (SqlConnection pplusConn = GetSQLConnection())
                {
                    SqlCommand cmd;
                    // From schema 44 the stored procedure is called with a typed parameter; older
                    // schemas use an inline query with the ID in the text.
                    if ((int)m_eCurrentSchemaVersion >= 44)
                    {
                        cmd = new SqlCommand("GetTokenNodeName", pplusConn);
                        cmd.CommandType = CommandType.StoredProcedure;
                        var parRegID = new SqlParameter("@TokenID", System.Data.SqlDbType.Int);
                        parRegID.Value = TokenID;
                        cmd.Parameters.Add(parRegID);
                    }
                    else
                    {
                        cmd = new SqlCommand("SELECT Name FROM tokennodes WITH (NOLOCK)  WHERE ID = " + TokenID.ToString(), pplusConn);
                        cmd.CommandType = CommandType.Text;
                    }

                    object tmp = cmd.ExecuteScalar();
                    if (tmp != null && tmp != DBNull.Value)
                    {
                        retVal = Convert.ToString(tmp);
                    }
                }
            }
            return retVal;
        }
        /// <summary>
        /// Returns 0 when the name is null or empty, the schema is below 4, or no row matches.
        /// </summary>
        public int GetTokenNodeID(string Name)
        {
            int retVal = 0;
            if ((int)m_eCurrentSchemaVersion >= 4 && Name != null && Name.Length > 0)
            {
                using (SqlConnection pplusConn = GetSQLConnection())
                {
                    SqlCommand cmd;
                    if ((int)m_eCurrentSchemaVersion >= 44)
                    {
                        cmd = new SqlCommand("GetTokenNodeID", pplusConn);
                        cmd.CommandType = CommandType.StoredProcedure;
                        // The stored-procedure path sends the name as VarChar(50). The text path
                        // uses AddWithValue, which infers NVarChar from a .NET string.
                        var parName = new SqlParameter("@Name", System.Data.SqlDbType.VarChar, 50);
                        parName.Value = Name;
                        cmd.Parameters.Add(parName);
                    }
                    else
                    {
                        cmd = new SqlCommand("select id from tokennodes  with (NOLOCK)  where Name = @Name", pplusConn);
                        cmd.CommandType = CommandType.Text;
                        cmd.Parameters.AddWithValue("@Name", Name);
                    }

                    object tmp = cmd.ExecuteScalar();
                    if (tmp != null && tmp != DBNull.Value)
                    {
                        retVal = Convert.ToInt32(tmp);
                    }
                }
            }
            return retVal;
        }
        #region C4 - checked

        /// <summary>
        /// Walks TreeIDs from CurrentIndex toward the root and returns the first nonzero
        /// TokenNodeID, or 0 if none is found. Example: with [12, 7, 3], where tree 12 has no token
        /// and tree 7 has token 5, the call at index 0 gets 0, recurses to index 1 and returns 5.
        /// Recursion depth is at most the array length.
        /// </summary>
        private int GetTokenID(int[] TreeIDs, int CurrentIndex, SqlConnection pplusConn)
        {
            if (TreeIDs == null || CurrentIndex >= TreeIDs.Length)
            {
                return 0;
            }
            int iRetVal = 0;
            // Below schema 4 no query runs, so each step gets 0 and the recursion runs off the end
            // of the array, returning 0.
            if ((int)m_eCurrentSchemaVersion >= 4)
            {
                SqlCommand cmd = new SqlCommand("select TokenNodeID from tree with (NOLOCK)  where id = @TreeID", pplusConn);
                var parTreeID = new SqlParameter("@TreeID", System.Data.SqlDbType.Int);
                parTreeID.Value = TreeIDs[CurrentIndex];
                cmd.Parameters.Add(parTreeID);
                object o = cmd.ExecuteScalar();
                if (o != null && o != DBNull.Value)
                {
                    iRetVal = (int)o;
                }
            }
            if (iRetVal == 0)
            {
                iRetVal = GetTokenID(TreeIDs, CurrentIndex + 1, pplusConn);
            }
            return iRetVal;
        }

        /// <summary>
        /// Returns 0 when there is no row or the parent is NULL. GetTreeParentArray treats that 0
        /// as the stop at the root.
        /// </summary>
        private int GetTreeParentID(int TreeID, SqlConnection pplusConn)
        {
            int retVal = 0;
            SqlCommand cmd;

            if ((int)m_eCurrentSchemaVersion >= 44)
            {

                cmd = new SqlCommand("GetTreeParentID", pplusConn);
                cmd.CommandType = CommandType.StoredProcedure;
            }
            else
            {
                cmd = new SqlCommand("SELECT Parent FROM tree  WITH (NOLOCK) WHERE id = @TreeID", pplusConn);
                cmd.CommandType = CommandType.Text;
            }

            // Both the stored procedure and the text query take the same @TreeID parameter, so it
            // is added after the branch.
            var parTreeID = new SqlParameter("@TreeID", System.Data.SqlDbType.Int);
            parTreeID.Value = TreeID;
            cmd.Parameters.Add(parTreeID);

            object o = cmd.ExecuteScalar();
            if (o != null && o != DBNull.Value)
            {
                retVal = Convert.ToInt32(o);
            }
            return retVal;
        }

        /// <summary>
        /// Builds the path leaf first by following parents until one is 0 or less. Example: leaf 12
        /// with parent 7, 7 with parent 3 and 3 with parent 0 gives [12, 7, 3]. A leaf ID of 0 or
        /// less gives an empty array.
        /// </summary>
        private int[] GetTreeParentArray(int leafTreeID, SqlConnection pplusConn)
        {
            List<int> ret = new List<int>(8);

            int curTreeID = leafTreeID;
            while (curTreeID > 0)
            {
                ret.Add(curTreeID);
                curTreeID = GetTreeParentID(curTreeID, pplusConn);
            }

            return ret.ToArray();
        }
        #endregion //C4

        #region Window dimension retrieval functions
        #region C4 - checked
        /// <summary>
        /// Opens and disposes its own connection and delegates to the overload that takes a
        /// connection.
        /// </summary>
        public DimensionList GetWindowDimensions(int WID, int WSID)
        {
            using (var pplusConn = GetSQLConnection())
            {
                return GetWindowDimensions(WID, WSID, pplusConn);
            }
        }

        private DimensionList GetWindowDimensions(int WID, int WSID, SqlConnection pplusConn)
        {
            string strSQL;
            // Schema 24 and later call the GetWindowDimensions procedure with @WID; older schemas
            // join WindowDimensions to WindowsToDimensions and order by DimensionOrder.
            if ((int)m_eCurrentSchemaVersion >= 24)
            {
                //Direct DB Sproc call
                strSQL = "GetWindowDimensions";
            }
            else
            {
                strSQL = "select WindowDimensions.*, WindowsToDimensions.DefinesStandard ";
                strSQL = strSQL + "FROM WindowDimensions with (NOLOCK)  INNER JOIN WindowsToDimensions  with (NOLOCK)  ON WindowDimensions.DimensionID = WindowsToDimensions.DimensionID ";
                strSQL = strSQL + "where WindowsToDimensions.WindowID = " + WID.ToString() + " ";
                strSQL = strSQL + "order by DimensionOrder";
            }
            SqlCommand cmd = new SqlCommand(strSQL, pplusConn);
            if ((int)m_eCurrentSchemaVersion >= 24)
            {
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@WID", WID);
            }
            else
            {
                cmd.CommandType = CommandType.Text;
            }
            // The reader is closed in finally, both after the loop and on an exception.
            // LoadDimensionAnswers then reuses the same connection, which cannot run a new command
            // while a reader is still open on it unless MARS is on.
            SqlDataReader dr = cmd.ExecuteReader();
            DimensionList dimensionList = new DimensionList();
            try
            {
                while (dr.Read())
                {
                    Dimension d = LoadDimensionReader(dr, TranslationTables.Dimensions, true);
                    // DefinesStandard must come back as an int, and only the value 1 counts as
                    // true.
                    d.DefinesStandard = (int)dr["DefinesStandard"] == 1;
                    dimensionList.Add(d);
                }
            }
            finally
            {
                dr.Close();
            }
            // Answers are attached after every dimension row has been read, using the Window
            // translation table.
            DataAccessStatic.LoadDimensionAnswers(WID, dimensionList, TranslationTables.Window, true, pplusConn, m_eCurrentSchemaVersion, m_bEnableTranslator, m_oTranslator);
            return dimensionList;
        }
        #endregion //C4

        /// <summary> Used by anything that is concerned about the dimension or switch CommonLogicValues </summary>
        public DimensionList GetWindowSetDimensions(int WSID)
        {
            using (var pplusConn = GetSQLConnection())
            {
                return GetWindowSetDimensions(WSID, pplusConn);
            }
        }

        #region C4 - checked
        /// <summary>
        /// Same pattern as the window version, but it uses the ProductGroups translation tables and
        /// skips RequireAllUnitsInWindowSetSelected.
        /// </summary>
        private DimensionList GetWindowSetDimensions(int WSID, SqlConnection pplusConn)
        {
            DimensionList dimensionList = new DimensionList();
            SqlCommand cmd = null;
            if ((int)m_eCurrentSchemaVersion >= 24)
            {
                //Direct DB Sproc call
                cmd = new SqlCommand("GetWindowSetDimensions", pplusConn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@WSID", WSID);
            }
            else
            {
                // No CommandType is set here, so the command keeps the default Text.
                cmd = new SqlCommand("select Dimensions.* FROM Dimensions with (NOLOCK)"
                                     + " INNER JOIN WindowSetsToDimensions" +
                                        " as wstd with (NOLOCK) ON Dimensions.DimensionID = wstd.DimensionID WHERE wstd.WindowSetID = " + WSID + " order by DimensionOrder", pplusConn);
            }


            SqlDataReader dr = cmd.ExecuteReader();
            try
            {
                while (dr.Read())
                {
                    Dimension d = LoadDimensionReader(dr, TranslationTables.ProductGroups, false);
                    dimensionList.Add(d);
                }
            }
            finally
            {
                dr.Close();
            }

            // Answers are loaded only after the reader is closed, keyed by WSID.
            DataAccessStatic.LoadDimensionAnswers(WSID, dimensionList, TranslationTables.ProductGroupsDimension, true, pplusConn, m_eCurrentSchemaVersion, m_bEnableTranslator, m_oTranslator);
            return dimensionList;
        }
        #endregion //C4

        #region C4 - checked
        /// <summary>
        /// Maps one reader row to a Dimension. DimensionID, uomConvert, DisplayName, locked,
        /// MeasurementType, QuestionType, DimensionValue, Visible and DimensionOrder are read
        /// directly and must be present and non-null. Other columns are read only when the schema
        /// version is high enough and the value is not DBNull.
        /// </summary>
        private Dimension LoadDimensionReader(SqlDataReader reader, TranslationTables eTranslationTable, bool LoadRequireAllUnits)
        {
            Dimension d = new Dimension();
            d.DimensionID = (System.Guid)reader["DimensionID"];
            d.ConvertUOM = Convert.ToBoolean((int)reader["uomConvert"]);
            d.DisplayName = DataAccessStatic.Translate(reader["DisplayName"].ToString(), eTranslationTable, d.DimensionID.ToString(), "DisplayName", m_bEnableTranslator, m_oTranslator);
            d.Locked = Convert.ToBoolean((int)reader["locked"]);
            d.MeasurementKind = (MeasurementTypes)reader["MeasurementType"];
            d.QuestionType = (QuestionTypes)reader["QuestionType"];
            if (reader["CommonLogicValue"] != System.DBNull.Value)
            {
                d.CommonLogicValue = (CommonLogicValues)reader["CommonLogicValue"];
            }
            // Each optional column is read only when the schema version is high enough and the
            // value is not DBNull; otherwise the property keeps its default.
            if ((int)m_eCurrentSchemaVersion >= 3 && reader["IncludeInAttributeDisplay"] != System.DBNull.Value)
            {
                d.IncludeInAttributeDisplay = Convert.ToBoolean(reader["IncludeInAttributeDisplay"]);
            }
            if ((int)m_eCurrentSchemaVersion >= 33)
            {
                if (reader["ConsistencyCheck"] != System.DBNull.Value)
                {
                    d.CheckConsistency = Convert.ToBoolean(reader["ConsistencyCheck"]);
                }
                if (reader["ConsistencyCheckLockedForExternal"] != System.DBNull.Value)
                {
                    d.InconsistencyCheckLocked = Convert.ToBoolean(reader["ConsistencyCheckLockedForExternal"]);
                }
            }
            // Only window dimensions pass true here, so set and group dimensions never read this
            // column.
            if (LoadRequireAllUnits && (int)m_eCurrentSchemaVersion >= 10 && reader["RequireAllUnitsInWindowSetSelected"] != System.DBNull.Value)
            {
                d.RequireAllUnitsInWindowSetSelected = Convert.ToBoolean(reader["RequireAllUnitsInWindowSetSelected"]);
            }

            // BackendName falls back to the raw, untranslated DisplayName when it is NULL or
            // cannot be read. Reading a column the row lacks makes SqlDataReader throw, and the
            // catch covers that case.
            try
            {
                if (reader["BackendName"] != System.DBNull.Value)
                {
                    d.BackendName = (string)reader["BackendName"];
                }
                else
                {
                    d.BackendName = reader["DisplayName"].ToString();
                }
            }
            catch
            {
                d.BackendName = reader["DisplayName"].ToString();
            }

            // UnansweredStopType is read from schema 14 and cast straight to StopTypeEnum.
            if ((int)m_eCurrentSchemaVersion >= 14 && reader["UnansweredStopType"] != System.DBNull.Value)
            {
                d.UnansweredStopType = (StopTypeEnum)reader["UnansweredStopType"];
            }

            // ShowAlternateUOM is read from schema 25.
            if ((int)m_eCurrentSchemaVersion >= 25 && reader["ShowAlternateUOM"] != System.DBNull.Value)
            {
                d.ShowAlternateUOM = Convert.ToBoolean(reader["ShowAlternateUOM"]);
            }

            // Load Info Links.
            if ((int)m_eCurrentSchemaVersion >= 66)
            {
                // Info links are added from schema 66 and translated against the same table and
                // dimension ID as the display name.
                DataAccessStatic.AddInfoLinks(d, reader, eTranslationTable, d.DimensionID.ToString(), m_bEnableTranslator, m_oTranslator);
            }

            #region Retrieve Dimension Value
            // The value is stored as a double and narrowed to float, then marked as answered by
            // the user.
            double l_dimValue = (double)reader["DimensionValue"];
            d.SetValueAndAnsweredBy((float)l_dimValue, AnsweredBy.User);
            #endregion
            d.Visible = Convert.ToBoolean((int)reader["Visible"]);
            d.Order = (int)reader["DimensionOrder"];
            #region C4 - checked
            if ((int)m_eCurrentSchemaVersion >= 24)
            {
                if (reader["BoneyardMatchingLevelID"] != System.DBNull.Value)
                {
                    // Both matching-level columns are converted through their text form, so any
                    // numeric column type that prints as an integer is accepted.
                    d.BoneyardMatchingLevelID = Convert.ToInt32(reader["BoneyardMatchingLevelID"].ToString());
                }
                if (reader["MatchingLevel"] != System.DBNull.Value)
                {
                    d.BoneyardMatchingLevel = Convert.ToInt32(reader["MatchingLevel"].ToString());
                }
            }
            #endregion
            return d;
        }
        #endregion //C4

        /// <summary> Used by anything that is concerned about the dimension or switch CommonLogicValues </summary>
        public DimensionList GetWindowGroupDimensions(int WGID)
        {
            // Below schema 12 no query runs and an empty list is returned.
            DimensionList rList = new DimensionList();
            if ((int)m_eCurrentSchemaVersion >= 12)
            {
                using (var pplusConn = GetSQLConnection())
                {
                    SqlCommand cmd = null;
                    if ((int)m_eCurrentSchemaVersion >= 24)
                    {
                        //Direct DB Sproc call
                        cmd = new SqlCommand("GetWindowGroupDimensions", pplusConn);
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.Parameters.AddWithValue("@WGID", WGID);
                    }
                    else
                    {
                        cmd = new SqlCommand("select wgd.* FROM WindowGroupDimensions wgd with (NOLOCK)"
                                             + " INNER JOIN WindowGroupsToDimensions" +
                                                " wgtd with (NOLOCK) ON wgd.DimensionID = wgtd.DimensionID WHERE wgtd.WindowGroupID = " + WGID + " order by DimensionOrder", pplusConn);
                    }


                    // The reader is closed before LoadDimensionAnswers runs on the same
                    // connection.
                    SqlDataReader dr = cmd.ExecuteReader();
                    try
                    {
                        while (dr.Read())
                        {
                            Dimension d = LoadDimensionReader(dr, TranslationTables.WindowGroups, false);
                            rList.Add(d);
                        }
                    }
                    finally
                    {
                        dr.Close();
                    }
                    DataAccessStatic.LoadDimensionAnswers(WGID, rList, TranslationTables.WindowGroupsDimension, true, pplusConn, m_eCurrentSchemaVersion, m_bEnableTranslator, m_oTranslator);
                }
            }
            return rList;
        }
        #endregion // Window dimension retrieval functions

        /// <summary>
        /// Opens a connection only for the duration of the static loader call, passing translation
        /// settings and app config.
        /// </summary>
        public QuestionList GetWindowSetLayoutQuestions(int WSID)
        {
            using (var pplusConn = GetSQLConnection())
            {
                return DataAccessStatic.GetWindowSetLayoutQuestions(WSID, m_eCurrentSchemaVersion, true, null, m_bEnableTranslator, m_oTranslator, pplusConn, m_oAppConfig);
            }
        }

        /// <summary>
        /// The value comes through the shared cache keyed by the setting name. m_sLocker is taken
        /// inside the factory lambda, so it is held only while the database read runs, not around
        /// the cache lookup.
        /// </summary>
        public float GetGlobalSystemSetting(string Name)
        {
            return DataAccessStatic.RunCachedLookup(m_oCache, m_oCacheSettings, DataAccessCacheTimeToLiveSettings.CacheTypes.GlobalSystemSetting, Name, () =>
            {
                lock (m_sLocker)
                {
                    using (var pplusConn = GetSQLConnection())
                    {
                        return DataAccessStatic.GetGlobalSystemSetting(Name, pplusConn);
                    }
                }
            });
        }

        #region C4 - checked
        public SystemSettingList GetWindowSystemSettings(int WID)
        {
            using (var pplusConn = GetSQLConnection())
            {
                return GetWindowSystemSettings(WID, pplusConn);
            }
        }

        private SystemSettingList GetWindowSystemSettings(int WID, SqlConnection pplusConn)
        {
            string sStoredProcedure;
            if ((int)m_eCurrentSchemaVersion >= 16)
            {
                sStoredProcedure = "GetWindowSystemSettings";
            }
            else
            {
                sStoredProcedure = "sp_GetWindowSystemSettings";
            }

            SqlCommand cmdGetWindowSystemSettings = new SqlCommand(sStoredProcedure, pplusConn);
            cmdGetWindowSystemSettings.CommandType = System.Data.CommandType.StoredProcedure;
            cmdGetWindowSystemSettings.Parameters.Add("@WID", System.Data.SqlDbType.Int).Value = WID;
            SqlDataAdapter oSystemSettingsAdapter = new SqlDataAdapter(cmdGetWindowSystemSettings);
            DataSet oSystemSettingsDS = new DataSet();
            oSystemSettingsAdapter.Fill(oSystemSettingsDS, "Settings");

            SystemSettingList SystemSettings = null;
            // Returns null rather than an empty list when the procedure yields no rows, so callers
            // must check for null.
            if (oSystemSettingsDS.Tables[0].Rows.Count > 0)
            {
                SystemSettings = new SystemSettingList();
                SystemSetting aSystemSetting;
                foreach (DataRow r in oSystemSettingsDS.Tables[0].Rows)
                {
                    aSystemSetting = new SystemSetting();
                    aSystemSetting.ID = (System.Guid)r["ID"];
                    aSystemSetting.Name = (string)r["Name"];
                    // SysValue is stored as a double and narrowed to float.
                    double l_theValue = (double)r["SysValue"];
                    aSystemSetting.Value = (float)l_theValue;
                    SystemSettings.Add(aSystemSetting);
                }
            }
            return SystemSettings;
        }
        #endregion //C4

        public SystemSettingList GetWindowSetSystemSettings(int WSID)
        {
            using (var pplusConn = GetSQLConnection())
            {
                return GetWindowSetSystemSettings(WSID, pplusConn);
            }
        }

        /// <summary>
        /// Delegates to the static loader with the schema version, passing true as its flag
        /// argument.
        /// </summary>
        private SystemSettingList GetWindowSetSystemSettings(int WSID, SqlConnection pplusConn)
        {
            return DataAccessStatic.GetWindowSetSystemSettings(WSID, m_eCurrentSchemaVersion, true, pplusConn);
        }

        #region C4 - checked
        /// <summary>
        ///   Get vertical mulls for the specified windowset.
        ///   Because of how AttributeView uses mulls, NumberWide-1 vmulls for each row, plus an extra row full of vmulls will be returned.
        /// </summary>
        public object GetWindowSetVMulls(int WSID, int NumberWide, int NumberHigh)
        {
            lock (m_sLocker)
            {
                // Worked example: 3 wide and 2 high gives 2 * (3 - 1) = 4 mulls. A width of 0
                // gives a negative count, which is clamped to 0.
                int newMulls = NumberHigh * (NumberWide - 1);
                if (newMulls < 0)
                {
                    newMulls = 0;
                }

                // The initial capacity is NumberWide * NumberHigh, which is 6 in the 3 by 2
                // example and at least the number of mulls requested.
                MullList newMullList = new MullList(NumberWide * NumberHigh);

                for (int i = 0; i < newMulls; i++)
                {
                    // using VMulls instead of the full-width vmulls should be ok, since
                    // you can only get a partial vmulls in the first column.
                    Mull m = (Mull)GetWindowSetVMull(WSID);
                    // A null from GetWindowSetVMull is skipped, so the list can hold fewer than
                    // the computed count.
                    if (m != null)
                    {
                        newMullList.Add(m);
                    }
                }
                return newMullList;
            }
        }
        #endregion //C4
        #endregion // Remote Setup queries
    }
}
