using System;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;
using System.Security.Cryptography;

using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Brands;

namespace ZALDETIA.LocalDataAccess
{
    /// <summary>
    /// The local database (SQLite): opening it, creating it from the shipped schema when the file is
    /// absent, the local user check and the machine information.
    /// </summary>
    public partial class clsDataAccess : IDisposable
    {
        /// <summary>The schema file that ships beside the program.</summary>
        public const string SCHEMA_FILE_NAME = "LocalDatabase.sql";

        private readonly object m_oLockObject = new object();
        private readonly string m_sRootDirectory;
        private string m_sConnectionString;

        public clsDataAccess(ClientTaxCodeLocations TaxCodeLocation, string RootDirectory, BrandFilterType BrandFilter, object BrandIDs)
        {
            m_sRootDirectory = RootDirectory;
        }

        /// <summary>The database file this object works on.</summary>
        public string DatabaseFile { get; private set; }

        /// <summary>
        /// Opens the database file, creating it from the schema beside the program when it is absent.
        /// </summary>
        public void Initialize(string DatabaseFile, string Password)
        {
            this.DatabaseFile = DatabaseFile;
            SQLiteConnectionStringBuilder oBuilder = new SQLiteConnectionStringBuilder();
            oBuilder.DataSource = DatabaseFile;
            if (!string.IsNullOrEmpty(Password))
            {
                oBuilder.Password = Password;
            }
            m_sConnectionString = oBuilder.ToString();
            if (!File.Exists(DatabaseFile))
            {
                string sSchema = File.ReadAllText(Path.Combine(m_sRootDirectory ?? AppDomain.CurrentDomain.BaseDirectory, SCHEMA_FILE_NAME));
                lock (m_oLockObject)
                {
                    using (DbConnection conn = GetDBConnection())
                    using (DbCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = sSchema;
                        cmd.ExecuteNonQuery();
                    }
                }
            }
        }

        internal DbConnection GetDBConnection()
        {
            SQLiteConnection conn = new SQLiteConnection(m_sConnectionString);
            conn.Open();
            return conn;
        }

        /// <summary>A command on an open connection with the values as named parameters (@p0, @p1 ...).</summary>
        internal DbCommand CreateCommand(DbConnection conn, string sql, params object[] values)
        {
            DbCommand cmd = conn.CreateCommand();
            cmd.CommandText = sql;
            for (int i = 0; i < values.Length; i++)
            {
                DbParameter p = cmd.CreateParameter();
                p.ParameterName = "@p" + i;
                object v = values[i];
                p.Value = v == null ? DBNull.Value : (v is Guid ? v.ToString() : v);
                cmd.Parameters.Add(p);
            }
            return cmd;
        }

        /// <summary>A program-wide setting of the local database by name (null when it is not set).</summary>
        public string GetGlobalSetting(string Name)
        {
            object o = ExecuteScalar("SELECT Value FROM GlobalSettings WHERE Name = @p0", Name);
            return o == null ? null : o.ToString();
        }

        internal object ExecuteScalar(string sql, params object[] values)
        {
            lock (m_oLockObject)
            {
                using (DbConnection conn = GetDBConnection())
                using (DbCommand cmd = CreateCommand(conn, sql, values))
                {
                    object o = cmd.ExecuteScalar();
                    return o == DBNull.Value ? null : o;
                }
            }
        }

