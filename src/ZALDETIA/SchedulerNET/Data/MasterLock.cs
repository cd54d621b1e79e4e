/*
 * Takes and gives back edit locks on scheduler rows through the RequestLock and ReleaseLock stored
 * procedures. Each call opens its own connection and closes it before returning. A caller requests
 * a lock on a table row, keeps the LockID it gets back, and later passes that ID to ReleaseLock. A
 * LockID of 0 means no lock was granted.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace ZALDETIA.SchedulerNET.Data
{
    /// <summary>
    /// Edit locks on scheduler rows, kept in the scheduler database by its RequestLock and
    /// ReleaseLock procedures.
    /// </summary>
    public static class MasterLock
    {
        /// <summary>
        /// Locks the row RecordID of Table for the user; the returned LockID is 0 when another
        /// user holds it.
        /// </summary>
        public static LockInfo RequestLock(SchedulerConfiguration Config, Guid UserID, string Application, MasterTables Table, int RecordID,
            bool ReadOnly, bool Override, bool Silent)
        {
            // The using blocks dispose the connection and the command when the block ends, even
            // when the procedure throws, so no connection outlives the call.
            using (SqlConnection oConn = new SqlConnection(Config.FENMEROConnectionString))
            using (SqlCommand oCmd = new SqlCommand("RequestLock", oConn))
            {
                oCmd.CommandType = CommandType.StoredProcedure;
                oCmd.CommandTimeout = Config.CommandTimeOut;
                oCmd.Parameters.AddWithValue("@UserID", UserID);
                oCmd.Parameters.AddWithValue("@Application", Application);
                oCmd.Parameters.AddWithValue("@TableID", (int)Table);
                oCmd.Parameters.AddWithValue("@RecordID", RecordID);
                oCmd.Parameters.AddWithValue("@ReadOnly", ReadOnly);
                oCmd.Parameters.AddWithValue("@Override", Override);
                oConn.Open();
                // ExecuteScalar gives the first column of the first row the procedure returns, or
                // null when it returns no rows.
                object oLockID = oCmd.ExecuteScalar();
                LockInfo oInfo = new LockInfo();
                // A missing row and a NULL value both skip this assignment, so either one leaves
                // LockID at 0, the not-granted value.
                if (oLockID != null && oLockID != DBNull.Value)
                    oInfo.LockID = Convert.ToInt32(oLockID);
                return oInfo;
            }
        }

        /// <summary>
        /// Ends the lock whose ID RequestLock returned. This overload takes a bare connection
        /// string instead of the configuration.
        /// </summary>
        public static void ReleaseLock(string ConnectionString, int LockID)
        {
            using (SqlConnection oConn = new SqlConnection(ConnectionString))
            using (SqlCommand oCmd = new SqlCommand("ReleaseLock", oConn))
            {
                oCmd.CommandType = CommandType.StoredProcedure;
                oCmd.Parameters.AddWithValue("@LockID", LockID);
                oConn.Open();
                oCmd.ExecuteNonQuery();
            }
        }
    }
}
