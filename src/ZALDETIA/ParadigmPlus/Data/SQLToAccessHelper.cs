// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Data;
using System.Data.OleDb;
using System.Data.SQLite;
using System.IO;

namespace ZALDETIA.ParadigmPlus.Data
{
    /// <summary>
    /// The local copies of server databases ("SQL to Access"): SQLite (.db3) files, or older
    /// Access (.mdb) files.
    /// </summary>
    public static class SQLToAccessHelper
    {
        /// <summary>The relative path of the copy: the .db3 file when it exists under PathRoot, else the path as given.</summary>
        public static string UpdateFileNameAndExtensionForSqlToAccessRelativePath(string RelativePath, string PathRoot)
        {
            string sDb3 = Path.ChangeExtension(RelativePath.Trim(), ".db3");
            if (File.Exists(Path.Combine(PathRoot ?? string.Empty, sDb3.TrimStart('\\'))))
            {
                return sDb3;
            }
            return RelativePath;
        }

        /// <summary>
        /// A closed connection to the copy at RelativeRootPath + RelativePath. The password key
        /// pair is not decoded here (the key is not part of this source), so the file is opened
        /// without a password.
        /// </summary>
        public static IDbConnection GetSQLToAccessDBConnection(string RelativePath, string RootLocalDbPath, string RelativeRootPath, string PasswordAccessKey)
        {
            string sFullPath = (RelativeRootPath ?? RootLocalDbPath ?? string.Empty) + RelativePath;
            if (sFullPath.EndsWith(".db3", StringComparison.OrdinalIgnoreCase))
            {
                SQLiteConnectionStringBuilder oBuilder = new SQLiteConnectionStringBuilder();
                oBuilder.DataSource = sFullPath;
                oBuilder.BinaryGUID = false;
                return new SQLiteConnection(oBuilder.ConnectionString);
            }
            return new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + sFullPath);
        }
    }
}
