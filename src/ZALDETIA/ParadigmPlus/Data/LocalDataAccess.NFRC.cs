/*
 * Looks up NFRC performance values (U-factor, CR, SHGC, VT, AL, extra fields and CPD) for a
 * window, alongside a few unrelated lookups: a single field, product group visibility, alternate
 * descriptions and item master extracts. GetNFRCValues asks BuildNFRCValueList for the candidate
 * value rows per group ID, ordered most specific first. It then asks BuildNFRCGroupList for those
 * groups' question/answer sets and returns the values of the first group whose answers match the
 * window. Both steps are memoised per window in the in-memory caches keyed by NFRCWindow. When
 * UseNfrcDiskCache allows it, they also read and write RaptorDB stores under PKMDBPath, which
 * other processes share through named global mutexes from CreateGlobalMutex. Anything missing from
 * those stores is fetched from the database and written back.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Data.SqlClient;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.ProductGroups;
using ZALDETIA.CommonLibrary.TerminalServer;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using ZALDETIA.ParadigmPlus;
using System.IO;
using RaptorDB;

namespace ZALDETIA.ParadigmPlus.Data
{
    /// <summary>
    /// Contain methods related to Product Groups
    /// </summary>
    public partial class LocalDataAccess : IAppDataAccess
    {
        /// <summary>
        /// Ignores all three arguments and returns false without reading or changing any data.
        /// </summary>
        public bool RenameSGData(string RenameAt, string EntryPath, string NewEntry)
        {
            return false;
        }

        #region Methods

        /// <summary>
        /// Returns the first value of one column from a table for a single equality filter, or null
        /// when no row matches or anything fails.
        /// </summary>
        public object GetFieldForTable(string FieldName, string TableName,
            string FilterField, string Criteria)
        {
            object oRetval = null;
            string sQuery = "select ";
            // Row limiting differs by provider: SqlServerCe gets TOP 1 before the field list,
            // SQLite gets LIMIT 1 at the end, and other providers get neither, so only the first
            // row is read below.
            if (m_ProviderType == DataProviderType.SqlServerCe)
            {
                sQuery += "TOP 1 ";
            }
            // Every argument is pasted into the text as is, so Criteria must already carry any
            // quoting. For example ("Name", "Series", "ID", "5") on SQLite gives "select Name FROM
            // Series WHERE ID = 5 LIMIT 1", while a string criterion has to be passed as "'ABC'".
            sQuery += FieldName + " FROM " + TableName + " WHERE " + FilterField + " = " + Criteria;
            if (m_ProviderType == DataProviderType.SQLite)
            {
                sQuery += " LIMIT 1";
            }

            using (System.Data.Common.DbCommand cmd = DBFactory.GetCommand(m_ProviderType, sQuery, this.pplusConn))
            {
                cmd.CommandType = CommandType.Text;
                // Any exception from execution or from reading the column, such as a FieldName
                // that is not a plain column name in the result, is swallowed and turns into a
                // null result.
                try 
                {
                    using (System.Data.Common.DbDataReader dr = cmd.ExecuteReader())
                    {

                        if (dr.Read())
                        {
                            // A database NULL comes back here as DBNull.Value, not as null, so
                            // callers see a different value for a NULL field than for a missing
                            // row.
                            oRetval = dr[FieldName];
                        }
                    }                    
                }
                catch
                {
                    oRetval = null;
                }
            }

            return oRetval;
        }

        #region GetNFRCValues

        /// <summary>
        /// Convenience overload that only wants the U-factor. It routes every other float output
        /// into the same throwaway variable and both string outputs into another, then returns the
        /// full overload's match flag.
        /// </summary>
        public bool GetNFRCValues(object SourceWindow, out float UFactor)
        {
            float error = -1;
            string dummy;
            // Passing one variable for CR, SHGC, VT and AL is allowed because all are out
            // parameters; only the U-factor output is meaningful to the caller.
            return this.GetNFRCValues(SourceWindow, out UFactor, out error, out error, out error, out error, out dummy, out dummy);
        }

        /// <summary>
        /// Delegates to the static helper, supplying this instance's connection and its list of
        /// dynamic NFRC rating columns.
        /// </summary>
        public Dictionary<NFRCFields, string> GetNFRCLookupDataForRow(NFRCAnswerValues perfRowData)
        {
            return DataAccessStatic.GetNFRCLookupDataForRow(this.pplusConn, perfRowData, this.m_oNFRCRatingsDynamicTableColumnList);
        }

        /// <summary>
        /// Overload without the extra-fields and CPD outputs; both are discarded.
        /// </summary>
        public bool GetNFRCValues(object SourceWindow, out float UFactor, out float CR, out float SHGC, out float VT, out float AL)
        {
            string dummy;
            return this.GetNFRCValues(SourceWindow, out UFactor, out CR, out SHGC, out VT, out AL, out dummy, out dummy);
        }

        /// <summary>
        /// Overload that discards only the extra-fields output.
        /// </summary>
        public bool GetNFRCValues(object SourceWindow, out float UFactor, out float CR, out float SHGC, out float VT, out float AL, out string CPD)
        {
            string dummy;
            return this.GetNFRCValues(SourceWindow, out UFactor, out CR, out SHGC, out VT, out AL, out dummy, out CPD);
        }

        /// <summary>
        /// Main lookup behind the overloads. It returns true only when a candidate group both
        /// matches the window's current answers and has a value row, and on true the outputs hold
        /// that row's values.
        /// </summary>
        public bool GetNFRCValues(object SourceWindow, out float UFactor, out float CR, out float SHGC, out float VT, out float AL, out string extraFields, out string CPD)
        {
            // The outputs keep their defaults of -1 and empty strings whenever no match is found,
            // so callers must test the return value before using them.
            bool bMatchFound = false;
            //start out with defaults
            UFactor = -1.0F;
            CR = -1.0F;
            SHGC = -1.0F;
            VT = -1.0F;
            AL = -1.0F;
            extraFields = string.Empty;
            CPD = string.Empty;

            //get the list of matching NfrcValues
            var nfrcValues = BuildNFRCValueList((AWindow)SourceWindow);

            //if we found a list of matching NFRC Values, search for a match
            if ((nfrcValues != null) && (nfrcValues.Keys.Count > 0))
            {
                List<NFRCGroup2> potentialNfrcGroups = null;
                // Both caches are keyed by an NFRCWindow built from the same window, so lookups
                // depend on that type's equality. Windows that compare equal share the cached
                // value list and group list.
                var key = new NFRCWindow((AWindow)SourceWindow);
                this._NFRCGroupCache.TryGetValue(key, out potentialNfrcGroups);
                // Cache miss: the group list is built once for this window key and stored below,
                // so later calls skip both the disk store and the database.
                if (potentialNfrcGroups == null)
                {
                    // Group IDs come from the value list's keys, so they are unique and the list
                    // is non-empty here. This also means BuildNFRCGroupList cannot return null on
                    // this path, because a non-empty value list already implies the schema check
                    // passed.
                    var groupIds = new int[nfrcValues.Keys.Count];
                    nfrcValues.Keys.CopyTo(groupIds, 0);
                    potentialNfrcGroups = this.BuildNFRCGroupList(groupIds);

                    // Sort this list of sorted groups so it's internal order follows the groups order.
                    var sortedNfrcGroups = new List<NFRCGroup2>(groupIds.Length);
                    // The groups come back in GroupID order (or disk order), so this join rebuilds
                    // them in the key order of the value list, which is built from the
                    // specificity-ordered query. A group with no question/answer rows has no
                    // NFRCGroup2 and drops out here, so it can never be matched.
                    sortedNfrcGroups = nfrcValues.Keys.Join
                    (
                        inner: potentialNfrcGroups,
                        outerKeySelector: groupID => groupID,
                        innerKeySelector: nfrcGroup => nfrcGroup.GroupID,
                        resultSelector: (groupID, nfrcGroup) => nfrcGroup
                    ).ToList();

                    if (sortedNfrcGroups != null)
                    {
                        potentialNfrcGroups = sortedNfrcGroups;
                    }

                    // The ordered list is cached under the same key that TryGetValue just missed
                    // on.
                    this._NFRCGroupCache.Add(key, potentialNfrcGroups);
                }

                NFRCGroup2 groupMatch = null;
                if (potentialNfrcGroups != null)
                {
                    // The first group in priority order whose questions and answers all fit the
                    // window's current QuestionGroups wins. Later, less specific groups are never
                    // checked.
                    foreach (NFRCGroup2 group in potentialNfrcGroups)
                    {
                        if (group.MatchesWindowsCurrentAnswers(((AWindow)SourceWindow).QuestionGroups))
                        {
                            groupMatch = group;
                            break;
                        }
                    }
                }
                
                NFRCValue2 match = null;
                // The matched group's ID is looked up again in the value list to fetch the
                // numbers, since the group object holds only questions and answers.
                if ((groupMatch != null) && (nfrcValues.TryGetValue(key: groupMatch.GroupID, value: out match)))
                {
                    bMatchFound = true;
                    UFactor = match.UFactor;
                    CR = match.CR;
                    SHGC = match.SHGC;
                    VT = match.VT;
                    AL = match.AL;
                    extraFields = match.ExtraFields;
                    CPD = match.CPD;
                }
            }

            return bMatchFound;
        }

        /// <summary>
        /// Returns the candidate value rows for a window keyed by group ID. The result is an empty
        /// dictionary, never null, when the schema predates NFRC integration, which makes
        /// GetNFRCValues report no match.
        /// </summary>
        private Dictionary<int, NFRCValue2> BuildNFRCValueList(AWindow SourceWindow)
        {
            var valueList = new Dictionary<int, NFRCValue2>();
            // Older schemas have no NFRC tables, so nothing is queried and nothing is cached for
            // them.
            if (this.m_eCurrentSchemaVersion >= DBSchemaVersions.NFRC_Integration)
            {
                var key = new NFRCWindow(SourceWindow);
                if (this._NFRCValueLookupCache.ContainsKey(key: key))
                {
                    valueList = this._NFRCValueLookupCache[key: key];
                }
                else
                {
                    // The disk-backed path still ends at the database on a store miss, so both
                    // branches yield the same rows; the disk store only saves the query next time.
                    valueList =  this.UseNfrcDiskCache()
                        ? this.GetNfrcValuesFromNoSql(sourceWindow: key) //get from raptor NoSQL
                        : this.GetNFRCValuesFromDatabase(SourceWindow: key); //query database

                    // Empty results are cached too, so a window with no NFRC rows is not queried
                    // again for the life of this object.
                    this._NFRCValueLookupCache.Add(key: key, value: valueList);
                }
            }

            return valueList;
        }

        /// <summary>
        /// Reads the window's value list from the shared RaptorDB value store and falls back to the
        /// database when the store has no entry, cannot be locked or fails. A database result is
        /// serialised back into the store under the window's string form as key.
        /// </summary>
        private NFRCValueList GetNfrcValuesFromNoSql(NFRCWindow sourceWindow)
        {
            NFRCValueList nfrcValues = null;
            // The store lives in an NFRC\Values folder under PKMDBPath, next to the NFRC\Groups
            // store used for question/answer sets.
            string storeLocation = Path.Combine(this.PKMDBPath, @"NFRC\Values");

            // check to see if we have a cached/serialized copy of this request
            using (var valueMutex = this.CreateGlobalMutex(name: NFRC_VALUES_MUTEX))
            {
                // A null mutex or a wait that times out skips the store entirely. The value list
                // is then null and the database path below runs instead, so locking trouble costs
                // speed, not results.
                if (valueMutex != null && valueMutex.WaitOne(LocalDataAccess.NFRC_MUTEX_TIMEOUT))
                {
                    try
                    {
                        using (var nfrcValuesDatabase = new RaptorDBString32(storeLocation, false, false, true))
                        {
                            //get from storage (true)
                            try
                            {
                                byte[] serializedData;
                                // The store key is the NFRCWindow's ToString text, so the read and
                                // the write below must build it the same way.
                                if (nfrcValuesDatabase.Get(sourceWindow.ToString(), out serializedData))
                                {
                                    nfrcValues = NFRCValueList.LoadSerialization(serializedData);
                                }
                            }
                            catch (Exception ex)
                            {
                                // Read failures go to a log file named by a relative path, so it
                                // lands in the process's current directory. If even that write
                                // fails, the error is dropped and the database fallback still
                                // runs.
                                try
                                {
                                    using (var writer = new StreamWriter("NFRC_VALUES_LOG.txt", true))
                                    {
                                        writer.WriteLine("[{0}] Error retrieving key: {1}", DateTime.Now, sourceWindow);
                                        writer.WriteLine(ex.ToString());
                                    }
                                }
                                catch
                                {}
                            }
                        }
                    }
                    finally
                    {
                        // A Mutex is owned by the thread that waited on it, so release happens in
                        // finally on the same thread. That way another process is not left blocked
                        // when the read throws.
                        valueMutex.ReleaseMutex();
                    }
                }
            }

            //no match found in local storage, so hit the database
            if (nfrcValues == null)
            {
                // The lock is not held across this query, so other processes can use the store
                // while the database runs; the lock is taken again just for the write.
                nfrcValues = this.GetNFRCValuesFromDatabase(SourceWindow: sourceWindow);

                // cache the query results locally in raptor nosql
                using (var valueMutex = this.CreateGlobalMutex(name: NFRC_VALUES_MUTEX))
                {
                    if (valueMutex != null)
                    {
                        // Serialisation happens before waiting, which keeps the time spent holding
                        // the cross-process lock short.
                        var serializedData = nfrcValues.GetBinarySerialization();

                        // On timeout the fresh result is still returned, just not stored, so the
                        // next call for this window hits the database again.
                        if (valueMutex.WaitOne(LocalDataAccess.NFRC_MUTEX_TIMEOUT))
                        {
                            try
                            {
                                using (var nfrcValuesDatabase = new RaptorDBString32(storeLocation, false, false, false))
                                {
                                    try
                                    {
                                        // Write errors are logged to the values log just like read
                                        // errors, and the database result is still returned to the
                                        // caller.
                                        nfrcValuesDatabase.Set(sourceWindow.ToString(), serializedData);

                                        // IMPORTANT!!  Cleanly release the raptor database instance so it unlocks the files
                                        // so other parallel running application instances can share this resource
                                        nfrcValuesDatabase.Shutdown();
                                    }
                                    catch (Exception ex)
                                    {
                                        try
                                        {
                                            using (var writer = new StreamWriter("NFRC_VALUES_LOG.txt", true))
                                            {
                                                writer.WriteLine("[{0}] Error inserting key: {1}", DateTime.Now, sourceWindow.ToString());
                                                writer.WriteLine(ex.ToString());
                                            }
                                        }
                                        catch {}
                                    }
                                }
                            }
                            finally
                            {
                                valueMutex.ReleaseMutex();
                            }
                        }
                    }
                }
            }

            return nfrcValues;
        }

        /// <summary>
        /// Queries every NFRC value row that applies to the window and keeps the first row per
        /// group ID, in specificity order. The caller relies on that order to rank groups.
        /// </summary>
        private NFRCValueList GetNFRCValuesFromDatabase(NFRCWindow SourceWindow)
        {
            var NfrcValuesList = new NFRCValueList();

            string sql;
            if (this.m_ProviderType == DataProviderType.SQLite)
            {
                // Each of the five ID columns either equals the window's value or is NULL, and
                // NULL acts as a wildcard. The ORDER BY counts the non-NULL columns so more
                // specific rows come first. For example, with SeriesID 7 and ProductTypeID 3, a
                // row with SeriesID 7, ProductTypeID 3 and the rest NULL scores 2 and sorts ahead
                // of an all-NULL row scoring 0.
                sql = @"SELECT [GroupID]
                                  ,[UFactor]
                                  ,[CR]
                                  ,[SHGC]
                                  ,[VT]
                                  ,[AL]
                                  {0}
                                  {1} " +
                                  @"FROM [NFRCValues]

                            WHERE ([SeriesID]               = @SID   OR [SeriesID]               IS NULL) AND
                                  ([ProductTypeID]          = @PTID  OR [ProductTypeID]          IS NULL) AND
                                  ([ShapeID]                = @SHID  OR [ShapeID]                IS NULL) AND
                                  ([BaseProductTypeID]      = @BPTID OR [BaseProductTypeID]      IS NULL) AND
                                  ([ProductConfigurationID] = @PCID  OR [ProductConfigurationID] IS NULL)
       
                            ORDER BY ((CASE WHEN [SeriesID]               IS NOT NULL THEN 1 ELSE 0 END) +
                                      (CASE WHEN [ProductTypeID]          IS NOT NULL THEN 1 ELSE 0 END) +
                                      (CASE WHEN [ShapeID]			      IS NOT NULL THEN 1 ELSE 0 END) + 
                                      (CASE WHEN [BaseProductTypeID]	  IS NOT NULL THEN 1 ELSE 0 END) + 
                                      (CASE WHEN [ProductConfigurationID] IS NOT NULL THEN 1 ELSE 0 END)) DESC
                                    {2}
                                    ,[SeriesID] DESC
                                    ,[ProductTypeID] DESC
                                    ,[ShapeID] DESC
                                    ,[BaseProductTypeID] DESC
                                    ,[ProductConfigurationID] DESC";
            }
            else
            {
                // Same query for non-SQLite providers, counting the non-NULL columns with IIf
                // instead of CASE.
                sql = @"SELECT [GroupID]
                                      ,[UFactor]
                                      ,[CR]
                                      ,[SHGC]
                                      ,[VT]
                                      ,[AL]
                                      {0}
                                      {1} " +
                                      @"FROM [NFRCValues]

                                WHERE ([SeriesID]               = @SID   OR [SeriesID]               IS NULL) AND
                                      ([ProductTypeID]          = @PTID  OR [ProductTypeID]          IS NULL) AND
                                      ([ShapeID]                = @SHID  OR [ShapeID]                IS NULL) AND
                                      ([BaseProductTypeID]      = @BPTID OR [BaseProductTypeID]      IS NULL) AND
                                      ([ProductConfigurationID] = @PCID  OR [ProductConfigurationID] IS NULL)
           
                                ORDER BY (IIf([SeriesID]               IS NOT NULL, 1, 0) +
                                          IIf([ProductTypeID]          IS NOT NULL, 1, 0) +
                                          IIf([ShapeID]                IS NOT NULL, 1, 0) +
                                          IIf([BaseProductTypeID]      IS NOT NULL, 1, 0) +
                                          IIf([ProductConfigurationID] IS NOT NULL, 1, 0)) DESC
                                        {2}
                                        ,[SeriesID] DESC
                                        ,[ProductTypeID] DESC
                                        ,[ShapeID] DESC
                                        ,[BaseProductTypeID] DESC
                                        ,[ProductConfigurationID] DESC";
            }

            // The placeholders add columns by schema level. At this level the select list becomes
            // GroupID, UFactor, CR, SHGC, VT, AL, ExtraFields, CPD, QACount, so ",9 DESC" sorts by
            // QACount: among rows of equal specificity, groups with more question/answer rows come
            // first.
            if (this.m_eCurrentSchemaVersion >= DBSchemaVersions.MarvinSequence)
            {
                string nfrcQACountQuery = ",[CPD],(SELECT count(*) FROM [NFRCGroupsToQandA] WHERE [NFRCValues].GroupID = [NFRCGroupsToQandA].GroupID) AS [QACount]";
                sql = string.Format(sql, ",[ExtraFields]", nfrcQACountQuery, ",9 DESC");
            }
            else if (this.m_eCurrentSchemaVersion >= DBSchemaVersions.NFRC_TDD)
            {
                // This level has ExtraFields but no CPD or QACount, so ties in specificity fall
                // straight through to the per-column ID ordering.
                sql = string.Format(sql, ",[ExtraFields]", string.Empty, string.Empty);
            }
            else
            {
                // Oldest layout: only the six base columns are selected, so the reader below must
                // not touch ExtraFields or CPD.
                sql = string.Format(sql, string.Empty, string.Empty, string.Empty);
            }
                       

            using (System.Data.Common.DbCommand cmd = DBFactory.GetCommand(this.m_ProviderType, sql, this.pplusConn))
            {

                // The five IDs are bound as parameters in the same order they appear in the WHERE
                // clause.
                cmd.Parameters.Add(DBFactory.GetParameter(this.m_ProviderType, "@SID", SourceWindow.SeriesID));
                cmd.Parameters.Add(DBFactory.GetParameter(this.m_ProviderType, "@PTID", SourceWindow.ProductTypeID));
                cmd.Parameters.Add(DBFactory.GetParameter(this.m_ProviderType, "@SHID", SourceWindow.ShapeID));
                cmd.Parameters.Add(DBFactory.GetParameter(this.m_ProviderType, "@BPTID", SourceWindow.BaseProductTypeID));
                cmd.Parameters.Add(DBFactory.GetParameter(this.m_ProviderType, "@PCID", SourceWindow.ProductConfigurationID));

                using (System.Data.Common.DbDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        var groupId = Convert.ToInt32(dr["GroupID"]);
                        // Only the first row seen for a group ID is kept. Because rows arrive most
                        // specific first, a group's most specific applicable row supplies its
                        // values and any later, more general rows for it are skipped.
                        if (!NfrcValuesList.ContainsKey(groupId))
                        {
                            // Missing numeric values become -1 and missing strings become empty,
                            // matching the defaults GetNFRCValues reports when nothing matches.
                            var UFactor = -1F;
                            var CR = -1F;
                            var SHGC = -1F;
                            var VT = -1F;
                            var AL = -1F;
                            var ExtraFields = string.Empty;
                            var CPD = string.Empty;

                            if (!Convert.IsDBNull(dr["UFactor"]))
                            {
                                UFactor = Convert.ToSingle(dr["UFactor"]);
                            }

                            if (!Convert.IsDBNull(dr["CR"]))
                            {
                                CR = Convert.ToSingle(dr["CR"]);
                            }

                            if (!Convert.IsDBNull(dr["SHGC"]))
                            {
                                SHGC = Convert.ToSingle(dr["SHGC"]);
                            }

                            if (!Convert.IsDBNull(dr["VT"]))
                            {
                                VT = Convert.ToSingle(dr["VT"]);
                            }

                            if (!Convert.IsDBNull(dr["AL"]))
                            {
                                AL = Convert.ToSingle(dr["AL"]);
                            }

                            // The schema checks mirror the placeholder choice above; reading
                            // ExtraFields or CPD when the select list lacks them would throw.
                            if ((m_eCurrentSchemaVersion >= DBSchemaVersions.NFRC_TDD) && (!Convert.IsDBNull(dr["ExtraFields"])))
                            {
                                ExtraFields = dr["ExtraFields"].ToString();
                            }

                            if ((m_eCurrentSchemaVersion >= DBSchemaVersions.MarvinSequence) && (!Convert.IsDBNull(dr["CPD"])))
                            {
                                CPD = dr["CPD"].ToString();
                            }

                            // Keys are added in read order, so the key order that GetNFRCValues
                            // joins on follows the query's priority order.
                            NfrcValuesList.Add(groupId, NFRCValue2.Create(groupId, UFactor, CR, SHGC, VT, AL, ExtraFields, CPD));
                        }
                    }
                }


            }

            return NfrcValuesList;
        }

        #region NoNFRCDataToFileSystem cached globals

        /// <summary>
        /// Decides once per instance whether NFRC lookups go through the disk stores, and stores
        /// the answer in m_bUseNfrcDiskCache. Configuration or session changes after the first call
        /// are not seen.
        /// </summary>
        private bool UseNfrcDiskCache()
        {
            //fallback value for faster performance using the cached setting
            if (m_bUseNfrcDiskCache.HasValue == false)
            {
                var useDisk = false;
                //use default behavior (only allow when app configured)
                if (this.m_oAppConfig.CacheNFRCDataToFileSystem)
                {
                    //check for terminal services condition
                    if (TerminalServer.IsTerminalSession())
                    {
                        //use default behavior (not allowed in terminal services)
                        if ((this.m_oAppConfig.SharedDatabasesForTerminalServices & ZALDETIA.ParadigmPlus.ParadigmPlusAppConfigSettings.SharedDatabasesForTerminalServicesOptions.Allow_NFRC_To_Disk)
                            == ZALDETIA.ParadigmPlus.ParadigmPlusAppConfigSettings.SharedDatabasesForTerminalServicesOptions.Allow_NFRC_To_Disk)
                        {
                            //Explicitly configured to allow cache to disk
                            useDisk = true;
                        }
                        else
                        {
                            //Explicitly configured to not allow cache to disk
                            useDisk = false;
                        }
                    }
                    else
                    {
                        //do not have terminal services, allow regular setting to perform
                        useDisk = true;
                    }
                }

                // Outcome: the config flag off gives false; the flag on outside a terminal session
                // gives true; the flag on inside a terminal session gives true only when the
                // Allow_NFRC_To_Disk bit is set.
                m_bUseNfrcDiskCache = useDisk;
            }

            return m_bUseNfrcDiskCache.Value;
        }

        #endregion

        #region Mutex Helper Methods

        /// <summary>
        /// Returns a named mutex that this process can wait on and release, or null. Null comes
        /// back for an empty name, for losing a creation race, or for being refused access even
        /// after rewriting permissions. Every caller treats null as "skip the disk store".
        /// </summary>
        private Mutex CreateGlobalMutex(string name)
        {
            Mutex newMutex = null;
            if (string.IsNullOrEmpty(name) == false)
            {
                var createdNew = false;
                var notExists = false;
                var unauthorized = false;
                try
                {
                    // The first attempt opens an existing mutex with full rights. Success leaves
                    // both flags false, so the opened mutex is returned as is.
                    newMutex = Mutex.OpenExisting(name: name, rights: System.Security.AccessControl.MutexRights.FullControl);
                }
                catch (WaitHandleCannotBeOpenedException)
                { notExists = true; }
                catch (UnauthorizedAccessException)
                { unauthorized = true; }

                // Nobody has created it yet, so it is created unowned with a rule giving the
                // Everyone group full control. Processes running under other accounts can then
                // open it too.
                if (notExists == true)
                {
                    // Allows current user and the Everyone group
                    System.Security.Principal.SecurityIdentifier sid =
                         new System.Security.Principal.SecurityIdentifier(
                             System.Security.Principal.WellKnownSidType.WorldSid, null);

                    var mutexSec = new System.Security.AccessControl.MutexSecurity();
                    mutexSec.AddAccessRule(
                        new System.Security.AccessControl.MutexAccessRule(
                            identity: sid,
                            eventRights: System.Security.AccessControl.MutexRights.FullControl,
                            type: System.Security.AccessControl.AccessControlType.Allow));

                    newMutex = new Mutex(initiallyOwned: false, name: name, createdNew: out createdNew, mutexSecurity: mutexSec);
                    // createdNew is false when another process created the same name between the
                    // failed open and this call; that case yields null instead of the handle.
                    if (createdNew == false)
                    {
                        //unintended destination
                        return null;
                    }
                }
                else if (unauthorized == true)
                {
                    // Opens the existing mutex with the approriate rights.
                    try
                    {
                        // The mutex exists but full rights were refused. It is reopened with only
                        // the rights needed to read and rewrite its access list, the list is
                        // adjusted, and it is opened once more with the default rights, which are
                        // Synchronize and Modify.
                        newMutex = Mutex.OpenExisting(
                            name: name, rights: System.Security.AccessControl.MutexRights.ReadPermissions |
                            System.Security.AccessControl.MutexRights.ChangePermissions);

                        // Gets the mutex security information.
                        System.Security.AccessControl.MutexSecurity mSec = newMutex.GetAccessControl();

                        // Removes the deny rule for the current user.
                        System.Security.AccessControl.MutexAccessRule currentUserRule =
                            new System.Security.AccessControl.MutexAccessRule(
                                Environment.UserDomainName + "\\" + Environment.UserName,
                                System.Security.AccessControl.MutexRights.Modify |
                                System.Security.AccessControl.MutexRights.Synchronize,
                                System.Security.AccessControl.AccessControlType.Deny);
                        // Drops a deny rule for this user's modify and synchronize rights, if the
                        // mutex's access list holds one.
                        mSec.RemoveAccessRule(currentUserRule);

                        System.Security.Principal.SecurityIdentifier sid =
                             new System.Security.Principal.SecurityIdentifier(
                                 System.Security.Principal.WellKnownSidType.WorldSid, null);

                        // Grants the Everyone group full control, the same rule a freshly created
                        // mutex gets above.
                        mSec.AddAccessRule(
                            new System.Security.AccessControl.MutexAccessRule(
                                identity: sid,
                                eventRights: System.Security.AccessControl.MutexRights.FullControl,
                                type: System.Security.AccessControl.AccessControlType.Allow));

                        // Update the mux with the new security information.
                        newMutex.SetAccessControl(mSec);

                        // Finally, opens the mutex with ALL rights which now the current user should be able to do.
                        newMutex = Mutex.OpenExisting(name: name);
                    }
                    catch (UnauthorizedAccessException)
                    { return null; }
                }
            }

            // Exceptions other than the two handled here are not caught and reach the caller.
            return newMutex;
        }

        #endregion


        /// <summary>
        /// Loads the question/answer sets for the given group IDs from the disk store or the
        /// database. It returns null when the schema predates NFRC integration or no ID array is
        /// given.
        /// </summary>
        private List<NFRCGroup2> BuildNFRCGroupList(int[] GroupIDList)
        {
            List<NFRCGroup2> nfrcGroupList = null;

            if (this.m_eCurrentSchemaVersion >= DBSchemaVersions.NFRC_Integration && GroupIDList != null)
            {
                nfrcGroupList = this.UseNfrcDiskCache()
                    ? this.GetNFRCGroupsFromNoSql(GroupIDList: GroupIDList)
                    : this.GetNFRCGroupsFromDatabase(GroupIDList: GroupIDList);
            }

            return nfrcGroupList;
        }

        /// <summary>
        /// Reads each group's question/answer list from the shared RaptorDB group store, fetches
        /// the misses from the database in one query, and then writes the whole collected list back
        /// to the store.
        /// </summary>
        private List<NFRCGroup2> GetNFRCGroupsFromNoSql(int[] GroupIDList)
        {
            byte[] raptorDb = null;
            string storeLocation = Path.Combine(this.PKMDBPath, @"NFRC\Groups");
            var nfrcGroups = new List<NFRCGroup2>(GroupIDList.Length);
            // IDs still missing from the store; the set also collapses duplicate IDs, so the
            // database is asked for each ID at most once.
            var potentialQueryList = new HashSet<int>(GroupIDList);

            using (var valueMutex = this.CreateGlobalMutex(name: NFRC_GROUPS_MUTEX))
            {
                // When the mutex is null or times out, no ID is removed from the pending set, so
                // every group is fetched from the database.
                if (valueMutex != null && valueMutex.WaitOne(LocalDataAccess.NFRC_MUTEX_TIMEOUT))
                {
                    try
                    {
                        using (var nfrcValues = RaptorDB<int>.Open(storeLocation, false, true))
                        {
                            foreach (var groupId in GroupIDList)
                            {
                                try
                                {
                                    // The buffer is passed by ref and reused for each ID. Each hit
                                    // is deserialised right away, before the next Get can
                                    // overwrite it.
                                    if (nfrcValues.Get(groupId, ref raptorDb))
                                    {
                                        nfrcGroups.Add(new NFRCGroup2
                                        {
                                            GroupID = groupId,
                                            QandAs = NFRCQAList.LoadSerialization(raptorDb)
                                        });
                                        // Only successful reads leave the pending set; an ID whose
                                        // read throws is logged and fetched from the database like
                                        // a miss.
                                        potentialQueryList.Remove(item: groupId);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    try
                                    {
                                        using (var writer = new StreamWriter("NFRC_GROUPS_LOG.txt", true))
                                        {
                                            writer.WriteLine("[{0}] Error retrieving key: {1}", DateTime.Now, groupId);
                                            writer.WriteLine(ex.ToString());
                                        }
                                    }
                                    catch {}
                                }
                            }
                        }
                    }
                    finally
                    {
                        valueMutex.ReleaseMutex();
                    }
                }
            }

            // if we had any unique groups, perform a single query to get them
            if (potentialQueryList.Count > 0)
            {
                // Groups with no question/answer rows are not returned by the database either.
                // They stay absent from the result and from the store, so they are queried again
                // on later calls.
                nfrcGroups.AddRange(this.GetNFRCGroupsFromDatabase(potentialQueryList));

                // store these values to the local cache
                using (var valueMutex = this.CreateGlobalMutex(name: NFRC_GROUPS_MUTEX))
                {
                    if (valueMutex != null)
                    {
                        if (valueMutex.WaitOne(LocalDataAccess.NFRC_MUTEX_TIMEOUT))
                        {
                            try
                            {
                                using (var nfrcValues = RaptorDB<int>.Open(storeLocation, false, false))
                                {
                                    // Every collected group is written, including those just read
                                    // from the store, so existing entries are written again
                                    // alongside the new ones.
                                    foreach (var nfrcGroup in nfrcGroups)
                                    {
                                        try
                                        {
                                            nfrcValues.Set(nfrcGroup.GroupID, nfrcGroup.QandAs.GetBinarySerialization());
                                        }
                                        catch (Exception ex)
                                        {
                                            try
                                            {
                                                using (var writer = new StreamWriter("NFRC_GROUPS_LOG.txt", true))
                                                {
                                                    writer.WriteLine("[{0}] Error inserting key: {1}", DateTime.Now, nfrcGroup.GroupID);
                                                    writer.WriteLine(ex.ToString());
                                                }
                                            }
                                            catch {}
                                        }
                                    }

                                    // IMPORTANT!!  Cleanly release the raptor database instance so it unlocks the files
                                    // so other parallel running application instances can share this resource
                                    nfrcValues.Shutdown();
                                }

                            }
                            finally
                            {
                                valueMutex.ReleaseMutex();
                            }
                        }
                    }
                }
            }

            return nfrcGroups;
        }

        /// <summary>
        /// Fetches the question/answer rows for the given group IDs in one query and returns one
        /// NFRCGroup2 per group that has rows, ordered by GroupID.
        /// </summary>
        private List<NFRCGroup2> GetNFRCGroupsFromDatabase(IEnumerable<int> GroupIDList)
        {
            var fromDb = new List<NFRCGroup2>();
            var groupIds = new StringBuilder(capacity: GroupIDList.Count()*2);

            foreach (int GroupID in GroupIDList)
            {
                // IDs are joined into a comma list; for example 12, 40 and 7 become "12,40," and,
                // after trimming, the clause reads IN(12,40,7).
                groupIds.Append(GroupID+",");
            }

            // remove that extra comma
            if (groupIds.Length > 0)
            {
                // The callers in this file pass at least one ID, so the list is never empty when
                // the query is built.
                groupIds.Remove(groupIds.Length - 1, 1);
            }
            
            // Provider neutral SQL query.
            var query =
                "SELECT [GroupID], " +
                        "[QuestionGroupBackendName], " +
                        "[QuestionBackendName], " +
                        "[AnswerBackendName] " +
                "FROM [NFRCGroupsToQandA] " +
                "WHERE [GroupID] IN(" + groupIds + ") " +
                "ORDER BY [GroupID]";

            using (var cmd = DBFactory.GetCommand(this.m_ProviderType, query, this.pplusConn))
            {
                using (var dr = cmd.ExecuteReader())
                {
                    // Rows arrive sorted by GroupID, so all rows of a group are contiguous.
                    // Starting at -1 makes the first row open a group, assuming no real group uses
                    // that ID.
                    var latestGroup = -1;
                    NFRCGroup2 nfrcGroup = null;
                    while (dr.Read())
                    {
                        var groupId = Convert.ToInt32(dr[0]);
                        // A change of ID starts a new group; every following row with the same ID
                        // appends its question group, question and answer names to that group.
                        if (groupId != latestGroup)
                        {
                            latestGroup = groupId;
                            nfrcGroup = new NFRCGroup2 {GroupID = latestGroup};
                            fromDb.Add(nfrcGroup);
                        }

                        // ReSharper disable once PossibleNullReferenceException
                        // below was new'ed above if groupID changed above (and it's null at this point)  but
                        // the compiler doesn't realize that
                        nfrcGroup.QandAs.Add(NFRCQandA2.Create(Convert.ToString(dr[1]), Convert.ToString(dr[2]), Convert.ToString(dr[3])));
                    }
                }
            }

            // The list is in GroupID order, not priority order, which is why GetNFRCValues
            // re-sorts groups against the value list.
            return fromDb;
        }
		#endregion

        /// <summary>
        /// Decides whether a product group is visible to the current client. An ID not found among
        /// the loaded product groups counts as applying.
        /// </summary>
        public bool ProductGroupApplies(int productGroupID)
        {
            var matchingGroups = new List<clsProductGroup>(1);
            // Linear scan over the groups indexed by name, stopping at the first group with the
            // requested ID.
            foreach (clsProductGroup productGroup in ProductGroupsByName.Values)
            {
                if (productGroup.ID == productGroupID)
                {
                    matchingGroups.Add(productGroup);
                    break;
                }
            }

            // no such product group, so it applies
            if (matchingGroups.Count == 0)
            {
                return true;
            }

            // Visibility of the single found group is delegated to the shared helper, using the
            // helper's comparison date, this client's ID and its business segment code.
            return clsProductGroupsHelper.AmIVisible(true, matchingGroups, m_oProductGroupHelper.CompareDate, m_gClientID, m_sBizSegmentCode);
        }

        /// <summary>
        /// Fills the two caller-supplied tables with the client's alternate tree node names and
        /// window set names, keyed by their integer IDs. On schemas older than Alt_Descriptions it
        /// leaves them untouched.
        /// </summary>
        void GetAltDescriptions(System.Guid ClientID, System.Collections.Hashtable TreeNodeAltDescriptions,
            System.Collections.Hashtable WindowSetAltDescriptions)
        {
            if (m_eCurrentSchemaVersion >= DBSchemaVersions.Alt_Descriptions) {
                // The client ID is inlined as a literal using the provider-specific GUID syntax,
                // not bound as a parameter.
                using (System.Data.Common.DbCommand cmd = DBFactory.GetCommand(m_ProviderType,
                    "Select WindowSetID,AlternateWSName,TreeID,AlternateNodeName " +
                    "from TreeToClient where ClientID = " + DBFactory.GetGuidSyntax(m_ProviderType, ClientID),
                    this.pplusConn))
                {
                    cmd.CommandType = CommandType.Text;
                    using (System.Data.Common.DbDataReader dr = cmd.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            // the TreeID is null when the client has a customized Window Set, in which case
                            // we don't want to add to the client's treenode hash (it already exists in the
                            // master tree node has)
                            object TreeIDCheck = dr["TreeID"];
                            if (TreeIDCheck != DBNull.Value) {
                                // Hashtable.Add throws on a duplicate key, so the tables must not
                                // already hold these IDs and the client's rows must not repeat an
                                // ID.
                                TreeNodeAltDescriptions.Add(Convert.ToInt32(TreeIDCheck),
                                    dr["AlternateNodeName"].ToString());
                            }
                            // the WindowSetID will be null when the client has just a custom treenode, in which
                            // case we don't have a client window set to add to the hash
                            object WSIDCheck = dr["WindowSetID"];
                            if (WSIDCheck != DBNull.Value) {
                                WindowSetAltDescriptions.Add(Convert.ToInt32(WSIDCheck),
                                    dr["AlternateWSName"].ToString());
                            }
                        }
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// Pricing version chosen for this data access instance; the property only stores and
        /// returns the field.
        /// </summary>
        public PricingVersions PricingVersion {
            set { m_ePricingVersion = value; }
            get { return m_ePricingVersion; }
        }

        /// <summary>
        /// Brand currently in use, read from m_iCurrentBrandID; there is no setter here.
        /// </summary>
        public override int CurrentBrandID {
            get { return m_iCurrentBrandID; }
        }



        /// <summary>
        /// Marked obsolete and returns a new empty list whatever the window and shape IDs.
        /// </summary>
        [Obsolete]
        public List<KeyValuePair<int, string>> GetCSDetailInfo(int windowID, int shapeID) {
            return new List<KeyValuePair<int, string>>();
        }



        /// <summary>
        /// Schema version of the connected database; the queries in this class check it to decide
        /// which tables and columns they may use.
        /// </summary>
        public DBSchemaVersions CurrentSchemaVersion
        {
            get
            {
                return this.m_eCurrentSchemaVersion;
            }
        }

        /// <summary>
        /// Returns the item master extract with the given code, joined to its item group name, or
        /// null when the schema is too old, no row matches or any error occurs.
        /// </summary>
        public ItemMasterExtract GetItemMasterExtract(string Code)
        {
            if (m_eCurrentSchemaVersion < DBSchemaVersions.ItemMasterExtracts)
                return null;

            ItemMasterExtract ret = null;

            StringBuilder sbSQL = null;

            sbSQL = new StringBuilder();
            sbSQL.AppendLine("SELECT IME.ID, IME.Code, IME.Cost, IME.LaborCost, IME.OverheadCost, IME.Volume,");
            sbSQL.AppendLine("IME.Weight, IME.WasteFactor, IME.SpecialOrder, IME.GroupID, IGE.Name");
            // Field1 and Field2 exist only from UpgradeTo1090 on; the reader below checks the same
            // version before reading them.
            if (this.m_eCurrentSchemaVersion >= DBSchemaVersions.UpgradeTo1090) {
                sbSQL.AppendLine(", IME.Field1, IME.Field2");
            }
            sbSQL.AppendLine("FROM ItemMasterExtracts AS IME");
            // The inner join leaves out items whose GroupID has no matching item group row, so
            // such codes return null.
            sbSQL.AppendLine("INNER JOIN ItemGroupExtracts AS IGE ON IME.GroupID = IGE.GroupID");
            sbSQL.Append("WHERE IME.Code = @Code");
            using (System.Data.Common.DbCommand Comm = DBFactory.GetCommand(m_ProviderType, sbSQL.ToString(), this.pplusConn))
            {
                // A null code is bound as a database NULL; under standard SQL, an equality test
                // against NULL matches no row, so the result is null.
                Comm.Parameters.Add(DBFactory.GetParameter(m_ProviderType, "@Code", (object)Code ?? DBNull.Value));
                try
                {
                    using (DbDataReader dr = Comm.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            // Values are read through text and then parsed, so a NULL numeric
                            // column becomes an empty string and makes Parse throw, which the
                            // catch below turns into null. bool.Parse accepts only the text True
                            // or False in any case.
                            ret = new ItemMasterExtract()
                                {
                                    Code = dr["Code"].ToString(),
                                    Cost = float.Parse(dr["Cost"].ToString()),
                                    GroupID = int.Parse(dr["GroupID"].ToString()),
                                    GroupName = dr["Name"].ToString(),
                                    ID = int.Parse(dr["ID"].ToString()),
                                    LaborCost = float.Parse(dr["LaborCost"].ToString()),
                                    OverheadCost = float.Parse(dr["OverheadCost"].ToString()),
                                    SpecialOrder = bool.Parse(dr["SpecialOrder"].ToString()),
                                    Volume = float.Parse(dr["Volume"].ToString()),
                                    WasteFactor = float.Parse(dr["WasteFactor"].ToString()),
                                    Weight = float.Parse(dr["Weight"].ToString())
                                };
                            if (this.m_eCurrentSchemaVersion >= DBSchemaVersions.UpgradeTo1090)
                            {
                                ret.ExtraField1 = (dr["Field1"] != DBNull.Value) ? dr["Field1"].ToString() : string.Empty;
                                ret.ExtraField2 = (dr["Field2"] != DBNull.Value) ? dr["Field2"].ToString() : string.Empty;
                            }
                            else
                            {
                                ret.ExtraField1 = string.Empty;
                                ret.ExtraField2 = string.Empty;
                            }
                            // Only the first matching row is used.
                            break;
                        }
                    }
                }
                catch
                {
                }
            }

            // Null means any of the cases above; callers cannot tell a missing code from a failed
            // read.
            return ret;
        }
    }
}
