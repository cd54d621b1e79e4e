using System;
using System.Collections.Generic;
using System.Data;
using ZALDETIA.CommonLibrary.CentralizedProductFiltering;
using ZALDETIA.CommonLibrary.ProductGroups;

namespace ZALDETIA.ParadigmPlus.Data
{
    internal partial class DataAccessStatic
    {
        /// <summary>
        /// Loads the mull options linked to window set WSID with the given orientation, then their
        /// questions, answers and mull value IDs. It fills mull.MullOptions, MullOptionToQuestions
        /// and Questions. When no option is found, MullOptions is set to an empty list and the
        /// other two are left as they were. oProductGroupKey is a single shared key that is
        /// overwritten before every filter lookup, so its contents after this call are whatever the
        /// last lookup set.
        /// </summary>
        internal static void LoadExtensibleMullOptions(Mull mull, int WSID, MullOrientations type, bool bUseProductGroups, ProductGroupKey oProductGroupKey, IDbConnection PPlusConnection, LinkedObjectsForProductGroupsFlags UsedProductGroupObjectFilterTypes, DBSchemaVersions DatabaseSchemaVersion, Guid ClientID, string BizSegmentCode, clsProductGroupsHelper ProductGroupHelper, System.Collections.Hashtable ProductGroupHashtable, bool EnableTranslator, Translator Translator, CentralizedProductFilterRuleSet cpfRuleSets)
        {
            #region Options
            string sSQL;
            // One reader variable is reused by every query. Each using block disposes it before
            // the next query opens.
            IDataReader pReader = null;
            List<MullOption> myOptions = new List<MullOption>();
            MullOption myOption = null;
            Dictionary<int, MullOption> myOptionDictionary = new Dictionary<int, MullOption>();
            Dictionary<int, Dictionary<int, ExtensibleMullQuestion>> myQuestionsDictionary = new Dictionary<int, Dictionary<int, ExtensibleMullQuestion>>();

            //determine which product group object filter data is being used.
            bool UseOptionPGOF = bUseProductGroups && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.Options, UsedProductGroupObjectFilterTypes);
            bool UseOptionWSIDPGOF = bUseProductGroups && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.OptionsForWindowSets, UsedProductGroupObjectFilterTypes);
            bool UseAnswerPGOF = bUseProductGroups && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.MullAnswers, UsedProductGroupObjectFilterTypes);
            bool UseMullQuestionPGOF = bUseProductGroups && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.MullQuestions, UsedProductGroupObjectFilterTypes);

            //determine which centralized product filter rules sets are used by the enterprise.
            bool UseProductOptionCPF = false;
            bool UseQuestionToProductOptionCPF = false;
            if (type == MullOrientations.Horizontal)
            {
                // Horizontal mulls use the mull option rule types, and every other orientation
                // uses the accessory option types. The question and answer rule types do not
                // depend on orientation.
                UseProductOptionCPF = cpfRuleSets != null && cpfRuleSets.Count > 0 && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.MullOption, cpfRuleSets.UsedFilterTypes);
                UseQuestionToProductOptionCPF = cpfRuleSets != null && cpfRuleSets.Count > 0 && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.MullQuestionToMullOption, cpfRuleSets.UsedFilterTypes);
            }
            else
            {
                UseProductOptionCPF = cpfRuleSets != null && cpfRuleSets.Count > 0 && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.AccessoryOption, cpfRuleSets.UsedFilterTypes);
                UseQuestionToProductOptionCPF = cpfRuleSets != null && cpfRuleSets.Count > 0 && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.AccessoryQuestionToAccessoryOption, cpfRuleSets.UsedFilterTypes);
            }
            bool UseMullQuestionCPF = cpfRuleSets != null && cpfRuleSets.Count > 0 && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.MullQuestions, cpfRuleSets.UsedFilterTypes);
            bool UseAnswerCPF = cpfRuleSets != null && cpfRuleSets.Count > 0 && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.AnswerToOption, cpfRuleSets.UsedFilterTypes);

            //if centralized product filtering is being used then generate the hashtable for rules given their uniquekeys.
            if (UseProductOptionCPF | UseQuestionToProductOptionCPF | UseMullQuestionCPF | UseAnswerCPF)
            {
                // Must run before any DetermineObjectRuleFilterType call below. Both arguments are
                // passed by ref, so cpfRuleSets and oProductGroupKey may refer to different
                // objects after this call.
                BuildProductFilterRulesHash(ref cpfRuleSets, ref oProductGroupKey);
            }

            FilteringTypes PGFilterType;

            //create command and get options for the mull from the database.
            using (IDbCommand Command = PPlusConnection.CreateCommand())
            {
                // Every query in this method references @WSID and @Orientation, so each new
                // command goes through this setup before its CommandText is set.
                SetupCommandForExtensibleMullOptions(Command, PPlusConnection, WSID, type);

                sSQL = "SELECT M.MullID,M.Visible,M.DisplayName,M.BackendName ";

                // HelpImage and HelpDescription exist only from Schema48 on. The read further down
                // checks the same version, and the two checks must stay in step or reading a
                // missing column throws.
                if (DatabaseSchemaVersion >= DBSchemaVersions.Schema48)
                    sSQL += ",M.HelpImage,M.HelpDescription ";
                sSQL += "FROM Mulls M INNER JOIN MullsToWindowSets MTWS ON " +
                        "M.MullID = MTWS.MullID WHERE MTWS.WindowSetID = @WSID AND M.Orientation = @Orientation";

                Command.CommandText = sSQL;

                //get the options of the mulls to show
                using (pReader = Command.ExecuteReader())
                {
                    while (pReader.Read())
                    {
                        //Create new option.
                        myOption = new MullOption();

                        //set the options mullid.
                        int MullID = Convert.ToInt32(pReader["MullID"]);
                        myOption.MullID = MullID;

                        //set whether the option is visible or not.
                        if (pReader["Visible"] != DBNull.Value)
                            myOption.Visible = Convert.ToBoolean(pReader["Visible"]);
                        //set the options display name.
                        myOption.DisplayName = Translate(pReader["DisplayName"].ToString(), TranslationTables.MullsToWindowSets, myOption.MullID.ToString(), "DisplayName", EnableTranslator, Translator);
                        //set the options backend name if it exists otherwise just use the displayname as the backend name.
                        if (pReader["BackendName"] != DBNull.Value)
                            myOption.BackendName = pReader["BackendName"].ToString();
                        else
                            myOption.BackendName = myOption.DisplayName;
                        //set the orientation of the mull.
                        myOption.Orientation = type;

                        //start with the assumption that there is no filter applied to the mull option
                        PGFilterType = FilteringTypes.NoFilter;
                        //start with the default product group which will be replaced if the mull option has one.
                        myOption.ActiveProductGroup = null;

                        //get the product group filter data for the mull option.
                        if (UseOptionPGOF)
                        {
                            oProductGroupKey.SetData(LinkedObjectsForProductGroups.Options, myOption.MullID);
                            PGFilterType = ProductGroupHelper.GetObjectFilterType(ProductGroupHashtable, oProductGroupKey, ClientID, BizSegmentCode, myOption);
                        }
                        //if pg was not used, check for product group data where object is window set id and mull option id.
                        if ((UseOptionWSIDPGOF) && (PGFilterType == FilteringTypes.NoFilter))
                        {
                            oProductGroupKey.SetData(LinkedObjectsForProductGroups.OptionsForWindowSets, WSID, myOption.MullID);
                            PGFilterType = ProductGroupHelper.GetObjectFilterType(ProductGroupHashtable, oProductGroupKey, ClientID, BizSegmentCode, myOption);
                        }

                        #region CPF Rule Set Processing
                        //Check for a cpf product option rule that go for the mull option
                        if (UseProductOptionCPF)
                        {
                            // When the option CPF rule set is in use, its result replaces whatever
                            // the product group lookups above returned for this option.
                            oProductGroupKey.SetData(type == MullOrientations.Horizontal ? LinkedObjectsForProductGroups.MullOption : LinkedObjectsForProductGroups.AccessoryOption, null, null, null, null);
                            PGFilterType = cpfRuleSets.DetermineObjectRuleFilterType(oProductGroupKey);
                        }
                        //Check the cpf question to option rule when the filter so far is either no filter or filtered.
                        if (((PGFilterType == FilteringTypes.NoFilter) || (PGFilterType == FilteringTypes.Filtered)) && UseQuestionToProductOptionCPF)
                        {
                            // The MullID goes in the last key slot, so the rule is matched against
                            // this specific option.
                            oProductGroupKey.SetData(type == MullOrientations.Horizontal ? LinkedObjectsForProductGroups.MullQuestionToMullOption : LinkedObjectsForProductGroups.AccessoryQuestionToAccessoryOption, null, null, null, MullID);
                            PGFilterType = cpfRuleSets.DetermineObjectRuleFilterType(oProductGroupKey);
                        }
                        // NoFilter is the result when neither product group nor CPF data applies.
                        myOption.FilterType = PGFilterType;
                        #endregion

                        if (DatabaseSchemaVersion >= DBSchemaVersions.Schema48)
                        {
                            //set help image and description
                            if (pReader["HelpImage"] != DBNull.Value)
                                myOption.HelpImage = Convert.ToString(pReader["HelpImage"]);
                            if (pReader["HelpDescription"] != DBNull.Value)
                                myOption.HelpDescription = Translate(pReader["HelpDescription"].ToString(), TranslationTables.MullsToWindowSets, MullID.ToString(), "HelpDescription", EnableTranslator, Translator);
                        }

                        //add the option to the options list.
                        myOptions.Add(myOption);
                        // Initialised here because the MullsToMullValues loop adds to this list
                        // without creating it.
                        myOption.MullValueIDs = new List<Guid>();
                        // Indexed by MullID so the question, answer and value link queries can
                        // check membership and reach the option directly.
                        myOptionDictionary[MullID] = myOption;
                    }
                }

                // Assigned even when empty. The questions section below then does nothing.
                mull.MullOptions = myOptions;
            }
            #endregion
            #region questions

            //if there were options found in the options query then get the questions for those options.
            if (mull.MullOptions != null && mull.MullOptions.Count > 0)
            {
                ExtensibleMullQuestionList myQuestions = new ExtensibleMullQuestionList();

                //build a list for every option for the questions it uses.  This list will be populated when looking for questions.
                mull.MullOptionToQuestions = new System.Collections.Hashtable(mull.MullOptions.Count);
                foreach (MullOption OptionObj in mull.MullOptions)
                {
                    // Hashtable.Add throws on a repeated key, so each MullID may appear only once
                    // for this window set and orientation.
                    mull.MullOptionToQuestions.Add(OptionObj.MullID, new List<int>());
                }

                Dictionary<int, ExtensibleMullQuestion> myQuestionDictionary = new Dictionary<int, ExtensibleMullQuestion>();

                //Fill query with sql to get the questions of the options where the option is on the
                //windowset and has the given orientation.
                sSQL = "SELECT MQ.QuestionID,MQ.Visible,MQ.DisplayName,MQ.QuestionType,MQ.ConvertUOM,MQ.CausesRedraw,MQ.CallQuestionChangeLogic,MQ.QuestionOrder,MQ.BackendName,MQ.IncludeInAttributeDisplay,MQ.DefaultAnswer";
                // These columns exist only from Schema33 on. The read below is guarded by the same
                // version check.
                if (DatabaseSchemaVersion >= DBSchemaVersions.Schema33)
                    sSQL += ",MQ.ConsistencyCheck,MQ.ConsistencyCheckLockedForExternal";
                // AllowDrawingPreview exists only from Schema66 on, matching the guarded read
                // below.
                if (DatabaseSchemaVersion >= DBSchemaVersions.Schema66)
                    sSQL += ",MQ.AllowDrawingPreview";
                // The IN subquery returns each question once, even when several options on the
                // window set share it. Links to options are read separately below.
                sSQL += " FROM MullQuestions MQ WHERE MQ.QuestionID IN (SELECT MQ2.QuestionID FROM ((MullQuestions MQ2 INNER JOIN MullsToMullQuestions MTMQ " +
                            "ON MQ2.QuestionID = MTMQ.QuestionID) INNER JOIN Mulls M ON M.MullID = MTMQ.MullID) INNER JOIN MullsToWindowSets MTWS " +
                            "ON M.MullID = MTWS.MullID WHERE MTWS.WindowSetID = @WSID AND M.Orientation = @Orientation";
                sSQL += ")";


                using (IDbCommand Command = PPlusConnection.CreateCommand())
                {
                    SetupCommandForExtensibleMullOptions(Command, PPlusConnection, WSID, type);

                    Command.CommandText = sSQL;


                    using (pReader = Command.ExecuteReader())
                    {
                        //Get all the questions that are found to use.
                        while (pReader.Read())
                        {
                            ExtensibleMullQuestion myMullQuestion = new ExtensibleMullQuestion();

                            int QuestionID = Convert.ToInt32(pReader["QuestionID"]);
                            myMullQuestion.IntQuestionID = QuestionID;

                            if (pReader["Visible"] != DBNull.Value)
                                myMullQuestion.Visible = Convert.ToBoolean(pReader["Visible"]);
                            myMullQuestion.DisplayName = Translate(pReader["DisplayName"].ToString(), TranslationTables.MullQuestions, myMullQuestion.IntQuestionID.ToString(), "DisplayName", EnableTranslator, Translator);
                            // The fallback uses the untranslated DisplayName column. The option
                            // loop above falls back to the translated name instead.
                            if (pReader["BackendName"] != DBNull.Value)
                                myMullQuestion.BackendName = pReader["BackendName"].ToString();
                            else
                                myMullQuestion.BackendName = pReader["DisplayName"].ToString();
                            if (pReader["ConvertUOM"] != DBNull.Value)
                                myMullQuestion.UOMConversion = Convert.ToBoolean(pReader["ConvertUOM"]);
                            if (pReader["CausesRedraw"] != DBNull.Value)
                                myMullQuestion.CausesRedraw = Convert.ToBoolean(pReader["CausesRedraw"]);
                            if (pReader["CallQuestionChangeLogic"] != DBNull.Value)
                                myMullQuestion.CallQuestionChangeLogic = Convert.ToBoolean(pReader["CallQuestionChangeLogic"]);
                            if (pReader["QuestionOrder"] != DBNull.Value)
                                myMullQuestion.QuestionOrder = Convert.ToInt32(pReader["QuestionOrder"]);
                            if (pReader["IncludeInAttributeDisplay"] != DBNull.Value)
                                myMullQuestion.IncludeInAttributeDisplay = Convert.ToBoolean(pReader["IncludeInAttributeDisplay"]);

                            if (DatabaseSchemaVersion >= DBSchemaVersions.Schema33)
                            {
                                if (pReader["ConsistencyCheck"] != DBNull.Value)
                                    myMullQuestion.CheckConsistency = Convert.ToBoolean(pReader["ConsistencyCheck"]);
                                if (pReader["ConsistencyCheckLockedForExternal"] != DBNull.Value)
                                    myMullQuestion.InconsistencyCheckLocked = Convert.ToBoolean(pReader["ConsistencyCheckLockedForExternal"]);
                            }

                            if (pReader["QuestionType"] != DBNull.Value)
                                myMullQuestion.QuestionType = (QuestionTypes)Convert.ToInt32(pReader["QuestionType"]);

                            if (DatabaseSchemaVersion >= DBSchemaVersions.Schema66 && pReader["AllowDrawingPreview"] != DBNull.Value)
                                myMullQuestion.AllowDrawingPreview = Convert.ToBoolean(pReader["AllowDrawingPreview"]);

                            //get the product group filter type for the moul question.

                            //start with the assumption that there is no filter
                            PGFilterType = FilteringTypes.NoFilter;
                            //start with the assumption there is no product goup linked to the mull question
                            myMullQuestion.ActiveProductGroup = null;

                            //check the product group filter data only if the data is being used at all
                            if (UseMullQuestionPGOF)
                            {
                                //create the key which indicates that we are looking for product group filter data linked to
                                //mull questions whose id equals the value of QuestionID
                                oProductGroupKey.SetData(LinkedObjectsForProductGroups.MullQuestions, myMullQuestion.IntQuestionID);

                                //check the data to get the filter type and new active group.
                                PGFilterType = ProductGroupHelper.GetObjectFilterType(ProductGroupHashtable, oProductGroupKey, ClientID, BizSegmentCode, myMullQuestion);
                            }

                            #region CPF Rule Set Processing
                            //Get the filter type for the question from the cpf rules
                            //if the question has an cpf rule in that list then check the rules
                            if (UseMullQuestionCPF)
                            {
                                // When used, the question CPF rule result replaces the product
                                // group filter type found above.
                                oProductGroupKey.SetData(LinkedObjectsForProductGroups.MullQuestions, null, null, myMullQuestion.IntQuestionID, null);
                                PGFilterType = cpfRuleSets.DetermineObjectRuleFilterType(oProductGroupKey);
                            }
                            myMullQuestion.FilterType = PGFilterType;
                            #endregion

                            //get the default answer for selected only questions
                            string DefaultAnswer = "";
                            if (pReader["DefaultAnswer"] != DBNull.Value)
                                DefaultAnswer = pReader["DefaultAnswer"].ToString();
                            // A NULL default answer is stored as an empty string, never null.
                            myMullQuestion.DefaultAnswer = DefaultAnswer;

                            myQuestionDictionary[QuestionID] = myMullQuestion;
                        }
                    }
                }

                //SQL got create links between the the options found above and all the questions possible for them.
                sSQL = "SELECT MTMQ.MullID,MTMQ.QuestionID " +
                        "FROM ((MullQuestions MQ INNER JOIN MullsToMullQuestions MTMQ ON " +
                        "MQ.QuestionID = MTMQ.QuestionID) INNER JOIN Mulls M ON M.MullID = MTMQ.MullID) " +
                        "INNER JOIN MullsToWindowSets MTWS ON M.MullID = MTWS.MullID " +
                        "WHERE MTWS.WindowSetID = @WSID AND M.Orientation = @Orientation";

                // Ordering by QuestionOrder makes both myQuestions and each option's question ID
                // list come out in question order.
                sSQL += " ORDER BY MQ.QuestionOrder";
                using (IDbCommand Command = PPlusConnection.CreateCommand())
                {

                    SetupCommandForExtensibleMullOptions(Command, PPlusConnection, WSID, type);
                    Command.CommandText = sSQL;

                    //create the questions linkage to mulls.
                    using (pReader = Command.ExecuteReader())
                    {
                        while (pReader.Read())
                        {
                            int MullID = Convert.ToInt32(pReader["MullID"]);
                            int QuestionID = Convert.ToInt32(pReader["QuestionID"]);
                            //Add a copy of the mull question to the mull question arraylist so the original mullquestion
                            //can be used for the product group filtering.
                            if (myOptionDictionary.ContainsKey(MullID) && myQuestionDictionary.ContainsKey(QuestionID))
                            {
                                ExtensibleMullQuestion OriginalQuestion = myQuestionDictionary[QuestionID];
                                // Each option gets its own clone of the question carrying its
                                // MullOptionID, so product group data and answers can differ per
                                // option. The original stays in myQuestionDictionary for lookups.
                                ExtensibleMullQuestion NewQuestion = OriginalQuestion.Clone();
                                NewQuestion.MullOptionID = MullID;
                                //add the questionid to the list of questions that the mull uses.
                                ((List<int>)mull.MullOptionToQuestions[MullID]).Add(QuestionID);
                                myQuestions.Add(NewQuestion);
                                //create clones of the questions so that PGData can be different.
                                Dictionary<int, ExtensibleMullQuestion> QuestionDictionary;
                                if (myQuestionsDictionary.ContainsKey(MullID))
                                    QuestionDictionary = myQuestionsDictionary[MullID];
                                else
                                {
                                    QuestionDictionary = new Dictionary<int, ExtensibleMullQuestion>();
                                    myQuestionsDictionary[MullID] = QuestionDictionary;
                                }
                                QuestionDictionary[QuestionID] = NewQuestion;
                            }
                        }
                    }
                }
                #endregion
                #region answers
                //load options for a given question by using the MullQuestionsToMullAnswers table.
                //Create a copy of the original answer to use for the product group filtering.

                Dictionary<int, ExtensibleMullAnswer> MullAnswerDictionary = new Dictionary<int, ExtensibleMullAnswer>();
                // The same IN pattern returns each shared answer once. Links to questions and
                // options are read by the query after this one.
                sSQL = "SELECT MA.AnswerID,MA.Visible,MA.DisplayName,MA.BackendName,MA.StringValue,MA.FloatValue," +
                        "MA.AnswerOrder,MA.HelpImage,MA.HelpDescription,MA.CustomReportValue " +
                        "FROM MullAnswers MA WHERE MA.AnswerID IN " +
                        "(SELECT MA2.AnswerID FROM ((MullAnswers MA2 INNER JOIN MullQuestionsToMullAnswers MQTMA " +
                        "ON MA2.AnswerID = MQTMA.AnswerID) INNER JOIN Mulls M ON " +
                        "M.MullID = MQTMA.MullID) INNER JOIN MullsToWindowSets MTWS ON M.MullID = MTWS.MullID " +
                        "WHERE MTWS.WindowSetID = @WSID AND M.Orientation = @Orientation";
                sSQL += ")";
                using (IDbCommand Command = PPlusConnection.CreateCommand())
                {
                    SetupCommandForExtensibleMullOptions(Command, PPlusConnection, WSID, type);
                    Command.CommandText = sSQL;


                    //Go to the MullAnswers table and get the answers to each question that was tied to a mull option.

                    using (pReader = Command.ExecuteReader())
                    {
                        while (pReader.Read())
                        {
                            ExtensibleMullAnswer myAnswer = new ExtensibleMullAnswer();
                            int currentIndex = 0;

                            // Answers are read by ordinal rather than by name, so each
                            // currentIndex++ read must match the column order of the SELECT above
                            // exactly. Inserting, removing or reordering a column in that query
                            // shifts every value after it.
                            int AnswerID = Convert.ToInt32(pReader[currentIndex++]);
                            myAnswer.IntID = AnswerID;
                            object tempObject = pReader[currentIndex++];
                            if (tempObject != DBNull.Value)
                                myAnswer.Visible = Convert.ToBoolean(tempObject);

                            string defaultString = pReader[currentIndex++].ToString();
                            myAnswer.DisplayName = Translate(defaultString, TranslationTables.MullAnswers, myAnswer.IntID.ToString(), "DisplayName", EnableTranslator, Translator);

                            tempObject = pReader[currentIndex++];
                            // The fallback backend name is the untranslated display text in
                            // defaultString, not the translated DisplayName.
                            myAnswer.BackendName = (tempObject == DBNull.Value) ? defaultString : Convert.ToString(tempObject);
                            tempObject = pReader[currentIndex++];
                            string StringValue = (tempObject != DBNull.Value) ? tempObject.ToString() : null;
                            // StringValue may be null here when the column is NULL. If the result
                            // is still null, the answer's StringValue is left at its default.
                            StringValue = Translate(StringValue, TranslationTables.MullAnswers, myAnswer.IntID.ToString(), "StringValue", EnableTranslator, Translator);
                            if (StringValue != null)
                                myAnswer.StringValue = StringValue;

                            tempObject = pReader[currentIndex++];
                            if (tempObject != DBNull.Value)
                                myAnswer.FloatValue = Convert.ToSingle(tempObject);

                            tempObject = pReader[currentIndex++];
                            if (tempObject != DBNull.Value)
                                myAnswer.Order = Convert.ToInt32(tempObject);

                            tempObject = pReader[currentIndex++];
                            if (tempObject != DBNull.Value)
                                myAnswer.HelpImage = Convert.ToString(tempObject);

                            tempObject = pReader[currentIndex++];
                            if (tempObject != DBNull.Value)
                                myAnswer.HelpDescription = Translate(tempObject.ToString(), TranslationTables.MullAnswers, AnswerID.ToString(), "HelpDescription", EnableTranslator, Translator);

                            tempObject = pReader[currentIndex++];
                            if (tempObject != DBNull.Value)
                                myAnswer.CustomReportValue = Convert.ToString(tempObject);

                            //start with the assumption that no filter is used.
                            PGFilterType = FilteringTypes.NoFilter;
                            //use default active product group.
                            myAnswer.ActiveProductGroup = null;

                            //only check for filter type and new active product group if answers are using product group filtering
                            if (UseAnswerPGOF)
                            {
                                //query for the product group filter data that has a valid linkage to mull
                                //answers where the linked MullAnswerID is equal to the AnswerID of the MullAnswer currently being processed
                                oProductGroupKey.SetData(LinkedObjectsForProductGroups.MullAnswers, myAnswer.IntID);
                                PGFilterType = ProductGroupHelper.GetObjectFilterType(ProductGroupHashtable, oProductGroupKey, ClientID, BizSegmentCode, myAnswer);
                            }
                            myAnswer.FilterType = PGFilterType;

                            MullAnswerDictionary[AnswerID] = myAnswer;
                        }
                    }
                }
                #endregion
                #region MullQuestionsToMullAnswers
                sSQL = "SELECT MQTMA.MullID, MQTMA.QuestionID, MQTMA.AnswerID FROM ((MullAnswers MA INNER JOIN MullQuestionsToMullAnswers MQTMA " +
                        "ON MA.AnswerID = MQTMA.AnswerID) INNER JOIN Mulls M ON M.MullID = MQTMA.MullID) " +
                        "INNER JOIN MullsToWindowSets MTWS ON M.MullID = MTWS.MullID " +
                        "WHERE MTWS.WindowSetID = @WSID AND M.Orientation = @Orientation";
                // Ordering by AnswerOrder makes answers get added to each question in answer
                // order.
                sSQL += " ORDER BY MA.AnswerOrder";
                using (IDbCommand Command2 = PPlusConnection.CreateCommand())
                {
                    SetupCommandForExtensibleMullOptions(Command2, PPlusConnection, WSID, type);
                    Command2.CommandText = sSQL;

                    using (pReader = Command2.ExecuteReader())
                    {
                        while (pReader.Read())
                        {
                            //get identifiers for the mulloption, question, and answer.
                            int MullID = Convert.ToInt32(pReader["MullID"]);
                            int QuestionID = Convert.ToInt32(pReader["QuestionID"]);
                            int AnswerID = Convert.ToInt32(pReader["AnswerID"]);

                            //determine if the mull option and questions are valid to be processed by checking if they 
                            //are in their respective dictionaries.
                            if (myOptionDictionary.ContainsKey(MullID) && myQuestionDictionary.ContainsKey(QuestionID) && MullAnswerDictionary.ContainsKey(AnswerID) && myQuestionsDictionary.ContainsKey(MullID) && myQuestionsDictionary[MullID].ContainsKey(QuestionID))
                            {
                                // Each option/question pair gets its own clone of the answer, so
                                // the CPF filter type set below can differ between options that
                                // share the same answer.
                                myQuestionsDictionary[MullID][QuestionID].Answers.Add((ExtensibleMullAnswer)MullAnswerDictionary[AnswerID].Clone());

                                //Check the cpf answer to option rule when the question's filter is either no filter or filtered.
                                if ((myQuestionsDictionary[MullID][QuestionID].FilterType == FilteringTypes.NoFilter || myQuestionsDictionary[MullID][QuestionID].FilterType == FilteringTypes.Filtered) && (UseAnswerCPF))
                                {
                                    oProductGroupKey.SetData(LinkedObjectsForProductGroups.AnswerToOption, null, null, QuestionID, AnswerID);
                                    myQuestionsDictionary[MullID][QuestionID].Answers.AnswerWithID(AnswerID).FilterType = cpfRuleSets.DetermineObjectRuleFilterType(oProductGroupKey);
                                }
                            }
                        }
                    }
                }

                #endregion

                #region MullsToMullValues
                sSQL = "SELECT MTMV.MullID,MTMV.MullValueID FROM (MullsToMullValues MTMV INNER JOIN Mulls M ON M.MullID = MTMV.MullID) " +
                        "INNER JOIN MullsToWindowSets MTWS ON M.MullID = MTWS.MullID " +
                        "WHERE MTWS.WindowSetID = @WSID AND M.Orientation = @Orientation";
                using (IDbCommand Command2 = PPlusConnection.CreateCommand())
                {
                    SetupCommandForExtensibleMullOptions(Command2, PPlusConnection, WSID, type);
                    Command2.CommandText = sSQL;

                    using (pReader = Command2.ExecuteReader())
                    {
                        while (pReader.Read())
                        {
                            int MullID = Convert.ToInt32(pReader["MullID"]);
                            // The value query uses the same window set and orientation join as the
                            // options query, so every MullID here was loaded above. The
                            // MullValueID text must parse as a Guid, or the Guid constructor
                            // throws FormatException.
                            myOptionDictionary[MullID].MullValueIDs.Add(new Guid(pReader["MullValueID"].ToString()));
                        }
                    }
                }
                #endregion

                foreach (ExtensibleMullQuestion eQuestion in myQuestions)
                {
                    // This must run after answers have been attached above, since the default is
                    // chosen among the question's answers.
                    eQuestion.SetDefaultAnswer();
                }

                mull.Questions = myQuestions;
            }
        }
        /// <summary>
        /// Returns sDefault unchanged when translation is off. In that case Translator is never
        /// used and may be null.
        /// </summary>
        internal static string Translate(string sDefault, TranslationTables oCurrentTable, string sKeyColumnValue, string sColumnToTranslate, bool EnableTranslator, Translator Translator)
        {
            string sReturn = sDefault;
            if (EnableTranslator)
            {
                sReturn = Translator.Translate(sDefault, oCurrentTable, sKeyColumnValue, sColumnToTranslate);
            }

            return sReturn;
        }
    }
}
