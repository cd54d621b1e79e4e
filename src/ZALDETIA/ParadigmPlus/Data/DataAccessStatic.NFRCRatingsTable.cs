/*
 * Looks up NFRC rating rows that match a set of field answers and returns their U-factor, CR,
 * SHGC, VT, extra fields and a rebuilt CPD string, flagging results whose rows disagree as
 * ambiguous. GetNFRCRatingsValuesFromDatabase first decides, once per mappings object held by the
 * caller, which ratings table to query and loads the manufacturer and IA code lookup tables. It
 * then turns each field into a parameterised condition or join and builds one SELECT. It reads the
 * rows in a fixed column order and compares each row with the previous one. The remaining three
 * methods read call size grid headers and per-window or per-windowset call size flags, and return
 * empty or false for schemas older than Version77.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;
using ZALDETIA.CommonLibrary;
using ZALDETIA.LocalDataAccess;
using System.Data.OleDb;

namespace ZALDETIA.ParadigmPlus.Data
{
    internal partial class DataAccessStatic 
    {

        #region NFRC Temp Method For table query Workaround
        /// <summary>
        /// Gets the list of NFRCAnswerValues via the params provided.  The user 
        /// has this method and calling method determines if this is performed in
        /// a local context versus a remote (remoting) context.
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="dFields"></param>
        /// <param name="NFRCRatingsDynamicColumns"></param>
        /// <param name="RemoteMode"></param>
        /// <param name="ReturnAmbiguousEntriesLimit"></param>
        /// <param name="Ambiguous"></param>
        /// <param name="pkVersion">
        /// The numeric value of the .exe version of this product installation.
        /// For example, this will be 1100110 if the version is 1.1.1.10
        /// </param>
        /// <returns></returns>
        internal static List<NFRCAnswerValues> GetNFRCRatingsValuesFromDatabase
            (IDbConnection connection, Dictionary<NFRCFields, NFRCFieldInfo> dFields,
            ref NFRCRatingsDynamicTableColumnMappings NFRCRatingsDynamicColumns,
            bool RemoteMode, int ReturnAmbiguousEntriesLimit, out bool Ambiguous,
            int pkVersion)
        {
            // Reset up front so every early null return leaves the caller with a definite false,
            // unless ambiguity is later found while reading rows.
            Ambiguous = false;
            // Stays null until the first row is read, so a query that matches nothing returns
            // null, exactly like a rejected criterion.
            List<NFRCAnswerValues> returnAnswers = null;
            // Reused for every row: after each fill it holds the last stored row's values, which
            // the next same-CPD row is compared against.
            NFRCAnswerValues answerStorage = default(NFRCAnswerValues);
            // A limit of zero or less means no ambiguous rows may be returned, so any detected
            // ambiguity makes the method return null.
            bool hasOutputReturnLimit = ReturnAmbiguousEntriesLimit > 0;

            // The goal for this code block is to determine:
            // 1. What "NFRCRatings" table should be utilized
            // 2. What "NFRCRatings" table contains data
            //
            // until recently the access version was only
            // supported so that very large studies would
            // be able to have greater access to memory
            // for tables and views.  Due to performance
            // issues, it was decided to offload the large 
            // NFRCRatings table into the access database.
            // This is done both because access has greater
            // memory availability but also because the SqlCE / SQLite
            // NFRCRatings tables are optimized for schema performance.
            // As a result  SqlCE therefore does not have this
            // limit anymore and Access would not be a performance 
            // saver now.  We will only use Access here as a
            // fallback if the new table type is not available.
            if (NFRCRatingsDynamicColumns == null)
            {
                // For an OleDb connection the release and staging checks are skipped and the
                // parameterless mappings are used, which sends the query down the legacy
                // NFRCRatings path unless that constructor sets a release or staging type.
                if (connection is OleDbConnection)
                {
                    // Because the mappings are passed by ref and built only while null, the caller
                    // keeps this object, and later calls skip the table checks and the lookup
                    // loads.
                    NFRCRatingsDynamicColumns = new NFRCRatingsDynamicTableColumnMappings();
                }
                else
                {
                    // check to see whether this is a remoting call
                    // this is added due to some issues surrounding code
                    // that was used previously:  in remoting calls
                    // when the PKError mode is not set to DIAG, then
                    // the pkVersion value is set to -1.  Normally,
                    // this value is sent down so that the server
                    // can know which version the user is at.  This
                    // is useful for updates so that data
                    // can be delivered in various formats, views, tables, etc.,
                    // for backwards compatiblity.  In this case, however,
                    // we just need to know whether the NFRCRatingsStaging
                    // does or does not have data and if data exists in
                    // the NFRCRatingsRelease tables.


                    // when PKError.Mode != DIAG, then the pkVersion becomes -1
                    bool isRemotingCall = RemoteMode && pkVersion < 0;

                    // Existence is checked before TableHasData so that the data check only runs
                    // against a table that is present.
                    bool releaseTableExists = DoesTableExist(connection, "NFRCRatingsRelease");
                    bool releaseHasData = false;
                    bool stagingHasData = false;
                    
                    if (releaseTableExists)
                    {
                        // Only whether rows exist matters here, not how many.
                        releaseHasData = TableHasData(connection, "NFRCRatingsRelease");
                    }
                    
                    bool stagingTableExists = DoesTableExist(connection, "NFRCRatingsStaging");
                    if (stagingTableExists)
                    {
                        stagingHasData = TableHasData(connection, "NFRCRatingsStaging");
                    }

                    // A local, non-remote call takes the release table whenever it exists, even if
                    // it is empty. For example, RemoteMode false with release present and empty
                    // still gives the release type.
                    if (!RemoteMode && releaseTableExists)
                    {
                        NFRCRatingsDynamicColumns = new NFRCRatingsDynamicTableColumnMappings(
                            GetTableColumns(connection, "NFRCRatingsRelease"),
                            NFRCRatingsTableTypes.NFRCRatingsRelease);
                        
                    }
                    else if (isRemotingCall && stagingTableExists && stagingHasData)
                    {
                        // Only a remoting call (RemoteMode with pkVersion below zero) can select
                        // staging, and only when staging has rows. For example, RemoteMode true,
                        // pkVersion -1 and staging with rows gives the staging type.
                        NFRCRatingsDynamicColumns = new NFRCRatingsDynamicTableColumnMappings(
                            GetTableColumns(connection, "NFRCRatingsStaging"),
                            NFRCRatingsTableTypes.NFRCRatingsStaging);
                    }
                    else if (!isRemotingCall && releaseTableExists && releaseHasData)
                    {
                        // Reached by a remote call that sent a real version, such as pkVersion
                        // 1100110, or by a remoting call whose staging had no rows. In both cases
                        // the release table is used only if it has rows.
                        NFRCRatingsDynamicColumns = new NFRCRatingsDynamicTableColumnMappings(
                            GetTableColumns(connection, "NFRCRatingsRelease"),
                            NFRCRatingsTableTypes.NFRCRatingsRelease);
                        
                    }
                    else
                    {
                        // No usable table was found, so the default mappings are used and the
                        // query later falls back to the legacy table path.
                        NFRCRatingsDynamicColumns = new NFRCRatingsDynamicTableColumnMappings();
                    }
                }

                // The ID lookup dictionaries are filled only for the release and staging tables,
                // because only those tables store the manufacturer identifier and IA code as IDs
                // into the unique tables.
                if ((NFRCRatingsDynamicColumns.NFRCRatingsTableType ==
                    NFRCRatingsTableTypes.NFRCRatingsRelease) ||
                    (NFRCRatingsDynamicColumns.NFRCRatingsTableType ==
                    NFRCRatingsTableTypes.NFRCRatingsStaging))
                {
                    // Fresh dictionaries are assigned before reading, so the forward and reverse
                    // maps always describe the same set of rows.
                    NFRCRatingsDynamicColumns.CPDManufacturerIdentifierMapping =
                        new Dictionary<string, int>();

                    NFRCRatingsDynamicColumns.CPDManufacturerIdentifierReverseMapping =
                        new Dictionary<int, string>();
                    using (IDbCommand cmd = connection.CreateCommand())
                    {
                        cmd.CommandText =
                            "SELECT CPDManufacturerIdentifier,ID " +
                            "FROM NFRCRatingsUniqueCPDManufacturerIdentifier";
                        // Written through the indexer, so a repeated identifier or ID overwrites
                        // the earlier entry instead of throwing, and the last row read wins.
                        using (IDataReader rdr = cmd.ExecuteReader())
                        {
                            while (rdr.Read())
                            {
                                var cpdManufacturerIdentifier = rdr[0].ToString();
                                // Convert.ToInt32 throws if the ID is NULL or not numeric, and
                                // that exception is not caught here.
                                var id = Convert.ToInt32(rdr[1]);

                                NFRCRatingsDynamicColumns.CPDManufacturerIdentifierMapping[
                                    cpdManufacturerIdentifier] = id;

                                NFRCRatingsDynamicColumns.CPDManufacturerIdentifierReverseMapping[
                                    id] = cpdManufacturerIdentifier;
                            }
                        }
                    }
                    // Built in the same way as the manufacturer maps: the text code maps to its ID
                    // and the ID maps back to the text.
                    NFRCRatingsDynamicColumns.CPDIACodeMapping =
                        new Dictionary<string, int>();

                    NFRCRatingsDynamicColumns.CPDIACodeReverseMapping =
                        new Dictionary<int, string>();
                    using (IDbCommand cmd = connection.CreateCommand())
                    {
                        cmd.CommandText =
                            "SELECT CPDIACode,ID " +
                            "FROM NFRCRatingsUniqueCPDIACode";
                        using (IDataReader rdr = cmd.ExecuteReader())
                        {
                            while (rdr.Read())
                            {
                                var cpdIacode = rdr[0].ToString();
                                var id = Convert.ToInt32(rdr[1]);

                                NFRCRatingsDynamicColumns.CPDIACodeMapping[
                                    cpdIacode] = id;
                                NFRCRatingsDynamicColumns.CPDIACodeReverseMapping[
                                    id] = cpdIacode;
                            }
                        }
                    }
                }
            }

            // From here on the mappings can come either from this call or from an earlier one that
            // the caller kept.
            var ratingsTableType = NFRCRatingsDynamicColumns.NFRCRatingsTableType;

            // we do not care about the exact number
            // we simply care about whether there exists
            // data or not.  The above logic makes
            // this determination and this logic
            // takes action based on the hasData flag
            var hasData = ratingsTableType != default(NFRCRatingsTableTypes);

            // Conditions are joined with AND into the WHERE clause. The join list starts with the
            // FROM clause and gets INNER JOINs appended, so its first entry must stay the FROM.
            var sqlPreWhereConditionsList = new List<string>();
            var sqlJoinTablesList = new List<string>();

            // State shared between the criteria loop and the row reader: which identity columns
            // must be selected, the manufacturer and IA code text used to rebuild the CPD, and the
            // IDs stored in each result.
            bool manufacturerAppended = false;
            bool iaCodeAppended = false;
            string outputManufacturerIdentifier = string.Empty;
            string outputIACode = string.Empty;
            bool outputMI_needsIDToString = false;
            bool outputIACode_needsIDToString = false;
            int manufacturerIdentifierID = 0;
            int iaCodeID = 0;

            // One command collects all parameters while the criteria are parsed, and its text is
            // set only once the full SQL string is built.
            using (IDbCommand command = connection.CreateCommand())
            {
                if (hasData)
                {
                    // The table name is the enum member's name, so the NFRCRatingsRelease and
                    // NFRCRatingsStaging members must match the table names. The WITH (NOLOCK) SQL
                    // Server table hint is added only in remote mode.
                    sqlJoinTablesList.Add("FROM " + ratingsTableType.ToString() + " NR" + (RemoteMode ? " WITH (NOLOCK)" : string.Empty));

                    // Because dFields is keyed by field, each case below runs at most once, and
                    // each fixed parameter name is added at most once.
                    foreach (var dField in dFields)
                    {
                        var nfrcField = dField.Key;
                        var fieldInfo = dField.Value;
                        var fieldID = fieldInfo.ID;
                        var fieldIDToInt = 0;
                        // A null or empty ID leaves fieldIDToInt at 0, which the cases below treat
                        // as no ID, while a non-numeric ID rejects the whole lookup.
                        if (!string.IsNullOrEmpty(fieldID) && !int.TryParse(fieldID, out fieldIDToInt))
                        {
                            // should not occur
                            return null;
                        }
                        var fieldAnswerValue = fieldInfo.Value;
                        string[] fieldAnswerValueParts;
                        int productLineNumberValue;
                        int productNumberValue;
                        
                        int productIndexValue = 0;
                        string manufacturerIdentifier2;
                        string iaCode2;
                        IDbDataParameter param;
                        switch (nfrcField)
                        {
                            case NFRCFields.CollectionName:
                                fieldAnswerValueParts = fieldAnswerValue.Split('-');
                               
                                // Only four or five parts are accepted. With four parts
                                // productIndexValue keeps its initial 0, so the query matches rows
                                // whose index is 0.
                                if (fieldAnswerValueParts.Length < 4 || fieldAnswerValueParts.Length > 5)
                                {
                                    return null;
                                }

                                if (!int.TryParse(fieldAnswerValueParts[2], out productLineNumberValue))
                                {
                                    // should not occur due to validation prior
                                    return null;
                                }
                                if (!int.TryParse(fieldAnswerValueParts[3], out productNumberValue))
                                {
                                    // should not occur due to validation prior
                                    return null;
                                }
                                if (fieldAnswerValueParts.Length == 5 &&
                                    !int.TryParse(fieldAnswerValueParts[4], out productIndexValue))
                                {
                                    // should not occur due to validation prior
                                    return null;
                                }
                                
                                manufacturerIdentifier2 = fieldAnswerValueParts[0];
                                // The first field that supplies a manufacturer sets it, and any
                                // later field must supply the same text under case-sensitive
                                // string.Equals, otherwise the criteria contradict each other and
                                // null is returned.
                                if (string.IsNullOrEmpty(outputManufacturerIdentifier))
                                {
                                    outputManufacturerIdentifier = manufacturerIdentifier2;
                                }
                                else if (!string.Equals(manufacturerIdentifier2, outputManufacturerIdentifier))
                                {
                                    return null;
                                }
                                // The identifier is turned into its ID through the map loaded
                                // above. An identifier missing from the unique table cannot match
                                // any row, so null is returned.
                                if (!NFRCRatingsDynamicColumns.CPDManufacturerIdentifierMapping.TryGetValue(
                                    outputManufacturerIdentifier, out manufacturerIdentifierID))
                                {
                                    return null;
                                }
                                iaCode2 = fieldAnswerValueParts[1];
                                if (string.IsNullOrEmpty(outputIACode))
                                {
                                    outputIACode = iaCode2;
                                }
                                else if (!string.Equals(iaCode2, outputIACode))
                                {
                                    return null;
                                }
                                if (!NFRCRatingsDynamicColumns.CPDIACodeMapping.TryGetValue(
                                    outputIACode, out iaCodeID))
                                {
                                    return null;
                                }

                                // These parameter names are prefixed with CPDNumber so that they
                                // cannot clash with the ShortDescription, Contributor or product
                                // fields that may be given in the same call.
                                param = command.CreateParameter();
                                param.ParameterName = "@CPDNumberCPDManufacturerIdentifierID";
                                param.Value = manufacturerIdentifierID;
                                command.Parameters.Add(param);

                                param = command.CreateParameter();
                                param.ParameterName = "@CPDNumberCPDIACodeID";
                                param.Value = iaCodeID;
                                command.Parameters.Add(param);

                                param = command.CreateParameter();
                                param.ParameterName = "@CPDNumberCPDProductLineNumber";
                                param.Value = productLineNumberValue;
                                command.Parameters.Add(param);

                                param = command.CreateParameter();
                                param.ParameterName = "@CPDNumberCPDProductNumber";
                                param.Value = productNumberValue;
                                command.Parameters.Add(param);
                                
                                param = command.CreateParameter();
                                param.ParameterName = "@CPDNumberCPDProductIndex";
                                param.Value = productIndexValue;
                                command.Parameters.Add(param);

                                // Matches all five identity columns at once, so a CollectionName
                                // answer selects a single CPD number.
                                sqlPreWhereConditionsList.Add(
                                    "(NR.CPDManufacturerIdentifierID = @CPDNumberCPDManufacturerIdentifierID AND " +
                                    "NR.CPDIACodeID = @CPDNumberCPDIACodeID AND " +
                                    "NR.CPDProductLineNumber = @CPDNumberCPDProductLineNumber AND " +
                                    "NR.CPDProductNumber = @CPDNumberCPDProductNumber AND " +
                                    "NR.CPDProductIndex = @CPDNumberCPDProductIndex)");
                                break;

                            case NFRCFields.ShortDescription:
                                // e.g. "WDMAXXXXXXXXXXXXXXX-TPG-4225"
                                fieldAnswerValueParts = fieldAnswerValue.Split('-');
                                // Exactly three parts are required: manufacturer identifier, IA
                                // code and product line number. Unlike CollectionName, no product
                                // number or index is taken.
                                if (fieldAnswerValueParts.Length != 3)
                                {
                                    // should not occur due to validation prior
                                    return null;
                                }
                                // e.g. "4225"
                                if (!int.TryParse(fieldAnswerValueParts[2], out productLineNumberValue))
                                {
                                    // should not occur due to validation prior
                                    return null;
                                }

                                // The same agreement rule as for CollectionName applies, so a
                                // ShortDescription and a CollectionName given together must name
                                // the same manufacturer and IA code.
                                manufacturerIdentifier2 = fieldAnswerValueParts[0];
                                if (string.IsNullOrEmpty(outputManufacturerIdentifier))
                                {
                                    outputManufacturerIdentifier = manufacturerIdentifier2;
                                }
                                else if (!string.Equals(manufacturerIdentifier2, outputManufacturerIdentifier))
                                {
                                    return null;
                                }
                                if (!NFRCRatingsDynamicColumns.CPDManufacturerIdentifierMapping.TryGetValue(
                                    outputManufacturerIdentifier, out manufacturerIdentifierID))
                                {
                                    return null;
                                }
                                
                                iaCode2 = fieldAnswerValueParts[1];
                                if (string.IsNullOrEmpty(outputIACode))
                                {
                                    outputIACode = iaCode2;
                                }
                                else if (!string.Equals(iaCode2, outputIACode))
                                {
                                    return null;
                                }
                                if (!NFRCRatingsDynamicColumns.CPDIACodeMapping.TryGetValue(
                                    outputIACode, out iaCodeID))
                                {
                                    return null;
                                }

                                param = command.CreateParameter();
                                param.ParameterName = "@CPDProductLineCPDManufacturerIdentifierID";
                                param.Value = manufacturerIdentifierID;
                                command.Parameters.Add(param);

                                param = command.CreateParameter();
                                param.ParameterName = "@CPDProductLineCPDIACodeID";
                                param.Value = iaCodeID;
                                command.Parameters.Add(param);

                                param = command.CreateParameter();
                                param.ParameterName = "@CPDProductLineCPDProductLineNumber";
                                param.Value = productLineNumberValue;
                                command.Parameters.Add(param);

                                // Matches every product in the product line, so several CPD
                                // numbers can come back and may later be marked ambiguous.
                                sqlPreWhereConditionsList.Add(
                                    "(NR.CPDManufacturerIdentifierID = @CPDProductLineCPDManufacturerIdentifierID AND " +
                                    "NR.CPDIACodeID = @CPDProductLineCPDIACodeID AND " +
                                    "NR.CPDProductLineNumber = @CPDProductLineCPDProductLineNumber)");
                                break;

                            case NFRCFields.Contributor_Company: // "CPDManufacturerIdentifier"

                                // A positive ID is preferred over the text answer. It is checked
                                // against the reverse map so that the text used for the agreement
                                // check and the rebuilt CPD is known.
                                if (fieldIDToInt > 0)
                                {
                                    manufacturerIdentifierID = fieldIDToInt;
                                    if (!NFRCRatingsDynamicColumns.CPDManufacturerIdentifierReverseMapping.
                                        TryGetValue(fieldIDToInt, out manufacturerIdentifier2))
                                    {
                                        return null;
                                    }
                                }
                                else
                                {
                                    // Without an ID the text answer must be an exact key in the
                                    // manufacturer map, otherwise null is returned.
                                    if (!NFRCRatingsDynamicColumns.CPDManufacturerIdentifierMapping.TryGetValue(
                                        fieldAnswerValue, out manufacturerIdentifierID))
                                    {
                                        return null;
                                    }
                                    manufacturerIdentifier2 = fieldAnswerValue;
                                }

                                // The text found through either the ID or the answer takes part in
                                // the same agreement check as the CollectionName and
                                // ShortDescription cases.
                                if (string.IsNullOrEmpty(outputManufacturerIdentifier))
                                {
                                    outputManufacturerIdentifier = manufacturerIdentifier2;
                                }
                                else if (!string.Equals(outputManufacturerIdentifier, manufacturerIdentifier2))
                                {
                                    return null;
                                }

                                param = command.CreateParameter();
                                param.ParameterName = "@CPDManufacturerIdentifierID";
                                param.Value = manufacturerIdentifierID;
                                command.Parameters.Add(param);

                                sqlPreWhereConditionsList.Add(
                                    "(NR.CPDManufacturerIdentifierID = @CPDManufacturerIdentifierID)");
                                break;

                            case NFRCFields.Contributor_IACode: // "CPDIACode"
                                // Mirrors the manufacturer case for the IA code: a positive ID
                                // goes through the reverse map, otherwise the text goes through
                                // the forward map, and the result must agree with any IA code
                                // already seen.
                                if (fieldIDToInt > 0)
                                {
                                    iaCodeID = fieldIDToInt;
                                    if (!NFRCRatingsDynamicColumns.CPDIACodeReverseMapping.
                                        TryGetValue(fieldIDToInt, out iaCode2))
                                    {
                                        return null;
                                    }
                                }
                                else
                                {
                                    if (!NFRCRatingsDynamicColumns.CPDIACodeMapping.TryGetValue(
                                        fieldAnswerValue, out iaCodeID))
                                    {
                                        return null;
                                    }
                                    iaCode2 = fieldAnswerValue;
                                }

                                if (string.IsNullOrEmpty(outputIACode))
                                {
                                    outputIACode = iaCode2;
                                }
                                else if (!string.Equals(outputIACode, iaCode2))
                                {
                                    return null;
                                }

                                param = command.CreateParameter();
                                param.ParameterName = "@CPDIACodeID";
                                param.Value = iaCodeID;
                                command.Parameters.Add(param);

                                sqlPreWhereConditionsList.Add(
                                    "(NR.CPDIACodeID = @CPDIACodeID)");
                                break;

                            case NFRCFields.ProdLineNum:
                                // A non-numeric answer cannot match the integer column, so null is
                                // returned instead of building a query.
                                if (!int.TryParse(fieldAnswerValue, out productLineNumberValue))
                                {
                                    return null;
                                }

                                param = command.CreateParameter();
                                param.ParameterName = "@CPDProductLineNumber";
                                param.Value = productLineNumberValue;
                                command.Parameters.Add(param);

                                sqlPreWhereConditionsList.Add(
                                    "(NR.CPDProductLineNumber = @CPDProductLineNumber)");
                                break;

                            case NFRCFields.ProdNum:
                                if (!int.TryParse(fieldAnswerValue, out productNumberValue))
                                {
                                    return null;
                                }

                                param = command.CreateParameter();
                                param.ParameterName = "@CPDProductNumber";
                                param.Value = productNumberValue;
                                command.Parameters.Add(param);

                                sqlPreWhereConditionsList.Add(
                                    "(NR.CPDProductNumber = @CPDProductNumber)");
                                break;

                            // This field is matched against the CPDProductIndex column, and its
                            // answer must be an integer.
                            case NFRCFields.DateOfCPD: // "ProductIndex"
                                if (!int.TryParse(fieldAnswerValue, out productIndexValue))
                                {
                                    return null;
                                }

                                param = command.CreateParameter();
                                param.ParameterName = "@CPDProductIndex";
                                param.Value = productIndexValue;
                                command.Parameters.Add(param);

                                sqlPreWhereConditionsList.Add(
                                    "(NR.CPDProductIndex = @CPDProductIndex)");
                                break;

                            case NFRCFields.GRPID:
                                int grpIDValue;
                                // The answer must parse as an integer before it is compared with
                                // the GRPID column.
                                if (!int.TryParse(fieldAnswerValue, out grpIDValue))
                                {
                                    return null;
                                }

                                param = command.CreateParameter();
                                param.ParameterName = "@GRPID";
                                param.Value = grpIDValue;
                                command.Parameters.Add(param);

                                sqlPreWhereConditionsList.Add(
                                    "(NR.GRPID = @GRPID)");
                                break;

                            default:
                                string nfrcDefinedColumn;
                                // Any other field is matched only if the mappings name a column
                                // for it, and the column name's prefix or suffix decides how the
                                // value is compared.
                                bool mapFound =
                                    NFRCRatingsDynamicColumns.TypeToNameMapping.
                                    TryGetValue(nfrcField, out nfrcDefinedColumn);
                                if (mapFound)
                                {
                                    // Checked before the suffix tests, so an OUTPUT column is
                                    // rejected even if its name also ends in DEC or ID.
                                    if (nfrcDefinedColumn.StartsWith("OUTPUT"))
                                    {
                                        // will not select on any mapped output column
                                        // as these values were post-calculated in the
                                        // new logic and stored as SQL Server friendly columns.
                                        // Selecting on these values is not what the user intends
                                        // to do.  

                                        // There may also be a problem with suggesting
                                        // alternative values though.  It seems we currently
                                        // have the capability but would need to inform
                                        // the Sim Rankings window of the capability and
                                        // then relabel column headers to match the new
                                        // column names rather than the old column names.
                                        // The old column names were confusing to the users
                                        // to begin with and so we even do a look-up of
                                        // the output value in an effort to inform the user
                                        // as to the name for the column header.
                                        return null;
                                    }
                                    else if (fieldID == null && fieldAnswerValue == null)
                                    {
                                        // to prevent matching rows when both our
                                        // selected value and the user's value are NULL.
                                        // Should not get here but just in case.
                                        sqlPreWhereConditionsList.Add(
                                            "(NR." + nfrcDefinedColumn + " IS NULL)");
                                    }
                                    else
                                    {
                                        // DEC columns hold decimals scaled by 100,000,000 and
                                        // stored as integers. For example, "0.30" parses to 0.30
                                        // and is sent as 30000000.
                                        if (nfrcDefinedColumn.EndsWith("DEC"))
                                        {
                                            // might have problem with user locales here:
                                            // we need it to be formatted using
                                            // invariant culture currentyl:
                                            decimal outputValue;
                                            // Parsing uses the invariant culture, so a comma
                                            // decimal separator from another locale fails to parse
                                            // and makes the method return null.
                                            if (!decimal.TryParse(fieldAnswerValue, NumberStyles.Float,
                                                CultureInfo.InvariantCulture, out outputValue))
                                            {
                                                return null;
                                            }
                                            param = command.CreateParameter();
                                            param.ParameterName = "@" + nfrcDefinedColumn;
                                            long outputValueLong;
                                            try
                                            {
                                                // Convert.ToInt64 rounds any digits beyond the
                                                // eighth decimal place, and it throws on values
                                                // outside the long range. That overflow is caught
                                                // and treated as no match.
                                                outputValueLong = Convert.ToInt64(outputValue * 100000000);
                                            }
                                            catch
                                            {
                                                return null;
                                            }
                                            param.Value = outputValueLong;
                                            command.Parameters.Add(param);

                                            sqlPreWhereConditionsList.Add(
                                                "(NR." + nfrcDefinedColumn + " = @" + nfrcDefinedColumn + ")");
                                        }
                                        else if (nfrcDefinedColumn.EndsWith("ID"))
                                        {
                                            // Dropping the trailing "ID" gives the name of the
                                            // value column in the matching unique table. For
                                            // example, a column named FOO2ID gives FOO2.
                                            var columnLookup = nfrcDefinedColumn.Substring(0, nfrcDefinedColumn.Length - 2);

                                            // A positive ID is compared directly with the ID
                                            // column, so no join is needed.
                                            if (fieldIDToInt > 0)
                                            {
                                                param = command.CreateParameter();
                                                param.ParameterName = "@" + nfrcDefinedColumn;
                                                param.Value = fieldIDToInt;
                                                command.Parameters.Add(param);

                                                sqlPreWhereConditionsList.Add(
                                                    "(NR." + nfrcDefinedColumn + " = @" + nfrcDefinedColumn + ")");
                                            }
                                            else
                                            {
                                                // we are looking for a specific value in the unique table
                                                // and so resulting id values will also determine which additional columns
                                                // we need: note that sorting order must be determined where there are
                                                // sometimes two such columns possible: 0-9, 8-1, etc.

                                                var nonDigit = columnLookup;
                                                // Trailing digits are stripped so that numbered
                                                // columns share one unique table. FOO2 looks up
                                                // NFRCRatingsUniqueFOO, while names starting with
                                                // EXTRACODE keep their digits.
                                                if (!nonDigit.StartsWith("EXTRACODE"))
                                                {
                                                    while (char.IsDigit(nonDigit[nonDigit.Length - 1]))
                                                    {
                                                        nonDigit = nonDigit.Substring(0, nonDigit.Length - 1);
                                                    }
                                                }
                                                // The alias keeps the digits, so two numbered
                                                // columns that share a unique table each get their
                                                // own join and do not collide.
                                                var columnAlias = "Unq" + columnLookup;

                                                sqlJoinTablesList.Add(
                                                    "INNER JOIN NFRCRatingsUnique" + nonDigit + " " + columnAlias +
                                                    (RemoteMode ? " WITH (NOLOCK)" : string.Empty) +
                                                    " ON NR." + nfrcDefinedColumn + " = " + columnAlias + ".ID");

                                                param = command.CreateParameter();
                                                param.ParameterName = "@" + columnLookup;
                                                // The raw answer text is compared with the unique
                                                // table's value column, so it must match the stored
                                                // text exactly.
                                                param.Value = fieldAnswerValue;
                                                command.Parameters.Add(param);

                                                sqlPreWhereConditionsList.Add(
                                                    "(" + columnAlias + "." + nonDigit + " = @" + columnLookup + ")");
                                            }
                                        }
                                        else if (nfrcDefinedColumn.StartsWith("PANE") && nfrcDefinedColumn.Length == 5)
                                        {
                                            // PANE columns are accepted only when the name has
                                            // exactly one character after PANE, and the answer
                                            // must be an integer.
                                            int outputValueInt;
                                            if (!int.TryParse(fieldAnswerValue, out outputValueInt))
                                            {
                                                return null;
                                            }

                                            param = command.CreateParameter();
                                            param.ParameterName = "@" + nfrcDefinedColumn;
                                            param.Value = outputValueInt;
                                            command.Parameters.Add(param);

                                            sqlPreWhereConditionsList.Add(
                                                "(NR." + nfrcDefinedColumn + " = @" + nfrcDefinedColumn + ")");
                                        }
                                        else
                                        {
                                            // A mapped column that fits none of the name patterns
                                            // throws instead of returning null, so the caller sees
                                            // an exception.
                                            throw new Exception("Invalid NFRC column");
                                        }
                                    }
                                }
                                else // unmapped Field Query e.g. OTHER / USER
                                {
                                    // mark as non-matching unless the user is
                                    // truly searching for non-DB values:
                                    if (fieldAnswerValue != null || fieldID != null)
                                    {
                                        // A field with no mapped column can only be satisfied by
                                        // an empty answer. Any value or ID makes the lookup fail,
                                        // while a field with neither is simply ignored.
                                        return null;
                                    }
                                }
                                break;
                        }
                    }

                    // True when no criterion named a manufacturer, so the identifier text must be
                    // selected from the join to rebuild the CPD.
                    manufacturerAppended = string.IsNullOrEmpty(outputManufacturerIdentifier);
                    // No positive ID is known from the criteria, so the ID is also read from the
                    // joined table for each row.
                    outputMI_needsIDToString = manufacturerIdentifierID <= 0;

                    iaCodeAppended = string.IsNullOrEmpty(outputIACode);
                    outputIACode_needsIDToString = iaCodeID <= 0;

                    // One join serves both the text and the ID column, so it is added at most once
                    // even when both are needed.
                    if (manufacturerAppended ||
                        outputMI_needsIDToString)
                    {
                        sqlJoinTablesList.Add(
                            "INNER JOIN NFRCRatingsUniqueCPDManufacturerIdentifier CPDMI" +
                            (RemoteMode ? " WITH (NOLOCK)" : string.Empty) +
                            " ON NR.CPDManufacturerIdentifierID = CPDMI.ID");
                    }

                    // Built the same way as the manufacturer join, using the CPDIAC alias that the
                    // SELECT list refers to.
                    if (iaCodeAppended ||
                        outputIACode_needsIDToString)
                    {
                        sqlJoinTablesList.Add(
                            "INNER JOIN NFRCRatingsUniqueCPDIACode CPDIAC" +
                            (RemoteMode ? " WITH (NOLOCK)" : string.Empty) +
                            " ON NR.CPDIACodeID = CPDIAC.ID");
                    }
                }
                else
                {
                    // Legacy path: a single table with no joins, whose column names are the field
                    // enum names.
                    sqlJoinTablesList.Add("FROM NFRCRatings" + (RemoteMode ? " WITH (NOLOCK)" : string.Empty));

                    foreach (var dField in dFields)
                    {
                        var nfrcField = dField.Key;
                        var fieldInfo = dField.Value;
                        // The 18 enum values starting at Contributor_Company are skipped, and
                        // every other field becomes an equality test against the column named
                        // after it.
                        if (nfrcField < NFRCFields.Contributor_Company ||
                            nfrcField > NFRCFields.Contributor_Company + 17)
                        {
                            var columnName = nfrcField.ToString();
                            sqlPreWhereConditionsList.Add(
                                "(" + columnName + " = @" + columnName + ")");

                            IDbDataParameter param = command.CreateParameter();
                            param.ParameterName = columnName;
                            param.Value = fieldInfo.Value;
                            command.Parameters.Add(param);
                        }
                    }
                }

                string sqlSelectString;
                if (hasData)
                {
                    // The column order here must match the reader's order: optional manufacturer
                    // and IA code text, then line, number, index, GRPID, the four outputs,
                    // optional extra fields, and finally the optional manufacturer and IA code
                    // IDs.
                    sqlSelectString =
                        "SELECT " +
                        (manufacturerAppended
                            ? "CPDMI.CPDManufacturerIdentifier,"
                            : string.Empty) +
                        (iaCodeAppended
                            ? "CPDIAC.CPDIACode,"
                            : string.Empty) +
                        "NR.CPDProductLineNumber,NR.CPDProductNumber,NR.CPDProductIndex,NR.GRPID,NR.OutputUFactorDec,NR.OutputCR,NR.OutputSHGCDec,NR.OutputVTDec" +
                        (NFRCRatingsDynamicColumns.TypeToNameMapping.ContainsKey(NFRCFields.Comments) ?
                            ",NR.OutputExtraFields" :
                            string.Empty) +
                            (outputMI_needsIDToString
                                ? ",CPDMI.ID" + Environment.NewLine
                                : string.Empty) +
                            (outputIACode_needsIDToString
                                ? ",CPDIAC.ID" + Environment.NewLine
                                : string.Empty);
                }
                else
                {
                    // Legacy columns are read by fixed position, 0 to 5, in the row loop below.
                    sqlSelectString = "SELECT UFactor, CR, SHGC, VT, ExtraFields, CPDNumber";
                }

                var sqlString =
                    sqlSelectString + " " +
                    string.Join(" ", sqlJoinTablesList.ToArray());

                // With no conditions the WHERE clause is left out and every row is returned, which
                // almost always leads to ambiguity.
                if (sqlPreWhereConditionsList.Count > 0)
                {
                    sqlString += " WHERE " +
                        string.Join(" AND ", sqlPreWhereConditionsList.ToArray());
                }
                command.CommandText = sqlString;

                var count = 0;
                // Set again just before reading because ambiguity is decided only by the rows that
                // come back.
                Ambiguous = false;
                var matchingCPD = string.Empty;
                using (IDataReader rdr = command.ExecuteReader())
                {
                    while (rdr.Read())
                    {
                        ++count;
                        if (hasData)
                        {
                            int resultCol = 0;
                            if (manufacturerAppended)
                            {
                                // Text read from the join is upper-cased, while text taken from
                                // the criteria keeps the case it was given in.
                                outputManufacturerIdentifier = rdr[resultCol++].ToString().ToUpper();
                            }

                            if (iaCodeAppended)
                            {
                                outputIACode = rdr[resultCol++].ToString().ToUpper();
                            }

                            var productLineNumber = Convert.ToInt32(rdr[resultCol++]);
                            var productNumber = Convert.ToInt32(rdr[resultCol++]);
                            var productNumberPadded = productNumber.ToString().PadLeft(5, '0');

                            var cpd = new StringBuilder();
                            cpd.Append(outputManufacturerIdentifier);
                            cpd.Append("-");
                            cpd.Append(outputIACode);
                            cpd.Append("-");
                            cpd.Append(productLineNumber);
                            cpd.Append("-");
                            cpd.Append(productNumberPadded);
                            var productIndex = Convert.ToInt32(rdr[resultCol++]);
                            // The index segment is added only when it is positive, so a row with
                            // index 0 gives a four-part CPD.
                            if (productIndex > 0)
                            {
                                cpd.Append("-");
                                cpd.Append(productIndex.ToString().PadLeft(5, '0'));
                            }

                            var fullMatchedCPD = cpd.ToString();
                            var grpID = Convert.ToInt32(rdr[resultCol++]);

                            // Note that if datareader moves on to a new record
                            // and the values are different, we have ambiguity
                            // (unless the user might limit the amount of ambiguous
                            // rows to return).

                            bool exitRoutine = false;
                            // mainFill means this row is stored; lastLimitReachedFill means the
                            // return limit has been hit and the method returns right after this
                            // row is stored.
                            bool mainFill = false;
                            bool lastLimitReachedFill = false;

                            // The first row always fills and becomes the CPD that later rows are
                            // compared with.
                            if (count == 1)
                            {
                                mainFill = true;
                                returnAnswers = new List<NFRCAnswerValues>();
                                matchingCPD = fullMatchedCPD;
                            }
                            else
                            {
                                if (!Ambiguous)
                                {
                                    // Once a differing CPD is seen the flag stays set, so later
                                    // rows are not compared again.
                                    Ambiguous = !matchingCPD.Equals(fullMatchedCPD);
                                }
                                if (Ambiguous) // already marked...
                                {
                                    if (hasOutputReturnLimit)
                                    {
                                        // With a limit of 3, row 2 with a new CPD is stored, and
                                        // row 3 is stored and then the list of three is returned.
                                        mainFill = count <= ReturnAmbiguousEntriesLimit;
                                        lastLimitReachedFill = count == ReturnAmbiguousEntriesLimit;
                                    }
                                    else
                                    {
                                        // With no limit, any second CPD means the match is not
                                        // unique, and null is returned.
                                        return null;
                                    }
                                }
                                else
                                {
                                    // Rows with the same CPD are stored for now, but their outputs
                                    // must still equal the previous row's, as checked below.
                                    mainFill = true;

                                    // the CPD matches the entries already read, so
                                    // the output values are compared with them below
                                    exitRoutine = true;
                                }
                            }

                            if (mainFill)
                            {
                                var outputUFactorDec = rdr[resultCol++];
                                // Missing values become -1. U-factor, SHGC and VT are divided by
                                // the same 100,000,000 scale used for DEC criteria, while CR is
                                // read unscaled.
                                var outputUFactorDecAnswer = outputUFactorDec == DBNull.Value ? -1 : Convert.ToSingle(outputUFactorDec) / 100000000f;

                                var outputCrDec = rdr[resultCol++];
                                var outputCrDecAnswer = outputCrDec == DBNull.Value ? -1 : Convert.ToSingle(outputCrDec);

                                var outputSHGCDec = rdr[resultCol++];
                                var outputSHGCDecAnswer = outputSHGCDec == DBNull.Value ? -1 : Convert.ToSingle(outputSHGCDec) / 100000000f;

                                var outputVTDec = rdr[resultCol++];
                                var outputVTDecAnswer = outputVTDec == DBNull.Value ? -1 : Convert.ToSingle(outputVTDec) / 100000000f;

                                var outputExtraFieldsAnswer = string.Empty;

                                if (NFRCRatingsDynamicColumns.TypeToNameMapping.ContainsKey(NFRCFields.Comments))
                                {
                                    // Read only when Comments is mapped, which is the same
                                    // condition that adds the column to the SELECT, so the column
                                    // positions stay aligned.
                                    var outputExtraFields = rdr[resultCol++];
                                    if (outputExtraFields != DBNull.Value)
                                    {
                                        outputExtraFieldsAnswer = outputExtraFields.ToString();
                                    }
                                }

                                if (exitRoutine)
                                {
                                    // Compares with answerStorage, which still holds the previous
                                    // stored row. Any difference in outputs under the same CPD
                                    // also counts as ambiguity.
                                    if (outputUFactorDecAnswer != answerStorage.UFactor ||
                                        outputCrDecAnswer != answerStorage.CR ||
                                        outputSHGCDecAnswer != answerStorage.SHGC ||
                                        outputVTDecAnswer != answerStorage.VT ||
                                        !string.Equals(outputExtraFieldsAnswer, answerStorage.extraFields))
                                    {
                                        Ambiguous = true;

                                        if (!hasOutputReturnLimit)
                                        {
                                            return null;
                                        }
                                        // Past the limit the list is cut to at most
                                        // ReturnAmbiguousEntriesLimit entries and returned without
                                        // storing this row.
                                        if (count > ReturnAmbiguousEntriesLimit)
                                        {
                                            if (returnAnswers.Count > ReturnAmbiguousEntriesLimit)
                                            {
                                                var returnAnswers2 = new List<NFRCAnswerValues>();
                                                for (var n = 0; n < ReturnAmbiguousEntriesLimit; n++)
                                                {
                                                    returnAnswers2.Add(returnAnswers[n]);
                                                }
                                                returnAnswers = returnAnswers2;
                                            }
                                            return returnAnswers;
                                        }
                                        // Hitting the limit exactly on this row stores it and then
                                        // ends the read.
                                        if (count == ReturnAmbiguousEntriesLimit)
                                        {
                                            lastLimitReachedFill = true;
                                        }
                                    }
                                }
                                answerStorage.UFactor = outputUFactorDecAnswer;
                                answerStorage.CR = outputCrDecAnswer;
                                answerStorage.SHGC = outputSHGCDecAnswer;
                                answerStorage.VT = outputVTDecAnswer;
                                answerStorage.extraFields = outputExtraFieldsAnswer;
                                answerStorage.CPD = fullMatchedCPD;
                                answerStorage.GRPID = grpID;
                                // The ID columns are last in the SELECT, so they are read only
                                // after every other column. When they were not selected, the IDs
                                // resolved from the criteria are used.
                                answerStorage.CPDManufacturerID = outputMI_needsIDToString ?
                                    Convert.ToInt32(rdr[resultCol++]) : manufacturerIdentifierID;
                                answerStorage.CPDIACodeID = outputIACode_needsIDToString ?
                                    Convert.ToInt32(rdr[resultCol++]) : iaCodeID;
                                answerStorage.CPDProductIndex = productIndex;
                                answerStorage.CPDProductLineNumber = productLineNumber;
                                answerStorage.CPDProductNumber = productNumber;
                                returnAnswers.Add(answerStorage);
                            }

                            // Keeps reading until the limit is reached, and the list built so far
                            // is returned once the reader runs out.
                            if (!lastLimitReachedFill)
                            {
                                continue;
                            }

                            return returnAnswers;
                        }
                        else
                        {
                            // Legacy rows carry no CPD parts to compare, so any second row is
                            // treated as ambiguous.
                            bool mainFill = false;
                            bool lastLimitReachedFill = false;

                            if (count == 1)
                            {
                                mainFill = true;
                                returnAnswers = new List<NFRCAnswerValues>();
                            }
                            else
                            {
                                Ambiguous = true;
                                if (hasOutputReturnLimit)
                                {
                                    // The same limit rule as above applies: rows up to the limit
                                    // are stored, and the one at the limit ends the read.
                                    mainFill = count <= ReturnAmbiguousEntriesLimit;
                                    lastLimitReachedFill = count == ReturnAmbiguousEntriesLimit;
                                }
                                else
                                {
                                    return null;
                                }
                            }

                            if (mainFill)
                            {
                                answerStorage.UFactor = rdr.IsDBNull(0) ? -1f : Convert.ToSingle(rdr[0]);
                                answerStorage.CR = rdr.IsDBNull(1) ? -1f : Convert.ToSingle(rdr[1]);
                                answerStorage.SHGC = rdr.IsDBNull(2) ? -1f : Convert.ToSingle(rdr[2]);
                                answerStorage.VT = rdr.IsDBNull(3) ? -1f : Convert.ToSingle(rdr[3]);
                                answerStorage.extraFields = rdr.IsDBNull(4) ? string.Empty : rdr[4].ToString();
                                answerStorage.CPD = rdr.IsDBNull(5) ? string.Empty : rdr[5].ToString();
                                // Legacy rows have no GRPID column, so every stored row gets 1.
                                answerStorage.GRPID = 1;
                                returnAnswers.Add(answerStorage);
                            }

                            if (lastLimitReachedFill)
                            {
                                return returnAnswers;
                            }
                        }
                    }
                }
                // Reached when the reader is exhausted. The result is null if no row matched, or
                // every stored row otherwise.
                return returnAnswers;
            }
        }

        #endregion


        /// <summary>
        /// Returns the selected call size grid headers, keyed by the header ID cast to
        /// TipToTipTypes, with text passed through Translate, in OrderNumber order. Schemas older
        /// than Version77 get an empty dictionary without a query.
        /// </summary>
        public static Dictionary<TipToTipTypes, string> GetCallSizeGridHeaders(
            DBSchemaVersions schemaVersion,
            IDbConnection connection,
            bool enableTranslator,
            Translator translator)
        {
            var returnDict = new Dictionary<TipToTipTypes, string>();
            if (schemaVersion >= DBSchemaVersions.Version77)
            {
                using (IDbCommand cmd = connection.CreateCommand())
                {
                    cmd.CommandText =
                         "SELECT CallSizeGridHeaderID, DisplayText " +
                         "FROM CallSizeGridHeaders " +
                         "WHERE selected <> 0 " +
                         "ORDER BY OrderNumber";
                    using (IDataReader rdr = cmd.ExecuteReader())
                    {
                        while (rdr.Read())
                        {
                            var tipToTipTypeValue = Convert.ToInt32(rdr[0]);
                            // The cast does not check that the number is a defined TipToTipTypes
                            // member, so any stored ID becomes a key.
                            var tipToTipType = (TipToTipTypes)tipToTipTypeValue;
                            var displayText = rdr[1].ToString();
                            // The header ID as a string and the DisplayText column name are passed
                            // to Translate along with the header table, so each header can be
                            // looked up on its own.
                            displayText = Translate(
                                displayText,
                                TranslationTables.CallSizeGridHeader,
                                tipToTipTypeValue.ToString(),
                                "DisplayText",
                                enableTranslator,
                                translator);

                            // Dictionary.Add throws on a repeated key, so two selected rows with
                            // the same header ID make the call fail.
                            returnDict.Add(tipToTipType, displayText);
                        }
                    }
                }
            }

            return returnDict;
        }

        /// <summary>
        /// Reads the UsesCallSizeGrid flag of the first WindowCallSizeAnswers row for the short
        /// description. It returns false for schemas older than Version77, when no row matches, or
        /// when the flag is NULL.
        /// </summary>
        public static bool UsesCallSizeGridForWindow(
            DataProviderType? providerType,
            DBSchemaVersions schemaVersion,
            IDbConnection connection,
            string shortDescription)
        {
            var usesCallSizeGrid = false;
            if (schemaVersion >= DBSchemaVersions.Version77)
            {
                using (IDbCommand cmd = connection.CreateCommand())
                {
                    // Only SQLite is switched to a trailing LIMIT 1; every other provider,
                    // including a null providerType, gets TOP 1 after SELECT.
                    bool hasLimitKeyword = false;
                    if (providerType.HasValue)
                    {
                        switch (providerType.Value)
                        {
                            case DataProviderType.Sqlite:
                                hasLimitKeyword = true;
                                break;
                        }
                    }

                    var sqlString =
                        "SELECT ";
                    if (!hasLimitKeyword)
                    {
                        sqlString +=
                            " TOP 1 ";
                    }
                    sqlString +=
                        " UsesCallSizeGrid " +
                        "FROM WindowCallSizeAnswers " +
                        "WHERE ShortDescription = @ShortDescription";
                    if (hasLimitKeyword)
                    {
                        sqlString +=
                            " LIMIT 1 ";
                    }

                    var param = cmd.CreateParameter();
                    param.ParameterName = "@ShortDescription";
                    // The description is bound as a typed string parameter rather than placed into
                    // the SQL text.
                    param.DbType = DbType.String;
                    param.Value = shortDescription;
                    cmd.Parameters.Add(param);

                    cmd.CommandText = sqlString;

                    using (IDataReader rdr = cmd.ExecuteReader())
                    {
                        if (rdr.Read())
                        {
                            if (rdr[0] != DBNull.Value)
                            {
                                // Convert.ToBoolean turns a numeric flag into true for any nonzero
                                // value and false for zero.
                                usesCallSizeGrid = Convert.ToBoolean(rdr[0]);
                            }
                        }
                    }
                }
            }
            return usesCallSizeGrid;
        }

        /// <summary>
        /// Same lookup as the window version but against WindowsetCallSizeAnswers, with the same
        /// false result for older schemas, no row or a NULL flag.
        /// </summary>
        public static bool UsesCallSizeGridForWindowset(
            DataProviderType? providerType,
            DBSchemaVersions schemaVersion,
            IDbConnection connection,
            string shortDescription)
        {
            var usesCallSizeGrid = false;
            if (schemaVersion >= DBSchemaVersions.Version77)
            {
                using (IDbCommand cmd = connection.CreateCommand())
                {
                    bool hasLimitKeyword = false;
                    if (providerType.HasValue)
                    {
                        switch (providerType.Value)
                        {
                            case DataProviderType.Sqlite:
                                hasLimitKeyword = true;
                                break;
                        }
                    }

                    var sqlString =
                        "SELECT ";
                    // As in the window version, the row limit is written as TOP 1 or LIMIT 1
                    // depending on whether the provider is SQLite.
                    if (!hasLimitKeyword)
                    {
                        sqlString +=
                            " TOP 1 ";
                    }
                    sqlString +=
                        " UsesCallSizeGrid " +
                        "FROM WindowsetCallSizeAnswers " +
                        "WHERE ShortDescription = @ShortDescription";
                    if (hasLimitKeyword)
                    {
                        sqlString +=
                            " LIMIT 1 ";
                    }

                    var param = cmd.CreateParameter();
                    param.ParameterName = "@ShortDescription";
                    param.DbType = DbType.String;
                    param.Value = shortDescription;
                    cmd.Parameters.Add(param);

                    cmd.CommandText = sqlString;

                    using (IDataReader rdr = cmd.ExecuteReader())
                    {
                        if (rdr.Read())
                        {
                            if (rdr[0] != DBNull.Value)
                            {
                                // Only the first row is read, so if several rows share a
                                // description, which one wins depends on the order the database
                                // returns them in.
                                usesCallSizeGrid = Convert.ToBoolean(rdr[0]);
                            }
                        }
                    }
                }
            }
            return usesCallSizeGrid;
        }
    }
}
