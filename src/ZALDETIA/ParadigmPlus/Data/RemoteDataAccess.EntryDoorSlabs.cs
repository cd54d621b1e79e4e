/*
 * Looks up entry door slab definitions and glass offset groups for a window from the SQL database,
 * and caches each result, null included, in instance dictionaries keyed by concatenated answer
 * IDs. GetEntryDoorSlabDefinition turns the window's call width, call height, visible attribute
 * answers and entry door group into a key and, on a cache miss, runs one query and then fills the
 * definition's glass and question answer lists. GetEntryDoorSlabGlassOffsetGroup calls it first,
 * adds the window's current main glass answer, and on a miss loads the group with its offsets and
 * daylight opening offsets. Most loaders choose between a stored procedure and inline SQL by
 * comparing m_eCurrentSchemaVersion with named schema versions. GetWindowQuestion reads a single
 * question either from the Questions table or from the window itself, depending on ePKDataMethod.
 */
using RaptorDB;
using ZALDETIA;
using ZALDETIA.CommonLibrary;
using ZALDETIA.ParadigmPlus.Data.Cache;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Linq;

namespace ZALDETIA.ParadigmPlus.Data
{
    public partial class RemoteDataAccess : IAppDataAccess
    {
        #region "Public Functions"

        /// <summary>
        /// Gets the entry door slab definition for the window.
        /// </summary>
        /// <remarks>
        /// Considerations for database schema version 39 and beyond.
        /// </remarks>
        /// <param name="Window">The window whose entry door attributes are used to find the appropriate slab definition.</param>
        /// <returns>ZALDETIA.ParadigmPlus.EntryDoorSlabDefinition or null if one does not exist</returns>
        /// <returns>Null if no entry door slab definitions exist or the window does not exist or window is not an entry door.</returns>
        public EntryDoorSlabDefinition GetEntryDoorSlabDefinition(object Window)
        {
            // A null window, or a schema older than Version39KMIND, returns null before the cache
            // is touched, so these calls never add cache entries.
            if (Window == null)
                return null;
            if (m_eCurrentSchemaVersion < DBSchemaVersions.Version39KMIND)
                return null;

            // The parameter is typed object, but the cast throws InvalidCastException for anything
            // that is not an AWindow.
            AWindow window = (AWindow)Window;
            // objCallSizeQuestions holds the IDs of the entry door attribute questions, and
            // laAnswers collects the window's own visible Question instances with those IDs, in
            // the window's group and question order.
            List<Guid> objCallSizeQuestions = new List<Guid>();
            List<Question> laAnswers = new List<Question>();
            Dimension objWidth = null;
            Dimension objHeight = null;
            Question objGlassQuestion = null;

            //Get the dimensions.
            string strWidthAnswerGuid = System.Guid.Empty.ToString();
            // Both strings start as the empty Guid text and are replaced only when
            // GetCallSizeAnswer finds an answer, so the cache key and the CallWidth/CallHeight
            // filters are always built from two Guid strings.
            string strHeightAnswerGuid = System.Guid.Empty.ToString();

            objWidth = window.Dimensions.FindByType(MeasurementTypes.eCallWidth);
            objHeight = window.Dimensions.FindByType(MeasurementTypes.eCallHeight);

            // Both call dimensions must exist, be visible and have a current answer; otherwise
            // null is returned without caching, so the lookup runs again on the next call.
            if (objWidth == null || objWidth.Visible == false || objWidth.CurrentAnswer == null ||
                objHeight == null || objHeight.Visible == false || objHeight.CurrentAnswer == null)
            {
                return null;
            }

            // The backend name of the dimension's current answer is used to resolve the Answer
            // whose ID goes into the key and the query.
            string strAnswerBackendName = objWidth.CurrentAnswerBackendName;
            Answer widthAnswer = window.GetCallSizeAnswer(MeasurementTypes.eCallWidth, strAnswerBackendName);

            if (widthAnswer != null)
            {
                strWidthAnswerGuid = widthAnswer.ID.ToString();
            }

            strAnswerBackendName = objHeight.CurrentAnswerBackendName;
            Answer heightAnswer = window.GetCallSizeAnswer(MeasurementTypes.eCallHeight, strAnswerBackendName);

            if (heightAnswer != null)
            {
                strHeightAnswerGuid = heightAnswer.ID.ToString();
            }

            objGlassQuestion = GetEntryDoorMainGlassQuestion(Window);

            // Only questions in the Attribute category take part in the match; their IDs decide
            // which window questions are collected below.
            foreach (Question entryAttributeQuestion in GetEntryDoorQuestions(Window, EntryDoorQuestionCategories.Attribute))
            {
                objCallSizeQuestions.Add(entryAttributeQuestion.QuestionID);
            }

            // Now get all questions that we are interested in.
            foreach (QuestionGroup group in window.QuestionGroups)
            {
                foreach (Question q in group.Questions)
                {
                    // A question must be both listed and visible; a listed ID that appears in more
                    // than one group is added once per appearance.
                    if (objCallSizeQuestions.Contains(q.QuestionID) && q.Visible)
                    {
                        laAnswers.Add(q);
                    }
                }
            }

            //if the number of questions in objCallSizeQuestions does not match those in laAnswers.Count
            //then an attribute question might not be displayed as visible or we could have an additional 
            //visible question display on the window.
            if (objCallSizeQuestions.Count != laAnswers.Count)
            {
                // This null is not cached either, so a window with a hidden attribute question is
                // checked afresh on every call.
                return null;
            }

            // The key is a plain concatenation with no separators: width answer ID + height answer
            // ID + one value per attribute question + EntryDoorGroupID. With attribute answers A
            // and B and group 3 the key is W + H + A + B + "3", and the order follows laAnswers.
            string strMapKey = string.Empty;
            strMapKey += strWidthAnswerGuid + strHeightAnswerGuid;

            foreach (Question q in laAnswers)
            {
                // A question with no selected Answer adds its string value to the key, while the
                // SQL below matches it against the empty Guid, so different typed values give
                // different keys that run the same query.
                strMapKey += q.CurrentAnswer == null ? q.CurrentStringValue : q.CurrentAnswer.ID.ToString();
            }

            strMapKey += window.EntryDoorGroupID.ToString();

            //get the entry door slab definition from the map.
            if (!m_dicEntryDoorSlabDefinitions.ContainsKey(strMapKey))
            {
                // On a cache miss, definition stays null unless a row is read, and that null is
                // cached below just like a found definition.
                EntryDoorSlabDefinition definition = null;
                StringBuilder sql = new StringBuilder();

                bool first = true;
                string concat = string.Empty;

                // The subquery keeps slab definitions that have one
                // EntryDoorSlabDefinitionToAnswer row per listed question/answer pair; HAVING
                // COUNT(*) equal to the pair count means every pair must match. With two attribute
                // questions, a definition that matches only one pair has a count of 1 and is
                // dropped.
                sql.AppendLine("SELECT TOP (1) *");
                sql.AppendLine("FROM EntryDoorSlabDefinitions D WITH (NOLOCK)");
                sql.AppendLine("WHERE [ID] IN");
                sql.AppendLine("(");
                sql.AppendLine("SELECT [SlabDefinitionID]");
                sql.AppendLine("FROM EntryDoorSlabDefinitionToAnswer WITH (NOLOCK)");

                if (laAnswers.Count > 0)
                {
                    sql.AppendLine("WHERE (");
                    foreach (Question question in laAnswers)
                    {
                        // The first pair is written without a prefix, and each later pair is
                        // joined to the ones before it with OR inside the parenthesised WHERE.
                        concat = first ? string.Empty : "OR ";
                        concat += "([QuestionID] = '" + question.QuestionID + "' AND [AnswerID] = '";
                        // A question without a selected Answer is matched against the empty Guid
                        // in AnswerID.
                        concat += question.CurrentAnswer == null ? System.Guid.Empty.ToString() : question.CurrentAnswer.ID.ToString();
                        concat += "')";
                        sql.AppendLine(concat);
                        first = false;
                    }
                    sql.AppendLine(" ) ");
                }

                sql.AppendLine("GROUP BY [SlabDefinitionID]");
                sql.AppendLine("HAVING COUNT(*) = " + laAnswers.Count);
                sql.AppendLine(")");
                sql.AppendLine("AND D.[CallWidth] = '" + strWidthAnswerGuid + "'");
                sql.AppendLine("AND D.[CallHeight] = '" + strHeightAnswerGuid + "'");
                // The GroupID filter is only added for schema Version67CattailsBarton_ID and
                // later; on older schemas the group still changes the cache key but not the query.
                if (m_eCurrentSchemaVersion >= DBSchemaVersions.Version67CattailsBarton_ID)
                {
                    sql.AppendLine("AND D.[GroupID] = " + window.EntryDoorGroupID);
                }

                using (SqlConnection connection = GetSQLConnection())
                {
                    SqlCommand command = new SqlCommand(sql.ToString(), connection);

                    command.CommandType = System.Data.CommandType.Text;

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        // Only the first row is used, because of TOP (1) and the break. CallWidth
                        // and CallHeight are taken from the window's dimension Answers collections
                        // by the Guid in the row, so that Guid must exist in those collections.
                        while (reader.Read())
                        {
                            definition = new EntryDoorSlabDefinition();
                            definition.ID = int.Parse(Convert.ToString(reader["ID"]));
                            definition.Name = Convert.ToString(reader["Name"]);
                            definition.ImageFileName = Convert.ToString(reader["ImageFileName"]);
                            definition.CallWidth = (Answer)objWidth.Answers[new Guid(Convert.ToString(reader["CallWidth"]))].Clone();
                            definition.CallHeight = (Answer)objHeight.Answers[new Guid(Convert.ToString(reader["CallHeight"]))].Clone();
                            break;
                        }
                    }
                }

                // The answer lists are loaded only for a found definition, since both loaders
                // select by its ID.
                if (definition != null)
                {
                    LoadEntryDoorSlabDefinitionGlassAnswers(definition);
                    LoadEntryDoorSlabDefinitionQuestionsAnswers(definition);
                }

                // Add follows the ContainsKey check on the same key, so no duplicate key is added
                // here; a stored null means a later call with the same key skips the database.
                m_dicEntryDoorSlabDefinitions.Add(strMapKey, definition);
            }
            // Every call with the same key returns the same cached instance, or null.
            return m_dicEntryDoorSlabDefinitions[strMapKey];
        }

