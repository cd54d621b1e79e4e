/*
 * Reads entry door question assignments, main glass questions and glass definitions from the
 * database behind pplusConn, along with the window dimension and wrapping QA group settings, and
 * keeps each result in instance fields or dictionaries for the life of this object. Every query is
 * built as text, and the text depends on m_ProviderType (TOP 1 for Sql, LIMIT 1 for SQLite) and on
 * m_eCurrentSchemaVersion, which adds group filters and columns. GetEntryDoorGlassDefinition
 * depends on GetEntryDoorQuestions for the MainGlass category. It matches those questions against
 * the window's visible questions, builds a cache key from their answers, finds one definition
 * through nested joins, and then loads that definition's question-answer links and images. The
 * group getters cache a clone and hand out clones. The dictionaries have no invalidation here, so
 * rows changed after the first read are not seen again.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Data.SQLite;
using System.Linq;
using System.Text;
using System.Collections;
using System.Security.Cryptography;
using ZALDETIA.LocalDataAccess;
using ZALDETIA.CommonLibrary;
using ZALDETIA.ParadigmPlus;

namespace ZALDETIA.ParadigmPlus.Data
{
    public partial class LocalDataAccess : IAppDataAccess
    {
        #region Dimension Group
        /// <summary>
        /// Gets the window dimension group
        /// </summary>
        /// <returns>The dimension group for a window</returns>
        public DimensionGroup GetWindowDimensionGroup()
        {
            // Returns a copy so callers can change their group without touching the cache. Once
            // the cache is set, the database is not queried again.
            if (m_oCachedWindowDimensionGroup != null) { return m_oCachedWindowDimensionGroup.Clone(); }

            // These defaults are what callers get when the schema is older than V32, when the
            // table has no rows, or when the read fails.
            DimensionGroup oGroup = new DimensionGroup();

            oGroup.BackendName = "Dimensions";
            oGroup.CurrentState = ExpandedState.ExpandLargeOnly;
            oGroup.DisplayName = "Dimensions";
            oGroup.GroupID = 1;

            if (m_eCurrentSchemaVersion >= DBSchemaVersions.SchemaV32)
            {
                StringBuilder oSQL = null;

                oSQL = new StringBuilder();
                oSQL.Append("select ");
                // Limits the result to one row: Sql gets TOP before the column list, and SQLite
                // gets LIMIT at the end. Any other provider gets neither, but only the first row
                // is read below.
                if (m_ProviderType == DataProviderType.Sql)
                {
                    oSQL.Append("TOP 1 ");
                }
                oSQL.Append("* FROM WindowDimensionGroups");
                if (m_ProviderType == DataProviderType.SQLite)
                {
                    oSQL.Append(" LIMIT 1");
                }
                using (System.Data.Common.DbCommand cmd = DBFactory.GetCommand(m_ProviderType, oSQL.ToString(), pplusConn))
                {
                    // The empty catch swallows every error, including int.Parse failures. Fields
                    // assigned before the failure keep their database values; the rest keep the
                    // defaults set above.
                    try
                    {
                        using (System.Data.Common.DbDataReader reader = cmd.ExecuteReader())
                        {
                            if(reader.Read())
                            {
                                // GroupID is read first because the translation call below uses it
                                // as part of its lookup key.
                                oGroup.GroupID = int.Parse(reader["GroupID"].ToString());
                                if(reader["DisplayName"] != DBNull.Value)
                                {
                                    // Translation is looked up by table, group ID text and column
                                    // name, with the translator flags passed along.
                                    oGroup.DisplayName = DataAccessStatic.Translate(reader["DisplayName"].ToString(), TranslationTables.DimensionGroups, oGroup.GroupID.ToString(), "DisplayName", m_bEnableTranslator, m_oTranslator);
                                }
                                oGroup.BackendName = reader["BackendName"].ToString();
                                oGroup.GroupOrder = int.Parse(reader["GroupOrder"].ToString());
                                // The numeric column is turned into the enum through
                                // Enum.ToObject. This does not check that the value is a defined
                                // member, so an unknown number becomes an undefined ExpandedState
                                // rather than an error.
                                oGroup.CurrentState = (ExpandedState)Enum.ToObject(typeof(ExpandedState), Convert.ToInt32(reader["DefaultExpandedState"]));
                            }
                        }
                    }
                    catch { }
                }
            }

            // The cache keeps its own clone, separate from the object returned, so later changes
            // by the caller do not reach the cache. The cache is set even when the query failed,
            // so defaults are cached as well.
            m_oCachedWindowDimensionGroup = oGroup.Clone();

            return oGroup;
        }
        #endregion

        #region WrappingQA Group
        /// <summary>
        /// Works like GetWindowDimensionGroup, but it reads the database only when ePKDataMethod is
        /// BackEnd and the schema is V63 or newer. It has no default DisplayName, and it caches a
        /// clone of whatever it built, including the defaults.
        /// </summary>
        public WrappingQAGroup GetWrappingQAGroup()
        {
            if (m_oCachedWrappingQAGroup != null) { return m_oCachedWrappingQAGroup.Clone(); }

            WrappingQAGroup oGroup = new WrappingQAGroup();

            oGroup.BackendName = "WrappingQAGroup";
            oGroup.CurrentState = ExpandedState.ExpandLargeOnly;
            oGroup.GroupID = 1;

            if (ePKDataMethod == PKDataMethods.BackEnd && m_eCurrentSchemaVersion >= DBSchemaVersions.SchemaV63)
            {
                StringBuilder oSQL = null;

                oSQL = new StringBuilder();
                oSQL.Append("SELECT ");
                if (m_ProviderType == DataProviderType.Sql) { oSQL.Append("TOP 1 "); }
                oSQL.Append("* FROM WrappingQAGroups");
                if (m_ProviderType == DataProviderType.SQLite) { oSQL.Append(" LIMIT 1"); }

                using (System.Data.Common.DbCommand cmd = DBFactory.GetCommand(m_ProviderType, oSQL.ToString(), pplusConn))
                {
                    try
                    {
                        using (System.Data.Common.DbDataReader reader = cmd.ExecuteReader())
                        {
                            // Sql and SQLite return at most one row. With any other provider the
                            // loop runs once per row, and each row overwrites the previous one, so
                            // the last row wins.
                            while (reader.Read())
                            {
                                // A null GroupID keeps the default of 1, and that value is also
                                // used as the translation key on the next line.
                                if (reader["GroupID"] != System.DBNull.Value) { oGroup.GroupID = int.Parse(reader["GroupID"].ToString()); }
                                if (reader["DisplayName"] != System.DBNull.Value) { oGroup.DisplayName = DataAccessStatic.Translate(reader["DisplayName"].ToString(), TranslationTables.WrappingQAGroups, oGroup.GroupID.ToString(), "DisplayName", m_bEnableTranslator, m_oTranslator); }
                                oGroup.BackendName = reader["BackendName"].ToString();
                                oGroup.GroupOrder = int.Parse(reader["GroupOrder"].ToString());
                                // A direct cast, which gives the same result as Enum.ToObject: an
                                // undefined number still converts without error.
                                oGroup.CurrentState = (ExpandedState)Convert.ToInt32(reader["DefaultExpandedState"]);
                            }
                        }
                    }
                    catch { }
                }
            }

            m_oCachedWrappingQAGroup = oGroup.Clone();

            return oGroup;
        }
        #endregion

        /// <summary>
        /// Returns Guid.Empty without a lookup when no BrabeRen database is set or the name is
        /// null or empty.
        /// </summary>
        public Guid GetShippingBranchID(string branchName)
        {
            if (m_sBrabeRenDB != null && branchName != null && branchName.Length > 0)
            {
                // The lookup runs against the BrabeRen database name, passed through to the static
                // helper.
                return clsDataAccessStatic.GetShippingBranchID(m_sBrabeRenDB, branchName);
            }
            else
            {
                return Guid.Empty;
            }
        }

        /// <summary>
        /// Returns an empty string without a lookup when no BrabeRen database is set or the ID
        /// is Guid.Empty.
        /// </summary>
        public string GetShippingBranchName(Guid id)
        {
            if (m_sBrabeRenDB != null && id != Guid.Empty)
            {
                return clsDataAccessStatic.GetShippingBranchName(m_sBrabeRenDB, id);
            }
            return string.Empty;
        }

        #region Deferred Conversion

        public bool HasDeferredConversionCompleted(DeferredConversion deferredConversion)
        {
            bool done = false;
            // Matches on the enum's integer value. For example, a DeferredConversion member with
            // value 3 matches the entry whose ID is 3. If no entry matches, the result is false
            // rather than an error.
            DeferredConversionData deferredConversionData = GetDeferredConversionData().FirstOrDefault(deferredConversionDatum => deferredConversionDatum.ID == (int)deferredConversion);
            if (deferredConversionData != null)
            {
                done = deferredConversionData.Completed;
            }
            return done;
        }

        private List<DeferredConversionData> GetDeferredConversionData()
        {
            // The list is fetched once per instance and reused, so completions recorded after the
            // first call are not seen.
            if (m_lDeferredConversionData == null)
            {
                m_lDeferredConversionData = clsDataAccessStatic.GetDeferredConversionData(m_sBrabeRenDB);
            }
            return m_lDeferredConversionData;
        }
        #endregion //Deferred Conversion

        #region private methods

        private void DisposeCommand(IDbCommand Command)
        {
            // Accepts null. Setting the parameter to null afterwards changes only the local copy.
            if (Command != null) 
            {
                Command.Dispose();
                Command = null;
            }
        }

        #endregion

        #region Entry Door Question Methods
        /// <summary>
        /// Gets the Entry Door Questions by a window object
        /// </summary>
        /// <param name="Window">window</param>
        /// <returns>list of questions</returns>
        public List<Question> GetWindowEntryDoorQuestions(object Window)
        {
            // Returns null, not an empty list, for a null window or a schema older than V39, so
            // callers must check for null.
            if (Window == null || m_eCurrentSchemaVersion < DBSchemaVersions.SchemaV39)
            { return null; }

            // Throws InvalidCastException if the object is not an AWindow.
            AWindow window = (AWindow)Window;

            #region Non-Grid Questions

            List<QuestionToQuestionGroup> CurrentGroupQuestions;
            // The question IDs in each entry door group are cached per group ID. Before V65 the
            // query has no group filter, so every group ID caches the same full list.
            if (!m_oEntryDoorQuestionsPerGroup.TryGetValue(window.EntryDoorGroupID, out CurrentGroupQuestions))
            {
                CurrentGroupQuestions = new List<QuestionToQuestionGroup>();

                #region Get Questions for current group ID
                StringBuilder SQL = new StringBuilder();
                SQL.AppendLine("SELECT edqa.QuestionID");
                SQL.AppendLine("FROM EntryDoorQuestionAssignment edqa");
                if (m_eCurrentSchemaVersion >= DBSchemaVersions.SchemaV65)
                {
                    SQL.AppendLine("WHERE edqa.[GroupID] = " + window.EntryDoorGroupID);
                }
                // FilterOrder sets the order of the cached list, and the later filtering steps
                // keep to that order.
                SQL.AppendLine("ORDER BY edqa.FilterOrder");

                using (System.Data.Common.DbCommand oCommand = DBFactory.GetCommand(m_ProviderType, SQL.ToString(), pplusConn))
                {
                    using (System.Data.Common.DbDataReader oReader = oCommand.ExecuteReader())
                    {
                        while (oReader.Read())
                        {
                            // Each entry has a null group and the question ID. A QuestionID text
                            // that is not a GUID throws FormatException here.
                            CurrentGroupQuestions.Add(new QuestionToQuestionGroup(null, new Guid(oReader["QuestionID"].ToString())));
                        }
                    }
                }
                #endregion

                // The entry is added only after the whole query succeeds. If the query throws,
                // nothing is cached and the next call tries again.
                m_oEntryDoorQuestionsPerGroup.Add(window.EntryDoorGroupID, CurrentGroupQuestions);
            }


            // The group's ordered assignments are narrowed to the window's assignments. The
            // questions returned are then looked up by question and group ID.
            List<QuestionToQuestionGroup> AssignedWindowQuestions = DataAccessStatic.GetQuestionsAssignedToWindow(window, CurrentGroupQuestions);

            return DataAccessStatic.GetQuestionsFromWindowByQuestionAndGroupID(window, AssignedWindowQuestions);
            
            #endregion
        }

        #region Get Questions by level
        /// <summary>
        /// Gets the question for a given question level.
        /// </summary>
        /// <param name="Level">The question level.</param>
        public QuestionList GetEntryDoorQuestions(EntryDoorQuestionCategories Level)
        {
            // All overloads end in the four-argument version. A null window means group 0, and
            // answers are loaded only when asked for.
            return GetEntryDoorQuestions(null, Level);
        }

        /// <summary>
        /// Gets the question for a given question level.
        /// </summary>
        /// <param name="Level">The question level.</param>
        /// <param name="LoadAnswers">if set to <c>true</c> the question's answers will be loaded.</param>
        public QuestionList GetEntryDoorQuestions(EntryDoorQuestionCategories Level, bool LoadAnswers)
        {
            return GetEntryDoorQuestions(null, Level, LoadAnswers);
        }

        /// <summary>
        /// Gets the question for a given question level.
        /// </summary>
        /// <param name="Window">The window</param>
        /// <param name="Level">The question level.</param>
        public QuestionList GetEntryDoorQuestions(Object Window, EntryDoorQuestionCategories Level)
        {
            return GetEntryDoorQuestions(Window, Level, false);
        }

        /// <summary>
        /// Gets the question for a given question level.
        /// </summary>
        /// <param name="Window">The window</param>
        /// <param name="Level">The question level.</param>
        /// <param name="LoadAnswers">if set to <c>true</c> the question's answers will be loaded.</param>
        public QuestionList GetEntryDoorQuestions(Object Window, EntryDoorQuestionCategories Level, bool LoadAnswers)
        {
            if (m_eCurrentSchemaVersion < DBSchemaVersions.SchemaV39)
            { return null; }

            AWindow window = (AWindow)Window;
            // With no window, group 0 is used for both the cache key and the SQL filter.
            int groupID = window != null ? window.EntryDoorGroupID : 0;
            // The key has no separator. For example, level MainGlass with group 12 gives
            // "MainGlass12".
            String sKey = Level.ToString() + groupID.ToString();
            // The answers-loaded dictionary is not created here; it must already exist before the
            // first call.
            if (m_dicEntryDoorQuestions == null) { m_dicEntryDoorQuestions = new Dictionary<string, QuestionList>(); }

            // Both dictionaries get an entry for the key before any query, so the indexing below
            // never misses.
            if (!m_dicEntryDoorQuestions.ContainsKey(sKey))
            { m_dicEntryDoorQuestions.Add(sKey, new QuestionList()); }

            if (!m_dicEntryDoorQuestionsAnswersLoaded.ContainsKey(sKey))
            { m_dicEntryDoorQuestionsAnswersLoaded.Add(sKey, false); }

            if (m_eCurrentSchemaVersion < DBSchemaVersions.SchemaV39)
            { 
                return m_dicEntryDoorQuestions[sKey];
            }
            else if(m_dicEntryDoorQuestions[sKey].Count == 0)
            {
                StringBuilder sSQL = new StringBuilder();
                List<Guid> QuestionIDs = new List<Guid>();

                sSQL.AppendLine("SELECT QuestionID");
                sSQL.AppendLine("FROM EntryDoorQuestionAssignment");
                // Append, not AppendLine, is used so the optional AND clause continues on the same
                // SQL line.
                sSQL.Append("WHERE Category = " + ((int)Level).ToString());
                // Before V67 the query has no group filter, so every group ID gets the assignments
                // of all groups for that category.
                if (m_eCurrentSchemaVersion >= DBSchemaVersions.SchemaV67) { sSQL.AppendLine(" AND GroupID = " + groupID); }

                using(System.Data.Common.DbCommand oCommand = DBFactory.GetCommand(m_ProviderType, sSQL.ToString(), pplusConn))
                using(System.Data.Common.DbDataReader oReader = oCommand.ExecuteReader())
                {
                    while(oReader.Read())
                    { QuestionIDs.Add(new Guid(oReader["QuestionID"].ToString())); }
                }

                // All IDs are read and the reader is closed before GetWindowQuestion is called for
                // each one. The cached list follows the row order the database returns.
                foreach (Guid gQuestionID in QuestionIDs)
                { m_dicEntryDoorQuestions[sKey].Add(GetWindowQuestion(Window, gQuestionID)); }
            }

            // The flag is set before the loop. If loading answers throws partway through, later
            // calls do not retry, and the remaining questions keep their old answers.
            if (LoadAnswers && !m_dicEntryDoorQuestionsAnswersLoaded[sKey])
            {
                m_dicEntryDoorQuestionsAnswersLoaded[sKey] = true;
                foreach (Question q in m_dicEntryDoorQuestions[sKey])
                { q.Answers = GetAnswersForWindowQuestion(Window, q.QuestionID); }
            }

            return m_dicEntryDoorQuestions[sKey];
        }
        #endregion

        #region Get Main Glass Question
        /// <summary>
        /// Gets the entry door main glass question.
        /// </summary>
        public Question GetEntryDoorMainGlassQuestion()
        {
            // All overloads end in the (Window, LoadAnswers) version. Note that the PCCN path
            // throws when Window is null.
            return GetEntryDoorMainGlassQuestion(null);
        }

        /// <summary>
        /// Gets the entry door main glass question.
        /// </summary>
        /// <param name="LoadAnswers">if set to <c>true</c> the question's options will be loaded.</param>
        public Question GetEntryDoorMainGlassQuestion(bool LoadAnswers)
        {
            return GetEntryDoorMainGlassQuestion(null, LoadAnswers);
        }

        /// <summary>
        /// Gets the entry door main glass question.
        /// </summary>
        /// <param name="Window">The window.</param>
        public Question GetEntryDoorMainGlassQuestion(Object Window)
        {
            return GetEntryDoorMainGlassQuestion(Window, false);
        }

        /// <summary>
        /// Gets the entry door main glass question.
        /// </summary>
        /// <param name="Window">The window.</param>
        /// <param name="LoadAnswers">if set to <c>true</c> the question's options will be loaded.</param>
        public Question GetEntryDoorMainGlassQuestion(Object Window, bool LoadAnswers)
        {
            if (m_eCurrentSchemaVersion < DBSchemaVersions.SchemaV39)
            { return null; }

            AWindow window = (AWindow)Window;
            int groupID = window != null ? window.EntryDoorGroupID : 0;
            // The key is the window ID followed by the group ID, for example window 5 with group 3
            // gives "53". With no window the key is just "0".
            String sKey = (window != null ? window.ID.ToString() : String.Empty) + groupID.ToString();
            Question q = null;

            // The result is cached per key even when it is null or was looked up with Guid.Empty,
            // so a missing main glass question is not searched for again.
            if (!m_dicEntryDoorMainGlassQuestions.ContainsKey(sKey))
            {
                StringBuilder sSQL = new StringBuilder();
                Guid QuestionID = Guid.Empty;

                // The BackEnd path asks the database directly. The PCCN path instead looks for the
                // assignment among the window's own questions. With any other data method,
                // QuestionID stays Guid.Empty.
                if (ePKDataMethod == PKDataMethods.BackEnd)
                {
                    sSQL.AppendLine("SELECT Q.QuestionID");
                    sSQL.AppendLine("FROM Questions Q");
                    sSQL.AppendLine("INNER JOIN EntryDoorQuestionAssignment E");
                    sSQL.AppendLine("ON Q.QuestionID = E.QuestionID");
                    // The flag literal is chosen by provider type. Append is used so the group
                    // filter on the next line continues on the same SQL line.
                    sSQL.Append("WHERE E.Category = 1 AND E.IsMainGlassQuestion = " + (m_ProviderType == DataProviderType.Sql ? "YES" : "1"));
                    if (m_eCurrentSchemaVersion >= DBSchemaVersions.SchemaV67) { sSQL.AppendLine(" AND E.GroupID = " + groupID); }

                    using (System.Data.Common.DbCommand oCommand = DBFactory.GetCommand(m_ProviderType, sSQL.ToString(), pplusConn))
                    {
                        using (System.Data.Common.DbDataReader oReader = oCommand.ExecuteReader())
                        {
                            // Only the first row is used. The query has no ORDER BY, so if several
                            // rows match, which one comes first depends on the database.
                            while (oReader.Read())
                            {
                                QuestionID = new Guid(oReader["QuestionID"].ToString());
                                break;
                            }
                        }
                    }
                }
                else if (ePKDataMethod == PKDataMethods.PCCN)
                {
                    if (Window != null)
                    {
                        AWindow oSelectedWindow = Window as AWindow;

                        if (oSelectedWindow != null)
                        {
                            List<Question> oWindowQuestions = new List<Question>();
                            List<Guid> lMainGlassAssignments = new List<Guid>();

                            // Flattens every question from every question group of the window into
                            // one list for the join below.
                            foreach (QuestionGroup oGroup in oSelectedWindow.QuestionGroups)
                            {
                                foreach (Question oQuestion in oGroup.Questions)
                                {
                                    oWindowQuestions.Add(oQuestion);
                                }
                            }

                            sSQL.AppendLine("SELECT E.QuestionID");
                            sSQL.AppendLine("FROM EntryDoorQuestionAssignment E");
                            sSQL.AppendLine("WHERE E.Category = 1 AND E.IsMainGlassQuestion = " + (m_ProviderType == DataProviderType.Sql ? "YES" : "1"));
                            // Here the previous line ended with AppendLine, so the AND clause
                            // starts on a new line without a leading space.
                            if (m_eCurrentSchemaVersion >= DBSchemaVersions.SchemaV67) { sSQL.AppendLine("AND E.GroupID = " + window.EntryDoorGroupID); }

                            using (System.Data.Common.DbCommand oCommand = DBFactory.GetCommand(m_ProviderType, sSQL.ToString(), pplusConn))
                            {
                                using (System.Data.Common.DbDataReader oReader = oCommand.ExecuteReader())
                                {
                                    while (oReader.Read())
                                    {
                                        // GetGuid needs the provider to report the column as a
                                        // GUID type. Other reads in this file instead parse the
                                        // text value.
                                        lMainGlassAssignments.Add(oReader.GetGuid(0));
                                    }
                                }
                            }

                            // A LINQ join keeps the order of the outer sequence, so First picks
                            // the earliest window question that is a main glass assignment. For
                            // example, if the window's questions are A, B, C and the assignments
                            // are C and B, the result is B.
                            IEnumerable<Guid> mainGlassQuestions = from question in oWindowQuestions
                                    join assignment in lMainGlassAssignments on question.QuestionID equals assignment
                                    select assignment;

                            if (mainGlassQuestions.Count() > 0)
                            {
                                QuestionID = mainGlassQuestions.First();
                            }
                        }
                    }
                    else
                    {
                        // In PCCN mode a null window cannot be resolved against window questions,
                        // so this throws instead of returning null.
                        throw new Exception("A window object is required when attempting to get an entry door's main glass question when using PK driven compiles.");
                    }
                }

                // When nothing matched, this is called with Guid.Empty, and its result, whatever
                // it is, gets cached.
                q = GetWindowQuestion(Window, QuestionID);
                m_dicEntryDoorMainGlassQuestions.Add(sKey, q);
            }
            else
            { q = m_dicEntryDoorMainGlassQuestions[sKey]; }

            // Answers are loaded only when the cached question has none yet, so repeated calls
            // reuse them. This assumes Answers is never null.
            if (LoadAnswers && q != null)
            { if (q.Answers.Count == 0) { q.Answers = GetAnswersForWindowQuestion(Window, q.QuestionID); } }

            return q;
        }
        #endregion
        #endregion

        #region Entry Door Glass Definition Methods
        #region GetEntryDoorGlassDefinition
        /// <summary>
        /// Gets the entry door glass definition by a window.
        /// </summary>
        /// <param name="windowObj">The window.</param>
        public EntryDoorGlassDefinition GetEntryDoorGlassDefinition(Object windowObj)
        {
            // Returns null for a null window or a schema older than V39.
            if (windowObj == null || m_eCurrentSchemaVersion < DBSchemaVersions.SchemaV39) { return null; }

            AWindow window = (AWindow)windowObj;
            HashSet<Guid> MainGlassAnswers = new HashSet<Guid>();
            // Despite its name, the set holds the question IDs of the MainGlass category for the
            // window's group, not answer IDs.
            foreach (Question mainGlassQuestion in GetEntryDoorQuestions(windowObj, EntryDoorQuestionCategories.MainGlass))
            {
                MainGlassAnswers.Add(mainGlassQuestion.QuestionID);
            }

            List<Question> SelectedMainGlassQuestions = new List<Question>(MainGlassAnswers.Count);
            foreach (QuestionGroup group in window.QuestionGroups)
            {
                foreach (Question windowQuestion in group.Questions)
                {
                    // Only visible questions count. A hidden main glass question leaves the counts
                    // unequal below.
                    if (MainGlassAnswers.Contains(windowQuestion.QuestionID) && windowQuestion.Visible)
                    {
                        SelectedMainGlassQuestions.Add(windowQuestion);
                    }
                }
            }

            // Every main glass question must be visible on the window exactly once. For example,
            // with three main glass questions of which two are visible, the result is null. A
            // question that appears in two groups also makes the counts differ.
            if (MainGlassAnswers.Count != SelectedMainGlassQuestions.Count)
            { return null; }

            String SelectedAnswers = String.Empty;
            foreach (Question selectedQuestion in SelectedMainGlassQuestions)
            {
                // Builds the cache key from each selected answer ID, or from the free-text value
                // when there is no answer, in window question order, followed by the group ID. For
                // example, answers X and Y in group 4 give X's GUID text + Y's GUID text + "4".
                SelectedAnswers += (selectedQuestion.CurrentAnswer != null) ? selectedQuestion.CurrentAnswer.ID.ToString() : selectedQuestion.CurrentStringValue;
            }
            SelectedAnswers += window.EntryDoorGroupID.ToString();

            EntryDoorGlassDefinition CurrentDefinition = null;

            // A null definition is cached too, on the last line of this block, so an answer
            // combination with no definition is not queried again.
            if (!this.m_dicEntryDoorGlassDefinitions.TryGetValue(SelectedAnswers, out CurrentDefinition))
            {
                bool isSqlLite = m_ProviderType == DataProviderType.SQLite;
                StringBuilder SQL = new StringBuilder();
                SQL.Append("SELECT ");
                if (!isSqlLite)
                {
                    SQL.Append("TOP 1 ");
                }
                SQL.Append("D.ID, D.Name");
                if (m_eCurrentSchemaVersion >= DBSchemaVersions.SchemaV86){
                    SQL.Append(",D.GlassObject");
                }
                SQL.AppendLine();
                SQL.Append("FROM ");

                #region Definition Finder Query
                // Opens one parenthesis fewer than the number of joins so that each join except
                // the last can be closed. For example, three questions give "((D INNER JOIN DTA0
                // ...) INNER JOIN DTA1 ...) INNER JOIN DTA2 ...".
                for (int index = 0; index < SelectedMainGlassQuestions.Count - 1; index++)
                {
                    SQL.Append("(");
                }

                SQL.Append("EntryDoorGlassDefinitions D ");
                if (SelectedMainGlassQuestions.Count > 0)
                {
                    int dtaIndex = 0;
                    foreach (Question selectedQuestion in SelectedMainGlassQuestions)
                    {
                        string answerTableAlias = "DTA" + dtaIndex.ToString();
                        string questionIdSyntax = DBFactory.GetGuidSyntax(m_ProviderType, selectedQuestion.QuestionID);
                        string answerIdSyntax = DBFactory.GetGuidSyntax(m_ProviderType, selectedQuestion.CurrentAnswer != null ? selectedQuestion.CurrentAnswer.ID : Guid.Empty);
                        // Each alias DTA0, DTA1 and so on requires the definition to have a row
                        // that links this question to its current answer. Together the joins
                        // require every selected answer to be present.
                        SQL.Append(string.Format("INNER JOIN EntryDoorGlassDefinitionToAnswer {0} ON (D.ID = {0}.GlassDefinitionID ", answerTableAlias));
                        SQL.Append(string.Format("AND {0}.QuestionID = {1} AND {0}.AnswerID = {2})", answerTableAlias, questionIdSyntax, answerIdSyntax));
                        // Closes one of the opening parentheses after every join except the last,
                        // so the counts balance: n-1 opened and n-1 closed.
                        if (dtaIndex < SelectedMainGlassQuestions.Count - 1)
                        {
                            SQL.Append(')');
                        }
                        SQL.AppendLine();
                        dtaIndex++;
                    }
                }

                SQL.Append("WHERE ");
                if (m_eCurrentSchemaVersion >= DBSchemaVersions.SchemaV67)
                {
                    SQL.AppendLine("D.GroupID = " + window.EntryDoorGroupID + " AND ");
                }
                // The count subquery keeps only definitions with exactly as many answer links as
                // selected questions. For example, with two selected questions, a definition that
                // also needs a third answer is excluded.
                SQL.AppendLine("(SELECT COUNT(*) FROM EntryDoorGlassDefinitionToAnswer WHERE GlassDefinitionID = D.ID) = " + SelectedMainGlassQuestions.Count);
                if (isSqlLite)
                {
                    SQL.Append("LIMIT 1 ");
                }
                #endregion

                // This command is created straight from pplusConn, not through
                // DBFactory.GetCommand as elsewhere in this file.
                using (System.Data.IDbCommand oCommand = pplusConn.CreateCommand())
                {
                    oCommand.CommandText = SQL.ToString();
                    using (System.Data.IDataReader oReader = oCommand.ExecuteReader())
                    {
                        if (oReader.Read())
                        {
                            CurrentDefinition = new EntryDoorGlassDefinition();
                            CurrentDefinition.ID = int.Parse(oReader["ID"].ToString());
                            CurrentDefinition.Name = oReader["Name"].ToString();
                            if (m_eCurrentSchemaVersion >= DBSchemaVersions.SchemaV86)
                            {
                                if (oReader["GlassObject"] != DBNull.Value)
                                {
                                    // Boolean.Parse accepts only "True" or "False", in any letter
                                    // case. A stored value such as "1" throws FormatException.
                                    CurrentDefinition.GlassObject = Boolean.Parse(oReader["GlassObject"].ToString());
                                }
                                else
                                {
                                    CurrentDefinition.GlassObject = false; //old glass does not have this, lets assume this is not an objected glass
                                }
                            }
                        }
                    }
                }

                if (CurrentDefinition != null)
                {
                    // Links and images are loaded only for a definition that was found, before it
                    // goes into the cache.
                    LoadEntryDoorGlassDefinitionQuestionsAnswers(CurrentDefinition);
                    LoadEntryDoorGlassDefinitionImages(CurrentDefinition);
                }

                this.m_dicEntryDoorGlassDefinitions.Add(SelectedAnswers, CurrentDefinition);
            }

            return CurrentDefinition;
        }
        #endregion

        public EntryDoorGlassDefinitionList GetEntryDoorGlassDefinitions(Guid QuestionID, List<Guid> AnswerIDs)
        {
            // Uses group 0 for callers that do not supply an entry door group.
            return GetEntryDoorGlassDefinitions(QuestionID, AnswerIDs, 0);
        }

        /// <summary>
        /// Gets the entry door glass definitions by question and answer.
        /// </summary>
        /// <param name="QuestionID">The question ID.</param>
        /// <param name="AnswerIDs">The answer IDs.</param>
        /// <param name="GroupID">The entry door group ID.</param>
        public EntryDoorGlassDefinitionList GetEntryDoorGlassDefinitions(Guid QuestionID, List<Guid> AnswerIDs, int GroupID)
        {
            // Returns null for an empty question ID, a null answer list or a schema older than
            // V39. An empty answer list returns an empty list.
            if (Guid.Empty.Equals(QuestionID) || AnswerIDs == null || m_eCurrentSchemaVersion < DBSchemaVersions.SchemaV39)
            {
                return null;
            }

            // The outer cache is keyed by the question ID text followed by the group ID, for
            // example the question's GUID text + "0". Inside it, definitions are cached per answer
            // ID.
            String mainGlassQuestionAnswersKey = String.Concat(QuestionID.ToString(), GroupID.ToString());
            if (!m_dicMainGlassAnswersToEntryDoorGlassDefinitions.ContainsKey(mainGlassQuestionAnswersKey))
            {
                m_dicMainGlassAnswersToEntryDoorGlassDefinitions.Add(mainGlassQuestionAnswersKey, new Dictionary<Guid, List<EntryDoorGlassDefinition>>());
            }

            HashSet<Guid> answersNotInLocalCache = new HashSet<Guid>();
            var glassDefinitionsByAnswer = m_dicMainGlassAnswersToEntryDoorGlassDefinitions[mainGlassQuestionAnswersKey];
            EntryDoorGlassDefinitionList definitions = new EntryDoorGlassDefinitionList();

            // An answer not yet seen gets an empty list right away. If an answer ID appears twice,
            // its second occurrence finds that empty list and adds nothing, so the definitions
            // from the query below are added only once. Cached answers with no definitions are not
            // queried again.
            foreach (Guid answerID in AnswerIDs)
            {
                if (!glassDefinitionsByAnswer.ContainsKey(answerID))
                {
                    answersNotInLocalCache.Add(answerID);
                    glassDefinitionsByAnswer.Add(answerID, new List<EntryDoorGlassDefinition>());
                }
                else
                {
                    foreach (EntryDoorGlassDefinition definition in glassDefinitionsByAnswer[answerID])
                    {
                        definitions.Add(definition);
                    }
                }
            }

            if (answersNotInLocalCache.Count > 0)
            {
                // Only the answers that were not cached are queried. Each key returned is one of
                // those answers, because of the IN filter, so its list was already created above.
                foreach (KeyValuePair<Guid, List<EntryDoorGlassDefinition>> byAnswer in GetEntryDoorGlassDefinitionsUncached(QuestionID, answersNotInLocalCache, GroupID))
                {
                    foreach (EntryDoorGlassDefinition definition in byAnswer.Value)
                    {
                        glassDefinitionsByAnswer[byAnswer.Key].Add(definition);
                        definitions.Add(definition);
                    }
                }
            }

            return definitions;
        }

        private Dictionary<Guid, List<EntryDoorGlassDefinition>> GetEntryDoorGlassDefinitionsUncached(Guid QuestionID, IEnumerable<Guid> AnswerIDs, int GroupID)
        {
            // Holds one list per answer. A definition linked to several answers is built as a
            // separate object for each of them.
            Dictionary<Guid, List<EntryDoorGlassDefinition>> glassDefinitionsByAnswer = new Dictionary<Guid, List<EntryDoorGlassDefinition>>();

            StringBuilder query = new StringBuilder();
            query.AppendLine("SELECT GDTA.AnswerID, GD.* ");
            query.AppendLine("FROM   EntryDoorGlassDefinitionToAnswer GDTA ");
            query.AppendLine("       INNER JOIN EntryDoorGlassDefinitions GD ON GDTA.GlassDefinitionID = GD.ID ");
            query.Append("WHERE  GDTA.QuestionID = ").AppendLine(DBFactory.GetGuidSyntax(m_ProviderType, QuestionID));

            if (m_eCurrentSchemaVersion >= DBSchemaVersions.SchemaV67)
            {
                // Before V67, definitions from every group are returned.
                query.AppendLine("       AND GD.GroupID = " + GroupID);
            }

            query.AppendLine("       AND GDTA.AnswerID IN (");

            // The caller passes at least one answer, so the IN list is never empty.
            bool isFirstAnswer = true;

            foreach (Guid answerID in AnswerIDs)
            {
                if (!isFirstAnswer)
                {
                    query.Append(", ");
                }

                query.Append(DBFactory.GetGuidSyntax(m_ProviderType, answerID));
                isFirstAnswer = false;
            }

            query.AppendLine(")");

            using (System.Data.Common.DbCommand command = DBFactory.GetCommand(m_ProviderType, query.ToString(), pplusConn))
            using (System.Data.Common.DbDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    EntryDoorGlassDefinition definition = new EntryDoorGlassDefinition();
                    definition.ID = int.Parse(reader["ID"].ToString());
                    definition.Name = reader["Name"].ToString();

                    // The answer ID is parsed from text. A value that is not a GUID throws
                    // FormatException.
                    Guid answerID = new Guid(reader["AnswerID"].ToString());

                    if (!glassDefinitionsByAnswer.ContainsKey(answerID))
                    {
                        glassDefinitionsByAnswer.Add(answerID, new List<EntryDoorGlassDefinition>());
                    }

                    glassDefinitionsByAnswer[answerID].Add(definition);
                }
            }

            // Question-answer links and images are filled in for all collected definitions before
            // they reach the caller's cache.
            LoadEntryDoorGlassDefinitionQuestionsAnswers(glassDefinitionsByAnswer);
            LoadEntryDoorGlassDefinitionImages(glassDefinitionsByAnswer);

            return glassDefinitionsByAnswer;
        }

        /// <summary>
        /// Loads the entry door glass definition questions and answers.
        /// </summary>
        /// <param name="Definition">The definition in which to load the definition's questions and answers.</param>
        private void LoadEntryDoorGlassDefinitionQuestionsAnswers(EntryDoorGlassDefinition Definition)
        {
            // Does nothing for a null definition or a schema older than V39.
            if (Definition == null || m_eCurrentSchemaVersion < DBSchemaVersions.SchemaV39) { return; }

            GenericQuestionToAnswer qta;
            StringBuilder SQL = new StringBuilder();

            SQL.AppendLine("SELECT *");
            SQL.AppendLine("FROM EntryDoorGlassDefinitionToAnswer");
            SQL.Append("WHERE [GlassDefinitionID] = " + Definition.ID.ToString());
            // Replaces any existing list, so calling this again reloads the definition's links
            // instead of appending duplicates.
            Definition.QuestionsAnswers = new GenericQuestionToAnswerList();
            using (System.Data.Common.DbCommand oCommand = DBFactory.GetCommand(m_ProviderType, SQL.ToString(), pplusConn))
            {
                using (System.Data.Common.DbDataReader oReader = oCommand.ExecuteReader())
                {
                    while (oReader.Read())
                    {
                        qta = new GenericQuestionToAnswer();
                        // Each row adds one question-answer pair, parsed from text, so a value
                        // that is not a GUID throws FormatException.
                        qta.QuestionID = new Guid(oReader["QuestionID"].ToString());
                        qta.AnswerID = new Guid(oReader["AnswerID"].ToString());
                        Definition.QuestionsAnswers.Add(qta);
                    }
                }
            }
        }
        #endregion
    }
}
