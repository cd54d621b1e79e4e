/*
 * Reads lookup data for windows from SQL Server: NFRC rating values, item master extracts, the
 * window-dimension and wrapping Q&A groups, shipping branches and entry door questions. In the
 * NFRC path, GetNFRCValues calls BuildNFRCValueList to get one value row per group ID. It then
 * gets the Q&A each group needs from BuildNFRCGroupList, which queries in batches of up to 10000
 * IDs through GetNFRCGroupsFromDatabase. The first group whose Q&A matches the window's current
 * answers picks the values. Several results are cached in instance dictionaries or fields and
 * reused on later calls. m_eCurrentSchemaVersion decides between stored procedures and inline SQL
 * and which columns are read, and query methods get a fresh connection from GetSQLConnection and
 * dispose it when done.
 */
namespace ZALDETIA.ParadigmPlus.Data
{
    using System;
    using System.Data;
    using System.Data.OleDb;
    using System.Data.SqlClient;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using ZALDETIA.ParadigmPlus;
    using ZALDETIA.CommonLibrary;
    using ZALDETIA.CommonLibrary.ProductGroups;
    using System.Data.Sql;
    using System.Text;

    public partial class RemoteDataAccess : IAppDataAccess, IDataAccess, ICloneable, IDisposable
    {
        #region Public Methods

        /// <summary>
        /// Builds one SELECT TOP 1 by pasting the four arguments into the SQL text, so Criteria
        /// must already be written as a SQL literal, such as a quoted string or a number. Returns
        /// that column of the first row, or null when no row matches or the query throws.
        /// </summary>
        public object GetFieldForTable(string FieldName, string TableName, string FilterField, string Criteria)
        {
            object Value = null;
            SqlDataReader DT = null;
            // Example: FieldName "Name", TableName "Series", FilterField "ID" and Criteria "5"
            // give "SELECT TOP 1 Name FROM Series WHERE ID = 5".
            string strQuery = "SELECT TOP 1 " + FieldName + " FROM " + TableName + " WHERE " + FilterField + " = " + Criteria;
            using (SqlConnection conn = GetSQLConnection())
            {
                SqlCommand Comm = new SqlCommand(strQuery, conn);
                Comm.CommandType = CommandType.Text;
                try
                {
                    DT = Comm.ExecuteReader();
                    if (DT.Read())
                    {
                        // The column is read by name, so FieldName must equal the column name the
                        // query returns. A database NULL comes back as DBNull.Value, not null.
                        Value = DT[FieldName];
                    }
                }
                catch
                {
                    // Every exception, from a bad column name to a lost connection, ends here.
                    // Callers therefore see the same null for an error as for no matching row.
                    Value = null;
                }
                finally
                {
                    // Closes the reader before the using block disposes the connection, and also
                    // runs after a caught exception.
                    if (DT != null) DT.Close();
                }
            }
            return Value;
        }

        #region Nfrc
        /// <summary>
        /// Only the UFactor is wanted; the other outputs go into locals and are dropped. When false
        /// is returned, UFactor stays at -1.
        /// </summary>
        public bool GetNFRCValues(object SourceWindow, out float UFactor)
        {
            float CR;
            float SHGC;
            float VT;
            float AL;
            string extraFields;
            string cpd;
            return GetNFRCValues(SourceWindow, out UFactor, out CR, out SHGC, out VT, out AL, out extraFields, out cpd);
        }

        /// <summary>
        /// The instance's m_oNFRCRatingsDynamicTableColumnList is passed along with a connection
        /// that is disposed as soon as the static helper returns.
        /// </summary>
        public Dictionary<NFRCFields, string> GetNFRCLookupDataForRow(NFRCAnswerValues perfRowData)
        {
            using (SqlConnection conn = GetSQLConnection())
            {
                return DataAccessStatic.GetNFRCLookupDataForRow(conn, perfRowData, m_oNFRCRatingsDynamicTableColumnList);
            }
        }

