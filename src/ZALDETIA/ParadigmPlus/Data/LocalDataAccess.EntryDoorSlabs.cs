/*
 * Loads entry door slab definitions, glass definition details and glass offset groups from the
 * local database, building SQL text per provider and reading results on the shared pplusConn
 * connection. GetEntryDoorSlabDefinition matches a window's call width, call height, visible
 * secondary-option answers and door group against slab definitions, then fills the match's glass
 * and question answer lists. GetEntryDoorSlabGlassOffsetGroup builds on that match plus the main
 * glass answer to pick an offset group and fill its offsets. Both cache results, null included, in
 * per-instance dictionaries keyed by concatenated IDs, so repeated selections skip the database.
 * Each query is skipped when m_eCurrentSchemaVersion is below the threshold its method checks.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.Common;
using ZALDETIA.CommonLibrary;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.ParadigmPlus.Data.Cache;
using System.Data.OleDb;

namespace ZALDETIA.ParadigmPlus.Data
{
    public partial class LocalDataAccess
    {
        #region Entry Doors

        /// <summary>
        /// Fills QuestionsAnswers on every glass definition across all lists with one IN query
        /// instead of one query per definition. Definitions are indexed by ID so each result row
        /// can be routed back to its object. An ID that appears in more than one list makes
        /// Dictionary.Add throw, so IDs must be unique across lists.
        /// </summary>
        private void LoadEntryDoorGlassDefinitionQuestionsAnswers(IDictionary<Guid, List<EntryDoorGlassDefinition>> Definition)
        {
            // A null dictionary or a schema older than this version leaves all definitions
            // untouched.
            if (Definition == null || m_eCurrentSchemaVersion < DBSchemaVersions._140629114742) return;

            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine("SELECT GlassDefinitionID, QuestionID, AnswerID");
            sbSql.AppendLine("FROM EntryDoorGlassDefinitionToAnswer");
            sbSql.Append("WHERE [GlassDefinitionID] IN (");

            Dictionary<int, EntryDoorGlassDefinition> definitionIDs = new Dictionary<int, EntryDoorGlassDefinition>();
            foreach (List<EntryDoorGlassDefinition> list in Definition.Values)
            {
                foreach (EntryDoorGlassDefinition def in list)
                {
                    // The separator depends on the map count, so the first ID gets no leading
                    // comma; IDs 4 and 9 yield "IN (4, 9)".
                    if (definitionIDs.Count > 0) sbSql.Append(", ");
                    sbSql.Append(def.ID);
                    definitionIDs.Add(def.ID, def);
                }
            }

            sbSql.Append(") ORDER BY GlassDefinitionID");

            // With no definitions the text would end in "IN ()", which is not valid SQL, so the
            // query only runs when at least one ID was appended.
            if (definitionIDs.Count > 0)
            {
                using (DbCommand cmd = DBFactory.GetCommand(m_ProviderType, sbSql.ToString(), pplusConn))
                {
                    using (DbDataReader reader = cmd.ExecuteReader())
                    {
                        EntryDoorGlassDefinition current = null;
                        while (reader.Read())
                        {
                            int currentID = Convert.ToInt32(reader["GlassDefinitionID"]);
                            // Rows arrive sorted by GlassDefinitionID, so a change of ID marks the
                            // start of the next definition's block. Its list is replaced once
                            // there and appended to for each following row. Definitions with no
                            // rows keep whatever QuestionsAnswers they already had.
                            if (null == current || current.ID != currentID)
                            {
                                // The lookup cannot miss because the IN clause only returns IDs
                                // that were put in the map.
                                current = definitionIDs[currentID];
                                current.QuestionsAnswers = new GenericQuestionToAnswerList();
                            }
                            // Question and answer IDs go through ToString and are parsed, which
                            // accepts either a Guid value or its text form from the reader.
                            current.QuestionsAnswers.Add(new GenericQuestionToAnswer(new Guid(reader["QuestionID"].ToString()), new Guid(reader["AnswerID"].ToString())));
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Loads the images of a single glass definition, in ImageIndex order.
        /// </summary>
        private void LoadEntryDoorGlassDefinitionImages(EntryDoorGlassDefinition Definition)
        {
            if (null == Definition || m_eCurrentSchemaVersion < DBSchemaVersions._140629114742) return;

            EntryDoorGlassDefinitionImage image;

            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine("SELECT *");
            sbSql.AppendLine("FROM EntryDoorGlassDefinitionToImage");
            sbSql.AppendLine("WHERE [GlassDefinitionID] = " + Definition.ID.ToString());
            sbSql.Append("ORDER BY [ImageIndex]");

            // The list is replaced before the query runs, so a definition with no image rows ends
            // with an empty list rather than its previous one.
            Definition.Images = new EntryDoorGlassDefinitionImageList();

            using (DbCommand cmd = DBFactory.GetCommand(m_ProviderType, sbSql.ToString(), pplusConn))
            {
                using (DbDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        image = new EntryDoorGlassDefinitionImage();
                        image.DefinitionID = Definition.ID;
                        // Height and Width are read as double and narrowed to float.
                        image.Height = (float)Convert.ToDouble(reader["Height"]);
                        image.ImageFileName = Convert.ToString(reader["ImageFileName"]);
                        image.Index = Convert.ToInt32(reader["ImageIndex"]);
                        image.Width = (float)Convert.ToDouble(reader["Width"]);

                        Definition.Images.Add(image);
                    }
                }
            }
        }
        /// <summary>
        /// Batch counterpart of the single-definition image loader, using the same IN-list
        /// construction and the same routing of rows to definitions by ID.
        /// </summary>
        private void LoadEntryDoorGlassDefinitionImages(IDictionary<Guid, List<EntryDoorGlassDefinition>> Definition)
        {
            if (Definition == null || m_eCurrentSchemaVersion < DBSchemaVersions._140629114742) return;

            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine("SELECT GlassDefinitionID, Height, ImageFileName, ImageIndex, Width");
            sbSql.AppendLine("FROM EntryDoorGlassDefinitionToImage");
            sbSql.AppendLine("WHERE [GlassDefinitionID] IN ( ");

            Dictionary<int, EntryDoorGlassDefinition> definitionIDs = new Dictionary<int, EntryDoorGlassDefinition>();
            foreach (List<EntryDoorGlassDefinition> list in Definition.Values)
            {
                foreach (EntryDoorGlassDefinition def in list)
                {
                    if (definitionIDs.Count > 0) sbSql.Append(", ");
                    sbSql.Append(def.ID);
                    definitionIDs.Add(def.ID, def);
                }
            }

            sbSql.Append(") ");
            // Sorting by definition and then ImageIndex keeps each definition's rows contiguous
            // for the grouping below and leaves each image list in index order.
            sbSql.Append("ORDER BY GlassDefinitionID, ImageIndex");

            if (definitionIDs.Count > 0)
            {
                using (DbCommand cmd = DBFactory.GetCommand(m_ProviderType, sbSql.ToString(), pplusConn))
                {
                    using (DbDataReader reader = cmd.ExecuteReader())
                    {
                        EntryDoorGlassDefinition current = null;
                        while (reader.Read())
                        {
                            int currentID = Convert.ToInt32(reader["GlassDefinitionID"]);
                            // Unlike the single-definition overload, a definition with no rows
                            // keeps its previous Images value, because a new list is only created
                            // when its ID first appears in the results.
                            if (null == current || current.ID != currentID)
                            {
                                current = definitionIDs[currentID];
                                current.Images = new EntryDoorGlassDefinitionImageList();
                            }
                            // Height and Width are read with Convert.ToSingle here, while the
                            // single-definition overload goes through double.
                            current.Images.Add(new EntryDoorGlassDefinitionImage(currentID, Convert.ToInt32(reader["ImageIndex"]), Convert.ToSingle(reader["Height"]), Convert.ToSingle(reader["Width"]), Convert.ToString(reader["ImageFileName"])));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds the slab definition matching the window's current call size, secondary-option
        /// answers and door group. Returns null when an input is missing or no row matches.
        /// </summary>
        public ZALDETIA.ParadigmPlus.EntryDoorSlabDefinition GetEntryDoorSlabDefinition(object windowObj)
        {
            if (null == windowObj || m_eCurrentSchemaVersion < DBSchemaVersions._140629114742)
            {
                return null;
            }

            // The parameter is cast directly, so an object that is not an AWindow throws
            // InvalidCastException here.
            AWindow oWindow = (AWindow)windowObj;
            ZALDETIA.ParadigmPlus.Dimension oWidthDimension = oWindow.Dimensions.FindByType(MeasurementTypes.CallWidth);
            ZALDETIA.ParadigmPlus.Dimension oHeightDimension = oWindow.Dimensions.FindByType(MeasurementTypes.CallHeight);

            // Both call dimensions must be visible and answered; otherwise there is no size to
            // match, and null is returned without caching.
            if (null == oWidthDimension || !oWidthDimension.Visible || null == oWidthDimension.CurrentAnswer ||
                null == oHeightDimension || !oHeightDimension.Visible || null == oHeightDimension.CurrentAnswer)
            {
                return null;
            }

            Answer oCallWidth = oWindow.GetCallSizeAnswer(MeasurementTypes.CallWidth, oWidthDimension.CurrentAnswerBackendName);
            // A missing call-size answer becomes Guid.Empty, which then flows into both the cache
            // key and the WHERE clause.
            Guid guidCallWidthID = (null != oCallWidth) ? oCallWidth.ID : Guid.Empty;

            Answer oCallHeight = oWindow.GetCallSizeAnswer(MeasurementTypes.CallHeight, oHeightDimension.CurrentAnswerBackendName);
            Guid guidCallHeightID = (null != oCallHeight) ? oCallHeight.ID : Guid.Empty;

            // The secondary-option question IDs are gathered into a set, then matched against the
            // window's own question objects to reach their current answers.
            HashSet<Guid> questionIDs = new HashSet<Guid>();
            foreach (Question question in GetEntryDoorQuestions(oWindow, ZALDETIA.ParadigmPlus.EntryDoorQuestionCategories.SecondaryOptions))
            {
                questionIDs.Add(question.QuestionID);
            }

            List<Question> questions = new List<Question>(questionIDs.Count);
            foreach (QuestionGroup group in oWindow.QuestionGroups)
            {
                foreach (Question question in group.Questions)
                {
                    // Only visible questions are kept, so a hidden secondary option counts as
                    // missing.
                    if (questionIDs.Contains(question.QuestionID) && question.Visible)
                    {
                        questions.Add(question);
                    }
                }
            }

            // If a required question was not found visible, the counts differ and no lookup is
            // attempted; this null is not cached.
            if (questionIDs.Count != questions.Count)
            {
                return null;
            }

            // The key concatenates the width ID, the height ID, each question's answer ID (or its
            // free-text value when it has no answer object) and the group ID, in window question
            // order. Width W, height H, answers A1 and A2, and group 3 give "WHA1A23".
            string strCacheKey = guidCallWidthID.ToString() + guidCallHeightID.ToString();
            foreach (Question question in questions)
            {
                strCacheKey += (null != question.CurrentAnswer) ? question.CurrentAnswer.ID.ToString() : question.CurrentStringValue;
            }
            strCacheKey += oWindow.EntryDoorGroupID.ToString();

            ZALDETIA.ParadigmPlus.EntryDoorSlabDefinition oDefinition = null;
            // A hit returns the cached value, which may be null because misses are cached too.
            if (!m_dicEntryDoorSlabDefinitions.TryGetValue(strCacheKey, out oDefinition))
            {
                bool mySql = (m_ProviderType == DataProviderType.MySql);
                StringBuilder sbSql = new StringBuilder();
                sbSql.Append("SELECT ");
                // Row limiting differs by provider: TOP 1 here for everything but MySQL, and LIMIT
                // 1 at the end for MySQL.
                if (!mySql) sbSql.Append("TOP 1 ");
                sbSql.AppendLine("D.ID, D.Name, D.ImageFileName");
                sbSql.Append("FROM ");

                // Access SQL requires each earlier join to be wrapped in parentheses when several
                // joins are chained. With three questions this writes "((", then D; the first two
                // joins each close one parenthesis and the last closes none: ((D JOIN DTA0) JOIN
                // DTA1) JOIN DTA2.
                for (int i = 0; i < questions.Count - 1; i++)
                {
                    sbSql.Append("(");
                }

                sbSql.Append("EntryDoorSlabDefinitions D ");

                if (questions.Count > 0)
                {
                    int intCount = 0;
                    foreach (Question question in questions)
                    {
                        // Each question gets its own alias of the answer table, DTA0, DTA1 and so
                        // on, so every join can require a different question/answer pair on the
                        // same definition.
                        string strTableAlias = "DTA" + intCount.ToString();

                        string strGuidQuestionId = DBFactory.GetGuidSyntax(m_ProviderType, question.QuestionID);
                        // A question without an answer object is joined on Guid.Empty; its
                        // free-text value appears only in the cache key, not in the query.
                        string strGuidAnswerId = DBFactory.GetGuidSyntax(m_ProviderType, (null != question.CurrentAnswer) ? question.CurrentAnswer.ID : Guid.Empty);

                        sbSql.Append(string.Format("INNER JOIN EntryDoorSlabDefinitionToAnswer {0} ON (D.ID = {0}.SlabDefinitionID ", strTableAlias));
                        sbSql.Append(string.Format("AND {0}.QuestionID = {1} AND {0}.AnswerID = {2})", strTableAlias, strGuidQuestionId, strGuidAnswerId));

                        if (intCount < (questions.Count - 1)) sbSql.Append(')');

                        sbSql.AppendLine();

                        intCount++;
                    }
                }

                // Call width and height are matched by answer ID.
                sbSql.AppendLine("WHERE D.[CallWidth] = " + DBFactory.GetGuidSyntax(m_ProviderType, guidCallWidthID) ?? "");
                sbSql.AppendLine("AND D.[CallHeight] = " + DBFactory.GetGuidSyntax(m_ProviderType, guidCallHeightID) ?? "");

                // The group filter is applied only from this schema version on; the cache key
                // includes the group ID either way.
                if (m_eCurrentSchemaVersion >= DBSchemaVersions._141110165209)
                {
                    sbSql.AppendLine("AND D.GroupID = " + oWindow.EntryDoorGroupID);
                }

                // The joins only prove the definition has at least the required answers. This
                // count makes its total number of answer rows equal the number of questions, which
                // excludes a definition that also demands other answers. Two visible questions
                // match only definitions with exactly two answer rows; zero questions match only
                // definitions with none.
                sbSql.AppendLine("AND (SELECT COUNT(*) FROM EntryDoorSlabDefinitionToAnswer WHERE SlabDefinitionID = D.ID) = " + questions.Count);

                if (mySql)
                    sbSql.Append("LIMIT 1 ");

                using (IDbCommand cmd = this.pplusConn.CreateCommand())
                {
                    cmd.CommandText = sbSql.ToString();
                    using (IDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            oDefinition = new ZALDETIA.ParadigmPlus.EntryDoorSlabDefinition();
                            oDefinition.ID = int.Parse(reader["ID"].ToString());
                            oDefinition.Name = reader["Name"].ToString();
                            oDefinition.ImageFileName = reader["ImageFileName"].ToString();
                            // cache the call height and width answers
                            oDefinition.CallWidth = oCallWidth;
                            oDefinition.CallHeight = oCallHeight;
                        }
                    }
                }

                // Child lists are loaded only for a match, and both loads finish before the
                // definition enters the cache.
                if (null != oDefinition)
                {
                    this.LoadEntryDoorSlabDefinitionGlassAnswers(oDefinition);
                    this.LoadEntryDoorSlabDefinitionQuestionsAnswers(oDefinition);
                }

                // TryGetValue has just shown the key absent. Storing a null result too means a
                // repeated miss skips the database.
                m_dicEntryDoorSlabDefinitions.Add(strCacheKey, oDefinition);
            }

            return oDefinition;
        }

        public ZALDETIA.ParadigmPlus.EntryDoorSlabDefinitionList GetEntryDoorSlabDefinitions(ZALDETIA.ParadigmPlus.Answer CallWidth, ZALDETIA.ParadigmPlus.Answer CallHeight)
        {
            // Group 0 is passed when the caller supplies none.
            return GetEntryDoorSlabDefinitions(CallWidth, CallHeight, 0);
        }

        public ZALDETIA.ParadigmPlus.EntryDoorSlabDefinitionList GetEntryDoorSlabDefinitions(ZALDETIA.ParadigmPlus.Answer CallWidth, ZALDETIA.ParadigmPlus.Answer CallHeight, int GroupID)
        {
            EntryDoorSlabDefinitionLookupParameters parameters = new EntryDoorSlabDefinitionLookupParameters();
            parameters.CallWidth = CallWidth;
            parameters.CallHeight = CallHeight;
            parameters.GroupId = GroupID;

            return this.GetEntryDoorSlabDefinitions(parameters);
        }

        /// <summary>
        /// Delegates to the shared static implementation with this instance's connection wrapped in
        /// OnDemandConnection, its provider, schema version, cache and cache settings. It does not
        /// use the dictionaries that GetEntryDoorSlabDefinition fills.
        /// </summary>
        public ZALDETIA.ParadigmPlus.EntryDoorSlabDefinitionList GetEntryDoorSlabDefinitions(ZALDETIA.ParadigmPlus.EntryDoorSlabDefinitionLookupParameters parameters)
        {
            return DataAccessStatic.GetEntryDoorSlabDefinitions(
                new OnDemandConnection(this.pplusConn),
                this.m_ProviderType,
                this.m_eCurrentSchemaVersion,
                parameters,
                this.m_oCache,
                this.m_oCacheSettings);
        }

        /// <summary>
        /// Replaces GlassQuestionsAnswers with the glass question/answer pairs linked to this slab
        /// definition, so a definition with no rows ends with an empty list.
        /// </summary>
        private void LoadEntryDoorSlabDefinitionGlassAnswers(ZALDETIA.ParadigmPlus.EntryDoorSlabDefinition Definition)
        {
            if (null == Definition || m_eCurrentSchemaVersion < DBSchemaVersions._140629114742) return;

            ZALDETIA.ParadigmPlus.GenericQuestionToAnswer answer = null;

            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine("SELECT *");
            sbSql.AppendLine("FROM EntryDoorSlabDefinitionToGlass");
            sbSql.Append("WHERE [SlabDefinitionID] = " + Definition.ID.ToString());

            Definition.GlassQuestionsAnswers = new ZALDETIA.ParadigmPlus.GenericQuestionToAnswerList();

            using (DbCommand cmd = DBFactory.GetCommand(m_ProviderType, sbSql.ToString(), pplusConn))
            {
                using (DbDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        answer = new ZALDETIA.ParadigmPlus.GenericQuestionToAnswer();
                        answer.QuestionID = new Guid(reader["GlassQuestionID"].ToString());
                        answer.AnswerID = new Guid(reader["GlassAnswerID"].ToString());
                        Definition.GlassQuestionsAnswers.Add(answer);
                    }
                }
            }
        }
        /// <summary>
        /// Follows the same pattern for the definition's ordinary question/answer pairs. These are
        /// the rows that the COUNT(*) filter in GetEntryDoorSlabDefinition counts.
        /// </summary>
        private void LoadEntryDoorSlabDefinitionQuestionsAnswers(ZALDETIA.ParadigmPlus.EntryDoorSlabDefinition Definition)
        {
            if (null == Definition || m_eCurrentSchemaVersion < DBSchemaVersions._140629114742) return;

            ZALDETIA.ParadigmPlus.GenericQuestionToAnswer answer = null;

            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine("SELECT *");
            sbSql.AppendLine("FROM EntryDoorSlabDefinitionToAnswer");
            sbSql.Append("WHERE [SlabDefinitionID] = " + Definition.ID.ToString());

            Definition.QuestionsAnswers = new ZALDETIA.ParadigmPlus.GenericQuestionToAnswerList();

            using (DbCommand cmd = DBFactory.GetCommand(m_ProviderType, sbSql.ToString(), pplusConn))
            {
                using (DbDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        answer = new ZALDETIA.ParadigmPlus.GenericQuestionToAnswer();
                        answer.QuestionID = new Guid(reader["QuestionID"].ToString());
                        answer.AnswerID = new Guid(reader["AnswerID"].ToString());
                        Definition.QuestionsAnswers.Add(answer);
                    }
                }
            }
        }

        /// <summary>
        /// Chooses the glass offset group for the window from its matched slab definition, its main
        /// glass answer and its door group. The group's offsets and daylight opening offsets are
        /// loaded on first use.
        /// </summary>
        public ZALDETIA.ParadigmPlus.EntryDoorSlabGlassOffsetGroup GetEntryDoorSlabGlassOffsetGroup(object Window)
        {
            if (null == Window || m_eCurrentSchemaVersion < DBSchemaVersions._140629114742)
            {
                return null;
            }

            AWindow oWindow = (AWindow)Window;
            // This goes through the slab definition cache and may return a cached null; with no
            // slab, the ID stays at 0.
            ZALDETIA.ParadigmPlus.EntryDoorSlabDefinition oSlabDefinition = GetEntryDoorSlabDefinition(oWindow);
            Question oMainGlassQuestion = GetEntryDoorMainGlassQuestion(Window);
            Answer oGlassAnswer = null;
            string strGlassAnswerID = Guid.Empty.ToString();
            int intSlabDefinitionID = 0;
            string strCacheKey = string.Empty;

            if (null != oSlabDefinition)
            {
                intSlabDefinitionID = oSlabDefinition.ID;
            }

            // The main glass question is used only for its ID. The current answer is read from the
            // matching question in the window's groups, stopping at the first match.
            if (null != oMainGlassQuestion)
            {
                bool found = false;
                foreach (QuestionGroup group in oWindow.QuestionGroups)
                {
                    foreach (Question question in group.Questions)
                    {
                        if (question.QuestionID.Equals(oMainGlassQuestion.QuestionID))
                        {
                            oGlassAnswer = question.CurrentAnswer;
                            found = true;
                            break;
                        }
                    }
                    if (found) break;
                }
            }

            if (null != oGlassAnswer)
            {
                strGlassAnswerID = oGlassAnswer.ID.ToString();
            }

            // The key is the slab ID (empty when there is no slab), the glass answer ID and the
            // group ID; slab 12, answer G and group 3 give "12G3".
            strCacheKey = (null != oSlabDefinition) ? oSlabDefinition.ID.ToString() : string.Empty;
            strCacheKey += strGlassAnswerID;
            strCacheKey += oWindow.EntryDoorGroupID.ToString();

            if (!m_dicEntryDoorSlabGlassOffsetGroups.ContainsKey(strCacheKey))
            {
                ZALDETIA.ParadigmPlus.EntryDoorSlabGlassOffsetGroup oGroup = null;

                StringBuilder sbSql = new StringBuilder();
                sbSql.AppendLine("SELECT *");
                sbSql.AppendLine("FROM EntryDoorSlabGlassOffsetGroups");
                sbSql.AppendLine("WHERE [ID] IN");
                sbSql.AppendLine("(");
                sbSql.AppendLine("SELECT ");
                if (m_ProviderType == DataProviderType.Access) sbSql.Append("TOP 1 ");
                sbSql.AppendLine("[GroupID] ");
                sbSql.AppendLine("FROM EntryDoorSlabGlassOffsetCases");
                // From this schema version the cases table is joined to the groups table and
                // filtered by the window's door group.
                if (m_eCurrentSchemaVersion >= DBSchemaVersions._141103000000)
                {
                    sbSql.AppendLine("INNER JOIN EntryDoorSlabGlassOffsetGroups ON EntryDoorSlabGlassOffsetCases.GroupID = EntryDoorSlabGlassOffsetGroups.ID");
                }
                // Cases for the specific slab and cases stored with SlabDefinitionID -1 both
                // qualify. Descending order puts the specific slab's row first, so with slab 12 a
                // row for 12 wins over a -1 row for the same glass answer.
                sbSql.AppendLine("WHERE ([SlabDefinitionID] = " + intSlabDefinitionID.ToString() + " OR [SlabDefinitionID] = -1)");
                sbSql.Append("AND [GlassAnswerID] = ");
                // Access takes GUID literals in braces, while the other providers get quoted text.
                if (m_ProviderType == DataProviderType.Access)
                {
                    sbSql.AppendLine("{" + strGlassAnswerID + "}");
                }
                else
                {
                    sbSql.AppendLine("'" + strGlassAnswerID + "'");
                }
                if (m_eCurrentSchemaVersion >= DBSchemaVersions._141103000000)
                {
                    sbSql.AppendLine("AND [EntryDoorGroupID] = " + oWindow.EntryDoorGroupID.ToString());
                }
                sbSql.AppendLine("ORDER BY SlabDefinitionID DESC");
                if (m_ProviderType == DataProviderType.MySql) sbSql.AppendLine("LIMIT 1");
                sbSql.AppendLine(")");

                using (DbCommand cmd = DBFactory.GetCommand(m_ProviderType, sbSql.ToString(), pplusConn))
                {
                    using (DbDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            oGroup = new ZALDETIA.ParadigmPlus.EntryDoorSlabGlassOffsetGroup();
                            oGroup.ID = int.Parse(reader["ID"].ToString());
                            oGroup.Name = reader["Name"].ToString();
                        }
                    }
                }

                // The Cases list holds only the single case built from the slab and glass answer
                // used for this lookup, not rows read from the cases table.
                if (null != oGroup)
                {
                    this.LoadEntryDoorSlabGlassOffsets(oGroup);
                    oGroup.Cases = new ZALDETIA.ParadigmPlus.EntryDoorSlabGlassOffsetCaseList();
                    oGroup.Cases.Add(new ZALDETIA.ParadigmPlus.EntryDoorSlabGlassOffsetCase(oSlabDefinition, oGlassAnswer));
                    this.LoadEntryDoorDaylightOpeningOffsets(oGroup);
                }

                // A null group is cached too, so a combination with no match is queried only once.
                m_dicEntryDoorSlabGlassOffsetGroups.Add(strCacheKey, oGroup);
            }

            return m_dicEntryDoorSlabGlassOffsetGroups[strCacheKey];
        }

        /// <summary>
        /// Replaces the group's Offsets with its rows in [Order] order; Order is bracketed because
        /// it is an SQL keyword.
        /// </summary>
        private void LoadEntryDoorSlabGlassOffsets(ZALDETIA.ParadigmPlus.EntryDoorSlabGlassOffsetGroup Group)
        {
            if (null == Group || m_eCurrentSchemaVersion < DBSchemaVersions._140629114742) return;

            ZALDETIA.ParadigmPlus.EntryDoorSlabGlassOffset offset;

            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine("SELECT *");
            sbSql.AppendLine("FROM EntryDoorSlabGlassOffsets");
            sbSql.AppendLine("WHERE GroupID = " + Group.ID.ToString());
            sbSql.Append("ORDER BY [Order]");

            Group.Offsets = new ZALDETIA.ParadigmPlus.EntryDoorSlabGlassOffsetList();

            using (DbCommand cmd = DBFactory.GetCommand(m_ProviderType, sbSql.ToString(), pplusConn))
            {
                using (DbDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        offset = new ZALDETIA.ParadigmPlus.EntryDoorSlabGlassOffset();
                        offset.GroupID = Group.ID;
                        offset.Order = Convert.ToInt32(reader["Order"]);
                        //MIDTICKET 62318: Checking for null value while parsing
                        offset.CenterX = reader["CenterOffsetX"] != DBNull.Value ? Convert.ToBoolean(Convert.ToInt32(reader["CenterOffsetX"])) : false;
                        // A null OffsetX reads as 0, as a null CenterOffsetX above reads as false.
                        // CenterOffsetX is stored as an integer, and any nonzero value means true.
                        offset.X = (reader["OffsetX"] != DBNull.Value) ? (float)Convert.ToDouble(reader["OffsetX"]) : 0;
                        offset.Y = (float)Convert.ToDouble(reader["OffsetY"]);
                        Group.Offsets.Add(offset);
                    }
                }
            }
        }
        /// <summary>
        /// This needs a later schema version than the other loaders; on older schemas
        /// DaylightOpeningOffsets is left as it was.
        /// </summary>
        private void LoadEntryDoorDaylightOpeningOffsets(ZALDETIA.ParadigmPlus.EntryDoorSlabGlassOffsetGroup entryDoorGroup)
        {
            if (null == entryDoorGroup 
                || m_eCurrentSchemaVersion < DBSchemaVersions._150717162036)
            {
                return;
            }

            ZALDETIA.ParadigmPlus.EntryDoorDaylightOpeningOffset offset;

            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine("SELECT *");
            sbSql.AppendLine("FROM EntryDoorDaylightOpeningOffsets");
            sbSql.AppendLine("WHERE GroupID = " + entryDoorGroup.ID.ToString());

            // The list is replaced before reading, so a group with no rows ends with an empty
            // list.
            entryDoorGroup.DaylightOpeningOffsets = new ZALDETIA.ParadigmPlus.EntryDoorDaylightOpeningOffsetList();

            using (DbCommand cmd = DBFactory.GetCommand(m_ProviderType, sbSql.ToString(), pplusConn))
            {
                using (DbDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        offset = new ZALDETIA.ParadigmPlus.EntryDoorDaylightOpeningOffset();
                        offset.ID = Convert.ToInt32(reader["ID"]);
                        offset.GroupID = Convert.ToInt32(reader["GroupID"]);
                        // The stored integer is cast straight to DaylightOpeningOffsetType, and C#
                        // allows values outside the enum's named members.
                        offset.OffsetType = (DaylightOpeningOffsetType)Convert.ToInt32(reader["OffsetType"]);
                        offset.OffsetValue = Convert.ToSingle(reader["OffsetValue"]);

                        entryDoorGroup.DaylightOpeningOffsets.Add(offset);
                    }
                }
            }
        }
        #endregion //Entry Doors
    }
}
