// Missing type of the data layer (parts 014 and 027), written from its callers: the provider-neutral
// commands, parameters and adapters over System.Data.Common for SQL Server, OleDb (Access) and
// SQLite (System.Data.SQLite).
using System;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data.SQLite;
using ZALDETIA.CommonLibrary;

namespace ZALDETIA
{
    /// <summary>
    /// Makes the ADO.NET objects of the provider a DataProviderType names.
    /// </summary>
    public static class DBFactory
    {
        /// <summary>The provider's factory; ODBC has none here.</summary>
        public static DbProviderFactory GetFactory(DataProviderType ProviderType)
        {
            switch (ProviderType)
            {
                case DataProviderType.SqlServer:
                    return SqlClientFactory.Instance;
                case DataProviderType.Sqlite:
                case DataProviderType.SqlServerCe:
                    return SQLiteFactory.Instance;
                case DataProviderType.MsftAccess:
                    return OleDbFactory.Instance;
                default:
                    throw new NotSupportedException("No database provider for " + ProviderType + ".");
            }
        }

        /// <summary>The provider of a local database file: Access for .mdb/.accdb, SQLite otherwise.</summary>
        public static DataProviderType GetDataProviderType(string DatabaseFile)
        {
            string extension = System.IO.Path.GetExtension(DatabaseFile ?? string.Empty).ToLowerInvariant();
            return extension == ".mdb" || extension == ".accdb" ? DataProviderType.MsftAccess : DataProviderType.Sqlite;
        }

        /// <summary>The connection string of a local database file (with its password when it has one).</summary>
        public static string GetConnectionString(DataProviderType ProviderType, string DatabaseFile, string Password)
        {
            switch (ProviderType)
            {
                case DataProviderType.Sqlite:
                    SQLiteConnectionStringBuilder sqlite = new SQLiteConnectionStringBuilder { DataSource = DatabaseFile };
                    if (!string.IsNullOrEmpty(Password))
                    {
                        sqlite.Password = Password;
                    }
                    return sqlite.ConnectionString;
                case DataProviderType.MsftAccess:
                    OleDbConnectionStringBuilder access = new OleDbConnectionStringBuilder { Provider = "Microsoft.Jet.OLEDB.4.0", DataSource = DatabaseFile };
                    if (!string.IsNullOrEmpty(Password))
                    {
                        access["Jet OLEDB:Database Password"] = Password;
                    }
                    return access.ConnectionString;
                default:
                    throw new NotSupportedException("No database file provider for " + ProviderType + ".");
            }
        }

        /// <summary>The password of a local database file: the program keeps its local files without one.</summary>
        public static string GetPassword(DataProviderType ProviderType, string DatabaseFile)
        {
            return string.Empty;
        }

        /// <summary>As GetGUID; no provider (the server) reads the same way.</summary>
        public static Guid GetGUID(DataProviderType? ProviderType, object Value)
        {
            return GetGUID(ProviderType ?? DataProviderType.SqlServer, Value);
        }

        /// <summary>As AddParameterGuid; no provider means the server.</summary>
        public static DbParameter AddParameterGuid(IDbCommand Command, string Name, Guid Value, DataProviderType? ProviderType)
        {
            return AddParameterGuid(Command, Name, Value, ProviderType ?? DataProviderType.SqlServer);
        }

        /// <summary>Whether the provider's files are SQLite databases.</summary>
        public static bool IsSQLite(DataProviderType ProviderType)
        {
            return ProviderType == DataProviderType.Sqlite || ProviderType == DataProviderType.SqlServerCe;
        }

        public static DbParameter AddParameterInt32(IDbCommand Command, string Name, int Value)
        {
            return AddParameter(Command, Name, DbType.Int32, 0, Value);
        }

        public static DbConnection GetConnection(DataProviderType ProviderType, string ConnectionString)
        {
            DbConnection conn = GetFactory(ProviderType).CreateConnection();
            conn.ConnectionString = ConnectionString;
            return conn;
        }

        public static DbCommand GetCommand(DataProviderType ProviderType)
        {
            return GetFactory(ProviderType).CreateCommand();
        }

