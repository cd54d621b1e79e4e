using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Xml.Serialization;

using ZALDETIA.CommonLibrary;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.CommonLibrary.ProductGroups;

namespace ZALDETIA.ParadigmPlus.Data
{
    /// <summary>
    /// Represents a data access object used for relational databases that have the same schemea. This
    /// ojbect provides helper functions to simply the communication with the database. SQL statements are
    /// centralized in this object for easy maintenance and consitancy all within the same DAO namespace.
    /// </summary>
    public partial class RemoteDataAccess : IAppDataAccess, IDataAccess, ICloneable, IDisposable
    {
        /// <summary>
        /// Helper method to update the mull selections stored in the provided mull object
        /// </summary>
        /// <param name="mull">Mull to be updated.</param>
        /// <param name="WSID">Windowset ID for mull to load.</param>
        /// <param name="type">Orientation of mull to load.</param>
        private void LoadExtensibleMullAnswers(Mull mull, int WSID
            , MullOrientations type
            , bool bUseProductGroups
            , ZALDETIA.CommonLibrary.ProductGroups.ProductGroupKey oProductGroupKey)
        {
            using (SqlConnection conn = GetSQLConnection())
            {
                DataAccessStatic.LoadExtensibleMullOptions(mull, WSID, type,
                    bUseProductGroups, oProductGroupKey, conn, UsedProductGroupObjectFilterTypes, m_eCurrentSchemaVersion, m_gClientID, 
                    m_sBizSegmentCode, m_oProductGroupHelper, ProductGroups, m_bEnableTranslator, m_oTranslator, CentralizedProductFilterRules);
            }
        }

