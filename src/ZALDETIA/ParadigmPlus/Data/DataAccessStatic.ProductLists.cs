/*
 * Reads product catalogue setup from the database through an open connection supplied by the
 * caller. This covers door models with their presets and size ranges, series images and series
 * families, attribute and filtering tables, and product lists with their questions, answers and
 * tiles. Each method creates its own commands and readers and disposes them before it returns,
 * then builds plain in-memory objects. Display text goes through Translate with a table, a record
 * key and a field name. Most methods check the schema version first and return an empty or default
 * result when that version lacks the table or column they need. Where one query's rows belong to
 * another query's objects, the first pass fills a dictionary keyed by id, and later passes look
 * rows up in it and drop any row whose parent was not loaded.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ZALDETIA.CommonLibrary;
using ZALDETIA.ParadigmPlus.Data.Cache;
using ZALDETIA.ParadigmPlus.DoorModels;

namespace ZALDETIA.ParadigmPlus.Data
{
    internal partial class DataAccessStatic
    {
        /// <summary>
        /// Returns null when the schema predates door models or when no row matches the backend
        /// name. Presets are loaded only when loadPresets is true and the model row has a non-null
        /// PresetListID above zero. Otherwise Presets is left as the DoorModel initializer leaves
        /// it.
        /// </summary>
        internal static DoorModel GetDoorModel(IDbConnection connection, DataProviderType? providerType, DBSchemaVersions schemaVersion, string backendName, bool loadPresets, bool enableTranslator, Translator translator)
        {
            //only v95+ supports the DoorModels table
            if (schemaVersion < DBSchemaVersions.Version95)
                return null;

            // presetListId stays 0 unless a model row is found, so the preset branch below can
            // only run with a non-null model.
            DoorModel model = null;
            int presetListId = 0;
            using (IDbCommand cmd = connection.CreateCommand())
            {
                // From schema 102 the backend name is bound as a Unicode string and before that as
                // an ANSI string, so the bound type follows the schema version; the length of 50
                // is the same in both cases.
                if (schemaVersion >= DBSchemaVersions.Version102)
                {
                    DBFactory.AddParameterUnicodeString(cmd, "@BackendName", backendName, 50, true); //this is the length of BackendName in the table        
                }
                else
                {
                    DBFactory.AddParameterAnsiString(cmd, "@BackendName", backendName, 50, true); //this is the length of BackendName in the table        
                }

                cmd.CommandText = "select ID, DisplayName, PresetListID from DoorModels where BackendName = @BackendName";
                using (IDataReader reader = cmd.ExecuteReader())
                {
                    // Only the first matching row is read, so any further rows with the same
                    // backend name are ignored.
                    if (reader.Read())
                    {
                        model = new DoorModel()
                        {
                            ID = reader.GetInt32(0),
                            DisplayName = reader.GetString(1),
                            BackendName = backendName,
                        };
                        // The translation key is the model id as text, so ID 12 looks up "12" with
                        // field DisplayName. The stored name is read first so that it can be
                        // passed in as the text to translate.
                        model.DisplayName = Translate(model.DisplayName, TranslationTables.DoorModel, model.ID.ToString(), "DisplayName", enableTranslator, translator);
                        if (!reader.IsDBNull(2))
                            presetListId = reader.GetInt32(2);
                    }
                }
            }

            if (loadPresets && presetListId > 0)
            {
                model.Presets = new DoorModelPresetList();
                // presetLookup indexes presets by id so the range query below, whose rows carry a
                // PresetID, can attach each range to its preset without a search. Dictionary.Add
                // throws if the preset query yields the same id twice.
                Dictionary<int, DoorModelPreset> presetLookup = new Dictionary<int, DoorModelPreset>();
                using (IDbCommand cmd = connection.CreateCommand())
                {
                    DBFactory.AddParameterInt32(cmd, "@PresetListID", presetListId);
                    // Each preset row joins its question and its answer through inner joins, so a
                    // preset missing either is not returned. The sub-unit path comes through a
                    // left join, so a missing path reads as null.
                    cmd.CommandText = @"
select p.ID, p.SortOrder, p.IsCommonQuestion, su.DelimitedPath
, q.QuestionLevel, q.QuestionGroupBackendName, q.QuestionBackendName, a.AnswerValue
from ((Presets p
inner join PresetQuestions q on p.PresetQuestionID = q.ID)
inner join PresetAnswers a on p.PresetAnswerID = a.ID)
left join PresetSubUnitPaths su on p.SubUnitPathID = su.ID
where p.PresetListID = @PresetListID
";
                    using (IDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // A stored path such as "A|B" becomes the array ["A", "B"], and a null
                            // path stays null rather than becoming an empty array. The enum
                            // columns go through Convert.ToInt32, so the cast accepts whatever
                            // numeric column type the provider returns.
                            DoorModelPreset preset = new DoorModelPreset()
                            {
                                ID = reader.GetInt32(0),
                                SortOrder = reader.GetInt32(1),
                                IsCommonQuestion = reader.GetBoolean(2),
                                SubUnitPath = reader.IsDBNull(3) ? null : reader.GetString(3).Split(new char[] { '|' }),
                                Level = (PresetQuestionLevels)Convert.ToInt32(reader[4]),
                                QuestionGroupBackendName = reader.IsDBNull(5) ? null : reader.GetString(5),
                                QuestionBackendName = reader.GetString(6),
                                AnswerValue = reader.GetString(7),
                            };
                            presetLookup.Add(preset.ID, preset);
                            // The same preset object goes into the model's list, in query order,
                            // and into the lookup, so ranges attached through the lookup later
                            // also show up in the list.
                            model.Presets.Add(preset);
                        }
                    }
                }

                //set the ranges for the presets
                using (IDbCommand cmd = connection.CreateCommand())
                {
                    // Ranges are selected by door model rather than by preset list, and the lookup
                    // below decides which of them belong to a loaded preset.
                    DBFactory.AddParameterInt32(cmd, "@DoorModelID", model.ID);
                    cmd.CommandText = @"
select r.PresetID, r.RangeDimension
, r.LowerBound, r.UpperBound, r.IncludeLowerBound, r.IncludeUpperBound
, r.AnswerCalculation, a.AnswerValue, r.OffsetValue
from DoorModelPresetRanges r
left join PresetAnswers a on r.PresetAnswerID = a.ID
where r.DoorModelID = @DoorModelID
";
                    using (IDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            int presetId = reader.GetInt32(0);
                            // A null lower or upper bound becomes float.MinValue or
                            // float.MaxValue, which leaves the range open on that side. For
                            // example, bounds (null, 48) read as everything up to 48, and
                            // IncludeUpperBound decides whether 48 itself is inside. A null fixed
                            // answer stays null and a null offset becomes 0.
                            DoorModelPresetRange range = new DoorModelPresetRange()
                            {
                                Dimension = (DoorModelDimensions)Convert.ToInt32(reader[1]),
                                LowerBound = reader.IsDBNull(2) ? float.MinValue : reader.GetFloat(2),
                                UpperBound = reader.IsDBNull(3) ? float.MaxValue : reader.GetFloat(3),
                                IncludeLowerBound = reader.GetBoolean(4),
                                IncludeUpperBound = reader.GetBoolean(5),
                                AnswerCalculation = (DoorModelAnswerCalculations)Convert.ToInt32(reader[6]),
                                AnswerFixedValue = reader.IsDBNull(7) ? null : reader.GetString(7),
                                AnswerOffset = reader.IsDBNull(8) ? 0F : reader.GetFloat(8),
                            };

                            DoorModelPreset preset;
                            // Ranges whose PresetID was not loaded above are skipped. SizeRanges
                            // is created on a preset's first range, so presets without ranges keep
                            // a null SizeRanges.
                            if (presetLookup.TryGetValue(presetId, out preset))
                            {
                                if (preset.SizeRanges == null)
                                    preset.SizeRanges = new DoorModelPresetRangeList();
                                preset.SizeRanges.Add(range);
                            }
                        }
                    }
                }

                //the answers end up being out of order because of the way the child collection tables are formed
                //now that we're back here, we'll just sort it again
                model.Presets.Sort((x, y) => x.SortOrder.CompareTo(y.SortOrder));
            }

            return model;
        }

        /// <summary>
        /// Finds the series template image for a window set, returning its image path and setting
        /// iSeriesID to the template id. Both keep their defaults of an empty string and 0 when the
        /// schema is older than 83 or no template matches. A null ImageLocation leaves the string
        /// empty while the id is still set.
        /// </summary>
        internal static string GetSeriesImage(IDbConnection Connection, int WSID, out int iSeriesID, DBSchemaVersions SchemaVersion)
        {
            string str = string.Empty;
            iSeriesID = 0;
            if (SchemaVersion >= DBSchemaVersions.Version83)
            {
                string strSQL = "SELECT ID, ImageLocation FROM Templates";
                // The subquery maps the window set to its series id, and the outer query keeps
                // only templates of type 1 that have that id.
                strSQL += " WHERE Type = @Type AND ID = (SELECT seriesID FROM WindowSets WHERE WindowSetID = @WSID)";

                using (IDbCommand cmd = Connection.CreateCommand())
                {
                    cmd.CommandText = strSQL;
                    IDbDataParameter param = cmd.CreateParameter();
                    param.DbType = DbType.Int32;
                    param.ParameterName = "WSID";
                    param.Value = WSID;
                    cmd.Parameters.Add(param);

                    IDbDataParameter param2 = cmd.CreateParameter();
                    param2.DbType = DbType.Int32;
                    param2.ParameterName = "Type";
                    param2.Value = 1;
                    // Type is inserted at position 0 although it is created second, so the
                    // collection lists Type before WSID, the order in which they appear in the
                    // SQL. Providers that bind parameters by position rely on this order.
                    cmd.Parameters.Insert(0, param2);

                    using (IDataReader reader = cmd.ExecuteReader())
                    {
                        // If several rows come back, each one overwrites the outputs, so the last
                        // row read wins; the image string changes only when that row's
                        // ImageLocation is not null.
                        while (reader.Read())
                        {
                            iSeriesID = Convert.ToInt32(reader["ID"]);
                            if (reader["ImageLocation"] != DBNull.Value)
                            {
                                str = reader["ImageLocation"].ToString();
                            }
                        }
                    }
                }
            }
            return str;
        }

        /// <summary>
        /// Returns every series-family template keyed by id, or an empty dictionary before schema
        /// 89. The query sorts by display name, but a Dictionary does not promise to keep that
        /// order when enumerated.
        /// </summary>
        internal static Dictionary<int, Template> GetSeriesFamilyCache(IDbConnection connection, DBSchemaVersions schemaVersion, bool enableTranslator, Translator translator)
        {

            Dictionary<int, Template> seriesFamilies = new Dictionary<int, Template>();

            if (schemaVersion < DBSchemaVersions.Version89) { return seriesFamilies; }

            using (IDbCommand String = connection.CreateCommand())
            {
                string sqlStatement = "SELECT ID, DisplayName, ImageLocation, BackendName FROM Templates WHERE Type = @Type ORDER BY DisplayName";
                String.CommandText = sqlStatement;

                IDbDataParameter param = String.CreateParameter();
                param.DbType = DbType.Int32;
                param.ParameterName = "Type";
                param.Value = (int)RecordTypes.RTTseriesFamily;

                String.Parameters.Add(param);

                using (IDataReader reader = String.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        Template temp = new Template();
                        temp.ID = Convert.ToInt32(reader["ID"]);

                        // ImagePath is assigned only when ImageLocation is not null; otherwise it
                        // keeps the value a new Template starts with.
                        if (!Convert.IsDBNull(reader["ImageLocation"]))
                        {
                            temp.ImagePath = reader["ImageLocation"].ToString();
                        }

                        // Template translations are keyed by record type and id joined with an
                        // underscore. Id 7, for example, gives the numeric value of
                        // RTTseriesFamily followed by "_7", so templates of different types that
                        // share an id get separate entries.
                        temp.DisplayName = Translate(reader["DisplayName"].ToString(), TranslationTables.Template, string.Format("{0}_{1}", (int)RecordTypes.RTTseriesFamily, temp.ID), "DisplayName", enableTranslator, translator);
                        temp.BackendName = reader["BackendName"].ToString();

                        // A repeated id keeps the first row read and drops the later one instead
                        // of throwing.
                        if (!seriesFamilies.ContainsKey(temp.ID))
                        {
                            seriesFamilies.Add(temp.ID, temp);
                        }
                    }
                }
            }

            return seriesFamilies;
        }

        /// <summary>
        /// Returns the series family of the window set's series. It returns 0 when the schema is
        /// older than 89, when no mapping row exists or when SeriesFamilyID is null. Only the first
        /// row is used, so a series mapped to several families yields whichever family the database
        /// returns first.
        /// </summary>
        internal static int GetSeriesFamilyIDForWindowSet(IDbConnection connection, DBSchemaVersions schemaVersion, int windowsetID)
        {
            //only v89+ supports SeriesFamily template type
            int seriesFamilyId = 0;
            if (schemaVersion >= DBSchemaVersions.Version89)
            {
                using (IDbCommand String = connection.CreateCommand())
                {
                    string sqlStatement = "SELECT SeriesFamilyID FROM SeriesToSeriesFamily INNER JOIN Windowsets ON Windowsets.SeriesID = SeriesToSeriesFamily.SeriesID WHERE WindowsetID = @WindowsetID";
                    String.CommandText = sqlStatement;
                    IDbDataParameter param = String.CreateParameter();
                    param.DbType = DbType.Int32;
                    param.ParameterName = "@WindowsetID";
                    param.Value = windowsetID;
                    String.Parameters.Add(param);

                    using (IDataReader reader = String.ExecuteReader())
                    {
                        if (reader.Read() && !Convert.IsDBNull(reader["SeriesFamilyID"]))
                        {
                            seriesFamilyId = Convert.ToInt32(reader["SeriesFamilyID"]);
                        }
                    }
                }
            }

            return seriesFamilyId;
        }

        /// <summary>
        /// Returns one string array per attribute row of the group. Attr1, Attr2 and Attr3 may each
        /// hold several values separated by "||". These are interleaved position by position,
        /// AttrValue is appended, and then empty strings and "-" are removed.
        /// GetAttributeTableFormat, given the cache and its settings, decides whether the rows come
        /// from AttributesN or Attributes.
        /// </summary>
        internal static string[][] LookupQAFilteringTable(IDbConnection pplusConn, int groupID, DBSchemaVersions schemaVersion, FENMEROObjectCache cache, DataAccessCacheTimeToLiveSettings cacheSettings)
        {
            List<string[]> retVal = new List<string[]>();
            string[] seperator = new string[] { "||" };
            AttributesTableFormat format = GetAttributeTableFormat(pplusConn, AttributesTableType.Full, groupID, schemaVersion, cache: cache, cacheSettings: cacheSettings);
            // The {0} placeholder receives one of the two fixed table names below, while the group
            // id is bound as a parameter.
            string commandText = "SELECT Attr1, Attr2, Attr3, AttrValue FROM {0} WHERE GroupID = @GroupID";

            using (IDbCommand command = pplusConn.CreateCommand())
            {
                // Get records
                if (format == AttributesTableFormat.AttributesN)
                    commandText = String.Format(commandText, "AttributesN");
                else
                    commandText = String.Format(commandText, "Attributes");

                command.CommandText = commandText;
                DBFactory.AddParameterInt32(command, "@GroupID", groupID);

                using (IDataReader dataReader = command.ExecuteReader())
                {
                    while (dataReader.Read())
                    {
                        List<string> row = new List<string>();
                        // A null column reads as an empty string through ToString. Splitting an
                        // empty string yields one empty element, which the final filter removes.
                        string[] attributes1 = dataReader["Attr1"].ToString().Split(seperator, StringSplitOptions.None);
                        string[] attributes2 = dataReader["Attr2"].ToString().Split(seperator, StringSplitOptions.None);
                        string[] attributes3 = dataReader["Attr3"].ToString().Split(seperator, StringSplitOptions.None);
                        // Attr1 sets the number of positions, so any values in Attr2 or Attr3 past
                        // Attr1's count are dropped. Example: Attr1 "A||B", Attr2 "C", Attr3 ""
                        // and AttrValue "V" build [A, C, "", B, V], which the filter turns into
                        // [A, C, B, V].
                        for (int x = 0; x < attributes1.Length; x++)
                        {
                            row.Add(attributes1[x]);
                            if (x < attributes2.Length)
                                row.Add(attributes2[x]);
                            if (x < attributes3.Length)
                                row.Add(attributes3[x]);
                        }
                        row.Add(dataReader["AttrValue"].ToString());
                        // The filter runs after the row is built, so an empty or "-" entry shifts
                        // the later values left. Positions in the result therefore do not line up
                        // with fixed columns.
                        retVal.Add(row.Where(val => val != String.Empty && val != "-").ToArray());
                    }
                }
            }

            return retVal.ToArray();
        }

        /// <summary>
        /// Reads every attribute record of a group as FullAttributeRecord objects built from the
        /// raw, unsplit column text. The effective-date condition applies only to the Attributes
        /// table, where it keeps rows with no date or with a date on or before effectiveDate. For
        /// AttributesN every row of the group is returned and effectiveDate is not bound.
        /// </summary>
        internal static List<FullAttributeRecord> GetAttributeRecords(IDbConnection pplusConn, int groupID, DateTime effectiveDate, DBSchemaVersions schemaVersion, FENMEROObjectCache cache, DataAccessCacheTimeToLiveSettings cacheSettings)
        {
            List<FullAttributeRecord> retVal = new List<FullAttributeRecord>();
            AttributesTableFormat format = GetAttributeTableFormat(pplusConn, AttributesTableType.Full, groupID, schemaVersion, cache: cache, cacheSettings: cacheSettings);
            string commandText = "SELECT Attr1, Attr2, Attr3, AttrValue FROM {0} WHERE GroupID = @groupId ";

            using (IDbCommand command = pplusConn.CreateCommand())
            {
                // @groupId is added before @effectiveDate, which is the order the names appear in
                // the SQL.
                DBFactory.AddParameterInt32(command, "@groupId", groupID);
                // Get records
                if (format == AttributesTableFormat.AttributesN)
                    commandText = String.Format(commandText, "AttributesN");
                else
                {
                    commandText = String.Format(commandText, "Attributes");
                    // The base statement ends with a space, so the appended condition reads "...
                    // GroupID = @groupId AND (...)".
                    commandText += "AND (EffectiveDate <= @effectiveDate OR EffectiveDate IS NULL)";
                    DBFactory.AddParameterDate(command, "@effectiveDate", effectiveDate);
                }

                command.CommandText = commandText;

                using (IDataReader dataReader = command.ExecuteReader())
                {
                    while (dataReader.Read())
                    {
                        FullAttributeRecord rr = new FullAttributeRecord(groupID, dataReader["Attr1"].ToString(), dataReader["Attr2"].ToString(), dataReader["Attr3"].ToString(), dataReader["AttrValue"].ToString());
                        retVal.Add(rr);
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Works like GetAttributeRecords but also keeps only rows whose Attr1 equals attr1. A null
        /// attr1 is sent as an empty string instead of a database null.
        /// </summary>
        internal static List<FullAttributeRecord> LookupAttributesByAttr1(IDbConnection pplusConn, int groupId, string attr1, DateTime effectiveDate, DBSchemaVersions schemaVersion, FENMEROObjectCache cache, DataAccessCacheTimeToLiveSettings cacheSettings)
        {
            List<FullAttributeRecord> retVal = new List<FullAttributeRecord>();
            AttributesTableFormat format = GetAttributeTableFormat(pplusConn, AttributesTableType.Full, groupId, schemaVersion, cache: cache, cacheSettings: cacheSettings);
            string commandText = "SELECT Attr1, Attr2, Attr3, AttrValue FROM {0} WHERE GroupID = @groupId AND Attr1 = @attr1 ";

            using (IDbCommand command = pplusConn.CreateCommand())
            {
                // Get records
                if (format == AttributesTableFormat.AttributesN)
                    commandText = String.Format(commandText, "AttributesN");
                else
                {
                    commandText = String.Format(commandText, "Attributes");
                    commandText += "AND (EffectiveDate <= @effectiveDate OR EffectiveDate IS NULL)";
                }

                command.CommandText = commandText;

                // Parameters are added in the order group id, attr1, effective date, which follows
                // the SQL. AttributesN takes attr1 as Unicode and Attributes takes it as ANSI,
                // both with length 254. Only the Attributes form gets the date parameter, because
                // only its statement uses one.
                DBFactory.AddParameterInt32(command, "@groupId", groupId);
                if (format == AttributesTableFormat.AttributesN)
                    DBFactory.AddParameterUnicodeString(command, "@attr1", attr1 ?? String.Empty, 254, false);
                else
                {
                    DBFactory.AddParameterAnsiString(command, "@attr1", attr1 ?? String.Empty, 254, false);
                    DBFactory.AddParameterDate(command, "@effectiveDate", effectiveDate);
                }

                using (IDataReader dataReader = command.ExecuteReader())
                {
                    while (dataReader.Read())
                    {
                        FullAttributeRecord rr = new FullAttributeRecord(groupId, dataReader["Attr1"].ToString(), dataReader["Attr2"].ToString(), dataReader["Attr3"].ToString(), dataReader["AttrValue"].ToString());
                        retVal.Add(rr);
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Gets the filtering data for a group, arranged by column instead of by row.
        /// </summary>
        internal static List<List<string>> LookupQAFilteringTableLegacy(IDbConnection pplusConn, int groupID, DBSchemaVersions schemaVersion, FENMEROObjectCache cache, DataAccessCacheTimeToLiveSettings cacheSettings)
        {
            // The longest row's length sets the column count. Because rows are filtered, a row
            // shorter than a column index contributes no entry to that column.
            string[][] limitedQAFilterRecords = LookupQAFilteringTable(pplusConn, groupID, schemaVersion, cache, cacheSettings);

            // A table with no rows returns an empty list, which also avoids calling Max on an
            // empty sequence, since Max throws in that case.
            if (limitedQAFilterRecords.Length > 0)
            {
                int columnCount = limitedQAFilterRecords.Max(r => r.Length);
                List<List<string>> limitedRecordsListRet = new List<List<string>>(columnCount);

                for (int ii = 0; ii < columnCount; ii++)
                {
                    // For rows [A, B, V] and [C, W], columnCount is 3 and the columns come out as
                    // [A, C], [B, W] and [V]. ToList runs inside each iteration, so each column is
                    // built with that iteration's value of ii.
                    limitedRecordsListRet.Add(limitedQAFilterRecords.Where(qq => ii < qq.Length).Select(qq => qq[ii]).ToList());
                }

                return limitedRecordsListRet;
            }
            else
                return new List<List<string>>();
        }

        // * * * * * * * * * * * * * * * * * * * * * * * * * * * * * *
        // ProductListInfo
        // * * * * * * * * * * * * * * * * * * * * * * * * * * * * * *
        internal static List<ProductListInfo> GetProductLists(
            IDbConnection pplusConn,
            int currentBrandID,
            bool enableTranslator,
            Translator translator,
            string configuratorImagesRelativePath,
            DBSchemaVersions schemaVersion)
        {
            // Returns every product list from schema 95 on and an empty list before it. The query
            // has no brand filter, so currentBrandID and the images path are simply copied onto
            // each entry.
            var retval = new List<ProductListInfo>();
            if (schemaVersion >= DBSchemaVersions.Version95)
            {
                using (var cmd = pplusConn.CreateCommand())
                {
                    cmd.CommandText = "SELECT ID, BackendName, DisplayName, TileMergeMethod, Description, ImageLocation ";
                    // DisplayOrder and GroupName exist from schema 104. The same version check
                    // below guards reading ordinals 6 and 7, so the two checks must stay in step.
                    if (schemaVersion >= DBSchemaVersions.Version104)
                    {
                        cmd.CommandText += ",DisplayOrder, GroupName ";
                    }
                    cmd.CommandText += "FROM ProductLists";

                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            var productListID = reader.GetInt32(0);
                            // A null Description or ImageLocation becomes an empty string, which
                            // is still passed to Translate with the list id as key.
                            var description = string.Empty;
                            if (!reader.IsDBNull(4))
                                description = reader.GetString(4);

                            var imageLocation = string.Empty;
                            if (!reader.IsDBNull(5))
                                imageLocation = reader.GetString(5);
                            var displayOrder = 0;
                            var groupName = string.Empty;
                            if (schemaVersion >= DBSchemaVersions.Version104)
                            {
                                if (!reader.IsDBNull(6))
                                    displayOrder = reader.GetInt32(6);

                                // A null group name stays empty and is not passed to Translate.
                                // displayOrder stays 0 when the column is null or the schema
                                // predates it.
                                if (!reader.IsDBNull(7))
                                    groupName = Translate(reader.GetString(7), TranslationTables.ProductList, productListID.ToString(), "GroupName", enableTranslator, translator);
                            }
                            // BackendName is used untranslated. TileMergeMethod is converted to
                            // int and then to byte before the enum cast.
                            retval.Add(
                                new ProductListInfo()
                                {
                                    BrandId = currentBrandID,
                                    ID = productListID,
                                    BackendName = reader.GetString(1),
                                    DisplayName = Translate(reader.GetString(2), TranslationTables.ProductList, productListID.ToString(), "DisplayName", enableTranslator, translator),
                                    TileMergeMethod = (ProductListTileMergeMethods)(byte)Convert.ToInt32(reader[3]),
                                    Description = Translate(description, TranslationTables.ProductList, productListID.ToString(), "Description", enableTranslator, translator),
                                    ImageLocation = Translate(imageLocation, TranslationTables.ProductList, productListID.ToString(), "ImageLocation", enableTranslator, translator),
                                    ConfiguratorImagesRelativePath = configuratorImagesRelativePath,
                                    DisplayOrder = displayOrder,
                                    GroupName = groupName
                                }
                            );
                        }
                    }
                }
            }
            return retval;
        }

        // * * * * * * * * * * * * * * * * * * * * * * * * * * * * * *
        // ProductListQuestion
        // * * * * * * * * * * * * * * * * * * * * * * * * * * * * * *
        internal static QuestionList GetProductListQuestions(
            IDbConnection pplusConn,
            DataProviderType? localDataProviderType,
            int productListID,
            bool enableTranslator,
            Translator translator)
        {
            // Builds the product list's questions in QuestionOrder and attaches their answers. Two
            // queries share one command and its @ProductListID parameter: the first loads the
            // distinct questions and the second loads answers and adds each one to its question.
            var retval = new QuestionList();

            using (var cmd = pplusConn.CreateCommand())
            {
                DBFactory.AddParameterInt32(cmd, "@ProductListID", productListID);

                // DISTINCT is needed because the join table holds one row per question and answer
                // pair, so a question with three answers would otherwise come back three times.
                cmd.CommandText = @"
                            select distinct q.QuestionID, q.DisplayName, q.BackendName, q.QuestionOrder, q.InfoLinkURL, q.HelpText 
                            from ProductListQuestionsToAnswers qa
                            inner join ProductListQuestions q on qa.QuestionID = q.QuestionID
                            where qa.ProductListID = @ProductListID
                            order by q.QuestionOrder";

                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // GetGUID receives the provider type so it can convert the raw id value
                        // for that provider, and the Guid's text then serves as the translation
                        // key. QuestionType is set to Simple for every product-list question.
                        var questionId = DBFactory.GetGUID(localDataProviderType, reader[0]);
                        var question = new Question()
                        {
                            QuestionID = questionId,
                            DisplayName = Translate(reader.GetString(1), TranslationTables.ProductListQuestion, questionId.ToString(), "DisplayName", enableTranslator, translator),
                            BackendName = reader.GetString(2),
                            QuestionOrder = reader.GetInt32(3),
                            QuestionType = QuestionTypes.Simple
                        };
                        // Optional fields are set only when the column is not null, and the
                        // question's HelpText is stored as MarketingText.
                        if (!reader.IsDBNull(4))
                            question.InfoLinkURL = Translate(reader.GetString(4), TranslationTables.ProductListTile, questionId.ToString(), "InfoLinkURL", enableTranslator, translator);
                        if (!reader.IsDBNull(5))
                            question.MarketingText = Translate(reader.GetString(5), TranslationTables.ProductListQuestion, questionId.ToString(), "HelpText", enableTranslator, translator);
                        retval.Add(question);
                    }
                }

                // The command keeps its parameter, so only the text is replaced. Answers are
                // ordered by AnswerOrder across the whole list, so each question receives its own
                // answers in that order.
                cmd.CommandText = @"
                            select qa.QuestionID, a.AnswerID, a.DisplayName, a.BackendName, a.AnswerOrder, a.InfoLinkURL, a.HelpText, a.HelpImage
                            from ProductListQuestionsToAnswers qa
                            inner join ProductListAnswers a on a.AnswerID  = qa.AnswerID
                            where qa.ProductListID = @ProductListID
                            order by a.AnswerOrder
                            ";

                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // The question is found by id through the QuestionList indexer, and rows
                        // for which the indexer gives null are skipped.
                        var question = retval[DBFactory.GetGUID(localDataProviderType, reader[0])];
                        if (question == null)
                            continue;

                        var answerId = DBFactory.GetGUID(localDataProviderType, reader[1]);
                        var answer = new Answer()
                        {
                            ID = answerId,
                            DisplayName = Translate(reader.GetString(2), TranslationTables.ProductListAnswer, answerId.ToString(), "DisplayName", enableTranslator, translator),
                            BackendName = reader.GetString(3),
                            Order = reader.GetInt32(4),
                        };
                        if (!reader.IsDBNull(5))
                            answer.InfoLinkURL = Translate(reader.GetString(5), TranslationTables.ProductListTile, answerId.ToString(), "InfoLinkURL", enableTranslator, translator);
                        // An answer's HelpText becomes HoverText, while the same column on a
                        // question became MarketingText.
                        if (!reader.IsDBNull(6))
                            answer.HoverText = Translate(reader.GetString(6), TranslationTables.ProductListAnswer, answerId.ToString(), "HelpText", enableTranslator, translator);
                        if (!reader.IsDBNull(7))
                            answer.HelpImage = Translate(reader.GetString(7), TranslationTables.ProductListAnswer, answerId.ToString(), "HelpImage", enableTranslator, translator);

                        // Each row creates a new Answer, so an answer linked to two questions of
                        // this list ends up as a separate object under each question.
                        question.Answers.Add(answer);
                    }
                }
            }

            return retval;
        }

        // * * * * * * * * * * * * * * * * * * * * * * * * * * * * * *
        // ProductListTiles
        // * * * * * * * * * * * * * * * * * * * * * * * * * * * * * *
        internal static List<ProductListTile> GetProductListTiles(
            IDbConnection pplusConn,
            DataProviderType? localDataProviderType,
            int productListID,
            int currentBrandID,
            string configuratorImagesRelativePath,
            bool enableTranslator,
            Translator translator)
        {
            // Loads the tiles linked to a product list, then attaches their window set ids and
            // their question-to-answer sets, and finally keeps only the tiles that received both.
            var retval = new List<ProductListTile>();
            ProductListTile productListTile;
            // productListTilesByIDs lets the two later queries, which are not limited to this
            // product list, attach rows only to tiles loaded by the first query; rows for any
            // other tile are ignored.
            var productListTilesByIDs = new Dictionary<int, ProductListTile>();

            using (var cmd = pplusConn.CreateCommand())
            {
                DBFactory.AddParameterInt32(cmd, "@ProductListID", productListID);
                cmd.CommandText = "SELECT t.ID, t.BackendName, t.DisplayName, t.ImageLocation, t.Header, t.Description, t.InfoLinkURL, t.DisplayOrder FROM ProductListTiles t INNER JOIN ProductListTileToProductList tl ON tl.ProductListTileID = t.ID WHERE tl.ProductListID = @productListID ";
                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // GetProductListTileFromReader builds the tile from the current row using
                        // the brand, image path and translation settings. Dictionary.Add throws if
                        // the join returns the same tile id twice.
                        productListTile = GetProductListTileFromReader(reader, currentBrandID, configuratorImagesRelativePath, enableTranslator, translator);
                        retval.Add(productListTile);
                        productListTilesByIDs.Add(productListTile.Id, productListTile);
                    }
                }

                // The inner join with WindowSets keeps only mappings whose window set exists, and
                // a tile's id list is created on its first mapping.
                cmd.CommandText = "select tw.ProductListTileID, tw.WindowSetID from ProductListTilesToWindowSets tw inner join WindowSets w on tw.WindowSetID = w.WindowSetID";
                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var windowsetID = reader.GetInt32(1);
                        if (productListTilesByIDs.TryGetValue(reader.GetInt32(0), out productListTile))
                        {
                            if (productListTile.WindowSetIds == null)
                                productListTile.WindowSetIds = new List<int>();
                            productListTile.WindowSetIds.Add(windowsetID);
                        }
                    }
                }

                // Answers are grouped per question in a HashSet, so a repeated tile, question and
                // answer triple is stored only once. Example: rows (T, Q1, A1), (T, Q1, A2) and
                // (T, Q1, A1) give tile T the entry Q1 -> {A1, A2}.
                cmd.CommandText = "SELECT ProductListTileID, ProductListQuestionID, ProductListAnswerID FROM ProductListTileToProductListAnswer ";
                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        if (productListTilesByIDs.TryGetValue(reader.GetInt32(0), out productListTile))
                        {
                            var questionID = DBFactory.GetGUID(localDataProviderType, reader[1]);
                            var answerID = DBFactory.GetGUID(localDataProviderType, reader[2]);
                            if (productListTile.ProductListAnswers == null)
                                productListTile.ProductListAnswers = new Dictionary<Guid, HashSet<Guid>>();

                            HashSet<Guid> answerSet;
                            if (!productListTile.ProductListAnswers.TryGetValue(questionID, out answerSet))
                            {
                                answerSet = new HashSet<Guid>();
                                productListTile.ProductListAnswers.Add(questionID, answerSet);
                            }

                            answerSet.Add(answerID);
                        }
                    }
                }
            }

            // Tiles without window sets or answers are removed from the result
            retval.RemoveAll(x => x.WindowSetIds
                == null || x.WindowSetIds.Count == 0 || x.ProductListAnswers
                == null || x.ProductListAnswers.Count == 0);

            return retval;
        }
    }
}