        /// <summary>
        /// Same lookup without ExtraFields and CPD; the return value still tells whether a matching
        /// group was found.
        /// </summary>
        public bool GetNFRCValues(object SourceWindow, out float UFactor, out float CR, out float SHGC, out float VT, out float AL)
        {
            string extraValues;
            string cpd;
            return GetNFRCValues(SourceWindow, out UFactor, out CR, out SHGC, out VT, out AL, out extraValues, out cpd);
        }
        /// <summary>
        /// Same lookup, keeping CPD and dropping ExtraFields.
        /// </summary>
        public bool GetNFRCValues(object SourceWindow, out float UFactor, out float CR, out float SHGC, out float VT, out float AL, out string CPD)
        {
            string extraValues;
            return GetNFRCValues(SourceWindow, out UFactor, out CR, out SHGC, out VT, out AL, out extraValues, out CPD);
        }
        /// <summary>
        /// Full lookup that the other overloads call. It loads every candidate value row for the
        /// window, keyed by group ID, then the Q&amp;A each of those groups requires. It picks the
        /// first group whose Q&amp;A matches the window's current answers and copies that group's
        /// row into the outputs. SourceWindow must be an AWindow, or the cast throws
        /// InvalidCastException.
        /// </summary>
        public bool GetNFRCValues(object SourceWindow, out float UFactor, out float CR, out float SHGC, out float VT, out float AL, out string extraFields, out string CPD)
        {
            bool success = false;
            // Sentinels: when no group matches, the caller gets -1 for every number and empty
            // strings, along with false.
            UFactor = -1;
            CR = -1;
            SHGC = -1;
            VT = -1;
            AL = -1;
            extraFields = string.Empty;
            CPD = string.Empty;

            // Below schema Version31 this dictionary is empty, so the method returns false without
            // touching the group cache.
            Dictionary<int, NFRCValue2> rowData = BuildNFRCValueList((AWindow)SourceWindow);
            if (rowData != null && rowData.Keys.Count > 0)
            {
                List<NFRCGroup2> allWindowGroups = null;
                NFRCWindow matchingWindow = new NFRCWindow((AWindow)SourceWindow);
                // Group lists are cached per NFRCWindow key, so a later call with a window the
                // dictionary treats as equal skips BuildNFRCGroupList and its batched queries.
                _NFRCGroupCache.TryGetValue(matchingWindow, out allWindowGroups);

                if (allWindowGroups == null)
                {
                    // Passing Keys.Count as the buffer size lets the group list and the ID string
                    // be sized once for all candidate groups.
                    allWindowGroups = BuildNFRCGroupList(rowData.Keys, rowData.Keys.Count);

                    // Join yields results in the order of its outer sequence, rowData.Keys, not
                    // the ascending GroupID order the group query returns. It also drops any group
                    // ID with no rows in NFRCGroupsToQandA, because no NFRCGroup2 is ever built
                    // for such an ID. Since the loop below stops at the first match, this order
                    // decides which group wins.
                    List<NFRCGroup2> matchedGroups = rowData.Keys
                       .Join(allWindowGroups,
                           groupID => groupID,
                           nfrcGroup => nfrcGroup.GroupID,
                           (groupID, nfrcGroup) => nfrcGroup
                           ).ToList();

                    if (matchedGroups != null)
                    {
                        allWindowGroups = matchedGroups;
                    }

                    // The list is cached even when it is empty, so a window with no matchable
                    // groups is not queried again.
                    _NFRCGroupCache.Add(matchingWindow, allWindowGroups);
                }
                NFRCGroup2 window = null;
                if (allWindowGroups != null)
                {
                    // Groups are tried in list order and the first one that
                    // MatchesWindowsCurrentAnswers accepts is used; later groups are never
                    // checked.
                    foreach (NFRCGroup2 group in allWindowGroups)
                    {
                        if (group.MatchesWindowsCurrentAnswers(((AWindow)SourceWindow).QuestionGroups))
                        {
                            window = group;
                            break;
                        }
                    }
                }

                NFRCValue2 result = null;
                // TryGetValue covers a chosen group that has no entry in rowData; the outputs then
                // stay at their sentinels and false is returned.
                if (window != null && rowData.TryGetValue(window.GroupID, out result))
                {
                    success = true;
                    UFactor = result.UFactor;
                    CR = result.CR;
                    SHGC = result.SHGC;
                    VT = result.VT;
                    AL = result.AL;
                    extraFields = result.ExtraFields;
                    CPD = result.CPD;
                }
            }
            return success;
        }

