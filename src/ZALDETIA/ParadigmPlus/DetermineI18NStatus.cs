// Missing type of the server data layer (part 048), written from its callers.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>
    /// Whether a database holds its texts as Unicode (internationalised): parameters for text
    /// columns are then NVarChar, else VarChar. Asked once per connection string.
    /// </summary>
    public static class DetermineI18NStatus
    {
        private static readonly Dictionary<string, SqlDbType> m_oCache = new Dictionary<string, SqlDbType>();

        public static SqlDbType GetVarCharType(string ConnectionString)
        {
            lock (m_oCache)
            {
                SqlDbType type;
                if (!m_oCache.TryGetValue(ConnectionString, out type))
                {
                    using (SqlConnection connection = new SqlConnection(ConnectionString))
                    using (SqlCommand command = new SqlCommand("SELECT DATA_TYPE FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = @Table AND COLUMN_NAME = @Column", connection))
                    {
                        command.Parameters.AddWithValue("@Table", "Clients");
                        command.Parameters.AddWithValue("@Column", "ClientName");
                        connection.Open();
                        object dataType = command.ExecuteScalar();
                        type = string.Equals(Convert.ToString(dataType), "nvarchar", StringComparison.OrdinalIgnoreCase) ? SqlDbType.NVarChar : SqlDbType.VarChar;
                    }
                    m_oCache[ConnectionString] = type;
                }
                return type;
            }
        }
    }
}
