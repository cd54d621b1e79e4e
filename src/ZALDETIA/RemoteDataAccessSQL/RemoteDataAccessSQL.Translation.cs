/*
 * Reads and writes the web-server SQL data for three areas: the autoloader download state of
 * machines linked to an integration client, per-language translation rows kept in
 * "<Table>Translations" tables beside their base tables, and pricing profiles with their user and
 * client associations. Each method gets its own connection from GetSqlConnection and disposes it
 * before returning, and the methods here keep no state between calls. The translation methods
 * share one shape. Loading joins the base and translation tables on the key columns and an LCID.
 * Saving finds or creates the translation row for a key and LCID and lets a SqlCommandBuilder
 * produce the INSERT or UPDATE, and rows whose translation columns are all empty are removed by
 * one DELETE. SaveTranslationData, SaveRowToDatabase and AddPricingProfile end by calling
 * UpdateUsersLastServerUpdate or UpdateUserLastServerUpdateForPricingPofile on the same
 * connection, and profile preferences are stored zipped and unzipped on load.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Runtime.Caching;
using System.Text;
using System.Globalization;
using System.Xml.Serialization;
using System.Transactions;

using ZALDETIA.IDataAccess;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.CommonLibrary.Preferences;
using ZALDETIA.CommonLibrary.Brands;
using ZALDETIA.StockUnitDataAccess;
using ZALDETIA.ParadigmPlus;


namespace ZALDETIA.RemoteDataAccessSQL
{
    /// <summary>
    /// This is the DataAccess Commands for all times involving interactions between Web Servers and SQL Database
    /// </summary>
    public partial class RemoteDataAccessSQL : ARemoteDataAccessSQL
    {
        /// <summary>
        /// Builds, for each machine linked to the client's integration user, a map from brand ID to
        /// the PK versions and latest CPFR version logged, with -1 wherever a version is unknown.
        /// It runs in three passes: CPFR rows go into tempData, PK rows go into retVal, and then
        /// tempData is merged back for machines or brands that have CPFR logs but no PK logs.
        /// </summary>
        public override Dictionary<Guid, MachineDownloadInformation> GetMachinePKDownloadInformationFromClient(Guid clientID)
        {
            //GET AUTOLOADER CPFR INFORMATION FROM Database
            // 1). Find machines associated with an integration client
            // 2). Find CPFR versions for brands on those machines.
            //
            // If no CPFR record found in log for a brand, CPFR version = -1

            //[MachineID, [BrandID, CPFRVersion]]
            Dictionary<Guid, MachineDownloadInformation> retVal = new Dictionary<Guid, MachineDownloadInformation>();
            // Machine ID to (brand ID to highest CPFR version), filled by the first query and read
            // by both later passes.
            Dictionary<Guid, Dictionary<int, int>> tempData = new Dictionary<Guid, Dictionary<int, int>>();
            // Machine names captured alongside tempData. A key is added to both in the same row
            // branch, so every machine in tempData has a name here, which the third pass relies on
            // when it indexes this dictionary directly.
            Dictionary<Guid, string> tmpMachinesList = new Dictionary<Guid, string>();

            // All queries share this one connection. Each reader is disposed before the next
            // command runs, and the per-machine command in the third pass runs only after both
            // readers are closed.
            using (SqlConnection conn = GetSqlConnection())
            {
                //GET MACHINES ASSOCIATED WITH CLIENT INFORMATION
                using (SqlCommand command = new SqlCommand("SELECT LOG.BrandID, MAX(LOG.CPFRVersion) as CPFRVersion, LOG.MachineID, M.MachineName FROM AutoLoaderCPFRLogging LOG WITH (NOLOCK)"
                       + Environment.NewLine + "INNER JOIN Machines M WITH (NOLOCK) ON LOG.MachineID = M.MachineID"
                       + Environment.NewLine + "WHERE M.MachineID IN ("
                       + Environment.NewLine + "    SELECT MachineID"
                       + Environment.NewLine + "    FROM UsersToMachines WITH (NOLOCK)"
                       + Environment.NewLine + "    WHERE UserID IN ("
                       + Environment.NewLine + "        SELECT UserID"
                       + Environment.NewLine + "        FROM Users WITH (NOLOCK)"
                       + Environment.NewLine + "        WHERE UserName IN ("
                       + Environment.NewLine + "            SELECT IntegrationID"
                       + Environment.NewLine + "            FROM Clients WITH (NOLOCK)"
                       + Environment.NewLine + "            WHERE ClientID = @ClientID)))"
                       + Environment.NewLine + "GROUP BY LOG.MachineID, LOG.BrandID, M.MachineName", conn))
                {
                    //COMMAND PARAMETERS
                    command.Parameters.AddWithValue("@ClientID", clientID);

                    // The query groups by machine, brand and name and takes MAX(CPFRVersion), so
                    // each row is the newest CPFR version of one brand on one machine. Machines
                    // are found through Clients.IntegrationID to Users.UserName to
                    // UsersToMachines.
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // A row with any null column is skipped entirely, so that brand is
                            // treated as having no CPFR log and later gets -1.
                            if (reader["MachineID"] != DBNull.Value && reader["BrandID"] != DBNull.Value && reader["CPFRVersion"] != DBNull.Value && reader["MachineName"] != DBNull.Value)
                            {
                                Guid machineID = new Guid(reader["MachineID"].ToString());

                                if (!tempData.ContainsKey(machineID))
                                {
                                    tempData.Add(machineID, new Dictionary<int, int>());
                                }

                                Dictionary<int, int> tempD = tempData[machineID];

                                int brandID = Convert.ToInt32(reader["BrandID"]);
                                int cpfrVersion = Convert.ToInt32(reader["CPFRVersion"]);

                                // Because of the grouping, a machine and brand pair should appear
                                // once; if it does repeat, the first version read is kept.
                                if (!tempD.ContainsKey(brandID))
                                {
                                    tempD.Add(brandID, cpfrVersion);
                                }

                                string machineName = reader["MachineName"].ToString();

                                if (!tmpMachinesList.ContainsKey(machineID))
                                {
                                    tmpMachinesList.Add(machineID, machineName);
                                }
                            }
                        }
                    }
                }

                //GET AUTOLOADER PK INFORMATION FROM Database
                // 1). Find machine autoloader last started
                // 2). Find machines associated with an integration client
                // 3). Find PK versions for brands on those machines.
                //
                using (SqlCommand command = new SqlCommand("SELECT LOG.MachineID, LOG.BrandID, LOG.BrandVersion, M.MachineName, M.AutoloaderLastStarted,"
                       + Environment.NewLine + "(SELECT MAX(PublishVersion) FROM BrandVersions WITH (NOLOCK) WHERE BrandID = LOG.BrandID AND BrandPKVersion = LOG.BrandVersion) as PublishVersion"
                       + Environment.NewLine + "FROM AutoLoaderPKLogging LOG WITH (NOLOCK)"
                       + Environment.NewLine + "INNER JOIN Machines M WITH (NOLOCK) ON LOG.MachineID = M.MachineID"
                       + Environment.NewLine + "WHERE M.MachineID IN ("
                       + Environment.NewLine + "    SELECT MachineID"
                       + Environment.NewLine + "    FROM UsersToMachines WITH (NOLOCK)"
                       + Environment.NewLine + "    WHERE UserID IN ("
                       + Environment.NewLine + "        SELECT UserID"
                       + Environment.NewLine + "        FROM Users WITH (NOLOCK)"
                       + Environment.NewLine + "        WHERE UserName IN ("
                       + Environment.NewLine + "            SELECT IntegrationID"
                       + Environment.NewLine + "            FROM Clients WITH (NOLOCK)"
                       + Environment.NewLine + "            WHERE ClientID = @ClientID)))"
                       + Environment.NewLine + "ORDER BY LOG.MachineID, LOG.BrandID, LOG.BrandVersion", conn))
                {
                    //COMMAND PARAMETERS
                    command.Parameters.AddWithValue("@ClientID", clientID);

                    // This query is not grouped: it returns one row per PK log entry, ordered by
                    // machine, brand and BrandVersion, so each brand's list is built in ascending
                    // PK version order. PublishVersion is the highest publish version registered
                    // for that exact brand and PK version.
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            Guid machineID = Guid.Empty;
                            // Rows without a machine ID are dropped.
                            if (reader["MachineID"] != DBNull.Value)
                            {
                                machineID = new Guid(reader["MachineID"].ToString());

                                AutoloaderDownloadInformation brandDetails = new AutoloaderDownloadInformation();
                                if (reader["BrandID"] != DBNull.Value) brandDetails.BrandID = Convert.ToInt32(reader["BrandID"]);
                                if (reader["BrandVersion"] != DBNull.Value) brandDetails.BrandPKVersion = Convert.ToInt32(reader["BrandVersion"]);
                                // -1 marks a PK version with no matching BrandVersions row.
                                if (reader["PublishVersion"] != DBNull.Value) brandDetails.PublishVersion = Convert.ToInt32(reader["PublishVersion"]);
                                else brandDetails.PublishVersion = -1;
                                // Example: with tempData[M][5] = 3, every PK entry of brand 5 on
                                // machine M gets CPFRVersion 3, while a brand with no CPFR log on
                                // M gets -1.
                                if (tempData.ContainsKey(machineID) && tempData[machineID].ContainsKey(brandDetails.BrandID))
                                {
                                    brandDetails.CPFRVersion = tempData[machineID][brandDetails.BrandID];
                                }
                                else
                                {
                                    brandDetails.CPFRVersion = -1;
                                }

                                MachineDownloadInformation currentMachine = null;

                                // The machine entry, its name and AutoloaderLastStarted come from
                                // the first row seen for that machine; later rows only add brand
                                // entries.
                                if (!retVal.ContainsKey(machineID))
                                {
                                    currentMachine = new MachineDownloadInformation();
                                    currentMachine.MachineID = machineID;
                                    if (reader["MachineName"] != DBNull.Value)
                                    {
                                        currentMachine.MachineName = reader["MachineName"].ToString();
                                    }
                                    if (reader["AutoloaderLastStarted"] != DBNull.Value)
                                    {
                                        currentMachine.AutoloaderLastStarted = Convert.ToDateTime(reader["AutoloaderLastStarted"]);
                                    }
                                    currentMachine.BrandsToDownloads = new Dictionary<int, AutoloaderDownloadInformationList>();
                                    retVal.Add(machineID, currentMachine);
                                }

                                currentMachine = retVal[machineID];

                                if (!currentMachine.BrandsToDownloads.ContainsKey(brandDetails.BrandID))
                                {
                                    AutoloaderDownloadInformationList brandInformation = new AutoloaderDownloadInformationList();
                                    currentMachine.BrandsToDownloads.Add(brandDetails.BrandID, brandInformation);
                                }

                                // A brand collects one entry per PK log row, so PK versions 10 and
                                // 11 give a two-entry list.
                                currentMachine.BrandsToDownloads[brandDetails.BrandID].Add(brandDetails);
                            }
                        }
                    }
                }

                //GET MACHINES ASSOCIATED WITH UN-ASSOCIATED CPFR DOWNLOADS INFORMATION (BORROWED / USER-MACHINE RESTORES)
                foreach (KeyValuePair<Guid, Dictionary<int, int>> item in tempData)
                {
                    // This pass covers every machine that has CPFR logs, whether or not the PK
                    // pass already created it.
                    Guid machineID = item.Key;

                    // A machine with no PK rows at all was not returned by the second query, so
                    // its AutoloaderLastStarted is fetched separately here.
                    if (!retVal.ContainsKey(machineID))
                    {
                        MachineDownloadInformation tMachine = new MachineDownloadInformation();
                        tMachine.MachineID = machineID;
                        tMachine.MachineName = tmpMachinesList[machineID];
                        //Build brands and cpfr to download/compare
                        tMachine.BrandsToDownloads = new Dictionary<int, AutoloaderDownloadInformationList>();

                        //COLLECTION OF MACHINES IN DOWNLOAD STATE
                        using (SqlCommand autoLoaderDownloadCommand = new SqlCommand("SELECT AutoloaderLastStarted FROM Machines WITH (NOLOCK) WHERE MachineID = @MachineID", conn))
                        {
                            autoLoaderDownloadCommand.Parameters.AddWithValue("@MachineID", machineID);
                            using (SqlDataReader readerD = autoLoaderDownloadCommand.ExecuteReader())
                            {
                                // If the machine row is not found or its value is null,
                                // AutoloaderLastStarted is left unset.
                                if (readerD.Read())
                                {
                                    if (readerD["AutoloaderLastStarted"] != DBNull.Value) tMachine.AutoloaderLastStarted = Convert.ToDateTime(readerD["AutoloaderLastStarted"]);
                                }
                            }
                        }

                        retVal.Add(machineID, tMachine);
                    }

                    MachineDownloadInformation refMachine = retVal[machineID];

                    //Build list of brands and CPFR to compare.
                    foreach (KeyValuePair<int, int> brandCPFR in item.Value)
                    {
                        int brandID = brandCPFR.Key;
                        int brandCpfrVersion = brandCPFR.Value;

                        // Only brands with no PK entries get a placeholder; brands filled by the
                        // PK pass keep their entries, which already carry the CPFR version.
                        // Example: CPFR {5:3, 7:2} with PK rows for brand 5 only gives brand 7 a
                        // single entry with CPFR 2, PK -1 and Publish -1.
                        if (!refMachine.BrandsToDownloads.ContainsKey(brandID))
                        {
                            //BRAND DOWNLOAD INFORMATION
                            AutoloaderDownloadInformationList brandInformation = new AutoloaderDownloadInformationList();

                            AutoloaderDownloadInformation brandDetails = new AutoloaderDownloadInformation();
                            brandDetails.CPFRVersion = brandCpfrVersion;
                            brandDetails.BrandID = brandID;
                            brandDetails.BrandPKVersion = -1;
                            brandDetails.PublishVersion = -1;
                            brandInformation.Add(brandDetails);
                            refMachine.BrandsToDownloads.Add(brandID, brandInformation);
                        }
                    }
                }
            }


            // Machines with neither log type are absent, so a client with no linked logs yields an
            // empty dictionary.
            return retVal;
        }

        #region Translation

        /// <summary>
        /// Returns every row of Table together with, for each translation column, the base value as
        /// Default&lt;column&gt; and the translation for the culture's LCID, which is null when
        /// none exists.
        /// </summary>
        public override DataSet LoadTranslationData(string Table, List<string> KeyColumns, List<string> TranslationColumns, CultureInfo CultureInfo)
        {
            // Translation tables are named by appending "Translations" to the base table; every
            // translation method below uses the same convention.
            string TranslationTable = string.Format("{0}Translations", Table);

            string commandText = "SELECT ";

            foreach (string KeyColumn in KeyColumns)
            {
                // Table and column names go into the SQL text verbatim, so they must be valid
                // identifiers for both tables.
                commandText += string.Format("{0}.{1},", Table, KeyColumn);
            }

            foreach (string TranslationColumn in TranslationColumns)
            {
                // Example: Table "Products" and column "Name" add "Products.Name AS
                // DefaultName,ProductsTranslations.Name," to the select list.
                commandText += string.Format("{0}.{1} AS Default{1},", Table, TranslationColumn);
                commandText += string.Format("{0}.{1},", TranslationTable, TranslationColumn);
            }

            // Removes the trailing comma left by the two loops.
            commandText = commandText.TrimEnd(',');

            commandText += string.Format(" FROM {0} LEFT OUTER JOIN {1} ON ", Table, TranslationTable);

            Boolean first = true;

            // KeyColumns needs at least one entry; otherwise the ON clause begins with AND.
            foreach (string KeyColumn in KeyColumns)
            {
                if (first == false)
                {
                    commandText += " And ";
                }

                commandText += string.Format("{0}.{1} = {2}.{1}", Table, KeyColumn, TranslationTable);

                first = false;
            }

            // The LCID test sits in the ON clause rather than a WHERE, so base rows with no
            // translation for this culture still come back, with null translation columns. Example
            // for LCID 1036: "... AND ProductsTranslations.LCID = 1036".
            commandText += string.Format(" AND {0}.LCID = {1}", TranslationTable, CultureInfo.LCID);

            // Only the TranslationEdit base table is filtered by Status, and rows whose Status is
            // null or 0 are kept.
            if (Table == TranslationTables.TranslationEdit.ToString())
            {
                commandText += " WHERE Status is NULL OR Status = 0";
            }

            DataSet data = new DataSet();
            using (SqlConnection connection = GetSqlConnection())
            {
                using (SqlCommand command = new SqlCommand(commandText, connection))
                {
                    command.CommandType = CommandType.Text;

                    SqlDataAdapter adapter = new SqlDataAdapter(command);

                    // AddWithKey loads primary key information into the filled table's schema.
                    adapter.MissingSchemaAction = MissingSchemaAction.AddWithKey;

                    // The result table is named "TranslationEdit" whatever Table was, so callers
                    // must read it by that name.
                    adapter.Fill(data, "TranslationEdit");
                }
            }
            return data;
        }

        /// <summary>
        /// Upserts one translation row per data row for the culture, then deletes translation rows
        /// whose translation columns are all empty, then calls UpdateUsersLastServerUpdate, all
        /// within one transaction scope. data must contain every key and translation column.
        /// </summary>
        public override bool SaveTranslationData(string Table, DataTable data, List<string> KeyColumns, List<string> TranslationColumns, CultureInfo CultureInfo)
        {
            bool Result = false;

            // The connection is obtained inside the scope so its commands join the ambient
            // transaction. If anything throws before Complete, disposing the scope rolls back all
            // upserts and the delete.
            using (TransactionScope trans = new System.Transactions.TransactionScope())
            {
                using (SqlConnection connection = GetSqlConnection())
                {
                    try
                    {
                        string TranslationTable = string.Format("{0}Translations", Table);

                        foreach (DataRow row in data.Rows)
                        {
                            // For each row, this fetches the existing translation for its key
                            // values and this LCID.
                            string selectComandText = string.Format("SELECT * FROM {0} WHERE ", TranslationTable);
                            SqlCommand selectCommand = new SqlCommand();
                            selectCommand.Connection = connection;

                            Boolean first = true;
                            int keyIndex = 0;

                            foreach (string KeyColumn in KeyColumns)
                            {
                                if (first == false)
                                {
                                    selectComandText += " And ";
                                }

                                selectComandText += string.Format("{0}.{1} = @Key{2}", TranslationTable, KeyColumn, keyIndex);
                                // Key values are sent as string parameters built with ToString, so
                                // the server converts them to the key column types.
                                selectCommand.Parameters.AddWithValue("@Key" + keyIndex, row[KeyColumn].ToString());
                                keyIndex++;
                                first = false;
                            }

                            selectComandText += string.Format(" AND {0}.LCID='{1}'", TranslationTable, CultureInfo.LCID);
                            selectCommand.CommandText = selectComandText;
                            DataSet results = new DataSet();

                            SqlDataAdapter adapter = new SqlDataAdapter(selectCommand);

                            SqlCommandBuilder builder = new SqlCommandBuilder(adapter);
                            adapter.Fill(results, TranslationTable);

                            Boolean NewRow = false;

                            DataRow dataRow;

                            // Only the first match is used. When there is none, a new row is built
                            // carrying the key values and the LCID.
                            if (results.Tables[TranslationTable].Rows.Count > 0)
                            {
                                dataRow = results.Tables[TranslationTable].Rows[0];
                            }
                            else
                            {
                                dataRow = results.Tables[TranslationTable].NewRow();

                                foreach (string KeyColumn in KeyColumns)
                                {
                                    dataRow[KeyColumn] = row[KeyColumn];
                                }

                                dataRow["LCID"] = CultureInfo.LCID;

                                NewRow = true;
                            }

                            // Every translation column is copied, including null or empty ones. A
                            // row whose translations are all empty is then removed by the delete
                            // below.
                            foreach (string TranslationColumn in TranslationColumns)
                            {
                                dataRow[TranslationColumn] = row[TranslationColumn];
                            }

                            if (NewRow)
                            {
                                // A new row must be added to the table so that Update sends an
                                // INSERT; an existing row changed in place is sent as an UPDATE.
                                results.Tables[TranslationTable].Rows.Add(dataRow);
                            }

                            SqlCommandBuilder commandBuilder = new SqlCommandBuilder(adapter);
                            // The builder derives its statements from the SELECT * on the
                            // translation table, which needs a primary key or unique column in the
                            // result for the UPDATE to be generated.
                            adapter.UpdateCommand = commandBuilder.GetUpdateCommand();
                            adapter.Update(results, TranslationTable);


                        }

                        // This runs across the whole translation table and all LCIDs, not only the
                        // rows touched above. Example for Name and Description: "DELETE FROM
                        // ProductsTranslations WHERE  (Name IS NULL OR Name='') AND  (Description
                        // IS NULL OR Description='')".
                        string deleteEmptyRowsCommandText = string.Format("DELETE FROM {0} WHERE ", TranslationTable);

                        Boolean firstTranCol = true;
                        foreach (string TranslationColumn in TranslationColumns)
                        {
                            if (firstTranCol == false)
                            {
                                deleteEmptyRowsCommandText += " AND ";
                            }

                            deleteEmptyRowsCommandText += string.Format(" ({0} IS NULL OR {0}='')", TranslationColumn);

                            firstTranCol = false;
                        }

                        SqlCommand deleteEmptyRows = new SqlCommand(deleteEmptyRowsCommandText, connection);
                        deleteEmptyRows.ExecuteNonQuery();

                        // Called on the same connection so its change is part of the same
                        // transaction.
                        UpdateUsersLastServerUpdate(connection);

                        // Complete only marks the scope for commit; the commit happens when the
                        // scope is disposed.
                        trans.Complete();
                        Result = true;
                    }
                    catch (Exception)
                    {
                        // Exceptions propagate unchanged, and because Complete was not reached the
                        // transaction rolls back.
                        throw;
                    }
                }
            }
            // Returns true on success; a failure throws instead, so false does not reach callers.
            return Result;
        }

        /// <summary>
        /// Reports whether the named table has any rows. The name is used as given, without the
        /// "Translations" suffix.
        /// </summary>
        public override bool IsTableNeedExport(string Table)
        {
            string selectString = string.Format("SELECT Count(*) FROM {0}", Table);

            int count = 0;

            using (SqlConnection connection = GetSqlConnection())
            {
                using (SqlCommand command = new SqlCommand(selectString, connection))
                {
                    command.CommandType = CommandType.Text;

                    // COUNT(*) yields an int in SQL Server, which matches the direct cast.
                    count = (int)command.ExecuteScalar();
                }
            }

            if (count > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Works like LoadTranslationData but returns the DataTable itself. Its columns are ordered
        /// defaults, translations, LCID, then keys, and the LCID is filtered in the WHERE clause
        /// rather than the join.
        /// </summary>
        public override DataTable GetDataTableFromSQL(string Table, List<string> KeyColumns, List<string> TranslationColumns, CultureInfo culture)
        {
            StringBuilder selectQuery = new StringBuilder();

            string TranslationTable = string.Format("{0}Translations", Table);

            selectQuery.Append("SELECT ");

            foreach (string TranslationColumn in TranslationColumns)
            {
                selectQuery.AppendFormat("{0}.{1} AS Default{1}, ", Table, TranslationColumn);
            }

            foreach (string TranslationColumn in TranslationColumns)
            {
                selectQuery.AppendFormat("{0}.{1}, ", TranslationTable, TranslationColumn);
            }

            // The LCID column lets callers tell a translated row (LCID set) from a base row with
            // no translation (LCID null).
            selectQuery.AppendFormat("{0}.LCID, ", TranslationTable);

            for (int i = 0; i < KeyColumns.Count; i++)
            {
                selectQuery.AppendFormat("{0}.{1}", Table, KeyColumns[i]);
                if (i != KeyColumns.Count - 1)
                {
                    selectQuery.Append(", ");
                }
            }

            selectQuery.AppendFormat(" FROM {0} LEFT OUTER JOIN {1} ON ", Table, TranslationTable);

            Boolean first = true;
            foreach (string KeyColumn in KeyColumns)
            {
                if (first == false)
                {
                    selectQuery.Append(" And ");
                }

                selectQuery.AppendFormat("{0}.{1} = {2}.{1}", Table, KeyColumn, TranslationTable);

                first = false;
            }

            // Because LCID is tested after the join, a base row whose only translations are in
            // other languages returns nothing: the join matches those rows and the WHERE then
            // removes them. Rows with no translations at all survive with LCID null. Example: a
            // product translated only for 1036 is not returned when queried for 1031.
            selectQuery.AppendFormat(" WHERE  (LCID = '{0}' OR LCID IS NULL)", culture.LCID);

            // The Status filter applies only to the TranslationEdit base table and is combined
            // with AND.
            if (Table == TranslationTables.TranslationEdit.ToString())
            {
                selectQuery.Append(" AND (Status is NULL OR Status = 0)");
            }

            DataSet data = new DataSet();
            using (SqlConnection connection = GetSqlConnection())
            {
                using (SqlCommand command = new SqlCommand(selectQuery.ToString(), connection))
                {
                    command.CommandType = CommandType.Text;

                    SqlDataAdapter adapter = new SqlDataAdapter(command);

                    adapter.MissingSchemaAction = MissingSchemaAction.AddWithKey;
                    adapter.Fill(data, "TranslationEdit");


                }
            }
            // The table is read under the name "TranslationEdit" regardless of Table.
            return data.Tables["TranslationEdit"];


        }

        /// <summary>
        /// Writes one translated value into Table's translation table, inserting the translation
        /// row if needed. The input row is shaped as ID, ID2, ..., FIELD, plus a value column named
        /// after the culture.
        /// </summary>
        public override void SaveRowToDatabase(string Table, List<string> KeyColumns, List<string> TranslationColumns, DataRow row, CultureInfo culture)
        {

            string ID = "ID";
            string FIELD = "FIELD";
            string TranslationEdit = "TranslationEdit";
            // The value column name is the culture's English name upper-cased plus " VALUE"; for
            // an EnglishName of "French (France)" it is "FRENCH (FRANCE) VALUE".
            string searchValue = culture.EnglishName.ToUpper() + " VALUE";
            StringBuilder sb = new StringBuilder();
            List<string> keyValues = new List<string>();

            string TranslationTable = string.Format("{0}Translations", Table);

            sb.AppendFormat("SELECT * FROM {0} WHERE ", TranslationTable);

            // Key i maps to row column "ID" when i is 0 and to "ID"+(i+1) after that, so three
            // keys read ID, ID2 and ID3. The order of KeyColumns must match these columns.
            for (int i = 0; i < KeyColumns.Count; i++)
            {
                if (i == 0)
                {
                    sb.AppendFormat("{0}.{1} = @Key{2}", TranslationTable, KeyColumns[i], i);
                    keyValues.Add(row[ID].ToString());
                }
                else
                {
                    sb.AppendFormat(" And {0}.{1} = @Key{2}", TranslationTable, KeyColumns[i], i);
                    keyValues.Add(row["ID" + (i + 1)].ToString());
                }
            }

            sb.AppendFormat(" AND {0}.LCID = '{1}'", TranslationTable, culture.LCID);

            DataSet data = new DataSet();
            using (SqlConnection connection = GetSqlConnection())
            {
                using (SqlCommand command = new SqlCommand(sb.ToString(), connection))
                {
                    command.CommandType = CommandType.Text;

                    for (int i = 0; i < keyValues.Count; i++)
                    {
                        command.Parameters.AddWithValue("@Key" + i, keyValues[i]);
                    }

                    SqlDataAdapter adapter = new SqlDataAdapter(command);

                    adapter.MissingSchemaAction = MissingSchemaAction.AddWithKey;
                    // The table is filled under the name "TranslationEdit", and every later lookup
                    // uses that name.
                    adapter.Fill(data, TranslationEdit);

                    Boolean NewRow = false;

                    DataRow dataRow;

                    // Same find-or-create step as SaveTranslationData: a new row takes its keys
                    // from the same ID columns and is given the culture's LCID.
                    if (data.Tables[TranslationEdit].Rows.Count > 0)
                    {
                        dataRow = data.Tables[TranslationEdit].Rows[0];
                    }
                    else
                    {
                        dataRow = data.Tables[TranslationEdit].NewRow();

                        for (int i = 0; i < KeyColumns.Count; i++)
                        {
                            if (i == 0)
                            {
                                dataRow[KeyColumns[i]] = row[ID].ToString();
                            }
                            else
                            {
                                dataRow[KeyColumns[i]] = row["ID" + (i + 1)].ToString();
                            }
                        }

                        dataRow["LCID"] = culture.LCID;

                        NewRow = true;
                    }

                    // Only the column named by row["FIELD"] is set. If FIELD names no translation
                    // column, an existing row is left unchanged, and a new row is still inserted
                    // with only its keys and LCID.
                    foreach (string TranslationColumn in TranslationColumns)
                    {
                        if (TranslationColumn == row[FIELD].ToString())
                        {
                            dataRow[TranslationColumn] = row[searchValue];
                        }
                    }

                    if (NewRow)
                    {
                        data.Tables[TranslationEdit].Rows.Add(dataRow);
                    }

                    // The builder generates an INSERT for a new row or an UPDATE for an existing
                    // one, with the same primary key requirement as in SaveTranslationData.
                    SqlCommandBuilder builder = new SqlCommandBuilder(adapter);
                    adapter.UpdateCommand = builder.GetUpdateCommand();
                    adapter.Update(data, TranslationEdit);

                    // There is no transaction scope here, so the translation write and this call
                    // are committed separately.
                    UpdateUsersLastServerUpdate(connection);

                }
            }
        }


        /// <summary>
        /// Removes from Table's translation table every row, for any LCID, whose translation
        /// columns are all null or empty. It is the same statement as the last step of
        /// SaveTranslationData, but runs outside a transaction and does not call
        /// UpdateUsersLastServerUpdate.
        /// </summary>
        public override void DeleteEmptyRows(string Table, List<string> TranslationColumns)
        {

            using (SqlConnection connection = GetSqlConnection())
            {
                string TranslationTable = string.Format("{0}Translations", Table);

                // TranslationColumns needs at least one name; otherwise the statement ends at
                // WHERE.
                string deleteEmptyRowsCommandText = string.Format("DELETE FROM {0} WHERE ", TranslationTable);

                Boolean firstTranCol = true;
                foreach (string TranslationColumn in TranslationColumns)
                {
                    if (firstTranCol == false)
                    {
                        deleteEmptyRowsCommandText += " AND ";
                    }

                    deleteEmptyRowsCommandText += string.Format(" ({0} IS NULL OR {0}='')", TranslationColumn);

                    firstTranCol = false;
                }

                SqlCommand deleteEmptyRows = new SqlCommand(deleteEmptyRowsCommandText, connection);
                deleteEmptyRows.ExecuteNonQuery();
            }
        }
        #endregion Translation

        /// <summary>
        /// Lists the pricing profiles assigned to the user directly or through one of the user's
        /// clients, sorted by name.
        /// </summary>
        public override PricingProfiles GetUserPricingProfiles(Guid userID, bool activeOnly)
        {
            using (SqlConnection connection = GetSqlConnection())
            {
                PricingProfiles pricingProfiles = new PricingProfiles();

                StringBuilder commandText = new StringBuilder();

                commandText.Append("SELECT DISTINCT PP.ProfileID, PP.Name, PP.StartDate, PP.EndDate, PP.MarkupType FROM PricingProfiles PP \r\n\t                            INNER JOIN PricingProfileAssociations PPA on PP.ProfileID = PPA.ProfileID ");
                commandText.Append("WHERE ");

                // With activeOnly, a null StartDate or EndDate counts as open, and both bounds are
                // compared inclusively against dbo.GetTodaySmallDate, so a profile whose EndDate
                // equals that value is still included.
                if (activeOnly)
                {
                    commandText.Append("(PP.StartDate IS NULL OR PP.StartDate <= dbo.GetTodaySmallDate()) ");
                    commandText.Append("AND (PP.EndDate IS NULL OR PP.EndDate >= dbo.GetTodaySmallDate()) ");
                    commandText.Append("AND ");
                }

                // AssociationType 0 matches AssociationID against the user ID, and type 1 matches
                // it against the user's client IDs from UsersToClients. DISTINCT collapses a
                // profile linked both ways, or to several of the user's clients, into one row.
                commandText.Append("((PPA.AssociationType = 0 and PPA.AssociationID = @UserID)     \r\n\t                            OR (PPA.AssociationType = 1 and PPA.AssociationID IN (SELECT UsersToClients.ClientID FROM UsersToClients WHERE UsersToClients.UserID = @UserID)))\r\n                                ORDER BY PP.Name");

                using (SqlCommand command = new SqlCommand(commandText.ToString(), connection))
                {
                    command.CommandType = CommandType.Text;

                    command.Parameters.AddWithValue("@UserID", userID);

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // A null column leaves the matching property at whatever a new
                            // PricingProfile holds.
                            PricingProfile profile = new PricingProfile();

                            if (reader["ProfileID"] != DBNull.Value)
                            {
                                profile.ProfileID = int.Parse(reader["ProfileID"].ToString());
                            }

                            if (reader["Name"] != DBNull.Value)
                            {
                                profile.Name = reader["Name"].ToString();
                            }

                            if (reader["StartDate"] != DBNull.Value)
                            {
                                profile.StartDate = (DateTime)reader["StartDate"];
                            }

                            if (reader["EndDate"] != DBNull.Value)
                            {
                                profile.EndDate = (DateTime)reader["EndDate"];
                            }

                            if (reader["MarkupType"] != DBNull.Value)
                            {
                                profile.MarkupType = (MarkupTypes)Convert.ToInt32(reader["MarkupType"]);
                            }

                            pricingProfiles.Add(profile);
                        }
                    }
                }

                return pricingProfiles;
            }
        }

        /// <summary>
        /// Loads one profile with its preferences and associations from two result sets of a single
        /// batch, and returns null when no profile has that ID.
        /// </summary>
        public override PricingProfile GetPricingProfile(int ProfileID)
        {
            using (SqlConnection connection = GetSqlConnection())
            {
                string commandText = "SELECT PP.* FROM PricingProfiles PP WHERE PP.ProfileID=@ProfileID;" +
                                    "SELECT PPA.* FROM PricingProfileAssociations PPA WHERE PPA.ProfileID=@ProfileID;";

                PricingProfile retVal = null;

                using (SqlCommand command = new SqlCommand(commandText, connection))
                {
                    command.CommandType = CommandType.Text;

                    command.Parameters.AddWithValue("@ProfileID", ProfileID);

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // ProfileID selects one profile, so one row is expected; if several
                            // came back, each would replace retVal and the last would win.
                            retVal = new PricingProfile();

                            retVal.ProfileID = ProfileID;

                            if (reader["PreferencesXMLComp"] != DBNull.Value)
                            {
                                // The stored preferences are the zipped serialization written by
                                // AddPricingProfile, so they are unzipped before loading.
                                retVal.ProfilePreferenceGroups.LoadSerialization(Zip.UnZipData((byte[])reader["PreferencesXMLComp"]));
                            }

                            if (reader["Name"] != DBNull.Value)
                            {
                                retVal.Name = reader["Name"].ToString();
                            }

                            if (reader["StartDate"] != DBNull.Value)
                            {
                                retVal.StartDate = (DateTime)reader["StartDate"];
                            }

                            if (reader["EndDate"] != DBNull.Value)
                            {
                                retVal.EndDate = (DateTime)reader["EndDate"];
                            }

                            if (reader["MarkupType"] != DBNull.Value)
                            {
                                retVal.MarkupType = (MarkupTypes)Convert.ToInt32(reader["MarkupType"]);
                            }
                        }

                        // Load the Profile Associations
                        if (reader.NextResult() && retVal != null)
                        {
                            // Associations are read only when a profile was found, and rows with a
                            // null ID or type are skipped.
                            while (reader.Read())
                            {
                                if (reader["AssociationID"] != DBNull.Value && reader["AssociationType"] != DBNull.Value)
                                {
                                    PricingProfileAssociation association = new PricingProfileAssociation();

                                    // AssociationID is parsed as a Guid from its text, so stored
                                    // IDs must be GUIDs.
                                    association.AssociationID = new Guid(reader["AssociationID"].ToString());
                                    association.AssociationType = (PricingProfile.AssociationTypes)Convert.ToInt32(reader["AssociationType"]);

                                    retVal.ProfileAssociations.Add(association);
                                }
                            }
                        }
                    }
                }

                return retVal;
            }
        }

        /// <summary>
        /// Inserts the profile and then its associations, returning the new ProfileID, and finally
        /// calls UpdateUserLastServerUpdateForPricingPofile with that ID.
        /// </summary>
        public override int AddPricingProfile(PricingProfile pricingProfile)
        {
            int retVal = -1;

            using (SqlConnection connection = GetSqlConnection())
            {
                using (SqlCommand pricingProfileCommand = new SqlCommand("INSERT INTO PricingProfiles\r\n                                (Name, StartDate, EndDate, MarkupType, PreferencesXMLComp)\r\n                                VALUES\r\n                                (@Name, @StartDate, @EndDate, @MarkupType, @PreferencesXMLComp); \r\n                                Select SCOPE_IDENTITY()", connection))
                {
                    pricingProfileCommand.CommandType = CommandType.Text;
                    pricingProfileCommand.Parameters.AddWithValue("@Name", pricingProfile.Name);

                    // A StartDate of DateTime.MinValue or an EndDate of DateTime.MaxValue is
                    // stored as NULL, which GetUserPricingProfiles treats as unbounded. Other
                    // dates are truncated to midnight by .Date.
                    if (pricingProfile.StartDate != DateTime.MinValue)
                    {
                        pricingProfileCommand.Parameters.AddWithValue("@StartDate", pricingProfile.StartDate.Date);
                    }
                    else
                    {
                        pricingProfileCommand.Parameters.AddWithValue("@StartDate", DBNull.Value);
                    }

                    if (pricingProfile.EndDate != DateTime.MaxValue)
                    {
                        pricingProfileCommand.Parameters.AddWithValue("@EndDate", pricingProfile.EndDate.Date);
                    }
                    else
                    {
                        pricingProfileCommand.Parameters.AddWithValue("@EndDate", DBNull.Value);
                    }

                    pricingProfileCommand.Parameters.AddWithValue("@MarkupType", pricingProfile.MarkupType);
                    // Preferences are stored as a zipped serialization, which GetPricingProfile
                    // reverses.
                    pricingProfileCommand.Parameters.AddWithValue("@PreferencesXMLComp", Zip.ZipData(pricingProfile.ProfilePreferenceGroups.GetSerialization()));

                    // SCOPE_IDENTITY returns the identity created in this batch and is parsed
                    // through its text. TryParse overwrites the initial -1 and sets 0 if parsing
                    // fails, in which case the associations are skipped and 0 is returned.
                    Int32.TryParse(pricingProfileCommand.ExecuteScalar().ToString(), out retVal);

                    // Save the Profile Associations
                    if (pricingProfile.ProfileAssociations != null && retVal > 0)
                    {
                        // Each association is a separate INSERT on the same connection with no
                        // transaction around them, so a failure partway leaves the profile and the
                        // earlier associations in place.
                        foreach (PricingProfileAssociation association in pricingProfile.ProfileAssociations)
                        {
                            using (SqlCommand associationCommand = new SqlCommand("INSERT INTO PricingProfileAssociations\r\n                                        (ProfileID, AssociationID, AssociationType)\r\n                                        VALUES\r\n                                        (@ProfileID, @AssociationID, @AssociationType)", connection))
                            {
                                associationCommand.CommandType = CommandType.Text;

                                associationCommand.Parameters.AddWithValue("@ProfileID", retVal);
                                associationCommand.Parameters.AddWithValue("@AssociationID", association.AssociationID);
                                associationCommand.Parameters.AddWithValue("@AssociationType", association.AssociationType);

                                associationCommand.ExecuteNonQuery();
                            }
                        }
                    }

                    // Update the version for the pricing profiles
                    UpdateUserLastServerUpdateForPricingPofile(connection, retVal);
                }
            }

            return retVal;
        }
    }
}
