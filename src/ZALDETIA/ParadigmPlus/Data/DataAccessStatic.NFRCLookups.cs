/*
 * Reads configurator settings, the publish version and NFRC rating lookups from a connection that
 * may be SQL Server or SQLite, and sets default answers on question lists. NFRC ratings flow from
 * a raw field→string map through the cache-first wrapper into the cache-backed method. That method
 * checks NFRCCache, keyed by an NFRCQuestionSet built from the fields, and only on a miss calls
 * GetNFRCRatingsValuesFromDatabase; it then stores the outcome with a classification.
 * GetNFRCLookupDataForRow goes the other way, turning one rating row's identifiers back into
 * readable field values through a generated join query. The table helpers choose their SQL by the
 * connection's runtime type, and several queries run only from a given DBSchemaVersions value
 * upward.
 */
using ZALDETIA.CommonLibrary;
using ZALDETIA.ParadigmPlus;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Data.SqlClient;

namespace ZALDETIA.ParadigmPlus.Data
{
    internal partial class DataAccessStatic
    {
        /// <summary>
        /// Passes one shared flag, taken from appConfig, unchanged to SetDefaultAnswer on every
        /// question in the list, so all questions are handled alike.
        /// </summary>
        internal static void SetDefaultAnswer(QuestionList questions, ParadigmPlusAppConfig appConfig)
        {
            // A null config leaves the flag false rather than throwing.
            bool applyUnanswered = false;
            if (appConfig != null)
                applyUnanswered = appConfig.ApplyUnansweredInsteadOfDefaultAnswer;

            foreach (Question q in questions)
                q.SetDefaultAnswer(applyUnanswered);
        }

        /// <summary>
        /// Group overload: runs the list overload once per group with the same config, so every
        /// question in every group receives the same flag.
        /// </summary>
        internal static void SetDefaultAnswer(QuestionGroupList groups, ParadigmPlusAppConfig appConfig)
        {
            foreach (QuestionGroup qg in groups)
                SetDefaultAnswer(qg.Questions, appConfig);
        }

        /// <summary>
        /// Returns the Value of the ConfiguratorSettings row whose Name equals Key. It returns null
        /// when the schema is older than Sixty, no row matches, or Value is NULL. Only the first
        /// matching row is read. The value is passed through Translate, with the row's ID and the
        /// column name "Value", only when all three conditions hold: EnableTranslator is true, the
        /// schema is SixtyNine or later, and Translator reports the key as translatable.
        /// </summary>
        internal static string LoadConfiguratorSettingsValue(string Key, IDbConnection Connection, DBSchemaVersions SchemaVersion, bool RemoteMode, bool EnableTranslator, Translator Translator)
        {
            string retValue = null;

            if (SchemaVersion >= DBSchemaVersions.Sixty)
            {
                using (IDbCommand command = Connection.CreateCommand())
                {
                    string queryStmt = "SELECT ID,Value FROM ConfiguratorSettings ";

                    // NOLOCK is a SQL Server table hint that reads without waiting on row locks.
                    // It is appended only in remote mode and must sit between the table name and
                    // the WHERE clause, which is why the text is built in this order.
                    if (RemoteMode)
                        queryStmt += "WITH (NOLOCK) ";
                    queryStmt += "WHERE Name = @Key";

                    command.CommandText = queryStmt;

                    IDbDataParameter keyParam = command.CreateParameter();
                    keyParam.ParameterName = "@Key";
                    keyParam.DbType = DbType.String;
                    // A null key is sent as an empty string instead of a null parameter value, so
                    // it simply matches no row unless a setting has an empty name.
                    keyParam.Value = (object)Key ?? string.Empty;
                    command.Parameters.Add(keyParam);

                    using (IDataReader reader = command.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            var valValue = reader["Value"];
                            if (valValue != null && valValue != DBNull.Value)
                            {
                                retValue = valValue.ToString();
                                // Translation
                                if (EnableTranslator && SchemaVersion >= DBSchemaVersions.SixtyNine && Translator.IsTranslatableConfiguratorSetting(Key))
                                {
                                    retValue = Translate(retValue, TranslationTables.ConfiguratorSettings, reader["ID"].ToString(), "Value", EnableTranslator, Translator);
                                }
                            }
                        }
                    }
                }
            }

            return retValue;
        }