        /// <summary>
        /// Returns group ID mapped to NFRC values for rows whose five key columns either equal the
        /// window's IDs or are NULL, which acts as a wildcard. The dictionary is cached per
        /// NFRCWindow, and the cached instance itself is returned, so every caller with an equal
        /// window shares one object.
        /// </summary>
        private Dictionary<int, NFRCValue2> BuildNFRCValueList(AWindow SourceWindow)
        {
            Dictionary<int, NFRCValue2> retList = new Dictionary<int, NFRCValue2>();

            // Below Version31 a new empty dictionary is returned and nothing is cached.
            if (m_eCurrentSchemaVersion >= DBSchemaVersions.Version31)
            {
                NFRCWindow matchingWindow = new NFRCWindow(SourceWindow);

                if (_NFRCValueLookupCache.ContainsKey(matchingWindow))
                {
                    retList = _NFRCValueLookupCache[matchingWindow];
                }
                else
                {
                    using (SqlConnection conn = GetSQLConnection())
                    {
                        string getNFRCValsCMDString = string.Empty;
                        CommandType commandtype = CommandType.Text;
                        // From Version44 the stored procedure BuildNFRCValueList is called with
                        // the same five parameters. Earlier schemas use the inline template below,
                        // which is completed by string.Format.
                        if (m_eCurrentSchemaVersion >= DBSchemaVersions.Version44)
                        {
                            getNFRCValsCMDString = "BuildNFRCValueList";
                            commandtype = CommandType.StoredProcedure;
                        }
                        else
                        {
                            //joins the conditions in the where clause in order of criteria (by series, then product type, then shape, etc. Not as a group), and returns them in the same format
                            getNFRCValsCMDString = string.Concat(@"SELECT [GroupID]
                                  ,[UFactor]
                                  ,[CR]
                                  ,[SHGC]
                                  ,[VT]
                                  ,[AL]
                                  {0}
                                  {1} ",
                                  @"FROM [NFRCValues] WITH (NOLOCK)  

                              WHERE ([SeriesID]               = @SID   OR [SeriesID]               IS NULL) AND
                                    ([ProductTypeID]          = @PTID  OR [ProductTypeID]          IS NULL) AND
                                    ([ShapeID]                = @SHID  OR [ShapeID]                IS NULL) AND
                                    ([BaseProductTypeID]      = @BPTID OR [BaseProductTypeID]      IS NULL) AND
                                    ([ProductConfigurationID] = @PCID  OR [ProductConfigurationID] IS NULL)

                              ORDER BY ((CASE WHEN [SeriesID]               IS NOT NULL THEN 1 ELSE 0 END) +
                                        (CASE WHEN [ProductTypeID]          IS NOT NULL THEN 1 ELSE 0 END) +
                                        (CASE WHEN [ShapeID]				  IS NOT NULL THEN 1 ELSE 0 END) + 
                                        (CASE WHEN [BaseProductTypeID]	  IS NOT NULL THEN 1 ELSE 0 END) + 
                                        (CASE WHEN [ProductConfigurationID] IS NOT NULL THEN 1 ELSE 0 END)) DESC
                                {2}
                                ,[SeriesID] DESC
                                ,[ProductTypeID] DESC
                                ,[ShapeID] DESC
                                ,[BaseProductTypeID] DESC
                                ,[ProductConfigurationID] DESC");

                            // In the template, {0} and {1} add extra select columns and {2} adds a
                            // tie-breaker to ORDER BY. The ORDER BY first counts non-NULL key
                            // columns: a row with SeriesID and ShapeID set scores 2, a row with
                            // only SeriesID scores 1 and an all-NULL row scores 0, so more
                            // specific rows come first.
                            if (m_eCurrentSchemaVersion >= DBSchemaVersions.Version69)
                            {
                                // QACount is the number of Q&A rows in the group. Used as the {2}
                                // tie-breaker, it puts groups that demand more answers first when
                                // specificity is equal. Example: groups A and B both score 2, A
                                // has 5 Q&A rows and B has 2, so A's row is read first.
                                string cpdPopulator = ",[CPD],(SELECT count(*) FROM [NFRCGroupsToQandA] WHERE [NFRCValues].GroupID = [NFRCGroupsToQandA].GroupID) AS [QACount]";
                                //return new fields if schema is compatible with them
                                getNFRCValsCMDString = (string.Format(getNFRCValsCMDString, ",[ExtraFields]", cpdPopulator, ",[QACount] DESC"));
                            }
                            else
                            {
                                // Versions 53 to 68 select ExtraFields but neither CPD nor
                                // QACount, so {1} and {2} are emptied.
                                if (m_eCurrentSchemaVersion >= DBSchemaVersions.Version53)
                                {
                                    //return new field [if available]
                                    getNFRCValsCMDString = (string.Format(getNFRCValsCMDString, ",[ExtraFields]", string.Empty, string.Empty));
                                }
                                else
                                {
                                    // Before Version53 only GroupID and the five numeric columns
                                    // are selected; each placeholder must still be replaced, or
                                    // string.Format would leave the braces in the SQL.
                                    getNFRCValsCMDString = (string.Format(getNFRCValsCMDString, string.Empty, string.Empty, string.Empty));
                                }
                            }

                        }
                        SqlCommand GetNFRCValsCMD = new SqlCommand(getNFRCValsCMDString, conn);
                        GetNFRCValsCMD.CommandType = commandtype;
                        // The timeout comes from application config for both the stored procedure
                        // and the text query.
                        GetNFRCValsCMD.CommandTimeout = m_oAppConfig.CommandTimeOut;
                        // The five parameters are bound on both paths. AddWithValue infers each
                        // SQL type from the runtime type of the window property.
                        GetNFRCValsCMD.Parameters.AddWithValue("@SID", SourceWindow.SeriesID);
                        GetNFRCValsCMD.Parameters.AddWithValue("@PTID", SourceWindow.ProductTypeID);
                        GetNFRCValsCMD.Parameters.AddWithValue("@SHID", SourceWindow.ShapeID);
                        GetNFRCValsCMD.Parameters.AddWithValue("@BPTID", SourceWindow.BaseProductTypeID);
                        GetNFRCValsCMD.Parameters.AddWithValue("@PCID", SourceWindow.ProductConfigurationID);
                        using (SqlDataReader dr = GetNFRCValsCMD.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                int groupID = Convert.ToInt32(dr["GroupID"]);
                                float UFactor = -1;
                                float SHGC = -1;
                                float CR = -1;
                                float VT = -1;
                                float AL = -1;
                                string extraFields = string.Empty;
                                string CPD = string.Empty;
                                // Only the first row seen for a group ID is kept. With the inline
                                // query's ordering, that is the most specific row, with the larger
                                // QACount breaking ties where selected.
                                if (!retList.ContainsKey(groupID))
                                {
                                    //If a non-existent value was returned from the database, don't bother with it (it inserts a -1 where the database didn't have a value)
                                    if (!Convert.IsDBNull(dr["UFactor"]))
                                    {
                                        UFactor = Convert.ToSingle(dr["UFactor"]);
                                    }
                                    if (!Convert.IsDBNull(dr["CR"]))
                                    {
                                        CR = Convert.ToSingle(dr["CR"]);
                                    }
                                    if (!Convert.IsDBNull(dr["SHGC"]))
                                    {
                                        SHGC = Convert.ToSingle(dr["SHGC"]);
                                    }
                                    if (!Convert.IsDBNull(dr["VT"]))
                                    {
                                        VT = Convert.ToSingle(dr["VT"]);
                                    }
                                    if (!Convert.IsDBNull(dr["AL"]))
                                    {
                                        AL = Convert.ToSingle(dr["AL"]);
                                    }

                                    // ExtraFields is read only from Version53 and CPD only from
                                    // Version69, matching the columns the inline query selects.
                                    // Asking the reader for a column the result lacks throws
                                    // IndexOutOfRangeException.
                                    if (m_eCurrentSchemaVersion >= DBSchemaVersions.Version53)
                                    {
                                        if (!Convert.IsDBNull(dr["ExtraFields"]))
                                        {
                                            extraFields = dr["ExtraFields"].ToString();
                                        }
                                    }
                                    if (m_eCurrentSchemaVersion >= DBSchemaVersions.Version69)
                                    {
                                        if (!Convert.IsDBNull(dr["CPD"]))
                                        {
                                            CPD = dr["CPD"].ToString();
                                        }
                                    }
                                    // Values that were NULL in the database go in as -1, or as
                                    // empty for the strings, the same sentinels GetNFRCValues
                                    // starts from.
                                    retList.Add(groupID, NFRCValue2.Create(groupID, UFactor, CR, SHGC, VT, AL, extraFields, CPD));
                                }
                            }
                        }
                    }
                    //Cache the results for future use
                    _NFRCValueLookupCache.Add(matchingWindow, retList);
                }

            }
            return retList;
        }

