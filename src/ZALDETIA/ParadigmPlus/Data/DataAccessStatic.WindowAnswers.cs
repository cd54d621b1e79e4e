/*
 * Loads and prepares question and answer data for grille apps and windows. One routine gives each
 * question and answer a filter type by running up to three lookups in turn: product group links,
 * product groups referenced by rules, then centralized product filter rules. All three lookups
 * share one mutable product group key. Two factories build grille app and grille pattern objects
 * from the current row of a caller's data reader, reading optional columns only when the schema
 * version has them. Two query methods fetch answers, one for every question of a window and one
 * for a single layout question, translating text fields as they are read; a tree helper prunes
 * branches that lead to no window set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;

using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.ProductGroups;
using ZALDETIA.CommonLibrary.CentralizedProductFiltering;

namespace ZALDETIA.ParadigmPlus.Data
{
    internal partial class DataAccessStatic
    {
        #region Private Functions
        #region Configuration

        #region ProductGroups
        /// <summary>
        /// Sets FilterType on every question in the list and on each of its answers. Each value
        /// starts at Include and can be changed by a product group lookup, then by a rules lookup
        /// (only while still Include), then by centralized filter rules (grille apps only).
        /// oProductGroupKey is reused for every lookup and overwritten by SetData each time, so its
        /// contents after the call are those of the last lookup. When a stage is switched off by
        /// its flag, the value from the earlier stage is kept.
        /// </summary>
        private static void LoadGrilleQuestionProductGroups(QuestionList questions, int WID, int WSID, int GID, bool IsGrilleApp, bool bUseProductGroups, ProductGroupKey oProductGroupKey, clsProductGroupsHelper ProductGroupHelper, LinkedObjectsForProductGroupsFlags UsedProductGroupObjectFilterTypes, Hashtable ProductGroups, Guid ClientID, string BusinessSegmentCode, CentralizedProductFilterRuleSet cpfRuleSets, FilteringTypes GrilleFilterType)
        {
            LinkedObjectsForProductGroupsFlags questionObjectType;
            LinkedObjectsForProductGroupsFlags questionRulesObjectType;
            LinkedObjectsForProductGroupsFlags answerObjectType;
            LinkedObjectsForProductGroupsFlags answerRulesObjectType;
            LinkedObjectsForProductGroups activeQuestionsObjectType;
            LinkedObjectsForProductGroups inactiveQuestionsObjectType;
            LinkedObjectsForProductGroups activeAnswersObjectType;
            LinkedObjectsForProductGroups inactiveAnswersObjectType;

            // Grille apps and the other application kind keep product group links under different
            // object types, so the eight types are chosen once here and used for every question
            // and answer below.
            if (IsGrilleApp)
            {
                questionObjectType = LinkedObjectsForProductGroupsFlags.GrilleQuestion;
                questionRulesObjectType = LinkedObjectsForProductGroupsFlags.GrilleQuestion_Rules;

                answerObjectType = LinkedObjectsForProductGroupsFlags.GrilleAnswer;
                answerRulesObjectType = LinkedObjectsForProductGroupsFlags.GrilleAnswer_Rules;

                activeQuestionsObjectType = LinkedObjectsForProductGroups.GrilleQuestion;
                inactiveQuestionsObjectType = LinkedObjectsForProductGroups.GrilleQuestionInactive;

                activeAnswersObjectType = LinkedObjectsForProductGroups.GrilleAnswer;
                inactiveAnswersObjectType = LinkedObjectsForProductGroups.GrilleAnswerInactive;
            }
            else
            {
                questionObjectType = LinkedObjectsForProductGroupsFlags.CWQuestion;
                questionRulesObjectType = LinkedObjectsForProductGroupsFlags.CWQuestion_Rules;

                answerObjectType = LinkedObjectsForProductGroupsFlags.CWAnswer;
                answerRulesObjectType = LinkedObjectsForProductGroupsFlags.CWAnswer_Rules;

                activeQuestionsObjectType = LinkedObjectsForProductGroups.CWQuestion;
                inactiveQuestionsObjectType = LinkedObjectsForProductGroups.CWQuestionInactive;

                activeAnswersObjectType = LinkedObjectsForProductGroups.CWAnswer;
                inactiveAnswersObjectType = LinkedObjectsForProductGroups.CWAnswerInactive;
            }

            // A product group stage runs only when product groups are enabled and the caller's
            // flag set contains that object type. If bUseProductGroups is false, all four flags
            // are false and only the centralized filter stage can change the result.
            bool bLoadQuestionProductGroupData = bUseProductGroups && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(questionObjectType, UsedProductGroupObjectFilterTypes);
            bool bLoadAnswerProductGroupData = bUseProductGroups && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(answerObjectType, UsedProductGroupObjectFilterTypes);
            bool bLoadQuestionRulesReferencedProductGroupData = bUseProductGroups && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(questionRulesObjectType, UsedProductGroupObjectFilterTypes);
            bool bLoadAnswerRulesReferencedProductGroupData = bUseProductGroups && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(answerRulesObjectType, UsedProductGroupObjectFilterTypes);

            // A null or empty rule set turns both centralized filter stages off. These two checks
            // use fixed grille object types rather than the ones chosen above, and the stages they
            // enable run only when IsGrilleApp is true.
            bool bLoadQuestionCentralizedProductFilterData = cpfRuleSets != null && cpfRuleSets.Count > 0 && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.GrilleQuestion_Rules, cpfRuleSets.UsedFilterTypes);
            bool bLoadAnswerCentralizedProductFilterData = cpfRuleSets != null && cpfRuleSets.Count > 0 && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.LOOPGFGrilleAnswer, cpfRuleSets.UsedFilterTypes);

            if (bLoadQuestionCentralizedProductFilterData || bLoadAnswerCentralizedProductFilterData)
            {
                // The rule hash is built once, before the loop, and only when at least one
                // centralized stage will run. Both arguments are passed by ref, so the caller's
                // rule set and key can be replaced here.
                BuildProductFilterRulesHash(ref cpfRuleSets, ref oProductGroupKey);
            }

            FilteringTypes QuestionFilterType;

            // Retrieve Precompute filtering data for each question and store it.
            foreach (Question q in questions)
            {
                // Reset for each question so a result from the previous question does not carry
                // over when no stage applies.
                QuestionFilterType = FilteringTypes.Include;
                // Cleared before any lookup; the question itself is passed to the helper calls
                // below.
                q.ActiveProductGroup = null;
                if (bLoadQuestionProductGroupData)
                {
                    // Get the Active/ Inactive/ Direct/ Not Applicable filtering data ..
                    oProductGroupKey.SetData(activeQuestionsObjectType, WSID, WID, GID, q.QuestionID);
                    QuestionFilterType = ProductGroupHelper.GetObjectFilterType(ProductGroups, oProductGroupKey, ClientID, BusinessSegmentCode, q);
                }

                // The rules stage is skipped when the first stage already returned something other
                // than Include. For example, a question that the first stage marks Direct keeps
                // Direct here.
                if (bLoadQuestionRulesReferencedProductGroupData && QuestionFilterType == FilteringTypes.Include)
                {
                    // if the question status results included check the rules' referenced product groups
                    oProductGroupKey.SetData(inactiveQuestionsObjectType, q.QuestionID);
                    QuestionFilterType = ProductGroupHelper.GetObjectFilterType(ProductGroups, oProductGroupKey, ClientID, BusinessSegmentCode, q);
                }


                // When it runs, this stage replaces the result of both product group stages
                // without looking at it. It is gated on the grille-level filter type passed in,
                // not on this question's own result.
                if (IsGrilleApp && (GrilleFilterType == FilteringTypes.Include || GrilleFilterType == FilteringTypes.Direct) && bLoadQuestionCentralizedProductFilterData)
                {
                    // The key holds only the question ID here; the three null arguments leave the
                    // other parts of the key empty for the rule lookup.
                    oProductGroupKey.SetData(LinkedObjectsForProductGroups.GrilleQuestionInactive, (Guid?)q.QuestionID, null, null, null);
                    QuestionFilterType = cpfRuleSets.DetermineObjectRuleFilterType(oProductGroupKey);
                }

                // Stored before the answer loop because each answer's centralized stage tests the
                // parent question's stored result.
                q.FilterType = QuestionFilterType;

                // Handle Answer filters.
                foreach (Answer a in q.Answers)
                {
                    // The same local variable holds the answer's result; it is reset to Include so
                    // the question's value is not inherited by its answers.
                    QuestionFilterType = FilteringTypes.Include;
                    a.ActiveProductGroup = null;
                    if (bLoadAnswerProductGroupData)
                    {
                        // Get the Active/ Inactive/ Direct/ Not Applicable filtering data ..
                        oProductGroupKey.SetData(activeAnswersObjectType, WSID, WID, GID, q.QuestionID, a.ID);
                        QuestionFilterType = ProductGroupHelper.GetObjectFilterType(ProductGroups, oProductGroupKey, ClientID, BusinessSegmentCode, a);
                    }

                    // As for questions, the rules stage runs only if the first stage left the
                    // answer at Include.
                    if (bLoadAnswerRulesReferencedProductGroupData && QuestionFilterType == FilteringTypes.Include)
                    {
                        // if the question status is still included check the rules referenced
                        oProductGroupKey.SetData(inactiveAnswersObjectType, a.ID);
                        QuestionFilterType = ProductGroupHelper.GetObjectFilterType(ProductGroups, oProductGroupKey, ClientID, BusinessSegmentCode, a);
                    }

                    // Unlike the question stage, this one is gated on the parent question's final
                    // filter type. An answer under a question whose result is neither Include nor
                    // Direct keeps its product group result.
                    if (IsGrilleApp && (q.FilterType == FilteringTypes.Include || q.FilterType == FilteringTypes.Direct) && bLoadAnswerCentralizedProductFilterData)
                    {
                        oProductGroupKey.SetData(LinkedObjectsForProductGroups.LOOPGFGrilleAnswer, q.QuestionID, a.ID);
                        QuestionFilterType = cpfRuleSets.DetermineObjectRuleFilterType(oProductGroupKey);
                    }

                    a.FilterType = QuestionFilterType;

                }//end answers
            }//end questions
        }
        #endregion
        #endregion

        /// <summary>
        /// Recursively removes non-window-set nodes that end up with no children. Window set nodes are
        /// always kept.
        /// </summary>
        internal static void TrimTreeNodesWithoutWindowSetNodes(IList Tree)
        {
            // Walks backwards so RemoveAt(i) only shifts entries that have already been visited.
            // Children are trimmed first, so a folder whose only child is an empty folder loses
            // that child and is then removed itself. A non-window-set node with null or empty
            // Children is removed.
            for (int i = Tree.Count - 1; i >= 0; i--)
            {
                TreeNode tn = (TreeNode)Tree[i];

                if (tn.NodeType != TreeNodeType.Windowset)
                {
                    // Every non-window-set node must be a NormalTreeNode, or this cast throws
                    // InvalidCastException.
                    NormalTreeNode ntn = (NormalTreeNode)tn;
                    if (ntn.Children != null)
                    {
                        TrimTreeNodesWithoutWindowSetNodes(ntn.Children);
                    }
                    if (ntn.Children == null || ntn.Children.Count == 0)
                    {
                        Tree.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a grille app from the reader's current row; the caller must already have called
        /// Read. With UseGenericGrilleAppObject false, the row's Moniker picks the concrete class
        /// through DataAccess and is stored on the object. Optional columns are read only for
        /// schemas that have them, and hover text also needs readHoverText.
        /// </summary>
        private static AGrilleApp CreateGrilleAppFromDataReader(int GAI, IDataReader DataReader, bool UseGenericGrilleAppObject, DBSchemaVersions SchemaVersion, IDataAccess DataAccess, bool EnableTranslator, Translator Translator, bool readHoverText = false)
        {
            AGrilleApp ga;
            object obj;

            if (UseGenericGrilleAppObject)
            {
                ga = new clsGrilleApp();
            }
            else
            {
                string Moniker = DataReader["Moniker"].ToString();
                ga = (AGrilleApp)DataAccess.GetGrilleAppClass(GAI, Moniker);
                ga.Moniker = Moniker;
            }

            ga.GAI = GAI;
            // These offsets pass through Convert.ToDecimal and are then cast to float, so a value
            // such as 0.125 arrives as 0.125f. The columns here have no DBNull check, so a null in
            // any of them makes Convert throw.
            ga.BarThickness = (float)Convert.ToDecimal(DataReader["BarThickness"]);
            ga.ExteriorOffset = (float)Convert.ToDecimal(DataReader["ExteriorOffset"]);
            ga.InteriorOffset = (float)Convert.ToDecimal(DataReader["InteriorOffset"]);
            ga.InternalOffset = (float)Convert.ToDecimal(DataReader["InternalOffset"]);
            ga.LightSpeedOffsetHead = (float)Convert.ToDecimal(DataReader["LightSpeedOffsetHead"]);
            ga.LightSpeedOffsetSide = (float)Convert.ToDecimal(DataReader["LightSpeedOffsetSide"]);
            ga.MinDistance = (float)Convert.ToDecimal(DataReader["MinDistance"]);
            ga.TDL = Convert.ToBoolean(DataReader["TDL"]);
            ga.Order = Convert.ToInt32(DataReader["GrilleAppOrder"]);
            // The GAI string is the key used to find a translation in the grille apps table; the
            // raw column text is passed in and the result of Translate is stored.
            ga.DisplayName = Translate(DataReader["DisplayName"].ToString(), TranslationTables.GrilleApps, ga.GAI.ToString(), "DisplayName", EnableTranslator, Translator);

            // Older schemas have no help columns, so this block is skipped and HelpImage and
            // HelpDescription keep their defaults. A DBNull value also leaves the property
            // unchanged.
            if (SchemaVersion >= DBSchemaVersions.V1_32_00)
            {
                obj = DataReader["HelpImage"];
                if (obj != DBNull.Value)
                {
                    ga.HelpImage = obj.ToString().Trim();
                }
                obj = DataReader["HelpDescription"];
                if (obj != DBNull.Value)
                {
                    ga.HelpDescription = Translate(obj.ToString(), TranslationTables.GrilleApps, GAI.ToString(), "HelpDescription", EnableTranslator, Translator).Trim();
                }
            }

            // HoverText is not checked for DBNull; DBNull.ToString() gives an empty string, so a
            // missing hover text is sent to Translate as empty text.
            if (readHoverText && SchemaVersion >= DBSchemaVersions.V1_88_00)
            {
                ga.HoverText = Translate(DataReader["HoverText"].ToString(), TranslationTables.GrilleAppsHoverDataHoverData, GAI.ToString(), "Text", EnableTranslator, Translator).Trim();

            }

            return ga;
        }

        /// <summary>
        /// Builds a grille pattern from the reader's current row, in the same way as the grille app
        /// factory: a generic object, or a class chosen by the row's Moniker. Each optional column
        /// is read only for schema versions that have it and is set only when it is not DBNull.
        /// </summary>
        private static AGrillePattern CreateGrillePatternFromDataReader(int GPI, IDataReader DataReader, bool UseGenericGrillePatternObject, IDataAccess DataAccess, bool EnableTranslator, Translator Translator, DBSchemaVersions SchemaVersion)
        {
            AGrillePattern gp;

            if (UseGenericGrillePatternObject)
            {
                gp = new clsGrillePattern();
            }
            else
            {
                string Moniker = DataReader["Moniker"].ToString();
                gp = (AGrillePattern)DataAccess.GetGrillePatternClass(GPI, Moniker);
                gp.Moniker = Moniker;
            }

            gp.GPI = GPI;
            gp.DisplayName = Translate(DataReader["DisplayName"].ToString(), TranslationTables.GrilleGrillePatterns, gp.GPI.ToString(), "DisplayName", EnableTranslator, Translator);
            // No DBNull check, so a null GrillePatternOrder makes Convert.ToInt32 throw.
            gp.Order = Convert.ToInt32(DataReader["GrillePatternOrder"]);

            // Pattern lineage columns: with a DBNull parent ID, ParentGrillePatternID keeps
            // whatever value the new object gave it.
            if (SchemaVersion >= DBSchemaVersions.V3_11_00)
            {
                object o;

                o = DataReader["BackendName"];
                if (o != DBNull.Value)
                {
                    gp.BackendName = o.ToString().Trim();
                }
                o = DataReader["IsStandardPattern"];
                if (o != DBNull.Value)
                {
                    gp.IsStandardGrillePattern = Convert.ToBoolean(o);
                }
                o = DataReader["ParentGrillePatternID"];
                if (o != DBNull.Value)
                {
                    gp.ParentGrillePatternID = Convert.ToInt32(o);
                }
            }

            // This block is independent of the one above; a schema at V1_32_00 or later but below
            // V3_11_00 gets help data but no lineage columns.
            if (SchemaVersion >= DBSchemaVersions.V1_32_00)
            {
                object o;

                o = DataReader["HelpImage"];
                if (o != DBNull.Value)
                {
                    gp.HelpImage = o.ToString().Trim();
                }
                o = DataReader["HelpDescription"];
                if (o != DBNull.Value)
                {
                    gp.HelpDescription = Translate(o.ToString(), TranslationTables.GrilleGrillePatterns, GPI.ToString(), "HelpDescription", EnableTranslator, Translator).Trim();
                }
            }

            return gp;
        }

        /// <summary>
        /// Loads every answer linked to the window's questions in one query and attaches each
        /// answer to its question through the window's question groups. Answers whose group or
        /// question cannot be found are collected and stored on the window as detached answers. The
        /// window's QuestionGroups must be loaded before this runs.
        /// </summary>
        private static void LoadWindowQuestionAnswers(AWindow window, IDbConnection Connection, DBSchemaVersions SchemaVersion, bool EnableTranslator, Translator Translator, bool RemoteMode)
        {

            // From V1_02_00 on, an explicit column list is selected and the reader is read by
            // position; older schemas select A.* and every read is by column name. The position
            // reads below must follow the exact order of this select list.
            bool HighlightableStatusExists = SchemaVersion >= DBSchemaVersions.V1_02_00; //This function not available until 1.02.00

            String sql = "SELECT ";
            if (HighlightableStatusExists)
            {
                sql += "A.AnswerID,A.Visible,A.DisplayName,A.StringValue,A.FloatValue,A.AnswerOrder,A.BackendName,A.HelpImage,A.HelpDescription,A.CustomReportValue";
                if (SchemaVersion >= DBSchemaVersions.V2_01_00)
                {
                    // These three columns sit between CustomReportValue and leadtime in the select
                    // list, and the reader takes them in that order.
                    sql += ",A.InfoLinkURL,A.InfoLinkIconURL,A.InfoLinkToolTipMessage";
                }
            }
            else
            {
                sql += "A.*";
            }
            sql += ", WQTA.leadtime, Q.QuestionID, Q.GroupID ";

            if (HasAnswerHoverText(SchemaVersion))
            {
                sql += ", AHD.Text";
            }

            StringBuilder fromClause = new StringBuilder();
            // The NOLOCK table hint is added to every table only in remote mode; in local mode the
            // string is empty and the SQL has no hints.
            string withNoLock = RemoteMode ? "WITH (NOLOCK) " : string.Empty;
            fromClause.AppendLine(sql);
            fromClause.AppendLine("FROM ( ");
            fromClause.AppendLine("    ( ");
            fromClause.AppendLine("        Answers AS A " + withNoLock);
            fromClause.AppendLine("        INNER JOIN WindowQuestionsToAnswers AS WQTA " + withNoLock + "ON A.AnswerID = WQTA.AnswerID ");
            fromClause.AppendLine("        ) INNER JOIN Questions AS q " + withNoLock + "ON Q.QuestionID = WQTA.QuestionID ");
            fromClause.AppendLine("    ) ");
            if (HasAnswerHoverText(SchemaVersion))
            {
                fromClause.AppendLine("LEFT OUTER JOIN AnswersHoverData AHD  " + withNoLock + "ON A.AnswerID = AHD.AnswerID ");
            }
            fromClause.AppendLine("WHERE WQTA.WindowID = @WindowID ");
            // Rows come sorted by group, then question, then answer order. The loop relies on this
            // to reuse the last group and question it looked up, and answers are added in
            // AnswerOrder sequence.
            fromClause.AppendLine("ORDER BY Q.GroupID, Q.QuestionID, A.AnswerOrder ");

            using (IDbCommand cmd = Connection.CreateCommand())
            {
                cmd.CommandText = fromClause.ToString();
                cmd.CommandType = CommandType.Text;

                IDbDataParameter prm;

                prm = cmd.CreateParameter();
                prm.ParameterName = "@WindowID";
                prm.DbType = DbType.Int32;
                prm.Value = window.WID;
                cmd.Parameters.Add(prm);

                QuestionGroup group = null;
                Question question = null;
                DetachedAnswerList detachedAnswerList = new DetachedAnswerList();
                using (IDataReader DataReader = cmd.ExecuteReader())
                {


                    while (DataReader.Read())
                    {
                        // Reset for each row; every position read below increments it, so skipping
                        // or reordering a read shifts every later column.
                        int ordinal = 0;

                        Answer answer = new Answer();

                        answer.ID = new Guid((HighlightableStatusExists ? DataReader[ordinal++] : DataReader["AnswerID"]).ToString());

                        // Visible is converted to an integer first and then to bool, so 0 gives
                        // false and any other number, for example 1, gives true. The value also
                        // becomes the answer's default visibility.
                        bool visible = Convert.ToBoolean(Convert.ToInt32(HighlightableStatusExists ? DataReader[ordinal++] : DataReader["Visible"]));
                        answer.Visible = visible;
                        answer.DefaultVisible = visible;


                        // The untranslated name is kept in displayName because BackendName falls
                        // back to it below.
                        string displayName = (HighlightableStatusExists ? DataReader[ordinal++] : DataReader["DisplayName"]).ToString();
                        answer.DisplayName = Translate(displayName, TranslationTables.WindowSetPaneLayoutAnswers, answer.ID.ToString(), "DisplayName", EnableTranslator, Translator);

                        object stringValue = HighlightableStatusExists ? DataReader[ordinal++] : DataReader["StringValue"];
                        // DBNull becomes null before translation. The answer's StringValue is set
                        // only when Translate returns non-null; otherwise the property keeps its
                        // default.
                        string sValue = (stringValue != DBNull.Value) ? stringValue.ToString() : null;
                        sValue = Translate(sValue, TranslationTables.WindowSetPaneLayoutAnswers, answer.ID.ToString(), "StringValue", EnableTranslator, Translator);

                        if (sValue != null)
                            answer.StringValue = sValue;

                        object floatValue = HighlightableStatusExists ? DataReader[ordinal++] : DataReader["FloatValue"];
                        if (floatValue != DBNull.Value)
                        {
                            answer.FloatValue = (float)Convert.ToDouble(floatValue);
                        }

                        answer.Order = Convert.ToInt32(HighlightableStatusExists ? DataReader[ordinal++] : DataReader["AnswerOrder"]);
                        object o = HighlightableStatusExists ? DataReader[ordinal++] : DataReader["BackendName"];
                        if (o != DBNull.Value)
                        {
                            answer.BackendName = (string)o;
                        }
                        else
                        {
                            // With no BackendName, the raw database display name is used, not the
                            // translated one.
                            answer.BackendName = displayName;
                        }

                        o = HighlightableStatusExists ? DataReader[ordinal++] : DataReader["HelpImage"];
                        if (o != DBNull.Value)
                        {
                            answer.HelpImage = ((string)o).Trim();
                        }
                        o = HighlightableStatusExists ? DataReader[ordinal++] : DataReader["HelpDescription"];
                        if (o != DBNull.Value)
                        {
                            answer.HelpDescription = Translate(o.ToString(), TranslationTables.WindowSetPaneLayoutAnswers, answer.ID.ToString(), "HelpDescription", EnableTranslator, Translator).Trim();
                        }

                        // With the explicit column list, CustomReportValue is always selected and
                        // read by position. With A.*, older schemas may not have this column, so
                        // the name lookup is wrapped and any exception leaves CustomReportValue
                        // unset.
                        if (HighlightableStatusExists)
                        {
                            o = DataReader[ordinal++];
                            if (o != DBNull.Value)
                            {
                                answer.CustomReportValue = (string)o;
                            }
                        }
                        else
                        {
                            try
                            {
                                o = DataReader["CustomReportValue"];
                                if (o != DBNull.Value)
                                {
                                    answer.CustomReportValue = (string)o;
                                }
                            }
                            catch { }
                        }

                        // The three info link columns are read by position in the order the select
                        // list added them: URL, icon URL, then tooltip message. Each is translated
                        // on its own key.
                        if (SchemaVersion >= DBSchemaVersions.V2_01_00)
                        {
                            // Navigational Links
                            o = DataReader[ordinal++];
                            if (o != DBNull.Value)
                            {
                                answer.InfoLinkURL = Translate(o.ToString(), TranslationTables.WindowSetPaneLayoutAnswers, answer.ID.ToString(), "InfoLinkURL", EnableTranslator, Translator);
                            }
                            o = DataReader[ordinal++];
                            if (o != DBNull.Value)
                            {
                                answer.InfoLinkIconURL = Translate(o.ToString(), TranslationTables.WindowSetPaneLayoutAnswers, answer.ID.ToString(), "InfoLinkIconURL", EnableTranslator, Translator);
                            }
                            o = DataReader[ordinal++];
                            if (o != DBNull.Value)
                            {
                                answer.InfoLinkToolTipMessage = Translate(o.ToString(), TranslationTables.WindowSetPaneLayoutAnswers, answer.ID.ToString(), "InfoLinkToolTipMessage", EnableTranslator, Translator);
                            }
                        }

                        answer.LeadTime = Convert.ToInt32(HighlightableStatusExists ? DataReader[ordinal++] : DataReader["LeadTime"]);

                        Guid questionId = new Guid((HighlightableStatusExists ? DataReader[ordinal++] : DataReader["QuestionID"]).ToString());
                        Guid questionGroupdId = new Guid((HighlightableStatusExists ? DataReader[ordinal++] : DataReader["GroupID"]).ToString());
                        // A group lookup is done only when the group ID changes or no group is
                        // cached; the cached question is cleared too so it cannot belong to the
                        // previous group. When the lookup yields null, question stays null and the
                        // answer becomes detached.
                        if (group == null || group.ID != questionGroupdId)
                        {
                            group = window.QuestionGroups[questionGroupdId];
                            question = null;
                        }
                        if (group != null)
                        {
                            // The question is looked up again only when the question ID differs
                            // from the cached one, which the ORDER BY keeps to once per question
                            // within a group.
                            if (question == null || question.QuestionID != questionId)
                            {
                                question = group.Questions[questionId];
                            }
                        }

                        // Hover text is the last selected column, after GroupID, so it is read
                        // only after the question and group IDs.
                        if (HasAnswerHoverText(SchemaVersion))
                        {
                            o = HighlightableStatusExists ? DataReader[ordinal++] : DataReader["Text"];
                            if (o != DBNull.Value)
                                answer.HoverText = Translate(o.ToString(), TranslationTables.GrillesHoverDataHoverData, answer.ID.ToString(), "Text", EnableTranslator, Translator);
                        }

                        if (question != null)
                        {
                            question.Answers.Add(answer);
                            // HasHelp is OR-ed across answers, so one answer with help marks the
                            // question and later answers cannot clear it.
                            question.HasHelp |= answer.HasHelp;
                        }
                        else
                        {
                            // The question and group IDs are kept with the answer so it can still
                            // be matched to its question later.
                            detachedAnswerList.Add(new DetachedAnswer(answer, questionId, questionGroupdId));
                        }

                    }
                }

                // An empty list is not stored, so DetachedAnswers keeps its earlier value when
                // every answer found its question.
                if (detachedAnswerList.Count != 0)
                {
                    window.DetachedAnswers = detachedAnswerList;
                }
            }
        }

        /// <summary>
        /// Returns the layout answers of one question in a window set, ordered by answer order, as
        /// a new list. Unlike the window query, every column is read by name, so the select order
        /// does not matter. It also sets Question.HasHelp to true when any answer has a non-empty
        /// help image, and never sets it back to false.
        /// </summary>
        private static AnswerList GetLayoutQuestionAnswers

        (int WSID, Question Question, IDbConnection Connection, bool IsRemote, DataProviderType? LocalDataProviderType, bool EnableTranslator, Translator Translator, DBSchemaVersions SchemaVersion)
        {

            AnswerList al = new AnswerList();

            StringBuilder question = new StringBuilder();
            string withNoLock = IsRemote ? "WITH (NOLOCK) " : string.Empty;
            question.AppendLine("SELECT LayoutAnswers.AnswerID,LayoutAnswers.Visible,LayoutAnswers.DisplayName,LayoutAnswers.StringValue,LayoutAnswers.FloatValue,LayoutAnswers.BackendName,LayoutAnswers.HelpImage,LayoutAnswers.HelpDescription,LayoutAnswers.answerorder ");
            // From V2_25_00 the info link columns are added through AddInfoLinksSelect, and the
            // matching AddInfoLinks call below reads them; both checks must use the same version.
            if (SchemaVersion >= DBSchemaVersions.V2_25_00)
            {
                question.AppendLine(AddInfoLinksSelect("LayoutAnswers"));
            }
            if (HasAnswerHoverText(SchemaVersion))
            {
                question.AppendLine(" ,LAHD.Text ");
            }
            question.AppendLine(" FROM (LayoutQuestionsToAnswers " + withNoLock);
            question.AppendLine(" INNER JOIN LayoutAnswers " + withNoLock + "ON LayoutQuestionsToAnswers.AnswerID = LayoutAnswers.AnswerID)");
            if (HasAnswerHoverText(SchemaVersion))
            {
                question.AppendLine(" LEFT OUTER JOIN LayoutAnswersHoverData LAHD " + withNoLock + " ON LayoutAnswers.AnswerID = LAHD.AnswerID ");
            }
            question.AppendLine(" WHERE (LayoutQuestionsToAnswers.WindowSetID = @WSID AND LayoutQuestionsToAnswers.QuestionID = @QuestionID) ");
            question.AppendLine(" ORDER BY LayoutAnswers.answerorder");

            using (IDbCommand cmd = Connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = question.ToString();

                // Pass in the Window Set ID
                IDbDataParameter prm = cmd.CreateParameter();
                prm.DbType = DbType.Int32;
                prm.ParameterName = "@WSID";
                prm.Value = WSID;
                cmd.Parameters.Add(prm);

                // Pass in the Data Service's Question Identifier
                prm = cmd.CreateParameter();
                prm.ParameterName = "@QuestionID";
                // A null provider type is treated like SQL Server and the ID is passed as a Guid.
                // For other providers the ID goes as its string form in a fixed-length parameter
                // of size 38, so the stored question IDs must match that text form.
                if (LocalDataProviderType == null || LocalDataProviderType.Value == DataProviderType.SqlServer)
                {
                    prm.DbType = DbType.Guid;
                    prm.Value = Question.QuestionID;
                }
                else //DataProviderType.SqlCe or DataProviderType.SQLite
                {
                    prm.DbType = DbType.StringFixedLength;
                    prm.Size = 38;
                    prm.Value = Question.QuestionID.ToString();
                }
                cmd.Parameters.Add(prm);

                using (IDataReader DataReader = cmd.ExecuteReader())
                {
                    while (DataReader.Read())
                    {
                        Answer a = new Answer();

                        a.ID = new Guid((DataReader["AnswerID"]).ToString());

                        string displayName = DataReader["DisplayName"].ToString();
                        a.DisplayName = Translate(displayName, TranslationTables.GrillePaneLayoutAnswers, a.ID.ToString(), "DisplayName", EnableTranslator, Translator);

                        // A DBNull answer order leaves Order at its default, so such answers keep
                        // the position the ORDER BY gave them in the list.
                        if (DataReader["AnswerOrder"] != DBNull.Value)
                        {
                            a.Order = Convert.ToInt32(DataReader["AnswerOrder"]);
                        }

                        if (DataReader["HelpImage"] != DBNull.Value)
                        {
                            a.HelpImage = ((string)DataReader["HelpImage"]).Trim();
                            // Only a non-empty help image marks the question as having help; a
                            // help description alone does not.
                            if (!string.IsNullOrEmpty(a.HelpImage))
                            {
                                Question.HasHelp = true;
                            }
                        }

                        if (DataReader["HelpDescription"] != DBNull.Value)
                        {
                            a.HelpDescription = Translate(DataReader["HelpDescription"].ToString(), TranslationTables.GrillePaneLayoutAnswers, a.ID.ToString(), "HelpDescription", EnableTranslator, Translator).Trim();
                        }

                        object o = DataReader["BackendName"];
                        // Falls back to the untranslated display name, as in the window query.
                        a.BackendName = (o != DBNull.Value) ? o.ToString() : displayName;

                        if (DataReader["FloatValue"] != DBNull.Value)
                        {
                            a.FloatValue = (float)Convert.ToDouble(DataReader["FloatValue"]);
                        }

                        if (SchemaVersion >= DBSchemaVersions.V2_25_00)
                        {
                            AddInfoLinks("LayoutAnswers", a, DataReader, TranslationTables.GrillePaneLayoutAnswers, a.ID.ToString(), EnableTranslator, Translator);
                        }

                        string sValue = DataReader["StringValue"] != DBNull.Value ? DataReader["StringValue"].ToString() : null;
                        sValue = Translate(sValue, TranslationTables.GrillePaneLayoutAnswers, a.ID.ToString(), "StringValue", EnableTranslator, Translator);
                        if (sValue != null)
                            a.StringValue = sValue;

                        // Same int-then-bool conversion as the window query; 0 is hidden and any
                        // other value is visible, and the default visibility is set to match.
                        bool visible = Convert.ToBoolean(Convert.ToInt32(DataReader["Visible"]));
                        a.Visible = visible;
                        a.DefaultVisible = visible;

                        if (HasAnswerHoverText(SchemaVersion))
                        {
                            if (DataReader["Text"] != DBNull.Value)
                            {
                                a.HoverText = Translate(DataReader["Text"].ToString(), TranslationTables.GrilleHoverDataHoverData, a.ID.ToString(), "Text", EnableTranslator, Translator);
                            }
                        }

                        // Answers are added in reader order, which is the answer order from the
                        // query.
                        al.Add(a);
                    }
                }
            }

            return al;
        }
        #endregion
    }
}