        /// <summary>
        /// Returns PublishVersion from PublishInformation, or -1 when the schema is older than
        /// SeventyOne or the table has no rows. Every row is read and each one overwrites the
        /// previous value, so with several rows the last row the reader returns wins.
        /// </summary>
        internal static int GetPublishVersion(DBSchemaVersions schemaVersion, IDbConnection connection)
        {
            int databaseVersion = -1;
            if (schemaVersion >= DBSchemaVersions.SeventyOne)
            {
                using (IDbCommand command = connection.CreateCommand())
                {
                    string queryStmt = "SELECT PublishVersion FROM PublishInformation";
         
                    command.CommandText = queryStmt;
                    using (IDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            databaseVersion = reader.GetInt32(0);
                        }
                    }
                }
            }
            return databaseVersion;
        }

        /// <summary>
        /// Convenience wrapper that returns a single rating as out parameters. It returns true when
        /// at least one matching row was found, whether from the cache or the database.
        /// </summary>
        internal static bool GetNFRCRatingsValuesUsingCacheFirstImplementation(
            OnDemandConnection OnDemandConnection,
            Dictionary<ZALDETIA.CommonLibrary.NFRCFields, string> dFields,
            ZALDETIACacheGeneric<NFRCQuestionSet, Tuple<ZALDETIA.CommonLibrary.NFRCCacheResults, List<ZALDETIA.CommonLibrary.NFRCAnswerValues>>> NFRCCache,
            ref NFRCRatingsDynamicTableColumnMappings NFRCRatingsDynamicTableColumns,
            bool RemoteMode,
            out float UFactor,
            out float CR,
            out float SHGC,
            out float VT,
            out string extraFields,
            out string CPD,
            int pkVersion)
        {
            // Wraps each raw string in an NFRCFieldInfo that carries only Value, the shape the
            // cache-backed lookup and its cache key expect.
            Dictionary<ZALDETIA.CommonLibrary.NFRCFields, ZALDETIA.CommonLibrary.NFRCFieldInfo> normalizedInto = new Dictionary<ZALDETIA.CommonLibrary.NFRCFields, ZALDETIA.CommonLibrary.NFRCFieldInfo>();

            foreach (KeyValuePair<ZALDETIA.CommonLibrary.NFRCFields, string> kvp in dFields)
            {
                ZALDETIA.CommonLibrary.NFRCFieldInfo fieldVal = new ZALDETIA.CommonLibrary.NFRCFieldInfo();
                fieldVal.Value = kvp.Value;
                normalizedInto[kvp.Key] = fieldVal;
            }

            bool ambiguous;
            // A limit of 0 is passed for ambiguous entries, and the ambiguity flag is discarded.
            // This caller therefore never distinguishes a unique match from an ambiguous one.
            List<ZALDETIA.CommonLibrary.NFRCAnswerValues> retVal = GetNFRCRatingsValuesUsingCacheCurrentImplementation(OnDemandConnection, normalizedInto, NFRCCache, ref NFRCRatingsDynamicTableColumns, RemoteMode, 0, out ambiguous, pkVersion);

            bool retFlag = retVal != null && retVal.Count > 0;

            if (retFlag)
            {
                // Only the first row is used, even when the lookup produced several.
                UFactor = retVal[0].UFactor;
                CR = retVal[0].CR;
                SHGC = retVal[0].SHGC;
                VT = retVal[0].VT;
                extraFields = retVal[0].extraFields;
                CPD = retVal[0].CPD;
            }
            else
            {
                // These are the values the out parameters carry whenever false is returned: -1 for
                // every numeric rating and empty strings for the text fields.
                UFactor = -1.0f;
                CR = -1.0f;
                SHGC = -1.0f;
                VT = -1.0f;
                extraFields = String.Empty;
                CPD = String.Empty;
            }

            return retFlag;
        }

        /// <summary>
        /// Returns the NFRC answer rows for a field set, reading NFRCCache first and caching every
        /// database outcome together with a classification. Ambiguous is assigned on every return
        /// path. A null or empty list means no match, and a cached empty outcome is returned again
        /// without querying the database.
        /// </summary>
        internal static List<ZALDETIA.CommonLibrary.NFRCAnswerValues> GetNFRCRatingsValuesUsingCacheCurrentImplementation(
            OnDemandConnection OnDemandConnection,
            Dictionary<ZALDETIA.CommonLibrary.NFRCFields, ZALDETIA.CommonLibrary.NFRCFieldInfo> dFields,
            ZALDETIACacheGeneric<NFRCQuestionSet, Tuple<ZALDETIA.CommonLibrary.NFRCCacheResults, List<ZALDETIA.CommonLibrary.NFRCAnswerValues>>> NFRCCache,
            ref NFRCRatingsDynamicTableColumnMappings NFRCRatingsDynamicTableColumns,
            bool RemoteMode,
            int ReturnAmbiguousEntriesLimit,
            out bool Ambiguous,
            int pkVersion)
        {
            List<ZALDETIA.CommonLibrary.NFRCAnswerValues> retVal = null;

            // Any field whose value is exactly "###Unanswered###" stops the lookup. Ambiguous
            // becomes true and null is returned; the cache and the database are not touched, and
            // nothing is cached for that field set.
            foreach (KeyValuePair<ZALDETIA.CommonLibrary.NFRCFields, ZALDETIA.CommonLibrary.NFRCFieldInfo> kvp in dFields)
            {
                if (!kvp.Equals(default(KeyValuePair<ZALDETIA.CommonLibrary.NFRCFields, ZALDETIA.CommonLibrary.NFRCFieldInfo>))
                    && kvp.Value != null && kvp.Value.Value != null && kvp.Value.Value.Equals("###Unanswered###"))
                {
                    Ambiguous = true;
                    return retVal;
                }
            }

            // Check the internal cache before hitting the database
            NFRCQuestionSet normalizedQ = new NFRCQuestionSet(dFields);
            // On a hit the stored list is returned as it is, which can be null or empty for a
            // cached NoResults entry. Ambiguous is true only for AmbiguousResults; NoResults,
            // UniqueResult and Unknown all fall through to false.
            var checkCache = NFRCCache.GetData(normalizedQ);
            if (checkCache != null)
            {
                switch (checkCache.Item1)
                {
                    case NFRCCacheResults.AmbiguousResults:
                        Ambiguous = true;
                        break;
                    case NFRCCacheResults.UniqueResult:
                    case NFRCCacheResults.Unknown:
                    default:
                        Ambiguous = false;
                        break;
                }

                return checkCache.Item2;
            }

            // Ambiguous is set by the database call and then drives the classification below.
            retVal = GetNFRCRatingsValuesFromDatabase(OnDemandConnection.Connection, dFields, ref NFRCRatingsDynamicTableColumns, RemoteMode, ReturnAmbiguousEntriesLimit, out Ambiguous, pkVersion);
            // Null or empty results are cached as NoResults. Once the list is non-empty, Count >=
            // 1 always holds, so any ambiguous result is cached as AmbiguousResults. A
            // non-ambiguous result is UniqueResult when it has one row or the limit is 0 or less.
            // Unknown is left for a non-ambiguous list of two or more rows with a positive limit;
            // for example, 3 rows, limit 5 and Ambiguous false give Unknown.
            if (retVal == null || retVal.Count == 0)
            {
                NFRCCache.AddData(new Tuple<NFRCCacheResults, List<NFRCAnswerValues>>(NFRCCacheResults.NoResults, retVal), normalizedQ);
            }
            else if (retVal != null && Ambiguous && (retVal.Count >= 1 || ReturnAmbiguousEntriesLimit > 0))
            {
                NFRCCache.AddData(new Tuple<NFRCCacheResults, List<NFRCAnswerValues>>(NFRCCacheResults.AmbiguousResults, retVal), normalizedQ);
            }
            else if (retVal != null && !Ambiguous && (retVal.Count == 1 || ReturnAmbiguousEntriesLimit <= 0))
            {
                NFRCCache.AddData(new Tuple<NFRCCacheResults, List<NFRCAnswerValues>>(NFRCCacheResults.UniqueResult, retVal), normalizedQ);
            }
            else
            {
                NFRCCache.AddData(new Tuple<NFRCCacheResults, List<NFRCAnswerValues>>(NFRCCacheResults.Unknown, retVal), normalizedQ);
            }

            return retVal;
        }

        /// <summary>
        /// Turns one rating row back into readable field values. It selects from NFRCRatingsRelease
        /// or NFRCRatingsStaging, matches the row by six identifiers taken from perfRowData, and
        /// joins lookup tables so stored IDs become display values. The result is empty when
        /// tableMappings is null, the table type is neither release nor staging, or no row matches.
        /// </summary>
        internal static Dictionary<ZALDETIA.CommonLibrary.NFRCFields, string> GetNFRCLookupDataForRow(IDbConnection connection, ZALDETIA.CommonLibrary.NFRCAnswerValues perfRowData, NFRCRatingsDynamicTableColumnMappings tableMappings)
        {
            Dictionary<ZALDETIA.CommonLibrary.NFRCFields, string> retVal = new Dictionary<ZALDETIA.CommonLibrary.NFRCFields, string>();
            string table = String.Empty;

            if (tableMappings != null)
            {
                if (tableMappings.NFRCRatingsTableType == NFRCRatingsTableTypes.NFRCRatingsRelease)
                    table = "NFRCRatingsRelease";
                else if (tableMappings.NFRCRatingsTableType == NFRCRatingsTableTypes.NFRCRatingsStaging)
                    table = "NFRCRatingsStaging";
            }

            // An empty table name skips the query entirely and returns the empty dictionary.
            if (table != String.Empty)
            {
                List<string> columns = new List<string>();
                System.Text.StringBuilder innerJoins = new System.Text.StringBuilder();
                Dictionary<ZALDETIA.CommonLibrary.NFRCFields, string> nameToNormalized = new Dictionary<ZALDETIA.CommonLibrary.NFRCFields, string>();

                // Each mapping pairs a data-table column name (Key) with the field it holds
                // (Value). Every included column is aliased "<Key>Val", and each lookup join is
                // aliased "<Key>Tbl". nameToNormalized.Add throws ArgumentException if two column
                // names map to the same field.
                foreach (KeyValuePair<string, ZALDETIA.CommonLibrary.NFRCFields> kvp in tableMappings.NameToTypeMapping)
                {
                    switch (kvp.Value)
                    {
                        case ZALDETIA.CommonLibrary.NFRCFields.AdditionalFrames:
                        case ZALDETIA.CommonLibrary.NFRCFields.Frame2ndAdd:
                        case ZALDETIA.CommonLibrary.NFRCFields.OtherFrameMat2:
                        case ZALDETIA.CommonLibrary.NFRCFields.OtherFrameMat3:
                        case ZALDETIA.CommonLibrary.NFRCFields.OtherFrameMat4:
                        case ZALDETIA.CommonLibrary.NFRCFields.OtherFrameMat5:
                        case ZALDETIA.CommonLibrary.NFRCFields.OtherFrameMat6:
                            {
                                // The frame-material fields resolve their IDs through one shared
                                // gap-fill lookup table, each under its own join alias.
                                innerJoins.AppendLine(String.Format("LEFT JOIN NFRCRatingsUniqueGapFill {0}Tbl ON {0}Tbl.ID = data.{0}", kvp.Key));
                                columns.Add(String.Format("{0}Tbl.GapFill AS {0}Val", kvp.Key));
                                nameToNormalized.Add(kvp.Value, kvp.Key + "Val");
                                break;
                            }
                        case ZALDETIA.CommonLibrary.NFRCFields.SpacerFoamSealantAdd:
                        case ZALDETIA.CommonLibrary.NFRCFields.CondensationIndicatorAdd:
                        case ZALDETIA.CommonLibrary.NFRCFields.Tested:
                        case ZALDETIA.CommonLibrary.NFRCFields.AdjstToCentralWindow:
                        case ZALDETIA.CommonLibrary.NFRCFields.IsVinyl:
                        case ZALDETIA.CommonLibrary.NFRCFields.IsOperableWindow:
                        case ZALDETIA.CommonLibrary.NFRCFields.IsOperableSkylight:
                            {
                                // These fields resolve through the percentage gap-fill lookup,
                                // returning its GapFillPct column.
                                innerJoins.AppendLine(String.Format("LEFT JOIN NFRCRatingsUniqueGapFillPct {0}Tbl ON {0}Tbl.ID = data.{0}", kvp.Key));
                                columns.Add(String.Format("{0}Tbl.GapFillPct AS {0}Val", kvp.Key));
                                nameToNormalized.Add(kvp.Value, kvp.Key + "Val");
                                break;
                            }
                        case ZALDETIA.CommonLibrary.NFRCFields.Spacer:
                        case ZALDETIA.CommonLibrary.NFRCFields.SpacerFoamSealant:
                        case ZALDETIA.CommonLibrary.NFRCFields.CondensationIndicator:
                        case ZALDETIA.CommonLibrary.NFRCFields.PrimaryProductType:
                        case ZALDETIA.CommonLibrary.NFRCFields.FinalProdDesignAdded:
                        case ZALDETIA.CommonLibrary.NFRCFields.AirFlow:
                        case ZALDETIA.CommonLibrary.NFRCFields.WindLoad:
                        case ZALDETIA.CommonLibrary.NFRCFields.GlazingType:
                        case ZALDETIA.CommonLibrary.NFRCFields.GridType:
                        case ZALDETIA.CommonLibrary.NFRCFields.FrameMaterial:
                            {
                                // For these fields, the joined table and the selected column are
                                // named after the enum member itself. For example, key "Frame"
                                // mapped to FrameMaterial yields "LEFT JOIN
                                // NFRCRatingsUniqueFrameMaterial FrameTbl ON FrameTbl.ID =
                                // data.Frame" and the column "FrameTbl.FrameMaterial AS FrameVal".
                                // Renaming one of these enum members therefore changes the SQL.
                                innerJoins.AppendLine(String.Format("LEFT JOIN NFRCRatingsUnique{1} {0}Tbl ON {0}Tbl.ID = data.{0}", kvp.Key, kvp.Value.ToString()));
                                columns.Add(String.Format("{0}Tbl.{1} AS {0}Val", kvp.Key, kvp.Value.ToString()));
                                nameToNormalized.Add(kvp.Value, kvp.Key + "Val");
                                break;
                            }
                        // Each CPD extra code has its own lookup table and column, numbered to
                        // match the field, so ExtraCode1 through ExtraCode12 follow the same
                        // pattern.
                        case ZALDETIA.CommonLibrary.NFRCFields.CPDExtraCode1:
                            {
                                innerJoins.AppendLine(String.Format("LEFT JOIN NFRCRatingsUniqueExtraCode1 {0}Tbl ON {0}Tbl.ID = data.{0}", kvp.Key));
                                columns.Add(String.Format("{0}Tbl.ExtraCode1 AS {0}Val", kvp.Key));
                                nameToNormalized.Add(kvp.Value, kvp.Key + "Val");
                                break;
                            }
                        case ZALDETIA.CommonLibrary.NFRCFields.CPDExtraCode2:
                            {
                                innerJoins.AppendLine(String.Format("LEFT JOIN NFRCRatingsUniqueExtraCode2 {0}Tbl ON {0}Tbl.ID = data.{0}", kvp.Key));
                                columns.Add(String.Format("{0}Tbl.ExtraCode2 AS {0}Val", kvp.Key));
                                nameToNormalized.Add(kvp.Value, kvp.Key + "Val");
                                break;
                            }
                        case ZALDETIA.CommonLibrary.NFRCFields.CPDExtraCode3:
                            {
                                innerJoins.AppendLine(String.Format("LEFT JOIN NFRCRatingsUniqueExtraCode3 {0}Tbl ON {0}Tbl.ID = data.{0}", kvp.Key));
                                columns.Add(String.Format("{0}Tbl.ExtraCode3 AS {0}Val", kvp.Key));
                                nameToNormalized.Add(kvp.Value, kvp.Key + "Val");
                                break;
                            }
                        case ZALDETIA.CommonLibrary.NFRCFields.CPDExtraCode4:
                            {
                                innerJoins.AppendLine(String.Format("LEFT JOIN NFRCRatingsUniqueExtraCode4 {0}Tbl ON {0}Tbl.ID = data.{0}", kvp.Key));
                                columns.Add(String.Format("{0}Tbl.ExtraCode4 AS {0}Val", kvp.Key));
                                nameToNormalized.Add(kvp.Value, kvp.Key + "Val");
                                break;
                            }
                        case ZALDETIA.CommonLibrary.NFRCFields.CPDExtraCode5:
                            {
                                innerJoins.AppendLine(String.Format("LEFT JOIN NFRCRatingsUniqueExtraCode5 {0}Tbl ON {0}Tbl.ID = data.{0}", kvp.Key));
                                columns.Add(String.Format("{0}Tbl.ExtraCode5 AS {0}Val", kvp.Key));
                                nameToNormalized.Add(kvp.Value, kvp.Key + "Val");
                                break;
                            }
                        case ZALDETIA.CommonLibrary.NFRCFields.CPDExtraCode6:
                            {
                                innerJoins.AppendLine(String.Format("LEFT JOIN NFRCRatingsUniqueExtraCode6 {0}Tbl ON {0}Tbl.ID = data.{0}", kvp.Key));
                                columns.Add(String.Format("{0}Tbl.ExtraCode6 AS {0}Val", kvp.Key));
                                nameToNormalized.Add(kvp.Value, kvp.Key + "Val");
                                break;
                            }
                        case ZALDETIA.CommonLibrary.NFRCFields.CPDExtraCode7:
                            {
                                innerJoins.AppendLine(String.Format("LEFT JOIN NFRCRatingsUniqueExtraCode7 {0}Tbl ON {0}Tbl.ID = data.{0}", kvp.Key));
                                columns.Add(String.Format("{0}Tbl.ExtraCode7 AS {0}Val", kvp.Key));
                                nameToNormalized.Add(kvp.Value, kvp.Key + "Val");
                                break;
                            }
                        case ZALDETIA.CommonLibrary.NFRCFields.CPDExtraCode8:
                            {
                                innerJoins.AppendLine(String.Format("LEFT JOIN NFRCRatingsUniqueExtraCode8 {0}Tbl ON {0}Tbl.ID = data.{0}", kvp.Key));
                                columns.Add(String.Format("{0}Tbl.ExtraCode8 AS {0}Val", kvp.Key));
                                nameToNormalized.Add(kvp.Value, kvp.Key + "Val");
                                break;
                            }
                        case ZALDETIA.CommonLibrary.NFRCFields.CPDExtraCode9:
                            {
                                innerJoins.AppendLine(String.Format("LEFT JOIN NFRCRatingsUniqueExtraCode9 {0}Tbl ON {0}Tbl.ID = data.{0}", kvp.Key));
                                columns.Add(String.Format("{0}Tbl.ExtraCode9 AS {0}Val", kvp.Key));
                                nameToNormalized.Add(kvp.Value, kvp.Key + "Val");
                                break;
                            }
                        case ZALDETIA.CommonLibrary.NFRCFields.CPDExtraCode10:
                            {
                                innerJoins.AppendLine(String.Format("LEFT JOIN NFRCRatingsUniqueExtraCode10 {0}Tbl ON {0}Tbl.ID = data.{0}", kvp.Key));
                                columns.Add(String.Format("{0}Tbl.ExtraCode10 AS {0}Val", kvp.Key));
                                nameToNormalized.Add(kvp.Value, kvp.Key + "Val");
                                break;
                            }
                        case ZALDETIA.CommonLibrary.NFRCFields.CPDExtraCode11:
                            {
                                innerJoins.AppendLine(String.Format("LEFT JOIN NFRCRatingsUniqueExtraCode11 {0}Tbl ON {0}Tbl.ID = data.{0}", kvp.Key));
                                columns.Add(String.Format("{0}Tbl.ExtraCode11 AS {0}Val", kvp.Key));
                                nameToNormalized.Add(kvp.Value, kvp.Key + "Val");
                                break;
                            }
                        case ZALDETIA.CommonLibrary.NFRCFields.CPDExtraCode12:
                            {
                                innerJoins.AppendLine(String.Format("LEFT JOIN NFRCRatingsUniqueExtraCode12 {0}Tbl ON {0}Tbl.ID = data.{0}", kvp.Key));
                                columns.Add(String.Format("{0}Tbl.ExtraCode12 AS {0}Val", kvp.Key));
                                nameToNormalized.Add(kvp.Value, kvp.Key + "Val");
                                break;
                            }
                        // The following fields are skipped.
                        case ZALDETIA.CommonLibrary.NFRCFields.ProductLine:
                        // The fields listed here get no column, no join and no entry in the
                        // returned dictionary.
                        case ZALDETIA.CommonLibrary.NFRCFields.Series:
                        case ZALDETIA.CommonLibrary.NFRCFields.FinalProdDesignIDCode:
                        case ZALDETIA.CommonLibrary.NFRCFields.FixedWithWindow:
                        case ZALDETIA.CommonLibrary.NFRCFields.SASHColorAdd:
                        case ZALDETIA.CommonLibrary.NFRCFields.THERMCthermspacerID:
                        case ZALDETIA.CommonLibrary.NFRCFields.WindowWallWidth:
                        case ZALDETIA.CommonLibrary.NFRCFields.Cavity:
                        case ZALDETIA.CommonLibrary.NFRCFields.NFRCCode:
                        case ZALDETIA.CommonLibrary.NFRCFields.Width:
                        case ZALDETIA.CommonLibrary.NFRCFields.Height:
                            {
                                break;
                            }
                        default:
                            {
                                // Any other mapped field is read directly from the data table,
                                // without a join, under the same "<Key>Val" alias.
                                columns.Add(String.Format("{0} AS {0}Val", kvp.Key));
                                nameToNormalized.Add(kvp.Value, kvp.Key + "Val");
                                break;
                            }
                    }
                }

                string tableStatement = String.Format("FROM {0} data", table);
                // All six identifiers must match. The embedded line breaks and spaces only format
                // the SQL text.
                string whereStatement = "WHERE CPDManufacturerIdentifierID = @ManfId AND\r\n" +
                                       "                                       CPDIACodeID = @IACode AND\r\n" +
                                       "                                       CPDProductLineNumber = @ProdLineNumber AND\r\n" +
                                       "                                       CPDProductNumber = @ProdNumber AND\r\n" +
                                       "                                       CPDProductIndex = @ProdIndex AND\r\n" +
                                       "                                       GRPID = @GroupId";

                // The query is assembled as: column list, FROM with the alias "data", the joins,
                // then WHERE. The joins refer to "data.", so they must come after the FROM line.
                System.Text.StringBuilder garbSql = new System.Text.StringBuilder("SELECT ");
                garbSql.AppendLine(String.Join(", ", columns.ToArray()));
                garbSql.AppendLine(tableStatement);
                garbSql.AppendLine(innerJoins.ToString());
                garbSql.AppendLine(whereStatement);

                using (IDbCommand command = connection.CreateCommand())
                {
                    command.CommandText = garbSql.ToString();

                    // These parameters set no DbType, so the provider infers each one from the
                    // runtime type of the value.
                    IDbDataParameter piParam = command.CreateParameter();
                    piParam.ParameterName = "@ManfId";
                    piParam.Value = perfRowData.CPDManufacturerID;
                    command.Parameters.Add(piParam);

                    piParam = command.CreateParameter();
                    piParam.ParameterName = "@IACode";
                    piParam.Value = perfRowData.CPDIACodeID;
                    command.Parameters.Add(piParam);

                    piParam = command.CreateParameter();
                    piParam.ParameterName = "@ProdLineNumber";
                    piParam.Value = perfRowData.CPDProductLineNumber;
                    command.Parameters.Add(piParam);

                    piParam = command.CreateParameter();
                    piParam.ParameterName = "@ProdNumber";
                    piParam.Value = perfRowData.CPDProductNumber;
                    command.Parameters.Add(piParam);

                    piParam = command.CreateParameter();
                    piParam.ParameterName = "@ProdIndex";
                    piParam.Value = perfRowData.CPDProductIndex;
                    command.Parameters.Add(piParam);

                    piParam = command.CreateParameter();
                    piParam.ParameterName = "@GroupId";
                    piParam.Value = perfRowData.GRPID;
                    command.Parameters.Add(piParam);

                    using (IDataReader reader = command.ExecuteReader())
                    {
                        // Only the first matching row is read; if no row matches, the dictionary
                        // stays empty.
                        if (reader.Read())
                        {
                            foreach (var kvpDataResult in nameToNormalized)
                            {
                                string columnName = kvpDataResult.Value;

                                // A NULL, including one from a LEFT JOIN that found no lookup row,
                                // becomes an empty string. Every included field therefore appears
                                // in the result once a row is found.
                                if (reader[columnName] != DBNull.Value)
                                {
                                    string normalized = reader[columnName].ToString();
                                    // Because every alias is the key plus "Val", the DECVal test
                                    // below matches column names ending in "DEC", ignoring case.
                                    double dOut;

                                    // DEC columns hold their values scaled by 100000000.
                                    if (columnName.EndsWith("DECVal", StringComparison.OrdinalIgnoreCase) &&
                                        Double.TryParse(normalized, out dOut))
                                    {
                                        // Example: a stored 25000000 is divided by 100000000 and
                                        // returned as 0.25. Values that do not parse as a double
                                        // are returned unchanged through the branch below.
                                        retVal.Add(kvpDataResult.Key, (dOut / 100000000).ToString());
                                    }
                                    else
                                    {
                                        retVal.Add(kvpDataResult.Key, normalized);
                                    }
                                }
                                else
                                {
                                    retVal.Add(kvpDataResult.Key, string.Empty);
                                }
                            }
                        }
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Returns true when a table with the given name exists. Only SqlConnection and
        /// SQLiteConnection are recognised; any other connection type throws before a command is
        /// created.
        /// </summary>
        internal static bool DoesTableExist(IDbConnection connection, string TableName)
        {
            string chkTableExist = String.Empty;

            if (connection is SqlConnection)
                chkTableExist = "SELECT 1 FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = @TableName";
            else if (connection is SQLiteConnection)
                chkTableExist = "SELECT 1 FROM sqlite_master WHERE type = 'table' AND name = @TableName";
            else
                throw new Exception("Invalid database type");

            using (IDbCommand command = connection.CreateCommand())
            {
                command.CommandText = chkTableExist;

                IDbDataParameter piParam = command.CreateParameter();
                piParam.ParameterName = "@TableName";
                piParam.DbType = DbType.String;
                piParam.Value = TableName;
                command.Parameters.Add(piParam);

                object result = command.ExecuteScalar();
                // ExecuteScalar returns null when no row matches, so a missing table yields false
                // instead of an exception.
                return result != null && result != DBNull.Value && Convert.ToInt32(result) == 1;
            }
        }

        /// <summary>
        /// Returns true when the table holds at least one row. The name is wrapped in square
        /// brackets with any "]" doubled, as bracket quoting requires. SQLite also accepts
        /// bracket-quoted names, so only the row-limiting syntax differs: LIMIT for SQLite, TOP for
        /// every other connection type. A null name becomes an empty name.
        /// </summary>
        internal static bool TableHasData(IDbConnection connection, string TableName)
        {
            using (IDbCommand command = connection.CreateCommand())
            {
                string tableExistsCmd;
                string quotedName = (TableName ?? String.Empty).Replace("]", "]]");

                if (connection is SQLiteConnection)
                    tableExistsCmd = "SELECT 1 FROM [" + quotedName + "] LIMIT 1";
                else
                    tableExistsCmd = "SELECT TOP 1 1 FROM [" + quotedName + "]";

                command.CommandText = tableExistsCmd;

                IDbDataParameter piParam = command.CreateParameter();
                piParam.ParameterName = "@TableName";
                piParam.DbType = DbType.String;
                piParam.Value = TableName;
                command.Parameters.Add(piParam);

                object result = command.ExecuteScalar();
                // An empty table gives no row, so ExecuteScalar returns null and the result is
                // false.
                return result != null && result != DBNull.Value && Convert.ToInt32(result) == 1;
            }
        }

        internal static IEnumerable<string> GetTableColumns(IDbConnection connection, string TableName)
        {
            bool IsSQLServer = false;
            bool IsSQLite = false;

            string chkColumnExist = String.Empty;

            if (connection is SqlConnection)
            {
                chkColumnExist = "SELECT COLUMN_NAME FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = @TableName";
                IsSQLServer = true;
            }
            else if (connection is SQLiteConnection)
            {
                chkColumnExist = "pragma table_info('" + (TableName ?? String.Empty).Replace("'", "''") + "')";
                IsSQLite = true;
            }
            else
                throw new Exception("Invalid database type");

            using (IDbCommand oCommand = connection.CreateCommand())
            {
                oCommand.CommandText = chkColumnExist;

                if (IsSQLServer)
                {
                    IDbDataParameter oParam = oCommand.CreateParameter();
                    oParam.ParameterName = "@TableName";
                    oParam.DbType = DbType.String;
                    oParam.Value = TableName;
                    oCommand.Parameters.Add(oParam);
                }

                using (IDataReader oReader = oCommand.ExecuteReader())
                {
                    while (oReader.Read())
                    {
                        object ob = null;

                        // On SQL Server, COLUMN_NAME is the only selected column. table_info
                        // returns several columns per row, and the one named "name" holds the
                        // column name.
                        if (IsSQLServer)
                            ob = oReader[0];
                        else if (IsSQLite)
                            ob = oReader["name"];

                        yield return ob.ToString();
                    }
                }
            }
        }
    }
}