        /// <summary>
        /// Builds the list of all groups with their respective QA needed to match.
        /// Caution: this will build a very large result (>22,000 rows and > 350k index values) in some cases.
        /// look to avoid incrementally retrieving this as much as possible - see the bufferSize parameter usage
        /// to see what needs to be done - IE, get the NFRCGroupID's in a stringbuilder, and pass it into the
        /// query (as done inside the loop). Don't pass it around everywhere
        /// </summary>
        /// <param name="GroupIDList">an enumerator (preferably won't be a list) of all of the found group ID's from the first query</param>
        /// <param name="bufferSize">IF this will use a list, indicate how large the list should be - ie, s.Count. Leave as 0 for non-spencific</param>
        /// <returns></returns>
        private List<NFRCGroup2> BuildNFRCGroupList(IEnumerable<int> GroupIDList, int bufferSize)
        {
            // The List constructor throws ArgumentOutOfRangeException for a negative bufferSize;
            // GetNFRCValues passes a count, which is never negative.
            List<NFRCGroup2> ret = new List<NFRCGroup2>(bufferSize);

            // Below Version31, or with a null ID list, the empty list is returned without opening
            // a connection.
            if (m_eCurrentSchemaVersion >= DBSchemaVersions.Version31 && GroupIDList != null)
            {
                using (SqlConnection oConn = GetSQLConnection())
                {
                    int groupCount = 0;
                    // Example: 300 IDs reserve 2100 characters; 10000 or more reserve a fixed
                    // 70000.
                    StringBuilder nfrcgroups = bufferSize < 10000 ? 
                        new StringBuilder(bufferSize * 7) : new StringBuilder(70000); //each nfrc group ID & a comma = 7 chars - this may or may not be over-allocation
                    foreach (int group in GroupIDList)
                    {
                        groupCount++; //there is a max # in the IN clause which is 10000 - need to pay attention to this number..

                        // Each ID is followed by a comma; the last comma is cut off before the
                        // text is sent.
                        nfrcgroups.Append(group).Append(",");

                        // At 10000 IDs the current batch is sent and a fresh builder started, so
                        // no single IN list exceeds 10000 items.
                        if (groupCount >= 10000)
                        {
                            if (nfrcgroups.Length > 0)
                            {
                                // GetNFRCGroupsFromDatabase requires the list without a trailing
                                // comma, so the last character is removed first.
                                nfrcgroups.Remove(nfrcgroups.Length - 1, 1);
                                GetNFRCGroupsFromDatabase(nfrcgroups, ret, oConn);
                            }
                            
                            // bufferSize now tracks the IDs still to come so the next builder is
                            // sized for them. Example: 23000 IDs leave 13000 after the first
                            // batch, still 70000 chars, then 3000, which reserves 21000. With a
                            // starting bufferSize of 0 it goes negative and is reset to 10000.
                            bufferSize -= groupCount;
                            
                            if (bufferSize < 0)
                                bufferSize = 10000;
                            
                            nfrcgroups = bufferSize < 10000 ? new StringBuilder(bufferSize * 7) : new StringBuilder(70000);
                            groupCount = 0;
                        }
                    }
                    // Sends the final partial batch. An empty ID list sends nothing and returns an
                    // empty list.
                    if (nfrcgroups.Length > 0)
                    {
                        nfrcgroups.Remove(nfrcgroups.Length - 1, 1);
                        GetNFRCGroupsFromDatabase(nfrcgroups, ret, oConn);
                    }
                }
            }

            // Groups are appended batch by batch, and within each batch in ascending GroupID
            // order.
            return ret;
        }

