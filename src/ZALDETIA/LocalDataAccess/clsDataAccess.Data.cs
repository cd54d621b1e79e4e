// The part of clsDataAccess (part 027) that its quote-preference, discount-code and favorite
// methods read: the provider of the local database, the user, the favorites folder and the file
// helpers. The connection itself is in clsDataAccess.Local.cs.
using System;
using System.Data.Common;
using System.IO;
using ZALDETIA.ApplicationConfiguration;
using ZALDETIA.CommonLibrary;

namespace ZALDETIA.LocalDataAccess
{
    public partial class clsDataAccess
    {
        /// <summary>The folder under the save path that holds one folder per favorite.</summary>
        private const string FAVORITEDIRECTORY = "\\Favorites\\";

        /// <summary>The name (before the favorite's ID) of a favorite's drawing file.</summary>
        private const string FAVORITEDRAWING = "UnitDrawing-";

        /// <summary>The local database is SQLite.</summary>
        private DataProviderType m_eBraberenDBType = DataProviderType.SQLite;

        private Guid gUserID = Guid.Empty;

        /// <summary>The signed-in user whose preferences, discount codes and favorites are read and written.</summary>
        public Guid UserID
        {
            get { return gUserID; }
            set { gUserID = value; }
        }

        private string m_sSavePath;

        /// <summary>The folder the favorites' files are kept under (default: the program folder).</summary>
        private string msSavePath
        {
            get { return m_sSavePath ?? m_sRootDirectory ?? AppDomain.CurrentDomain.BaseDirectory; }
        }

        /// <summary>The application settings (read for the purchase-order options of a favorite's unit).</summary>
        private clsApplicationConfiguration m_oAppConfig;

        public clsApplicationConfiguration AppConfig
        {
            get { return m_oAppConfig; }
            set { m_oAppConfig = value; }
        }

        private static void CloseDBConnection(DbConnection Connection)
        {
            if (Connection != null)
            {
                Connection.Close();
                Connection.Dispose();
            }
        }

        private static void SaveFile(string FilePath, byte[] Data)
        {
            File.WriteAllBytes(FilePath, Data);
        }

        /// <summary>The bytes of a favorite's drawing file; it is always the main drawing.</summary>
        private static byte[] GetMainDrawingFromFile(string Folder, string FileName, bool ReadWhole, out bool IsMain)
        {
            IsMain = true;
            return File.ReadAllBytes(Path.Combine(Folder, FileName));
        }
    }
}
