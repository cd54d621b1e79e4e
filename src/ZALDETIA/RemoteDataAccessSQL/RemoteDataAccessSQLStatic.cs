// Missing helpers of the server data layer (part 048), written from their callers: the unit
// configuration and unit drawing hash store and the quote lookup shared by the data access
// classes. Each runs the stored procedure of its own name on the connection it is given.
using System;
using System.Data;
using System.Data.SqlClient;

namespace ZALDETIA.RemoteDataAccessSQL
{
    /// <summary>
    /// Each helper runs one stored procedure on a connection the caller owns and must already have
    /// opened, since executing a command on a closed SqlConnection throws; disposing the command
    /// leaves that connection open.
    /// </summary>
    public static class RemoteDataAccessSQLStatic
    {
        /// <summary>
        /// CommandTimeout is in seconds, and a value of 0 lets the call wait without limit.
        /// </summary>
        private static SqlCommand CreateProcedure(string name, SqlConnection connection, int commandTimeOut)
        {
            return new SqlCommand(name, connection) { CommandType = CommandType.StoredProcedure, CommandTimeout = commandTimeOut };
        }

        public static Guid GetQuoteIDFromLineItemMaster(SqlConnection connection, int commandTimeOut, Guid LineItemMasterID)
        {
            using (SqlCommand command = CreateProcedure("GetQuoteIDFromLineItemMaster", connection, commandTimeOut))
            {
                command.Parameters.AddWithValue("@LineItemMasterID", LineItemMasterID);
                // ExecuteScalar reads only the first column of the first row, and gives null when
                // the procedure returns no rows.
                object result = command.ExecuteScalar();
                // A missing row and a NULL value both come back as Guid.Empty, so callers cannot
                // tell them apart; any other value must be a uniqueidentifier for the cast to
                // succeed.
                return (result == null || result == DBNull.Value) ? Guid.Empty : (Guid)result;
            }
        }

        public static bool UnitHashExists(string hashCode, int checkDigit, bool checkAttributeXML, SqlConnection connection, int commandTimeOut)
        {
            using (SqlCommand command = CreateProcedure("UnitHashExists", connection, commandTimeOut))
            {
                command.Parameters.AddWithValue("@HashCode", hashCode);
                // The check digit is passed under the parameter name @checksum, as it is in every
                // helper here.
                command.Parameters.AddWithValue("@checksum", checkDigit);
                command.Parameters.AddWithValue("@CheckAttributeXML", checkAttributeXML);
                // An empty result is turned into 0, so the answer is true only for a positive
                // scalar; for example 2 gives true, while 0 or no row gives false.
                return Convert.ToInt32(command.ExecuteScalar() ?? 0) > 0;
            }
        }

        public static void AddUnitConfigHash(string hashCode, int checkDigit, byte[] unitConfigXML, byte[] attributeHistoryXML, SqlConnection connection, int commandTimeOut, string oldHashCode, int oldCheckSum)
        {
            using (SqlCommand command = CreateProcedure("AddUnitConfigHash", connection, commandTimeOut))
            {
                command.Parameters.AddWithValue("@HashCode", hashCode);
                command.Parameters.AddWithValue("@checksum", checkDigit);
                // Null arrays and a null old hash code are sent as DBNull.Value, because a
                // parameter holding a plain null is treated as not supplied and the procedure call
                // fails.
                command.Parameters.AddWithValue("@UnitConfigXML", (object)unitConfigXML ?? DBNull.Value);
                command.Parameters.AddWithValue("@AttributeHistoryXML", (object)attributeHistoryXML ?? DBNull.Value);
                command.Parameters.AddWithValue("@OldHashCode", (object)oldHashCode ?? DBNull.Value);
                // The old checksum is sent as given, even when oldHashCode is null.
                command.Parameters.AddWithValue("@OldChecksum", oldCheckSum);
                command.ExecuteNonQuery();
            }
        }

        public static void UpdateUnitConfigHashDate(string hashCode, int checkDigit, SqlConnection connection, int commandTimeOut)
        {
            using (SqlCommand command = CreateProcedure("UpdateUnitConfigHashDate", connection, commandTimeOut))
            {
                command.Parameters.AddWithValue("@HashCode", hashCode);
                command.Parameters.AddWithValue("@checksum", checkDigit);
                command.ExecuteNonQuery();
            }
        }

        public static byte[] LoadUnitConfigHash(string hashCode, int checkDigit, SqlConnection connection, int commandTimeOut)
        {
            // Shares LoadBytes with the drawing lookup, which differs only in the procedure it
            // names.
            return LoadBytes("LoadUnitConfigHash", hashCode, checkDigit, connection, commandTimeOut);
        }

        public static byte[] LoadUnitDrawingHash(string hashCode, int checkDigit, SqlConnection connection, int commandTimeOut)
        {
            return LoadBytes("LoadUnitDrawingHash", hashCode, checkDigit, connection, commandTimeOut);
        }

        public static bool UnitDrawingHashExists(string hashCode, int checkDigit, SqlConnection connection, int commandTimeOut)
        {
            using (SqlCommand command = CreateProcedure("UnitDrawingHashExists", connection, commandTimeOut))
            {
                command.Parameters.AddWithValue("@HashCode", hashCode);
                command.Parameters.AddWithValue("@checksum", checkDigit);
                // Reads the scalar the same way as UnitHashExists, so a missing row counts as
                // false.
                return Convert.ToInt32(command.ExecuteScalar() ?? 0) > 0;
            }
        }

        private static byte[] LoadBytes(string procedure, string hashCode, int checkDigit, SqlConnection connection, int commandTimeOut)
        {
            using (SqlCommand command = CreateProcedure(procedure, connection, commandTimeOut))
            {
                command.Parameters.AddWithValue("@HashCode", hashCode);
                command.Parameters.AddWithValue("@checksum", checkDigit);
                object result = command.ExecuteScalar();
                // Gives null when there is no row or the value is NULL; any other value must be
                // binary for the byte array cast to succeed.
                return (result == null || result == DBNull.Value) ? null : (byte[])result;
            }
        }
    }
}