        /// <summary>
        /// Gets all of the entry door slab definition records that match the specified call sizes.
        /// </summary>
        /// <param name="CallWidth">The answer on the Dimension question that represents the call width of the entry door.</param>
        /// <param name="CallHeight">The answer on the Dimension question that represents the call height of the entry door.</param>
        /// <returns>ZALDETIA.ParadigmPlus.DataAccess.EntryDoorSlabDefinitionList or empty list if there are none to return.</returns>
        public EntryDoorSlabDefinitionList GetEntryDoorSlabDefinitions(Answer CallWidth, Answer CallHeight)
        {
            // A GroupID of 0 is passed on to the three-argument overload.
            return GetEntryDoorSlabDefinitions(CallWidth, CallHeight, 0);
        }

        /// <summary>
        /// Gets all of the entry door slab definition records that match the specified call sizes and group id
        /// </summary>
        /// <param name="CallWidth">The answer on the Dimension question that represents the call width of the entry door.</param>
        /// <param name="CallHeight">The answer on the Dimension question that represents the call height of the entry door.</param>
        /// <param name="GroupID">The EntryDoorGroup identifier</param>
        /// <returns>ZALDETIA.ParadigmPlus.DataAccess.EntryDoorSlabDefinitionList or empty list if there are none to return.</returns>
        public EntryDoorSlabDefinitionList GetEntryDoorSlabDefinitions(Answer CallWidth, Answer CallHeight, int GroupID)
        {
            // Both call-size overloads end up in the parameters overload, so all of them query the
            // same way.
            EntryDoorSlabDefinitionLookupParameters options = new EntryDoorSlabDefinitionLookupParameters()
            {
                CallWidth = CallWidth,
                CallHeight = CallHeight,
                GroupId = GroupID
            };

            return GetEntryDoorSlabDefinitions(options);
        }