        internal int ExecuteNonQuery(string sql, params object[] values)
        {
            lock (m_oLockObject)
            {
                using (DbConnection conn = GetDBConnection())
                using (DbCommand cmd = CreateCommand(conn, sql, values))
                {
                    return cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Checks the user against the local users: the name and password (or salt and hashed
        /// password), an active user, an online login within the last LastLoginDayLimit days, a
        /// password that has not expired, and a seat: this computer is recorded for the user unless
        /// the user already has the most computers allowed. On a match fills the user's ID,
        /// manufacturer flag, password expiry, rights and this machine's ID.
        /// </summary>
        public bool AuthenticateUser(ZALDETIA.User.clsUser User)
        {
            LocalUser oLocal = GetLocalUser(User.UserName);
            if (oLocal == null || !oLocal.Active || !oLocal.PasswordMatches(User)
                || !oLocal.LastOnlineLogin.HasValue || (DateTime.Now - oLocal.LastOnlineLogin.Value).TotalDays > LastLoginDayLimit
                || oLocal.PasswordExpirationDate.Date <= DateTime.Today
                || !RegisterUserComputer(oLocal.UserID, Environment.MachineName, oLocal.MaxComputerNames))
            {
                return false;
            }
            User.MachineID = GetMID();
            User.UserID = oLocal.UserID;
            m_gLastUserID = oLocal.UserID;
            User.Manufacturer = oLocal.Manufacturer;
            User.PasswordExpirationDate = oLocal.PasswordExpirationDate;
            User.SecurityXML = oLocal.SecurityXML;
            return true;
        }

        /// <summary>The rights XML of the user last checked by AuthenticateUser.</summary>
        public string GetUserSecurity()
        {
            return m_sLastSecurityXML;
        }
        private string m_sLastSecurityXML = string.Empty;

        /// <summary>This machine's ID, made when the database was created.</summary>
        public Guid GetMID()
        {
            object o = ExecuteScalar("SELECT MID FROM MachineInfo LIMIT 1");
            return o == null ? Guid.Empty : new Guid((string)o);
        }

        public int GetReportsVersion()
        {
            object o = ExecuteScalar("SELECT ReportsVersion FROM MachineInfo LIMIT 1");
            return o == null ? -1 : Convert.ToInt32(o);
        }

        /// <summary>
        /// The attribute sign-off disclaimer: the local database keeps none (no table of it), so
        /// there is nothing to show.
        /// </summary>
        public string GetAttributeSignOffDisclaimer()
        {
            return string.Empty;
        }

        public void SaveServerTimeStamp(DateTime ServerTimeStamp)
        {
            ExecuteNonQuery("UPDATE MachineInfo SET ServerTimeStamp = @p0", ServerTimeStamp.ToString("o"));
        }

        /// <summary>A user row of the local database, or null when the name is unknown.</summary>
        internal LocalUser GetLocalUser(string UserName)
        {
            lock (m_oLockObject)
            {
                using (DbConnection conn = GetDBConnection())
                using (DbCommand cmd = CreateCommand(conn, "SELECT UserID, Salt, HashedPassword, Manufacturer, Active, PasswordExpirationDate, LastOnlineLogin, MaxComputerNames, SecurityXML FROM Users WHERE UserName = @p0", UserName ?? string.Empty))
                using (DbDataReader r = cmd.ExecuteReader())
                {
                    if (!r.Read())
                    {
                        return null;
                    }
                    LocalUser u = new LocalUser();
                    u.UserID = new Guid(r.GetString(0));
                    u.Salt = (byte[])r[1];
                    u.HashedPassword = (byte[])r[2];
                    u.Manufacturer = r.GetInt64(3) != 0;
                    u.Active = r.GetInt64(4) != 0;
                    u.PasswordExpirationDate = r.IsDBNull(5) ? DateTime.MaxValue : DateTime.Parse(r.GetString(5), System.Globalization.CultureInfo.InvariantCulture);
                    u.LastOnlineLogin = r.IsDBNull(6) ? (DateTime?)null : DateTime.Parse(r.GetString(6), System.Globalization.CultureInfo.InvariantCulture);
                    u.MaxComputerNames = (int)r.GetInt64(7);
                    u.SecurityXML = r.IsDBNull(8) ? string.Empty : r.GetString(8);
                    m_sLastSecurityXML = u.SecurityXML;
                    return u;
                }
            }
        }

        /// <summary>
        /// Records that the user works on this computer. False when the computer is new to the user
        /// and the user already has the most computers allowed (0 = no limit).
        /// </summary>
        internal bool RegisterUserComputer(Guid UserID, string ComputerName, int MaxComputerNames)
        {
            if (ExecuteScalar("SELECT 1 FROM UserComputers WHERE UserID = @p0 AND ComputerName = @p1", UserID, ComputerName) != null)
            {
                return true;
            }
            long lCount = (long)ExecuteScalar("SELECT COUNT(*) FROM UserComputers WHERE UserID = @p0", UserID);
            if (MaxComputerNames > 0 && lCount >= MaxComputerNames)
            {
                return false;
            }
            ExecuteNonQuery("INSERT INTO UserComputers (UserID, ComputerName) VALUES (@p0, @p1)", UserID, ComputerName);
            return true;
        }

        /// <summary>Stores a new password (a fresh salt) for the user.</summary>
        internal void SetUserPassword(Guid UserID, string Password, DateTime Expiration)
        {
            byte[] btSalt = new byte[16];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(btSalt);
            }
            ExecuteNonQuery("UPDATE Users SET Salt = @p0, HashedPassword = @p1, PasswordExpirationDate = @p2 WHERE UserID = @p3",
                btSalt, LocalUser.HashPassword(Password, btSalt), Expiration.ToString("yyyy-MM-dd"), UserID);
        }

        public void Dispose()
        {
            SQLiteConnection.ClearAllPools();
        }
    }
}
