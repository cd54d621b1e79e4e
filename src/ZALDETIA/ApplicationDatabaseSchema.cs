// Missing type of the data layers (parts 014 and 048), written from their callers.
using System;
using System.Data.SqlClient;

namespace ZALDETIA
{
    /// <summary>
    /// Facts about the application database's schema. The answer is cached in the caller's field.
    /// </summary>
    public static class ApplicationDatabaseSchema
    {
        /// <summary>
        /// Whether the (Braberen) database is a Masterpoint environment: one that also holds the
        /// FENMERO schema, whose scheduler and inventory tables the callers then reach through it.
        /// </summary>
        public static bool IsMasterpointEnvironment(SqlConnection Connection, ref bool? IsMasterpoint)
        {
            if (IsMasterpoint.HasValue)
            {
                return IsMasterpoint.Value;
            }
            using (SqlCommand command = new SqlCommand("SELECT CASE WHEN SCHEMA_ID(@SchemaName) IS NULL THEN 0 ELSE 1 END", Connection))
            {
                command.Parameters.AddWithValue("@SchemaName", "FENMERO");
                IsMasterpoint = Convert.ToInt32(command.ExecuteScalar()) == 1;
            }
            return IsMasterpoint.Value;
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
