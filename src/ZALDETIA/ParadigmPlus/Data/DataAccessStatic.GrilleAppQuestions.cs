/*
 * Loads the questions and answers of one grille app from the database into a QuestionList. It also
 * copies shared session context onto window, grille-app, grille-pattern and parametric objects,
 * and reads transformation mappings and configurator settings. The question loader makes two
 * passes. First one reader builds every Question and works out its filter type from product groups
 * and central filter rules. Only after that reader is disposed does it run per-question queries
 * for DefinesStandard and answers, so only one reader is open on the connection at a time. One
 * ProductGroupKey instance is re-keyed with SetData before each filter lookup and is shared by
 * every question and answer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Text;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.ProductGroups;
using System.Data.Common;
using System.Xml.XPath;
using ZALDETIA.CommonLibrary.CentralizedProductFiltering;

namespace ZALDETIA.ParadigmPlus.Data
{
  internal static partial class DataAccessStatic
  {

    /// <summary>
    /// Returns the questions linked to grille app GAI, ordered by questionorder, each with its
    /// answers ordered by answerorder. SQL text varies with RemoteMode, SchemaVersion and
    /// LocalDataProviderType. Every column read that depends on those choices is guarded by the
    /// same condition that added the column to the SELECT.
    /// </summary>
    internal static QuestionList GetGrilleAppQuestions(
      int GAI, 
      int WID, 
      int WSID, 
      bool bUseProductGroups,
      ProductGroupKey oProductGroupKey,
      IDbConnection Connection,
      LinkedObjectsForProductGroupsFlags UsedProductGroupObjectFilterTypes,
      clsProductGroupsHelper ProductGroupHelper,
      Guid ClientID,
      string BusinessSegmentCode,
      Hashtable ProductGroups,
      DBSchemaVersions SchemaVersion,
      bool EnableTranslator,
      Translator Translator,
      bool RemoteMode,
      DataProviderType? LocalDataProviderType,
      CentralizedProductFilterRuleSet cpfRuleSets,
      FilteringTypes GrilleFilterType
    )
    {

      // Product-group question filters count only when product groups are enabled and the
      // QA_RANKING flag is among the used filter types. The A_RANKING answer flag below follows
      // the same rule.
      bool bAnyQuestionFilters =
        bUseProductGroups &&
        (LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.QA_RANKING, UsedProductGroupObjectFilterTypes));
      bool bAnyAnswerFilters =
        bUseProductGroups &&
        (LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.A_RANKING, UsedProductGroupObjectFilterTypes));

      // Central rule sets apply only when they are non-null, non-empty and list A_RANKING as used.
      // Both arguments go by ref, so later lookups use whatever cpfRuleSets and oProductGroupKey
      // the builder leaves behind.
      bool bAnyQuestionAnswerFilters =
        (cpfRuleSets != null) && (cpfRuleSets.Count > 0) &&
        (LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.A_RANKING, cpfRuleSets.UsedFilterTypes));
      if (bAnyQuestionAnswerFilters)
        BuildProductFilterRulesHash(ref cpfRuleSets, ref oProductGroupKey);

      #region Stitch the Question Strings
      string s;
      s = "SELECT GrilleAppQuestion.*";
      // MatchingLevel comes from the BoneyardMatchingLevels join, which is added only for remote
      // mode at Schema24 or later. The reader uses the same test before touching the column.
      if ((RemoteMode) && (SchemaVersion >= DBSchemaVersions.Schema24))
      {
        s += ",BML.MatchingLevel";
      }
      s += " FROM ";

      // The SQLite provider gets a flat join chain with no table hints. Every other provider gets
      // the nested join form, with NOLOCK hints in remote mode.
      if ((LocalDataProviderType != null) && (LocalDataProviderType == DataProviderType.Sqlite_netFramework))
      {
        s += "GrilleApp INNER JOIN GrilleAppToQuestion ON GrilleApp.GAI = GrilleAppToQuestion.GAI INNER JOIN GrilleAppQuestion ON GrilleAppQuestion.QuestionID = GrilleAppToQuestion.QuestionID";
      }
      else
      {
        s +="GrilleApp ";
        if (RemoteMode)
        {
          // NOLOCK is a SQL Server table hint that reads without taking shared locks, so
          // uncommitted rows may be returned. It is added only in remote mode.
          s += "WITH (NOLOCK) ";
        }
        s += "INNER JOIN (GrilleAppQuestion INNER JOIN GrilleAppToQuestion ";
        if (RemoteMode)
        {
          s += "WITH (NOLOCK) ";
        }
        s += "ON GrilleAppQuestion.QuestionID = GrilleAppToQuestion.QuestionID) ON GrilleApp.GAI = GrilleAppToQuestion.GAI ";
        if ((RemoteMode) && (SchemaVersion >= DBSchemaVersions.Schema24))
        {
          // A LEFT OUTER join keeps questions that have no matching-level row. Their MatchingLevel
          // then comes back as DBNull and is skipped when read.
          s += "LEFT OUTER JOIN dbo.BoneyardMatchingLevels BML WITH (NOLOCK) ON BML.BoneyardMatchingLevelID = GrilleAppQuestion.BoneyardMatchingLevelID";
        }
      }
      s += " WHERE GrilleAppToQuestion.GAI = @GAI ORDER BY questionorder";
      #endregion

      // Shared by the question and answer loops and reset to None before each object, so one
      // object's result never carries into the next.
      FilteringTypes oWorkingFilterType = FilteringTypes.None;
      QuestionList QuestionCollection = new QuestionList();
      using (IDbCommand cmdGetQuestions = Connection.CreateCommand())
      {
        cmdGetQuestions.CommandType = CommandType.Text;
        cmdGetQuestions.CommandText = s;
        #region Set Command Parameters
        IDbDataParameter parGAI;
        parGAI = cmdGetQuestions.CreateParameter();
        parGAI.ParameterName = "@GAI";
        parGAI.DbType = DbType.Int32;
        parGAI.Value = GAI;
        cmdGetQuestions.Parameters.Add(parGAI);
        #endregion 
        using (IDataReader rdrGetQuestions = cmdGetQuestions.ExecuteReader())
        {
          while (rdrGetQuestions.Read())
          {
            Question oQuestion = new Question();
            // Parsing the column's text gives the same Guid whether the provider returns a Guid or
            // a string.
            oQuestion.QuestionID = new Guid(rdrGetQuestions["QuestionID"].ToString());
            oQuestion.QuestionType = (QuestionTypes)Convert.ToInt32(rdrGetQuestions["QuestionType"]);
            // Going through Int32 maps 0 to false and any other number, for example 1 or -1, to
            // true. A DBNull here makes Convert throw.
            oQuestion.UOMConversion = Convert.ToBoolean(Convert.ToInt32(rdrGetQuestions["uomConversion"]));
            oQuestion.DisplayName = Translate(rdrGetQuestions["DisplayName"].ToString(),
                  TranslationTables.GRILLE_APP_QUEST_TAB,
                  oQuestion.QuestionID.ToString(),
                  "DisplayName",
                  EnableTranslator, Translator);

            #region Filter type determination for question
            // Question filter precedence: the QA_RANKING lookup keyed by set, window, grille app
            // and question comes first. The A_RANKING lookup runs only if that still yields None.
            // Central rules, when they apply, replace either result.
            oWorkingFilterType = FilteringTypes.None;
            oQuestion.ActiveProductGroup = null;
            if (bAnyQuestionFilters)
            {
              oProductGroupKey.SetData(
                LinkedObjectsForProductGroups.QA_RANKING,
                WSID, WID, GAI, oQuestion.QuestionID
              );
              oWorkingFilterType =
                  ProductGroupHelper.GetObjectFilterType(
                      ProductGroups, 
                      oProductGroupKey, 
                      ClientID, BusinessSegmentCode,
                      oQuestion
                  );
            }
            if (bAnyAnswerFilters && oWorkingFilterType == FilteringTypes.None)
            {
              // This key holds only the question ID, so it matches links on the question itself
              // rather than on its use in this window and grille app.
              oProductGroupKey.SetData(LinkedObjectsForProductGroups.A_RANKING, oQuestion.QuestionID);
              oWorkingFilterType =
                  ProductGroupHelper.GetObjectFilterType(
                      ProductGroups, 
                      oProductGroupKey, 
                      ClientID, BusinessSegmentCode,
                      oQuestion
                  );
            }
            // Central filtering only applies when the grille itself is unfiltered or grille-filtered
            if ((GrilleFilterType == FilteringTypes.None || GrilleFilterType == FilteringTypes.GrilleFilter) && bAnyQuestionAnswerFilters)
            {
              // This assignment overwrites any product-group result. For example, with
              // GrilleFilterType None and central rules present, the rule set's answer wins even
              // if the QA_RANKING lookup found a filter.
              oProductGroupKey.SetData(LinkedObjectsForProductGroups.A_RANKING, questionID: oQuestion.QuestionID);
              oWorkingFilterType = cpfRuleSets.DetermineObjectRuleFilterType(oProductGroupKey);
            }
            oQuestion.FilterType = oWorkingFilterType;
            #endregion

            // DefaultVisible keeps the loaded value, so Visible can be changed later while the
            // stored default stays known.
            bool visible = Convert.ToBoolean(Convert.ToInt32(rdrGetQuestions["Visible"]));
            oQuestion.Visible = visible;
            oQuestion.DefaultVisible = visible;
            // The direct cast needs a non-null string. A DBNull value makes it throw.
            oQuestion.BackendName = (String)rdrGetQuestions["BackendName"];
            if (rdrGetQuestions["QuestionOrder"] != DBNull.Value)
            {
              oQuestion.QuestionOrder = Convert.ToInt32(rdrGetQuestions["QuestionOrder"]);
            }

            // Read only from Schema3 on, and only when non-null. Otherwise the property keeps the
            // value the Question constructor gave it.
            if ((int)SchemaVersion >= (int)DBSchemaVersions.Schema3)
            {
              if (rdrGetQuestions["IncludeInAttributeDisplay"] != DBNull.Value)
              {
                oQuestion.IncludeInAttributeDisplay = Convert.ToBoolean(Convert.ToInt32(rdrGetQuestions["IncludeInAttributeDisplay"]));
              }
            }

            // Both consistency flags need Schema33 or later. Each is set only when its column is
            // non-null.
            if ((int)SchemaVersion >= (int)DBSchemaVersions.Schema33)
            {
              if (rdrGetQuestions["ConsistencyCheck"] != DBNull.Value)
              {
                oQuestion.CheckConsistency = Convert.ToBoolean(Convert.ToInt32(rdrGetQuestions["ConsistencyCheck"]));
              }
              if (rdrGetQuestions["ConsistencyCheckLockedForExternal"] != DBNull.Value)
              {
                oQuestion.InconsistencyCheckLocked = Convert.ToBoolean(Convert.ToInt32(rdrGetQuestions["ConsistencyCheckLockedForExternal"]));
              }
            }
            
            // No schema gate here. Any exception from reading or converting the column, such as a
            // missing column, is swallowed and the property keeps its default. The
            // UnansweredStopType block below works the same way.
            try
            {
              if (rdrGetQuestions["ExcludeFromHash"] != DBNull.Value)
              {
                oQuestion.ExcludeFromHash = Convert.ToBoolean(Convert.ToInt32(rdrGetQuestions["ExcludeFromHash"]));
              }
            }
            catch{}

            try
            {
              if (rdrGetQuestions["UnansweredStopType"] != DBNull.Value)
              {
                oQuestion.UnansweredStopType = (StopTypeEnum)Convert.ToInt32(rdrGetQuestions["UnansweredStopType"]);
              }
            }
            catch { }

            // This must stay in step with the condition that built the SELECT. Reading
            // MatchingLevel when it was not selected makes the reader indexer throw.
            if ((RemoteMode) && (SchemaVersion >= DBSchemaVersions.Schema24))
            {
              if (rdrGetQuestions["BoneyardMatchingLevelID"] != DBNull.Value)
              {
                // Both values are converted through their text form into Int32.
                oQuestion.BoneyardMatchingLevelID = Convert.ToInt32(rdrGetQuestions["BoneyardMatchingLevelID"].ToString());
              }
              if (rdrGetQuestions["MatchingLevel"] != DBNull.Value)
              {
                oQuestion.BoneyardMatchingLevel = Convert.ToInt32(rdrGetQuestions["MatchingLevel"].ToString());
              }
            }

            if (((int)SchemaVersion >= (int)DBSchemaVersions.Schema66) 
              && (rdrGetQuestions["AllowDrawingPreview"] != DBNull.Value))
            {
              // Converted straight to Boolean, without the Int32 step used for the other flags.
              oQuestion.AllowDrawingPreview = Convert.ToBoolean(rdrGetQuestions["AllowDrawingPreview"]);
            }

            if (SchemaVersion >= DBSchemaVersions.Schema94)
            {
              // From Schema94 on, MarketingText is always assigned. A DBNull tooltip becomes
              // String.Empty before it is passed to Translate.
              Object objInfoLinkToolTipMessage = rdrGetQuestions["InfoLinkToolTipMessage"];
              string infoLinkToolTipMessage = String.Empty;
              if (objInfoLinkToolTipMessage != DBNull.Value)
              {
                infoLinkToolTipMessage = objInfoLinkToolTipMessage.ToString();
              }

              oQuestion.MarketingText = Translate(infoLinkToolTipMessage,
                 TranslationTables.GRILLE_APP_QUEST_TAB,
                 oQuestion.QuestionID.ToString(),
                 "InfoLinkToolTipMessage",
                 EnableTranslator, Translator);
            }

            QuestionCollection.Add(oQuestion);
          } // END: while (rdr.Read)
        } // END: using (System.Data.IDataReader rdr = cmd.ExecuteReader())
      } // END: using cmdGetQuestions
      // This second pass runs after the question reader and its command are disposed. Each
      // DefinesStandard and answer query therefore gets the connection to itself.
      foreach (Question _Question in QuestionCollection)    // Populate the Answers...
      {
        // A WID of -1 or lower skips the lookup, and DefinesStandard keeps its default.
        if (WID > -1) // Get 1/2: DefinesStandard
        {
          try
          {
            string sDefinesStandardSQLClause = $"SELECT DefinesStandard FROM GrilleAppToQuestionWindow ";
            if (RemoteMode)
              sDefinesStandardSQLClause += "WITH (NOLOCK) ";
            // Because the WHERE clause already requires DefinesStandard = 1, any returned row
            // means true. ExecuteScalar yields null when there are no rows.
            sDefinesStandardSQLClause += "WHERE windowid = @WindowID and GAI = @GAI and questionID = @QuestionID and DefinesStandard = 1";
            using (IDbCommand cmdGetDefinesStandard = Connection.CreateCommand())
            {
              cmdGetDefinesStandard.CommandText = sDefinesStandardSQLClause;
              cmdGetDefinesStandard.CommandType = CommandType.Text;
              IDbDataParameter parWID = cmdGetDefinesStandard.CreateParameter();
              parWID.ParameterName = "@WindowID";
              parWID.DbType = DbType.Int32;
              parWID.Value = WID;
              cmdGetDefinesStandard.Parameters.Add(parWID);
              IDbDataParameter parGAI = cmdGetDefinesStandard.CreateParameter();
              parGAI.ParameterName = "@GAI";
              parGAI.DbType = DbType.Int32;
              parGAI.Value = GAI;
              cmdGetDefinesStandard.Parameters.Add(parGAI);
              IDbDataParameter parQuestionID = cmdGetDefinesStandard.CreateParameter();
              parQuestionID.ParameterName = "@QuestionID";
              // With no local provider type, or with the SQL Server provider, the ID is bound as a
              // Guid. Other providers get its text from Guid.ToString in a fixed-length string
              // parameter of size 38.
              if ((LocalDataProviderType == null) || (LocalDataProviderType == DataProviderType.Microsoft_Sql))
              {
                parQuestionID.DbType = DbType.Guid;
                parQuestionID.Value = _Question.QuestionID;
              }
              else
              {
                parQuestionID.DbType = DbType.StringFixedLength;
                parQuestionID.Size= 38;
                parQuestionID.Value = _Question.QuestionID.ToString();
              }
              cmdGetDefinesStandard.Parameters.Add(parQuestionID);
              object dbResultDefinesStandard = cmdGetDefinesStandard.ExecuteScalar();
              // A non-null, non-DBNull scalar sets true. Anything else sets false. An exception
              // anywhere in this block leaves the property unchanged and the answers still load.
              _Question.DefinesStandard = ((dbResultDefinesStandard == null) || (dbResultDefinesStandard == DBNull.Value)) ? false : true;
            }
          } 
          catch {}
        }

        StringBuilder sbGetAnswersQuery = new StringBuilder();
        #region get Answers
        // The hint text carries its own trailing space, so empty and non-empty values both splice
        // into the SQL cleanly.
        String sWithNoLock = RemoteMode ? "WITH (NOLOCK) " : String.Empty;
        // The GAAHD.Text column and its join are both controlled by HasAnswerHoverText. The later
        // read of "Text" checks the same call.
        sbGetAnswersQuery.AppendLine($"SELECT GrilleAppAnswer.* {(HasAnswerHoverText(SchemaVersion) ? ", GAAHD.Text " : "")}");
        sbGetAnswersQuery.AppendLine("FROM (( ");
        sbGetAnswersQuery.AppendLine("    ( ");
        sbGetAnswersQuery.AppendLine($"        GrilleAppQuestion {sWithNoLock}");
        sbGetAnswersQuery.AppendLine($"        INNER JOIN GrilleAppQuestionToAnswer {sWithNoLock}ON GrilleAppQuestion.QuestionID = GrilleAppQuestionToAnswer.QuestionID ");
        sbGetAnswersQuery.AppendLine("        ) INNER JOIN GrilleApp " + sWithNoLock + "ON GrilleAppQuestionToAnswer.GAI = GrilleApp.GAI ");
        sbGetAnswersQuery.AppendLine("    ) ");
        // Inner joins mean an answer is returned only if GrilleAppQuestionToAnswer links it to
        // both this question and this grille app.
        sbGetAnswersQuery.AppendLine("INNER JOIN GrilleAppAnswer " + sWithNoLock + "ON GrilleAppQuestionToAnswer.AnswerID = GrilleAppAnswer.AnswerID) ");
        if (HasAnswerHoverText(SchemaVersion))
        {
          sbGetAnswersQuery.AppendLine("LEFT OUTER JOIN GrilleAppAnswerHoverData GAAHD " + sWithNoLock + "ON GrilleAppAnswer.AnswerID = GAAHD.AnswerID ");
        }
        sbGetAnswersQuery.AppendLine("WHERE ( ");
        // This query binds the grille app as @GrilleAppID, while the question query uses @GAI. The
        // parameter names must match their own SQL text.
        sbGetAnswersQuery.AppendLine("        GrilleAppQuestionToAnswer.GAI = @GrilleAppID ");
        sbGetAnswersQuery.AppendLine("        AND GrilleAppQuestionToAnswer.QuestionID = @QuestionID ");
        sbGetAnswersQuery.AppendLine("        ) ");
        sbGetAnswersQuery.AppendLine("ORDER BY answerorder ");
        #endregion

        using (IDbCommand cmdGetAnswers = Connection.CreateCommand())
        {
          #region Set command properties

          cmdGetAnswers.CommandText = sbGetAnswersQuery.ToString();
          cmdGetAnswers.CommandType = CommandType.Text;

          IDbDataParameter parGrilleAppID = cmdGetAnswers.CreateParameter();
          parGrilleAppID.ParameterName = "@GrilleAppID";
          parGrilleAppID.DbType = DbType.Int32;
          parGrilleAppID.Value = GAI;
          cmdGetAnswers.Parameters.Add(parGrilleAppID);

          IDbDataParameter parQuestionID = cmdGetAnswers.CreateParameter();
          parQuestionID.ParameterName = "@QuestionID";
          if ((LocalDataProviderType == null) || (LocalDataProviderType == DataProviderType.Microsoft_Sql))
          {
            parQuestionID.DbType = DbType.Guid;
            parQuestionID.Value = _Question.QuestionID;
          }
          else
          {
            parQuestionID.DbType = DbType.StringFixedLength;
            parQuestionID.Size = 38;
            parQuestionID.Value = _Question.QuestionID.ToString();
          }
          cmdGetAnswers.Parameters.Add(parQuestionID);
          #endregion

          //QuestionWindowToAnswer Filtering:
          bool bAnyQuestionToAnswerFilters = bUseProductGroups &&
              (LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.QAWQA_RANKING, UsedProductGroupObjectFilterTypes));
          // These answer-level flags are recomputed for every question. When QAWA rules are used,
          // BuildProductFilterRulesHash runs once per question, again by ref.
          bool bAnyAnswerOfQuestionFilters = bUseProductGroups &&
            (LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.QAA_RANKING, UsedProductGroupObjectFilterTypes));
          bool bAnyQuestionAnswerFilterRules =
            (cpfRuleSets != null) && (cpfRuleSets.Count > 0) &&
            (LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.QAWA_RANKING, cpfRuleSets.UsedFilterTypes));
          if (bAnyQuestionAnswerFilterRules)
            BuildProductFilterRulesHash(ref cpfRuleSets, ref oProductGroupKey);

          // Despite its name, this reader returns answer rows for the current question.
          using (IDataReader rdrGetQuestions = cmdGetAnswers.ExecuteReader())
          {
            while (rdrGetQuestions.Read())
            {
              Answer oAnswer = new Answer();
              oAnswer.ID = new Guid(rdrGetQuestions["AnswerID"].ToString());

              oAnswer.DisplayName = Translate(rdrGetQuestions["DisplayName"].ToString(),
                   TranslationTables.GRILLE_APP_ANSWER_TAB,
                  oAnswer.ID.ToString(),
                  "DisplayName",
                  EnableTranslator, Translator);

              // Only a non-null HelpImage is trimmed and can set HasHelp. A DBNull leaves both
              // unchanged.
              if (rdrGetQuestions["HelpImage"] != DBNull.Value)
              {
                oAnswer.HelpImage = ((string)rdrGetQuestions["HelpImage"]).Trim();
                // HasHelp becomes true once any answer has a non-empty HelpImage, and a later
                // blank image does not clear it.
                _Question.HasHelp = _Question.HasHelp || !(String.IsNullOrEmpty(oAnswer.HelpImage));
              }

              if (rdrGetQuestions["HelpDescription"] != DBNull.Value)
              {
                // The translated help text is trimmed after translation, not before.
                oAnswer.HelpDescription = Translate(rdrGetQuestions["HelpDescription"].ToString(),
                      TranslationTables.GRILLE_APP_ANSWER_TAB,
                      oAnswer.ID.ToString(),
                      "HelpDescription",
                      EnableTranslator, Translator).Trim();
              }

              if (rdrGetQuestions["BackendName"] != DBNull.Value)
              {
                oAnswer.BackendName = (string)rdrGetQuestions["BackendName"];
              }
              else
              {
                // When BackendName is null, the raw untranslated DisplayName column is used, not
                // the translated DisplayName assigned above.
                oAnswer.BackendName = (string)rdrGetQuestions["DisplayName"];
              }

              // Any failure reading or casting CustomReportValue is swallowed, and the answer
              // keeps its default value.
              try
              {
                if (rdrGetQuestions["CustomReportValue"] != DBNull.Value)
                {
                  oAnswer.CustomReportValue = (string)rdrGetQuestions["CustomReportValue"];
                }
              }
              catch { }

              // AnswerOrder is required. A DBNull makes Convert throw and ends the load.
              oAnswer.Order = Convert.ToInt32(rdrGetQuestions["AnswerOrder"]);
              if (rdrGetQuestions["FloatValue"] != DBNull.Value)
              {
                // The value is read as double and narrowed to float, so stored values like 2.54
                // become the nearest float.
                oAnswer.FloatValue = (float)Convert.ToDouble(rdrGetQuestions["FloatValue"]);
              }

              // A DBNull StringValue is passed to Translate as null. StringValue is assigned only
              // when the translated result is non-null.
              string stringValue = (rdrGetQuestions["StringValue"] != DBNull.Value) ? rdrGetQuestions["StringValue"].ToString() : null;
              stringValue = Translate(stringValue,
                      TranslationTables.GRILLE_APP_ANSWER_TAB,
                      oAnswer.ID.ToString(),
                      "StringValue",
                      EnableTranslator, Translator);

              if (stringValue != null)
              {
                oAnswer.StringValue = stringValue;
              }
              // Answer filter precedence mirrors the question chain. QAWQA_RANKING, keyed by set,
              // window, grille app, question and answer, comes first. QAA_RANKING, keyed by answer
              // ID alone, runs only if that yields None. Central QAWA rules overwrite both.
              oWorkingFilterType = FilteringTypes.None;
              oAnswer.ActiveProductGroup = null;
              if (bAnyQuestionToAnswerFilters)
              {
                oProductGroupKey.SetData(LinkedObjectsForProductGroups.QAWQA_RANKING, WSID, WID, GAI, _Question.QuestionID, oAnswer.ID);
                oWorkingFilterType =
                    ProductGroupHelper.GetObjectFilterType(
                        ProductGroups, 
                        oProductGroupKey, 
                        ClientID, BusinessSegmentCode,
                        oAnswer
                        );
              }
              if (bAnyAnswerOfQuestionFilters && oWorkingFilterType == FilteringTypes.None)
              {
                oProductGroupKey.SetData(LinkedObjectsForProductGroups.QAA_RANKING, oAnswer.ID);
                oWorkingFilterType =
                    ProductGroupHelper.GetObjectFilterType(
                        ProductGroups, 
                        oProductGroupKey, 
                        ClientID, BusinessSegmentCode,
                        oAnswer
                        );
              }
              // Central filtering only applies when the question is unfiltered or grille-filtered
              if ((_Question.FilterType == FilteringTypes.None || _Question.FilterType == FilteringTypes.GrilleFilter) && bAnyQuestionAnswerFilterRules)
              {
                // The gate here is the parent question's computed FilterType, not the grille's. An
                // answer under a question filtered some other way keeps its product-group result.
                oProductGroupKey.SetData(LinkedObjectsForProductGroups.QAWA_RANKING, questionID: _Question.QuestionID, answerID: oAnswer.ID);
                oWorkingFilterType = cpfRuleSets.DetermineObjectRuleFilterType(oProductGroupKey);
              }
              oAnswer.FilterType = oWorkingFilterType;

              // The same 0/non-zero conversion as the question flag. DefaultVisible keeps the
              // loaded state.
              bool visible = Convert.ToBoolean(Convert.ToInt32(rdrGetQuestions["Visible"]));
              oAnswer.Visible = visible;
              oAnswer.DefaultVisible = visible;

              // A DBNull Text, from an answer with no hover row in the LEFT OUTER join, leaves
              // HoverText unchanged.
              if (HasAnswerHoverText(SchemaVersion) && rdrGetQuestions["Text"] != DBNull.Value)
              {
                oAnswer.HoverText = Translate(rdrGetQuestions["Text"].ToString(),
                        TranslationTables.GRILLE_APP_ANSWER_TAB, oAnswer.ID.ToString(), "Text", EnableTranslator, Translator);
              }

              _Question.Answers.Add(oAnswer);
            } // END: While (dataRdr.Read())
          } 
        } // END: using cmd = Connection.CreateCommand()
      } // END: foreach question

      // Questions come back in questionorder, each with its answers in answerorder. With no rows
      // the result is an empty list.
      return QuestionCollection;
    }
    /// <summary>
    /// Appends translated display names of all grille-app questions and all grille-pattern
    /// questions to the given lists. Passing null for a list skips its query. No ORDER BY is used,
    /// so names come in whatever order the database returns.
    /// </summary>
    internal static void GetAllGrilleAppAndGrillePatternQuestionDisplayNames(
        List<string> AllGrilleAppQuestions, 
        List<string> AllGrillePatternQuestions, 
        IDbConnection Connection, 
        bool EnableTranslator, Translator Translator, bool RemoteMode,
        PKDataMethods PKDataMethod
      )
    {
      // Non-local data methods return at once and leave both lists untouched.
      if (PKDataMethod != PKDataMethods.Local) return;

      // One command object serves both queries. Only its CommandText is swapped between them.
      using (IDbCommand cmdGetAllDisplayNames =  Connection.CreateCommand())
      {
        cmdGetAllDisplayNames.CommandType = CommandType.Text;
        string sqlText;
        if (AllGrilleAppQuestions != null)
        {
          sqlText = "SELECT QuestionID,DisplayName FROM GrilleAppQuestion";
          if (RemoteMode) 
          {
            sqlText += " WITH (NOLOCK)";
          }
          cmdGetAllDisplayNames.CommandText = sqlText;
          IDataReader rdrDisplayNames;

          // If the grille-app query fails, the method returns before the pattern query runs, so
          // AllGrillePatternQuestions is not filled either.
          try
          {
            rdrDisplayNames = cmdGetAllDisplayNames.ExecuteReader();
          }
          catch 
          {
            // table missing??
            return;
          }

          using (IDataReader rdr = rdrDisplayNames)
          {
            while (rdr.Read())
            {
              // Each name is translated using its question ID as the key. Grille-app names use the
              // grille-app question table, and pattern names below use the pattern question table.
              AllGrilleAppQuestions.Add(
                Translate(rdr["DisplayName"].ToString(), 
                  TranslationTables.GRILLE_APP_QUEST_TAB,
                  rdr["QuestionID"].ToString(), 
                  "DisplayName", 
                  EnableTranslator, Translator)
                  );
            } 
          }
        }

        if (AllGrillePatternQuestions != null)
        {
          sqlText = "SELECT QuestionID,DisplayName FROM GrillePatternQuestion";
          if (RemoteMode) 
          {
            sqlText += " WITH (NOLOCK)";
          }
          cmdGetAllDisplayNames.CommandText = sqlText;

          IDataReader rdrDisplayNames;
          try
          {
            // A failure here returns with AllGrilleAppQuestions already filled, if that list was
            // requested.
            rdrDisplayNames = cmdGetAllDisplayNames.ExecuteReader();
          }
          catch 
          {
            // table missing??
            return;
          }
          using (IDataReader rdr = rdrDisplayNames)
          {
            while (rdr.Read())
            {
              AllGrillePatternQuestions.Add(
                Translate(rdr["DisplayName"].ToString(), 
                  TranslationTables.PATTERN_QUEST_TAB,
                  rdr["QuestionID"].ToString(), 
                  "DisplayName", 
                  EnableTranslator, Translator)
                  );
            } 
          }
        }
      } 
    }

    /// <summary>
    /// Gives a window the data access object and the session context held by its library. Every
    /// grille app and grille pattern it holds, in the collections and the single current ones, gets
    /// the same treatment.
    /// </summary>
    internal static void FillWindowProperties(AWindow window, IAppDataAccess dataAccess)
    {
      window.DataAccess = dataAccess;
      // The library must be set first, because the following lines read clientInfo, performance
      // list, property bag and modes from it. The cast throws if GetLibrary returns a different
      // type.
      window.LibraryObject = (AVSALibrary)dataAccess.GetLibrary();
      window.ConfigNameValues = dataAccess.ConfigNameValues;
      window.UserSecurityXML = dataAccess.UserSecurityXML;
      window.UserObject = dataAccess.UserObject;
      window.clientInfo = window.LibraryObject.clientInfo;
      window.paradigmPerformanceList = window.LibraryObject.paradigmPerformanceList;
      window.PropertyBag = window.LibraryObject.PropertyBag;
      window.DebugMode = window.LibraryObject.DebugMode;
      window.RemoteMode = window.LibraryObject.RemoteMode;
      // Each null collection or current object is skipped. Each child fill calls GetLibrary again
      // for itself.
      if (window.AllGrilleApps != null)
      {
        foreach (AGrilleApp grilleapp in window.AllGrilleApps)
        {
          FillGrilleAppProperties(grilleapp, dataAccess);
        }
      }
      if (window.Grilleapp != null)
      {
        FillGrilleAppProperties(window.Grilleapp, dataAccess);
      }
      if (window.AllGrillePatterns != null)
      {
        foreach (AGrillePattern grillepattern in window.AllGrillePatterns)
        {
          FillGrillePatternProperties(grillepattern, dataAccess);
        }
      }
      if (window.Grillepattern != null)
      {
        FillGrillePatternProperties(window.Grillepattern, dataAccess);
      }
    }

    /// <summary>
    /// Copies the same context onto a grille app, plus ParadigmPlusAppConfig from the library.
    /// LibraryObject is assigned before any line that reads it.
    /// </summary>
    internal static void FillGrilleAppProperties(AGrilleApp grilleapp, IAppDataAccess dataAccess)
    {
      grilleapp.DataAccess = dataAccess;
      grilleapp.LibraryObject = (AVSALibrary)dataAccess.GetLibrary();
      grilleapp.DebugMode = grilleapp.LibraryObject.DebugMode;
      grilleapp.RemoteMode = grilleapp.LibraryObject.RemoteMode;
      grilleapp.ConfigNameValues = dataAccess.ConfigNameValues;
      grilleapp.UserSecurityXML = dataAccess.UserSecurityXML;
      grilleapp.UserObject = dataAccess.UserObject;
      grilleapp.clientInfo = grilleapp.LibraryObject.clientInfo;
      grilleapp.paradigmPerformanceList = grilleapp.LibraryObject.paradigmPerformanceList;
      grilleapp.PropertyBag = grilleapp.LibraryObject.PropertyBag;
      grilleapp.ParadigmPlusAppConfig = grilleapp.LibraryObject.ParadigmPlusAppConfig;
    }

    /// <summary>
    /// Same assignments as the grille-app fill, applied to a grille pattern.
    /// </summary>
    internal static void FillGrillePatternProperties(AGrillePattern grillepattern, IAppDataAccess dataAccess)
    {
      grillepattern.DataAccess = dataAccess;
      grillepattern.LibraryObject = (AVSALibrary)dataAccess.GetLibrary();
      grillepattern.DebugMode = grillepattern.LibraryObject.DebugMode;
      grillepattern.RemoteMode = grillepattern.LibraryObject.RemoteMode;
      grillepattern.ConfigNameValues = dataAccess.ConfigNameValues;
      grillepattern.UserSecurityXML = dataAccess.UserSecurityXML;
      grillepattern.UserObject = dataAccess.UserObject;
      grillepattern.clientInfo = grillepattern.LibraryObject.clientInfo;
      grillepattern.paradigmPerformanceList = grillepattern.LibraryObject.paradigmPerformanceList;
      grillepattern.PropertyBag = grillepattern.LibraryObject.PropertyBag;
      grillepattern.ParadigmPlusAppConfig = grillepattern.LibraryObject.ParadigmPlusAppConfig;
    }

    /// <summary>
    /// Sets a smaller set of context on a parametric object, drawn from the library and dataAccess.
    /// LibraryObject is again assigned before it is read.
    /// </summary>
    internal static void FillParametricProperties(AParametric parametric, IAppDataAccess dataAccess)
    {
      parametric.LibraryObject = (AVSALibrary)dataAccess.GetLibrary();
      parametric.RemoteMode = parametric.LibraryObject.RemoteMode;
      parametric.DebugMode = parametric.LibraryObject.DebugMode;
      parametric.ConfigNameValues = dataAccess.ConfigNameValues;
      parametric.UserObject = dataAccess.UserObject;
      parametric.clientInfo = parametric.LibraryObject.clientInfo;
      parametric.ParadigmPlusAppConfig = parametric.LibraryObject.ParadigmPlusAppConfig;
      parametric.paradigmPerformanceList = parametric.LibraryObject.paradigmPerformanceList;
    }

    internal static List<TransformationMapping> GetTransformationMappings(List<int> SourceWSIDs, IDbConnection Connection)
    {
      List<TransformationMapping> _Mappings = new List<TransformationMapping>();
      // IN-list values are formatted integers. For example, SourceWSIDs [3, 7] builds "... in
      // (3,7,", which the trim below turns into "... in (3,7)".
      string s = "SELECT * FROM TransformWindowSets WHERE SourceWSID in (";
      foreach (int iSourceWSID in SourceWSIDs)
      {
        s += iSourceWSID.ToString() + ",";
      }
      if (s[s.Length - 1] == ',')
        s = s.Substring(0, s.Length - 1);
      s += ")";
      using (IDbCommand cmdGetMappings = Connection.CreateCommand())
      {
        cmdGetMappings.CommandText = s;
        using (IDataReader rdr = cmdGetMappings.ExecuteReader())
        {
          while (rdr.Read())
          {
            TransformationMapping _Map = new TransformationMapping();
            // TargetBrand is stored as TargetBrandID. All three columns must be non-null for the
            // Int32 conversions to succeed.
            _Map.SourceWSID = Convert.ToInt32(rdr["SourceWSID"]);
            _Map.TargetBrandID = Convert.ToInt32(rdr["TargetBrand"]);
            _Map.TargetWSID = Convert.ToInt32(rdr["TargetWSID"]);
            _Mappings.Add(_Map);
          }
        }
      }
      return _Mappings;
    }

    /// <summary>
    /// Returns configurator settings keyed by Name. Before Schema42 it returns an empty dictionary
    /// without querying.
    /// </summary>
    internal static Dictionary<string, string> LoadAllConfiguratorSettingsValues(
      SqlConnection oConnection,
      DBSchemaVersions SchemaVersion, bool RemoteMode, bool EnableTranslator, Translator Translator)
    {
      var results = new Dictionary<string, string>();
      string value = null;
      if (SchemaVersion >= DBSchemaVersions.Schema42)
      {
        using (SqlCommand cmdGetConfigSettings = oConnection.CreateCommand())
        {
          string cmdGetConfigSettingsText = "SELECT ID,Value,Name FROM ConfiguratorSettings ";
          if (RemoteMode)
            cmdGetConfigSettingsText += "WITH (NOLOCK) ";
          cmdGetConfigSettings.CommandText = cmdGetConfigSettingsText;

          using (SqlDataReader reader = cmdGetConfigSettings.ExecuteReader())
          {
            while (reader.Read())
            {
              Object obj = reader["Value"];
              string sName = reader["Name"].ToString();
              // Rows whose Value is null or DBNull are left out of the result entirely.
              if (((obj != null))
                 && (obj != DBNull.Value))
              {
                value = obj.ToString();
                // Because of short-circuit evaluation, Translator is consulted only when
                // translation is enabled and the schema is Schema49 or later. The translation is
                // keyed by the row ID.
                if (EnableTranslator && SchemaVersion >= DBSchemaVersions.Schema49
                  && Translator.IsTranslatableConfiguratorSetting(sName))
                {
                  value = Translate(value, TranslationTables.ConfiguratorSetting, reader["ID"].ToString(), "Value",
                  EnableTranslator, Translator);
                }
                // Dictionary.Add throws ArgumentException if two rows share a Name, which ends the
                // load.
                results.Add(sName, value);
              }
            }
          }
        }
      }
      return results;

    }
  }
}
