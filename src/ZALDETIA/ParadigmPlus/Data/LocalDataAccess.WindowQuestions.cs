/*
 * Reads window questions and their answers, either from the Questions, WindowQuestionsToAnswers,
 * Answers and optional AnswersHoverData tables when the data method is PlusPakDB, or from the
 * question groups of a supplied AWindow when it is RaptorDB. Most other members pass this
 * instance's connection, provider type and schema version through to DataAccessStatic. Several of
 * them store results in instance fields under m_oLocker, so repeated nomenclature, client-grouping
 * and configurator-settings lookups call the static loader once per key. The mapping-rule caches
 * hold one version ID at a time and are rebuilt when another ID is requested. Connection and
 * adapter objects are created from m_ProviderType, which maps MDB to OLE DB and SqlServerCe to
 * SQLite.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;
using ZALDETIA.CommonLibrary;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.ParadigmPlus.Data.Cache;
using ZALDETIA.CommonLibrary.Brands;
using SQLiteConnection = global::System.Data.SQLite.SQLiteConnection;
using SQLiteDataAdapter = global::System.Data.SQLite.SQLiteDataAdapter;
using ZALDETIA.CommonLibrary.CentralizedProductFiltering;

namespace ZALDETIA.ParadigmPlus.Data
{
    public partial class LocalDataAccess : IAppDataAccess
    {
        #region Question and Answer Methods

        /// <summary>
        /// Returns the question with the given ID. With PlusPakDB it reads the row from the
        /// Questions table. With RaptorDB it searches the given window and falls back to a blank
        /// placeholder. It returns null when the PlusPakDB query yields no row or when neither data
        /// method applies.
        /// </summary>
        private Question GetWindowQuestion(object Window, Guid ID)
        {
            Question oQuestion = null;

            // ePKDataMethod selects the source: PlusPakDB queries the database over pplusConn,
            // while RaptorDB searches the window object and runs no query.
            if (ePKDataMethod == PKDataMethods.PlusPakDB)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("SELECT *");
                sb.AppendLine("FROM Questions Q");
                // The GUID literal comes from DBFactory.GetGuidSyntax so the text matches the
                // provider's GUID syntax; because ID is a Guid, only a formatted GUID is spliced
                // into the SQL.
                sb.Append("WHERE Q.QuestionID = " + DBFactory.GetGuidSyntax(m_ProviderType, ID));
                // The command runs on pplusConn in whatever state it is in; this method does not
                // open the connection.
                using (DbCommand oCommand = DBFactory.GetCommand(m_ProviderType, sb.ToString(), pplusConn))
                {
                    using (DbDataReader oReader = oCommand.ExecuteReader())
                    {
                        // If the query returns several rows, each one replaces the previous
                        // object, so the last row wins; with no rows oQuestion stays null.
                        while (oReader.Read())
                        {
                            oQuestion = new Question();
                            // Flag columns are converted through Int32 first, so any nonzero
                            // stored number becomes true and zero becomes false.
                            oQuestion.CausesRedraw = Convert.ToBoolean(Convert.ToInt32(oReader["CausesRedraw"]));
                            oQuestion.QuestionID = new Guid(oReader["QuestionID"].ToString());
                            oQuestion.QuestionType = (QuestionTypes)Convert.ToInt32(oReader["QuestionType"]);
                            oQuestion.UOMConversion = Convert.ToBoolean(Convert.ToInt32(oReader["uomConversion"]));
                            bool Visible = Convert.ToBoolean(Convert.ToInt32(oReader["Visible"]));
                            oQuestion.Visible = Visible;
                            // DefaultVisible keeps the value read from the database alongside the
                            // Visible property that starts from it.
                            oQuestion.DefaultVisible = Visible;
                            oQuestion.BackendName = (string)oReader["BackendName"];
                            oQuestion.CommonLogicValue = (CommonLogicValues)Convert.ToInt32(oReader["CommonLogicValue"]);
                            oQuestion.DeletesGlass = Convert.ToBoolean(Convert.ToInt32(oReader["DeleteGlass"]));
                            oQuestion.QuestionOrder = Convert.ToInt32(oReader["QuestionOrder"]);
                            // The display name goes through the translator, keyed by the Question
                            // table, this question's ID and the DisplayName field, and only
                            // changes when m_bEnableTranslator and m_oTranslator allow it.
                            oQuestion.DisplayName = DataAccessStatic.Translate(oReader["DisplayName"].ToString(), ZALDETIA.ParadigmPlus.TranslationTables.Question, oQuestion.QuestionID.ToString(), "DisplayName", this.m_bEnableTranslator, this.m_oTranslator);
                            // DefaultAnswer and ExcludeFromHash are read inside empty catch
                            // blocks. A database without these columns, or a value of an
                            // unexpected type, leaves the properties at their defaults instead of
                            // stopping the load.
                            try
                            {
                                object oValue = oReader["DefaultAnswer"];
                                if (oValue != DBNull.Value)
                                {
                                    oQuestion.DefaultAnswer = (string)oValue;
                                }
                            }
                            catch { }
                            try
                            {
                                object oValue = oReader["ExcludeFromHash"];
                                if (oValue != DBNull.Value)
                                {
                                    oQuestion.ExcludeFromHash = Convert.ToBoolean(Convert.ToInt32(oValue));
                                }
                            }
                            catch { }
                            // Columns added in later schema versions are only read once
                            // m_eCurrentSchemaVersion reaches that version; against an older
                            // schema the reader never touches them and the properties keep their
                            // defaults. These reads have no try block, so the schema version must
                            // match the columns that actually exist.
                            if (m_eCurrentSchemaVersion >= DBSchemaVersions.DBSchemaVersion_3)
                            {
                                object oValue = oReader["IncludeInAttributeDisplay"];
                                if (oValue != DBNull.Value)
                                {
                                    // This column goes straight to Convert.ToBoolean, without the
                                    // Int32 step used for the older flag columns.
                                    oQuestion.IncludeInAttributeDisplay = Convert.ToBoolean(oValue);
                                }
                            }
                            if (m_eCurrentSchemaVersion >= DBSchemaVersions.DBSchemaVersion_33)
                            {
                                object oValue = oReader["ConsistencyCheck"];
                                if (oValue != DBNull.Value)
                                {
                                    oQuestion.CheckConsistency = Convert.ToBoolean(oValue);
                                }
                                oValue = oReader["ConsistencyCheckLockedForExternal"];
                                if (oValue != DBNull.Value)
                                {
                                    oQuestion.InconsistencyCheckLocked = Convert.ToBoolean(oValue);
                                }
                            }
                            if (m_eCurrentSchemaVersion >= DBSchemaVersions.DBSchemaVersion_6)
                            {
                                object oValue = oReader["PreserveOnTransform"];
                                if (oValue != DBNull.Value)
                                {
                                    // Any positive stored number counts as true; zero or a
                                    // negative number counts as false.
                                    oQuestion.PreserveOnTransform = Convert.ToInt32(oValue) > 0;
                                }
                            }
                            // This read is guarded like the earlier optional columns: a missing
                            // column or an unconvertible value leaves UnansweredStopType
                            // unchanged.
                            try
                            {
                                if (oReader["UnansweredStopType"] != DBNull.Value)
                                {
                                    oQuestion.UnansweredStopType = (StopTypeEnum)Convert.ToInt32(oReader["UnansweredStopType"]);
                                }
                            }
                            catch { }
                            if (m_eCurrentSchemaVersion >= DBSchemaVersions.DBSchemaVersion_10)
                            {
                                if (oReader["RequireAllUnitsInWindowSetSelected"] != DBNull.Value)
                                {
                                    oQuestion.RequireAllUnitsInWindowSetSelected = Convert.ToBoolean(oReader["RequireAllUnitsInWindowSetSelected"]);
                                }
                            }
                            // Both boneyard reads share one try block, so if the first one throws,
                            // the second is skipped as well.
                            if (m_eCurrentSchemaVersion >= DBSchemaVersions.DBSchemaVersion_24)
                            {
                                try
                                {
                                    if (oReader["BoneyardMatchingLevelID"] != DBNull.Value)
                                    {
                                        // The value is converted through its string form, so it
                                        // works whether the column arrives as a number or as text
                                        // holding an integer.
                                        oQuestion.BoneyardMatchingLevelID = Convert.ToInt32(oReader["BoneyardMatchingLevelID"].ToString());
                                    }
                                    if (oReader["MatchingLevel"] != DBNull.Value)
                                    {
                                        oQuestion.BoneyardMatchingLevel = Convert.ToInt32(oReader["MatchingLevel"].ToString());
                                    }
                                }
                                catch { }
                            }
                            // drawing preview
                            if (m_eCurrentSchemaVersion >= DBSchemaVersions.DBSchemaVersion_66)
                            {
                                if (oReader["AllowDrawingPreview"] != DBNull.Value)
                                {
                                    oQuestion.AllowDrawingPreview = Convert.ToBoolean(oReader["AllowDrawingPreview"]);
                                }
                            }
                            if (m_eCurrentSchemaVersion >= DBSchemaVersions.DBSchemaVersion_48)
                            {
                                object oValue = oReader["InfoLinkURL"];
                                if (DBNull.Value != oValue)
                                {
                                    oQuestion.InfoLinkURL = oValue.ToString();
                                }
                                oValue = oReader["InfoLinkIconURL"];
                                if (oValue != DBNull.Value)
                                {
                                    oQuestion.InfoLinkIconURL = oValue.ToString();
                                }
                                oValue = oReader["InfoLinkToolTipMessage"];
                                if (oValue != DBNull.Value)
                                {
                                    // On a question, the tooltip message column is stored in
                                    // MarketingText; answers keep the same column in
                                    // InfoLinkToolTipMessage.
                                    oQuestion.MarketingText = oValue.ToString();
                                }
                            }
                        }
                    }
                }
            }
            else if (ePKDataMethod == PKDataMethods.RaptorDB)
            {
                // This path reads questions from the window's question groups, so it cannot work
                // without a window.
                if (Window != null)
                {
                    // A Window that is not an AWindow skips the search and ends with the
                    // placeholder below.
                    AWindow oWindow = Window as AWindow;
                    if (oWindow != null)
                    {
                        // bFound lets the outer loop stop as soon as the inner loop matches. The
                        // first matching question in group order is returned, and it is the same
                        // object the window holds.
                        bool bFound = false;
                        foreach (QuestionGroup oGroup in oWindow.QuestionGroups)
                        {
                            foreach (Question oPossibleQuestion in oGroup.Questions)
                            {
                                if (oPossibleQuestion.QuestionID == ID)
                                {
                                    oQuestion = oPossibleQuestion;
                                    bFound = true;
                                    break;
                                }
                            }
                            if (bFound == true) { break; }
                        }
                    }


                    // When nothing matches, a placeholder with Guid.Empty, an empty backend name
                    // and Visible false is returned. This path therefore never returns null: it
                    // either yields an object or throws for a null window.
                    if (oQuestion == null)
                    {
                        oQuestion = new Question();
                        oQuestion.CausesRedraw = false;
                        oQuestion.QuestionID = Guid.Empty;
                        oQuestion.QuestionType = QuestionTypes.ASCustomQuestion;
                        oQuestion.UOMConversion = false;
                        oQuestion.Visible = false;
                        oQuestion.DefaultVisible = false;
                        oQuestion.BackendName = string.Empty;
                        oQuestion.CommonLogicValue = CommonLogicValues.None;
                        oQuestion.DeletesGlass = false;
                        oQuestion.QuestionOrder = 0;
                        oQuestion.DisplayName = string.Empty;
                    }
                }
                else
                {
                    throw new Exception("A window object is required when attempting to get the questions for an entry door when using PK driven compiles.");
                }
            }
            return oQuestion;
        }

        /// <summary>
        /// Builds the list of answers linked to a question. With PlusPakDB it joins Answers to
        /// WindowQuestionsToAnswers, and also to AnswersHoverData when the schema has hover text.
        /// With RaptorDB it collects the answers of the matching question in the given window. The
        /// list is empty when nothing matches or when neither data method applies.
        /// </summary>
        private AnswerList GetAnswersForWindowQuestion(object Window, Guid QuestionID)
        {
            AnswerList AnswerList = new AnswerList();

            if (ePKDataMethod == PKDataMethods.PlusPakDB)
            {
                StringBuilder sb = new StringBuilder();
                Answer tempAnswer = null;
                sb.AppendLine("SELECT DISTINCT A.*, Q2A.* ");
                // The hover-text column, its join and the later read of Text all depend on the
                // same HasAnswerHoverText check. They must stay in step, or the query or the
                // column read fails.
                if (DataAccessStatic.HasAnswerHoverText(m_eCurrentSchemaVersion))
                {
                    sb.AppendLine(",AHD.Text ");
                }

                // The parentheses around the inner join, with its ON clause inside them and the
                // optional LEFT JOIN after them, follow the nested-join form that the OLE DB provider
                // accepts. Changing the order of these appended lines changes how the joins nest.
                sb.AppendLine("FROM ( Answers A ");
                sb.AppendLine("INNER JOIN WindowQuestionsToAnswers Q2A ");
                sb.AppendLine("ON A.AnswerID = Q2A.AnswerID )");
                if (DataAccessStatic.HasAnswerHoverText(m_eCurrentSchemaVersion))
                {
                    sb.AppendLine("LEFT OUTER JOIN AnswersHoverData AHD ON A.AnswerID = AHD.AnswerID ");
                }

                sb.Append("WHERE Q2A.QuestionID = " + DBFactory.GetGuidSyntax(m_ProviderType, QuestionID));
                using (DbCommand oCommand = DBFactory.GetCommand(m_ProviderType, sb.ToString(), pplusConn))
                {
                    using (DbDataReader oReader = oCommand.ExecuteReader())
                    {
                        // Each joined row becomes one Answer. DISTINCT only drops rows that are
                        // identical in every selected column, so link rows that differ for the
                        // same answer still produce separate entries.
                        while (oReader.Read())
                        {
                            tempAnswer = new Answer();
                            tempAnswer.ID = new Guid(oReader["AnswerID"].ToString());
                            tempAnswer.DisplayName = DataAccessStatic.Translate(oReader["DisplayName"].ToString(), ZALDETIA.ParadigmPlus.TranslationTables.Answer, tempAnswer.ID.ToString(), "DisplayName", m_bEnableTranslator, m_oTranslator);
                            // Visible is converted through Int32 as for questions, and
                            // DefaultVisible keeps the same starting value.
                            bool bAnswerVisible = Convert.ToBoolean(Convert.ToInt32(oReader["Visible"]));
                            tempAnswer.Visible = bAnswerVisible;
                            tempAnswer.DefaultVisible = bAnswerVisible;
                            tempAnswer.LeadTime = Convert.ToInt32(oReader["LeadTime"]);
                            tempAnswer.Order = Convert.ToInt32(oReader["AnswerOrder"]);

                            object oValue2 = oReader["HelpImage"];
                            if (oValue2 != DBNull.Value)
                            {
                                // The help image name is trimmed as read, while the help
                                // description is translated first and then trimmed.
                                tempAnswer.HelpImage = ((string)oValue2).Trim();
                            }

                            oValue2 = oReader["HelpDescription"];
                            if (oValue2 != DBNull.Value)
                            {
                                tempAnswer.HelpDescription = DataAccessStatic.Translate(oValue2.ToString(), ZALDETIA.ParadigmPlus.TranslationTables.Answer, tempAnswer.ID.ToString(), "HelpDescription", m_bEnableTranslator, m_oTranslator).Trim();
                            }

                            oValue2 = oReader["FloatValue"];
                            if (oValue2 != DBNull.Value)
                            {
                                // The value is read as a double and narrowed to float, so extra
                                // precision is lost; for example 1.23456789 is kept as about
                                // 1.2345679.
                                tempAnswer.FloatValue = (float)Convert.ToDouble(oValue2);
                            }

                            // When BackendName is null, the answer falls back to the raw
                            // DisplayName column, not the translated display name, so the backend
                            // name never depends on the translator.
                            oValue2 = oReader["BackendName"];
                            if (oValue2 != DBNull.Value)
                            {
                                tempAnswer.BackendName = (string)oValue2;
                            }
                            else
                            {
                                tempAnswer.BackendName = (oReader["DisplayName"]).ToString();
                            }

                            // A null StringValue column becomes a null string that is still passed
                            // to Translate. The property is only set when Translate returns
                            // something non-null; otherwise it keeps its default.
                            object oStringValue = oReader["StringValue"] != DBNull.Value ? oReader["StringValue"].ToString() : null;
                            oStringValue = DataAccessStatic.Translate((string)oStringValue, ZALDETIA.ParadigmPlus.TranslationTables.Answer, tempAnswer.ID.ToString(), "StringValue", this.m_bEnableTranslator, this.m_oTranslator);
                            if (oStringValue != null)
                            {
                                tempAnswer.StringValue = (string)oStringValue;
                            }

                            // From schema version 2 the column is read directly. Before that, the
                            // read is attempted inside an empty catch so an older database without
                            // the column still loads.
                            if (m_eCurrentSchemaVersion >= DBSchemaVersions.DBSchemaVersion_2)
                            {
                                oValue2 = oReader["CustomReportValue"];
                                if (oValue2 != DBNull.Value)
                                {
                                    tempAnswer.CustomReportValue = (string)oValue2;
                                }
                            }
                            else
                            {
                                try
                                {
                                    object oValue = oReader["CustomReportValue"];
                                    if (oValue != DBNull.Value)
                                    {
                                        tempAnswer.CustomReportValue = (string)oValue;
                                    }
                                }
                                catch { }
                            }
                            // Because && short-circuits, the Text column is only read when the
                            // query actually selected it.
                            if (DataAccessStatic.HasAnswerHoverText(m_eCurrentSchemaVersion) && oReader["Text"] != DBNull.Value)
                            {
                                tempAnswer.HoverText = DataAccessStatic.Translate(oReader["Text"].ToString(), ZALDETIA.ParadigmPlus.TranslationTables.AnswersHoverData, tempAnswer.ID.ToString(), "Text", m_bEnableTranslator, m_oTranslator);
                            }

                            // Unlike on the question, each info-link field of the answer is passed
                            // through the translator under its own field name.
                            if (m_eCurrentSchemaVersion >= DBSchemaVersions.DBSchemaVersion_48)
                            {
                                oValue2 = oReader["InfoLinkURL"];
                                if (DBNull.Value != oValue2)
                                {
                                    tempAnswer.InfoLinkURL = DataAccessStatic.Translate(oValue2.ToString(), ZALDETIA.ParadigmPlus.TranslationTables.Answer, tempAnswer.ID.ToString(), "InfoLinkURL", m_bEnableTranslator, m_oTranslator);
                                }
                                oValue2 = oReader["InfoLinkIconURL"];
                                if (oValue2 != DBNull.Value)
                                {
                                    tempAnswer.InfoLinkIconURL = DataAccessStatic.Translate(oValue2.ToString(), ZALDETIA.ParadigmPlus.TranslationTables.Answer, tempAnswer.ID.ToString(), "InfoLinkIconURL", m_bEnableTranslator, m_oTranslator);
                                }
                                oValue2 = oReader["InfoLinkToolTipMessage"];
                                if (oValue2 != DBNull.Value)
                                {
                                    tempAnswer.InfoLinkToolTipMessage = DataAccessStatic.Translate(oValue2.ToString(), ZALDETIA.ParadigmPlus.TranslationTables.Answer, tempAnswer.ID.ToString(), "InfoLinkToolTipMessage", m_bEnableTranslator, m_oTranslator);
                                }
                            }

                            AnswerList.Add(tempAnswer);
                        }
                    }
                }
            }
            else if (ePKDataMethod == PKDataMethods.RaptorDB)
            {
                // As in GetWindowQuestion, a null window throws. A window of another type, or a
                // window with no matching question, leaves the list empty.
                if (Window != null)
                {
                    AWindow oWindow = Window as AWindow;
                    if (oWindow != null)
                    {
                        bool bFound = false;
                        foreach (QuestionGroup oGroup in oWindow.QuestionGroups)
                        {
                            foreach (Question oPossibleQuestion in oGroup.Questions)
                            {
                                if (oPossibleQuestion.QuestionID == QuestionID)
                                {
                                    // The returned entries are the same Answer objects that the
                                    // matching question holds, gathered into the new list.
                                    AnswerList.AddRange(oPossibleQuestion.Answers);
                                    bFound = true;
                                    break;
                                }
                            }
                            if (bFound == true) { break; }
                        }
                    }
                }
                else
                {
                    throw new Exception("A window object is required when attempting to get the question answers for an entry door when using PK driven compiles.");
                }
            }
            return AnswerList;
        }



        #endregion Question and Answer Methods

        #region Misc Methods


        /// <summary>
        /// Forwards to DataAccessStatic with this instance's connection, provider type and schema
        /// version. This wrapper and the ones that follow up to GetAssessmentNomenclatureInfo add
        /// no caching or locking of their own.
        /// </summary>
        public bool PruneNomenclatureProductSearchTree(TreeNodeList tree, HashSet<int> skipIDs)
        {
            return DataAccessStatic.PruneNomenclatureProductSearchTree(pplusConn, m_ProviderType, tree, m_eCurrentSchemaVersion, skipIDs);
        }

        public List<AssessmentTQProduct> GetAssessmentNomenclatureProducts()
        {
            return DataAccessStatic.GetAssessmentNomenclatureProducts(pplusConn, m_eCurrentSchemaVersion);
        }
        
        public List<AssessmentTQProduct> GetTouchQuoteProducts()
        {
            return DataAccessStatic.GetTouchQuoteProducts(pplusConn, m_eCurrentSchemaVersion);
        }

        public int? GetTouchQuoteProductIdFromWSID(int wsid)
        {
            return DataAccessStatic.GetTouchQuoteProductIdFromWSID(pplusConn, wsid, m_eCurrentSchemaVersion);
        }

        public string GetImportMapping()
        {
            return DataAccessStatic.GetImportMapping(pplusConn, m_eCurrentSchemaVersion);
        }
        public HashSet<int> GetTouchQuoteProductWindowsetFiltering(int productID)
        {
            return DataAccessStatic.GetTouchQuoteProductWindowsetFiltering(pplusConn, m_eCurrentSchemaVersion, productID);
        }

        public AssessmentTQProduct GetTouchQuoteInfo(int productId)
        {
            return DataAccessStatic.GetTouchQuoteInfo(pplusConn, productId);
        }

        public AssessmentTQProduct GetAssessmentNomenclatureInfo(int NomenclatureID)
        {
            return DataAccessStatic.GetAssessmentNomenclatureInfo(NomenclatureID, pplusConn, m_eCurrentSchemaVersion);
        }

        /// <summary>
        /// Returns all mapping rules for a nomenclature version, caching one version at a time. A
        /// call with the ID already cached returns the same list instance without a query. For
        /// example, if the cache holds version 5, a call with 7 reloads and clears the per-answer
        /// dictionary, and a second call with 7 returns the stored list.
        /// </summary>
        public NomenclatureMappingRuleList GetAllNomenclatureMappingRules(int versionID)
        {
            lock(m_oLocker)
            {
                if (versionID != m_iCachedMappingRuleVersionID)//clear cache if new version id is requested.
                {
                    // The per-answer dictionary was built from the previous version's rules, so it
                    // is nulled here to make GetAllNomenclatureMappingRulesPerNomenclatureAnswer
                    // rebuild it.
                    m_oCachedMappingRulesPerAnswer = null;

                    m_oCachedMappingRules = DataAccessStatic.GetAllNomenclatureMappingRules(this.pplusConn,
                                                                                 false,
                                                                                 m_ProviderType,
                                                                                 versionID,
                                                                                 m_eCurrentSchemaVersion);
                    // The ID is recorded only after the load returns. If the loader throws, the
                    // old ID and old rule list stay in place, while the per-answer cache has
                    // already been cleared.
                    m_iCachedMappingRuleVersionID = versionID;
                }
                return m_oCachedMappingRules;
            }
        }

        /// <summary>
        /// Groups the cached mapping rules by their NomenclatureAnswer pair. It rebuilds the
        /// dictionary when the version changes or none exists yet. It calls
        /// GetAllNomenclatureMappingRules from inside its own lock, which works because a C# lock
        /// can be re-entered by the thread that already holds it.
        /// </summary>
        public Dictionary<QAPair, NomenclatureMappingRuleList> GetAllNomenclatureMappingRulesPerNomenclatureAnswer(int versionID)
        {
            lock (m_oLocker)
            {
                if (versionID != m_iCachedMappingRuleVersionID || m_oCachedMappingRulesPerAnswer == null)//clear cache if new version id is requested or mapping rule requested for the first time.
                {
                    NomenclatureMappingRuleList mappingRules = GetAllNomenclatureMappingRules(versionID);
                    Dictionary<QAPair, NomenclatureMappingRuleList> answerToMappingRuleDict = new Dictionary<QAPair, NomenclatureMappingRuleList>();

                    foreach (NomenclatureMappingRule rule in mappingRules)
                    {
                        NomenclatureMappingRuleList mappingRuleList;
                        // The first rule for a pair creates that pair's list. Later rules whose
                        // pair is equal by QAPair's equality join the same list, in their original
                        // order.
                        if (!answerToMappingRuleDict.TryGetValue(rule.NomenclatureAnswer, out mappingRuleList))
                            answerToMappingRuleDict.Add(rule.NomenclatureAnswer, mappingRuleList = new NomenclatureMappingRuleList());

                        mappingRuleList.Add(rule);
                    }

                    // The dictionary is stored only once it is complete. The version ID was
                    // already updated by the call above, so the next call with the same ID returns
                    // this dictionary directly.
                    m_oCachedMappingRulesPerAnswer = answerToMappingRuleDict;

                }
                return m_oCachedMappingRulesPerAnswer;
            }
        }

        /// <summary>
        /// Runs the search with the count-only flag false and stamps CurrentBrandID on every result
        /// before returning. m_FilteredWindowSetsCache is passed by ref so the static search can
        /// fill or replace it, and the lock keeps two searches from using that field at the same
        /// time.
        /// </summary>
        public  NomenclatureSearchResultList RunNomenclatureSearch(int versionID, QAPairList questionCriteria)
        {
            lock (m_oLocker)
            {
                Int32 iCount;
                NomenclatureSearchResultList oResults = DataAccessStatic.RunNomenclatureSearch(this.pplusConn,
                                                                                                false,
                                                                                                m_ProviderType,
                                                                                                versionID,
                                                                                                questionCriteria,
                                                                                                false,
                                                                                                out iCount,
                                                                                                oClientInfo,
                                                                                                CurrentSchemaVersion,
                                                                                                ref m_FilteredWindowSetsCache,
                                                                                                CentralizedProductFilterRules,
                                                                                                m_bEnableTranslator,
                                                                                                m_oTranslator,
                                                                                                m_oCache,
                                                                                                m_oCacheSettings);
                foreach (NomenclatureSearchResult result in oResults)
                {
                    result.BrandID = this.CurrentBrandID;
                }
                return oResults;
            }
        }

        /// <summary>
        /// Makes the same call as RunNomenclatureSearch but with the count-only flag true. The
        /// returned list is ignored and only the out count is returned.
        /// </summary>
        public int RunNomenclatureSearchCount(int versionID,
                                                       QAPairList questionCriteria)
        {
            lock (m_oLocker)
            {
                Int32 iCount;
                DataAccessStatic.RunNomenclatureSearch(this.pplusConn,
                                                        false,
                                                        m_ProviderType,
                                                        versionID,
                                                        questionCriteria,
                                                        true,
                                                        out iCount,
                                                        oClientInfo,
                                                        CurrentSchemaVersion,
                                                        ref m_FilteredWindowSetsCache,
                                                        CentralizedProductFilterRules,
                                                        m_bEnableTranslator,
                                                        m_oTranslator,
                                                        m_oCache,
                                                        m_oCacheSettings);

                return iCount;
            }
        }

        /// <summary>
        /// Caches a single backend name and its version ID. A null version returns 0 without taking
        /// the lock. A version with the same NomenclatureBackendName as the last call returns the
        /// stored ID, and any other name replaces the cache, so alternating between two names
        /// queries on every call.
        /// </summary>
        public int GetNomenclatureVersionID(NomenclatureVersion nomenclatureVersion)
        {
            if(nomenclatureVersion == null) return 0;
            lock (m_oLocker)
            {
                if (m_oCachedNomenclatureVersionID == null ||
                    m_oCachedNomenclatureVersionID.Name != nomenclatureVersion.NomenclatureBackendName)
                {
                    m_oCachedNomenclatureVersionID = new ZALDETIA.CommonLibrary.NameValue.NameID() { Name = nomenclatureVersion.NomenclatureBackendName, };
                    m_oCachedNomenclatureVersionID.ID = DataAccessStatic.GetNomenclatureVersionID(
                        pplusConn, false, m_eCurrentSchemaVersion, nomenclatureVersion);
                }
                return m_oCachedNomenclatureVersionID.ID;
            }
        }

        public bool DoesNomenclatureVersionsToWindowSetsContainWSID(int versionID, int wsid)
        {
            lock (m_oLocker)
            {
                return DataAccessStatic.DoesNomenclatureVersionsToWindowSetsContainWSID(pplusConn, false, versionID, wsid);
            }
        }

        /// <summary>
        /// Stores the backend names per window set ID for the life of this object. The stored list
        /// instance is what gets returned, so a caller that changes it also changes the cache.
        /// </summary>
        public List<string> GetNomenclatureBackendNamesForWindowSet(int wsid)
        {
            lock (m_oLocker)
            {
                if (m_oWindowSetToNomenclatures == null)
                {
                    m_oWindowSetToNomenclatures = new Dictionary<int, List<string>>();
                }
                List<string> oList;
                if (!m_oWindowSetToNomenclatures.TryGetValue(wsid, out oList))
                {
                    // Whatever the static loader returns is stored, including an empty list, so
                    // the same window set is not queried again.
                    oList = DataAccessStatic.GetNomenclatureBackendNamesForWindowSet(pplusConn, false, wsid);
                    m_oWindowSetToNomenclatures.Add(wsid, oList);
                }
                return oList;
            }
        }

        /// <summary>
        /// Loads the effective versions once, using EffectiveOrCurrentDate as it stands on the
        /// first call, and returns that same list on every later call.
        /// </summary>
        public NomenclatureVersionList GetEffectiveNomenclatureVersions()
        {
            lock (m_oLocker)
            {
                if (m_oEffectiveNomenclatureVersions == null)
                    m_oEffectiveNomenclatureVersions = DataAccessStatic.GetEffectiveNomenclatureVersions(pplusConn, false, m_eCurrentSchemaVersion, this.EffectiveOrCurrentDate, false);
                return m_oEffectiveNomenclatureVersions;
            }
        }

        public NomenclatureVersion GetEffectiveNomenclatureVersion(int nomenclatureWSID)
        {
            lock (m_oLocker)
            {
                // Calls GetEffectiveNomenclatureVersions while holding m_oLocker, which re-enters
                // the same lock, and picks the version whose WindowSetID matches.
                return GetEffectiveNomenclatureVersions().Find((NomenclatureVersion oItem) => oItem.WindowSetID == nomenclatureWSID);
            }
        }

        public Dictionary<int, NomenclatureTreeNodeAnswerGroups> GetTreeNodesToAnswerIDsForVersion(string backendName)
        {
            return DataAccessStatic.GetTreeNodesToAnswerIDsForVersion(backendName, pplusConn, m_ProviderType);
        }

        public bool BrandContainsMappingToNomenclatureVersion(NomenclatureVersion nomenclatureVersion)
        {
            return DataAccessStatic.BrandContainsMappingToNomenclatureVersion(nomenclatureVersion, pplusConn, m_eCurrentSchemaVersion, false);
        }

        /// <summary>
        /// Caches mappings per VersionBackendName. On the first load, mappings whose WindowSetID is
        /// in GetFilteredWindowSetIDs are removed, and the filtered list is what gets cached. A
        /// later change to the filtered set is therefore not reflected for names that are already
        /// cached.
        /// </summary>
        public List<GpsWindowSetMapping> GetGuidedProductSelectionMappingsForVersion(NomenclatureVersion nomenclatureVersion)
        {
            if (m_oGpsBackendNameToMappingCache == null)
            {
                m_oGpsBackendNameToMappingCache = new Dictionary<string, List<GpsWindowSetMapping>>();
            }
            List<GpsWindowSetMapping> oList;
            if (!m_oGpsBackendNameToMappingCache.TryGetValue(nomenclatureVersion.VersionBackendName, out oList))
            {
                oList = DataAccessStatic.GetGuidedProductSelectionMappingsForVersion(nomenclatureVersion,
                                                                                     pplusConn,
                                                                                     m_ProviderType, m_eCurrentSchemaVersion);

                // Filtering is skipped when there are no mappings or no filtered IDs; the list is
                // cached either way, even when it is empty.
                if (oList.Count > 0)
                {
                    HashSet<int> oFilteredWindowsets = GetFilteredWindowSetIDs();

                    if (oFilteredWindowsets.Count > 0)
                    {
                        oList.RemoveAll(x => oFilteredWindowsets.Contains(x.WindowSetID));
                    }
                }

                m_oGpsBackendNameToMappingCache.Add(nomenclatureVersion.VersionBackendName, oList);
            }
            return oList;
        }

        /// <summary>
        /// Sets the out value to Unknown before loading, so callers get Unknown together with a
        /// false result when no MeasurementType row exists.
        /// </summary>
        public bool GetMeasurementType(out ManufacturerMeasurementTypes ReturnMeasurementType)
        {
            ReturnMeasurementType = ManufacturerMeasurementTypes.Unknown;
            return LoadMeasurementType(ref ReturnMeasurementType);
        }
        /// <summary>
        /// Reads the MeasurementType row from ConfiguratorSettings, opening pplusConn first if it
        /// is not open. It returns true only when a row was read; otherwise TargetMeasurementType
        /// keeps the value passed in.
        /// </summary>
        public bool LoadMeasurementType(ref ManufacturerMeasurementTypes TargetMeasurementType)
        {
            bool bReturnValue = false;

            if (pplusConn.State != ConnectionState.Open)
                pplusConn.Open();

            if (pplusConn.State == ConnectionState.Open)
            {
                using (IDbCommand oCommand = pplusConn.CreateCommand())
                {
                    oCommand.CommandText = @"SELECT Name, Value FROM ConfiguratorSettings WHERE Name = 'MeasurementType'";
                    using (IDataReader oReader = oCommand.ExecuteReader(CommandBehavior.SingleRow))
                    {
                        while (oReader.Read())
                        {
                            // read the value into the TargetMeasurementType
                            int iOrdinal = oReader.GetOrdinal("Value");
                            if (iOrdinal >= 0)
                            {
                                // The setting is stored as text and parsed as an integer before
                                // the enum cast, so a Value of "2" becomes
                                // (ManufacturerMeasurementTypes)2. Non-numeric text makes
                                // int.Parse throw.
                                TargetMeasurementType = (ManufacturerMeasurementTypes)int.Parse(oReader.GetString(iOrdinal));
                                // return true if we GOT IT
                                bReturnValue = true;
                            }
                        }
                    }
                }
            }
            return bReturnValue;
        }

        /// <summary>
        /// Answers from a cache keyed only by group ID, filling each entry on first request. With
        /// no client info it returns false without touching the cache.
        /// </summary>
        public bool IsClientInPKClientGrouping(int groupID)
        {
            if (oClientInfo == null)
            {
                return false;
            }
            lock (m_oLocker)
            {
                if (m_oPKClientGroupingCache == null)
                {
                    m_oPKClientGroupingCache = new Dictionary<int, bool>();
                }
                bool oValue;
                if (!m_oPKClientGroupingCache.TryGetValue(groupID, out oValue))
                {
                    oValue = DataAccessStatic.IsClientInPKClientGrouping(pplusConn, m_ProviderType, groupID, oClientInfo, m_eCurrentSchemaVersion, m_oCache, m_oCacheSettings);
                    m_oPKClientGroupingCache.Add(groupID, oValue);
                }
                return oValue;
            }
        }

        /// <summary>
        /// Caches each key's value on first request, including a null result if the static loader
        /// returns one, so each key is looked up once for the life of this object.
        /// </summary>
        public string LoadConfiguratorSettingsValue(string Key)
        {
            lock (m_oLocker)
            {
                if (m_oConfiguratorSettingsCache == null)
                {
                    m_oConfiguratorSettingsCache = new Dictionary<string, string>();
                }
                string oResult;
                if (!m_oConfiguratorSettingsCache.TryGetValue(Key, out oResult))
                {
                    oResult = DataAccessStatic.LoadConfiguratorSettingsValue(Key, pplusConn, m_eCurrentSchemaVersion, false, this.m_bEnableTranslator, this.m_oTranslator);
                    m_oConfiguratorSettingsCache.Add(Key, oResult);
                }
                return oResult;
            }
        }

        public List<int> GetWindowSetIDsForTemplateInfo(  List<ProductTypes> ProductTypes
                                                        , List<WindowTypes> Shapes
                                                        , List<ProductConfigurations> ProductConfigurations
                                                        , List<ProductTypes> BaseProductTypes
                                                        , List<int> Series)
        {
            return DataAccessStatic.GetWindowSetIDsForTemplateInfo(this.pplusConn, false, m_eCurrentSchemaVersion, ProductTypes, Shapes, ProductConfigurations, BaseProductTypes, Series);
        }

        public List<int> GetWindowSetIDsForPKAttributeRecords(HashSet<WBCProductTypeToPKAttributeRecord> pkAttributes)
        {
            return DataAccessStatic.GetWindowSetIDsForPKAttributeRecords(this.pplusConn, false, m_eCurrentSchemaVersion, pkAttributes);
        }

        /// <summary>
        /// Returns the brand's PKVendorBackendName, or null when no brand in m_lBrands has this ID.
        /// </summary>
        public string GetPKVendorBackendName(int brandID)
        {
            string sPKVendorBackendName = null;
            ZALDETIA.CommonLibrary.Brands.Brand oBrand = m_lBrands.Find(brandID);
            if (oBrand != null)
            {
                sPKVendorBackendName = oBrand.PKVendorBackendName;
            }
            return sPKVendorBackendName;
        }

        /// <summary>
        /// MDB maps to MSAccess and SqlServerCe maps to SQLite. Any other provider throws
        /// NotImplementedException, so the MSAccess initial value is never returned for an unmapped
        /// provider.
        /// </summary>
        public SQLConnectionType DataAccessSQLConnectionType
        {
            get
            {
                SQLConnectionType returnValue = SQLConnectionType.MSAccess;
                switch (m_ProviderType)
                {
                    case DataProviderType.MDB:
                        returnValue = SQLConnectionType.MSAccess;
                        break;
                    case DataProviderType.SqlServerCe:
                        returnValue = SQLConnectionType.SQLite;
                        break;
                    default:
                        throw new NotImplementedException("Invalid connection type " + m_ProviderType.ToString() + ".");

                }
                return returnValue;
            }
        }
        /// <summary>
        /// Returns a new connection of the type m_ProviderType calls for, with no connection string
        /// set and not yet open; the caller must configure and open it.
        /// </summary>
        public IDbConnection CreateConnectionObject()
        {

            IDbConnection DataConn;
            switch (m_ProviderType)
            {
                case DataProviderType.MDB:
                    DataConn = new System.Data.OleDb.OleDbConnection();
                    break;
                case DataProviderType.SqlServerCe:
                    DataConn = new SQLiteConnection();
                    ((SQLiteConnection)DataConn).ParseViaFramework = true; // Added this bit to solve crashes with bool TRUE and 1 byte arrays
                    break;
                default:
                    throw new Exception("Invalid connection type");
            }
            return DataConn;
        }

        /// <summary>
        /// Adapter counterpart of CreateConnectionObject with the same provider mapping; the new
        /// adapter has no commands attached.
        /// </summary>
        public IDbDataAdapter CreateDataAdapterObject()
        {

            IDbDataAdapter DataAdapter;

            switch (m_ProviderType)
            {
                case DataProviderType.MDB:
                    DataAdapter = new System.Data.OleDb.OleDbDataAdapter();
                    break;
                case DataProviderType.SqlServerCe:
                    DataAdapter = new SQLiteDataAdapter();
                    break;
                default:
                    throw new Exception("Invalid connection type");

            }
            return DataAdapter;
        }


        /// <summary>
        /// Clone a new dataaccess object
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // Delegates to the Clone overload that takes a ParadigmPlusAppConfig, passing null;
            // the cast selects that overload.
            return Clone((ParadigmPlusAppConfig)null);
        }
        #endregion Misc Methods




    }
}
