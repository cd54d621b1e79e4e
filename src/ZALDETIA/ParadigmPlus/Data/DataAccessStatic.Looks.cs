/*
 * Loads look, award, window set and step set definitions from the Paradigm-Plus data definition
 * database through parameterised SQL on a caller-supplied connection, which no method here opens
 * or closes. LoadLook reads one look row, then calls LoadBaseLooks and LoadRatios; both call
 * LoadRatios or LoadRatioValues for child rows. Each method first copies its reader's rows into
 * lists and disposes the reader before running the child queries, so only one reader is open on
 * the shared connection at a time. Looks and base looks are built by the optional library object's
 * factory methods, with the data layer's own classes used when it gives nothing. The other methods
 * each run a single query: awards, a window set matched on five attributes, the lowest step set
 * ID, step set names, and one step set with its steps and questions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using ZALDETIA.CommonLibrary.NameValue;

namespace ZALDETIA.ParadigmPlus.Data
{
    /// <summary>
    /// Provides shared functionality for data access tasks.
    /// </summary>
    internal partial class DataAccessStatic
    {
        #region Looks
        /// <summary>
        /// Gets the look associated with the specified layout answer
        /// </summary>
        /// <param name="layoutAnswerID">Globally unique identifier of the layout answer</param>
        /// <param name="ppConn">Paradigm-Plus (Data Definition) connection object</param>
        /// <returns>Look associated with the specified layout answer</returns>
        public static ALook<ABaseLook, IStandardSizeRecommendation, IStandardSizeRecommendationAward, IStandardSizeRecommendationCollection> LoadLook(Guid layoutAnswerID, IDbConnection ppConn, AVSALibrary libraryObject)
        {
            
            // -1 marks that no look row was found. It decides, at both checks further down,
            // whether child data is loaded and whether anything is returned. The other locals keep
            // these defaults in that case.
            int lookID = -1;
            LookConfigurations lookConfiguration = LookConfigurations.Ordinary;
            float? minWidth = null;
            float? maxWidth = null;
            float? minHeight = null;
            float? maxHeight = null;
            List<ABaseLook> baseLooks = null;
            // baseLooks and possibleRatios stay null unless a look row is found.
            List<Ratio> possibleRatios = null;

            StringBuilder sbLook = new StringBuilder();
            // There is no ORDER BY and only the first row is read, so if one layout answer maps to
            // several looks, the database's row order decides which look is loaded.
            sbLook.AppendLine("SELECT L.LookID, L.LookConfiguration, L.MinWidth, L.MaxWidth, L.MinHeight, L.MaxHeight");
            sbLook.AppendLine("FROM Looks L");
            sbLook.AppendLine("INNER JOIN WSLayoutAnswersToLooks WSLATL ON L.LookID = WSLATL.LookID");
            sbLook.AppendLine("WHERE WSLATL.LayoutAnswerID = @LayoutAnswerID");
            using (IDbCommand cmdLook = ppConn.CreateCommand())
            {
                cmdLook.CommandText = sbLook.ToString();
                IDbDataParameter parameterLayoutAnswerID = cmdLook.CreateParameter();
                parameterLayoutAnswerID.DbType = DbType.Guid;
                parameterLayoutAnswerID.ParameterName = "LayoutAnswerID";
                parameterLayoutAnswerID.Value = layoutAnswerID;
                cmdLook.Parameters.Add(parameterLayoutAnswerID);

                using (IDataReader readerLook = cmdLook.ExecuteReader())
                {
                    if (readerLook.Read())
                    {
                        // The integer is cast straight to the enum, so a stored value with no
                        // matching LookConfigurations member passes through without error.
                        lookID = Convert.ToInt32(readerLook["LookID"]);
                        lookConfiguration = (LookConfigurations)Convert.ToInt32(readerLook["LookConfiguration"]);
                        
                        // Each of the four size bounds is read on its own; a NULL column leaves
                        // that bound null rather than zero.
                        if (readerLook["MinWidth"] != DBNull.Value)
                        {
                            minWidth = Convert.ToSingle(readerLook["MinWidth"]);
                        }

                        if (readerLook["MaxWidth"] != DBNull.Value)
                        {
                            maxWidth = Convert.ToSingle(readerLook["MaxWidth"]);
                        }

                        if (readerLook["MinHeight"] != DBNull.Value)
                        {
                            minHeight = Convert.ToSingle(readerLook["MinHeight"]);
                        }

                        if (readerLook["MaxHeight"] != DBNull.Value)
                        {
                            maxHeight = Convert.ToSingle(readerLook["MaxHeight"]);
                        }
                    }
                }
               
                // The child loads run after the look reader's using block has disposed it, because
                // they issue their own commands on the same connection.
                if (lookID != -1)
                {
                    baseLooks = LoadBaseLooks(lookID, ppConn, libraryObject);
                    // false selects the LooksToRatios mapping table, so these are the ratios tied
                    // to the look itself rather than to one of its base looks.
                    possibleRatios = LoadRatios(lookID, false, ppConn);
                }
            }
            // When no row matched, the parameter object is not built and the method returns null.
            if (lookID != -1) 
            {
                // If no parameter object, return an instance of the class in the data access layer.
                var parameters = new ConstructLookParameters
                {
                    LookId = lookID,
                    Configuration = lookConfiguration,
                    MinWidth = minWidth,
                    MaxWidth = maxWidth,
                    MinHeight = minHeight,
                    MaxHeight = maxHeight,
                    BaseLooks = baseLooks,
                    PossibleRatios = possibleRatios
                };
                // The fallback also applies when a library object is present but its ConstructLook
                // returns null. The same parameter object is passed to whichever class is built.
                return libraryObject?.ConstructLook(parameters) ?? new Look(parameters);
            }
            // Callers must handle null, which means the layout answer has no mapped look.
            return null;
        }

        /// <summary>
        /// Load the available base looks for this look based on a DB query.
        /// </summary>
        /// <param name="lookID">ID of this look</param>
        /// <param name="ppConn">DB connection object</param>
        /// <returns>List of the base looks associated with this look.</returns>
        private static List<ABaseLook> LoadBaseLooks(int lookID, IDbConnection ppConn, AVSALibrary libraryObject)
        {
            
            // The result is never null; a look with no mapped base looks gives an empty list.
            List<ABaseLook> baseLooks = new List<ABaseLook>();
            StringBuilder sbBaseLook = new StringBuilder();
            // BaseLookNumber comes from the mapping table, not from BaseLooks, so one base look
            // can have a different position in each look that uses it.
            sbBaseLook.AppendLine("SELECT BL.BaseLookID, BL.Name, BL.NumberWindows, BL.NumberDivisions, BL.LookConfiguration, LTBL.BaseLookNumber");
            sbBaseLook.AppendLine("FROM BaseLooks BL");
            sbBaseLook.AppendLine("INNER JOIN LooksToBaseLooks LTBL ON BL.BaseLookID = LTBL.BaseLookID");
            sbBaseLook.AppendLine("WHERE LTBL.LookID = @LookID");
            using (IDbCommand cmdBaseLook = ppConn.CreateCommand())
            {
                cmdBaseLook.CommandText = sbBaseLook.ToString();
                IDbDataParameter parameterLookID = cmdBaseLook.CreateParameter();
                parameterLookID.DbType = DbType.Int32;
                parameterLookID.ParameterName = "LookID";
                parameterLookID.Value = lookID;
                cmdBaseLook.Parameters.Add(parameterLookID);

                // These lists are parallel: index i in each holds a column of the same row. The
                // rows are buffered so the reader can be closed before LoadRatios runs its query
                // for each base look.
                List<int> baseLookIDs = new List<int>();
                List<string> baseLookNames = new List<string>();
                List<int> numberOfWindows = new List<int>();
                List<int> numberOfDivisions = new List<int>();
                List<LookConfigurations> baseLookConfigurations = new List<LookConfigurations>();
                List<int> baseLookNumbers = new List<int>();

                using (IDataReader readerBaseLook = cmdBaseLook.ExecuteReader())
                {
                    while (readerBaseLook.Read())
                    {
                        baseLookIDs.Add(Convert.ToInt32(readerBaseLook["BaseLookID"]));
                        baseLookNames.Add(readerBaseLook["Name"].ToString());
                        numberOfWindows.Add(Convert.ToInt32(readerBaseLook["NumberWindows"]));
                        numberOfDivisions.Add(Convert.ToInt32(readerBaseLook["NumberDivisions"]));
                        // As in LoadLook, the configuration integer is cast to the enum without
                        // range checking.
                        baseLookConfigurations.Add((LookConfigurations)Convert.ToInt32(readerBaseLook["LookConfiguration"]));
                        baseLookNumbers.Add(Convert.ToInt32(readerBaseLook["BaseLookNumber"]));
                    }
                }
                // baseLookNumbers gives the order that the base looks were added to the look in Paradigm Plus Design Wizard.
                // This section makes sure the base looks are added to the look in that order.
                // Order is important as it effects the way that unit add directions are assigned to the units.
                Dictionary<int, ABaseLook> foundBaseLooks = new Dictionary<int, ABaseLook>();
                // Each base look costs one ratio query, and each of its ratio rows costs one more
                // query for values. A look with 3 base looks of 2 ratio rows each therefore runs 3
                // + 6 queries here.
                for (int i = 0; i < baseLookIDs.Count; i++)
                {
                    // true makes LoadRatios join through BaseLookToRatios and treat the ID as a
                    // base look ID.
                    List<Ratio> possibleRatiosTmp = LoadRatios(baseLookIDs[i], true, ppConn);
                    var parameters = new ConstructBaseLookParameters
                    {
                        BaseLookId = baseLookIDs[i],
                        UnitCount = numberOfWindows[i],
                        Name = baseLookNames[i],
                        Configuration = baseLookConfigurations[i],
                        PossibleRatios = possibleRatiosTmp
                    };
                    // As for looks, a null library object or a null result from ConstructBaseLook
                    // falls back to the data layer's BaseLook.
                    ABaseLook bl = libraryObject?.ConstructBaseLook(parameters) ?? new BaseLook(parameters);
                    // Dictionary.Add throws ArgumentException if two base looks in the same look
                    // share a BaseLookNumber.
                    foundBaseLooks.Add(baseLookNumbers[i], bl);
                }
                // The numbers need not be contiguous; only their relative order matters. Rows read
                // with numbers 3, 1 and 7 come out in the order 1, 3, 7.
                List<int> baseLookNumbersGenerated = foundBaseLooks.Keys.ToList();
                baseLookNumbersGenerated.Sort();
                foreach (int baseLookNumGen in baseLookNumbersGenerated)
                {
                    baseLooks.Add(foundBaseLooks[baseLookNumGen]);
                }
            }
            // The list holds the base looks in ascending BaseLookNumber order.
            return baseLooks;
        }

        /// <summary>
        /// Load the available ratio combinations associated with this entity based on a DB Query.
        /// </summary>
        /// <param name="lookID">Look ID or base Look ID, depending on the next parameter</param>
        /// <param name="isBaseLook">Is the parent entity a base look (yes = true)</param>
        /// <param name="ppConn">DB Connection object</param>
        /// <returns>List with each available ratio combination with the parent entity.</returns>
        private static List<Ratio> LoadRatios(int lookID, bool isBaseLook, IDbConnection ppConn)
        {
            // The result is never null; an entity with no ratio rows gives an empty list.
            List<Ratio> ratios = new List<Ratio>();
            StringBuilder sbRatio = new StringBuilder();
            // The inner join on WSDimensionAnswersToRatios yields one row per ratio and dimension
            // answer pair. A ratio linked to two answers therefore becomes two Ratio objects, and
            // a ratio linked to none is left out.
            sbRatio.AppendLine("SELECT R.RatioID, R.Name as RatioName, R.RatioConfiguration, R.RatioTypeID, WSDATR.DimensionID, WSDATR.AnswerID");
            sbRatio.AppendLine("FROM Ratios R");
            sbRatio.AppendLine("INNER JOIN WSDimensionAnswersToRatios WSDATR ON R.RatioID = WSDATR.RatioID");
            // Both branches use the same @LookID placeholder, so the single parameter added below
            // serves either table.
            if (isBaseLook)
            {
                sbRatio.AppendLine("INNER JOIN BaseLookToRatios BLTR ON R.RatioID = BLTR.RatioID");
                sbRatio.AppendLine("WHERE BLTR.BaseLookID = @LookID");
            }
            else
            {
                sbRatio.AppendLine("INNER JOIN LooksToRatios LTR ON R.RatioID = LTR.RatioID");
                sbRatio.AppendLine("WHERE LTR.LookID = @LookID");
            }

            // Parallel lists, one entry per result row at the same index, buffered so the reader
            // is closed before LoadRatioValues queries the same connection.
            List<int> ratioIDs = new List<int>();
            List<string> ratioName = new List<string>();
            List<LookConfigurations> ratioConfigurations = new List<LookConfigurations>();
            List<RatioTypes> ratioTypes = new List<RatioTypes>();
            List<Guid> ratioDimensionIDs = new List<Guid>();
            List<Guid> ratioDimensionAnswerIDs = new List<Guid>();

            using (IDbCommand cmdRatio = ppConn.CreateCommand())
            {
                cmdRatio.CommandText = sbRatio.ToString();
                IDbDataParameter parameterLookID = cmdRatio.CreateParameter();
                parameterLookID.DbType = DbType.Int32;
                parameterLookID.ParameterName = "LookID";
                parameterLookID.Value = lookID;
                cmdRatio.Parameters.Add(parameterLookID);

                using (IDataReader readerRatio = cmdRatio.ExecuteReader())
                {
                    while (readerRatio.Read())
                    {
                        ratioIDs.Add(Convert.ToInt32(readerRatio["RatioID"]));
                        ratioName.Add(readerRatio["RatioName"].ToString());
                        ratioTypes.Add((RatioTypes)Convert.ToInt32(readerRatio["RatioTypeID"]));
                        ratioConfigurations.Add((LookConfigurations)Convert.ToInt32(readerRatio["RatioConfiguration"]));
                        // The Guid is parsed from the column's string form, so it works whether
                        // the provider returns a Guid or text. A NULL column becomes an empty
                        // string, and the Guid constructor throws FormatException on it.
                        ratioDimensionIDs.Add(new Guid(readerRatio["DimensionID"].ToString()));
                        ratioDimensionAnswerIDs.Add(new Guid(readerRatio["AnswerID"].ToString()));
                    }
                }
                // Values are loaded once per row, so a ratio repeated for several answers has its
                // values queried once for each answer.
                for (int i = 0; i < ratioIDs.Count; i++)
                {
                    List<float> ratioValues = LoadRatioValues(ratioIDs[i], ppConn);
                    // Each Ratio keeps the dimension answer ID of its row, which is what tells the
                    // repeated copies of a ratio apart.
                    Ratio r = new Ratio(ratioIDs[i], ratioName[i], ratioConfigurations[i], ratioDimensionAnswerIDs[i], ratioTypes[i], ratioValues);
                    ratios.Add(r);
                }
            }
            return ratios;
        }

        /// <summary>
        /// Loads the available ratio values for a given ratio.
        /// </summary>
        /// <param name="ratioID">Ratio ID</param>
        /// <param name="ppConn">DB connection object</param>
        /// <returns>List of the ratio values for the given ratio</returns>
        private static List<float> LoadRatioValues(int ratioID, IDbConnection ppConn)
        {
            // The result is never null; a ratio with no value rows gives an empty list.
            List<float> ratioValues = new List<float>();
            // Values are keyed by RatioOrder so that they can be put in order once the reader is
            // closed.
            Dictionary<int, float> values = new Dictionary<int, float>();
            StringBuilder sbRatioValue = new StringBuilder();
            sbRatioValue.AppendLine("SELECT RV.RatioValue, RV.RatioOrder");
            sbRatioValue.AppendLine("FROM RatioValues RV");
            sbRatioValue.AppendLine("WHERE RV.RatioID = @RatioID");
            using (IDbCommand cmdRatioValue = ppConn.CreateCommand())
            {
                cmdRatioValue.CommandText = sbRatioValue.ToString();
                IDbDataParameter parameterRatioID = cmdRatioValue.CreateParameter();
                parameterRatioID.DbType = DbType.Int32;
                parameterRatioID.ParameterName = "RatioID";
                parameterRatioID.Value = ratioID;
                cmdRatioValue.Parameters.Add(parameterRatioID);

                using (IDataReader readerRatioValue = cmdRatioValue.ExecuteReader())
                {
                    while (readerRatioValue.Read())
                    {
                        float value = Convert.ToSingle(readerRatioValue["RatioValue"]);
                        int order = Convert.ToInt32(readerRatioValue["RatioOrder"]);
                        // Dictionary.Add throws ArgumentException if two values of the same ratio
                        // share a RatioOrder.
                        values.Add(order, value);
                    }
                }
                // Order is order first to last (left to right).
                List<int> orders = values.Keys.ToList();
                // Sorting the keys ascending gives the position order. Rows (0.5, order 2) and
                // (1.0, order 1) produce [1.0, 0.5].
                orders.Sort();
                foreach (int order in orders)
                {
                    ratioValues.Add(values[order]);
                }
            }
            return ratioValues;
        }
        #endregion Looks

        #region Awards
        /// <summary>
        /// Pulls in all the standard size awards from the Paradigm-Plus (Data Definition) database.
        /// </summary>
        /// <param name="pplusConn">Database connection object</param>
        /// <param name="imageBasePath">Base directory for the image files recommended provided with this award.</param>
        /// <returns>The list of the awards read.</returns>
        public static List<IStandardSizeRecommendationAward> LoadAwards(IDbConnection pplusConn, string imageBasePath , bool enableTranslator, Translator translator)
        {
            // One award is added per used row; with none, the list is empty.
            List<IStandardSizeRecommendationAward> awards = new List<IStandardSizeRecommendationAward>();

            // Only rows flagged IsUsed = 1 are read. There is no ORDER BY, so the list follows the
            // database's row order.
            string sqlCmdText = "SELECT AwardName, FilePath, AwardType, AwardId FROM StandardSizeRecAwards WHERE IsUsed = 1";
            using (IDbCommand dbCommand = pplusConn.CreateCommand())
            {
                dbCommand.CommandText = sqlCmdText;
                using (IDataReader reader = dbCommand.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        string awardName = reader["AwardName"].ToString();
                        string filePath = reader["FilePath"].ToString();
                        int awardType = Convert.ToInt32(reader["AwardType"]);
                        int awardId = Convert.ToInt32(reader["AwardId"]);
                        // The award ID, as a string, is the key for the Awards translation table.
                        // The result of Translate replaces the name read from the database.
                        awardName = Translate(awardName, TranslationTables.Awards, awardId.ToString(), "AwardName", enableTranslator, translator);
                        
                        // The image path is built by plain string concatenation, so any separator
                        // must already be present at the end of imageBasePath or the start of
                        // FilePath. A NULL FilePath becomes an empty string, leaving just the base
                        // path.
                        awards.Add(new StandardSizeRecommendationAward(awardName, imageBasePath + filePath, awardType));
                    }
                }
            }
            return awards;
        }
        #endregion Awards

        /// <summary>
        /// Finds the ID of the window set whose product type, 
        /// product configuration, base product type, shape, and series 
        /// match the supplied window (attributes the window does not 
        /// have must be empty on the window set).
        /// </summary>
        /// <param name="pplusConn">
        /// The active connection to the Paradigm-Plus (Data Definition) 
        /// database.
        /// </param>
        /// <param name="window">
        /// The window whose attributes will be matched.
        /// </param>
        /// <returns>
        /// The window set ID as a <c>System.Int32</c>, or if no 
        /// matches are found, -1.
        /// </returns>
        public static int GetWindowsetFromWindow(IDbConnection pplusConn,
            AWindow window)
        {
            // -1 is returned when no window set matches.
            int windowSetID = -1;

            StringBuilder sqlquery2 = new StringBuilder();
            sqlquery2.AppendLine("SELECT WindowSetID");
            sqlquery2.AppendLine("FROM WindowSets");
            // A positive ID becomes an equality test on a parameter. Zero or a negative ID becomes
            // IS NULL, so a window without that attribute only matches sets that leave the column
            // empty. For SeriesID 0 and ProductTypeID 4, the filter starts "WHERE SeriesID IS NULL
            // AND ProductTypeID = @ProductTypeID". Series supplies the WHERE keyword and the other
            // attributes append AND, so this clause must stay first.
            if (window.SeriesID > 0) { sqlquery2.AppendLine("WHERE SeriesID = @SeriesID"); }
            else { sqlquery2.AppendLine("WHERE SeriesID IS NULL"); }
            if (window.ProductTypeID > 0) { sqlquery2.AppendLine("AND ProductTypeID = @ProductTypeID"); }
            else { sqlquery2.AppendLine("AND ProductTypeID IS NULL"); }
            if (window.ShapeID > 0) { sqlquery2.AppendLine("AND ShapeID = @ShapeID"); }
            else { sqlquery2.AppendLine("AND ShapeID IS NULL"); }
            if (window.BaseProductTypeID > 0) { sqlquery2.AppendLine("AND BaseProductTypeID = @BaseProductTypeID"); }
            else { sqlquery2.AppendLine("AND BaseProductTypeID IS NULL"); }
            if (window.ProductConfigurationID > 0) { sqlquery2.AppendLine("AND ProductConfigurationID = @ProductConfigurationID"); }
            else { sqlquery2.AppendLine("AND ProductConfigurationID IS NULL"); }

            using (IDbCommand windowSetCommand = pplusConn.CreateCommand())
            {
                windowSetCommand.CommandText = sqlquery2.ToString();
                // Each parameter is added under the same > 0 test as its placeholder above, so
                // every placeholder in the built SQL has one matching parameter. The two sets of
                // tests must change together.
                if (window.SeriesID > 0)
                {
                    IDbDataParameter parameterSeriesID = windowSetCommand.CreateParameter();
                    parameterSeriesID.DbType = DbType.Int32;
                    parameterSeriesID.ParameterName = "SeriesID";
                    parameterSeriesID.Value = window.SeriesID;
                    windowSetCommand.Parameters.Add(parameterSeriesID);
                }
                if (window.ProductTypeID > 0)
                {
                    IDbDataParameter parameterProductTypeID = windowSetCommand.CreateParameter();
                    parameterProductTypeID.DbType = DbType.Int32;
                    parameterProductTypeID.ParameterName = "ProductTypeID";
                    parameterProductTypeID.Value = window.ProductTypeID;
                    windowSetCommand.Parameters.Add(parameterProductTypeID);
                }
                if (window.ShapeID > 0)
                {
                    IDbDataParameter parameterShapeID = windowSetCommand.CreateParameter();
                    parameterShapeID.DbType = DbType.Int32;
                    parameterShapeID.ParameterName = "ShapeID";
                    parameterShapeID.Value = window.ShapeID;
                    windowSetCommand.Parameters.Add(parameterShapeID);
                }
                if (window.BaseProductTypeID > 0)
                {
                    IDbDataParameter parameterBaseProductTypeID = windowSetCommand.CreateParameter();
                    parameterBaseProductTypeID.DbType = DbType.Int32;
                    parameterBaseProductTypeID.ParameterName = "BaseProductTypeID";
                    parameterBaseProductTypeID.Value = window.BaseProductTypeID;
                    windowSetCommand.Parameters.Add(parameterBaseProductTypeID);
                }
                if (window.ProductConfigurationID > 0)
                {
                    IDbDataParameter parameterProductConfigurationID = windowSetCommand.CreateParameter();
                    parameterProductConfigurationID.DbType = DbType.Int32;
                    parameterProductConfigurationID.ParameterName = "ProductConfigurationID";
                    parameterProductConfigurationID.Value = window.ProductConfigurationID;
                    windowSetCommand.Parameters.Add(parameterProductConfigurationID);
                }
                using (var reader = windowSetCommand.ExecuteReader())
                {
                    // Only the first matching row is read, and there is no ORDER BY, so with
                    // several matches the database's row order decides the result.
                    if (reader.Read())
                    {
                        windowSetID = Convert.ToInt32(reader["WindowSetID"]);
                    }
                }
            }
            return windowSetID;
        }

        /// <summary>
        /// Discover the ID of the default project stepset from the Paradigm-Plus (Data Definition) DB.
        /// </summary>
        /// <param name="ppConn">Paradigm-Plus (Data Definition) DB Connection object</param>
        /// <returns>stepping set ID, or null if nonesuch.</returns>
        public static int? GetDefaultStepSetID(IDbConnection ppConn)
        {
            int? stepSetID;
            using (IDbCommand dbCommand = ppConn.CreateCommand())
            {
                // MIN always returns one row; on an empty StepSets table its value is NULL.
                dbCommand.CommandText = "SELECT MIN(StepSets.ID) FROM StepSets";
                object result = dbCommand.ExecuteScalar();
                // Both null and DBNull are treated as no step set, covering a NULL aggregate and a
                // provider that returns null for an empty result.
                if (result != null && result != DBNull.Value)
                {
                    stepSetID = Convert.ToInt32(result);
                }
                else
                {
                    stepSetID = null;
                }
            }
            return stepSetID;
        }

        /// <summary>
        /// Gets a list of the names of the project stepsets from the
        /// Paradigm-Plus (Data Definition) DB.
        /// </summary>
        /// <param name="pplusConn">
        /// The DB connection.
        /// </param>
        /// <returns>
        /// An instance of <c>NameIDList</c> containing the names
        /// of the stepping sets from the DB.
        /// </returns>
        public static NameIDList GetStepSetNames(IDbConnection pplusConn, 
            DBSchemaVersions currentSchemaVersion)
        {
            NameIDList retVal = new NameIDList();

            // The enum values are compared by their underlying numbers. Older schemas return the
            // empty list without querying.
            if (currentSchemaVersion >= DBSchemaVersions._3_0_0_0_StartSchemaHistory)
            {
                // Use the 3.0.0.0 schema structure with no sorting.
                using (IDbCommand dbCommand = pplusConn.CreateCommand())
                {
                    dbCommand.CommandText = "select ID, DisplayName from StepSets";
                    using (IDataReader reader = dbCommand.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // The ordinals 0 and 1 match the column order of the SELECT, so the
                            // two must change together. No ORDER BY is used, so names follow the
                            // database's row order.
                            retVal.Add(new NameID()
                            {
                                ID = reader.GetInt32(0),
                                Name = reader.GetString(1)
                            });
                        }
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// One flattened query returns the set, its steps and their members, one row per member.
        /// The step set object is built up row by row: the set on the first row, each step on its
        /// first row, and a question from each row that names one.
        /// </summary>
        internal static AvailableStepSetInformation
            GetStepSetInformation(int stepSetID, IDbConnection ppConn, int currentBrandID, bool enableTranslator, Translator translator)
        {
            // It stays null, and null is returned, when no StepSets row has the given ID.
            var stepSet = (AvailableStepSetInformation)null;

            // The left joins keep a set with no steps as one row with a NULL StepID, and a step
            // with no members as one row with NULL member columns. There is no ORDER BY; ordering
            // is kept only in the DisplayOrder values.
            var stepSetQueryText = "SELECT StepSets.Displayname AS SetName, Steps.ID AS StepID, Steps.DisplayName AS StepName, " +
                            "Steps.DisplayOrder AS StepDisplayOrder, StepMembers.DisplayOrder AS MemberDisplayOrder, StepMembers.QuestionID, " +
                            "Stepmembers.WrappingQuestionID, StepMembers.WindowDimensionID, " +
                            "StepMembers.WindowGroupDimensionID, StepMembers.WindowSetDimensionID, StepMembers.GrilleAppQuestionID, " +
                            "StepMembers.GrillePatternQuestionID, StepMembers.GrilleQuestionID, StepMembers.ExtensibleMullQuestionID, " +
                            "StepMembers.SpecialConfiguratorQuestionID, StepMembers.QuestionType " +
                            "FROM ((StepSets LEFT JOIN Steps " +
                            "ON Steps.StepSetID = StepSets.ID) " +
                            "LEFT JOIN StepMembers " +
                            "ON StepMembers.StepID = Steps.ID) " +
                            "WHERE StepSets.ID = @stepSetID ";

            using (IDbCommand ppCommand = ppConn.CreateCommand())
            {
                ppCommand.CommandText = stepSetQueryText;
                IDbDataParameter parameterStepSetID = ppCommand.CreateParameter();
                parameterStepSetID.DbType = DbType.Int32;
                parameterStepSetID.ParameterName = "stepSetID";
                parameterStepSetID.Value = stepSetID;
                ppCommand.Parameters.Add(parameterStepSetID);

                using (IDataReader ppReader = ppCommand.ExecuteReader())
                {
                    while (ppReader.Read())
                    {
                        // SetName is repeated on every row, so the set's ID, brand and name are
                        // taken from the first row only.
                        if (stepSet == null)
                        {
                            stepSet = new AvailableStepSetInformation();
                            stepSet.ID = stepSetID;
                            stepSet.BrandID = currentBrandID;
                            if (String.IsNullOrWhiteSpace(stepSet.DisplayName) && ppReader["SetName"] != DBNull.Value)
                            {
                                stepSet.DisplayName = ppReader["SetName"].ToString();
                            }
                        }

                        // StepID is NULL only when the set has no steps, and then that row is the
                        // only one. Breaking here returns the set with an empty step collection.
                        if (ppReader["StepID"] == DBNull.Value)
                        {
                            break;
                        }

                        var stepID = Convert.ToInt32(ppReader["StepID"]);

                        AvailableStepInformation step;
                        // A step's columns repeat on each of its member rows. The lookup by step
                        // ID means it is created and translated only once, on its first row.
                        if (!stepSet.Steps.TryGetValue(stepID, out step))
                        {
                            var displayNameStep = ppReader["StepName"].ToString();
                            
                            // The step ID, as a string, is the key for the FeatureSteps
                            // translation table.
                            displayNameStep = Translate(displayNameStep, TranslationTables.FeatureSteps, stepID.ToString(), "DisplayName", enableTranslator, translator);
                            
                            step = new AvailableStepInformation(stepID, displayNameStep);

                            if (ppReader["StepDisplayOrder"] != DBNull.Value)
                            {
                                step.DisplayOrder = Convert.ToInt32(ppReader["StepDisplayOrder"]);
                            }

                            stepSet.Steps.Add(stepID, step);
                        }

                        var question = String.Empty;
                        // A NULL QuestionType counts as Question, so such a row reads the
                        // QuestionID column.
                        var questionType = AvailableStepQuestionTypes.Question;
                        if (ppReader["QuestionType"] != DBNull.Value)
                        {
                            // The value is cast to the enum without range checking. A value
                            // matching no case below leaves question empty, so that row adds no
                            // question.
                            questionType = (AvailableStepQuestionTypes)Convert.ToInt16(ppReader["QuestionType"]);
                        }

                        // Each question type keeps its ID in a different column; only the column
                        // for this row's type is read, and a NULL there leaves question empty.
                        switch (questionType)
                        {
                            case AvailableStepQuestionTypes.ExtensibleMull:
                                if (ppReader["ExtensibleMullQuestionID"] != DBNull.Value)
                                {
                                    question = ppReader["ExtensibleMullQuestionID"].ToString();
                                }
                                break;
                            case AvailableStepQuestionTypes.GrilleApp:
                                if (ppReader["GrilleAppQuestionID"] != DBNull.Value)
                                {
                                    question = ppReader["GrilleAppQuestionID"].ToString();
                                }
                                break;
                            case AvailableStepQuestionTypes.GrillePat:
                                if (ppReader["GrillePatternQuestionID"] != DBNull.Value)
                                {
                                    question = ppReader["GrillePatternQuestionID"].ToString();
                                }
                                break;
                            case AvailableStepQuestionTypes.Grille:
                                if (ppReader["GrilleQuestionID"] != DBNull.Value)
                                {
                                    question = ppReader["GrilleQuestionID"].ToString();
                                }
                                break;
                            // The three special configurator types share one ID column and differ
                            // only in the type recorded with the question.
                            case AvailableStepQuestionTypes.SpecialSashLift:
                            case AvailableStepQuestionTypes.SpecialSashSize:
                            case AvailableStepQuestionTypes.SpecialWindowSize:
                                if (ppReader["SpecialConfiguratorQuestionID"] != DBNull.Value)
                                {
                                    question = ppReader["SpecialConfiguratorQuestionID"].ToString();
                                }
                                break;
                            case AvailableStepQuestionTypes.WindowDimension:
                                if (ppReader["WindowDimensionID"] != DBNull.Value)
                                {
                                    question = ppReader["WindowDimensionID"].ToString();
                                }
                                break;
                            case AvailableStepQuestionTypes.WindowGroupDimension:
                                if (ppReader["WindowGroupDimensionID"] != DBNull.Value)
                                {
                                    question = ppReader["WindowGroupDimensionID"].ToString();
                                }
                                break;
                            case AvailableStepQuestionTypes.Question:
                                if (ppReader["QuestionID"] != DBNull.Value)
                                {
                                    question = ppReader["QuestionID"].ToString();
                                }
                                break;
                            case AvailableStepQuestionTypes.WindowSetDimension:
                                if (ppReader["WindowSetDimensionID"] != DBNull.Value)
                                {
                                    question = ppReader["WindowSetDimensionID"].ToString();
                                }
                                break;
                            case AvailableStepQuestionTypes.Wrapping:
                                if (ppReader["WrappingQuestionID"] != DBNull.Value)
                                {
                                    question = ppReader["WrappingQuestionID"].ToString();
                                }
                                break;
                        }

                        // The row of a step that has no members has only NULL member columns, so
                        // nothing is added and the step stays in Steps with no questions.
                        if (!String.IsNullOrWhiteSpace(question))
                        {
                            // Question has a null or empty value when
                            // a step with no StepMembers is added to the list.

                            var displayOrder = 0;
                            // A NULL member display order is taken as 0.
                            if (ppReader["MemberDisplayOrder"] != DBNull.Value)
                            {
                                displayOrder = Convert.ToInt32(ppReader["MemberDisplayOrder"]);
                            }

                            // The step ID ties the question to the step already stored in Steps by
                            // the lookup above.
                            stepSet.AddQuestionToStep(new AvailableStepQuestion(
                                question, questionType, null, displayOrder), stepID);
                        }
                    }
                }
            }

            // The result is null when the ID matched no step set, and otherwise holds every step
            // found, with or without questions.
            return stepSet;
        }
    }
}