        /// <summary>
        /// Helper method to update the mull selections stored in the provided mull object
        /// </summary>
        /// <param name="oMull">Mull to be updated</param>
        /// <param name="WSID">Windowset ID to be loaded</param>
        /// <param name="eType">Orientation of the Mull to be loaded</param>
        private void LoadMullAnswers(Mull oMull, int WSID, MullOrientations eType, bool bUseProductGroups, ZALDETIA.CommonLibrary.ProductGroups.ProductGroupKey oProductGroupKey)
        {
            // The extensible options are loaded first. The answers query below still runs after
            // them and replaces oMull.Answers with its own list.
            if (m_oAppConfig.UseExtendedMullDatabaseStructure && m_eCurrentSchemaVersion >= DBSchemaVersions.Version13_0)
            {
                LoadExtensibleMullAnswers(oMull, WSID, eType, bUseProductGroups, oProductGroupKey);
            }

            using (SqlConnection conn = GetSQLConnection())
            {
                SqlCommand cmd;
                // From schema 43.0 the stored procedure takes @Type as well as @WindowSetID. Older
                // schemas use the inline join, which filters on MullOrientation and sorts by
                // mullorder.
                if (m_eCurrentSchemaVersion >= DBSchemaVersions.Version43_0)
                {
                    cmd = new SqlCommand("LoadMullAnswers", conn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    SqlParameter oTypeParameter = new SqlParameter("@Type", SqlDbType.Int);
                    oTypeParameter.Value = (int)eType;
                    cmd.Parameters.Add(oTypeParameter);
                }
                else
                {
                    string strSQL = "SELECT mullvalues.* ";
                    strSQL += "FROM MullValues with (NOLOCK)  INNER JOIN (WindowSets  with (NOLOCK)  INNER JOIN WindowSetsToMulls  with (NOLOCK)  ON WindowSets.WindowSetID = WindowSetsToMulls.WindowSetID) ON MullValues.MullID = WindowSetsToMulls.MullID ";
                    strSQL += "where WindowSetsToMulls.WindowSetID = @WindowSetID and ";
                    strSQL += "Mullvalues.MullOrientation = @MullOrientation ";
                    strSQL += "order by mullorder";
                    cmd = new SqlCommand(strSQL, conn);
                    cmd.CommandType = CommandType.Text;
                    SqlParameter oOrientationParameter = new SqlParameter("@MullOrientation", SqlDbType.Int);
                    oOrientationParameter.Value = Convert.ToInt32(eType);
                    cmd.Parameters.Add(oOrientationParameter);
                }

                // Both branches need @WindowSetID, so it is added after the branch either way.
                SqlParameter oWindowSetParameter = new SqlParameter("@WindowSetID", SqlDbType.Int);
                oWindowSetParameter.Value = WSID;
                cmd.Parameters.Add(oWindowSetParameter);

                // CloseConnection closes the connection once the reader is disposed. The using
                // block on the connection also covers the case where the reader is never created.
                using (SqlDataReader rdr = cmd.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    LinkedObjectsForProductGroups eFilterLegacy = (eType == MullOrientations.H) ? LinkedObjectsForProductGroups.MULL_H_LEGACY : LinkedObjectsForProductGroups.MULL_V_LEGACY;
                    bool bUseProductGroupsAnswer = bUseProductGroups &&
                        LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.MULL_ANSWER,
                        UsedProductGroupObjectFilterTypes);

                    // Legacy filtering is only checked for an answer that is still NotFiltered
                    // after the MULL_ANSWER check. Its key also includes the window set ID.
                    bool bUseProductGroupsLegacy = bUseProductGroups && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(
                        (eType == MullOrientations.H) ? LinkedObjectsForProductGroupsFlags.MULL_H_LEGACY : LinkedObjectsForProductGroupsFlags.MULL_V_LEGACY,
                        UsedProductGroupObjectFilterTypes);

                    bool bUseCentralizedFiltering = false;
                    bool bUseCentralizedFilteringLegacy = false;
                    ZALDETIA.CommonLibrary.CentralizedProductFiltering.CentralizedProductFilterRuleSet LocalProductFilterRules = null;
                    if (CentralizedProductFilterRules != null && CentralizedProductFilterRules.Count > 0)
                    {
                        LocalProductFilterRules = CentralizedProductFilterRules;
                        if (eType == MullOrientations.H)
                        {
                            bUseCentralizedFiltering = LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(
                                LinkedObjectsForProductGroupsFlags.MULL_H_AND_H_ANSWERS_V5, CentralizedProductFilterRules.UsedFilterTypes);
                            bUseCentralizedFilteringLegacy = LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(
                                LinkedObjectsForProductGroupsFlags.MULL_H_AND_H_ANSWERS_V5_LEGACY, CentralizedProductFilterRules.UsedFilterTypes);
                        }
                        else
                        {
                            bUseCentralizedFiltering = LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(
                                LinkedObjectsForProductGroupsFlags.MULL_V_AND_V_ANSWERS_V5, CentralizedProductFilterRules.UsedFilterTypes);
                            bUseCentralizedFilteringLegacy = LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(
                                LinkedObjectsForProductGroupsFlags.MULL_V_AND_V_ANSWERS_V5_LEGACY, CentralizedProductFilterRules.UsedFilterTypes);
                        }

                        // The rule hash is built once per load, before the reader loop, rather
                        // than once for each answer row.
                        if (bUseCentralizedFiltering | bUseCentralizedFilteringLegacy)
                        {
                            // Avoid doing duplicate processing for rules on each answer.  Parent object is already worked out, so simply
                            // identify it inside the product group key
                            DataAccessStatic.BuildProductFilterRulesHash(ref LocalProductFilterRules, ref oProductGroupKey);
                        }
                    }

                    // A new list is built on every call and replaces the mull's answers; it is not
                    // merged with earlier ones.
                    AnswerList answers = new AnswerList();
                    while (rdr.Read())
                    {
                        MullAnswer ma = new MullAnswer();

                        if (rdr["MullID"] != DBNull.Value)
                        {
                            ma.ID = (Guid)rdr["MullID"];
                        }
                        if (rdr["DisplayName"] != DBNull.Value)
                        {
                            ma.DisplayName = DataAccessStatic.Translate(rdr["DisplayName"].ToString(), TranslationTables.MULL, ma.ID.ToString(), "DisplayName",
                                m_bEnableTranslator, m_oTranslator);
                        }
                        if (rdr["MullValue"] != DBNull.Value)
                        {
                            // MullValue is unboxed as a double, so it needs a SQL float column; a
                            // real or decimal column would throw here. The value is then narrowed
                            // to float.
                            double d = (double)rdr["MullValue"];
                            ma.FloatValue = (float)d;
                        }

                        // Figure out filtering information
                        FilteringTypes eFilterType = FilteringTypes.NotFiltered;
                        ma.ActiveProductGroup = null;
                        if (bUseProductGroupsAnswer)
                        {
                            oProductGroupKey.SetData(LinkedObjectsForProductGroups.MULL_ANSWER, ma.ID);
                            eFilterType = m_oProductGroupHelper.GetObjectFilterType(ProductGroups, oProductGroupKey,
                                m_gClientID, m_sBizSegmentCode, ma);
                        }

                        if (bUseProductGroupsLegacy && eFilterType == FilteringTypes.NotFiltered)
                        {
                            oProductGroupKey.SetData(eFilterLegacy, WSID, ma.ID);
                            eFilterType = m_oProductGroupHelper.GetObjectFilterType(ProductGroups, oProductGroupKey,
                                m_gClientID, m_sBizSegmentCode, ma);
                        }

                        // Centralized filtering overwrites any result from the product-group
                        // checks above. Its key names only the filter type, so every answer in
                        // this load gets the same result from this step.
                        if (bUseCentralizedFiltering)
                        {
                            System.Nullable<LinkedObjectsForProductGroups> eFilterCentralized;
                            if (eType == MullOrientations.H)
                            {
                                eFilterCentralized = LinkedObjectsForProductGroups.MULL_H_AND_H_ANSWERS_V5;
                            }
                            else
                            {
                                eFilterCentralized = LinkedObjectsForProductGroups.MULL_V_AND_V_ANSWERS_V5;
                            }

                            // Determine applicable filter types; if we got here we are using filter type(s)
                            oProductGroupKey.SetData(eFilterCentralized.Value, null, null, null, null);
                            eFilterType = LocalProductFilterRules.DetermineObjectRuleFilterType(oProductGroupKey);
                        }

                        // The legacy centralized rules run only if the earlier steps left the
                        // answer NotFiltered or RuleFiltered. This pass keys on the answer's
                        // MullID.
                        if (((eFilterType == FilteringTypes.NotFiltered) ||
                            (eFilterType == FilteringTypes.RuleFiltered)) & bUseCentralizedFilteringLegacy)
                        {
                            System.Nullable<LinkedObjectsForProductGroups> eFilterCentralizedLegacy;
                            if (eType == MullOrientations.H)
                            {
                                eFilterCentralizedLegacy = LinkedObjectsForProductGroups.MULL_H_AND_H_ANSWERS_V5_LEGACY;
                            }
                            else
                            {
                                eFilterCentralizedLegacy = LinkedObjectsForProductGroups.MULL_V_AND_V_ANSWERS_V5_LEGACY;
                            }

                            // Determine applicable filter types; if we got here we are using filter type(s)
                            oProductGroupKey.SetData(eFilterCentralizedLegacy.Value, null,
                                ma.ID, null, null);
                            eFilterType = LocalProductFilterRules.DetermineObjectRuleFilterType(oProductGroupKey);
                        }

                        ma.FilterType = eFilterType;
                        //--End filter

                        ma.Visible = Convert.ToBoolean((int)rdr["Visible"]);
                        if (rdr["MullType"] != DBNull.Value)
                        {
                            ma.mullType = (MullTypes)(Convert.ToInt32(rdr["MullType"]));
                        }
                        else
                        {
                            ma.mullType = MullTypes.Physical;
                        }

                        #region BackendName
                        // Falls back to the display name when no backend name can be read.
                        try
                        {
                            // The catch also covers a result set that has no BackendName column at
                            // all.
                            if (rdr["BackendName"] != DBNull.Value)
                            {
                                ma.BackendName = (String)rdr["BackendName"];
                            }
                            else
                            {
                                ma.BackendName = ma.DisplayName;
                            }
                        }
                        catch
                        {
                            ma.BackendName = ma.DisplayName;
                        }
                        #endregion

                        // The help columns exist only from schema 47.0 onward; reading them on an
                        // older schema would throw.
                        if (m_eCurrentSchemaVersion >= DBSchemaVersions.Version47_0)
                        {
                            if (rdr["HelpImage"] != DBNull.Value)
                            {
                                ma.HelpImage = (string)rdr["HelpImage"];
                            }

                            if (rdr["HelpDescription"] != DBNull.Value)
                            {
                                ma.HelpDescription = DataAccessStatic.Translate(rdr["HelpDescription"].ToString(), TranslationTables.MULL, 
                                    ma.ID.ToString(), "HelpDescription",
                                    m_bEnableTranslator, m_oTranslator);
                            }
                        }

                        answers.Add(ma);
                    }
                    oMull.Answers = answers;
                }
            }
        }

