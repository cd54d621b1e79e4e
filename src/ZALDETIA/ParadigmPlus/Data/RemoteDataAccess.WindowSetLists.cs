/*
 * Reads window, window-set, standard-group, quick-code, drawing and lead-time data from SQL Server
 * for the RemoteDataAccess data layer, and holds its path, debug and user settings. Most public
 * methods take m_sLocker, so calls that lock are serialized, then open a connection through
 * GetSQLConnection and dispose it before returning. Many of them pick a stored procedure when
 * m_eCurrentSchemaVersion is at or above DBSchemaVersions.PayneSP004, and inline SQL against the
 * tables otherwise. Window-set names are taken from m_oWSAltDescriptions when it has an entry, or
 * else passed through DataAccessStatic.Translate. Audit records and lead-time codes use the
 * SQLConnectionTypes.Braberen connection, and retail product category mappings are loaded once
 * into m_oRetailProductCategoryCache and reused.
 */
namespace ZALDETIA.ParadigmPlus.Data
{
    using ZALDETIA.CommonLibrary;
    using ZALDETIA.CommonLibrary.NameValue;
    using ZALDETIA.CommonLibrary.Preferences;
    using ZALDETIA.ParadigmPlus;
    using ZALDETIA.User;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Data.SqlClient;
    using System.IO;
    using System.Linq;

    public partial class RemoteDataAccess : ZALDETIA.ParadigmPlus.Data.IAppDataAccess, ICloneable, IDisposable
    {
        /// <summary>
        /// Builds a StandardGroupQuestions for one group by running five queries on one connection:
        /// plain questions, dimensions, wrap questions, then grille questions grouped by GAI and by
        /// GPI. The result is returned as object, so callers must cast it back to
        /// StandardGroupQuestions.
        /// </summary>
        public object GetStandardGroup(Guid GroupID)
        {
            lock (m_sLocker)
            {
                var oGroup = new StandardGroupQuestions();

                List<SqlParameter> oParam = new List<SqlParameter>();
                // GroupID is set before the try, so the returned group carries the requested ID
                // even when every query fails.
                oGroup.GroupID = GroupID;
                using (SqlConnection pplusConn = GetSQLConnection())
                {
                    try
                    {
                        //get all questions
                        SqlDataAdapter da = new SqlDataAdapter(new SqlCommand("select questionid from WindowStandardGroupToQuestion  with (NOLOCK) where groupid = '" + GroupID.ToString() + "'", pplusConn) { CommandType = CommandType.Text });
                        DataSet ds = new DataSet();
                        // Each Fill goes into a fresh DataSet, so Tables[0] is the result of the
                        // query just run, even though the table name "Questions" is reused for all
                        // five.
                        da.Fill(ds, "Questions");
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            foreach (DataRow r in ds.Tables[0].Rows)
                            {
                                // The unboxing cast needs a non-null uniqueidentifier in the first
                                // column; a DBNull or other type throws and ends the whole load at
                                // the catch below.
                                oGroup.Questions.Add((Guid)r[0]);
                            }
                        }

                        // Same pattern as the questions query, filling the Dimensions list from
                        // WindowStandardGroupToDimension.
                        da = new SqlDataAdapter(new SqlCommand("select DimensionID from WindowStandardGroupToDimension  with (NOLOCK) where groupid = '" + GroupID.ToString() + "'", pplusConn) { CommandType = CommandType.Text });
                        ds = new DataSet();
                        da.Fill(ds, "Questions");
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            foreach (DataRow r in ds.Tables[0].Rows)
                            {
                                oGroup.Dimensions.Add((Guid)r[0]);
                            }
                        }

                        // Fills WrapQuestions from WindowStandardGroupToWrapQuestion, one Guid per
                        // row.
                        da = new SqlDataAdapter(new SqlCommand("select QuestionID from WindowStandardGroupToWrapQuestion  with (NOLOCK) where groupid = '" + GroupID.ToString() + "'", pplusConn) { CommandType = CommandType.Text });
                        ds = new DataSet();
                        da.Fill(ds, "Questions");
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            foreach (DataRow r in ds.Tables[0].Rows)
                            {
                                oGroup.WrapQuestions.Add((Guid)r[0]);
                            }
                        }

