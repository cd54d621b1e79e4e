/*
 * Maintains which applications a group or a user may use, then optionally reports the change to
 * the ERP. Each save method takes the shared lock and opens its own connection. If ERP sync is on,
 * it reads the current assignments. It then deletes them all through a stored procedure and
 * inserts one row for each application whose name matches a set flag, all in one text batch. The
 * added and removed application IDs then go to the ERP update methods. A separate helper binds a
 * quotation's values to a caller's command and writes empty Guids and DateTime.MinValue as
 * database NULL.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using ZALDETIA.CommonLibrary;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.RemoteDataAccessSQL
{
	/// <summary>
	/// Implements IDataAccess for SQL Server.
	/// </summary>
	public partial class RemoteDataAccessSQL : IDataAccess.ARemoteDataAccessSQL
	{
		#region Group/User/Other Tables
        /// <summary>
        /// Replaces every application assignment of a group with those chosen by the six flags.
        /// Applications whose names match none of the flag names are never reinserted, so the
        /// delete step removes them for good.
        /// </summary>
        public override void SaveGroupsToApps(Guid GroupID, bool BrabeRen, bool MasterPoint, bool PKTools, bool CreateNewPK, bool EMU, bool CacheManager)
        {
            // Ends up holding every selected application ID, including ones the group already had,
            // not only new ones.
            List<Guid> lstAddAppIDs = new List<Guid>();
            // Starts as the group's current assignments (only when ERP sync is on) and loses each
            // ID that gets reselected, so what remains is what was taken away.
            List<Guid> lstRemoveAppIDs = new List<Guid>();
            // Held for the whole read, delete and insert sequence, so another save using the same
            // lock object cannot interleave and leave mixed assignments.
            lock (m_oLockObject)
            {
                using (SqlConnection Conn = new SqlConnection())
                {
                    // Each call opens its own connection from the configured location; the using
                    // block closes it on every exit path, including the early return.
                    Conn.ConnectionString = sDataBaseLocation;
                    Conn.Open();
                    if (Conn != null)
                    {
                        // Get Existing useraccess to Create a distinct list of applications
                        if (m_oAppConfig.DataSyncConfiguration.SyncUserMasterDataToERP)
                        {
                            // Reading the old assignments must happen before the delete below,
                            // otherwise the removal list would always be empty.
                            using (SqlCommand cmdSelect = new SqlCommand("SELECT ApplicationID FROM GroupsToApplications WHERE GroupID = @GroupID", Conn))
                            {
                                cmdSelect.CommandTimeout = CommandTimeOut;
                                cmdSelect.CommandType = CommandType.Text;
                                cmdSelect.Parameters.AddWithValue("@GroupID", GroupID);
                                // The reader is closed before the next command runs on the same
                                // connection, because a connection without multiple active result
                                // sets allows only one open reader.
                                SqlDataReader rd = cmdSelect.ExecuteReader();
                                while (rd.Read())
                                {
                                    // Guid.Parse throws if the column text is not a valid Guid,
                                    // which aborts the save before anything is deleted.
                                    lstRemoveAppIDs.Add(Guid.Parse(rd["ApplicationID"].ToString()));
                                }
                                rd.Close();
                            }
                        }
                        string sSQL = "";
                        // Removes all of the group's existing rows, so the inserts below rebuild
                        // the set from scratch instead of merging with it.
                        using (SqlCommand cmdSelect = new SqlCommand("DeleteGroupsToApps", Conn))
                        {
                            cmdSelect.CommandTimeout = CommandTimeOut;
                            cmdSelect.CommandType = CommandType.StoredProcedure;
                            cmdSelect.Parameters.AddWithValue("@GroupID", GroupID);
                            cmdSelect.ExecuteNonQuery();
                        }
                        ApplicationsList lstApps = new ApplicationsList();
                        // The application catalogue is read on every call, and its names decide
                        // which flag controls each application.
                        lstApps = GetApplications();
                        // Each selected application adds this prefix plus a VALUES clause, and the
                        // statements run back to back as one batch in a single round trip.
                        string sInsertSQL = "INSERT INTO GroupsToApplications (GroupID, ApplicationID) ";
                        for (int i = 0; i < lstApps.Count; i++)
                        {
                            Applications clsApplications = lstApps[i];
                            // The Guids are written into the SQL text in their standard string
                            // form inside quotes.
                            string sValueSQL = "VALUES ('" + GroupID.ToString() + "', '" + clsApplications.ApplicationID.ToString() + "')";
                            // Names are trimmed and lower-cased before comparison, so " BrabeRen "
                            // and "braberen" both match. Only an exact match after that counts.
                            if (clsApplications.ApplicationName.Trim().ToLower().CompareTo("braberen") == 0)
                            {
                                if (BrabeRen)
                                {
                                    if (clsApplications.ApplicationID.ToString().Length > 0)
                                    {
                                        sSQL = sSQL + sInsertSQL + sValueSQL;
                                        lstAddAppIDs.Add(clsApplications.ApplicationID);
                                        // Example: the group had A, B and C, and the flags select
                                        // A and D. Add becomes {A, D} and remove becomes {B, C},
                                        // since removing A takes it off the old list.
                                        lstRemoveAppIDs.Remove(clsApplications.ApplicationID);
                                    }
                                }
                            }
                            else if (clsApplications.ApplicationName.Trim().ToLower().CompareTo("masterpoint") == 0 || clsApplications.ApplicationName.Trim().ToLower().CompareTo("scheduler") == 0)
                            {
                                // One flag controls two catalogue entries, "masterpoint" and
                                // "scheduler", so both are granted or both are left out.
                                if (MasterPoint)
                                {
                                    if (clsApplications.ApplicationID.ToString().Length > 0)
                                    {
                                        sSQL = sSQL + sInsertSQL + sValueSQL;
                                        lstAddAppIDs.Add(clsApplications.ApplicationID);
                                        lstRemoveAppIDs.Remove(clsApplications.ApplicationID);
                                    }
                                }
                            }
                            else if (clsApplications.ApplicationName.Trim().ToLower().CompareTo("pktools") == 0)
                            {
                                if (PKTools)
                                {
                                    if (clsApplications.ApplicationID.ToString().Length > 0)
                                    {
                                        sSQL = sSQL + sInsertSQL + sValueSQL;
                                        lstAddAppIDs.Add(clsApplications.ApplicationID);
                                        lstRemoveAppIDs.Remove(clsApplications.ApplicationID);
                                    }
                                }
                            }
                            else if (clsApplications.ApplicationName.Trim().ToLower().CompareTo("createnewpk") == 0)
                            {
                                if (CreateNewPK)
                                {
                                    if (clsApplications.ApplicationID.ToString().Length > 0)
                                    {
                                        sSQL = sSQL + sInsertSQL + sValueSQL;
                                        lstAddAppIDs.Add(clsApplications.ApplicationID);
                                        lstRemoveAppIDs.Remove(clsApplications.ApplicationID);
                                    }
                                }
                            }
                            else if (clsApplications.ApplicationName.Trim().ToLower().CompareTo("emu") == 0)
                            {
                                if (EMU)
                                {
                                    if (clsApplications.ApplicationID.ToString().Length > 0)
                                    {
                                        sSQL = sSQL + sInsertSQL + sValueSQL;
                                        lstAddAppIDs.Add(clsApplications.ApplicationID);
                                        lstRemoveAppIDs.Remove(clsApplications.ApplicationID);
                                    }
                                }
                            }
                            else if (clsApplications.ApplicationName.Trim().ToLower().CompareTo("cachemanager") == 0)
                            {
                                if (CacheManager)
                                {
                                    if (clsApplications.ApplicationID.ToString().Length > 0)
                                    {
                                        sSQL = sSQL + sInsertSQL + sValueSQL;
                                        lstAddAppIDs.Add(clsApplications.ApplicationID);
                                        lstRemoveAppIDs.Remove(clsApplications.ApplicationID);
                                    }
                                }
                            }

                        }
                        // When no flag selects an application, no batch runs, but the ERP is still
                        // told of the removals. The rows have already been deleted by then,
                        // so the group is left with no applications.
                        if (sSQL.Length > 0)
                        {
                            // The batch holds every insert for this call, so it either runs as one
                            // command or fails as a whole at this step. The earlier delete has
                            // already been executed by then.
                            using (SqlCommand cmdSQLUpdate = new SqlCommand(sSQL, Conn))
                            {
                                cmdSQLUpdate.CommandType = CommandType.Text;
                                cmdSQLUpdate.ExecuteNonQuery();
                                {
                                    if (m_oAppConfig.DataSyncConfiguration.SyncUserMasterDataToERP)
                                    {
                                        SendGroupToApplicationUpdate(GroupID, lstAddAppIDs, lstRemoveAppIDs);
                                    }
                                    // Returns early after the ERP update so the else branch below
                                    // cannot send the update a second time.
                                    return;
                                }
                            }
                        }
                        else if (m_oAppConfig.DataSyncConfiguration.SyncUserMasterDataToERP)
                        {
                            // With sync on and nothing selected, the add list is empty and the
                            // remove list holds every application the group had.
                            SendGroupToApplicationUpdate(GroupID, lstAddAppIDs, lstRemoveAppIDs);
                        }
                    }
                }

            }
        }
        /// <summary>
        /// Does the same as SaveGroupsToApps, but for one user, using the user tables and the user
        /// stored procedure. The flag-to-name rules are the same.
        /// </summary>
        public override void SaveUsersToApps(Guid UserID, bool BrabeRen, bool MasterPoint, bool PKTools, bool CreateNewPK, bool EMU, bool CacheManager)
        {
            lock (m_oLockObject)
            {
                // Unlike the group version, these lists are created inside the lock; they stay
                // local to the call either way.
                List<Guid> lstAddAppIDs = new List<Guid>();
                List<Guid> lstRemoveAppIDs = new List<Guid>();
                using (SqlConnection Conn = new SqlConnection())
                {
                    Conn.ConnectionString = sDataBaseLocation;
                    Conn.Open();
                    if (Conn != null)
                    {

                        string sSQL = "";
                        // Get Existing useraccess to Create a distinct list of applications
                        if (m_oAppConfig.DataSyncConfiguration.SyncUserMasterDataToERP)
                        {
                            // Reads the user's assignments before the delete so the ERP removal
                            // list reflects the state before this call.
                            using (SqlCommand cmdSelect = new SqlCommand("SELECT ApplicationID FROM UsersToApplications WHERE UserID = @UserID", Conn))
                            {
                                cmdSelect.CommandTimeout = CommandTimeOut;
                                cmdSelect.CommandType = CommandType.Text;
                                cmdSelect.Parameters.AddWithValue("@UserID", UserID);
                                SqlDataReader rd = cmdSelect.ExecuteReader();
                                while (rd.Read())
                                {
                                    lstRemoveAppIDs.Add(Guid.Parse(rd["ApplicationID"].ToString()));
                                }
                                rd.Close();
                            }
                        }
                        // Clears all of the user's rows; the inserts below then define the
                        // complete new set.
                        using (SqlCommand cmdSelect = new SqlCommand("DeleteUsersToApps", Conn))
                        {
                            cmdSelect.CommandTimeout = CommandTimeOut;
                            cmdSelect.CommandType = CommandType.StoredProcedure;
                            cmdSelect.Parameters.AddWithValue("@UserID", UserID);
                            cmdSelect.ExecuteNonQuery();
                        }
                        ApplicationsList lstApps = new ApplicationsList();
                        lstApps = GetApplications();
                        // Prefix for each per-application insert; it is joined with a VALUES
                        // clause that carries the user ID.
                        string sInsertSQL = "INSERT INTO UsersToApplications (UserID, ApplicationID) ";
                        for (int i = 0; i < lstApps.Count; i++)
                        {
                            Applications clsApplications = lstApps[i];
                            string sValueSQL = "VALUES ('" + UserID.ToString() + "', '" + clsApplications.ApplicationID.ToString() + "')";
                            // Same lower-cased, trimmed name test as the group version; catalogue
                            // names outside these six are never reinserted for users.
                            if (clsApplications.ApplicationName.Trim().ToLower().CompareTo("braberen") == 0)
                            {
                                if (BrabeRen)
                                {
                                    if (clsApplications.ApplicationID.ToString().Length > 0)
                                    {
                                        sSQL = sSQL + sInsertSQL + sValueSQL;
                                        lstAddAppIDs.Add(clsApplications.ApplicationID);
                                        lstRemoveAppIDs.Remove(clsApplications.ApplicationID);
                                    }
                                }
                            }
                            else if (clsApplications.ApplicationName.Trim().ToLower().CompareTo("masterpoint") == 0 || clsApplications.ApplicationName.Trim().ToLower().CompareTo("scheduler") == 0)
                            {
                                // Grants or withholds both "masterpoint" and "scheduler" together,
                                // as in the group method.
                                if (MasterPoint)
                                {
                                    if (clsApplications.ApplicationID.ToString().Length > 0)
                                    {
                                        sSQL = sSQL + sInsertSQL + sValueSQL;
                                        lstAddAppIDs.Add(clsApplications.ApplicationID);
                                        lstRemoveAppIDs.Remove(clsApplications.ApplicationID);
                                    }
                                }
                            }
                            else if (clsApplications.ApplicationName.Trim().ToLower().CompareTo("pktools") == 0)
                            {
                                if (PKTools)
                                {
                                    if (clsApplications.ApplicationID.ToString().Length > 0)
                                    {
                                        sSQL = sSQL + sInsertSQL + sValueSQL;
                                        lstAddAppIDs.Add(clsApplications.ApplicationID);
                                        lstRemoveAppIDs.Remove(clsApplications.ApplicationID);
                                    }
                                }
                            }
                            else if (clsApplications.ApplicationName.Trim().ToLower().CompareTo("createnewpk") == 0)
                            {
                                if (CreateNewPK)
                                {
                                    if (clsApplications.ApplicationID.ToString().Length > 0)
                                    {
                                        sSQL = sSQL + sInsertSQL + sValueSQL;
                                        lstAddAppIDs.Add(clsApplications.ApplicationID);
                                        lstRemoveAppIDs.Remove(clsApplications.ApplicationID);
                                    }
                                }
                            }
                            else if (clsApplications.ApplicationName.Trim().ToLower().CompareTo("emu") == 0)
                            {
                                if (EMU)
                                {
                                    if (clsApplications.ApplicationID.ToString().Length > 0)
                                    {
                                        sSQL = sSQL + sInsertSQL + sValueSQL;
                                        lstAddAppIDs.Add(clsApplications.ApplicationID);
                                        lstRemoveAppIDs.Remove(clsApplications.ApplicationID);
                                    }
                                }
                            }
                            else if (clsApplications.ApplicationName.Trim().ToLower().CompareTo("cachemanager") == 0)
                            {
                                if (CacheManager)
                                {
                                    if (clsApplications.ApplicationID.ToString().Length > 0)
                                    {
                                        sSQL = sSQL + sInsertSQL + sValueSQL;
                                        lstAddAppIDs.Add(clsApplications.ApplicationID);
                                        lstRemoveAppIDs.Remove(clsApplications.ApplicationID);
                                    }
                                }
                            }

                        }
                        // An empty batch means no application was selected. The user then keeps no
                        // assignments, and the ERP update still reports the removals.
                        if (sSQL.Length > 0)
                        {
                            // All selected inserts run as one command on the connection that
                            // already ran the delete.
                            using (SqlCommand cmdSQLUpdate = new SqlCommand(sSQL, Conn))
                            {
                                cmdSQLUpdate.CommandType = CommandType.Text;
                                cmdSQLUpdate.ExecuteNonQuery();
                                {
                                    if (m_oAppConfig.DataSyncConfiguration.SyncUserMasterDataToERP)
                                    {
                                        // Sends the selected IDs and the previous IDs that were
                                        // not reselected; this runs only after the insert batch
                                        // has succeeded.
                                        SendUserToAppUpdate(UserID, lstAddAppIDs, lstRemoveAppIDs);
                                    }
                                    return;
                                }
                            }
                        } //End if SSQL..
                        else if (m_oAppConfig.DataSyncConfiguration.SyncUserMasterDataToERP)
                        {
                            // Reached only when no application was selected; the removal list then
                            // holds all of the user's former assignments.
                            SendUserToAppUpdate(UserID, lstAddAppIDs, lstRemoveAppIDs);
                        }
                    } //End if..(Conn != null)  
                }

            }

        }
        #endregion
        /// <summary>
        /// Binds quotation values to a command the caller supplies, whose SQL must use these
        /// parameter names. Empty Guid and DateTime.MinValue mean "no value" and are stored as
        /// NULL.
        /// </summary>
        private void FillQuotes2Parameters(SqlCommand cmd, clsQuotation quote, DateTime quoteLastModified)
        {
            // Declared as TinyInt, so the converted version must fit in 0 to 255 when the command
            // runs.
            cmd.Parameters.Add("@HashCodeTypeVersion", SqlDbType.TinyInt).Value = Convert.ToInt32(quote.HashCodeTypeVersion);
            // Guid.Empty marks a quote with no build token; it becomes NULL instead of a row of
            // zero bytes.
            if (quote.MyBuildTokenId != Guid.Empty)
            {
                cmd.Parameters.Add("@MyBuildTokenId", SqlDbType.UniqueIdentifier).Value = quote.MyBuildTokenId;
            }
            else
            {
                cmd.Parameters.Add("@MyBuildTokenId", SqlDbType.UniqueIdentifier).Value = DBNull.Value;
            }
            // The last-modified time comes from the caller, not from the quote, so the caller
            // decides which timestamp gets stored.
            cmd.Parameters.AddWithValue("@QuoteLastModified", SqlDbType.SmallDateTime).Value = quoteLastModified;
            // DateTime.MinValue means no price lock expiry; any other value is boxed and stored
            // unchanged.
            object priceLockExpiration = (quote.PriceLockExpiration == DateTime.MinValue) ? DBNull.Value : (object)quote.PriceLockExpiration;
            cmd.Parameters.AddWithValue("@PriceLockExpiration", SqlDbType.SmallDateTime).Value = priceLockExpiration;
            // Same rule for the price lock reference: MinValue becomes NULL, so a quote without a
            // lock stores no date here.
            object priceLockReference = (quote.PriceLockReference == DateTime.MinValue) ? DBNull.Value : (object)quote.PriceLockReference;
            cmd.Parameters.AddWithValue("@PriceLockReference", SqlDbType.SmallDateTime).Value = priceLockReference;
        }
    }//END  
}
