/*
 * Loads entry door data for a window: the questions in each category, the main glass question, the
 * glass definition that matches the window's current dimension answers, and the glass definitions
 * linked to main glass answers. Results are kept in instance dictionaries, so repeated calls reuse
 * loaded objects instead of querying again. Each public lookup returns null on schemas older than
 * v072. From v15 stored procedures are used, and older schemas get inline SQL. Glass definitions
 * are read first, and their question-answer pairs and images are then attached, either one
 * definition at a time or in one batch per dictionary of definitions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Runtime.Caching;
using System.Windows.Forms;
using ZALDETIA.CommonLibrary;

namespace ZALDETIA.ParadigmPlus.Data
{
    public partial class RemoteDataAccess : IAppDataAccess
    {
        #region Entry Door Methods

        /// <summary>
        /// Returns one shared QuestionList per category and entry door group, so callers get the
        /// same list object on every call. The key joins the enum name and the group, so Dimensions
        /// with group 3 gives "Dimensions3".
        /// </summary>
        public QuestionList GetEntryDoorQuestions(object Window, EntryDoorQuestionCategories Level, bool LoadAnswers)
        {
            if (m_eCurrentSchemaVersion < DBSchemaVersions.v072)
            {
                return null;
            }

            // Cast down to AWindow.
            AWindow DataWindow = (AWindow)Window;
            // A non-null Window that is not an AWindow fails at the cast above. A null window uses
            // group 0, so it shares cache entries with windows whose group is 0.
            int GroupID = DataWindow != null ? DataWindow.EntryDoorGroupID : 0;
            // Build local key.
            string Key = Level + GroupID.ToString();
            // Instantiate cache dictionary to empty
            // dictionaries if required.
            // Start by checking questions cache.
            if (m_dicEntryDoorQuestions == null)
                m_dicEntryDoorQuestions = new Dictionary<string, QuestionList>();
            // An empty list is stored before any query runs. The Count check below treats an empty
            // list as not yet loaded, so a category with no assigned questions is queried again on
            // every call.
            if (!m_dicEntryDoorQuestions.ContainsKey(Key))
                m_dicEntryDoorQuestions.Add(Key, new QuestionList());
            // Check question answer cache.
            if (!m_dicEntryDoorQuestionsAnswersLoaded.ContainsKey(Key))
                m_dicEntryDoorQuestionsAnswersLoaded.Add(Key, false);
            // Check backwards compatibility.
            if (m_eCurrentSchemaVersion < DBSchemaVersions.v072)
                return m_dicEntryDoorQuestions[Key];

            // Question IDs are read into a local list while the connection is open. The full
            // question objects are resolved only after the connection has been disposed.
            if (m_dicEntryDoorQuestions[Key].Count.Equals(0))
            {
                // Cache is empty, perform DB calls to fill it.
                StringBuilder sb = new StringBuilder();
                List<Guid> QuestionIDs = new List<Guid>();
                using (SqlConnection conn = GetSQLConnection())
                {

                    SqlCommand cmd;

                    // From v15 the stored procedure gets the level, and from v112 it also gets the
                    // group. The inline query before v15 filters by category only, so every group
                    // gets the same IDs.
                    if (m_eCurrentSchemaVersion >= DBSchemaVersions.v15)
                    {
                        cmd = new SqlCommand("GetEntryDoorQuestions", conn);
                        cmd.CommandType = CommandType.StoredProcedure;
                        SqlParameter levelParam = new SqlParameter("@Level", SqlDbType.Int);
                        levelParam.Value = (int)Level;
                        cmd.Parameters.Add(levelParam);
                        if (m_eCurrentSchemaVersion >= DBSchemaVersions.v112)
                        {
                            SqlParameter groupIDParam = new SqlParameter("@GroupID", SqlDbType.Int);
                            groupIDParam.Value = GroupID;
                            cmd.Parameters.Add(groupIDParam);
                        }
                    }
                    else
                    {
                        sb.AppendLine("SELECT QuestionID");
                        sb.AppendLine("FROM EntryDoorQuestionAssignment WITH (NOLOCK)");
                        sb.Append("WHERE Category = " + ((int)Level).ToString());
                        cmd = new SqlCommand(sb.ToString(), conn);
                        cmd.CommandType = CommandType.Text;
                    }
                    using (SqlDataReader rdr = cmd.ExecuteReader())
                    {
                        while (rdr.Read())
                            QuestionIDs.Add((Guid)rdr["QuestionID"]);
                    }
                }
                // Each ID is resolved through GetWindowQuestion for this window, which keeps the
                // order in which the reader returned the IDs.
                foreach (Guid g in QuestionIDs)
                {
                    m_dicEntryDoorQuestions[Key].Add(GetWindowQuestion(Window, g));
                }
            }
            // Answers are loaded at most once per key. The flag is set before the loop, so later
            // calls with LoadAnswers reuse the answers already attached to the cached questions.
            if (LoadAnswers && !m_dicEntryDoorQuestionsAnswersLoaded[Key])
            {
                m_dicEntryDoorQuestionsAnswersLoaded[Key] = true;
                foreach (Question q in m_dicEntryDoorQuestions[Key])
                {
                    q.Answers = GetAnswersForWindowQuestion(Window, q.QuestionID);
                }
            }

            return m_dicEntryDoorQuestions[Key];
        }

        /// <summary>
        /// These overloads default to no window and no answer loading. Without a window the lookup
        /// uses group 0 and the empty window ID.
        /// </summary>
        public Question GetEntryDoorMainGlassQuestion()
        {
            return GetEntryDoorMainGlassQuestion(null);
        }

        public Question GetEntryDoorMainGlassQuestion(bool LoadAnswers)
        {
            return GetEntryDoorMainGlassQuestion(null, LoadAnswers);
        }

        public Question GetEntryDoorMainGlassQuestion(object Window)
        {
            return GetEntryDoorMainGlassQuestion(Window, false);
        }

        /// <summary>
        /// Finds the main glass question for the window's entry door group and caches it per window
        /// ID and group. A null window gives an empty window ID and group 0; the Host path throws
        /// without a window.
        /// </summary>
        public Question GetEntryDoorMainGlassQuestion(object Window, bool LoadAnswers)
        {
            if (m_eCurrentSchemaVersion < DBSchemaVersions.v072)
            {
                return null;
            }

            StringBuilder sb = new StringBuilder();

            AWindow DataWindow = (AWindow)Window;
            int GroupID = DataWindow != null ? DataWindow.EntryDoorGroupID : 0;
            // The cache key is the window ID text followed by the group. A window whose ID prints
            // as 42 in group 3 gives "423", and a null window gives "0".
            string Key = (DataWindow != null ? DataWindow.ID.ToString() : String.Empty) + GroupID.ToString();

            Question q = null;
            // Check the cache to see if we have this question already.
            if (!m_dicEntryDoorMainGlassQuestions.ContainsKey(Key))
            {
                Guid QuestionID = Guid.Empty;

                // ePKDataMethod selects the source of the question ID. If neither SQL nor Host
                // matches, QuestionID stays Guid.Empty, and that empty ID is still passed to
                // GetWindowQuestion and cached.
                if (ePKDataMethod == PKDataMethods.SQL)
                {
                    using (SqlConnection conn = GetSQLConnection())
                    {
                        using (SqlCommand cmd = new SqlCommand())
                        {
                            cmd.Connection = conn;

                            // The stored procedure gets the group only from v112. The inline query
                            // before v15 takes category 1 main glass assignments for every group.
                            if (m_eCurrentSchemaVersion >= DBSchemaVersions.v15)
                            {
                                cmd.CommandText = "GetEntryDoorMainGlassQuestion";
                                cmd.CommandType = CommandType.StoredProcedure;
                                if (m_eCurrentSchemaVersion >= DBSchemaVersions.v112)
                                {
                                    SqlParameter groupIDParam = new SqlParameter("@GroupID", SqlDbType.Int);
                                    groupIDParam.Value = GroupID;
                                    cmd.Parameters.Add(groupIDParam);
                                }
                            }
                            else
                            {
                                sb.AppendLine("SELECT Q.QuestionID");
                                sb.AppendLine("FROM Questions Q WITH (NOLOCK)");
                                sb.AppendLine("INNER JOIN EntryDoorQuestionAssignment E");
                                sb.AppendLine("ON Q.QuestionID = E.QuestionID");
                                sb.Append("WHERE E.Category = 1 AND E.IsMainGlassQuestion = 1");
                                cmd.CommandText = sb.ToString();
                                cmd.CommandType = CommandType.Text;
                            }
                            using (SqlDataReader rdr = cmd.ExecuteReader())
                            {
                                // Only the first row is used. If no row comes back, QuestionID
                                // stays Guid.Empty.
                                while (rdr.Read())
                                {
                                    QuestionID = (Guid)rdr["QuestionID"];
                                    break;
                                }
                            }
                        }
                    }
                }

                if (ePKDataMethod == PKDataMethods.Host)
                {
                    if (Window != null)
                    {
                        AWindow CodeWindow = Window as AWindow;

                        if (CodeWindow != null)
                        {
                            // Every question from every group on the window is gathered, so only
                            // questions the window already holds can become the main glass
                            // question.
                            List<Question> Questions = new List<Question>();

                            // create a list of all potential main glass questions
                            // that are based on existing questions in-memory
                            foreach (QuestionGroup Group in CodeWindow.QuestionGroups)
                            {
                                foreach (Question Question in Group.Questions)
                                {
                                    Questions.Add(Question);
                                }
                            }

                            List<Guid> AssignmentIds = new List<Guid>();

                            // refine the list to match QuestionIDs for main glass question defined in PK
                            sb.AppendLine("SELECT E.QuestionID");
                            sb.AppendLine("FROM EntryDoorQuestionAssignment E");
                            sb.AppendLine("WHERE E.Category = 1 AND E.IsMainGlassQuestion = 1");
                            // Filtering by group starts at v069. Before that, main glass
                            // assignments from every group are candidates.
                            if (m_eCurrentSchemaVersion >= DBSchemaVersions.v069)
                                sb.AppendLine("AND E.GroupID = " + DataWindow.EntryDoorGroupID);

                            using (SqlConnection connection = GetSQLConnection())
                            {
                                using (SqlCommand command = new SqlCommand(sb.ToString(), connection))
                                {
                                    using (SqlDataReader reader = command.ExecuteReader())
                                    {
                                        while (reader.Read())
                                        {
                                            AssignmentIds.Add(reader.GetGuid(0));
                                        }
                                    }
                                }
                            }

                            // join the two together
                            IEnumerable<Guid> answer =
                                (from question in Questions
                                 join assignment in AssignmentIds on question.QuestionID equals assignment
                                 select assignment);

                            // prefer the first to none.
                            if (answer.Count() > 0)
                            {
                                // The join keeps the order of the window's in-memory questions, so
                                // the first assigned question found in the window's group order
                                // wins, not the first row from the database.
                                QuestionID = answer.First();
                            }
                        }
                    }
                    else
                    {
                        throw new System.Exception("A window object is required when attempting to get an entry door's main glass question when using PK driven compiles.");
                    }

                }

                // Call GetWindowQuestion to retrieve 
                // the actual question object since we have
                // its ID.
                q = GetWindowQuestion(Window, QuestionID);

                // Add it to the cache.
                m_dicEntryDoorMainGlassQuestions.Add(Key, q);
            }
            else
            {
                // Retrieve it from the cache.
                q = m_dicEntryDoorMainGlassQuestions[Key];
            }

            // The cached Question object itself is changed here, so answers loaded once stay with
            // it for later callers.
            if (LoadAnswers && q != null)
            {
                // An empty answer list is taken to mean the answers were never loaded. A question
                // that really has no answers is therefore queried again on each call that passes
                // LoadAnswers.
                if (q.Answers.Count.Equals(0))
                {
                    // Questions answers were not loaded.  Get them directly now,
                    q.Answers = GetAnswersForWindowQuestion(Window, q.QuestionID);
                }
            }

            return q;
        }

        /// <summary>
        /// Finds the single glass definition whose stored question-answer pairs equal the current
        /// answers of the window's dimension questions, and caches the result per answer
        /// combination and group.
        /// </summary>
        public EntryDoorGlassDefinition GetEntryDoorGlassDefinition(object Window)
        {
            if (Window == null || m_eCurrentSchemaVersion < DBSchemaVersions.v072)
            {
                return null;
            }

            AWindow DataWindow = (AWindow)Window;
            List<Guid> AssignmentIDs = new List<Guid>();
            List<Question> Questions = new List<Question>();
            string Key = string.Empty;
            // Only the IDs of the Dimensions category questions are used here. The live Question
            // objects with their current answers come from the window's own groups below.
            foreach (Question q in GetEntryDoorQuestions(Window, EntryDoorQuestionCategories.Dimensions))
            {
                AssignmentIDs.Add(q.QuestionID);
            }
            foreach (QuestionGroup g in DataWindow.QuestionGroups)
            {
                foreach (Question q in g.Questions)
                {
                    // A hidden dimension question is left out, and the count check that follows
                    // then makes the whole lookup return null.
                    if (AssignmentIDs.Contains(q.QuestionID) && q.Visible)
                    {
                        Questions.Add(q);
                    }
                }
            }
            // Every dimension question must appear visibly on the window. If any is missing or
            // hidden, null is returned and nothing is cached.
            if (AssignmentIDs.Count != Questions.Count)
            {
                return null;
            }

            foreach (Question q in Questions)
            {
                // The key uses the chosen answer's ID, or the typed string when there is no answer
                // object, in the window's group order, and then the group. Answers printing "a1"
                // and "b2" in group 3 give "a1b23".
                Key += q.CurrentAnswer != null ? q.CurrentAnswer.ID.ToString() : q.CurrentStringValue;
            }

            Key += DataWindow.EntryDoorGroupID.ToString();

            if (!m_dicEntryDoorGlassDefinitions.ContainsKey(Key))
            {
                EntryDoorGlassDefinition gd = null;

                StringBuilder sb = new StringBuilder();
                bool FirstQuestion = true;
                // The inner query keeps definitions where exactly Questions.Count of their rows
                // match one of the question/answer pairs, and TOP 1 picks one of them. An
                // unanswered question is matched against Guid.Empty.
                sb.AppendLine("SELECT TOP 1 *");
                sb.AppendLine("FROM EntryDoorGlassDefinitions WITH (NOLOCK)");
                sb.AppendLine("WHERE [ID] IN");
                sb.AppendLine("(");
                sb.AppendLine("SELECT [GlassDefinitionID]");
                sb.AppendLine("FROM EntryDoorGlassDefinitionToAnswer WITH (NOLOCK)");
                // With no dimension questions there is no WHERE clause, and HAVING COUNT(*) = 0
                // cannot be met by any group, so the lookup yields null.
                if (Questions.Count > 0)
                {
                    sb.AppendLine("WHERE (");
                    foreach (Question q in Questions)
                    {
                        string sLine = FirstQuestion ? string.Empty : "OR ";
                        sLine += "([QuestionID] = '" + q.QuestionID.ToString() + "' AND [AnswerID] = '";
                        sLine += q.CurrentAnswer != null ? q.CurrentAnswer.ID.ToString() : Guid.Empty.ToString();
                        sLine += "')";
                        sb.AppendLine(sLine);
                        FirstQuestion = false;
                    }
                    sb.AppendLine(")");
                }
                sb.AppendLine("GROUP BY [GlassDefinitionID]");
                sb.AppendLine("HAVING COUNT(*) = " + Questions.Count);
                sb.AppendLine(")");
                // From v112 the group filter applies to the outer definitions table, not to the
                // answer rows.
                if (m_eCurrentSchemaVersion >= DBSchemaVersions.v112)
                {
                    sb.AppendLine("AND [GroupID] = " + DataWindow.EntryDoorGroupID);
                }
                using (SqlConnection conn = GetSQLConnection())
                {
                    using (SqlCommand cmd = new SqlCommand(sb.ToString(), conn))
                    {
                        using (SqlDataReader rdr = cmd.ExecuteReader())
                        {
                            while (rdr.Read())
                            {
                                //Read the only row
                                gd = new EntryDoorGlassDefinition();
                                gd.ID = Int32.Parse(rdr["ID"].ToString());
                                gd.Name = rdr["Name"].ToString();
                                // Before v120 the GlassObject column is not read, and
                                // gd.GlassObject keeps its default value.
                                if (m_eCurrentSchemaVersion < DBSchemaVersions.v120)
                                {
                                    break;
                                }

                                if (rdr["GlassObject"] != DBNull.Value)
                                {
                                    gd.GlassObject = Boolean.Parse(rdr["GlassObject"].ToString());
                                }
                                else
                                {
                                    gd.GlassObject = false;
                                }
                                break;
                            }
                        }
                    }
                }
                // Pairs and images are loaded only for a definition that was found. A null result
                // is also cached, so the same answer combination is not queried again.
                if (gd != null)
                {
                    LoadEntryDoorGlassDefinitionQuestionsAnswers(gd);
                    LoadEntryDoorGlassDefinitionImages(gd);
                }
                m_dicEntryDoorGlassDefinitions.Add(Key, gd);
            }

            return m_dicEntryDoorGlassDefinitions[Key];
        }

        /// <summary>
        /// Passing group 0 means that from v112 only definitions stored with GroupID 0 match.
        /// </summary>
        public EntryDoorGlassDefinitionList GetEntryDoorGlassDefinitions(Guid QuestionID, List<Guid> AnswerIDs)
        {
            return GetEntryDoorGlassDefinitions(QuestionID, AnswerIDs, 0);
        }

        /// <summary>
        /// Returns the definitions for each answer of one question, with a cache per question and
        /// group that holds a list for each answer. A definition linked to several of the requested
        /// answers appears once for each. An empty AnswerIDs list returns an empty list without a
        /// query.
        /// </summary>
        public EntryDoorGlassDefinitionList GetEntryDoorGlassDefinitions(Guid QuestionID, List<Guid> AnswerIDs, int GroupID)
        {
            if (Guid.Empty.Equals(QuestionID) || AnswerIDs == null || m_eCurrentSchemaVersion < DBSchemaVersions.v072)
            {
                return null;
            }

            string key = QuestionID.ToString() + GroupID.ToString();

            if (!m_dicMainGlassAnswersToEntryDoorGlassDefinitions.ContainsKey(key))
            {
                m_dicMainGlassAnswersToEntryDoorGlassDefinitions.Add(
                    key,
                    new Dictionary<Guid, List<EntryDoorGlassDefinition>>());
            }

            var AnswersIdsWithoutCacheEntries = new HashSet<Guid>();

            var glassDefinitions = m_dicMainGlassAnswersToEntryDoorGlassDefinitions[key];

            var result = new EntryDoorGlassDefinitionList();

            foreach (Guid AnswerID in AnswerIDs)
            {
                if (!glassDefinitions.ContainsKey(AnswerID))
                {
                    AnswersIdsWithoutCacheEntries.Add(AnswerID);
                    // An empty placeholder list is stored before the query, so an answer with no
                    // definitions is remembered as empty and is not queried again. An answer
                    // repeated in AnswerIDs adds its definitions once if it was uncached, and once
                    // for each occurrence if it was already cached.
                    glassDefinitions.Add(AnswerID, new List<EntryDoorGlassDefinition>());
                }
                else
                {
                    foreach (var entryDoorGlassDefinition in glassDefinitions[AnswerID])
                    {
                        result.Add(entryDoorGlassDefinition);
                    }
                }
            }

            // Only query the database for answers that are not cached yet.
            if (AnswersIdsWithoutCacheEntries.Count > 0)
            {
                // The caller only reaches this point with at least one uncached answer, so the IN
                // list built there is never empty.
                var uncachedEntryDoorGlassDefinitions = GetEntryDoorGlassDefinitionsUncached(QuestionID, AnswersIdsWithoutCacheEntries, GroupID);
                foreach (var pairing in uncachedEntryDoorGlassDefinitions)
                {
                    foreach (var definition in pairing.Value)
                    {
                        // The returned keys come only from the requested uncached answers, each of
                        // which already has a placeholder list above.
                        glassDefinitions[pairing.Key].Add(definition);
                        result.Add(definition);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Runs a single joined query for one question and a set of answers. It returns a map from
        /// each answer ID that has rows to new definition objects, and answers without rows are
        /// absent from the map. The same definition ID under two answers becomes two separate
        /// objects, and GlassObject is not read here.
        /// </summary>
        private Dictionary<Guid, List<EntryDoorGlassDefinition>> GetEntryDoorGlassDefinitionsUncached(
            Guid QuestionID,
            IEnumerable<Guid> AnswerIDs,
            int GroupID)
        {
            var definitions = new Dictionary<Guid, List<EntryDoorGlassDefinition>>();

            StringBuilder sb = new StringBuilder();

            // This query will return all glass definitions that include the
            // question and its answers specifed.
            sb.AppendLine("SELECT GDTA.AnswerID, GD.* ");
            sb.AppendLine("FROM   EntryDoorGlassDefinitionToAnswer GDTA WITH(NOLOCK)");
            sb.AppendLine("       INNER JOIN EntryDoorGlassDefinitions GD WITH(NOLOCK) ON GDTA.GlassDefinitionID = GD.ID ");
            sb.AppendLine("WHERE  GDTA.QuestionID = @QuestionID");

            // Add GroupID to the query if we're using a schema with
            // the GroupID field.
            if (m_eCurrentSchemaVersion >= DBSchemaVersions.v112)
            {
                sb.AppendLine(
                    @"       AND GD.GroupID = @GroupID");
            }

            // The answer IDs are written into the SQL text as quoted GUID strings, while the
            // question ID and group go in as parameters.
            sb.AppendLine(
                @"       AND GDTA.AnswerID IN (");

            // Loop over all the desired answer ids.
            bool first = true;
            foreach (Guid AnswerID in AnswerIDs)
            {
                if (!first)
                {
                    sb.Append(", ");
                }
                // A Guid appended here uses its default hyphenated format inside single quotes.
                sb.Append("'").Append(AnswerID).Append("'");
                first = false;
            }

            sb.AppendLine(@")");

            using (var conn = GetSQLConnection())
            using (var cmd = new SqlCommand(sb.ToString(), conn))
            {
                cmd.CommandType = CommandType.Text;
                cmd.Parameters.AddWithValue("@QuestionID", QuestionID);
                if (m_eCurrentSchemaVersion >= DBSchemaVersions.v112)
                {
                    cmd.Parameters.AddWithValue("@GroupID", GroupID);
                }
                using (var rdr = cmd.ExecuteReader())
                {
                    while (rdr.Read())
                    {
                        EntryDoorGlassDefinition gd = new EntryDoorGlassDefinition();
                        gd.ID = Int32.Parse(Convert.ToString(rdr["ID"]));
                        gd.Name = Convert.ToString(rdr["Name"]);
                        var answerID = new Guid(rdr["AnswerID"].ToString());
                        if (!definitions.ContainsKey(answerID))
                        {
                            definitions.Add(answerID, new List<EntryDoorGlassDefinition>());
                        }
                        definitions[answerID].Add(gd);
                    }
                }
            }

            // The pairs and images are loaded in one batch each, after the definitions connection
            // has been disposed.
            LoadEntryDoorGlassDefinitionQuestionsAnswers(definitions);
            LoadEntryDoorGlassDefinitionImages(definitions);

            return definitions;
        }

        /// <summary>
        /// Replaces the definition's QuestionsAnswers with a new list and adds one
        /// GenericQuestionToAnswer for each row linked to its ID.
        /// </summary>
        private void LoadEntryDoorGlassDefinitionQuestionsAnswers(EntryDoorGlassDefinition Definition)
        {
            if (Definition == null || m_eCurrentSchemaVersion < DBSchemaVersions.v072)
                return;

            StringBuilder sb = new StringBuilder();

            GenericQuestionToAnswer a;
            Definition.QuestionsAnswers = new GenericQuestionToAnswerList();

            using (SqlConnection conn = GetSQLConnection())
            {
                SqlCommand cmd;
                // The stored procedure and the inline query select on the same GlassDefinitionID,
                // and from v15 the procedure is used.
                if (m_eCurrentSchemaVersion >= DBSchemaVersions.v15)
                {
                    cmd = new SqlCommand("LoadEntryDoorGlassDefinitionQuestionsAnswers", conn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    SqlParameter paramDefinitionID = new SqlParameter("@GlassDefinitionID", SqlDbType.Int);
                    paramDefinitionID.Value = Definition.ID.ToString();
                    cmd.Parameters.Add(paramDefinitionID);
                }
                else
                {
                    sb.AppendLine("SELECT *");
                    sb.AppendLine("FROM EntryDoorGlassDefinitionToAnswer WITH (NOLOCK)");
                    sb.Append("WHERE [GlassDefinitionID] = " + Definition.ID.ToString());
                    cmd = new SqlCommand(sb.ToString(), conn);
                    cmd.CommandType = CommandType.Text;
                }
                using (SqlDataReader rdr = cmd.ExecuteReader())
                {
                    while (rdr.Read())
                    {
                        a = new GenericQuestionToAnswer();
                        a.QuestionID = new Guid(Convert.ToString(rdr["QuestionID"]));
                        a.AnswerID = new Guid(Convert.ToString(rdr["AnswerID"]));
                        Definition.QuestionsAnswers.Add(a);
                    }
                }
            }
        }

        /// <summary>
        /// Fills question-answer pairs for every definition in the map with one query. Objects are
        /// keyed by definition ID, so only the first object for each ID is filled, and the other
        /// objects with that ID then take over its list.
        /// </summary>
        private void LoadEntryDoorGlassDefinitionQuestionsAnswers(IDictionary<Guid, List<EntryDoorGlassDefinition>> Definition)
        {
            if (Definition == null || m_eCurrentSchemaVersion < DBSchemaVersions.v072)
                return;

            StringBuilder sb = new StringBuilder();

            sb.AppendLine("SELECT GlassDefinitionID, QuestionID, AnswerID");
            sb.AppendLine("FROM EntryDoorGlassDefinitionToAnswer WITH (NOLOCK)");
            sb.Append("WHERE [GlassDefinitionID] IN (");

            Dictionary<int, EntryDoorGlassDefinition> definitionDictionary =  new Dictionary<int, EntryDoorGlassDefinition>();

            foreach (var list in Definition.Values)
            {
                foreach (var define in list)
                {
                    if (definitionDictionary.ContainsKey(define.ID))
                    {
                        continue;
                    }
                    // The dictionary count doubles as a "not first" flag. A comma is written
                    // before every ID except the first distinct one.
                    if (definitionDictionary.Count > 0)
                    {
                        sb.Append(", ");
                    }
                    sb.Append(define.ID);
                    definitionDictionary.Add(define.ID, define);
                }
            }

            sb.Append(") ORDER BY GlassDefinitionID");

            // No query is sent when the map holds no definitions, so an empty IN list is never
            // executed.
            if (definitionDictionary.Count > 0)
            {
                using (SqlConnection conn = GetSQLConnection())
                using (SqlCommand cmd = new SqlCommand(sb.ToString(), conn))
                using (SqlDataReader rdr = cmd.ExecuteReader())
                {
                    EntryDoorGlassDefinition currentDefinition = null;
                    while (rdr.Read())
                    {
                        var definitionId = Convert.ToInt32(rdr["GlassDefinitionID"]);
                        // ORDER BY GlassDefinitionID keeps each definition's rows together, so a
                        // fresh list is created once per ID at its first row.
                        if (currentDefinition == null || currentDefinition.ID != definitionId)
                        {
                            currentDefinition = definitionDictionary[definitionId];
                            currentDefinition.QuestionsAnswers = new GenericQuestionToAnswerList();
                        }
                        currentDefinition.QuestionsAnswers.Add(
                            new GenericQuestionToAnswer(
                                new Guid(rdr["QuestionID"].ToString()),
                                new Guid(rdr["AnswerID"].ToString()))
                                );
                    }
                    // Copies each ID's list to every object with that ID. An object with no rows
                    // gets whatever list the first object with its ID already had.
                    foreach (var list in Definition.Values)
                    {
                        foreach (var define in list)
                        {
                            define.QuestionsAnswers = definitionDictionary[define.ID].QuestionsAnswers;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the definition's Images with a new list built from the rows for its ID. The
        /// inline query orders them by ImageIndex.
        /// </summary>
        private void LoadEntryDoorGlassDefinitionImages(EntryDoorGlassDefinition Definition)
        {
            if (Definition == null || m_eCurrentSchemaVersion < DBSchemaVersions.v072)
                return;

            EntryDoorGlassDefinitionImage i;
            StringBuilder sb = new StringBuilder();
            Definition.Images = new EntryDoorGlassDefinitionImageList();

            using (SqlConnection conn = GetSQLConnection())
            {
                SqlCommand cmd;
                if (m_eCurrentSchemaVersion >= DBSchemaVersions.v15)
                {
                    cmd = new SqlCommand("LoadEntryDoorGlassDefinitionImages", conn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    SqlParameter paramDefinitionID = new SqlParameter("@GlassDefinitionID", SqlDbType.Int);
                    paramDefinitionID.Value = Definition.ID.ToString();
                    cmd.Parameters.Add(paramDefinitionID);
                }
                else
                {
                    sb.AppendLine("SELECT *");
                    sb.AppendLine("FROM EntryDoorGlassDefinitionToImage WITH (NOLOCK)");
                    sb.AppendLine("WHERE [GlassDefinitionID] = " + Definition.ID.ToString());
                    sb.Append("ORDER BY [ImageIndex]");
                    cmd = new SqlCommand(sb.ToString(), conn);
                    cmd.CommandType = CommandType.Text;
                }
                using (SqlDataReader rdr = cmd.ExecuteReader())
                {
                    while (rdr.Read())
                    {
                        i = new EntryDoorGlassDefinitionImage();
                        // Every image takes the definition's own ID rather than a value read from
                        // the row.
                        i.DefinitionID = Convert.ToInt32(Definition.ID);
                        i.Height = float.Parse(Convert.ToString(rdr["Height"]));
                        i.ImageFileName = Convert.ToString(rdr["ImageFileName"]);
                        i.Index = Int32.Parse(Convert.ToString(rdr["ImageIndex"]));
                        i.Width = float.Parse(Convert.ToString(rdr["Width"]));
                        Definition.Images.Add(i);
                    }
                }
            }
        }

        /// <summary>
        /// Loads images for every definition in the map with one query, following the same
        /// dedupe-then-share pattern as the batch question-answer loader.
        /// </summary>
        private void LoadEntryDoorGlassDefinitionImages(IDictionary<Guid, List<EntryDoorGlassDefinition>> Definition)
        {

            if (Definition == null || m_eCurrentSchemaVersion < DBSchemaVersions.v072)
                return;

            StringBuilder sb = new StringBuilder();

            sb.AppendLine("SELECT GlassDefinitionID, Height, ImageFileName, ImageIndex, Width");
            sb.AppendLine("FROM EntryDoorGlassDefinitionToImage");
            sb.AppendLine("WHERE [GlassDefinitionID] IN ( ");

            Dictionary<int, EntryDoorGlassDefinition> definitionDictionary = new Dictionary<int, EntryDoorGlassDefinition>();

            foreach (var list in Definition.Values)
            {
                foreach (var define in list)
                {
                    if (definitionDictionary.ContainsKey(define.ID))
                    {
                        continue;
                    }
                    if (definitionDictionary.Count > 0)
                    {
                        sb.Append(", ");
                    }
                    sb.Append(define.ID);
                    definitionDictionary.Add(define.ID, define);
                }
            }

            sb.Append(") ");

            // Sorting by definition and then by index keeps each definition's rows together and
            // puts every image list in index order.
            sb.Append("ORDER BY GlassDefinitionID, ImageIndex");

            if (definitionDictionary.Count > 0)
            {
                using (SqlConnection conn = GetSQLConnection())
                using (SqlCommand cmd = new SqlCommand(sb.ToString(), conn))
                using (SqlDataReader rdr = cmd.ExecuteReader())
                {
                    EntryDoorGlassDefinition currentDefinition = null;
                    while (rdr.Read())
                    {
                        var definitionId = Convert.ToInt32(rdr["GlassDefinitionID"]);
                        if (currentDefinition == null || currentDefinition.ID != definitionId)
                        {
                            currentDefinition = definitionDictionary[definitionId];
                            // The first row for a definition replaces its Images with a new list.
                            // A definition with no image rows keeps the images it already had.
                            currentDefinition.Images = new EntryDoorGlassDefinitionImageList();
                        }
                        currentDefinition.Images.Add(
                            new EntryDoorGlassDefinitionImage(
                                definitionId,
                                Convert.ToInt32(rdr["ImageIndex"]),
                                Convert.ToSingle(rdr["Height"]),
                                Convert.ToSingle(rdr["Width"]),
                                Convert.ToString(rdr["ImageFileName"]))
                                );
                    }
                    foreach (var list in Definition.Values)
                    {
                        foreach (var define in list)
                        {
                            // Objects that share an ID end up holding the same image list instance
                            // as the first object with that ID.
                            define.Images = definitionDictionary[define.ID].Images;
                        }
                    }
                }
            }
        }

        #endregion Entry Door Methods
    }
}
