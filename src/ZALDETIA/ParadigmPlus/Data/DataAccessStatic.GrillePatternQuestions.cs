/*
 * Loads the questions of a grille pattern, with their answers, from the pattern's own links and,
 * from schema Version63, from the links of its ancestor patterns. The SQL is built at run time and
 * changes with the schema version, remote mode and the local data provider.
 * GetGrillePatternQuestions first calls GetParentGrillePatternIDs to walk the
 * ParentGrillePatternID chain. It then runs one query for all question rows, and for each question
 * an optional DefinesStandard lookup and a separate answer query over the same pattern list.
 * Product-group filtering is resolved per question and per answer through the caller's
 * ProductGroupKey, which is overwritten before each lookup. GetParentGrillePatternIDString renders
 * the same ancestor list as comma-separated text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.ProductGroups;
using System.Collections;

namespace ZALDETIA.ParadigmPlus.Data
{
    internal partial class DataAccessStatic
    {
        #region Grille Pattern Questions
        /// <summary>
        /// Fetches the grille pattern questions (and answers) for the given grille pattern
        /// </summary>
        internal static QuestionList GetGrillePatternQuestions(int GPI, int WID, int WSID, bool bUseProductGroups, ProductGroupKey oProductGroupKey,
            IDbConnection Connection, bool RemoteMode, LinkedObjectsForProductGroupsFlags UsedProductGroupObjectFilterTypes, bool EnableTranslator,
            Translator Translator, clsProductGroupsHelper ProductGroupHelper, Hashtable ProductGroups, Guid ClientID, string BusinessSegmentCode, DBSchemaVersions SchemaVersion,
            DataProviderType? LocalDataProviderType)
        {            
            // Builds the result in two passes. The first reads every question row through one
            // reader. The second loops over the finished list and runs further commands per
            // question, so no other command runs while the question reader is open. WSID, WID and
            // GPI feed the product-group keys and the DefinesStandard lookup, while the ancestor
            // patterns only widen the IN lists.
            IDbDataParameter oParm, oParm2, oParmID;
            string sql;
            QuestionList oQuestions = new QuestionList();
           
            // Every selected column comes from the question itself or its matching level. DISTINCT
            // therefore collapses the identical rows that arise when the same question is linked
            // both to GPI and to one of its ancestors.
            sql = "SELECT Distinct(GrillePatternQuestion.QuestionID) as TempID,GrillePatternQuestion.*";
            // The LEFT OUTER JOIN that defines the BML alias is added in the non-SqlServerCe
            // branch under this same condition, so the select and the join have to change
            // together.
            if (RemoteMode && (SchemaVersion >= DBSchemaVersions.Version24))
            {
                // From Version24 the matching level is read from [BoneyardMatchingLevels]
                sql += ",BML.MatchingLevel";
            }

            sql += " FROM ";
            // SQL Server Compact gets a flat join chain with no table hints. Every other provider
            // gets the nested form below, with WITH (NOLOCK) hints only in remote mode, so those
            // reads take no shared locks and may see uncommitted rows.
            if (LocalDataProviderType.HasValue && LocalDataProviderType.Value == DataProviderType.SqlServerCe)
            {
                sql += "GrillePattern INNER JOIN GrillePatternToQuestion ON GrillePattern.GPI = GrillePatternToQuestion.GPI INNER JOIN GrillePatternQuestion ON GrillePatternQuestion.QuestionID = GrillePatternToQuestion.QuestionID";
            }
            else
            {
                sql += "GrillePattern ";
                if (RemoteMode)
                    sql += "WITH (NOLOCK) ";

                // The parentheses join GrillePatternQuestion to GrillePatternToQuestion first, and
                // that result is then joined to GrillePattern on GPI.
                sql += "INNER JOIN (GrillePatternQuestion ";
                if (RemoteMode)
                    sql += "WITH (NOLOCK) ";

                sql += "INNER JOIN GrillePatternToQuestion ";
                if (RemoteMode)
                    sql += "WITH (NOLOCK) ";

                sql += "ON GrillePatternQuestion.QuestionID = GrillePatternToQuestion.QuestionID) ON GrillePattern.GPI = GrillePatternToQuestion.GPI ";
                if (RemoteMode && (SchemaVersion >= DBSchemaVersions.Version24))
                {
                    // Join BML to obtain the MatchingLevel (if exists - left outer)
                    sql += "LEFT OUTER JOIN dbo.BoneyardMatchingLevels BML WITH (NOLOCK) ON BML.BoneyardMatchingLevelID = GrillePatternQuestion.BoneyardMatchingLevelID";
                }
            }

            // Holds the ancestor IDs of GPI, nearest parent first, or null when the schema is
            // older than Version63. It is declared outside the using block because the answer
            // queries reuse it.
            List<int> ParentGpis;

            // The question command and its reader are disposed before any per-question command is
            // created.
            using (IDbCommand oCmd = Connection.CreateCommand())
            {
                oCmd.CommandType = CommandType.Text;

                //DE225 
                StringBuilder sParantIDs = new StringBuilder();

                // Each ancestor becomes its own parameter, @GPI0, @GPI1 and so on, and the
                // requested pattern is appended last as @GPI. Example: GPI 40 with parents 12 then
                // 5 yields IN (@GPI0,@GPI1,@GPI), bound to 12, 5 and 40. With a null or empty list
                // it is just IN (@GPI).
                ParentGpis = GetParentGrillePatternIDs(GPI, Connection, RemoteMode, SchemaVersion);
                if (ParentGpis != null)
                {
                    for (int i = 0; i <= ParentGpis.Count - 1; i++)
                    {
                        oParm = oCmd.CreateParameter();
                        oParm.ParameterName = "@GPI" + i;
                        oParm.DbType = DbType.Int32;
                        oParm.Value = ParentGpis[i];
                        oCmd.Parameters.Add(oParm);

                        sParantIDs.Append($"{(sParantIDs.Length > 0 ? "," : "")}{oParm.ParameterName}");
                    }
                }

                oParm = oCmd.CreateParameter();
                oParm.ParameterName = "@GPI";
                oParm.DbType = DbType.String;
                oParm.Value = GPI;
                oCmd.Parameters.Add(oParm);

                sParantIDs.Append($"{(sParantIDs.Length > 0 ? "," : "")}{oParm.ParameterName}");

                // The IN list is never empty because @GPI is appended unconditionally. Rows arrive
                // in questionorder, and the returned list keeps that order.
                sql += " WHERE GrillePatternToQuestion.GPI IN (" + sParantIDs.ToString() + ") ORDER BY questionorder";
                oCmd.CommandText = sql;

                // There are two product-group levels: the grille-pattern question level, keyed on
                // the window, the pattern and the question, and the plain question level, keyed on
                // the question alone. Each is active only when product groups are on and its flag
                // is in UsedProductGroupObjectFilterTypes.
                bool bUsePGQ = bUseProductGroups && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.GrillePatternAndGrillePatternQuestionGPQLevel, UsedProductGroupObjectFilterTypes);
                bool bUsePQ = bUseProductGroups && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.GrillePatternQuestion, UsedProductGroupObjectFilterTypes);

                using (IDataReader oReader = oCmd.ExecuteReader())
                {
                    // Checks by name for an InfoLinkIconURL column before reading rows, because
                    // the reader's name indexer throws for a column that is not in the result.
                    // When the column is absent, the whole info-link block below is skipped,
                    // including InfoLinkURL and the tooltip.
                    int infoLinkIconURL_position = -1;
                    for (int j = 0; j < oReader.FieldCount; j++)
                    {
                        string columnName = oReader.GetName(j);
                        if (columnName == "InfoLinkIconURL")
                        {
                            infoLinkIconURL_position = j;
                        }
                    }

                    while (oReader.Read())
                    {
                        Question oQuestion = new Question();

                        // QuestionID is parsed from its text form, so it works whether the
                        // provider returns a Guid or a string. A NULL or malformed value throws
                        // and aborts the whole load.
                        oQuestion.QuestionID = new Guid(oReader["QuestionID"].ToString());
                        oQuestion.QuestionType = (QuestionTypes)Convert.ToInt32(oReader["QuestionType"]);
                        // Integer flags become true for any non-zero value. A NULL in
                        // QuestionType, uomConversion or Visible makes Convert.ToInt32 throw.
                        oQuestion.UOMConversion = Convert.ToBoolean(Convert.ToInt32(oReader["uomConversion"]));
                        oQuestion.DisplayName = Translate(oReader["DisplayName"].ToString(), TranslationTables.GrillePatternQuestion, oQuestion.QuestionID.ToString(), "DisplayName", EnableTranslator, Translator);

                        // NotFiltered is the starting filter type when neither product-group level
                        // applies.
                        FilteringTypes ThisFilterType = FilteringTypes.NotFiltered;
                        // ActiveProductGroup is cleared before the lookups, which are handed the
                        // question itself.
                        oQuestion.ActiveProductGroup = null;
                        // The grille-pattern-question level is tried first. The question-level key
                        // is consulted only if that left the question NotFiltered, so a
                        // first-level result other than NotFiltered is never overridden.
                        // oProductGroupKey belongs to the caller and is overwritten by each
                        // SetData, so after the call it holds the last key set.
                        if (bUsePGQ)
                        {
                            oProductGroupKey.SetData(LinkedObjectsForProductGroups.GrillePatternQuestion, WSID, WID, GPI, oQuestion.QuestionID);
                            ThisFilterType = ProductGroupHelper.GetObjectFilterType(ProductGroups, oProductGroupKey, ClientID, BusinessSegmentCode, oQuestion);
                        }
                        if (bUsePQ && ThisFilterType == FilteringTypes.NotFiltered)
                        {
                            oProductGroupKey.SetData(LinkedObjectsForProductGroups.Question, oQuestion.QuestionID);
                            ThisFilterType = ProductGroupHelper.GetObjectFilterType(ProductGroups, oProductGroupKey, ClientID, BusinessSegmentCode, oQuestion);
                        }
                        oQuestion.FilterType = ThisFilterType;


                        // Visible and DefaultVisible both start from the stored flag. In remote
                        // mode only Visible is forced to false further down, while DefaultVisible
                        // keeps the stored value.
                        bool visible = Convert.ToBoolean(Convert.ToInt32(oReader["Visible"]));
                        oQuestion.Visible = visible;
                        oQuestion.DefaultVisible = visible;
                        
                        // BackendName is cast without a NULL check, so a NULL there throws.
                        oQuestion.BackendName = (string)oReader["BackendName"];

                        // Columns tied to later schemas are read only when SchemaVersion reaches
                        // their version, and a NULL leaves the property untouched.
                        if (SchemaVersion >= DBSchemaVersions.Version3 && oReader["IncludeInAttributeDisplay"] != DBNull.Value)
                        {
                            oQuestion.IncludeInAttributeDisplay = Convert.ToBoolean(Convert.ToInt32(oReader["IncludeInAttributeDisplay"]));
                        }

                        if (SchemaVersion >= DBSchemaVersions.Version33)
                        {
                            if (oReader["ConsistencyCheck"] != DBNull.Value)
                            {
                                oQuestion.CheckConsistency = Convert.ToBoolean(Convert.ToInt32(oReader["ConsistencyCheck"]));
                            }

                            if (oReader["ConsistencyCheckLockedForExternal"] != DBNull.Value)
                            {
                                oQuestion.InconsistencyCheckLocked = Convert.ToBoolean(Convert.ToInt32(oReader["ConsistencyCheckLockedForExternal"]));
                            }
                        }

                        if (oReader["QuestionOrder"] != DBNull.Value)
                        {
                            oQuestion.QuestionOrder = Convert.ToInt32(oReader["QuestionOrder"]);
                        }

                        // Any exception here, including one for a column missing from the result,
                        // is caught and leaves ExcludeFromHash unset. UnansweredStopType below is
                        // handled the same way.
                        try
                        {
                            if (oReader["ExcludeFromHash"] != DBNull.Value)
                            {
                                oQuestion.ExcludeFromHash = Convert.ToBoolean(Convert.ToInt32(oReader["ExcludeFromHash"]));
                            }
                        }
                        catch { }

                        try
                        {
                            if (oReader["UnansweredStopType"] != DBNull.Value)
                            {
                                oQuestion.UnansweredStopType = (StopTypeEnum)Convert.ToInt32(oReader["UnansweredStopType"]);
                            }
                        }
                        catch { }
                       


                        if (infoLinkIconURL_position >= 0)
                        {
                            // From Version98 both link URLs are passed to Translate for the
                            // GrillePatternQuestion table, keyed on the question ID and the column
                            // name. Older schemas use the stored text as is.
                            if (SchemaVersion >= DBSchemaVersions.Version98)
                            {
                                if (oReader["InfoLinkIconURL"] != DBNull.Value)
                                {
                                    oQuestion.InfoLinkIconURL = Translate((string)oReader["InfoLinkIconURL"],
                                        TranslationTables.GrillePatternQuestion, oQuestion.QuestionID.ToString(), "InfoLinkIconURL", EnableTranslator, Translator);
                                }
                                if (oReader["InfoLinkURL"] != DBNull.Value)
                                {
                                    oQuestion.InfoLinkURL = Translate((string)oReader["InfoLinkURL"],
                                        TranslationTables.GrillePatternQuestion, oQuestion.QuestionID.ToString(), "InfoLinkURL", EnableTranslator, Translator);
                                }
                            }
                            else
                            {
                                if (oReader["InfoLinkIconURL"] != DBNull.Value)
                                {
                                    oQuestion.InfoLinkIconURL = (string)oReader["InfoLinkIconURL"];
                                }
                                if (oReader["InfoLinkURL"] != DBNull.Value)
                                {
                                    oQuestion.InfoLinkURL = (string)oReader["InfoLinkURL"];
                                }
                            }

                            // The tooltip column is stored in MarketingText.
                            if (oReader["InfoLinkToolTipMessage"] != DBNull.Value)
                            {
                                oQuestion.MarketingText = (string)oReader["InfoLinkToolTipMessage"];
                            }

                            // From Version94 the tooltip goes through Translate even when its
                            // column was NULL, in which case Translate receives whatever
                            // MarketingText already held.
                            if (SchemaVersion >= DBSchemaVersions.Version94)
                            {
                                oQuestion.MarketingText = Translate(oQuestion.MarketingText, TranslationTables.GrillePatternQuestion, oQuestion.QuestionID.ToString(), "InfoLinkToolTipMessage", EnableTranslator, Translator);
                            }
                        }

                        // The matching-level columns are only in the result under remote mode with
                        // Version24, which is why this block repeats that condition. Both values
                        // are converted from their text form.
                        if (RemoteMode && SchemaVersion >= DBSchemaVersions.Version24)
                        { 
                             
                            if (oReader["BoneyardMatchingLevelID"] != DBNull.Value)
                            {
                                oQuestion.BoneyardMatchingLevelID = Convert.ToInt32(oReader["BoneyardMatchingLevelID"].ToString());
                            }
                            if (oReader["MatchingLevel"] != DBNull.Value)
                            {
                                oQuestion.BoneyardMatchingLevel = Convert.ToInt32(oReader["MatchingLevel"].ToString());
                            }
                        }

                        // Remote mode hides every question at load time.
                        if (RemoteMode)
                            oQuestion.Visible = false;

                        oQuestions.Add(oQuestion);
                    }
                }
            }

            // Second pass: each question gets its DefinesStandard flag and its answers through
            // separate commands, one or two per question.
            foreach (Question oQ in oQuestions)
            {
                // A WID of -1 or lower skips the DefinesStandard lookup, and the property is left
                // untouched.
                if (WID > -1)
                {
                    // Set Defines Standard
                    try
                    {
                        // The lookup checks only the requested GPI, not its ancestors, and matches
                        // only rows with DefinesStandard = 1. Any returned value therefore means
                        // true, and no row gives null from ExecuteScalar and false. Any exception
                        // in this block is swallowed, leaving DefinesStandard as it was.
                        sql = "SELECT DefinesStandard FROM GrillePatternToQuestionWindow ";
                        if (RemoteMode)
                            sql += "WITH (NOLOCK) ";

                        sql += "where windowid = @WindowID and GPI = @GPI and questionID = @QuestionID and DefinesStandard = 1";
                        using (IDbCommand oCmd = Connection.CreateCommand())
                        {
                            oCmd.CommandText = sql;
                            oCmd.CommandType = CommandType.Text;

                            oParm = oCmd.CreateParameter();
                            oParm.ParameterName = "@WindowID";
                            oParm.DbType = DbType.Int32;
                            oParm.Value = WID;
                            oCmd.Parameters.Add(oParm);

                            oParm2 = oCmd.CreateParameter();
                            oParm2.ParameterName = "@GPI";
                            oParm2.DbType = DbType.Int32;
                            oParm2.Value = GPI;
                            oCmd.Parameters.Add(oParm2);

                            oParmID = oCmd.CreateParameter();
                            oParmID.ParameterName = "@QuestionID";
                            // With no local provider set, or with plain SQL Server, the question
                            // ID is bound as a Guid. Any other local provider gets it as
                            // fixed-length text.
                            if (LocalDataProviderType == null || LocalDataProviderType.Value == DataProviderType.SqlServer)
                            {
                                oParmID.DbType = DbType.Guid;
                                oParmID.Value = oQ.QuestionID;
                            }
                            else
                            {
                                oParmID.DbType = DbType.StringFixedLength;
                                oParmID.Size = 38;
                                oParmID.Value = oQ.QuestionID.ToString();
                            }

                            oCmd.Parameters.Add(oParmID);

                            object oTemp = oCmd.ExecuteScalar();
                            oQ.DefinesStandard = (oTemp != null && oTemp != DBNull.Value);
                        }
                    }
                    catch
                    {
                    }
                }
                // One answer command runs per question. The pattern parameters are rebuilt for it
                // because parameters belong to a single command.
                using (IDbCommand oCmd = Connection.CreateCommand())
                {
                    oCmd.CommandType = CommandType.Text;

                    // These flags depend only on the method's arguments, so they are the same for
                    // every question. They mirror the two question levels at answer granularity.
                    bool bUsePGA = bUseProductGroups && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.GrillePatternQuestionAndGrillePatternAnswerGPQALevel, UsedProductGroupObjectFilterTypes);
                    bool bUseA = bUseProductGroups && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.GrillePatternAnswer, UsedProductGroupObjectFilterTypes);

                    #region QUESTION-ANSWER QUERY
                    // From Version88 hover text comes from GrillePatternAnswerHoverData through a
                    // LEFT OUTER JOIN, so answers without hover data still return, with a NULL
                    // HoverText.
                    sql = "SELECT GrillePatternAnswer.* ";
                    if (SchemaVersion >= DBSchemaVersions.Version88)
                        sql += ",GPAH.Text AS HoverText ";

                    sql += " FROM ( GrillePatternQuestionToAnswer ";
                    
                    if (RemoteMode)
                        sql += "WITH (NOLOCK) ";

                    sql += "INNER JOIN GrillePatternAnswer ";

                    if (RemoteMode)
                        sql += "WITH (NOLOCK) ";

                    sql += "ON GrillePatternQuestionToAnswer.AnswerID = GrillePatternAnswer.AnswerID ) ";

                    if (SchemaVersion >= DBSchemaVersions.Version88)
                    {
                        sql += " LEFT OUTER JOIN GrillePatternAnswerHoverData GPAH ";
                        if (RemoteMode)
                            sql += " WITH (NOLOCK) ";

                        sql += " ON GrillePatternAnswer.AnswerID=GPAH.AnswerID ";
                    }

                    oParmID = oCmd.CreateParameter();
                    oParmID.ParameterName = "@QuestionID";
                    if (LocalDataProviderType == null || LocalDataProviderType.Value == DataProviderType.SqlServer)
                    {
                        oParmID.DbType = DbType.Guid;
                        oParmID.Value = oQ.QuestionID;
                    }
                    else
                    {
                        oParmID.DbType = DbType.StringFixedLength;
                        oParmID.Size = 38;
                        oParmID.Value = oQ.QuestionID.ToString();
                    }

                    oCmd.Parameters.Add(oParmID);
                    // Answers are limited to this question's links within GPI and its ancestors,
                    // using the same @GPI0 to @GPI list as the question query, and are ordered by
                    // answerorder.
                    sql += " WHERE GrillePatternQuestionToAnswer.QuestionID = @QuestionID";

                    //DE225 
                    StringBuilder sParantIDs = new StringBuilder();

                    if (ParentGpis != null)
                    {
                        for (int i = 0; i <= ParentGpis.Count - 1; i++)
                        {
                            oParm = oCmd.CreateParameter();
                            oParm.ParameterName = "@GPI" + i;
                            oParm.DbType = DbType.Int32;
                            oParm.Value = ParentGpis[i];
                            oCmd.Parameters.Add(oParm);

                            sParantIDs.Append($"{(sParantIDs.Length > 0 ? "," : "")}{oParm.ParameterName}");
                        }
                    }

                    oParm = oCmd.CreateParameter();
                    oParm.ParameterName = "@GPI";
                    oParm.DbType = DbType.Int32;
                    oParm.Value = GPI;
                    oCmd.Parameters.Add(oParm);

                    sParantIDs.Append($"{(sParantIDs.Length > 0 ? "," : "")}{oParm.ParameterName}");

                    sql += " AND GrillePatternQuestionToAnswer.GPI IN (" + sParantIDs.ToString() + ")";
                    sql += " ORDER BY answerorder";
                    oCmd.CommandText = sql;
                    #endregion

                    Dictionary<Guid, bool> answersInQuestion = new Dictionary<Guid, bool>(); // to avoid answer duplicates for the question
                    using (IDataReader oReader = oCmd.ExecuteReader())
                    {
                        int infoLinkIconURL_position = -1;
                        int infoLinkURL_position = -1;

                        for (int j = 0; j < oReader.FieldCount; j++)
                        {
                            string columnName = oReader.GetName(j);
                            switch (columnName)
                            {
                                case "InfoLinkIconURL":
                                    infoLinkIconURL_position = j;
                                    break;
                                case "InfoLinkURL":
                                    infoLinkURL_position = j;
                                    break;
                            }
                        }

                        while (oReader.Read())
                        {
                            Answer oAnswer = new Answer();

                            oAnswer.ID = new Guid(oReader["AnswerID"].ToString());

                            oAnswer.DisplayName = Translate(oReader["DisplayName"].ToString(), TranslationTables.GrillePatternAnswer, oAnswer.ID.ToString(), "DisplayName", EnableTranslator, Translator);
                            if (oReader["HelpImage"] != DBNull.Value)
                            {
                                oAnswer.HelpImage = oReader["HelpImage"].ToString().Trim();
                                // HasHelp becomes true once any answer has a non-empty
                                // HelpImage, and a later blank one does not clear it. Answers
                                // with a NULL HelpImage leave it unchanged.
                                oQ.HasHelp = oQ.HasHelp || !string.IsNullOrEmpty(oAnswer.HelpImage);
                            }

                            if (oReader["HelpDescription"] != DBNull.Value)
                            {
                                oAnswer.HelpDescription = Translate(oReader["HelpDescription"].ToString(), TranslationTables.GrillePatternAnswer, oAnswer.ID.ToString(), "HelpDescription", EnableTranslator, Translator).Trim();
                            }

                            // Without a BackendName, the answer falls back to the stored
                            // DisplayName as read from the row, not the translated one set above.
                            if (oReader["BackendName"] != DBNull.Value)
                            {
                                oAnswer.BackendName = (string)oReader["BackendName"];
                            }
                            else
                            {
                                oAnswer.BackendName = (string)oReader["DisplayName"];
                            }

                            // A failed read of CustomReportValue, such as one for a missing
                            // column, is ignored and leaves the property unset.
                            try
                            {
                                if (oReader["CustomReportValue"] != DBNull.Value)
                                {
                                    oAnswer.CustomReportValue = (string)oReader["CustomReportValue"];
                                }
                            }
                            catch { }

                            // AnswerOrder has no NULL check, so a NULL there throws and stops the
                            // load.
                            oAnswer.Order = Convert.ToInt32(oReader["AnswerOrder"]);

                            // FloatValue is read as a double and narrowed to float, so any
                            // precision beyond float is lost.
                            if (oReader["FloatValue"] != DBNull.Value)
                                oAnswer.FloatValue = (float)Convert.ToDouble(oReader["FloatValue"]);
                            
                            // A NULL StringValue is passed to Translate as null. StringValue is
                            // assigned only when Translate returns non-null, and otherwise it is
                            // left untouched.
                            string sTemp = oReader["StringValue"] != DBNull.Value ? oReader["StringValue"].ToString() : null;
                            sTemp = Translate(sTemp, TranslationTables.GrillePatternAnswer, oAnswer.ID.ToString(), "StringValue", EnableTranslator, Translator);

                            if (sTemp is object)
                                oAnswer.StringValue = sTemp;

                            if (SchemaVersion >= DBSchemaVersions.Version88)
                            {
                                if (oReader["HoverText"] != DBNull.Value)
                                {
                                    oAnswer.HoverText = Translate(oReader["HoverText"].ToString(), TranslationTables.GrillePatternAnswerHoverData, oAnswer.ID.ToString(), "Text", EnableTranslator, Translator);
                                }
                            }

                            // InfoLinkURL is guarded by its own column position, while the icon
                            // URL and the tooltip below are both guarded by the InfoLinkIconURL
                            // position.
                            if (infoLinkURL_position >= 0 && oReader["InfoLinkURL"] != DBNull.Value)
                            {
                                if (SchemaVersion >= DBSchemaVersions.Version98)
                                {
                                    oAnswer.InfoLinkURL = Translate(oReader["InfoLinkURL"].ToString(),
                                        TranslationTables.GrillePatternAnswer, oAnswer.ID.ToString(), "InfoLinkURL", EnableTranslator, Translator);
                                }
                                else
                                {
                                    oAnswer.InfoLinkURL = oReader["InfoLinkURL"].ToString();
                                }
                            }

                            if (infoLinkIconURL_position >= 0)
                            {
                                if (SchemaVersion >= DBSchemaVersions.Version98)
                                {
                                    if (oReader["InfoLinkIconURL"] != DBNull.Value)
                                    {
                                        oAnswer.InfoLinkIconURL = Translate(oReader["InfoLinkIconURL"].ToString(),
                                            TranslationTables.GrillePatternAnswer, oAnswer.ID.ToString(), "InfoLinkIconURL", EnableTranslator, Translator);
                                    }

                                    if (oReader["InfoLinkToolTipMessage"] != DBNull.Value)
                                    {
                                        oAnswer.InfoLinkToolTipMessage = Translate(oReader["InfoLinkToolTipMessage"].ToString(),
                                           TranslationTables.GrillePatternAnswer, oAnswer.ID.ToString(), "InfoLinkToolTipMessage", EnableTranslator, Translator);
                                    }
                                }
                                else
                                {
                                    if (oReader["InfoLinkIconURL"] != DBNull.Value)
                                    {
                                        oAnswer.InfoLinkIconURL = oReader["InfoLinkIconURL"].ToString();
                                    }

                                    if (oReader["InfoLinkToolTipMessage"] != DBNull.Value)
                                    {
                                        oAnswer.InfoLinkToolTipMessage = oReader["InfoLinkToolTipMessage"].ToString();
                                    }
                                }
                            }

                            // Uses the same two-step resolution as for questions: first the
                            // grille-pattern answer key (window, pattern, question, answer), then
                            // the answer-only key if the result is still NotFiltered.
                            FilteringTypes ThisFilterType = FilteringTypes.NotFiltered;
                            oAnswer.ActiveProductGroup = null;
                            if (bUsePGA)
                            {
                                oProductGroupKey.SetData(LinkedObjectsForProductGroups.GrillePatternAnswer, WSID, WID, GPI, oQ.QuestionID, oAnswer.ID);
                                ThisFilterType = ProductGroupHelper.GetObjectFilterType(ProductGroups, oProductGroupKey, ClientID, BusinessSegmentCode, oAnswer);
                            }

                            if (bUseA && ThisFilterType == FilteringTypes.NotFiltered)
                            {
                                oProductGroupKey.SetData(LinkedObjectsForProductGroups.Answer, oAnswer.ID);
                                ThisFilterType = ProductGroupHelper.GetObjectFilterType(ProductGroups, oProductGroupKey, ClientID, BusinessSegmentCode, oAnswer);
                            }
                            oAnswer.FilterType = ThisFilterType;

                            bool visible = Convert.ToBoolean(Convert.ToInt32(oReader["Visible"]));
                            oAnswer.Visible = visible;
                            oAnswer.DefaultVisible = visible;
                            // Because the IN list spans the ancestor chain, one answer can come
                            // back once per linking pattern. Only the first row in answerorder is
                            // kept, although the product-group lookups for later copies have
                            // already run.
                            if (!answersInQuestion.ContainsKey(oAnswer.ID)) // to avoid answer duplicates for the question
                            {
                                oQ.Answers.Add(oAnswer);
                                answersInQuestion[oAnswer.ID] = true;
                            }
                        }
                    }
                }
            }

            // Questions keep the questionorder of the first query, and each carries its answers in
            // answerorder.
            return oQuestions;
        }
        #endregion

        #region Grille Utility Methods
        /// <summary>
        /// Load parent grille pattern
        /// </summary>
        internal static string GetParentGrillePatternIDString(int GPI, IDbConnection Connection, bool RemoteMode, DBSchemaVersions SchemaVersion)
        {
            List<int> parentGpis;
                     
            StringBuilder parentIDs = new StringBuilder(10);

            // Below Version63 the result is an empty string. Otherwise it lists the ancestors
            // nearest first, without GPI itself. Example: parents 12 then 5 give "12,5", and a
            // pattern with no parent gives an empty string.
            if (SchemaVersion >= DBSchemaVersions.Version63)
            {
                //DE225 
                parentGpis = GetParentGrillePatternIDs(GPI, Connection, RemoteMode, SchemaVersion);
                if (parentGpis != null)
                {

                    foreach (int item in parentGpis)
                    {

                        // A comma goes before every item except the first, so there is no leading
                        // or trailing separator.
                        if (parentIDs.Length > 0) parentIDs.Append(",");

                        parentIDs.Append(item.ToString());

                    }

                }

            }

            return parentIDs.ToString();
        }

        /// <summary>
        /// Loads the parent grille pattern IDs of the given grill
        /// </summary>
        internal static List<int> GetParentGrillePatternIDs(int GPI, IDbConnection Connection, bool RemoteMode, DBSchemaVersions SchemaVersion)
        {
            // Below Version63 the method returns null without querying, and callers handle null
            // the same as an empty list.
            if (SchemaVersion < DBSchemaVersions.Version63)
                return null;

            string sql = "";
            string remote = "";
            int iParent;

            IDbDataParameter oParm;
           
            // Ancestors are collected nearest first. GPI itself is never added, so a pattern with
            // no parent yields an empty list.
            List<int> parentGpis = new List<int>();

            if (RemoteMode)
                remote = "WITH (NOLOCK)";


            // The same command text runs once per level, with only @GPI rebound.
            sql = $"SELECT ParentGrillePatternID FROM GrillePattern {remote} WHERE gpi=@GPI";

            using (IDbCommand oCmd = Connection.CreateCommand())
            {
                oCmd.CommandType = CommandType.Text;

                oCmd.CommandText = sql;

                // Fetch the topmost parent grillepattern
                iParent = GPI;

                // Each pass moves up one level. Example: 40 has parent 12, 12 has parent 5, and 5
                // has a NULL parent, so the passes query 40, 12 and 5 and produce [12, 5]. A
                // missing row or a NULL parent ends the walk, and the loop continues only while
                // iParent is zero or more.
                do
                {
                    oParm = oCmd.CreateParameter();
                    oParm.ParameterName = "@GPI";
                    oParm.DbType = DbType.Int32;
                    oParm.Value = iParent;
                    // Parameters are cleared before the new @GPI is added, so each pass binds
                    // exactly one value.
                    oCmd.Parameters.Clear();
                    oCmd.Parameters.Add(oParm);

                    // stop unless a parent row is found
                    iParent = -1;

                    using (IDataReader oReader = oCmd.ExecuteReader())
                    {
                        // If several rows came back, each non-NULL parent would be added and the
                        // last one would drive the next pass. A NULL row stops the walk at once,
                        // even after earlier rows were added.
                        while (oReader.Read())
                        {
                            if (oReader["ParentGrillePatternID"] != DBNull.Value)
                            {
                                iParent = Convert.ToInt32(oReader["ParentGrillePatternID"]);
                                parentGpis.Add(iParent);
                            }
                            else
                            {
                                iParent = -1;
                                break;
                            }
                        }


                    }

                } while (iParent >= 0);
            }


            return parentGpis;
        }
        #endregion
    }
}