        private Mull GetWindowSetMullByOrientation(int WSID, MullOrientations eOrientation)
        {
            lock (m_sLocker)
            {
                var oWindowMullCache = (eOrientation == MullOrientations.H) ? m_HMullCache : m_VMullCache;

                // The cache is keyed by window set ID and held separately for each orientation.
                // The whole lookup runs under m_sLocker, so two threads missing the cache at the
                // same time cannot both load and add the same window set.
                Mull oMullTemplate = oWindowMullCache.GetData(WSID);
                if (oMullTemplate == null)
                {
                    // Only executed if there is no valid cached info for request
                    using (SqlConnection conn = GetSQLConnection())
                    {
                        SqlCommand cmd;
                        if (m_eCurrentSchemaVersion >= DBSchemaVersions.Version43_0)
                        {
                            string sOrientation = (eOrientation == MullOrientations.H) ? "H" : "V";
                            cmd = new SqlCommand("GetWindowSetMullByOrientation", conn);
                            cmd.CommandType = CommandType.StoredProcedure;
                            SqlParameter oOrientationParameter = new SqlParameter("@Orientation", SqlDbType.VarChar, 2);
                            oOrientationParameter.Value = sOrientation;
                            cmd.Parameters.Add(oOrientationParameter);
                        }
                        else
                        {
                            cmd = new SqlCommand("select " + ((eOrientation == MullOrientations.H) ? "MaximumHMull,MinimumHMull,HMullType" : "MaximumVMull,MinimumVMull,VMullType")
                                + " from windowsets where windowsetID = @WindowSetID", conn);
                            cmd.CommandType = CommandType.Text;
                        }

                        SqlParameter oWindowSetParameter = new SqlParameter("@WindowSetID", SqlDbType.Int);
                        oWindowSetParameter.Value = WSID;
                        cmd.Parameters.Add(oWindowSetParameter);

                        using (SqlDataReader rdr = cmd.ExecuteReader(CommandBehavior.CloseConnection))
                        {
                            // If the window set row is missing, the loop never runs and null is
                            // returned; nothing is cached, so the next call queries again. If
                            // there are several rows, each one replaces the template and is added
                            // to the cache, and the last row read is the one returned.
                            while (rdr.Read())
                            {
                                bool bUseProductGroups = m_oAppConfig != null && m_oAppConfig.UseProductGroupDates;
                                ProductGroupKey oProductGroupKey = bUseProductGroups ? new ProductGroupKey() : null;

                                oMullTemplate = new Mull(eOrientation);
                                // The columns are read by position. The legacy text query and the
                                // stored procedure must both return maximum, minimum and question
                                // type in that order.
                                oMullTemplate.MaxValue = (float)Convert.ToDouble(rdr[0]);
                                oMullTemplate.MinValue = (float)Convert.ToDouble(rdr[1]);
                                oMullTemplate.DisplayName = "Mull";
                                oMullTemplate.ConvertUOM = true;
                                oMullTemplate.Locked = false;
                                oMullTemplate.MullType = MullTypes.Physical;
                                oMullTemplate.MullTypeAnsweredBy = AnsweredBy.System;
                                // This is a direct cast from the column value. It assumes the
                                // database column holds an int that matches a MullQuestionTypes
                                // member; another integer width would fail the unboxing cast.
                                oMullTemplate.QuestionType = (MullQuestionTypes)rdr[2];
                                oMullTemplate.WSID = WSID;

                                // Answers have to be loaded before the default value is chosen,
                                // because a SELECT question takes its value from the first answer.
                                LoadMullAnswers(oMullTemplate, WSID, eOrientation, bUseProductGroups, oProductGroupKey);
                                if (oMullTemplate.QuestionType == MullQuestionTypes.INCREMENT)
                                {
                                    // An increment question starts at the minimum value, for
                                    // example 0.5 when MinimumHMull is 0.5.
                                    oMullTemplate.Value = oMullTemplate.MinValue;
                                }
                                else if (oMullTemplate.QuestionType == MullQuestionTypes.SELECT)
                                {
                                    // When there are no answers, a horizontal mull stays Physical
                                    // with no current answer. A vertical mull either becomes
                                    // Virtual or throws, depending on ShowAlignedWithMull.
                                    if (oMullTemplate.Answers.Count > 0)
                                    {
                                        oMullTemplate.CurrentAnswer = oMullTemplate.Answers[0];
                                        oMullTemplate.Value = oMullTemplate.CurrentAnswer.FloatValue;
                                        oMullTemplate.AnsweredBy = AnsweredBy.System;
                                        oMullTemplate.MullValueAnsweredBy = AnsweredBy.System;
                                    }
                                    else if (eOrientation == MullOrientations.V)
                                    {
                                        if (m_oAppConfig.ShowAlignedWithMull)
                                        {
                                            oMullTemplate.MullType = MullTypes.Virtual;
                                            oMullTemplate.MullTypeAnsweredBy = AnsweredBy.System;
                                            oMullTemplate.AnsweredBy = AnsweredBy.System;
                                        }
                                        else
                                        {
                                            // The exception is thrown before AddData, so nothing
                                            // is cached and the next request tries the load again.
                                            throw new Exception("There are no available Mull Answers in this Windowset.");
                                        }
                                    }
                                }

                                oWindowMullCache.AddData(oMullTemplate, WSID);
                            }
                        }
                    }
                }

                // Need to generate a new mull ID each time this is served out to resolve overlap problems
                if (oMullTemplate != null)
                {
                    // The cached template is cloned before it is handed out, so callers never
                    // change the cached copy. Each clone gets a fresh MullID so two mulls served
                    // from the same template never share an identity.
                    oMullTemplate = (Mull)oMullTemplate.Clone();
                    oMullTemplate.MullID = Guid.NewGuid();
                }

                return oMullTemplate;
            }
        }

