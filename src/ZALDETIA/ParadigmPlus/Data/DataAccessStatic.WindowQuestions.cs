/*
 * Reads window and window-set configuration from the product database over a caller-supplied
 * ADO.NET connection, for a given database schema version. Two methods build SQL text at run time
 * to find matching WindowSetIDs: one from lists of filter values, the other from a set of
 * attribute records. The question loaders read rows into Question and QuestionGroup objects, then
 * attach answers and default answers. The AddInfoLinks and AddInfoLinksSelect helpers work as a
 * pair: the select helper emits column aliases and the fill helpers read those same names back.
 * Remote mode adds NOLOCK hints, uses stored procedures and reads matching-level columns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using ZALDETIA.CommonLibrary;

namespace ZALDETIA.ParadigmPlus.Data
{
    internal static partial class DataAccessStatic
    {
        #region FiltersAndTableManager

        /// <summary>
        /// Returns the WindowSetIDs that match every non-empty filter list, ANDed together. Within
        /// one list the values are ORed through an IN list. Null or empty lists add no condition,
        /// so with all five lists empty the query returns every row of Windowsets.
        /// </summary>
        internal static List<int> GetWindowSetIDsForTemplateInfo(IDbConnection Connection, bool RemoteMode, DBSchemaVersions SchemaVersion, List<ProductTypes> ProductTypes, List<WindowTypes> Shapes, List<ProductConfigurations> ProductConfigurations, List<ProductTypes> BaseProductTypes, List<int> Series)
        {
            var returnValue = new List<int>();
            // Schemas below version 6 run no query, and the method returns an empty list.
            if ((int)SchemaVersion >= 6)
            {
                string getWindowSetIDsQ = "SELECT WindowSetID FROM Windowsets ";
                // In remote mode the SQL Server table hint NOLOCK lets this read run without
                // taking shared locks, so it can see uncommitted rows.
                if (RemoteMode) getWindowSetIDsQ += "WITH (NOLOCK) ";
                // Despite its name, this flag is true once a WHERE has been written. Each later
                // filter then writes AND instead. For example, ProductTypes {x} and Series {3}
                // give "WHERE ProductTypeID IN (x) AND SeriesID IN (3) ".
                bool firstWhereClause = false;
                if (ProductTypes != null && ProductTypes.Count > 0)
                {
                    if (firstWhereClause)
                        getWindowSetIDsQ += "AND ";
                    else
                    {
                        getWindowSetIDsQ += "WHERE ";
                        firstWhereClause = true;
                    }
                    bool firstProductType = false;
                    // Builds a comma-separated IN list, with the comma written before every value
                    // except the first.
                    getWindowSetIDsQ += "ProductTypeID IN (";
                    foreach (ProductTypes pt in ProductTypes)
                    {
                        if (firstProductType)
                            getWindowSetIDsQ += ",";
                        else
                            firstProductType = true;
                        // Convert.ToInt32 on an enum value gives its underlying integer, which is
                        // what the ID columns hold.
                        getWindowSetIDsQ += Convert.ToInt32(pt).ToString();
                    }
                    getWindowSetIDsQ += ") ";
                }
                if (Shapes != null && Shapes.Count > 0)
                {
                    if (firstWhereClause)
                        getWindowSetIDsQ += "AND ";
                    else
                    {
                        getWindowSetIDsQ += "WHERE ";
                        firstWhereClause = true;
                    }
                    bool firstShape = false;
                    getWindowSetIDsQ += "ShapeID IN (";
                    foreach (WindowTypes gw in Shapes)
                    {
                        if (firstShape)
                            getWindowSetIDsQ += ",";
                        else
                            firstShape = true;
                        getWindowSetIDsQ += Convert.ToInt32(gw).ToString();
                    }
                    getWindowSetIDsQ += ") ";
                }
                // The configuration clause is wrapped in its own parentheses, so an added "IS NULL
                // OR" stays inside this filter and cannot change how the other AND terms apply.
                if (ProductConfigurations != null && ProductConfigurations.Count > 0)
                {
                    if (firstWhereClause)
                        getWindowSetIDsQ += "AND ";
                    else
                    {
                        getWindowSetIDsQ += "WHERE ";
                        firstWhereClause = true;
                    }
                    getWindowSetIDsQ += "(";
                    // When the list holds the NULL member, rows with no configuration also match.
                    // The NULL member's own integer still goes into the IN list below.
                    if (ProductConfigurations.Contains(global::ZALDETIA.ParadigmPlus.ProductConfigurations.NULL))
                        getWindowSetIDsQ += "ProductConfigurationID IS NULL OR ";
                    bool firstProductConfig = false;
                    getWindowSetIDsQ += "ProductConfigurationID IN (";
                    foreach (ProductConfigurations pc in ProductConfigurations)
                    {
                        if (firstProductConfig)
                            getWindowSetIDsQ += ",";
                        else
                            firstProductConfig = true;
                        getWindowSetIDsQ += Convert.ToInt32(pc).ToString();
                    }
                    getWindowSetIDsQ += ")) ";
                }
                if (BaseProductTypes != null && BaseProductTypes.Count > 0)
                {
                    if (firstWhereClause)
                        getWindowSetIDsQ += "AND ";
                    else
                    {
                        getWindowSetIDsQ += "WHERE ";
                        firstWhereClause = true;
                    }
                    bool firstBaseProductType = false;
                    getWindowSetIDsQ += "BaseProductTypeID IN (";
                    foreach (ProductTypes pt in BaseProductTypes)
                    {
                        if (firstBaseProductType)
                            getWindowSetIDsQ += ",";
                        else
                            firstBaseProductType = true;
                        getWindowSetIDsQ += Convert.ToInt32(pt).ToString();
                    }
                    getWindowSetIDsQ += ") ";
                }
                // Series values are plain integers and are written as they are, without enum
                // conversion.
                if (Series != null && Series.Count > 0)
                {
                    if (firstWhereClause)
                        getWindowSetIDsQ += "AND ";
                    else
                    {
                        getWindowSetIDsQ += "WHERE ";
                        firstWhereClause = true;
                    }
                    bool firstSeries = false;
                    getWindowSetIDsQ += "SeriesID IN (";
                    foreach (int s in Series)
                    {
                        if (firstSeries)
                            getWindowSetIDsQ += ",";
                        else
                            firstSeries = true;
                        getWindowSetIDsQ += s.ToString();
                    }
                    getWindowSetIDsQ += ") ";
                }
                // The connection must already be open for ExecuteReader. The first column of each
                // row is read as the ID.
                using (IDbCommand cmd = Connection.CreateCommand())
                {
                    cmd.CommandText = getWindowSetIDsQ;
                    using (IDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                            returnValue.Add(Convert.ToInt32(reader[0]));
                    }
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Returns the WindowSetIDs matching any of the given records. Each record is an AND of its
        /// set fields, and the records are ORed together. Schemas below version 6 return an empty
        /// list without a query.
        /// </summary>
        internal static List<int> GetWindowSetIDsForPKAttributeRecords(IDbConnection pplusConnection, bool remoteMode, DBSchemaVersions schemaVersion, HashSet<WBCProductTypeToPKAttributeRecord> pkAttributes)
        {
            var returnValue = new List<int>();
            if ((int)schemaVersion >= 6)
            {
                var getWindowSetIDs = new StringBuilder();
                getWindowSetIDs.Append("SELECT WindowSetID FROM Windowsets ");
                if (remoteMode) getWindowSetIDs.Append("WITH (NOLOCK) ");
                // "WHERE 1=0" matches nothing, so every record can be added as " OR (...)" without
                // tracking which one is first. An empty set returns no IDs.
                getWindowSetIDs.AppendLine("WHERE 1=0 ");
                foreach (WBCProductTypeToPKAttributeRecord pkid in pkAttributes)
                {
                    var whereClause = new StringBuilder();
                    bool needAnd = false;
                    // Each record builds its own parenthesised group. needAnd records whether any
                    // field has been written yet, which controls both the joining AND and whether
                    // the group is kept.
                    whereClause.Append(" OR (");
                    if (pkid.BasePKProductTypeID != null)
                    {
                        whereClause.Append("BaseProductTypeID = " + pkid.BasePKProductTypeID);
                        needAnd = true;
                    }
                    if (pkid.PKProductTypeID != null)
                    {
                        if (needAnd)
                            whereClause.Append(" AND ");
                        whereClause.Append("ProductTypeID = " + pkid.PKProductTypeID.Value);
                        needAnd = true;
                    }
                    if (pkid.ProductConfigurationID != null)
                    {
                        if (needAnd)
                            whereClause.Append(" AND ");
                        whereClause.Append("(");
                        // A configuration ID of 0 also matches rows whose ProductConfigurationID
                        // is NULL. For example, 0 gives "(ProductConfigurationID IS NULL OR
                        // ProductConfigurationID = 0)".
                        if (pkid.ProductConfigurationID == 0)
                            whereClause.Append("ProductConfigurationID IS NULL OR ");
                        whereClause.Append("ProductConfigurationID = " + pkid.ProductConfigurationID.Value + ")");
                        needAnd = true;
                    }
                    if (pkid.ShapeID != null)
                    {
                        if (needAnd)
                            whereClause.Append(" AND ");
                        whereClause.Append("ShapeID ");
                        // With ShapeIsExclusion the record matches every shape except the given
                        // one. For example, ShapeID 5 excluded with base type 2 gives " OR
                        // (BaseProductTypeID = 2 AND ShapeID <>5)".
                        if (pkid.ShapeIsExclusion)
                            whereClause.Append("<>");
                        else
                            whereClause.Append("=");
                        whereClause.Append(pkid.ShapeID.Value);
                        needAnd = true;
                    }
                    whereClause.Append(")");
                    // A record with no fields set would produce " OR ()", which is invalid SQL.
                    // Such records are dropped, so they match nothing and leave the query valid.
                    if (needAnd)
                        getWindowSetIDs.AppendLine(whereClause.ToString());
                }
                using (IDbCommand cmd = pplusConnection.CreateCommand())
                {
                    cmd.CommandText = getWindowSetIDs.ToString();
                    using (IDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                            returnValue.Add(Convert.ToInt32(reader[0]));
                    }
                }
            }
            return returnValue;
        }
        #endregion

        #region +GetPProductQuestions

        /// <summary>
        /// Fills window.QuestionGroups with its groups and questions, in group order and then
        /// question order. It then loads the answers for all of them and applies default answers.
        /// Columns are added to the select list only for schema versions that have them, and the
        /// reader checks the same versions before it reads those columns.
        /// </summary>
        internal static void LoadWindowQuestions(AWindow window, IDbConnection Connection, DBSchemaVersions SchemaVersion, bool EnableTranslator, Translator Translator, bool RemoteMode, ParadigmPlusAppConfig AppConfig)
        {
            // questions.* brings in every question column. Later reads such as ExcludeFromHash,
            // PreserveOnTransform and the question's own InfoLink columns rely on it.
            string selectQuestionsQuery = "SELECT questions.*, questiongroups.groupname, QuestionGroups.backendname as groupbackendname, WindowsToQuestions.DefinesStandard, QuestionGroups.GroupOrder, DefaultAnswer";
            if ((int)SchemaVersion >= 15)
                selectQuestionsQuery += ", QuestionGroups.DefaultExpandedState";
            if (RemoteMode && (int)SchemaVersion >= 24)
                selectQuestionsQuery += ", BML.MatchingLevel ";
            // The group's info-link columns get aliases with a QuestionGroup prefix. Without them
            // their names would clash with the same-named columns from questions.*, which are read
            // further down for each question.
            if ((int)SchemaVersion >= 48)
                selectQuestionsQuery += ", QuestionGroups.InfoLinkURL as QuestionGroupInfoLinkURL, QuestionGroups.InfoLinkIconURL as QuestionGroupInfoLinkIconURL, QuestionGroups.InfoLinkToolTipMessage as QuestionGroupInfoLinkToolTipMessage";
            selectQuestionsQuery += " FROM (QuestionGroups";
            if (RemoteMode) selectQuestionsQuery += " WITH (NOLOCK)";
            selectQuestionsQuery += " INNER JOIN Questions";
            if (RemoteMode) selectQuestionsQuery += " WITH (NOLOCK)";
            selectQuestionsQuery += " ON QuestionGroups.GroupID = Questions.GroupID) INNER JOIN WindowsToQuestions";
            if (RemoteMode) selectQuestionsQuery += " WITH (NOLOCK)";
            selectQuestionsQuery += " ON Questions.QuestionID = WindowsToQuestions.QuestionID";
            // A LEFT OUTER JOIN keeps questions that have no matching level, and the MatchingLevel
            // column is then NULL for them. This join and its column exist only in remote mode on
            // schema 24 or later, and the reader checks the same condition.
            if (RemoteMode && (int)SchemaVersion >= 24)
                selectQuestionsQuery += " LEFT OUTER JOIN dbo.BoneyardMatchingLevels BML WITH (NOLOCK) ON BML.BoneyardMatchingLevelID = Questions.BoneyardMatchingLevelID ";
            // The window ID is passed as a typed Int32 parameter rather than written into the SQL
            // text.
            selectQuestionsQuery += " WHERE windowstoquestions.WindowID = @WindowID";
            // This ordering is what keeps each group's rows together. The loop below starts a new
            // group whenever GroupID changes, so unsorted rows would split one group into several
            // QuestionGroup objects.
            selectQuestionsQuery += " ORDER BY GroupOrder, Questions.GroupID, QuestionOrder";
            using (IDbCommand cmd = Connection.CreateCommand())
            {
                cmd.CommandText = selectQuestionsQuery;
                cmd.CommandType = CommandType.Text;
                IDbDataParameter param = cmd.CreateParameter();
                param.ParameterName = "@WindowID";
                param.DbType = DbType.Int32;
                param.Value = window.WID;
                cmd.Parameters.Add(param);
                // Holds the group that the current rows belong to. It carries over from row to row
                // and is reset only when GroupID changes.
                QuestionGroup curGroup = null;
                using (IDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        Guid thisGroupID = new Guid(reader["GroupID"].ToString());
                        // The first row always creates a group, so curGroup is never null when the
                        // question is added at the end of the loop.
                        if (curGroup == null || thisGroupID != curGroup.ID)
                        {
                            curGroup = new QuestionGroup();
                            curGroup.ID = thisGroupID;
                            curGroup.Name = Translate(reader["GroupName"].ToString(), TranslationTables.QuestionGroup, curGroup.ID.ToString(), "GroupName", EnableTranslator, Translator);
                            // This is a direct cast, so a NULL backend name throws here. It is not
                            // mapped to an empty string.
                            curGroup.BackendName = (string)reader["groupbackendname"];
                            curGroup.GroupOrder = Convert.ToInt32(reader["GroupOrder"]);
                            // A group with no stored expanded state keeps whatever CurrentState a
                            // new QuestionGroup starts with.
                            if ((int)SchemaVersion >= 15 && reader["DefaultExpandedState"] != DBNull.Value)
                                curGroup.CurrentState = (ExpandedState)Convert.ToInt32(reader["DefaultExpandedState"]);
                            if ((int)SchemaVersion >= 48)
                            {
                                if (reader["QuestionGroupInfoLinkURL"] != DBNull.Value)
                                    curGroup.InfoLinkURL = Translate(reader["QuestionGroupInfoLinkURL"].ToString(), TranslationTables.QuestionGroup, thisGroupID.ToString(), "InfoLinkURL", EnableTranslator, Translator);
                                if (reader["QuestionGroupInfoLinkIconURL"] != DBNull.Value)
                                    curGroup.InfoLinkIconURL = Translate(reader["QuestionGroupInfoLinkIconURL"].ToString(), TranslationTables.QuestionGroup, thisGroupID.ToString(), "InfoLinkIconURL", EnableTranslator, Translator);
                                if (reader["QuestionGroupInfoLinkToolTipMessage"] != DBNull.Value)
                                    curGroup.InfoLinkToolTipMessage = Translate(reader["QuestionGroupInfoLinkToolTipMessage"].ToString(), TranslationTables.QuestionGroup, thisGroupID.ToString(), "InfoLinkToolTipMessage", EnableTranslator, Translator);
                            }
                            window.QuestionGroups.Add(curGroup);
                        }
                        Question question = new Question();
                        // Flag columns are converted to an integer first, so any nonzero value
                        // reads as true. For example, 2 becomes true.
                        question.CausesRedraw = Convert.ToBoolean(Convert.ToInt32(reader["CausesRedraw"]));
                        question.QuestionID = new Guid(reader["QuestionID"].ToString());
                        question.QuestionType = (QuestionTypes)Convert.ToInt32(reader["QuestionType"]);
                        question.UOMConversion = Convert.ToBoolean(Convert.ToInt32(reader["uomConversion"]));
                        // The same value goes into Visible and DefaultVisible. Later changes to
                        // Visible can then be compared with, or reset to, the value loaded from
                        // the database.
                        bool tempVisible = Convert.ToBoolean(Convert.ToInt32(reader["Visible"]));
                        question.Visible = tempVisible;
                        question.DefaultVisible = tempVisible;
                        question.BackendName = (string)reader["BackendName"];
                        question.CommonLogicValue = (CommonLogicValues)Convert.ToInt32(reader["CommonLogicValue"]);
                        question.DeletesGlass = Convert.ToBoolean(Convert.ToInt32(reader["DeleteGlass"]));
                        question.QuestionOrder = Convert.ToInt32(reader["QuestionOrder"]);
                        // Only exactly 1 counts as a standard-defining question. A value such as 2
                        // reads as false here, unlike the other flags.
                        question.DefinesStandard = Convert.ToInt32(reader["DefinesStandard"]) == 1;
                        question.DisplayName = Translate(reader["DisplayName"].ToString(), TranslationTables.Question, question.QuestionID.ToString(), "DisplayName", EnableTranslator, Translator);
                        object o = reader["DefaultAnswer"];
                        if (o != DBNull.Value)
                            question.DefaultAnswer = Convert.ToString(o);
                        if ((int)SchemaVersion >= 48)
                        {
                            o = reader["InfoLinkURL"];
                            if (o != DBNull.Value)
                                question.InfoLinkURL = Translate(o.ToString(), TranslationTables.Question, question.QuestionID.ToString(), "InfoLinkURL", EnableTranslator, Translator);
                            o = reader["InfoLinkIconURL"];
                            if (o != DBNull.Value)
                                question.InfoLinkIconURL = Translate(o.ToString(), TranslationTables.Question, question.QuestionID.ToString(), "InfoLinkIconURL", EnableTranslator, Translator);
                            o = reader["InfoLinkToolTipMessage"];
                            // The question's tooltip column is stored in MarketingText. Group
                            // tooltips above go into InfoLinkToolTipMessage instead.
                            if (o != DBNull.Value)
                                question.MarketingText = Translate(o.ToString(), TranslationTables.Question, question.QuestionID.ToString(), "InfoLinkToolTipMessage", EnableTranslator, Translator);
                        }
                        // If reading ExcludeFromHash throws, for example because the result has no
                        // such column, the exception is discarded. The question then keeps its
                        // default value.
                        try
                        {
                            o = reader["ExcludeFromHash"];
                            if (o != DBNull.Value)
                                question.ExcludeFromHash = Convert.ToBoolean(Convert.ToInt32(o));
                        }
                        catch { }
                        if ((int)SchemaVersion >= 3)
                        {
                            o = reader["IncludeInAttributeDisplay"];
                            if (o != DBNull.Value)
                                question.IncludeInAttributeDisplay = Convert.ToBoolean(o);
                        }
                        if ((int)SchemaVersion >= 33)
                        {
                            o = reader["ConsistencyCheck"];
                            if (o != DBNull.Value)
                                question.CheckConsistency = Convert.ToBoolean(o);

                            o = reader["ConsistencyCheckLockedForExternal"];
                            if (o != DBNull.Value)
                                question.InconsistencyCheckLocked = Convert.ToBoolean(o);
                        }
                        if ((int)SchemaVersion >= 6)
                        {
                            o = reader["PreserveOnTransform"];
                            // Any positive value turns the flag on. Zero or a negative value
                            // leaves it false.
                            if (o != DBNull.Value)
                                question.PreserveOnTransform = Convert.ToInt32(o) > 0;
                        }
                        try
                        {
                            if (reader["UnansweredStopType"] != DBNull.Value)
                                question.UnansweredStopType = (StopTypeEnum)Convert.ToInt32(reader["UnansweredStopType"]);
                        }
                        catch { }
                        if ((int)SchemaVersion >= 10 && reader["RequireAllUnitsInWindowSetSelected"] != DBNull.Value)
                            question.RequireAllUnitsInWindowSetSelected = Convert.ToBoolean(reader["RequireAllUnitsInWindowSetSelected"]);
                        // This must match the condition that added the BML join and its columns.
                        // Reading MatchingLevel without the join would fail.
                        if (RemoteMode && (int)SchemaVersion >= 24)
                        {
                            if (reader["BoneyardMatchingLevelID"] != DBNull.Value)
                                question.BoneyardMatchingLevelID = Convert.ToInt32(reader["BoneyardMatchingLevelID"].ToString());
                            if (reader["MatchingLevel"] != DBNull.Value)
                                question.BoneyardMatchingLevel = Convert.ToInt32(reader["MatchingLevel"].ToString());
                        }
                        if ((int)SchemaVersion >= 66 && reader["AllowDrawingPreview"] != DBNull.Value)
                            question.AllowDrawingPreview = Convert.ToBoolean(reader["AllowDrawingPreview"]);
                        // The question goes into the group that is current for this row, so the
                        // row order decides which group it joins.
                        curGroup.Questions.Add(question);
                    }
                }
            }
            // Answers are loaded only after the reader above has been disposed, so the next query
            // does not run while this one's reader is still open on the same connection.
            LoadWindowQuestionAnswers(window, Connection, SchemaVersion, EnableTranslator, Translator, RemoteMode);
            // Default answers are set across all of the window's groups, using the configuration
            // held on the window itself.
            SetDefaultAnswer(window.QuestionGroups, window.ParadigmPlusAppConfig);
        }

        /// <summary>
        /// The shorter AddInfoLinks overloads only fill in an empty prefix or suffix and pass the
        /// call on to the full version.
        /// </summary>
        public static void AddInfoLinks(IInfoLinkEntity item, IDataReader oMyReader, TranslationTables translationTables, string id, bool EnableTranslator, Translator Translator)
        {
            AddInfoLinks("", item, oMyReader, translationTables, id, EnableTranslator, Translator);
        }

        public static void AddInfoLinks(string sPrefix, IInfoLinkEntity item, IDataReader oMyReader, TranslationTables translationTables, string id, bool EnableTranslator, Translator Translator)
        {
            AddInfoLinks(sPrefix, item, oMyReader, "", translationTables, id, EnableTranslator, Translator);
        }

        /// <summary>
        /// Reads the three columns named prefix + field + suffix. The prefix is joined without a
        /// dot, which matches the aliases from AddInfoLinksSelect. A NULL column becomes an empty
        /// string through ToString before it is translated, unlike LoadWindowQuestions, which skips
        /// NULL columns.
        /// </summary>
        public static void AddInfoLinks(string sPrefix, IInfoLinkEntity item, IDataReader oMyReader, string sSuffix, TranslationTables translationTables, string id, bool EnableTranslator, Translator Translator)
        {
            try
            {
                item.InfoLinkURL = Translate(oMyReader[sPrefix + "InfoLinkURL" + sSuffix].ToString(), translationTables, id, "InfoLinkURL", EnableTranslator, Translator);
                item.InfoLinkToolTipMessage = Translate(oMyReader[sPrefix + "InfoLinkToolTipMessage" + sSuffix].ToString(), translationTables, id, "InfoLinkToolTipMessage", EnableTranslator, Translator);
                item.InfoLinkIconURL = Translate(oMyReader[sPrefix + "InfoLinkIconURL" + sSuffix].ToString(), translationTables, id, "InfoLinkIconURL", EnableTranslator, Translator);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The DataRow overloads follow the same naming rule, with the table name used as the
        /// column prefix.
        /// </summary>
        public static void AddInfoLinks(string sTableName, IInfoLinkEntity item, DataRow oDataRow, TranslationTables translationTables, string id, bool EnableTranslator, Translator Translator)
        {
            AddInfoLinks(sTableName, item, oDataRow, "", translationTables, id, EnableTranslator, Translator);
        }

        public static void AddInfoLinks(string sTableName, IInfoLinkEntity item, DataRow oDataRow, string sSuffix, TranslationTables translationTables, string id, bool EnableTranslator, Translator Translator)
        {
            try
            {
                item.InfoLinkURL = Translate(oDataRow[sTableName + "InfoLinkURL" + sSuffix].ToString(), translationTables, id, "InfoLinkURL", EnableTranslator, Translator);
                item.InfoLinkToolTipMessage = Translate(oDataRow[sTableName + "InfoLinkToolTipMessage" + sSuffix].ToString(), translationTables, id, "InfoLinkToolTipMessage", EnableTranslator, Translator);
                item.InfoLinkIconURL = Translate(oDataRow[sTableName + "InfoLinkIconURL" + sSuffix].ToString(), translationTables, id, "InfoLinkIconURL", EnableTranslator, Translator);
            }
            catch (Exception)
            {
                throw;
            }
        }

        private static string AddInfoLinksSelect()
        {
            return AddInfoLinksSelect("", "");
        }

        public static string AddInfoLinksSelect(string Prefix)
        {
            return AddInfoLinksSelect(Prefix, "");
        }

        /// <summary>
        /// Returns a fragment with a leading comma, meant to follow an existing select list. For
        /// example, Prefix "LayoutQuestions" with an empty suffix gives
        /// ",LayoutQuestions.InfolinkURL as LayoutQuestionsInfolinkURL,..." for all three columns.
        /// An empty Prefix leaves out both the table name and the dot.
        /// </summary>
        public static string AddInfoLinksSelect(string Prefix, string sSuffix)
        {
            string sSelect = "";
            sSelect += "," + Prefix + (!string.IsNullOrEmpty(Prefix) ? "." : "") + "InfolinkURL" + sSuffix + " as " + Prefix + "InfolinkURL" + sSuffix + ","
                        + Prefix + (!string.IsNullOrEmpty(Prefix) ? "." : "") + "InfolinkIconURL" + sSuffix + " as " + Prefix + "InfolinkIconURL" + sSuffix + ","
                        + Prefix + (!string.IsNullOrEmpty(Prefix) ? "." : "") + "InfoLinkToolTipMessage" + sSuffix + " as " + Prefix + "InfoLinkToolTipMessage" + sSuffix + " ";

            return sSelect;
        }

        /// <summary>
        /// Reads the layout questions attached to one window set, in QuestionOrder. It then fetches
        /// each question's answers and applies default answers. The returned list is flat and holds
        /// no groups.
        /// </summary>
        internal static QuestionList GetWindowSetLayoutQuestions(int WSID
    , DBSchemaVersions SchemaVersion
    , bool IsRemote, DataProviderType? LocalDataProviderType
    , bool EnableTranslator, Translator Translator
    , IDbConnection Connection
    , ParadigmPlusAppConfig AppConfig)
        {
            QuestionList layoutQuestions = new QuestionList();

            // DefaultAnswer comes from the link table, so the same layout question can have a
            // different default in each window set.
            string questionsQuery = "SELECT LayoutQuestions.QuestionID,LayoutQuestions.Visible,LayoutQuestions.DisplayName,LayoutQuestions.QuestionType,LayoutQuestions.uomConversion,LayoutQuestions.CallQuestionChangeLogic,LayoutQuestions.QuestionOrder,layoutquestions.layoutquestiontype,LayoutQuestions.backendname,LayOutQuestions.questionorder,WindowSetsToLayoutQuestions.DefaultAnswer";
            if ((int)SchemaVersion >= 3)
                questionsQuery += ",IncludeInAttributeDisplay";
            if ((int)SchemaVersion >= 33)
                questionsQuery += ",ConsistencyCheck,ConsistencyCheckLockedForExternal";
            if (IsRemote && (int)SchemaVersion >= 24)
                questionsQuery += ",LayoutQuestions.BoneyardMatchingLevelID,BML.MatchingLevel";
            // The info-link columns are aliased with the LayoutQuestions prefix, which is the name
            // that the AddInfoLinks call below reads.
            if ((int)SchemaVersion >= 66)
                questionsQuery += AddInfoLinksSelect("LayoutQuestions");
            questionsQuery += " FROM LayoutQuestions ";
            if (IsRemote) questionsQuery += "WITH (NOLOCK) ";
            questionsQuery += "INNER JOIN WindowSetsToLayoutQuestions ";
            if (IsRemote) questionsQuery += "WITH (NOLOCK) ";
            questionsQuery += "ON LayoutQuestions.QuestionID = WindowSetsToLayoutQuestions.QuestionID ";
            if (IsRemote && (int)SchemaVersion >= 24)
                questionsQuery += "LEFT OUTER JOIN BoneyardMatchingLevels BML WITH (NOLOCK) ON BML.BoneyardMatchingLevelID = LayoutQuestions.BoneyardMatchingLevelID ";
            // The window set is filtered through a typed parameter, and the rows are ordered by
            // the question's own order.
            questionsQuery += "WHERE WindowSetsToLayoutQuestions.WindowSetID = @WSID order by LayoutQuestions.QuestionOrder";
            using (IDbCommand cmd = Connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = questionsQuery;
                IDbDataParameter param = cmd.CreateParameter();
                param.ParameterName = "@WSID";
                param.DbType = DbType.Int32;
                param.Value = WSID;
                cmd.Parameters.Add(param);
                using (IDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // A question row missing QuestionID, QuestionType, uomConversion, Visible,
                        // LayoutQuestionType or BackendName fails here, because these columns are
                        // read without a NULL check.
                        Question question = new Question();
                        question.QuestionID = new Guid(reader["QuestionID"].ToString());
                        question.QuestionType = (QuestionTypes)Convert.ToInt32(reader["QuestionType"]);
                        question.UOMConversion = Convert.ToBoolean(Convert.ToInt32(reader["uomConversion"]));
                        question.DisplayName = Translate(reader["DisplayName"].ToString(), TranslationTables.LayoutQuestion, question.QuestionID.ToString(), "DisplayName", EnableTranslator, Translator);
                        bool tempVisible = Convert.ToBoolean(Convert.ToInt32(reader["Visible"]));
                        question.Visible = tempVisible;
                        question.DefaultVisible = tempVisible;
                        question.LayoutQuestionType = (LayoutQuestionTypes)Convert.ToInt32(reader["LayoutQuestionType"]);
                        question.BackendName = (string)reader["BackendName"];
                        if ((int)SchemaVersion >= 66)
                            AddInfoLinks("LayoutQuestions", question, reader, TranslationTables.LayoutQuestion, question.QuestionID.ToString(), EnableTranslator, Translator);

                        if ((int)SchemaVersion >= 3 && reader["IncludeInAttributeDisplay"] != DBNull.Value)
                            question.IncludeInAttributeDisplay = Convert.ToBoolean(reader["IncludeInAttributeDisplay"]);
                        if ((int)SchemaVersion >= 33)
                        {
                            if (reader["ConsistencyCheck"] != DBNull.Value)
                                question.CheckConsistency = Convert.ToBoolean(reader["ConsistencyCheck"]);
                            if (reader["ConsistencyCheckLockedForExternal"] != DBNull.Value)
                                question.InconsistencyCheckLocked = Convert.ToBoolean(reader["ConsistencyCheckLockedForExternal"]);
                        }
                        // Unlike LoadWindowQuestions, a NULL QuestionOrder is allowed here and
                        // leaves the default value in place.
                        if (reader["QuestionOrder"] != DBNull.Value)
                            question.QuestionOrder = Convert.ToInt32(reader["QuestionOrder"]);
                        if (IsRemote && (int)SchemaVersion >= 24)
                        {
                            if (reader["BoneyardMatchingLevelID"] != DBNull.Value)
                                question.BoneyardMatchingLevelID = Convert.ToInt32(reader["BoneyardMatchingLevelID"]);
                            if (reader["MatchingLevel"] != DBNull.Value)
                                question.BoneyardMatchingLevel = Convert.ToInt32(reader["MatchingLevel"]);
                        }
                        if (reader["DefaultAnswer"] != DBNull.Value)
                            question.DefaultAnswer = (string)reader["DefaultAnswer"];
                        layoutQuestions.Add(question);
                    }
                }
                // Answers are fetched with a separate query for each question, and only after the
                // reader is closed. For example, ten questions cost ten more queries on the same
                // connection.
                foreach (Question thisQuestion in layoutQuestions)
                {
                    thisQuestion.Answers = GetLayoutQuestionAnswers(WSID, thisQuestion
                        , Connection
                        , IsRemote
                        , LocalDataProviderType
                        , EnableTranslator, Translator
                        , SchemaVersion);
                }
                // Defaults are applied once all answers are attached, using the AppConfig passed
                // in.
                SetDefaultAnswer(layoutQuestions, AppConfig);
            }
            return layoutQuestions;
        }

        /// <summary>
        /// Returns the named numeric settings of a window set. Remote mode calls a stored
        /// procedure, and local mode runs a text query. Both read the same ID, Name and SysValue
        /// columns.
        /// </summary>
        internal static SystemSettingList GetWindowSetSystemSettings(int windowSetID, DBSchemaVersions schemaVersion, bool remote, IDbConnection connection)
        {
            SystemSettingList returnValue = new SystemSettingList();
            using (IDbCommand cmd = connection.CreateCommand())
            {
                // The @WSID parameter is added before the command type is chosen, and it serves
                // both the stored procedure and the text query.
                DBFactory.AddParameterInt32(cmd, "@WSID", windowSetID);
                if (remote)
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    // Schemas from version 16 use the procedure name without the "sp_" prefix.
                    if ((int)schemaVersion >= 16)
                        cmd.CommandText = "GetWindowSetSystemSettings";
                    else
                        cmd.CommandText = "sp_GetWindowSetSystemSettings";
                }
                else
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "select ID, Name, SysValue from WindowSetSystemSettings where WindowSetID = @WSID";
                }
                using (IDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        SystemSetting systemSetting = new SystemSetting();
                        systemSetting.ID = new Guid(reader["ID"].ToString());
                        systemSetting.Name = (string)reader["Name"];
                        // SysValue is read as a double and narrowed to float, so values beyond
                        // float precision are rounded. For example, 0.1234567891 is stored as
                        // about 0.12345679.
                        systemSetting.Value = (float)Convert.ToDouble(reader["SysValue"]);
                        returnValue.Add(systemSetting);
                    }
                }
            }
            return returnValue;
        }
        #endregion
    }
}