                        // The ORDER BY GAI is what makes the grouping below work, because a new
                        // StandardGrilleQuestion starts only when GAI changes from the previous
                        // row. For example rows (q1,1),(q2,1),(q3,2) give two entries: ID 1 with
                        // [q1,q2] and ID 2 with [q3].
                        da = new SqlDataAdapter(new SqlCommand("select QuestionID, GAI from WindowStandardGroupToGAQuestion  with (NOLOCK) where groupid = '" + GroupID.ToString() + "' order by GAI", pplusConn) { CommandType = CommandType.Text });
                        ds = new DataSet();
                        da.Fill(ds, "Questions");
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            StandardGrilleQuestion oGAQuestion = null;
                            // iID starts at -1 so that the first row, for any non-negative GAI,
                            // opens a new group before a question is added to it.
                            int iID = -1;
                            foreach (DataRow r in ds.Tables[0].Rows)
                            {
                                // A change of GAI closes the current group; rows with the same GAI
                                // only append to oGAQuestion, which is why the rows must stay
                                // sorted.
                                if (iID != (int)r["GAI"])
                                {
                                    oGAQuestion = new StandardGrilleQuestion();
                                    oGAQuestion.ID = (int)r["GAI"];
                                    oGroup.GrilleAppQuestions.Add(oGAQuestion);
                                    iID = oGAQuestion.ID;
                                }
                                oGAQuestion.Questions.Add((Guid)r["QuestionID"]);
                            }
                        }