        /// <summary>
        /// Gets the horizontal mull for a window set.
        /// </summary>
        /// <param name="WSID">The primary key for the window set.</param>
        /// <returns>An Mull object if successful, null otherwise.</returns>
        public object GetWindowSetHMull(int WSID)
        {
            return GetWindowSetMullByOrientation(WSID, MullOrientations.H);
        }

        /// <summary>
        /// Gets the vertical mull for a window set.
        /// </summary>
        /// <param name="WSID">The primary key for the window set.</param>
        /// <returns>An Mull object if successful, null otherwise.</returns>
        public object GetWindowSetVMull(int WSID)
        {
            return GetWindowSetMullByOrientation(WSID, MullOrientations.V);
        }

        /// <summary>
        /// Returns all extra field (if applicable) values for a given question
        /// </summary>
        /// <param name="questionID">Question ID of value to match</param>
        /// <param name="questionType">Indicates if question is for window, window set, sill, reveal, etc.</param>
        /// <returns>List of KeyValuePairs defining extra fields, null otherwise</returns>
        public KeyValuePair<string, string>[] GetQuestionExtraFields(Guid questionID, QuestionExtraFieldType questionType)
        {
            if (m_eCurrentSchemaVersion >= DBSchemaVersions.Version72_2_Update1)
            {
                // Results are cached per question and question type. The key joins the ID and the
                // type with a separator, so different IDs cannot run together into the same key.
                // On schemas older than 72.2 Update1 the method returns null without touching the
                // database.
                return DataAccessStatic.RunCachedLookup(m_oCache, m_oCacheSettings, DataAccessCacheTimeToLiveSettings.CacheTypes.QuestionExtraFields,
                    string.Join("\0||\0", new object[] { questionID, questionType }), () =>
                {
                    using (SqlConnection conn = GetSQLConnection())
                    {
                        return DataAccessStatic.GetQuestionExtraFields(null, questionID, questionType, null, conn);
                    }
                });
            }

            return null;
        }