        /// <summary>
        /// Queries the database for the NFRC Group's qa that match the passed list of NFRC group ID's
        /// </summary>
        /// <param name="groups">a list (as string builder) of NFRC Groups to search for.
        /// <para>MUST NOT BE NULL AND MUST NOT HAVE THE COMMA AFTER THE LAST GROUP ID</para></param>
        /// <param name="outputList"></param>
        private void GetNFRCGroupsFromDatabase(StringBuilder groups, List<NFRCGroup2> outputList, SqlConnection connection)
        {
            //this could be faster if all the groups were just passed in - but the 'IN' SQL clause has an upper limit of 10000 items.. and we can get up to 30,000 'groups'
            SqlCommand groupCMD = new SqlCommand(groups.Insert(0,
                                @"SELECT [GroupID], [QuestionGroupBackendName], [QuestionBackendName], [AnswerBackendName]
                                FROM [NFRCGroupsToQandA] WITH (NOLOCK) 
                  WHERE [GroupID] IN(").Append(
                  @")
                  ORDER BY [GroupID]").ToString(), connection);

            // The SQL is built by Insert and Append on the caller's own builder, so that builder
            // is changed in place; BuildNFRCGroupList discards or replaces it after each call. The
            // IDs are formatted ints, so the IN list holds only digits and commas.
            groupCMD.CommandTimeout = m_oAppConfig.CommandTimeOut;

            using (SqlDataReader dataReader = groupCMD.ExecuteReader())
            {
                // Rows arrive ordered by GroupID, so one pass groups them: a new NFRCGroup2 starts
                // whenever the ID changes. Example: rows for groups 4, 4 and 9 give group 4 with
                // two Q&As and group 9 with one.
                NFRCGroup2 currentGroup = null;
                int currentGroupID = -1;
                while (dataReader.Read())
                {
                    if (dataReader.GetInt32(0) != currentGroupID)
                    {
                        currentGroupID = dataReader.GetInt32(0);
                        currentGroup = new NFRCGroup2();
                        currentGroup.GroupID = currentGroupID;
                        outputList.Add(currentGroup);
                    }
                    // GetString throws SqlNullValueException on a NULL, so the three backend-name
                    // columns must hold values for every row.
                    currentGroup.QandAs.Add(NFRCQandA2.Create(dataReader.GetString(1), dataReader.GetString(2), dataReader.GetString(3)));
                }
            }
        }

        #endregion nfrc

        #region New Product Groups implementation

        /// <summary>
        /// Finds the product group by ID with a linear scan of ProductGroupsByName and stops at the
        /// first hit. An ID that is not there counts as applying and returns true. Otherwise
        /// visibility is decided by AmIVisible using the helper's compare date, the client ID and
        /// the business segment code.
        /// </summary>
        public bool ProductGroupApplies(int productGroupID)
        {
            List<clsProductGroup> groups = new List<clsProductGroup>(1);
            foreach (clsProductGroup pg in ProductGroupsByName.Values)
            {
                if (pg.ID == productGroupID)
                {
                    groups.Add(pg);
                    break;
                }
            }

            if (groups.Count == 0)
                return true;

            return clsProductGroupsHelper.AmIVisible(true, groups, m_oProductGroupHelper.CompareDate, m_gClientID, m_sBizSegmentCode);
        }

        #endregion New Product Groups implementation

        #region PricingVersion
        public PricingVersions PricingVersion
        {
            get
            {
                return this.m_ePricingVersion;
            }
            set
            {
                this.m_ePricingVersion = value;
            }
        }
        #endregion // PricingVersion

        #region CurrentBrandID
        /// <summary>
        /// Gets the CurrentBrandID used to build this instance of RDA.
        /// </summary>
        public override int CurrentBrandID
        {
            get
            {
                return this.m_iCurrentBrandID;
            }
        }
        #endregion
        
        /// <summary>
        /// Always returns a new empty list and ignores both arguments.
        /// </summary>
        [Obsolete]
        public List<KeyValuePair<int, string>> GetCSDetailInfo(int windowID, int shapeID)
        {
            //no CoveredSteps exist anymore. func skeleton in central in case it's needed again.
            return new List<KeyValuePair<int, string>>();
        }

        #region CurrentSchemaVersion
        public DBSchemaVersions CurrentSchemaVersion
        {
            get
            {
                return this.m_eCurrentSchemaVersion;
            }
        }
        #endregion // CurrentSchemaVersion
        public ItemMasterExtract GetItemMasterExtract(string Code)
        {
            if (this.m_eCurrentSchemaVersion < DBSchemaVersions.Version30)
            {
                return null;
            }
            ItemMasterExtract myItemMasterExtract = null;
            StringBuilder strSQL = new StringBuilder();
            SqlCommand myCommand;
            using (SqlConnection conn = this.GetSQLConnection())
            {
                if (this.m_eCurrentSchemaVersion >= DBSchemaVersions.Version44)
                {
                    myCommand = new SqlCommand("GetItemMasterExtract", conn);
                    myCommand.CommandType = CommandType.StoredProcedure;
                    SqlParameter oParameter = new SqlParameter("@Code", SqlDbType.VarChar, 100);
                    oParameter.Value = SQLHelper.MakeSQLStatementSafeQuotesAllowed(Code);
                    myCommand.Parameters.Add(oParameter);
                }
                else
                {
                    strSQL.AppendLine("SELECT IME.ID, IME.Code, IME.Cost, IME.LaborCost, IME.OverheadCost, IME.Volume,");
                    strSQL.AppendLine("IME.Weight, IME.WasteFactor, IME.SpecialOrder, IME.GroupID, IGE.Name");
                    strSQL.AppendLine("FROM ItemMasterExtracts AS IME WITH (NOLOCK)");
                    strSQL.AppendLine("INNER JOIN ItemGroupExtracts AS IGE WITH (NOLOCK) ON IME.GroupID = IGE.GroupID");
                    strSQL.Append("WHERE IME.Code = @Code");
                    myCommand = new SqlCommand(strSQL.ToString(), conn);
                    myCommand.Parameters.AddWithValue("@Code", SQLHelper.MakeSQLStatementSafeQuotesAllowed(Code));
                }
                using (SqlDataReader oReader = myCommand.ExecuteReader())
                {
                    while (oReader.Read())
                    {
                        myItemMasterExtract = new ItemMasterExtract();
                        myItemMasterExtract.Code = oReader["Code"].ToString();
                        // Each numeric and bit column is turned into text and parsed back, so a
                        // NULL in any of them gives an empty string and a FormatException. These
                        // columns must be non-NULL.
                        myItemMasterExtract.Cost = float.Parse(oReader["Cost"].ToString());
                        myItemMasterExtract.GroupID = int.Parse(oReader["GroupID"].ToString());
                        myItemMasterExtract.GroupName = oReader["Name"].ToString();
                        myItemMasterExtract.ID = int.Parse(oReader["ID"].ToString());
                        myItemMasterExtract.LaborCost = float.Parse(oReader["LaborCost"].ToString());
                        myItemMasterExtract.OverheadCost = float.Parse(oReader["OverheadCost"].ToString());
                        myItemMasterExtract.SpecialOrder = bool.Parse(oReader["SpecialOrder"].ToString());
                        myItemMasterExtract.Volume = float.Parse(oReader["Volume"].ToString());
                        myItemMasterExtract.WasteFactor = float.Parse(oReader["WasteFactor"].ToString());
                        myItemMasterExtract.Weight = float.Parse(oReader["Weight"].ToString());
                        // Field1 and Field2 exist only from Version80; a NULL in either becomes an
                        // empty string, as do both fields on older schemas.
                        if (this.m_eCurrentSchemaVersion >= DBSchemaVersions.Version80)
                        {
                            myItemMasterExtract.ExtraField1 = oReader["Field1"] != System.DBNull.Value ? oReader["Field1"].ToString() : string.Empty;
                            myItemMasterExtract.ExtraField2 = oReader["Field2"] != System.DBNull.Value ? oReader["Field2"].ToString() : string.Empty;
                        }
                        else
                        {
                            myItemMasterExtract.ExtraField1 = string.Empty;
                            myItemMasterExtract.ExtraField2 = string.Empty;
                        }
                        // Stops after the first row, so duplicate codes yield the first row
                        // returned.
                        break;
                    }
                }
            }
            return myItemMasterExtract;
        }

        /// <summary>
        /// Callers always get a clone, never the cached instance, so changing the returned group
        /// cannot alter the cache. A connection is opened only when nothing is cached yet.
        /// </summary>
        public DimensionGroup GetWindowDimensionGroup()
        {
            if (m_oCachedWindowDimensionGroup != null)
            {
                return m_oCachedWindowDimensionGroup.Clone();
            }
            using (SqlConnection conn = GetSQLConnection())
            {
                return GetWindowDimensionGroup(conn);
            }
        }

        /// <summary>
        /// Gets the special group that covers window dimension fields and their derivatives and other
        /// "windowish" things
        /// </summary>
        /// <param name="pplusConn">An open SqlConnection</param>
        /// <returns></returns>
        private DimensionGroup GetWindowDimensionGroup(SqlConnection pplusConn)
        {
            // Checked again because this overload can be called directly with an open connection.
            if (m_oCachedWindowDimensionGroup != null)
            {
                return m_oCachedWindowDimensionGroup.Clone();
            }
            // These defaults are what callers get below Version32, or when the query returns no
            // row.
            DimensionGroup myDimensionGroup = new DimensionGroup();
            myDimensionGroup.BackendName = "Dimensions";
            myDimensionGroup.CurrentState = ExpandedState.Expanded;
            myDimensionGroup.DisplayName = "Dimensions";
            myDimensionGroup.GroupID = 1;

            if (m_eCurrentSchemaVersion >= DBSchemaVersions.Version32)
            {
                SqlCommand GetDimGroup;
                // From Version44 the stored procedure is used; earlier schemas read the table
                // directly.
                if (m_eCurrentSchemaVersion >= DBSchemaVersions.Version44)
                {
                    GetDimGroup = new SqlCommand("GetWindowDimensionGroup", pplusConn);
                    GetDimGroup.CommandType = CommandType.StoredProcedure;
                }
                else
                {
                    StringBuilder strSQL = new StringBuilder();
                    strSQL.Append("SELECT TOP 1 * FROM WindowDimensionGroups WITH (NOLOCK)");
                    GetDimGroup = new SqlCommand(strSQL.ToString(), pplusConn);
                    GetDimGroup.CommandType = CommandType.Text;
                }
                using (SqlDataReader oReader = GetDimGroup.ExecuteReader())
                {
                    // If several rows come back, each one overwrites the fields, so the last row's
                    // values stand; the inline query limits this to one row.
                    while (oReader.Read())
                    {
                        //Get The General Information
                        if (oReader["GroupID"] != System.DBNull.Value)
                        {
                            // GroupID is read before DisplayName because Translate uses it as the
                            // key of the text to translate.
                            myDimensionGroup.GroupID = int.Parse(oReader["GroupID"].ToString());
                        }
                        if (oReader["DisplayName"] != System.DBNull.Value)
                        {
                            myDimensionGroup.DisplayName =
                                DataAccessStatic.Translate(
                                    Convert.ToString(oReader["DisplayName"]),
                                    TranslationTables.WindowDimensionGroups,
                                    myDimensionGroup.GroupID.ToString(),
                                    "DisplayName",
                                    this.m_bEnableTranslator,
                                    this.m_oTranslator);
                        }
                        // These three columns are read without a DBNull check. A NULL GroupOrder
                        // gives an empty string and a FormatException from int.Parse, and
                        // DefaultExpandedState must unbox as a byte, so a NULL or non-tinyint
                        // value throws InvalidCastException.
                        myDimensionGroup.BackendName = Convert.ToString(oReader["BackendName"]);
                        myDimensionGroup.GroupOrder = int.Parse(Convert.ToString(oReader["GroupOrder"]));
                        myDimensionGroup.CurrentState = (ExpandedState)Enum.ToObject(typeof(ExpandedState), (byte)oReader["DefaultExpandedState"]);
                    }
                }
            }
            // The cache keeps its own clone and the caller gets the original. Defaults are cached
            // too, so later calls skip the schema check and the query.
            m_oCachedWindowDimensionGroup = myDimensionGroup.Clone();
            return myDimensionGroup;
        }

        /// <summary>
        /// Same clone-or-query pattern as GetWindowDimensionGroup, using its own cache field.
        /// </summary>
        public WrappingQAGroup GetWrappingQAGroup()
        {
            if (m_oCachedWrappingQAGroup != null)
            {
                return m_oCachedWrappingQAGroup.Clone();
            }
            using (SqlConnection conn = GetSQLConnection())
            {
                return GetWrappingQAGroup(conn);
            }
        }

        /// <summary>
        /// Gets the special wrapping QA group
        /// </summary>
        /// <param name="pplusConn">An open SqlConnection</param>
        /// <returns></returns>
        private WrappingQAGroup GetWrappingQAGroup(SqlConnection pplusConn)
        {
            if (m_oCachedWrappingQAGroup != null)
            {
                return m_oCachedWrappingQAGroup.Clone();
            }
            // Unlike the dimension group, no default DisplayName is set; it keeps whatever
            // WrappingQAGroup starts with until a row supplies one.
            WrappingQAGroup myGroup = new WrappingQAGroup();
            myGroup.BackendName = "WrappingQAGroup";
            myGroup.CurrentState = ExpandedState.Expanded;
            myGroup.GroupID = 1;

            // Queried only from Version63, and always as inline SQL; no stored procedure path
            // exists here.
            if (m_eCurrentSchemaVersion >= DBSchemaVersions.Version63)
            {
                StringBuilder strSQL = new StringBuilder();
                strSQL.Append("SELECT TOP 1 * FROM WrappingQAGroups WITH (NOLOCK)");
                SqlCommand getGroup = new SqlCommand(strSQL.ToString(), pplusConn);
                getGroup.CommandType = CommandType.Text;
                using (SqlDataReader oReader = getGroup.ExecuteReader())
                {
                    while (oReader.Read())
                    {
                        //Get The General Information
                        if (oReader["GroupID"] != System.DBNull.Value)
                        {
                            myGroup.GroupID = int.Parse(oReader["GroupID"].ToString());
                        }
                        if (oReader["DisplayName"] != System.DBNull.Value)
                        {
                            myGroup.DisplayName =
                                DataAccessStatic.Translate(
                                    Convert.ToString(oReader["DisplayName"]),
                                    TranslationTables.WrappingQAGroups,
                                    myGroup.GroupID.ToString(),
                                    "DisplayName",
                                    this.m_bEnableTranslator,
                                    this.m_oTranslator);
                        }
                        myGroup.BackendName = Convert.ToString(oReader["BackendName"]);
                        myGroup.GroupOrder = int.Parse(Convert.ToString(oReader["GroupOrder"]));
                        // As with the dimension group, GroupOrder and DefaultExpandedState must be
                        // non-NULL, and DefaultExpandedState must be a byte.
                        myGroup.CurrentState = (ExpandedState)Enum.ToObject(typeof(ExpandedState), (byte)oReader["DefaultExpandedState"]);
                    }
                }
            }
            // Caches a separate clone, so the returned object and the cached one never share
            // identity.
            m_oCachedWrappingQAGroup = myGroup.Clone();
            return myGroup;
        }

        /// <summary>
        /// The default connection used by every query above is the ParadigmPlus database, already
        /// opened.
        /// </summary>
        protected override SqlConnection GetSQLConnection()
        {
            return GetSQLConnection(SQLConnectionTypes.ParadigmPlus);
        }

        /// <summary>
        /// Returns an open connection, or null when the type needs m_sBrabeRenDB and it is empty.
        /// FENMEROSchema, Scheduler and Inventory also need IsMasterpointEnvironment to return true
        /// for that string; any other type gives null. The caller owns the connection and must
        /// dispose it.
        /// </summary>
        private SqlConnection GetSQLConnection(SQLConnectionTypes type)
        {
            SqlConnection connection = null;
            switch (type)
            {
                case SQLConnectionTypes.ParadigmPlus:
                    connection = new SqlConnection(this.sDataBaseLocation);
                    break;
                case SQLConnectionTypes.Braberen:
                    if (!string.IsNullOrEmpty(this.m_sBrabeRenDB))
                        connection = new SqlConnection(this.m_sBrabeRenDB);
                    break;
                case SQLConnectionTypes.FENMEROSchema:
                case SQLConnectionTypes.Scheduler:
                case SQLConnectionTypes.Inventory:
                    if (!string.IsNullOrEmpty(this.m_sBrabeRenDB) &&
                        ApplicationDatabaseSchema.IsMasterpointEnvironment(this.m_sBrabeRenDB, ref m_IsMasterpointEnvironment))
                        connection = new SqlConnection(this.m_sBrabeRenDB);
                    break;
            }
            // A connection with an empty connection string is returned unopened, so a query on it
            // fails at execution time instead of here.
            if (connection != null && !string.IsNullOrEmpty(connection.ConnectionString))
            {
                connection.Open();
            }
            return connection;
        }

        /// <summary>
        /// Returns Guid.Empty without querying when the name is null or empty, or when no Braberen
        /// connection string is set. It also returns Guid.Empty when the procedure gives no row. A
        /// NULL first column would come back as DBNull, and the Guid cast would throw
        /// InvalidCastException.
        /// </summary>
        public Guid GetShippingBranchID(string branchName)
        {
            Guid branchID = Guid.Empty;
            if (!string.IsNullOrEmpty(branchName))
            {
                SqlConnection connection = GetSQLConnection(SQLConnectionTypes.Braberen);
                if (connection != null)
                {
                    // The null check above has to come before using, because the connection may be
                    // null when no Braberen database is configured.
                    using (connection)
                    {
                        SqlCommand command = new SqlCommand("GetShippingBranchID", connection);
                        command.CommandType = CommandType.StoredProcedure;
                        SqlParameter sqlParam = new SqlParameter("@Name", SqlDbType.VarChar);
                        sqlParam.Value = SQLHelper.MakeSQLStatementSafeQuotesAllowed(branchName);
                        command.Parameters.Add(sqlParam);
                        object rslt = command.ExecuteScalar();
                        if (rslt != null)
                        {
                            branchID = (Guid)rslt;
                        }
                    }
                }
            }
            return branchID;
        }

        /// <summary>
        /// Guid.Empty is treated as no branch and returns an empty name without a query. A DBNull
        /// result converts to an empty string through Convert.ToString.
        /// </summary>
        public string GetShippingBranchName(Guid id)
        {
            string name = string.Empty;
            if (id != Guid.Empty)
            {
                SqlConnection connection = GetSQLConnection(SQLConnectionTypes.Braberen);
                if (connection != null)
                {
                    using (connection)
                    {
                        SqlCommand command = new SqlCommand("GetShippingBranchName", connection);
                        command.CommandType = CommandType.StoredProcedure;
                        SqlParameter sqlParam = new SqlParameter("@ShippingID", SqlDbType.UniqueIdentifier);
                        sqlParam.Value = id;
                        command.Parameters.Add(sqlParam);
                        object rslt = command.ExecuteScalar();
                        if (rslt != null)
                        {
                            name = Convert.ToString(rslt);
                        }
                    }
                }
            }
            return name;
        }

        /// <summary>
        /// Returns null for a null window or below Version39. Entry door question IDs are cached
        /// per EntryDoorGroupID and then filtered against the window's questions by the two
        /// DataAccessStatic calls.
        /// </summary>
        public List<Question> GetWindowEntryDoorQuestions(object Window)
        {
            if (Window == null || m_eCurrentSchemaVersion < DBSchemaVersions.Version39)
            {
                return null;
            }

            AWindow currentWindow = ((AWindow)Window);
            List<QuestionToQuestionGroup> entryDoorIDs;

            if (!m_oEntryDoorQuestionsPerGroup.TryGetValue(currentWindow.EntryDoorGroupID, out entryDoorIDs))
            {
                entryDoorIDs = new List<QuestionToQuestionGroup>();
                using (SqlConnection conn = this.GetSQLConnection())
                {
                    SqlCommand myCommand = null;
                    if (m_eCurrentSchemaVersion >= DBSchemaVersions.Version44)
                    {
                        myCommand = new SqlCommand("GetWindowEntryDoorQuestions", conn);
                        myCommand.CommandType = CommandType.StoredProcedure;
                        // Only Version67 and later pass @GroupID. Versions 44 to 66 call the
                        // procedure with no parameter, and the inline query below also ignores the
                        // group, so older schemas get the same list for every group, cached under
                        // each group ID.
                        if (m_eCurrentSchemaVersion >= DBSchemaVersions.Version67)
                        {
                            SqlParameter oParameter = new SqlParameter("@GroupID", SqlDbType.Int);
                            oParameter.Value = currentWindow.EntryDoorGroupID;
                            myCommand.Parameters.Add(oParameter);
                        }
                    }
                    else
                    {
                        StringBuilder strSQL = new StringBuilder();
                        strSQL.AppendLine("SELECT QuestionID");
                        strSQL.AppendLine("FROM EntryDoorQuestionAssignment WITH (NOLOCK)");
                        strSQL.AppendLine("ORDER BY FilterOrder");
                        myCommand = new SqlCommand(strSQL.ToString(), conn);
                        myCommand.CommandType = CommandType.Text;
                    }

                    using (SqlDataReader oReader = myCommand.ExecuteReader())
                    {
                        while (oReader.Read())
                        {
                            // QuestionID is parsed with new Guid, which throws FormatException for
                            // text that is not in a GUID format.
                            entryDoorIDs.Add(new QuestionToQuestionGroup(null, new Guid(oReader["QuestionID"].ToString())));
                        }
                    }
                }
                // Added only after the reader completes, so a failed query caches nothing; the
                // TryGetValue above ensures each group ID is added once.
                m_oEntryDoorQuestionsPerGroup.Add(currentWindow.EntryDoorGroupID, entryDoorIDs);
            }
            
            var windowQuestions = DataAccessStatic.GetQuestionsAssignedToWindow(currentWindow, entryDoorIDs);

            return DataAccessStatic.GetQuestionsFromWindowByQuestionAndGroupID(currentWindow, windowQuestions);
        }

        /// <summary>
        /// Passes a null window to the three-argument overload.
        /// </summary>
        public QuestionList GetEntryDoorQuestions(EntryDoorQuestionCategories Level)
        {
            return GetEntryDoorQuestions(null, Level);
        }

        public QuestionList GetEntryDoorQuestions(EntryDoorQuestionCategories Level, bool LoadAnswers)
        {
            return GetEntryDoorQuestions(null, Level, LoadAnswers);
        }

        /// <summary>
        /// LoadAnswers defaults to false when not given.
        /// </summary>
        public QuestionList GetEntryDoorQuestions(object Window, EntryDoorQuestionCategories Level)
        {
            return GetEntryDoorQuestions(Window, Level, false);
        }
        #endregion
    }
}
