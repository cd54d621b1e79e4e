// Missing type of the data layers (parts 014 and 048), written from their callers.
using System;
using System.Data.SqlClient;

namespace ZALDETIA
{
    /// <summary>
    /// Facts about the application database's schema. The answer is cached in the caller's field;
    /// how a Masterpoint environment is recognised is not part of this source tree, so an
    /// uncached question is refused.
    /// </summary>
    public static class ApplicationDatabaseSchema
    {
        public static bool IsMasterpointEnvironment(SqlConnection Connection, ref bool? IsMasterpoint)
        {
            if (IsMasterpoint.HasValue)
            {
                return IsMasterpoint.Value;
            }
            throw new NotSupportedException("Recognising a Masterpoint environment is not part of this build.");
        }

        public static bool IsMasterpointEnvironment(string ConnectionString, ref bool? IsMasterpoint)
        {
            if (IsMasterpoint.HasValue)
            {
                return IsMasterpoint.Value;
            }
            using (SqlConnection connection = new SqlConnection(ConnectionString))
            {
                connection.Open();
                return IsMasterpointEnvironment(connection, ref IsMasterpoint);
            }
        }
    }
}
