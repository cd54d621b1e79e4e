// Missing type written from its callers (customer add-on TelreRex, part 037); the data layer (014)
// calls further members of it.
using System;
using System.Data;
using System.Data.Common;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// Commands on the customer database files kept beside the local database, whatever their
    /// provider (SQLite .db3 here).
    /// </summary>
    public static class SQLToAccessHelper
    {
        /// <summary>A command of the connection's provider with the given SQL.</summary>
        public static DbCommand GetSqlToAccesDbCommand(string Sql, IDbConnection Connection)
        {
            DbCommand command = (DbCommand)Connection.CreateCommand();
            command.CommandText = Sql;
            return command;
        }

        /// <summary>Adds a parameter with the value (null is sent as NULL).</summary>
        public static DbParameter AddParameterToCommandWithValue(DbCommand Command, string Name, object Value)
        {
            DbParameter parameter = Command.CreateParameter();
            parameter.ParameterName = Name;
            parameter.Value = Value ?? DBNull.Value;
            Command.Parameters.Add(parameter);
            return parameter;
        }
    }
}