        /// <summary>
        /// Returns all extra field (if applicable) values for a given question
        /// </summary>
        /// <param name="questionIntID">Question ID of value to match for non-window/window set questions</param>
        /// <param name="questionType">Indicates if question is for window, window set, sill, reveal, etc.</param>
        /// <returns>List of KeyValuePairs defining extra fields, null otherwise</returns>
        public KeyValuePair<string, string>[] GetQuestionExtraFields(int questionIntID, QuestionExtraFieldType questionType)
        {
            if (m_eCurrentSchemaVersion >= DBSchemaVersions.Version72_2_Update1)
            {
                // The integer overload shares a cache type with the Guid overload, but the ID text
                // differs between the two, so their keys stay apart.
                return DataAccessStatic.RunCachedLookup(m_oCache, m_oCacheSettings, DataAccessCacheTimeToLiveSettings.CacheTypes.QuestionExtraFields,
                    string.Join("\0||\0", new object[] { questionIntID, questionType }), () =>
                {
                    using (SqlConnection conn = GetSQLConnection())
                    {
                        return DataAccessStatic.GetQuestionExtraFields(questionIntID, null, questionType, null, conn);
                    }
                });
            }

            return null;
        }

        /// <summary>
        /// Returns in sequence order a unique list of user information entered to design a window set
        /// </summary>
        /// <param name="FieldName">Field value to extra values for</param>
        /// <returns>List of values</returns>
        public List<string> GetExtraFieldValues(string FieldName)
        {
            List<string> values = new List<string>();

            StringBuilder sql = new StringBuilder();
            // On older schemas an empty list is returned instead of null. Values come back in
            // FieldValueOrder, and duplicates are not removed here.
            if (m_eCurrentSchemaVersion >= DBSchemaVersions.Version72_2_Update1)
            {
                sql.AppendLine("SELECT EFV.FieldValue FROM QuestionExtraFieldValues EFV with (NOLOCK)");
                sql.AppendLine("JOIN QuestionExtraFields EF ON EF.QuestionExtraFieldID = EFV.QuestionExtraFieldID");
                sql.AppendLine("WHERE EF.FieldName = @FieldName ORDER BY EFV.FieldValueOrder");

                using (SqlConnection conn = GetSQLConnection())
                {
                    using (SqlCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = sql.ToString();
                        cmd.Parameters.AddWithValue("@FieldName", FieldName);

                        using (SqlDataReader rdr = cmd.ExecuteReader())
                        {
                            while (rdr.Read())
                            {
                                // GetString throws if FieldValue is NULL.
                                values.Add(rdr.GetString(0));
                            }
                        }
                    }
                }
            }

            return values;
        }