                        // Same grouping as the GA block, keyed on GPI and filling
                        // GrillePatternQuestions; with rows sorted by GPI, each distinct GPI
                        // yields one StandardGrilleQuestion.
                        da = new SqlDataAdapter(new SqlCommand("select QuestionID, GPI from WindowStandardGroupToGPQuestion  with (NOLOCK) where groupid = '" + GroupID.ToString() + "' order by GPI", pplusConn) { CommandType = CommandType.Text });
                        ds = new DataSet();
                        da.Fill(ds, "Questions");
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            StandardGrilleQuestion oGPQuestion = null;
                            int iID = -1;
                            foreach (DataRow r in ds.Tables[0].Rows)
                            {
                                if (iID != (int)r["GPI"])
                                {
                                    oGPQuestion = new StandardGrilleQuestion();
                                    oGPQuestion.ID = (int)r["GPI"];
                                    oGroup.GrillePatternQuestions.Add(oGPQuestion);
                                    iID = oGPQuestion.ID;
                                }
                                oGPQuestion.Questions.Add((Guid)r["QuestionID"]);
                            }
                        }
                    }
                    catch
                    {
                    }
                }

                // The catch above swallows every exception, so a failure partway through returns
                // the group with only the lists filled before the failure.
                return oGroup;
            }
        }

        /// <summary>
        /// Returns WindowSetInfo entries for the window sets that the given set includes, read
        /// through the Inclusions link table or the GetAllowedWISDs procedure.
        /// </summary>
        public System.Collections.ArrayList GetAllowedWISDs(int WindowSetID)
        {
            lock (m_sLocker)
            {
                var oRet = new ArrayList();

                using (var pplusConn = GetSQLConnection())
                {
                    SqlCommand sqlCmd;
                    // Schema versions at or above PayneSP004 use the stored procedure with a typed
                    // @WindowSetID; older schemas run the inline join.
                    if (this.m_eCurrentSchemaVersion >= DBSchemaVersions.PayneSP004)
                    {
                        sqlCmd = new SqlCommand("GetAllowedWISDs", pplusConn);
                        sqlCmd.CommandType = CommandType.StoredProcedure;
                        SqlParameter param = new SqlParameter("@WindowSetID", SqlDbType.Int);
                        param.Value = WindowSetID;
                        sqlCmd.Parameters.Add(param);
                    }
                    else
                    {
                        sqlCmd = new SqlCommand("select WindowSets.WindowSetID, NAME from WindowSets  with (NOLOCK) inner join Inclusions  with (NOLOCK)  on Inclusions.WindowSetIncluded = WindowSets.WindowSetID where Inclusions.WindowSetID = " + WindowSetID.ToString(), pplusConn);
                        sqlCmd.CommandType = CommandType.Text;
                    }


                    // CommandBehavior.CloseConnection closes the connection when the reader is
                    // disposed; the outer using then disposes it as well.
                    using (var reader = sqlCmd.ExecuteReader(CommandBehavior.CloseConnection))
                    {
                        while (reader.Read())
                        {
                            var wsInfo = new WindowSetInfo();
                            wsInfo.WindowSetID = reader.GetInt32(0);

                            // A non-null entry in m_oWSAltDescriptions for this ID takes priority
                            // over the database name, which is then neither read nor translated.
                            if (m_oWSAltDescriptions[wsInfo.WindowSetID] != null)
                            {
                                wsInfo.WindowSetName = (string)m_oWSAltDescriptions[wsInfo.WindowSetID];
                            }
                            else
                            {
                                // Without an override, the Name column is passed to
                                // DataAccessStatic.Translate with the WindowSets table, the ID as
                                // key and the "Name" field, using the current translator settings.
                                wsInfo.WindowSetName = DataAccessStatic.Translate(reader.GetString(1), TranslationTables.WindowSets, wsInfo.WindowSetID.ToString(), "Name", m_bEnableTranslator, m_oTranslator);

                            }

                            oRet.Add(wsInfo);
                        }


                        return oRet;

                    }
                }
            }
        }

        /// <summary>
        /// Returns WindowInfo entries for the windows that the given window includes; unlike
        /// GetAllWindows, names are taken straight from the reader with no translation.
        /// </summary>
        public System.Collections.ArrayList GetAllowedWIDs(int WID)
        {
            lock (m_sLocker)
            {
                var oRet = new ArrayList();

                using (var pplusConn = GetSQLConnection())
                {
                    SqlCommand sqlCmd;
                    if (this.m_eCurrentSchemaVersion >= DBSchemaVersions.PayneSP004)
                    {
                        sqlCmd = new SqlCommand("GetAllowedWIDs", pplusConn);
                        sqlCmd.CommandType = CommandType.StoredProcedure;
                        SqlParameter param = new SqlParameter("@WindowID", SqlDbType.Int);
                        param.Value = WID;
                        sqlCmd.Parameters.Add(param);
                    }
                    else
                    {
                        // The legacy query joins CustomUnitInclusions to windows and orders the
                        // result by window ID.
                        sqlCmd = new SqlCommand("select CustomUnitInclusions.WindowIncluded, windows.name from CustomUnitInclusions  with (NOLOCK)  inner join windows  with (NOLOCK)  on windows.windowid = CustomUnitInclusions.WindowIncluded where CustomUnitInclusions.windowid = " + WID.ToString() + " order by windows.windowid", pplusConn);
                        sqlCmd.CommandType = CommandType.Text;
                    }


                    using (var reader = sqlCmd.ExecuteReader(CommandBehavior.CloseConnection))
                    {
                        while (reader.Read())
                        {
                            var wInfo = new WindowInfo();
                            wInfo.WindowID = reader.GetInt32(0);
                            wInfo.WindowName = reader.GetString(1);

                            oRet.Add(wInfo);
                        }


                        return oRet;

                    }
                }
            }
        }

        /// <summary>
        /// Collects every window set attached to the tree, walking it from the root ID 0, as a flat
        /// NameIDList.
        /// </summary>
        public NameIDList GetAllWindowsetsInTree()
        {
            lock (m_sLocker)
            {
                var oRet = new NameIDList();

                using (var pplusConn = GetSQLConnection())
                {
                    // Node 0 is the root; BuildWindowSetList recurses from there on this one
                    // connection.
                    BuildWindowSetList(pplusConn, 0, oRet);
                }

                return oRet;
            }
        }

        /// <summary>
        /// Depth-first walk: the window sets of all child subtrees are added before the window sets
        /// of parentID itself. For a root with children A(1) and B(2), where A has child C(3), the
        /// order is C's sets, A's sets, B's sets, then sets with TreeID 0.
        /// </summary>
        private void BuildWindowSetList(SqlConnection pplusConn, int parentID, NameIDList windowsets)
        {
            var subTrees = new List<int>();
            // Child IDs are read into a list and the reader is disposed before recursing, because
            // the nested commands reuse the same connection and SqlClient allows only one open
            // reader per connection unless multiple active result sets are enabled.
            using (var r = new SqlCommand("select ID from tree with (NOLOCK) where Parent = " + parentID.ToString() + " order by TreeOrder", pplusConn).ExecuteReader())
            {
                while (r.Read())
                {
                    subTrees.Add(r.GetInt32(0));
                }
            }

            // Children are visited in TreeOrder, and each child's whole subtree is finished before
            // the next child.
            foreach (var ID in subTrees)
            {
                BuildWindowSetList(pplusConn, ID, windowsets);
            }

            // The node's own window sets come last, in fldOrder; names here are raw, with no
            // alternative description or translation.
            using (var r = new SqlCommand("select WindowSetID, Name from WindowSets with (NOLOCK) where TreeID = " + parentID.ToString() + " order by fldOrder", pplusConn).ExecuteReader())
            {
                while (r.Read())
                {
                    windowsets.Add(new NameID() { ID = r.GetInt32(0), Name = r.GetString(1) });
                }
            }
        }

        /// <summary>
        /// Returns every window set as WindowSetInfo, naming each one the same way as
        /// GetAllowedWISDs.
        /// </summary>
        public System.Collections.ArrayList GetAllWindowsets()
        {
            lock (m_sLocker)
            {
                var oRet = new ArrayList();

                using (var pplusConn = GetSQLConnection())
                {
                    SqlCommand sqlCmd;
                    if (this.m_eCurrentSchemaVersion >= DBSchemaVersions.PayneSP004)
                    {
                        sqlCmd = new SqlCommand("GetAllWindowsets", pplusConn);
                        sqlCmd.CommandType = CommandType.StoredProcedure;
                    }
                    else
                    {
                        sqlCmd = new SqlCommand("select windowsetid, NAME from windowsets  with (NOLOCK)  order by windowsetid", pplusConn);
                        sqlCmd.CommandType = CommandType.Text;
                    }

                    using (var reader = sqlCmd.ExecuteReader(CommandBehavior.CloseConnection))
                    {
                        while (reader.Read())
                        {
                            var wsInfo = new WindowSetInfo();
                            wsInfo.WindowSetID = reader.GetInt32(0);

                            // An entry in m_oWSAltDescriptions replaces the database name;
                            // otherwise the name is translated.
                            if (m_oWSAltDescriptions[wsInfo.WindowSetID] != null)
                            {
                                wsInfo.WindowSetName = (string)m_oWSAltDescriptions[wsInfo.WindowSetID];
                            }
                            else
                            {
                                wsInfo.WindowSetName = DataAccessStatic.Translate(reader.GetString(1), TranslationTables.WindowSets, wsInfo.WindowSetID.ToString(), "Name", m_bEnableTranslator, m_oTranslator);

                            }

                            oRet.Add(wsInfo);
                        }

                        return oRet;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the category nodes through DataAccessStatic with the image path and brand from
        /// this instance; unlike most methods here it does not take m_sLocker.
        /// </summary>
        public TreeNodeList GetProductCategoryNodes()
        {
            using (var pplusConn = GetSQLConnection())
            {
                return DataAccessStatic.GetProductCategoryNodes(pplusConn, true, m_eCurrentSchemaVersion, m_bEnableTranslator, m_oTranslator, this.ConfiguratorImagesPath, this.CurrentBrandID);
            }
        }

        /// <summary>
        /// Flattens the cached mappings into a TreeNodeList, visiting the lists in the dictionary's
        /// enumeration order.
        /// </summary>
        public TreeNodeList GetWindowSetsToRetailProductCategories()
        {
            var oMappings = this.GetRetailProductCategoryMappings();

            TreeNodeList list = new TreeNodeList();
            foreach (List<RetailProductCategoryMapping> oList in oMappings.Values)
            {
                // Each mapping becomes a NormalTreeNode with ID = TreeID, Tag = WindowSetID and
                // PartTreeNodeID = CategoryID.
                list.AddRange(oList.Select(x => new NormalTreeNode { ID = x.TreeID, Tag = x.WindowSetID, PartTreeNodeID = x.CategoryID }));
            }
            return list;
        }

        /// <summary>
        /// Returns m_oRetailProductCategoryCache, loading it from the database only when it is
        /// still null; later calls return the same dictionary instance.
        /// </summary>
        public Dictionary<int, List<RetailProductCategoryMapping>> GetRetailProductCategoryMappings()
        {
            if (m_oRetailProductCategoryCache == null)
            {
                using (var pplusConn = GetSQLConnection())
                {
                    // The cache is filled once and nothing in this code resets it, so later
                    // database changes are not seen through this instance.
                    m_oRetailProductCategoryCache = DataAccessStatic.GetRetailProductCategoryMappings(pplusConn, true, m_eCurrentSchemaVersion);
                }
            }

            return m_oRetailProductCategoryCache;
        }

        /// <summary>
        /// Returns every window as WindowInfo, with names translated through the Windows
        /// translation table.
        /// </summary>
        public System.Collections.ArrayList GetAllWindows()
        {
            lock (m_sLocker)
            {
                var oRet = new ArrayList();

                using (var pplusConn = GetSQLConnection())
                {
                    SqlCommand sqlCmd;
                    if (this.m_eCurrentSchemaVersion >= DBSchemaVersions.PayneSP004)
                    {
                        sqlCmd = new SqlCommand("GetAllWindows", pplusConn);
                        sqlCmd.CommandType = CommandType.StoredProcedure;
                    }
                    else
                    {
                        sqlCmd = new SqlCommand("select windowid, name from windows  with (NOLOCK)  order by windowid", pplusConn);
                        sqlCmd.CommandType = CommandType.Text;
                    }


                    using (var reader = sqlCmd.ExecuteReader(CommandBehavior.CloseConnection))
                    {
                        while (reader.Read())
                        {
                            var wInfo = new WindowInfo();
                            wInfo.WindowID = reader.GetInt32(0);
                            wInfo.WindowName = DataAccessStatic.Translate(reader.GetString(1), TranslationTables.Windows, wInfo.WindowID.ToString(), "Name", m_bEnableTranslator, m_oTranslator);

                            oRet.Add(wInfo);
                        }


                        return oRet;
                    }
                }
            }
        }

        #region Grille Package Preferences
        /// <summary>
        /// The overloads without a ref count use a throwaway local, so the number of grille
        /// preferences used is discarded.
        /// </summary>
        public void ApplyGrillePreferences(Object oWindow)
        {
            int i = 0;
            ApplyGrillePreferences(oWindow, (int)this.UserType, ref i);
        }

        /// <summary>
        /// Uses the current UserType as the measurement type and passes the caller's counter
        /// through.
        /// </summary>
        public void ApplyGrillePreferences(Object oWindow, ref int GrillePrefsUsed)
        {
            ApplyGrillePreferences(oWindow, (int)this.UserType, ref GrillePrefsUsed);
        }
        public void ApplyGrillePreferences(Object oWindow, int measurementType)
        {
            int i = 0;
            ApplyGrillePreferences(oWindow, measurementType, ref i);
        }
        /// <summary>
        /// Assigns UserType from measurmentType before applying, so the instance keeps this
        /// measurement type for later calls that rely on UserType.
        /// </summary>
        public void ApplyGrillePreferences(Object oWindow, int measurmentType, ref int GrillePrefsUsed)
        {
            lock (m_sLocker)
            {
                this.UserType = (ManufacturerMeasurementTypes)measurmentType;
                // oWindow must be an AWindow; any other type makes the cast throw. GrillePrefsUsed
                // is passed by ref so DataAccessStatic can report back through it.
                DataAccessStatic.ApplyGrillePreferences(preferences, (AWindow)oWindow, ref GrillePrefsUsed, true, this.UserType);
            }
        }


        #endregion
        #region Properties
        /// <summary>
        /// Reads and writes of debugmode are done under m_sLocker.
        /// </summary>
        public bool DebugMode
        {
            get { lock (m_sLocker) { return this.debugmode; } }
            set { lock (m_sLocker) { this.debugmode = value; } }
        }

        /// <summary>
        /// Backed by sAppPath, a separate field from m_sAppPath behind AppPath; setting one does
        /// not change the other.
        /// </summary>
        public string OperatingPath
        {
            get { lock (m_sLocker) { return this.sAppPath; } }
            set { lock (m_sLocker) { this.sAppPath = value; } }
        }

        /// <summary>
        /// Writes one audit row through AddAuditRecordToAudit with a new Guid as its ID and
        /// Guid.Empty as the user ID.
        /// </summary>
        public void AddAuditRecord(string Message)
        {
            lock (m_sLocker)
            {
                // The audit record goes to the Braberen database. When no connection is
                // available there, the message is silently dropped.
                using (SqlConnection cpConn = this.GetSQLConnection(SQLConnectionTypes.Braberen))
                {
                    if (cpConn != null)
                    {
                        SqlCommand sqlCmd;
                        sqlCmd = new SqlCommand("AddAuditRecordToAudit", cpConn);
                        sqlCmd.CommandType = CommandType.StoredProcedure;
                        sqlCmd.Parameters.AddWithValue("@ID", Guid.NewGuid());
                        sqlCmd.Parameters.AddWithValue("@UserID", Guid.Empty);
                        sqlCmd.Parameters.AddWithValue("@Message", Message);
                        // ExecuteNonQuery errors are not caught here and reach the caller.
                        sqlCmd.ExecuteNonQuery();
                    }
                }
            }
        }

        /// <summary>
        /// Returns 0 when the Braberen connection is unavailable or the code has no row. Only
        /// the LeadTime value of the first row is used.
        /// </summary>
        public int GetLeadTimeCodeValue(string LeadTimeCode)
        {
            lock (m_sLocker)
            {
                int iRetVal = 0;
                // pull from BRABEREN DB
                using (SqlConnection cpConn = this.GetSQLConnection(SQLConnectionTypes.Braberen))
                {
                    if (cpConn != null)
                    {
                        SqlCommand sqlCmd;
                        sqlCmd = new SqlCommand("GetLeadTimeCodeValue", cpConn);
                        sqlCmd.CommandType = CommandType.StoredProcedure;

                        // The code is sent as VarChar with no explicit size.
                        SqlParameter param = sqlCmd.Parameters.Add("@LeadTimeCode", SqlDbType.VarChar);
                        param.Value = LeadTimeCode;



                        var da = new SqlDataAdapter(sqlCmd);
                        DataSet ds = new DataSet();
                        da.Fill(ds, "LeadTimeCodes");

                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            // LeadTime must be a non-null int column; a DBNull or other type makes
                            // the unboxing cast throw.
                            iRetVal = (int)ds.Tables[0].Rows[0]["LeadTime"];
                        }
                    }
                }

                return iRetVal;
            }
        }

        /// <summary>
        /// Returns the XML for a quick code, or an empty string when nothing is found. Fully
        /// configured codes are looked up by ID and may hold their XML compressed; other codes are
        /// looked up by their Code text.
        /// </summary>
        public string GetQuickCodeXML(QuickCode code)
        {
            lock (m_sLocker)
            {
                string strColumn;


                string sRetVal = "";

                using (var pplusConn = GetSQLConnection())
                {
                    SqlCommand sqlCmd;
                    // Fully configured codes read through a reader; other codes use ExecuteScalar
                    // below.
                    if (code.QuickCodeType == QuickCodeTypes.FullyConfigured)
                    {
                        if (this.m_eCurrentSchemaVersion >= DBSchemaVersions.PayneSP004)
                        {
                            sqlCmd = new SqlCommand("GetQuickCodeXML", pplusConn);
                            sqlCmd.CommandType = CommandType.StoredProcedure;
                            SqlParameter param = new SqlParameter("@QuickCodeID", SqlDbType.UniqueIdentifier);
                            param.Value = code.ID;
                            sqlCmd.Parameters.Add(param);
                        }
                        else
                        {
                            // Schemas at or above CoveSchemaVersion also select XMLComp so the
                            // compressed copy can be used when XML is null.
                            if (this.m_eCurrentSchemaVersion >= DBSchemaVersions.CoveSchemaVersion)
                            {
                                strColumn = "select XML, XMLComp from FullyConfiguredQuickCodes with(NOLOCK) where ID = '" + code.ID + "'";
                            }
                            else
                            {
                                strColumn = "select XML from FullyConfiguredQuickCodes with(NOLOCK) where ID = '" + code.ID + "'";
                            }
                            sqlCmd = new SqlCommand(strColumn, pplusConn);
                            sqlCmd.CommandType = CommandType.Text;
                        }

                        using (var reader = sqlCmd.ExecuteReader(CommandBehavior.CloseConnection))
                        {
                            // Every returned row is read and each one with data overwrites
                            // sRetVal, so the last such row wins.
                            while (reader.Read())
                            {
                                // The plain XML column is preferred; XMLComp is decompressed with
                                // Zip.UnZipData only when XML is DBNull and the schema has the
                                // compressed column.
                                if (reader["XML"] != System.DBNull.Value)
                                {
                                    sRetVal = (string)reader["XML"];
                                }
                                else if (this.m_eCurrentSchemaVersion >= DBSchemaVersions.CoveSchemaVersion)
                                {
                                    if (reader["XMLComp"] != System.DBNull.Value)
                                    {
                                        sRetVal = ZALDETIA.CommonLibrary.Zip.UnZipData((byte[])reader["XMLComp"]);
                                    }
                                }

                            }
                        }
                        return sRetVal;
                    }
                    else
                    {

                        // Codes that are not fully configured are matched by their Code string
                        // against WindowsetStandards.
                        if (this.m_eCurrentSchemaVersion >= DBSchemaVersions.PayneSP004)
                        {
                            sqlCmd = new SqlCommand("GetQuickCodeXMLNotFullyConfigured", pplusConn);
                            sqlCmd.CommandType = CommandType.StoredProcedure;
                            SqlParameter param = new SqlParameter("@QuickCode", SqlDbType.VarChar, 50);
                            param.Value = code.Code;
                            sqlCmd.Parameters.Add(param);
                        }
                        else
                        {
                            strColumn = "select xml from WindowsetStandards  with (NOLOCK)  where QuickCode = @QuickCode";
                            sqlCmd = new SqlCommand(strColumn, pplusConn);
                            sqlCmd.CommandType = CommandType.Text;
                            // A null Code is sent as an empty string so the parameter always has a
                            // value.
                            sqlCmd.Parameters.AddWithValue("@QuickCode", code.Code ?? string.Empty);
                        }

                        // ExecuteScalar returns null when no row matches, leaving sRetVal empty; a
                        // DBNull value converts to an empty string through Convert.ToString.
                        object oRet = sqlCmd.ExecuteScalar();
                        if (oRet != null)
                            sRetVal = Convert.ToString(oRet);

                        return sRetVal;
                    }
                }
            }
        }


        /// <summary>
        /// Returns the decompressed drawing of a quick code as a MemoryStream, or null when oQCode
        /// is null, the schema is below MillSchemaVersion, no row matches, Drawing is DBNull, or it
        /// holds zero bytes. The caller owns and disposes the stream.
        /// </summary>
        public System.IO.Stream GetQuickCodeDrawing(QuickCode oQCode)
        {
            System.IO.Stream strm = null;
            byte[] data = null;

            //only for fully configured quickcodes
            if (oQCode != null && this.m_eCurrentSchemaVersion >= DBSchemaVersions.MillSchemaVersion)
            {
                lock (m_sLocker)
                {
                    using (var pplusConn = GetSQLConnection())
                    {
                        SqlCommand sqlCmd;
                        if (this.m_eCurrentSchemaVersion >= DBSchemaVersions.PayneSP004)
                        {
                            sqlCmd = new SqlCommand("GetQuickCodeDrawing", pplusConn);
                            sqlCmd.CommandType = CommandType.StoredProcedure;
                            SqlParameter param = new SqlParameter("@QickCodeID", SqlDbType.UniqueIdentifier);
                            param.Value = oQCode.ID;
                            sqlCmd.Parameters.Add(param);
                        }
                        else
                        {
                            sqlCmd = new SqlCommand("SELECT Drawing FROM FullyConfiguredQuickCodes WHERE ID = '" + oQCode.ID + "'", pplusConn);
                            sqlCmd.CommandType = CommandType.Text;
                        }



                        using (var reader = sqlCmd.ExecuteReader(CommandBehavior.CloseConnection))
                        {
                            // Only the first row is read.
                            if (reader.Read())
                            {
                                if (reader["Drawing"] != System.DBNull.Value)
                                {
                                    data = (byte[])reader["Drawing"];
                                    // The stored bytes are decompressed with Zip.UnZipDataByte and
                                    // wrapped in a new MemoryStream positioned at the start.
                                    if (data != null && data.Length > 0)
                                        strm = new MemoryStream(ZALDETIA.CommonLibrary.Zip.UnZipDataByte(data));
                                }
                            }


                        }
                    }
                }
            }

            return strm;
        }


        /// <summary>
        /// Backed by sBasePath, read and written under m_sLocker.
        /// </summary>
        public string WorkingPath
        {
            get { lock (m_sLocker) { return this.sBasePath; } }
            set { lock (m_sLocker) { this.sBasePath = value; } }
        }

        /// <summary>
        /// This and the path properties after it read and write their fields without taking
        /// m_sLocker.
        /// </summary>
        public string AppPath
        {
            get { return this.m_sAppPath; }
            set
            {
                this.m_sAppPath = value;
            }
        }
        public string AppMDBPath
        {
            get { return this.m_sAppMDBPath; }
            set
            {
                this.m_sAppMDBPath = value;
            }
        }
        public string ConfiguratorPath
        {
            get { return this.m_sConfiguratorPath; }
            set
            {
                this.m_sConfiguratorPath = value;
            }
        }

        public string AppImagesPath
        {
            get { return this.m_sAppImagesPath; }
            set
            {
                this.m_sAppImagesPath = value;
            }
        }
        public string ConfiguratorImagesPath
        {
            get { return this.m_sConfiguratorImagesPath; }
            set
            {
                this.m_sConfiguratorImagesPath = value;
            }
        }
        public string PKPath
        {
            get { return this.m_sPKPath; }
            set
            {
                this.m_sPKPath = value;
            }
        }

        public string PKMDBPath
        {
            get { return this.m_sPKMDBPath; }
            set
            {
                this.m_sPKMDBPath = value;
            }
        }

        /// <summary>
        /// Read-only; returns sDataBaseLocation as it was set elsewhere in the class.
        /// </summary>
        public string ConnectionString
        {
            get { return this.sDataBaseLocation; }
        }

        /// <summary>
        /// Read-only access to the clsUser held in oUser.
        /// </summary>
        public ZALDETIA.User.clsUser UserObject
        {
            get { return this.oUser; }
        }

        /// <summary>
        /// The getter and the setter both take m_sLocker.
        /// </summary>
        public string AppDomainPrivatePath
        {
            get { lock (m_sLocker) { return this.privatepath; } }
            set
            {
                lock (m_sLocker)
                {
                    this.privatepath = value;
                    // Every set also registers the new path through
                    // PrivateBinPathManager.AddPrivateBinPath, so each assignment adds a path
                    // there.
                    ZALDETIA.CommonLibrary.PrivateBinPathManager.AddPrivateBinPath(this.privatepath);
                }
            }
        }
        #endregion

        #region Old Windowset Searches/Loads
        /// <summary>
        /// Opens a connection and delegates to the private overload, which works on any already
        /// open connection.
        /// </summary>
        public int GetWindowSetInclusionCount(int iWSID)
        {
            lock (m_sLocker)
            {
                using (var pplusConn = GetSQLConnection())
                {
                    return GetWindowSetInclusionCount(iWSID, pplusConn);
                }
            }
        }

        /// <summary>
        /// Counts the Inclusions rows for one window set, using the stored procedure on newer
        /// schemas and a parameterized text query otherwise.
        /// </summary>
        private int GetWindowSetInclusionCount(int iWSID, SqlConnection pplusConn)
        {
            int iRecCount = 0;
            object oRet;
            using (SqlCommand pplusCmd = new SqlCommand())
            {
                pplusCmd.Connection = pplusConn;

                if (this.m_eCurrentSchemaVersion >= DBSchemaVersions.PayneSP004)
                {
                    pplusCmd.CommandText = "GetWindowSetInclusionCount";
                    pplusCmd.CommandType = CommandType.StoredProcedure;
                    SqlParameter param = new SqlParameter("@WindowSetID", SqlDbType.Int, 4);
                    param.Value = iWSID;
                    pplusCmd.Parameters.Add(param);
                }
                else
                {
                    pplusCmd.CommandText = "select count(windowsetid) from Inclusions  with (NOLOCK)  where windowsetid = @WindowSetID";
                    SqlParameter param = new SqlParameter("@WindowSetID", SqlDbType.Int);
                    param.Value = iWSID;
                    pplusCmd.Parameters.Add(param);
                }


                // ExecuteScalar gives null only when no row comes back; the count is then left at
                // 0.
                oRet = pplusCmd.ExecuteScalar();
                if (oRet != null)
                {
                    iRecCount = Convert.ToInt32(oRet);
                }
            }

            return iRecCount;
        }

        /// <summary>
        /// Returns the standard group Guids linked to a window set; errors from the query reach the
        /// caller.
        /// </summary>
        public System.Collections.ArrayList GetWindowSetStandardGroups(int iWindowSetID)
        {
            lock (m_sLocker)
            {
                ArrayList oRet = new ArrayList();
                using (var pplusConn = GetSQLConnection())
                {

                    SqlCommand sqlCmd;
                    if (this.m_eCurrentSchemaVersion >= DBSchemaVersions.PayneSP004)
                    {
                        sqlCmd = new SqlCommand("GetWindowSetStandardGroups", pplusConn);
                        sqlCmd.CommandType = CommandType.StoredProcedure;
                        SqlParameter param = new SqlParameter("@WindowSetID", SqlDbType.Int);
                        param.Value = iWindowSetID;
                        sqlCmd.Parameters.Add(param);
                    }
                    else
                    {
                        sqlCmd = new SqlCommand("select GroupID from WindowSetStandardGroup  with (NOLOCK)  where WindowSetID = " + iWindowSetID.ToString(), pplusConn);
                        sqlCmd.CommandType = CommandType.Text;
                    }


                    using (var reader = sqlCmd.ExecuteReader(CommandBehavior.CloseConnection))
                    {
                        while (reader.Read())
                        {
                            // The first column must be a non-null uniqueidentifier for the Guid
                            // cast to succeed.
                            oRet.Add((Guid)reader[0]);
                        }

                        return oRet;
                    }

                }

            }
        }

        /// <summary>
        /// Returns the standard group Guids linked to a window; unlike GetWindowSetStandardGroups,
        /// any exception is swallowed.
        /// </summary>
        public ArrayList GetStandardGroups(int iWindowID)
        {
            lock (m_sLocker)
            {
                var oRet = new ArrayList();

                try
                {
                    using (SqlConnection pplusConn = GetSQLConnection())
                    {
                        SqlCommand sqlCmd;
                        if (this.m_eCurrentSchemaVersion >= DBSchemaVersions.PayneSP004)
                        {
                            sqlCmd = new SqlCommand("GetWindowStandardGroups", pplusConn);
                            sqlCmd.CommandType = CommandType.StoredProcedure;
                            SqlParameter param = new SqlParameter("@WindowID", SqlDbType.Int);
                            param.Value = iWindowID;
                            sqlCmd.Parameters.Add(param);
                        }
                        else
                        {
                            sqlCmd = new SqlCommand("select GroupID from WindowStandardGroups  with (NOLOCK)  where WindowID = " + iWindowID.ToString(), pplusConn);
                            sqlCmd.CommandType = CommandType.Text;
                        }


                        using (var reader = sqlCmd.ExecuteReader(CommandBehavior.CloseConnection))
                        {
                            if (reader.HasRows)
                            {
                                while (reader.Read())
                                {
                                    oRet.Add((Guid)reader[0]);
                                }
                            }
                        }


                    }
                }
                catch
                {
                }

                // After a failure the list holds only the Guids read before it, or none.
                return oRet;
            }
        }
        #endregion
    }
}
