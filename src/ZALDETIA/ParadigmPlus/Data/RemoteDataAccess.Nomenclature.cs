/*
 * Implements the nomenclature, product-search and settings queries of the data access layer
 * against a SQL Server database. Most public methods open a connection with GetSQLConnection, pass
 * it and the current schema version to a matching DataAccessStatic helper, and dispose the
 * connection when the helper returns. Several methods keep per-instance caches that are filled the
 * first time a key is asked for and reused afterward: mapping rules per version, the nomenclature
 * version ID, backend names per window set, effective versions, guided-selection mappings,
 * client-grouping answers and configurator settings. The two mapping-rule methods share state,
 * because loading rules for a new version resets the per-answer dictionary that the second method
 * builds from them. GetAnswersForWindowQuestion builds its answers either from a direct SQL read
 * or from an in-memory window, chosen by ePKDataMethod.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using ZALDETIA.CommonLibrary;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.CommonLibrary.Brands;
using ZALDETIA.CommonLibrary.NameValue;
using ZALDETIA.ParadigmPlus.Data;
using ZALDETIA.CommonLibrary.CentralizedProductFiltering;
using ZALDETIA.ParadigmPlus.Data.Cache;
using System.Linq;

namespace ZALDETIA.ParadigmPlus.Data
{
    #region RemoteDataAccess

    public partial class RemoteDataAccess
            : IAppDataAccess
    {
        #region Methods

        #region Query methods

        /// <summary>
        /// Returns a list of Answers for the Window Question given
        /// </summary>
        /// <param name="Window">
        /// A reference to the parent window object of the window question QuestionID belongs to.
        /// RemoteDataAccess needs the window to get its window set id, assuming that is the case.
        /// Specifically so that we can always return any global "hint" answers like the Locations or
        /// EditMode questions.
        ///</param>
        private AnswerList GetAnswersForWindowQuestion(object Window, Guid QuestionID)
        {
            // Starts empty and is returned empty when ePKDataMethod matches neither branch, or
            // when the legacy path finds no question with QuestionID.
            AnswerList lAnswers = new AnswerList();

            // In the PK-driven branch the answers are read from the database, and the Window
            // argument is not used.
            if (ePKDataMethod == PKDataMethods.PKDriven)
            {
                
                StringBuilder sb = new StringBuilder();
                Answer a = null;

                // The hover-text column and its LEFT OUTER JOIN are added only when the schema
                // supports hover text. The reader reads "Text" under the same check, so all three
                // checks must stay in step or the "Text" lookup fails.
                sb.AppendLine("SELECT DISTINCT A.*, Q2A.* ");
                if (DataAccessStatic.HasAnswerHoverText(m_eCurrentSchemaVersion))
                {
                    sb.AppendLine(" ,AHD.Text ");
                }

                sb.AppendLine("FROM Answers A WITH (NOLOCK)");
                if (DataAccessStatic.HasAnswerHoverText(m_eCurrentSchemaVersion))
                {
                    sb.AppendLine("LEFT OUTER JOIN AnswersHoverData AHD ON A.AnswerID = AHD.AnswerID ");
                }
                sb.AppendLine("INNER JOIN WindowQuestionsToAnswers Q2A");
                sb.AppendLine("ON A.AnswerID = Q2A.AnswerID");
                // The Guid's string form is placed inside a quoted literal, so the filter matches
                // the answers linked to exactly this question.
                sb.Append("WHERE Q2A.QuestionID = '" + QuestionID + "'");

                // The connection is disposed when the using block ends, and the reader is closed
                // explicitly after the loop.
                using (SqlConnection oConn = GetSQLConnection())
                {
                    SqlCommand oCommand = new SqlCommand(sb.ToString(), oConn);
                    SqlDataReader osqldr = oCommand.ExecuteReader();
                    while (osqldr.Read())
                    {
                       

                        a = new Answer();
                        // These direct casts treat AnswerID, Visible, LeadTime and AnswerOrder as
                        // non-null. A DBNull in any of them would throw an InvalidCastException
                        // and end the whole read.
                        a.ID = (Guid)osqldr["AnswerID"];
                       
                        // The display name is passed through the translator keyed by answer ID and
                        // column name, so each answer gets its own translation.
                        a.DisplayName = DataAccessStatic.Translate(osqldr["DisplayName"].ToString(),TranslationTables.Answers, a.ID.ToString(), "DisplayName", m_bEnableTranslator, m_oTranslator);

                        // Visible is stored as an int, and any nonzero value becomes true.
                        // DefaultVisible keeps the value as loaded, while Visible can be changed
                        // later.
                        bool bVisible = Convert.ToBoolean((int)osqldr["Visible"]);
                        a.Visible = bVisible;
                        a.DefaultVisible = bVisible;
                        
                        a.LeadTime = (int)osqldr["LeadTime"];
                        a.Order = (int)osqldr["AnswerOrder"];
                       

                        
                        // Each optional column is compared with DBNull before use, so a null
                        // leaves the property at the Answer's default.
                        object oValue = osqldr["HelpImage"];
                        if (oValue != DBNull.Value)
                        {
                            a.HelpImage = ((string)oValue).Trim();
                        }
                        oValue = osqldr["HelpDescription"];
                        if (oValue != DBNull.Value)
                        {
                            a.HelpDescription = DataAccessStatic.Translate(oValue.ToString(), TranslationTables.Answers, a.ID.ToString(), "HelpDescription", m_bEnableTranslator, m_oTranslator).Trim(); ;
                        }
                        oValue = osqldr["FloatValue"];
                        if (oValue != DBNull.Value)
                        {
                            // The column must come back as a double, for example a SQL float. The
                            // value is unboxed to double and then narrowed to float.
                            a.FloatValue = (float)(double)oValue;
                        }

                            // When BackendName is null, it falls back to the raw DisplayName
                            // column, which is untranslated, not the translated a.DisplayName.
                            oValue = osqldr["BackendName"];
                            if (oValue != DBNull.Value)
                            {
                                a.BackendName = (string)oValue;
                            }
                            else
                            {
                                a.BackendName = osqldr["DisplayName"].ToString();
                            }

                        

                        // A null StringValue is still passed to Translate. The property is set
                        // only when the translated result is not null, so otherwise it keeps its
                        // default.
                        string stringValue = osqldr["StringValue"] != DBNull.Value ? osqldr["StringValue"].ToString() : null;
                        stringValue = DataAccessStatic.Translate(stringValue, TranslationTables.Answers, a.ID.ToString(), "StringValue", m_bEnableTranslator, m_oTranslator);
                        if (stringValue != null)
                        {
                            a.StringValue = stringValue;
                        }
                        
                        // From schema version 2 onward the column is read directly. Older schemas
                        // try the read and swallow the exception raised when the column does not
                        // exist, which leaves CustomReportValue unset.
                        if ((int)m_eCurrentSchemaVersion >= 2)
                        {
                            oValue = osqldr["CustomReportValue"];
                            if (oValue != DBNull.Value)
                            {
                                a.CustomReportValue = (string)oValue;
                            }
                        }
                        else
                        {
                            try
                            {
                                //if the column doesn't exist we get an exception
                                oValue = osqldr["CustomReportValue"];
                                if (oValue != DBNull.Value)
                                {
                                    a.CustomReportValue = (string)oValue;
                                }
                            }
                            catch { }
                        }

                        // "Text" comes from the joined hover table and is translated against the
                        // AnswersHoverData table rather than Answers.
                        if (DataAccessStatic.HasAnswerHoverText(m_eCurrentSchemaVersion))
                        {
                            if (osqldr["Text"] != System.DBNull.Value)
                            {
                                a.HoverText = DataAccessStatic.Translate(osqldr["Text"].ToString(), TranslationTables.AnswersHoverData, a.ID.ToString(), "Text", m_bEnableTranslator, m_oTranslator);
                            }
                        }
                        // The three info-link columns are read only from the AnswerInfoLinks
                        // schema version onward. Each one is null-checked and translated on its
                        // own.
                        if ((int)m_eCurrentSchemaVersion >= (int)DBSchemaVersions.AnswerInfoLinks)
                        {
                            oValue = osqldr["InfoLinkURL"];
                            if (System.DBNull.Value != oValue)
                            {
                                a.InfoLinkURL = DataAccessStatic.Translate(oValue.ToString(), TranslationTables.Answers, a.ID.ToString(), "InfoLinkURL", m_bEnableTranslator, m_oTranslator);
                            }
                            oValue = osqldr["InfoLinkIconURL"];
                            if (oValue != DBNull.Value)
                            {
                                a.InfoLinkIconURL = DataAccessStatic.Translate(oValue.ToString(), TranslationTables.Answers, a.ID.ToString(), "InfoLinkIconURL", m_bEnableTranslator, m_oTranslator);
                            }
                            oValue = osqldr["InfoLinkToolTipMessage"];
                            if (oValue != DBNull.Value)
                            {
                                a.InfoLinkToolTipMessage = DataAccessStatic.Translate(oValue.ToString(), TranslationTables.Answers, a.ID.ToString(), "InfoLinkToolTipMessage", m_bEnableTranslator, m_oTranslator);
                            }
                        }
                        lAnswers.Add(a);
                    }
                    osqldr.Close();
                }
            }
            else if (ePKDataMethod == PKDataMethods.UseLegacyMethod)
            {
                // In the legacy branch the answers are copied from the window's in-memory question
                // groups. A null window throws, but a non-null object that is not an AWindow
                // silently yields an empty list.
                if (Window != null)
                {
                    AWindow oWindow = Window as AWindow;
                    if (oWindow != null)
                    {
                        // bBreak stops the outer loop after the first match, so only the first
                        // question found with QuestionID adds its answers.
                        bool bBreak = false;
                        foreach (QuestionGroup group in oWindow.QuestionGroups)
                        {
                            foreach (Question question in group.Questions)
                            {
                                if (question.QuestionID == QuestionID)
                                {
                                    lAnswers.AddRange(question.Answers);
                                    bBreak = true;
                                    break;
                                }
                            }
                            if (bBreak)
                                break;
                        }
                    }
                }
                else
                {
                    throw (new Exception("A window object is required when attempting to get the question answers for an entry door when using PK driven compiles."));
                }
            }

            return lAnswers;
        }

        /// <summary>
        /// Removes tree nodes from the given tree that do not have a product that corresponds to a nomenclature
        /// window set in the tree, and also removes tree nodes that have no children
        /// </summary>
        /// <param name="tree"></param>
        /// <param name="skipIDs">A set of ids to skip considering for pruning.</param>
        public bool PruneNomenclatureProductSearchTree(TreeNodeList tree, HashSet<int> skipIDs)
        {
            // Like the wrappers below it, this opens a connection, returns the helper's result,
            // and disposes the connection on the way out.
            using (SqlConnection oConn = GetSQLConnection())
            {
                return DataAccessStatic.PruneNomenclatureProductSearchTree(oConn, null, tree, m_eCurrentSchemaVersion, skipIDs);
            }
        }

        public List<AssessmentTQProduct> GetAssessmentNomenclatureProducts()
        {
            using (SqlConnection oConn = GetSQLConnection())
            {
                return DataAccessStatic.GetAssessmentNomenclatureProducts(oConn, m_eCurrentSchemaVersion);
            }
        }

        public List<AssessmentTQProduct> GetTouchQuoteProducts()
        {
            using (SqlConnection oConn = GetSQLConnection())
            {
                return DataAccessStatic.GetTouchQuoteProducts(oConn, m_eCurrentSchemaVersion);
            }
        }

        public int? GetTouchQuoteProductIdFromWSID(int wsid)
        {
            using (SqlConnection oConn = GetSQLConnection())
            {
                return DataAccessStatic.GetTouchQuoteProductIdFromWSID(oConn, wsid, m_eCurrentSchemaVersion);
            }
        }

        public string GetImportMapping()
        {
            using (SqlConnection oConn = GetSQLConnection())
            {
                return DataAccessStatic.GetImportMapping(oConn, m_eCurrentSchemaVersion);
            }
        }

        public HashSet<int> GetTouchQuoteProductWindowsetFiltering(int productID)
        {
            using (SqlConnection conn = GetSQLConnection())
            {
                return DataAccessStatic.GetTouchQuoteProductWindowsetFiltering(conn, m_eCurrentSchemaVersion, productID);
            }
        }

        public AssessmentTQProduct GetTouchQuoteInfo(int productId)
        {
            using (SqlConnection oConn = GetSQLConnection())
            {
                return DataAccessStatic.GetTouchQuoteInfo(oConn, productId);
            }
        }

        public AssessmentTQProduct GetAssessmentNomenclatureInfo(int NomenclatureID)
        {
            using (var conn = GetSQLConnection())
            {
                return DataAccessStatic.GetAssessmentNomenclatureInfo(NomenclatureID, conn, m_eCurrentSchemaVersion);
            }
        }

        public NomenclatureMappingRuleList GetAllNomenclatureMappingRules(int versionID)
        {
            // Only one version's rules are held at a time. Asking for another version reloads the
            // rules and clears the per-answer dictionary so it gets rebuilt. Asking again for the
            // cached version returns the same list instance without a query.
            if (versionID != m_iCachedMappingRuleVersionID)
            {
                using (var conn = GetSQLConnection())
                {
                    m_oCachedMappingRulesPerAnswer = null;
                    m_oCachedMappingRules = DataAccessStatic.GetAllNomenclatureMappingRules(conn, true, null, versionID, m_eCurrentSchemaVersion);
                    m_iCachedMappingRuleVersionID = versionID;
                }
            }
            return m_oCachedMappingRules;
        }

        public Dictionary<QAPair, NomenclatureMappingRuleList> GetAllNomenclatureMappingRulesPerNomenclatureAnswer(int versionID)
        {
            // The dictionary is rebuilt when the version differs or when a reload cleared it. The
            // call below makes sure the rules match versionID before they are grouped.
            if (versionID != m_iCachedMappingRuleVersionID || m_oCachedMappingRulesPerAnswer == null)
            {
                var rules = GetAllNomenclatureMappingRules(versionID);

                // Groups rules by their NomenclatureAnswer and keeps their order within each
                // group. For example, rules R1(A), R2(B), R3(A) give A: [R1, R3] and B: [R2]. Key
                // matching depends on QAPair equality.
                var newRules = new Dictionary<QAPair, NomenclatureMappingRuleList>();
                foreach (var rule in rules)
                {
                    NomenclatureMappingRuleList ruleList;
                    if (!newRules.TryGetValue(rule.NomenclatureAnswer, out ruleList))
                    {
                        // The assignment inside Add stores the new list in the dictionary and in
                        // ruleList at once, so the rule is added to the stored list.
                        newRules.Add(rule.NomenclatureAnswer, ruleList = new NomenclatureMappingRuleList());
                    }
                    ruleList.Add(rule);
                }
                m_oCachedMappingRulesPerAnswer = newRules;
            }
            return m_oCachedMappingRulesPerAnswer;
        }

        public NomenclatureSearchResultList RunNomenclatureSearch(
            int versionID, 
            QAPairList questionCriteria
            )
        {
            using (var conn = GetSQLConnection())
            {
                int count;
                // Passing false asks for the result list, and the count it returns is not used
                // here. The filtered window-set cache is passed by ref so the helper can fill or
                // replace the instance field.
                var list = DataAccessStatic.RunNomenclatureSearch(conn, true, null, versionID, questionCriteria, false, out count, oClientInfo, 
                    CurrentSchemaVersion, ref m_FilteredWindowSetsCache, CentralizedProductFilterRules, 
                    m_bEnableTranslator, m_oTranslator, m_oCache, m_oCacheSettings);
                // Every result is stamped with the current brand, whatever brand the helper set.
                foreach (var result in list)
                {
                    result.BrandID = CurrentBrandID;
                }
                return list;
            }
        }

        public int RunNomenclatureSearchCount(
            int versionID,
            QAPairList questionCriteria
            )
        {
            using (var conn = GetSQLConnection())
            {
                int count;
                // Passing true asks for the count alone. The returned list is discarded, and only
                // the out count is returned.
                DataAccessStatic.RunNomenclatureSearch(conn, true, null, versionID, questionCriteria, true, out count, 
                    oClientInfo, CurrentSchemaVersion, ref m_FilteredWindowSetsCache, CentralizedProductFilterRules, m_bEnableTranslator, m_oTranslator, m_oCache, m_oCacheSettings);
                return count;
            }
        }

        public int GetNomenclatureVersionID(NomenclatureVersion nomenclatureVersion)
        {
            // A null version maps to ID 0 without touching the database or the cache.
            if (nomenclatureVersion == null)
            {
                return 0;
            }
            // A single-entry cache keyed by NomenclatureBackendName. A different name replaces it,
            // so switching between two versions back and forth queries each time.
            if (m_oCachedNomenclatureVersionID == null || m_oCachedNomenclatureVersionID.Name != nomenclatureVersion.NomenclatureBackendName)
            {
                m_oCachedNomenclatureVersionID = new NameID()
                {
                    Name = nomenclatureVersion.NomenclatureBackendName,
                };
                using (SqlConnection oConn = GetSQLConnection())
                {
                    m_oCachedNomenclatureVersionID.ID = DataAccessStatic.GetNomenclatureVersionID(oConn, true, m_eCurrentSchemaVersion, nomenclatureVersion);
                }
            }
            return m_oCachedNomenclatureVersionID.ID;
        }

        public bool DoesNomenclatureVersionsToWindowSetsContainWSID(int versionID, int wsid)
        {
            using (SqlConnection oConn = GetSQLConnection())
            {
                return DataAccessStatic.DoesNomenclatureVersionsToWindowSetsContainWSID(oConn, true, versionID, wsid);
            }
        }
        public List<string> GetNomenclatureBackendNamesForWindowSet(int wsid)
        {
            // The dictionary is created lazily. Each window set's result is stored for good, and
            // the cached list instance itself is returned, so a caller that changes it also
            // changes what later calls receive.
            if (m_oWindowSetToNomenclatures == null)
            {
                m_oWindowSetToNomenclatures = new Dictionary<int, List<string>>();
            }
            List<string> result;
            if (!m_oWindowSetToNomenclatures.TryGetValue(wsid, out result))
            {
                using (SqlConnection oConn = GetSQLConnection())
                {
                    result = DataAccessStatic.GetNomenclatureBackendNamesForWindowSet(oConn, true, wsid);
                    m_oWindowSetToNomenclatures.Add(wsid, result);
                }
            }
            return result;
        }
        public NomenclatureVersionList GetEffectiveNomenclatureVersions()
        {
            // Loaded once using EffectiveOrCurrentDate as it stands at the first call. Later calls
            // reuse that list even if that date changes.
            if (m_oEffectiveNomenclatureVersions == null)
            {
                using (var conn = GetSQLConnection())
                {
                    m_oEffectiveNomenclatureVersions = DataAccessStatic.GetEffectiveNomenclatureVersions(conn, true, m_eCurrentSchemaVersion,
                        EffectiveOrCurrentDate, false);
                }
            }
            return m_oEffectiveNomenclatureVersions;
        }

        public NomenclatureVersion GetEffectiveNomenclatureVersion(int nomenclatureWSID)
        {
            // Uses the cached effective versions and returns the first one whose WindowSetID
            // matches.
            return GetEffectiveNomenclatureVersions().Find(oItem => oItem.WindowSetID == nomenclatureWSID);
        }

        public Dictionary<int, NomenclatureTreeNodeAnswerGroups> GetTreeNodesToAnswerIDsForVersion(
            string backendName
        )
        {
            using (var conn = GetSQLConnection())
            {
                return DataAccessStatic.GetTreeNodesToAnswerIDsForVersion(backendName, conn, null);
            }
        }

        public bool BrandContainsMappingToNomenclatureVersion(NomenclatureVersion nomenclatureVersion)
        {
            using (var conn = GetSQLConnection())
            {
                return DataAccessStatic.BrandContainsMappingToNomenclatureVersion(nomenclatureVersion, conn, m_eCurrentSchemaVersion, true);
            }
        }

        public List<GpsWindowSetMapping> GetGuidedProductSelectionMappingsForVersion(NomenclatureVersion nomenclatureVersion)
        {
            // Mappings are cached per VersionBackendName, so nomenclatureVersion must not be null.
            // Filtering is applied only at first load, so the cached lists are already filtered
            // and are not refiltered later.
            if (m_oGpsBackendNameToMappingCache == null)
            {
                m_oGpsBackendNameToMappingCache = new Dictionary<string, List<GpsWindowSetMapping>>();
            }
            List<GpsWindowSetMapping> mapping;
            if (!m_oGpsBackendNameToMappingCache.TryGetValue(nomenclatureVersion.VersionBackendName, out mapping))
            {
                using (var conn = GetSQLConnection())
                {
                    mapping = DataAccessStatic.GetGuidedProductSelectionMappingsForVersion(nomenclatureVersion, conn, null, m_eCurrentSchemaVersion);
                }
                // Mappings whose window set appears in GetFilteredWindowSetIDs are removed. Both
                // checks only skip the filtering work when either list is empty.
                if (mapping.Count != 0)
                {
                    var filteredWindowsets = GetFilteredWindowSetIDs();
                    if (filteredWindowsets.Count != 0)
                    {
                        mapping.RemoveAll(x => filteredWindowsets.Contains(x.WindowSetID));
                    }
                }
                m_oGpsBackendNameToMappingCache.Add(nomenclatureVersion.VersionBackendName, mapping);
            }
            return mapping;
        }

        public bool GetMeasurementType(out ManufacturerMeasurementTypes ReturnMeasurementType)
        {
            // The out value is reset to Undefined first, so a false return leaves it Undefined.
            ReturnMeasurementType = ManufacturerMeasurementTypes.Undefined;

            return LoadMeasurementType(ref ReturnMeasurementType);
        }

        public bool LoadMeasurementType(ref ManufacturerMeasurementTypes TargetMeasurementType)
        {
            using (SqlConnection pplusConn = GetSQLConnection())
            {
                return LoadMeasurementType(ref TargetMeasurementType, pplusConn);
            }
        }

        private bool LoadMeasurementType(ref ManufacturerMeasurementTypes targetMeasurementType, SqlConnection pplusConn)
        {
            bool retVal = false;

            using (SqlCommand pdmCmd = pplusConn.CreateCommand())
            {
                // Reads the single MeasurementType setting. The reader asks for one row only, so
                // the loop body runs once when the setting exists and not at all when it is
                // missing.
                pdmCmd.CommandText = "SELECT Name, Value FROM ConfiguratorSettings WHERE Name = N'MeasurementType'";
                using (SqlDataReader pplusReader = pdmCmd.ExecuteReader(CommandBehavior.SingleRow))
                {
                    while (pplusReader.Read())
                    {
                        int value = pplusReader.GetOrdinal("Value");
                        if (value >= 0)
                        {
                            // The setting is stored as text holding an integer, which is parsed
                            // and cast to the enum. For example, "2" becomes
                            // (ManufacturerMeasurementTypes)2. Text that is not numeric throws a
                            // FormatException.
                            targetMeasurementType = (ManufacturerMeasurementTypes)(int.Parse(pplusReader.GetString(value)));
                            retVal = true;
                        }
                    }
                }
            }

            return retVal;
        }

        public bool IsClientInPKClientGrouping(int groupID)
        {
            // Without client info the answer is false, and nothing is cached.
            if (oClientInfo == null)
            {
                return false;
            }

            if (m_oPKClientGroupingCache == null)
            {
                m_oPKClientGroupingCache = new Dictionary<int, bool>();
            }
            bool retVal = false;
            // Each group's answer is cached the first time it is computed, false results included,
            // so later calls for the same group skip the database.
            if (!m_oPKClientGroupingCache.TryGetValue(groupID, out retVal))
            {
                using (var conn = GetSQLConnection())
                {
                    retVal = DataAccessStatic.IsClientInPKClientGrouping(conn, null, groupID, oClientInfo, m_eCurrentSchemaVersion, m_oCache, m_oCacheSettings);
                    m_oPKClientGroupingCache.Add(groupID, retVal);
                }
            }
            return retVal;
        }

        public string LoadConfiguratorSettingsValue(string Key)
        {
            // Values are cached per key, including a null value from the helper, so a missing
            // setting is looked up only once.
            if (m_oConfiguratorSettingsCache == null)
            {
                m_oConfiguratorSettingsCache = new Dictionary<string, string>();
            }

            string value;
            if (!m_oConfiguratorSettingsCache.TryGetValue(Key, out value))
            {
                using (var conn = GetSQLConnection())
                {
                    value = DataAccessStatic.LoadConfiguratorSettingsValue(Key, conn, m_eCurrentSchemaVersion, true, m_bEnableTranslator, m_oTranslator);
                    m_oConfiguratorSettingsCache.Add(Key, value);
                }
            }
            return value;
        }


        /// <summary>
        /// The filter lists are passed through unchanged, and the helper builds and runs the
        /// window-set query.
        /// </summary>
        public List<int> GetWindowSetIDsForTemplateInfo(List<ProductTypes> ProductTypes, List<WindowTypes> Shapes, List<ProductConfigurations> ProductConfigurations, List<ProductTypes> BaseProductTypes, List<int> Series)
        {
            using (SqlConnection conn = GetSQLConnection())
            {
                return DataAccessStatic.GetWindowSetIDsForTemplateInfo(conn, true, m_eCurrentSchemaVersion, ProductTypes, Shapes, ProductConfigurations, BaseProductTypes, Series);
            }
        }

        public List<int> GetWindowSetIDsForPKAttributeRecords(HashSet<WBCProductTypeToPKAttributeRecord> pkAttributes)
        {
            using (SqlConnection conn = GetSQLConnection())
            {
                return DataAccessStatic.GetWindowSetIDsForPKAttributeRecords(conn, true, m_eCurrentSchemaVersion, pkAttributes);
            }
        }

        public string GetPKVendorBackendName(int brandID)
        {
            string result = null;
            // Looks the brand up in the loaded brand list and returns null when no brand has this
            // ID.
            Brand b = m_lBrands.Find(brandID);
            if (b != null)
            {
                result = b.PKVendorBackendName;
            }
            return result;
        }
        #endregion Query methods

        #region Methods
        /// <summary>
        /// Delegates to the Clone overload, passing null.
        /// </summary>
        public object Clone()
        {
            return Clone(null);
        }
        #endregion
        #endregion
    }

    #endregion
}
