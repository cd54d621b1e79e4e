// Missing type written from its callers (the customer invoice creator WelviVex, part 040).
using System;
using System.Data.Common;
using System.Data.SQLite;
using ZALDETIA.ApplicationConfiguration;
using ZALDETIA.ParadigmPlus.WebCommon;
using ZALDETIA.User;

namespace ZALDETIA.UserManagement
{
    /// <summary>
    /// Makes the user management data access of the program's local database.
    /// </summary>
    public static class ClassLibrary
    {
        public static UserManagementDataAccess CreateDataAccess(clsApplicationConfiguration AppConfig, clsUser User)
        {
            return new UserManagementDataAccess(AppConfig.LocalBrabeRenDatabase);
        }
    }

    /// <summary>
    /// Reads users' names and contact details from the local database's Users table; a detail the
    /// table has no column for stays empty.
    /// </summary>
    public class UserManagementDataAccess
    {
        private readonly string m_sDatabaseFile;

        public UserManagementDataAccess(string DatabaseFile)
        {
            m_sDatabaseFile = DatabaseFile;
        }

        /// <summary>The user with that ID; an empty list when there is none.</summary>
        public UserDataMgtList GetUserInfo(Guid UserID)
        {
            UserDataMgtList users = new UserDataMgtList();
            using (SQLiteConnection conn = new SQLiteConnection(new SQLiteConnectionStringBuilder { DataSource = m_sDatabaseFile }.ConnectionString))
            {
                conn.Open();
                using (SQLiteCommand cmd = new SQLiteCommand("SELECT * FROM Users WHERE UserID = @UserID", conn))
                {
                    cmd.Parameters.AddWithValue("@UserID", UserID.ToString());
                    using (DbDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            UserDataMgt user = new UserDataMgt();
                            user.UserName = Read(reader, "UserName");
                            user.FullName = Read(reader, "FullName");
                            user.Email = Read(reader, "Email");
                            user.Phone = Read(reader, "Phone");
                            user.CellPhoneNumber = Read(reader, "CellPhoneNumber");
                            user.Fax = Read(reader, "Fax");
                            users.Add(user);
                        }
                    }
                }
            }
            return users;
        }

        private static string Read(DbDataReader reader, string column)
        {
            for (int i = 0; i < reader.FieldCount; i++)
            {
                if (string.Equals(reader.GetName(i), column, StringComparison.OrdinalIgnoreCase))
                {
                    return reader.IsDBNull(i) ? string.Empty : reader.GetValue(i).ToString();
                }
            }
            return string.Empty;
        }
    }
}