        #region Standard Saving Methods
        /// <summary>
        /// Add new group
        /// </summary>
        /// <param name="GroupID">ID of new group</param>
        /// <param name="Name">Name of new group</param>
        /// <returns></returns>
        [Obsolete]
        public Guid AddGroup(Guid GroupID, string Name)
        {
            // The obsolete group and standard methods below either throw or return empty results
            // and never touch the database.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns all standards groups available
        /// </summary>
        /// <returns>List of objects</returns>
        [Obsolete]
        public ArrayList GetAllGroups()
        {
            return new ArrayList();
        }

        /// <summary>
        /// Deletes a standards group
        /// </summary>
        /// <param name="GroupID"></param>
        [Obsolete]
        public void DeleteGroup(Guid GroupID)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns all standards in a given group
        /// </summary>
        /// <param name="GroupID">Standards group acting as filter</param>
        /// <returns>List of objects</returns>
        [Obsolete]
        public ZALDETIAArrayList3 GetAllStandards(Guid GroupID)
        {
            return new StandardList();
        }

        /// <summary>
        /// Returns entire standards serialization as it exists in database
        /// </summary>
        /// <param name="StandardID">Standard ID to return</param>
        /// <returns>Serialization as read from the database</returns>
        [Obsolete]
        public string GetStandardSerialization(Guid StandardID)
        {
            return string.Empty;
        }

        /// <summary>
        /// Deletes a given standard
        /// </summary>
        /// <param name="StandardID">Standard ID to delete</param>
        [Obsolete]
        public void DeleteStandard(Guid StandardID)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Adds new standard to be used at a later time
        /// </summary>
        /// <param name="StandardID">ID of standard to save</param>
        /// <param name="Name">Name of standard</param>
        /// <param name="Height">Height of standard</param>
        /// <param name="Width">Width of standard</param>
        /// <param name="StandardSerialization">Serialization of standards set</param>
        /// <param name="GroupID">Group standard belongs to</param>
        /// <returns>Return new standard ID that was saved</returns>
        [Obsolete]
        public Guid AddStandard(Guid StandardID, string Name, float Height, float Width, string StandardSerialization
            , Guid GroupID)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns a dataset of window set standards that have been saved.
        /// </summary>
        /// <param name="WindowSetID">The window set ID of the standards to find.</param>
        /// <param name="NumberWide">Indicates if to pull only multi-window standards or single window standards</param>
        /// <returns>A dataset of standards saved for the window set.</returns>
        [Obsolete]
        public DataSet GetWindowSetStandards(int WindowSetID, int NumberWide)
        {
            return new DataSet();
        }

        /// <summary>
        /// Renames an existing window set standard.
        /// </summary>
        /// <param name="StandardID">The standard ID to rename.</param>
        /// <param name="Name">The name to change to.</param>
        public void RenameWindowSetStandard(Guid StandardID, string Name)
        {
            // The command builder creates the UPDATE from the key schema that AddWithKey loads, so
            // the table needs a primary key. If no row matches, Update has nothing to send and the
            // call does nothing.
            lock (m_sLocker)
            {
                string strSQL = "Select * from windowsetstandards where standardid = @StandardID";
                DataSet ds;

                using (SqlConnection conn = GetSQLConnection())
                {
                    SqlCommand oSelectCommand = new SqlCommand(strSQL, conn) { CommandType = CommandType.Text };
                    oSelectCommand.Parameters.AddWithValue("@StandardID", StandardID);
                    SqlDataAdapter oDataAdapter = new SqlDataAdapter(oSelectCommand);
                    ds = new DataSet();

                    SqlCommandBuilder oCommandBuilder = new SqlCommandBuilder(oDataAdapter);
                    oDataAdapter.MissingSchemaAction = MissingSchemaAction.AddWithKey;
                    oDataAdapter.Fill(ds, "WindowsetStandards");
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        //we found a record
                        ds.Tables[0].Rows[0]["Name"] = Name;
                    }

                    oDataAdapter.Update(ds, "WindowsetStandards");
                }
            }
        }

        /// <summary>
        /// Renames an existing window about a given standard.
        /// </summary>
        /// <param name="StandardID">The standard ID to rename.</param>
        /// <param name="Name">The name to change to.</param>
        public void RenameWindowStandard(Guid StandardID, string Name)
        {
            lock (m_sLocker)
            {
                string strSQL = "Select * from windowstandards with (NOLOCK)  where standardid = @StandardID";
                DataSet ds;

                using (SqlConnection conn = GetSQLConnection())
                {
                    SqlCommand oSelectCommand = new SqlCommand(strSQL, conn) { CommandType = CommandType.Text };
                    oSelectCommand.Parameters.AddWithValue("@StandardID", StandardID);
                    SqlDataAdapter oDataAdapter = new SqlDataAdapter(oSelectCommand);
                    ds = new DataSet();

                    SqlCommandBuilder oCommandBuilder = new SqlCommandBuilder(oDataAdapter);
                    oDataAdapter.MissingSchemaAction = MissingSchemaAction.AddWithKey;
                    oDataAdapter.Fill(ds, "WindowStandards");
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        //we found a record
                        ds.Tables[0].Rows[0]["Name"] = Name;
                    }

                    oDataAdapter.Update(ds, "WindowStandards");
                }
            }
        }