        /// <summary>
        /// Gets all of the entry door slab definition records that match the specified parameters.
        /// </summary>
        /// <param name="parameters">Normalized call sizes (if specified) and group (if specified)</param>
        /// <returns>ZALDETIA.ParadigmPlus.DataAccess.EntryDoorSlabDefinitionList or empty list if there are none to return.</returns>
        public EntryDoorSlabDefinitionList GetEntryDoorSlabDefinitions(EntryDoorSlabDefinitionLookupParameters parameters)
        {
            // The OnDemandConnection is disposed when the static helper returns. The helper
            // receives the schema version, the parameters, the instance cache and its settings,
            // with null as the second argument.
            using (OnDemandConnection oDB = new OnDemandConnection(sDataBaseLocation))
            {
                return DataAccessStatic.GetEntryDoorSlabDefinitions(
                    oDB,
                    null,
                    m_eCurrentSchemaVersion,
                    parameters,
                    m_oCache,
                    m_oCacheSettings
                );
            }
        }

        /// <summary>
        /// Loads all the glass answers associated with the slab definition.
        /// </summary>
        /// <param name="Definition">The definition to load the glass lookup answers.</param>
        private void LoadEntryDoorSlabDefinitionGlassAnswers(EntryDoorSlabDefinition Definition)
        {
            // A null definition or a schema older than Version39KMIND leaves GlassQuestionsAnswers
            // untouched.
            if (Definition == null)
            {
                return;
            }

            if (m_eCurrentSchemaVersion < DBSchemaVersions.Version39KMIND)
            {
                return;
            }

            GenericQuestionToAnswer obj = null;
            StringBuilder sql = new StringBuilder();

            // The list is replaced before reading, so a repeated call rebuilds it instead of
            // appending to it.
            Definition.GlassQuestionsAnswers = new GenericQuestionToAnswerList();
            
            using (SqlConnection connection = GetSQLConnection())
            {
                SqlCommand command;
                // Schema Version44TopNTulsa_SSR and later use the stored procedure; older schemas
                // read EntryDoorSlabDefinitionToGlass directly. Both paths must return the
                // GlassQuestionID and GlassAnswerID columns.
                if (m_eCurrentSchemaVersion >= DBSchemaVersions.Version44TopNTulsa_SSR)
                {
                    command = new SqlCommand("LoadEntryDoorSlabDefinitionGlassAnswers", connection);
                    command.CommandType = System.Data.CommandType.StoredProcedure;
                    System.Data.SqlClient.SqlParameter parameter;
                    parameter = new System.Data.SqlClient.SqlParameter("@SlabDefinitionID", System.Data.SqlDbType.Int);
                    parameter.Value = Definition.ID.ToString();
                    command.Parameters.Add(parameter);
                }
                else
                {
                    sql.AppendLine("SELECT *");
                    sql.AppendLine("FROM EntryDoorSlabDefinitionToGlass WITH (NOLOCK)");
                    sql.Append("WHERE [SlabDefinitionID] = " + Definition.ID.ToString());
                    command = new SqlCommand(sql.ToString(), connection);
                    command.CommandType = System.Data.CommandType.Text;
                }

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        obj = new GenericQuestionToAnswer();
                        // A NULL column converts to an empty string, which new Guid rejects with a
                        // FormatException, so each row needs both IDs.
                        obj.QuestionID = new System.Guid(Convert.ToString(reader["GlassQuestionID"]));
                        obj.AnswerID = new System.Guid(Convert.ToString(reader["GlassAnswerID"]));
                        Definition.GlassQuestionsAnswers.Add(obj);
                    }
                }
            }
        }

        
        /// <summary>
        /// Loads all the question answers associated with the slab definition.
        /// </summary>
        /// <param name="Definition">The definition to load the question lookup answers.</param>
        private void LoadEntryDoorSlabDefinitionQuestionsAnswers(EntryDoorSlabDefinition Definition)
        {
            // Same guards as the glass loader: with a null definition or an old schema,
            // QuestionsAnswers is not assigned.
            if (Definition == null)
            {
                return;
            }

            if (m_eCurrentSchemaVersion < DBSchemaVersions.Version39KMIND)
            {
                return;
            }

            GenericQuestionToAnswer obj = null;
            StringBuilder sql = new StringBuilder();

            // Before version 44 the rows come from EntryDoorSlabDefinitionToAnswer, the same table
            // the definition lookup matched against, so the list holds every question/answer pair
            // stored for the definition.
            Definition.QuestionsAnswers = new GenericQuestionToAnswerList();
            
            using (SqlConnection connection = GetSQLConnection())
            {
                SqlCommand command;
                if (m_eCurrentSchemaVersion >= DBSchemaVersions.Version44TopNTulsa_SSR)
                {
                    command = new SqlCommand("LoadEntryDoorSlabDefinitionQuestionsAnswers", connection);
                    command.CommandType = System.Data.CommandType.StoredProcedure;
                    System.Data.SqlClient.SqlParameter parameter;
                    parameter = new System.Data.SqlClient.SqlParameter("@SlabDefinitionID", System.Data.SqlDbType.Int);
                    parameter.Value = Definition.ID.ToString();
                    command.Parameters.Add(parameter);
                }
                else
                {
                    sql.AppendLine("SELECT *");
                    sql.AppendLine("FROM EntryDoorSlabDefinitionToAnswer WITH (NOLOCK)");
                    sql.Append("WHERE [SlabDefinitionID] = " + Definition.ID.ToString());
                    command = new SqlCommand(sql.ToString(), connection);
                    command.CommandType = System.Data.CommandType.Text;
                }

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        obj = new GenericQuestionToAnswer();
                        // As with the glass rows, QuestionID and AnswerID must be non-NULL Guid
                        // text or new Guid throws.
                        obj.QuestionID = new System.Guid(Convert.ToString(reader["QuestionID"]));
                        obj.AnswerID = new System.Guid(Convert.ToString(reader["AnswerID"]));
                        Definition.QuestionsAnswers.Add(obj);
                    }
                }
            }
        }            

        /// <summary>
        /// Gets the entry door slab glass offset group for the window.
        /// </summary>
        /// <remarks>
        /// Considerations for database schema version 39 and beyond.
        /// get the group will tell you which of the preselected glass, if available, should 
        /// be defaulted and also to which group of the possible 32 the entry door should be 
        /// assigned.
        /// </remarks>
        /// <param name="Window">ZALDETIA.ParadigmPlus.Window</param>
        /// <returns>ZALDETIA.ParadigmPlus.EntryDoorSlabGlassOffsetGroup</returns>
        public EntryDoorSlabGlassOffsetGroup GetEntryDoorSlabGlassOffsetGroup(object Window)
        {
            // Same guards as the definition lookup: a null window or a schema older than
            // Version39KMIND returns null without caching.
            if (Window == null)
                return null;
            if (m_eCurrentSchemaVersion < DBSchemaVersions.Version39KMIND)
                return null;

            AWindow o = (AWindow)Window;
            // The definition lookup runs first and may return null; in that case intDefinitionID
            // stays 0 and the key starts with the glass ID.
            EntryDoorSlabDefinition definition = GetEntryDoorSlabDefinition(o);
            Question objGlassQuestion = GetEntryDoorMainGlassQuestion(Window);
            Answer objCurrentGlass = null;
            Guid objCurrentGlassGuid = System.Guid.Empty;
            int intDefinitionID = 0;
            string strMapKey = string.Empty;

            if (definition != null)
            {
                intDefinitionID = definition.ID;
            }

            // The current glass is read from the window's own Question instance with the main
            // glass question's ID. Both loops stop at the first match, and the value stays null if
            // there is no glass question or no answer.
            if (objGlassQuestion != null)
            {
                bool questionFound = false;
                foreach (QuestionGroup group in o.QuestionGroups)
                {
                    foreach (Question question in group.Questions)
                    {
                        if (question.QuestionID.Equals(objGlassQuestion.QuestionID))
                        {
                            objCurrentGlass = question.CurrentAnswer;
                            questionFound = true;
                            break;
                        }
                    }
                    if (questionFound)
                    {
                        break;
                    }
                }
            }

            if (objCurrentGlass != null)
            {
                objCurrentGlassGuid = objCurrentGlass.ID;
            }

            // Example: definition 12, glass answer G and entry door group 3 give the key "12" + G
            // + "3". With no definition, the key is G + "3"; with no glass, the empty Guid text
            // takes G's place.
            strMapKey = (definition != null) ? definition.ID.ToString() : string.Empty;
            strMapKey += objCurrentGlassGuid.ToString();
            strMapKey += o.EntryDoorGroupID.ToString();

            //get the entry door slab offset group from the map.
            if (!m_dicEntryDoorSlabGlassOffsetGroups.ContainsKey(strMapKey))
            {
                EntryDoorSlabGlassOffsetGroup group = null;
                StringBuilder sql = new StringBuilder();

                using (SqlConnection connection = GetSQLConnection())
                {
                    SqlCommand command;
                    // The stored procedure receives the definition ID, which is 0 when there is no
                    // definition, and the glass answer ID. From Version67CattailsBarton_ID on it
                    // also receives the entry door group.
                    if (m_eCurrentSchemaVersion >= DBSchemaVersions.Version44TopNTulsa_SSR)
                    {
                        command = new SqlCommand("GetEntryDoorSlabGlassOffsetGroup", connection);
                        command.CommandType = System.Data.CommandType.StoredProcedure;

                        System.Data.SqlClient.SqlParameter parameter;
                        parameter = new System.Data.SqlClient.SqlParameter("@SlabDefinitionID", System.Data.SqlDbType.Int);
                        parameter.Value = intDefinitionID.ToString();
                        command.Parameters.Add(parameter);

                        parameter = new System.Data.SqlClient.SqlParameter("@GlassAnswerID", System.Data.SqlDbType.UniqueIdentifier);
                        parameter.Value = objCurrentGlassGuid;
                        command.Parameters.Add(parameter);

                        if (m_eCurrentSchemaVersion >= DBSchemaVersions.Version67CattailsBarton_ID)
                        {
                            parameter = new System.Data.SqlClient.SqlParameter("@EntryDoorGroupID", System.Data.SqlDbType.Int);
                            parameter.Value = o.EntryDoorGroupID;
                            command.Parameters.Add(parameter);
                        }
                    }
                    else
                    {
                        // The inline path matches the definition ID or -1 together with the glass
                        // answer ID, and does not filter by entry door group. Without a
                        // definition, intDefinitionID is 0, so only rows for 0 or -1 can match.
                        sql.AppendLine("SELECT TOP(1) *");
                        sql.AppendLine("FROM EntryDoorSlabGlassOffsetGroups WITH (NOLOCK)");
                        sql.AppendLine("WHERE [ID] IN");
                        sql.AppendLine("(");
                        sql.AppendLine("SELECT TOP(1) [GroupID]");
                        sql.AppendLine("FROM EntryDoorSlabGlassOffsetCases WITH (NOLOCK)");
                        sql.AppendLine("WHERE ([SlabDefinitionID] = " + intDefinitionID.ToString() + " OR [SlabDefinitionID] = -1)");
                        sql.AppendLine("AND [GlassAnswerID] = '" + objCurrentGlassGuid.ToString() + "'");
                        sql.AppendLine("ORDER BY SlabDefinitionID DESC"); //When a slab has no definition, it has a -1 paired
                        sql.AppendLine(")");                                    //the first row selected back should be a slab with a definition.
                        command = new SqlCommand(sql.ToString(), connection);
                        command.CommandType = System.Data.CommandType.Text;
                    }
                
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        // Only the first returned row becomes the group.
                        while (reader.Read())
                        {
                            group = new EntryDoorSlabGlassOffsetGroup();
                            group.ID = int.Parse(reader["ID"].ToString());
                            group.Name = reader["Name"].ToString();
                            break;
                        }
                    }
                }

                // For a found group, Offsets is loaded, Cases is replaced with one case pairing
                // this window's definition and glass answer (either may be null), and the daylight
                // opening offsets are loaded. The cached group keeps the case built by the first
                // window that produced this key.
                if (group != null)
                {
                    LoadEntryDoorSlabGlassOffsets(group);
                    group.Cases = new EntryDoorSlabGlassOffsetCaseList();
                    group.Cases.Add(new EntryDoorSlabGlassOffsetCase(definition, objCurrentGlass));
                    LoadEntryDoorDaylightOpeningOffsets(group);
                }

                // A null group is cached as well, so a combination with no group does not query
                // again.
                m_dicEntryDoorSlabGlassOffsetGroups.Add(strMapKey, group);
            }
            return m_dicEntryDoorSlabGlassOffsetGroups[strMapKey];
        }

        /// <summary>
        /// Loads all the glass offsets associated with an entry door glass offset group.
        /// </summary>
        private void LoadEntryDoorSlabGlassOffsets(EntryDoorSlabGlassOffsetGroup Group)
        {
            // With a null group or a schema older than Version39KMIND, Offsets is not assigned.
            if (Group == null)
            {
                return;
            }

            if (m_eCurrentSchemaVersion < DBSchemaVersions.Version39KMIND)
            {
                return;
            }

            EntryDoorSlabGlassOffset obj;
            StringBuilder sql = new StringBuilder();

            // Offsets is replaced before reading, so a repeated call rebuilds the list instead of
            // appending to it.
            Group.Offsets = new EntryDoorSlabGlassOffsetList();

            using (SqlConnection connection = GetSQLConnection())
            {
                SqlCommand command;
                if (m_eCurrentSchemaVersion >= DBSchemaVersions.Version44TopNTulsa_SSR)
                {
                    // From Version44TopNTulsa_SSR the stored procedure supplies the rows; the
                    // inline fallback orders them by [Order] so that the list follows that column.
                    command = new SqlCommand("LoadEntryDoorSlabGlassOffsets", connection);
                    command.CommandType = System.Data.CommandType.StoredProcedure;
                    System.Data.SqlClient.SqlParameter parameter;
                    parameter = new System.Data.SqlClient.SqlParameter("@GroupID", System.Data.SqlDbType.Int);
                    parameter.Value = Group.ID.ToString();
                    command.Parameters.Add(parameter);
                }
                else
                {
                    sql.AppendLine("SELECT *");
                    sql.AppendLine("FROM EntryDoorSlabGlassOffsets WITH (NOLOCK)");
                    sql.AppendLine("WHERE GroupID = " + Group.ID.ToString());
                    sql.Append("ORDER BY [Order]");
                    command = new SqlCommand(sql.ToString(), connection);
                    command.CommandType = System.Data.CommandType.Text;
                }

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        obj = new EntryDoorSlabGlassOffset();
                        // GroupID comes from the group passed in, not from the row.
                        obj.GroupID = Group.ID;
                        obj.Order = int.Parse(reader["Order"].ToString());
                        // CenterOffsetX is parsed from the text of the column value; a NULL gives
                        // false and a NULL OffsetX gives 0. OffsetY has no NULL check, so a NULL
                        // converts to an empty string and float.Parse throws a FormatException.
                        obj.CenterX = reader["CenterOffsetX"] != DBNull.Value ? bool.Parse(reader["CenterOffsetX"].ToString()) : false;
                        obj.X = reader["OffsetX"] != DBNull.Value ? float.Parse(reader["OffsetX"].ToString()) : 0; //0 has been hard coded until the design decision for null valued x offsets are decided.
                        obj.Y = float.Parse(reader["OffsetY"].ToString());
                        Group.Offsets.Add(obj);
                    }
                }
            }
        }

        /// <summary>
        /// Fills the daylight opening offsets of a glass offset group, only on schema
        /// Version86EntryDoorDaylightOptions_Bairs and later; on older schemas and for a null
        /// group, DaylightOpeningOffsets is not assigned at all.
        /// </summary>
        private void LoadEntryDoorDaylightOpeningOffsets(EntryDoorSlabGlassOffsetGroup entryDoorGroup)
        {
            if (entryDoorGroup is null)
            {
                return;
            }

            if (m_eCurrentSchemaVersion < DBSchemaVersions.Version86EntryDoorDaylightOptions_Bairs)
            {
                return;
            }

            // The list is replaced before reading, so it holds only the rows for the current group
            // ID.
            entryDoorGroup.DaylightOpeningOffsets = new EntryDoorDaylightOpeningOffsetList();

            using (SqlConnection connection = GetSQLConnection())
            {
                StringBuilder sql = new StringBuilder();
                sql.AppendLine("SELECT *");
                sql.AppendLine("FROM EntryDoorDaylightOpeningOffsets");
                sql.AppendLine("WHERE GroupID = " + entryDoorGroup.ID.ToString());

                using (SqlCommand command = new SqlCommand(sql.ToString(), connection))
                {
                    command.CommandType = CommandType.Text;

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            EntryDoorDaylightOpeningOffset offset = new EntryDoorDaylightOpeningOffset();

                            // Convert.ToInt32 and Convert.ToSingle throw on DBNull, so these
                            // columns must be non-NULL. OffsetType is cast to the enum without a
                            // range check, so a value with no named member is kept as its number.
                            offset.ID = Convert.ToInt32(reader["ID"]);
                            offset.GroupID = Convert.ToInt32(reader["GroupID"]);
                            offset.OffsetType = (DaylightOpeningOffsetType)Convert.ToInt32(reader["OffsetType"]);
                            offset.OffsetValue = Convert.ToSingle(reader["OffsetValue"]);

                            entryDoorGroup.DaylightOpeningOffsets.Add(offset);
                        }
                    }
                }
            }
        }
        #endregion "Public Functions"

        #region "Private Functions"

        /// <summary>
        /// Returns one question by ID. With ePKDataMethod set to eDatabaseQueries it reads the
        /// question from the database and ignores Window; with ePowerKeyDriven it takes it from the
        /// window; with any other value it returns null.
        /// </summary>
        private Question GetWindowQuestion(object Window, Guid ID)
        {
            Question question = null;

            // If no row matches, question stays null and null is returned.
            if (ePKDataMethod == PKDataMethods.eDatabaseQueries)
            {
                // Get the questions.
                StringBuilder oSQL = new StringBuilder();

                using (SqlConnection oConnection = GetSQLConnection())
                {
                    SqlCommand oCommand;
                    if (m_eCurrentSchemaVersion >= DBSchemaVersions.Version44TopNTulsa_SSR)
                    {
                        oCommand = new SqlCommand("GetWindowQuestion", oConnection);
                        oCommand.CommandType = System.Data.CommandType.StoredProcedure;
                        System.Data.SqlClient.SqlParameter oSqlParamater;
                        oSqlParamater = new System.Data.SqlClient.SqlParameter("@QuestionID", System.Data.SqlDbType.UniqueIdentifier);
                        oSqlParamater.Value = ID;
                        oCommand.Parameters.Add(oSqlParamater);
                    }
                    else
                    {
                        oSQL.AppendLine("SELECT *");
                        oSQL.AppendLine("FROM Questions Q WITH (NOLOCK)");
                        oSQL.Append("WHERE Q.QuestionID = '" + ID.ToString() + "'");

                        oCommand = new SqlCommand(oSQL.ToString(), oConnection);
                        oCommand.CommandType = System.Data.CommandType.Text;
                    }

                    using (SqlDataReader oReader = oCommand.ExecuteReader())
                    {
                        // Each row creates a new Question, so if several rows match, the last one
                        // is returned.
                        while (oReader.Read() == true)
                        {
                            question = new Question();

                            // The (int) casts need these columns to come back as int;
                            // Convert.ToBoolean on an int gives true for any nonzero value.
                            question.CausesRedraw = Convert.ToBoolean((int)oReader["CausesRedraw"]);
                            question.QuestionID = (Guid)oReader["QuestionID"];
                            question.QuestionType = (QuestionTypes)oReader["QuestionType"];
                            question.UOMConversion = Convert.ToBoolean((int)oReader["uomConversion"]);
                            // Visible is read once and copied to DefaultVisible, so a new question
                            // starts in its default visibility.
                            bool visible = Convert.ToBoolean((int)oReader["Visible"]);
                            question.Visible = visible;
                            question.DefaultVisible = visible;
                            question.BackendName = Convert.ToString(oReader["BackendName"]);
                            question.CommonLogicValue = (CommonLogicValues)oReader["CommonLogicValue"];
                            question.DeletesGlass = Convert.ToBoolean((int)oReader["DeleteGlass"]);
                            question.QuestionOrder = (int)oReader["QuestionOrder"];
                            // DisplayName goes through Translate, keyed by the Questions table,
                            // the question ID and the column name.
                            question.DisplayName = DataAccessStatic.Translate(oReader["DisplayName"].ToString(), TranslationTables.Questions, question.QuestionID.ToString(), "DisplayName", m_bEnableTranslator, m_oTranslator);

                            // Columns read inside an empty try/catch are optional: if the column
                            // is missing or the cast fails, the property keeps its existing value
                            // and reading goes on.
                            Object val;
                            try
                            {
                                val = oReader["DefaultAnswer"];
                                if(val != DBNull.Value)
                                    question.DefaultAnswer = (string)val;
                            }
                            catch
                            {
                            }

                            try
                            {
                                val = oReader["ExcludeFromHash"];
                                if (val != DBNull.Value)
                                    question.ExcludeFromHash = Convert.ToBoolean((int)val);
                            }
                            catch
                            {
                            }


                            // These columns are gated by schema version instead of try/catch, so
                            // on a schema that should have them, a missing column throws out of
                            // the method.
                            if (m_eCurrentSchemaVersion >= DBSchemaVersions.Version3AlphaMerge)
                            {
                                val = oReader["IncludeInAttributeDisplay"];
                                if (val != DBNull.Value)
                                    question.IncludeInAttributeDisplay = Convert.ToBoolean(val);
                            }

                            if (m_eCurrentSchemaVersion >= DBSchemaVersions.Version33Laurasia)
                            {
                                val = oReader["ConsistencyCheck"];
                                if (val != DBNull.Value)
                                    question.CheckConsistency = Convert.ToBoolean(val);
                                val = oReader["ConsistencyCheckLockedForExternal"];
                                if (val != DBNull.Value)
                                    question.InconsistencyCheckLocked = Convert.ToBoolean(val);
                            }

                            if (m_eCurrentSchemaVersion >= DBSchemaVersions.Version6Rainier)
                            {
                                // PreserveOnTransform is true for any positive value, and false
                                // for zero or a negative value.
                                val = oReader["PreserveOnTransform"];

                                if (val != DBNull.Value)
                                    question.PreserveOnTransform = Convert.ToInt32(val) > 0;
                            }

                            try
                            {
                                if (oReader["UnansweredStopType"] != DBNull.Value)
                                {
                                    question.UnansweredStopType = (ZALDETIA.CommonLibrary.StopTypeEnum)(int)oReader["UnansweredStopType"];
                                }
                            }
                            catch
                            {
                            }


                            if (m_eCurrentSchemaVersion >= DBSchemaVersions.Version10Blanchard)
                            {
                                if (oReader["RequireAllUnitsInWindowSetSelected"] != DBNull.Value)
                                    question.RequireAllUnitsInWindowSetSelected = Convert.ToBoolean(oReader["RequireAllUnitsInWindowSetSelected"]);
                            }

                            if (m_eCurrentSchemaVersion >= DBSchemaVersions.Version24PinderPharr)
                            {
                                // Both Boneyard columns are read as text and converted to int; any
                                // failure is swallowed, so the first may be set while the second
                                // is not.
                                try
                                {
                                    if(oReader["BoneyardMatchingLevelID"] != DBNull.Value)
                                        question.BoneyardMatchingLevelID = Convert.ToInt32(oReader["BoneyardMatchingLevelID"].ToString());
                                    if(oReader["MatchingLevel"] != DBNull.Value)
                                        question.BoneyardMatchingLevel = Convert.ToInt32(oReader["MatchingLevel"].ToString());
                                }
                                catch
                                {
                                }
                            }

                            if (m_eCurrentSchemaVersion >= DBSchemaVersions.Version48Omega_FlightLevel)// Converted only when DB version is at least version 48 
                            {
                                // The info link URL, the icon URL and the tooltip are each
                                // translated by column name; the tooltip goes into MarketingText.
                                val = oReader["InfoLinkURL"];
                                if (DBNull.Value != val)
                                {
                                    question.InfoLinkURL = DataAccessStatic.Translate(val.ToString(), TranslationTables.Questions, question.QuestionID.ToString(), "InfoLinkURL", m_bEnableTranslator, m_oTranslator);
                                }

                                val = oReader["InfoLinkIconURL"];
                                if (DBNull.Value != val)
                                {
                                    question.InfoLinkIconURL = DataAccessStatic.Translate(val.ToString(), TranslationTables.Questions, question.QuestionID.ToString(), "InfoLinkIconURL", m_bEnableTranslator, m_oTranslator);
                                }

                                val = oReader["InfoLinkToolTipMessage"];
                                if (DBNull.Value != val)
                                {
                                    question.MarketingText = DataAccessStatic.Translate(val.ToString(), TranslationTables.Questions, question.QuestionID.ToString(), "InfoLinkToolTipMessage", m_bEnableTranslator, m_oTranslator);
                                }
                            }
                            // AllowDrawingPreview is read only from Version66BLId8UndergroundLogo
                            // on, and only when the column is not NULL.
                            if (m_eCurrentSchemaVersion >= DBSchemaVersions.Version66BLId8UndergroundLogo && oReader["AllowDrawingPreview"] != DBNull.Value)
                            {
                                question.AllowDrawingPreview = Convert.ToBoolean(oReader["AllowDrawingPreview"]);
                            }
                        }
                    }
                }
            }


            // This is a separate if, not an else, so only one of the two branches can apply for a
            // given ePKDataMethod.
            if (ePKDataMethod == PKDataMethods.ePowerKeyDriven)
            {
                if (Window != null)
                {
                    // Get the question information from the dynamically created Window object
                    AWindow oWindow = Window as AWindow;
                    if (oWindow != null)
                    {
                        // The search stops at the first question with a matching ID, so the
                        // window's own instance is returned, not a copy.
                        bool blnFoundQuestion=false;
                        foreach (QuestionGroup oGroup in oWindow.QuestionGroups)
                        {
                            foreach (Question q in oGroup.Questions)
                            {
                                if(q.QuestionID == ID)
                                {
                                    question = q;
                                    blnFoundQuestion=true;
                                    break;
                                }
                            }
                            if(blnFoundQuestion==true)
                                break;
                        }
                    }

                    // In case cannot find it, set the default question
                    if(question==null)
                    {
                        // When the window has no such question, a hidden numerical placeholder
                        // with an empty Guid ID is returned, so callers on this path always get a
                        // non-null Question.
                        question = new Question();
                        question.CausesRedraw = false;
                        question.QuestionID = System.Guid.Empty;
                        question.QuestionType = QuestionTypes.eNumerical;
                        question.UOMConversion = false;
                        question.Visible = false;
                        question.DefaultVisible = false;
                        question.BackendName = string.Empty;
                        question.CommonLogicValue = CommonLogicValues.eNone;
                        question.DeletesGlass = false;
                        question.QuestionOrder = 0;
                        question.DisplayName = string.Empty;
                    }
                }
                else
                {
                    // On the ePowerKeyDriven path a null window is not allowed, because the
                    // question can only come from the window's groups.
                    throw new System.Exception("A window object is required when attempting to get the questions for an entry door when using PK driven compiles.");
                }
            }
            return question;
        }

        #endregion "Private Functions"
    }
}