        public static DbCommand GetCommand(DataProviderType ProviderType, string CommandText)
        {
            DbCommand cmd = GetCommand(ProviderType);
            cmd.CommandText = CommandText;
            return cmd;
        }

        public static DbCommand GetCommand(DataProviderType ProviderType, string CommandText, IDbConnection Connection)
        {
            DbCommand cmd = GetCommand(ProviderType, CommandText);
            cmd.Connection = (DbConnection)Connection;
            return cmd;
        }

        public static DbParameter GetParameter(DataProviderType ProviderType, string Name, object Value)
        {
            DbParameter p = GetFactory(ProviderType).CreateParameter();
            p.ParameterName = Name;
            // SQLite keeps GUIDs as text, the same form GetGuidSyntax writes.
            p.Value = Value == null ? DBNull.Value : (Value is Guid && IsSQLite(ProviderType) ? Value.ToString() : Value);
            return p;
        }

        public static DbDataAdapter GetDataAdapter(DataProviderType ProviderType, IDbCommand SelectCommand)
        {
            DbDataAdapter da = GetFactory(ProviderType).CreateDataAdapter();
            da.SelectCommand = (DbCommand)SelectCommand;
            return da;
        }

        /// <summary>A command builder attached to the adapter, so that its table can be written back.</summary>
        public static DbCommandBuilder BuildCommand(DataProviderType ProviderType, DbDataAdapter Adapter)
        {
            DbCommandBuilder cb = GetFactory(ProviderType).CreateCommandBuilder();
            cb.DataAdapter = Adapter;
            return cb;
        }

        /// <summary>The GUID literal of the provider, for SQL written inline.</summary>
        public static string GetGuidSyntax(DataProviderType ProviderType, Guid ID)
        {
            return SQLHelper.GetGuidSyntax(ProviderType, ID);
        }

        /// <summary>A GUID read from a column, whichever form the provider stores it in.</summary>
        public static Guid GetGUID(DataProviderType ProviderType, object Value)
        {
            if (Value == null || Value is DBNull)
            {
                return Guid.Empty;
            }
            if (Value is Guid)
            {
                return (Guid)Value;
            }
            if (Value is byte[])
            {
                return new Guid((byte[])Value);
            }
            return new Guid(Value.ToString());
        }

        /// <summary>
        /// Adds a varchar parameter of the given size. Null is sent as NULL when Nullable is set,
        /// else as an empty string.
        /// </summary>
        public static DbParameter AddParameterAnsiString(IDbCommand Command, string Name, string Value, int Size, bool Nullable)
        {
            return AddParameter(Command, Name, DbType.AnsiString, Size, Value == null ? (Nullable ? (object)DBNull.Value : string.Empty) : Value);
        }

        /// <summary>As AddParameterAnsiString, for an nvarchar parameter.</summary>
        public static DbParameter AddParameterUnicodeString(IDbCommand Command, string Name, string Value, int Size, bool Nullable)
        {
            return AddParameter(Command, Name, DbType.String, Size, Value == null ? (Nullable ? (object)DBNull.Value : string.Empty) : Value);
        }

        public static DbParameter AddParameterDate(IDbCommand Command, string Name, DateTime Value)
        {
            return AddParameter(Command, Name, DbType.DateTime, 0, Value);
        }

        /// <summary>Adds a GUID parameter; SQLite gets it as text.</summary>
        public static DbParameter AddParameterGuid(IDbCommand Command, string Name, Guid Value, DataProviderType ProviderType)
        {
            if (IsSQLite(ProviderType))
            {
                return AddParameter(Command, Name, DbType.String, 0, Value.ToString());
            }
            return AddParameter(Command, Name, DbType.Guid, 0, Value);
        }

        private static DbParameter AddParameter(IDbCommand Command, string Name, DbType Type, int Size, object Value)
        {
            DbParameter p = (DbParameter)Command.CreateParameter();
            p.ParameterName = Name;
            p.DbType = Type;
            if (Size > 0)
            {
                p.Size = Size;
            }
            p.Value = Value;
            Command.Parameters.Add(p);
            return p;
        }
    }
}