        /// <summary>
        /// Adds a new EDI Windowset.
        /// </summary>
        /// <param name="ID">The ID of the window set.</param>
        /// <param name="Desc">The description of the EDI Windowset.</param>
        /// <param name="Serialization">The serialized XML.</param>
        /// <param name="WSID">The windowset ID.</param>
        /// <param name="EDICode">The EDI code.</param>
        /// <param name="IntegrationDBConnectionString">The Integration database Connection string.</param>
        /// <param name="CustomerItemNumber">The Customer Item number.</param>
        /// <param name="ConfiguratorVersion">The configurator Version GUID</param>
        /// <returns>The new EDI ID.</returns>
        public Guid AddEDIWindowset(Guid ID, string Desc, string Serialization, int WSID, string EDICode,
            string IntegrationDBConnectionString, string CustomerItemNumber, Guid ConfiguratorVersion)
        {
            lock (m_sLocker)
            {
                string strSQL = "Select * from ParadigmEDI  with (NOLOCK) where id = @ID";
                SqlConnection conn;
                DataSet ds;
                DataRow dr;

                // This connects to the integration database given by the caller, not the main one.
                // The connection is not in a using block, so an exception before Close leaves it
                // open.
                conn = new SqlConnection(IntegrationDBConnectionString);
                conn.Open();

                SqlCommand oSelectCommand = new SqlCommand(strSQL, conn) { CommandType = CommandType.Text };
                oSelectCommand.Parameters.AddWithValue("@ID", ID);
                SqlDataAdapter oDataAdapter = new SqlDataAdapter(oSelectCommand);
                ds = new DataSet();

                bool bFound = false;

                SqlCommandBuilder oCommandBuilder = new SqlCommandBuilder(oDataAdapter);
                oDataAdapter.MissingSchemaAction = MissingSchemaAction.AddWithKey;
                oDataAdapter.Fill(ds, "ParadigmEDI");
                // This is an upsert. An existing row keeps its ID. A new row gets a fresh Guid
                // instead of the ID passed in, so callers have to use the returned ID.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    //we found a record
                    dr = ds.Tables[0].Rows[0];
                    bFound = true;
                }
                else
                {
                    //we didn't find one so create a new one
                    dr = ds.Tables[0].NewRow();
                    bFound = false;
                }

                dr["Description"] = Desc;
                dr["XML"] = Serialization;
                dr["WSID"] = WSID;
                dr["EDICode"] = EDICode;
                dr["CustomerItemNum"] = CustomerItemNumber;
                dr["ConfiguratorVersion"] = ConfiguratorVersion;

                if (!bFound)
                {
                    dr["ID"] = Guid.NewGuid();
                    ds.Tables[0].Rows.Add(dr);
                }

                oDataAdapter.Update(ds, "ParadigmEDI");
                conn.Close();

                return (Guid)dr["ID"];
            }
        }

        /// <summary>
        /// Adds a new window set standard to the database
        /// </summary>
        /// <param name="StandardID">ID of standard</param>
        /// <param name="Name">Name of standard</param>
        /// <param name="Height">Height of standard</param>
        /// <param name="Width">Width of standard</param>
        /// <param name="Serialization">Serialization of standard</param>
        /// <param name="HashValue">Hash value of standard</param>
        /// <param name="WSID">Window set ID standard belongs to</param>
        /// <param name="NumberWide">Number of windows wide</param>
        public Guid AddWindowSetStandard(Guid StandardID, string Name, float Height, float Width,
            string Serialization, int HashValue, int WSID, int NumberWide)
        {
            lock (m_sLocker)
            {
                string strSQL;
                DataSet ds;
                DataRow dr;

                strSQL = "Select * from windowsetstandards with (NOLOCK)  where standardid = @StandardID";

                using (SqlConnection conn = GetSQLConnection())
                {
                    SqlCommand oSelectCommand = new SqlCommand(strSQL, conn) { CommandType = CommandType.Text };
                    oSelectCommand.Parameters.AddWithValue("@StandardID", StandardID);
                    SqlDataAdapter oDataAdapter = new SqlDataAdapter(oSelectCommand);
                    ds = new DataSet();

                    bool bFound = false;

                    SqlCommandBuilder oCommandBuilder = new SqlCommandBuilder(oDataAdapter);
                    oDataAdapter.MissingSchemaAction = MissingSchemaAction.AddWithKey;
                    oDataAdapter.Fill(ds, "WindowsetStandards");
                    // The same upsert rule applies here: a new standard is given a new StandardID,
                    // not the one the caller passed.
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        //we found a record
                        dr = ds.Tables[0].Rows[0];
                        bFound = true;
                    }
                    else
                    {
                        //we didn't find one so create a new one
                        dr = ds.Tables[0].NewRow();
                    }

                    //now we will fill in the data
                    dr["Name"] = Name;
                    dr["Width"] = Width;
                    dr["Height"] = Height;
                    dr["XML"] = Serialization;
                    dr["WSID"] = WSID;

                    dr["HashValue"] = HashValue;
                    dr["NumberWide"] = NumberWide;
                    // Every save makes the standard visible in the configurator again, even when
                    // the existing row was hidden.
                    dr["VisibleInConfigurator"] = 1;
                    if (!bFound)
                    {
                        dr["StandardID"] = Guid.NewGuid();
                        ds.Tables[0].Rows.Add(dr);
                    }

                    oDataAdapter.Update(ds, "WindowSetStandards");
                }

                return (Guid)dr["StandardID"];
            }
        }

        /// <summary>
        /// Adds a new window standard to the database
        /// </summary>
        /// <param name="StandardID">ID of standard</param>
        /// <param name="Name">Name of standard</param>
        /// <param name="Height">Height of standard</param>
        /// <param name="Width">Width of standard</param>
        /// <param name="Serialization">Serialization of standard</param>
        /// <param name="HashValue">Hash value of standard</param>
        /// <param name="WID">Window ID standard belongs to</param>
        /// <param name="WSID">Window set ID standard belongs to</param>
        /// <param name="GroupID">Group ID standard will belong to</param>
        public Guid AddWindowStandard(Guid StandardID, string Name, float Height, float Width,
            string Serialization, int HashValue, int WID, int WSID, Guid GroupID)
        {
            lock (m_sLocker)
            {
                string strSQL;
                DataSet ds;
                DataRow dr;

                strSQL = "Select * from windowstandards with (NOLOCK)  where standardid = @StandardID";

                using (SqlConnection conn = GetSQLConnection())
                {
                    SqlCommand oSelectCommand = new SqlCommand(strSQL, conn) { CommandType = CommandType.Text };
                    oSelectCommand.Parameters.AddWithValue("@StandardID", StandardID);
                    SqlDataAdapter oDataAdapter = new SqlDataAdapter(oSelectCommand);
                    ds = new DataSet();

                    bool bFound = false;

                    SqlCommandBuilder oCommandBuilder = new SqlCommandBuilder(oDataAdapter);
                    oDataAdapter.MissingSchemaAction = MissingSchemaAction.AddWithKey;
                    oDataAdapter.Fill(ds, "WindowStandards");
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        //we found a record
                        dr = ds.Tables[0].Rows[0];
                        bFound = true;
                    }
                    else
                    {
                        //we didn't find one so create a new one
                        dr = ds.Tables[0].NewRow();
                    }

                    //now we will fill in the data
                    dr["Name"] = Name;
                    dr["Width"] = Width;
                    dr["Height"] = Height;
                    dr["XML"] = Serialization;
                    dr["WID"] = WID;
                    dr["WSID"] = WSID;

                    dr["HashValue"] = HashValue;
                    dr["GroupID"] = GroupID;
                    if (!bFound)
                    {
                        dr["StandardID"] = Guid.NewGuid();
                        ds.Tables[0].Rows.Add(dr);
                    }

                    oDataAdapter.Update(ds, "WindowStandards");
                }

                return (Guid)dr["StandardID"];
            }
        }

        /// <summary>
        /// Updates an existing window set standard
        /// </summary>
        /// <param name="StandardID">ID of standard</param>
        /// <param name="Name">Name of standard</param>
        /// <param name="Height">Height of standard</param>
        /// <param name="Width">Width of standard</param>
        /// <param name="Serialization">Serialization of standard</param>
        /// <param name="HashValue">Hash value of standard</param>
        /// <param name="WSID">Window set ID standard belongs to</param>
        /// <param name="NumberWide">Number of windows wide</param>
        public Guid EditWindowSetStandard(Guid StandardID, string Name, float Height, float Width,
            string Serialization, int HashValue, int WSID, int NumberWide)
        {
            lock (m_sLocker)
            {
                // An edit is the same as an add. If the standard no longer exists, a new one is
                // created with a new ID.
                return AddWindowSetStandard(StandardID, Name, Height, Width, Serialization, HashValue, WSID, NumberWide);
            }
        }

        /// <summary>
        /// Updates an existing window standard
        /// </summary>
        /// <param name="StandardID">ID of standard</param>
        /// <param name="Name">Name of standard</param>
        /// <param name="Height">Height of standard</param>
        /// <param name="Width">Width of standard</param>
        /// <param name="Serialization">Serialization of standard</param>
        /// <param name="HashValue">Hash value of standard</param>
        /// <param name="WID">Window ID standard belongs to</param>
        /// <param name="WSID">Window set ID standard belongs to</param>
        /// <param name="GroupID">Group ID standard will belong to</param>
        public Guid EditWindowStandard(Guid StandardID, string Name, float Height, float Width,
            string Serialization, int HashValue, int WID, int WSID, Guid GroupID)
        {
            lock (m_sLocker)
            {
                // An edit is the same as an add. If the standard is missing, a new row is inserted
                // under a new StandardID. The lock is taken again inside, which works because C#
                // locks are re-entrant.
                return AddWindowStandard(StandardID, Name, Height, Width, Serialization, HashValue, WID, WSID, GroupID);
            }
        }
        #endregion
    }
}
