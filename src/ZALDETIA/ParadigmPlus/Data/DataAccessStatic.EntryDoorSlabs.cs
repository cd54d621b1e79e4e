/*
 * Reads configurator data through parameterized SQL on a caller-supplied connection. It loads a
 * product list tile together with the window sets and per-question answers linked to it, the
 * attribute table format for each group, a single attribute value, a window set filter built from
 * client groupings and centralized product filter rules, and entry door slab definitions with
 * their glass and answer links. Schema version checks decide which columns, tables and string
 * parameter types are used, and the data provider type decides table hints and whether statements
 * run one by one or as one batch. Cached entry points pass a key and a loader delegate to
 * RunCachedLookup, and the loader runs the uncached query.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;

using Configurator = ZALDETIA.ParadigmPlus;
using System.Linq;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.CentralizedProductFiltering;
using ZALDETIA.CommonLibrary.ProductGroups;

namespace ZALDETIA.ParadigmPlus.Data
{
    internal partial class DataAccessStatic
    {
        /// <summary>
        /// Returns null when no tile with this backend name is linked to the product list.
        /// Otherwise it runs two follow-up queries on the same command to fill the tile's window
        /// set IDs and its question-to-answers map. Both collections stay null when they have no
        /// rows, so callers must check for null as well as empty.
        /// </summary>
        internal static ProductListTile GetProductListTile(IDbConnection pplusConn,
                                                            DataProviderType? localDataProviderType,
                                                            int productListID,
                                                            string productListTileBackendName,
                                                            int currentBrandID,
                                                            string configuratorImagesRelativePath,
                                                            bool enableTranslator,
                                                            Translator translator,
                                                            DBSchemaVersions DBSchemaVersion)
        {
            ProductListTile productListTile = null;

            using (IDbCommand cmd = pplusConn.CreateCommand())
            {
                DBFactory.AddParameterInt32(cmd, "@productListID", productListID);
                // From the AnsitoUnicode schema version onward the backend name is bound as a
                // Unicode string; before that it is bound as an ANSI string. Both use a size of
                // 50.
                if (DBSchemaVersion >= DBSchemaVersions.AnsitoUnicode)
                {
                    DBFactory.AddParameterUnicodeString(cmd, "@productListTileBackendName", productListTileBackendName, 50, false);
                }
                else
                {
                    DBFactory.AddParameterAnsiString(cmd, "@productListTileBackendName", productListTileBackendName, 50, false);
                }

                cmd.CommandText =
                    "SELECT ProductListTiles.ID, " +
                        "ProductListTiles.BackendName, " +
                        "ProductListTiles.DisplayName, " +
                        "ProductListTiles.ImageLocation, " +
                        "ProductListTiles.Header, " +
                        "ProductListTiles.Description, " +
                        "ProductListTiles.InfoLinkURL, " +
                        "ProductListTiles.DisplayOrder " +
                    "FROM ProductListTiles " +
                    "INNER JOIN ProductListTileToProductList " +
                      "ON ProductListTileToProductList.ProductListTileID = ProductListTiles.ID " +
                    "WHERE ProductListTileToProductList.ProductListID = @productListID " +
                        "   AND ProductListTiles.BackendName = @productListTileBackendName ";

                using (IDataReader reader = cmd.ExecuteReader())
                {
                    // Only the first matching row is turned into a tile. Any further rows for the
                    // same list and backend name are ignored.
                    if (reader.Read()) productListTile = GetProductListTileFromReader(reader, currentBrandID, configuratorImagesRelativePath, enableTranslator, translator);
                }

                // The follow-up queries depend on the tile's database ID, so they run only when a
                // tile was found.
                if (productListTile != null)
                {
                    //Get WindowSets to which tile is attached
                    cmd.CommandText = "select tw.WindowSetID from ProductListTilesToWindowSets tw " +
                                        "inner join WindowSets w on tw.WindowSetID = w.WindowSetID " +
                                        "WHERE tw.ProductListTileID = @tileId";
                    // The list ID and backend name parameters are cleared before @tileId is bound.
                    // The @tileId parameter then stays on the command and is reused unchanged by
                    // the answer query below.
                    cmd.Parameters.Clear();
                    DBFactory.AddParameterInt32(cmd, "@tileId", productListTile.Id);

                    using (IDataReader reader = cmd.ExecuteReader())
                    {
                        while(reader.Read())
                        {
                            var windowSetId = reader.GetInt32(0);
                            // The list is created only on the first row, which is why a tile
                            // linked to no window set keeps WindowSetIds as null.
                            if (productListTile.WindowSetIds == null) productListTile.WindowSetIds = new List<int>();
                            productListTile.WindowSetIds.Add(windowSetId);
                        }
                    }
                    
                    //Get tile attached to product list answers (for per answer hotspots)
                    cmd.CommandText = "SELECT ProductListQuestionID, ProductListAnswerID FROM ProductListTileToProductListAnswer WHERE ProductListTileID = @tileId";
                    using (IDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Both columns are turned into Guid values by DBFactory.GetGUID, which
                            // is told the provider type so it can read that provider's raw
                            // representation.
                            var questionID = DBFactory.GetGUID(localDataProviderType, reader[0]);
                            var answerID = DBFactory.GetGUID(localDataProviderType, reader[1]);

                            if (productListTile.ProductListAnswers == null)
                                productListTile.ProductListAnswers = new Dictionary<Guid, HashSet<Guid>>();

                            HashSet<Guid> answerIDs;
                            // Answers are grouped under their question. For example, rows (Q1,A1),
                            // (Q1,A2), (Q2,A1) give {Q1:{A1,A2}, Q2:{A1}}. A repeated pair adds
                            // nothing, because the answers are kept in a HashSet.
                            if(!productListTile.ProductListAnswers.TryGetValue(questionID, out answerIDs))
                            {
                                answerIDs = new HashSet<Guid>();
                                productListTile.ProductListAnswers.Add(questionID, answerIDs);
                            }
                            answerIDs.Add(answerID);
                        }
                    }
                }
            }
            
            return productListTile;
        }

        /// <summary>
        /// Builds a tile from the reader's current row. Every text column goes through Translate,
        /// keyed by the ProductListTiles table, the tile ID as a string and the column name. The
        /// reader must already be positioned on a row.
        /// </summary>
        private static ProductListTile GetProductListTileFromReader(IDataReader reader,
                                                                    int currentBrandID,
                                                                    string configuratorImagesRelativePath,
                                                                    bool enableTranslator,
                                                                    Translator translator)
        {
            int id = Convert.ToInt32(reader["ID"]);
            string stringId = id.ToString();
            string backendName = reader["BackendName"].ToString();

            // DisplayName is not checked for DBNull. A NULL value becomes an empty string through
            // DBNull.ToString before it is translated.
            string displayName = Translate(reader["DisplayName"].ToString(),
                TranslationTables.ProductListTiles, stringId, "DisplayName", enableTranslator, translator);

            // Each nullable text column stays null when the database value is NULL, so Translate
            // is called only for columns that are present.
            string imageLocation = null;
            if (reader["ImageLocation"] != System.DBNull.Value)
                imageLocation = Translate(
                    reader["ImageLocation"].ToString(),
                    TranslationTables.ProductListTiles, stringId, "ImageLocation", enableTranslator, translator);

            string header = null;
            if (reader["Header"] != System.DBNull.Value)
                header = Translate(
                    reader["Header"].ToString(),
                    TranslationTables.ProductListTiles, stringId, "Header", enableTranslator, translator);

            string description = null;
            if (reader["Description"] != System.DBNull.Value)
                description = Translate(
                    reader["Description"].ToString(),
                    TranslationTables.ProductListTiles, stringId, "Description", enableTranslator, translator);

            string infoLinkURL = null;
            if (reader["InfoLinkURL"] != System.DBNull.Value)
                infoLinkURL = Translate(
                    reader["InfoLinkURL"].ToString(),
                    TranslationTables.ProductListTiles, stringId, "InfoLinkURL", enableTranslator, translator);

            // A NULL DisplayOrder falls back to 0.
            int displayOrder = 0;
            if (reader["DisplayOrder"] != System.DBNull.Value) displayOrder = Convert.ToInt32(reader["DisplayOrder"]);

            // BrandId and ConfiguratorImagesRelativePath come from the caller, not from the row.
            return new ProductListTile()
            {
                BrandId = currentBrandID,
                Id = id,
                BackendName = backendName,
                DisplayName = displayName,
                ImageLocation = imageLocation,
                Header = header,
                Description = description,
                InfoLinkURL = infoLinkURL,
                DisplayOrder = displayOrder,
                ConfiguratorImagesRelativePath = configuratorImagesRelativePath,
            };
        }

        /// <summary>
        /// Results are cached per table type. The key is the enum name, for example "Attributes" or
        /// "AttributesPricing", under the AttributeTableFormat cache type. A cache miss runs the
        /// uncached implementation on the given connection.
        /// </summary>
        internal static Dictionary<int, AttributesTableFormat> GetAttributeTableFormats(IDbConnection connection, AttributesTableType attributesTableType, DBSchemaVersions schemaVersion, Configurator.Data.Cache.FENMEROObjectCache cache, DataAccessCacheTimeToLiveSettings cacheSettings)
        {
            return RunCachedLookup(
                cache, cacheSettings, DataAccessCacheTimeToLiveSettings.CacheTypes.AttributeTableFormat, attributesTableType.ToString(),
                () =>
                {
                    return GetAttributeTableFormatsImplementation(connection, attributesTableType, schemaVersion);
                }
            );
        }

        /// <summary>
        /// Maps each group ID to its attribute table format. The dictionary comes back empty when
        /// the schema predates AttributesTableFormat, or when the table type is neither Attributes
        /// nor AttributesPricing, because no SQL text is chosen in that case.
        /// </summary>
        internal static Dictionary<int, AttributesTableFormat> GetAttributeTableFormatsImplementation(IDbConnection connection, AttributesTableType attributesTableType, DBSchemaVersions schemaVersion)
        {
            Dictionary<int, AttributesTableFormat> atf = new Dictionary<int, AttributesTableFormat>();

            if (schemaVersion >= Configurator.DBSchemaVersions.AttributesTableFormat)
            {
                string commandText = string.Empty;

                if (attributesTableType == AttributesTableType.Attributes)
                    commandText = "SELECT GroupID, AttributesFormat FROM AttributesGroup";
                else if (attributesTableType == AttributesTableType.AttributesPricing)
                    commandText = "SELECT GroupID, AttributesFormat FROM AttrPricingGroup";

                if (!string.IsNullOrWhiteSpace(commandText))
                {
                    using (var cmd = connection.CreateCommand())
                    {
                        cmd.CommandText = commandText;
                        using (IDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                int groupId = Convert.ToInt32(reader["GroupID"]);
                                // A NULL AttributesFormat means the wide format. Any other value
                                // is cast straight from its integer.
                                AttributesTableFormat format = AttributesTableFormat.WideAttributes;

                                if (reader["AttributesFormat"] != DBNull.Value)
                                    format = (AttributesTableFormat)Convert.ToInt32(reader["AttributesFormat"]);

                                // Dictionary.Add throws if the same GroupID appears twice in the
                                // group table.
                                atf.Add(groupId, format);
                            }
                        }
                    }
                }
            }            

            return atf;
        }

        /// <summary>
        /// Returns WideAttributes when the group has no entry. This includes every group on schemas
        /// older than AttributesTableFormat, where the map is empty.
        /// </summary>
        internal static AttributesTableFormat GetAttributeTableFormat(IDbConnection connection, AttributesTableType attributesTableType, int groupId, DBSchemaVersions schemaVersion, Configurator.Data.Cache.FENMEROObjectCache cache, DataAccessCacheTimeToLiveSettings cacheSettings)
        {
            AttributesTableFormat tableFormat;
            var tableFormats = GetAttributeTableFormats(connection, attributesTableType, schemaVersion, cache, cacheSettings);

            if (!tableFormats.TryGetValue(groupId, out tableFormat))
                tableFormat = AttributesTableFormat.WideAttributes;

            return tableFormat;
        }

        /// <summary>
        /// Returns the attrvalue of the first matching row, or an empty string when nothing matches
        /// or the value is NULL. A missing provider type selects the SQL Server form, which uses a
        /// NOLOCK hint and requires exact matches on attr2 and attr3.
        /// </summary>
        internal static string LookupAttributesImplementation(IDbConnection connection, DataProviderType? localDataProviderType,
                                                              DBSchemaVersions schemaVersion, string attr1, string attr2, string attr3,
                                                              int groupId, DateTime effectiveDate, Configurator.Data.Cache.FENMEROObjectCache cache, DataAccessCacheTimeToLiveSettings cacheSettings)
        {
            bool noLocalProvider = !localDataProviderType.HasValue;

            string ret = string.Empty;
            using (IDbCommand cmd = connection.CreateCommand())
            {
                // The group's table format is looked up first, through the cache. It decides the
                // table name, the parameter types and whether effective dates apply.
                var attrTableFormat = GetAttributeTableFormat(connection, AttributesTableType.Attributes, groupId, schemaVersion, cache, cacheSettings);

                // {0} is filled with the table name and {1} with the optional table hint by
                // string.Format further down.
                string commandText =
                    "SELECT attrvalue " +
                    "FROM {0} {1} WHERE groupId = @groupId AND attr1 = @attr1 ";
                // With a local provider, an empty or null attr2 also matches stored single-space
                // values. For example, attr2 "" matches rows holding either "" or " ". The same
                // rule is applied to attr3 below.
                if (!noLocalProvider && string.IsNullOrEmpty(attr2))
                {
                    commandText += "AND (attr2 = @attr2 OR attr2 = ' ') ";
                }
                else
                {
                    commandText += "AND attr2 = @attr2 ";
                }
                if (!noLocalProvider && string.IsNullOrEmpty(attr3))
                {
                    commandText += "AND (attr3 = @attr3 OR attr3 = ' ') ";
                }
                else
                {
                    commandText += "AND attr3 = @attr3 ";
                }
                // Date filtering applies only to wide tables on schemas that have effective dates.
                // Rows dated after the lookup date are excluded, and the newest remaining date
                // sorts first, so ExecuteScalar picks it. For example, rows dated day 10 and day
                // 20 looked up on day 15 return the day-10 value.
                if (schemaVersion >= DBSchemaVersions.AttributesEffectiveDates && attrTableFormat == AttributesTableFormat.WideAttributes)
                {
                    commandText += " AND (EffectiveDate <= @effectiveDate or EffectiveDate is null) ";
                    commandText += " ORDER BY EffectiveDate DESC";
                }
                // The hint text is applied only when no local provider type is given.
                string nolockSqlServer = noLocalProvider ? "with (NOLOCK)" : string.Empty;

                string attrTableName;
                if (attrTableFormat == AttributesTableFormat.NormalizedAttributes) attrTableName = "AttributesN";
                else attrTableName = "Attributes";

                commandText = string.Format(commandText, attrTableName, nolockSqlServer);

                cmd.CommandText = commandText;

                cmd.CommandType = System.Data.CommandType.Text;

                DBFactory.AddParameterInt32(cmd, "@groupId", groupId);

                // Normalized tables take Unicode parameters and wide tables take ANSI parameters,
                // each with a size of 254. Null attributes are sent as empty strings so that the
                // parameters are always bound.
                if (attrTableFormat == AttributesTableFormat.NormalizedAttributes)
                {
                    DBFactory.AddParameterUnicodeString(cmd, "@attr1", attr1 ?? string.Empty, 254, false);
                    DBFactory.AddParameterUnicodeString(cmd, "@attr2", attr2 ?? string.Empty, 254, false);
                    DBFactory.AddParameterUnicodeString(cmd, "@attr3", attr3 ?? string.Empty, 254, false);
                }
                else
                {
                    DBFactory.AddParameterAnsiString(cmd, "@attr1", attr1 ?? string.Empty, 254, false);
                    DBFactory.AddParameterAnsiString(cmd, "@attr2", attr2 ?? string.Empty, 254, false);
                    DBFactory.AddParameterAnsiString(cmd, "@attr3", attr3 ?? string.Empty, 254, false);

                    // @effectiveDate is bound only in the wide branch, which is the only case
                    // where the SQL refers to it.
                    if (schemaVersion >= DBSchemaVersions.AttributesEffectiveDates)
                    {
                        DBFactory.AddParameterDate(cmd, "@effectiveDate", effectiveDate);
                    }
                }

                // ExecuteScalar returns the first column of the first row, so with the date
                // ordering above it yields the latest effective value.
                object val = cmd.ExecuteScalar();

                if (val != null && val != DBNull.Value)
                    ret = val.ToString();
            }
            return ret;
        }

        #region CPF Filtering
        private class WindowSetSeries
        {
            public int SeriesID { get; set; }
            public int WindowSetID { get; set; }
        }

        /// <summary>
        /// Treats two entries as equal whenever their SeriesID matches, whatever their WindowSetID.
        /// Any set or Distinct call using this comparer keeps only one entry per series.
        /// </summary>
        private class WindowSetSeriesComparer : IEqualityComparer<WindowSetSeries>
        {
            public bool Equals(WindowSetSeries x, WindowSetSeries y)
            {
                return x.SeriesID.Equals(y.SeriesID);
            }

            public int GetHashCode(WindowSetSeries obj)
            {
                return obj.SeriesID.GetHashCode();
            }
        }

        /// <summary>
        /// Pairs a NormalTreeNode, created with the given ID, with the ID of its parent. The parent
        /// ID is kept outside the node itself.
        /// </summary>
        private class TreeNodeWithParent
        {
            public TreeNodeWithParent(int ID, int ParentID)
            {
                TreeNode = new NormalTreeNode();
                TreeNode.ID = ID;
                this.ParentID = ParentID;
            }

            public NormalTreeNode TreeNode { get; set; }
            public int ParentID { get; set; }
        }

        internal delegate object GetWindowSet(int WSID, bool CheckPKUpdate);

        /// <summary>
        /// Returns an empty set on schemas older than ClientFiltering. Otherwise it starts from the
        /// window sets that pass client-grouping filtering, which applies only if any window set
        /// filters exist, and then applies the rule-set results on top. Those rule results can
        /// still add IDs when no client filters exist.
        /// </summary>
        internal static HashSet<int> GetFilteredWindowsets(IDbConnection connection, DataProviderType? localDataProviderType, ClientInfo client,
                                                           DBSchemaVersions schemaVersion, Configurator.Data.Cache.FENMEROObjectCache cache, DataAccessCacheTimeToLiveSettings cacheSettings,
                                                           CentralizedProductFilterRuleSet cpfRuleSet, params int[] TreeIDs)
        {
            HashSet<int> Results = new HashSet<int>();
            if (schemaVersion >= Configurator.DBSchemaVersions.ClientFiltering)
            {
                List<WindowSetFilter> oWindowSetFilters = LoadFilteredWindowSets(connection, localDataProviderType);
                if (oWindowSetFilters.Count > 0)
                    Results = FilterPKClientGroupingsByClient(connection, localDataProviderType, oWindowSetFilters, client, schemaVersion, cache, cacheSettings);

                foreach (var oSeriesFilter in FilterOutSeriesWindowSeriesByCPFR(connection, localDataProviderType, cpfRuleSet, TreeIDs))
                {
                    // Exclude removes an ID that is present and Include adds one that is absent;
                    // every other combination leaves the set unchanged. For example, {5,7} with
                    // rules {7:Exclude, 9:Include} becomes {5,9}.
                    if (Results.Contains(oSeriesFilter.Key) && oSeriesFilter.Value == FilteringTypes.Exclude)
                        Results.Remove(oSeriesFilter.Key);
                    else if (!Results.Contains(oSeriesFilter.Key) && oSeriesFilter.Value == FilteringTypes.Include)
                        Results.Add(oSeriesFilter.Key);
                }
            }
            return Results;
        }
        #endregion

        #region Door Slab Definitions
        /// <summary>
        /// Returns null, not an empty list, when the parameters are missing, the schema predates
        /// EntryDoorTemplate2, or the call width or call height is not set. Other lookups are
        /// cached under the EntryDoorTemplate type, keyed by the method name joined to
        /// parameters.GetKey().
        /// </summary>
        internal static EntryDoorSlabDefinitionList GetEntryDoorSlabDefinitions(OnDemandConnection connection,
                                                                                DataProviderType? localDataProviderType,
                                                                                DBSchemaVersions schemaVersion,
                                                                                EntryDoorSlabDefinitionLookupParameters parameters,
                                                                                Configurator.Data.Cache.FENMEROObjectCache cache,
                                                                                DataAccessCacheTimeToLiveSettings cacheSettings)
        {
            if (parameters == null)
                return null;

            if (schemaVersion < DBSchemaVersions.EntryDoorTemplate2)
                return null;

            if (parameters.CallWidth == null || parameters.CallHeight == null)
                return null;

            var keyBuilder = string.Join(DataAccessStatic.KeySeparator, "GetEntryDoorSlabDefinitions", parameters.GetKey());
            return RunCachedLookup(
                cache, cacheSettings, DataAccessCacheTimeToLiveSettings.CacheTypes.EntryDoorTemplate, keyBuilder,
                () =>
                {
                    return GetEntryDoorSlabDefinitions(connection, localDataProviderType, schemaVersion, parameters);
                }
            );
        }
        /// <summary>
        /// Builds three statements that share one WHERE clause. The first selects the matching slab
        /// definitions, and the other two select the glass and answer links of those same
        /// definitions. All three results are merged into one list, which is empty when no
        /// definition matches.
        /// </summary>
        private static EntryDoorSlabDefinitionList GetEntryDoorSlabDefinitions(OnDemandConnection connection,
                                                                              DataProviderType? localDataProviderType,
                                                                              DBSchemaVersions schemaVersion,
                                                                              EntryDoorSlabDefinitionLookupParameters parameters)
        {
            EntryDoorSlabDefinitionList results = new EntryDoorSlabDefinitionList();

            StringBuilder slabDefCmdText = new StringBuilder();
            slabDefCmdText.Append("SELECT ID, Name, ImageFileName FROM EntryDoorSlabDefinitions SD");
            slabDefCmdText.AppendWithNoLock(localDataProviderType);
            slabDefCmdText.AppendLine();
            StringBuilder parametersWhereClause = new StringBuilder("WHERE ");
            // Schemas older than AddGroupToEntryDoorTemplates filter on width and height only. The
            // @GroupID parameter is still bound later but is not referenced in that case.
            if (schemaVersion < DBSchemaVersions.AddGroupToEntryDoorTemplates)
            {
                parametersWhereClause.AppendLine("SD.CallWidth = @CallWidthId AND SD.CallHeight = @CallHeightId");
            }
            else
            {
                parametersWhereClause.Append("SD.GroupID = @GroupID");
                parametersWhereClause.Append(" AND SD.CallWidth = @CallWidthId AND SD.CallHeight = @CallHeightId");
            }
            slabDefCmdText.AppendLine(parametersWhereClause.ToString());

            StringBuilder glassCmdText = new StringBuilder("SELECT STG.SlabDefinitionID, STG.GlassQuestionID, STG.GlassAnswerID FROM EntryDoorSlabDefinitionToGlass STG");
            StringBuilder answerCmdText = new StringBuilder("SELECT STA.SlabDefinitionID, STA.QuestionID, STA.AnswerID FROM EntryDoorSlabDefinitionToAnswer STA");

            glassCmdText.AppendWithNoLock(localDataProviderType);
            answerCmdText.AppendWithNoLock(localDataProviderType);

            // The link tables are joined back to EntryDoorSlabDefinitions under the alias SD, so
            // the shared WHERE clause with its SD columns works for them too.
            glassCmdText.AppendLine().Append("INNER JOIN EntryDoorSlabDefinitions SD").AppendWithNoLock(localDataProviderType).AppendLine(" ON SD.ID = STG.SlabDefinitionID");
            glassCmdText.AppendLine(parametersWhereClause.ToString());

            answerCmdText.AppendLine().Append("INNER JOIN EntryDoorSlabDefinitions SD").AppendWithNoLock(localDataProviderType).AppendLine(" ON SD.ID = STA.SlabDefinitionID");
            answerCmdText.AppendLine(parametersWhereClause.ToString());

            using (IDbCommand cmd = connection.Connection.CreateCommand())
            {
                // The parameters are bound once on a single command and serve all three
                // statements, whether those statements run separately or as one batch.
                DBFactory.AddParameterGuid(cmd, "@CallWidthId", parameters.CallWidth.ID, localDataProviderType);
                DBFactory.AddParameterGuid(cmd, "@CallHeightId", parameters.CallHeight.ID, localDataProviderType);
                DBFactory.AddParameterInt32(cmd, "@GroupID", parameters.GroupId);

                // With SQLite the three statements run as separate readers, in the order
                // definitions, glass, answers. The loop and switch only enforce that order.
                if (localDataProviderType == DataProviderType.Sqlite)
                {
                    for (int i = 0; i < 3; i++)
                    {
                        switch (i)
                        {
                            case 0:
                                cmd.CommandText = slabDefCmdText.ToString();
                                using (IDataReader reader = cmd.ExecuteReader())
                                {
                                    EntryDoorSlabDefinitionRead(reader, results, parameters);
                                }
                                break;
                            case 1:
                                cmd.CommandText = glassCmdText.ToString();
                                using (IDataReader reader = cmd.ExecuteReader())
                                {
                                    EntryDoorSlabDefinitionToGlassRead(reader, results, localDataProviderType);
                                }
                                break;
                            case 2:
                                cmd.CommandText = answerCmdText.ToString();
                                using (IDataReader reader = cmd.ExecuteReader())
                                {
                                    EntryDoorSlabDefinitionToAnswerRead(reader, results, localDataProviderType);
                                }
                                break;
                        }
                    }
                }
                else
                {
                    // Other providers get all three statements joined with ";\n" into one command.
                    // The single reader then walks the result sets with NextResult, in the same
                    // order.
                    cmd.CommandText = string.Join(";\n",
                        slabDefCmdText.ToString(),
                        glassCmdText.ToString(),
                        answerCmdText.ToString());
                    using (IDataReader reader = cmd.ExecuteReader())
                    {
                        EntryDoorSlabDefinitionRead(reader, results, parameters);
                        // If a later result set is missing, NextResult returns false and that
                        // reader is skipped. The definitions then keep whatever link lists they
                        // started with.
                        if (reader.NextResult()) EntryDoorSlabDefinitionToGlassRead(reader, results, localDataProviderType);
                        if (reader.NextResult()) EntryDoorSlabDefinitionToAnswerRead(reader, results, localDataProviderType);
                    }
                }
            }

            return results;
        }
        /// <summary>
        /// Adds one definition per row to the results. Each definition is given the Clone() result
        /// of the lookup's call width and call height answers.
        /// </summary>
        private static void EntryDoorSlabDefinitionRead(IDataReader reader, EntryDoorSlabDefinitionList results, EntryDoorSlabDefinitionLookupParameters parameters)
        {
            EntryDoorSlabDefinition newSlabDef = null;
            while (reader.Read())
            {
                newSlabDef = new EntryDoorSlabDefinition()
                {
                    ID = Convert.ToInt32(reader["ID"]),
                    Name = reader["Name"].ToString(),
                    ImageFileName = reader["ImageFileName"].ToString()
                };
                if (parameters.CallWidth != null) newSlabDef.CallWidth = (Answer)parameters.CallWidth.Clone();
                if (parameters.CallHeight != null) newSlabDef.CallHeight = (Answer)parameters.CallHeight.Clone();
                results.Add(newSlabDef);
            }
        }
        /// <summary>
        /// Attaches each glass question/answer row to the definition whose ID matches
        /// SlabDefinitionID. The last match is remembered, so Find runs only when the ID changes
        /// from the previous row. For example, rows for 4, 4, 9 call Find twice. Rows whose ID is
        /// not among the loaded definitions are dropped. This depends on definitions being read
        /// first.
        /// </summary>
        private static void EntryDoorSlabDefinitionToGlassRead(IDataReader reader, EntryDoorSlabDefinitionList results, DataProviderType? localDataProviderType)
        {
            int slabDefId;
            EntryDoorSlabDefinition matchSlabDef = null;
            while (reader.Read())
            {
                slabDefId = Convert.ToInt32(reader["SlabDefinitionID"]);
                if (matchSlabDef == null || matchSlabDef.ID != slabDefId)
                {
                    matchSlabDef = results.Find((item) => { return item.ID == slabDefId; });
                }
                if (matchSlabDef != null)
                {
                    matchSlabDef.GlassQuestionsAnswers.Add(
                        new GenericQuestionToAnswer(DBFactory.GetGUID(localDataProviderType, reader["GlassQuestionID"]),
                                             DBFactory.GetGUID(localDataProviderType, reader["GlassAnswerID"])));
                }
            }
        }
        /// <summary>
        /// Uses the same remembered-match lookup as the glass reader, but adds general
        /// question/answer pairs to QuestionsAnswers instead of glass pairs.
        /// </summary>
        private static void EntryDoorSlabDefinitionToAnswerRead(IDataReader reader, EntryDoorSlabDefinitionList results, DataProviderType? localDataProviderType)
        {
            int slabDefId;
            EntryDoorSlabDefinition matchSlabDef = null;
            while (reader.Read())
            {
                slabDefId = Convert.ToInt32(reader["SlabDefinitionID"]);
                if (matchSlabDef == null || matchSlabDef.ID != slabDefId)
                {
                    matchSlabDef = results.Find((item) => { return item.ID == slabDefId; });
                }
                if (matchSlabDef != null)
                {
                    matchSlabDef.QuestionsAnswers.Add(
                        new GenericQuestionToAnswer(DBFactory.GetGUID(localDataProviderType, reader["QuestionID"]),
                                             DBFactory.GetGUID(localDataProviderType, reader["AnswerID"])));
                }
            }
        }
        #endregion
    }
}
