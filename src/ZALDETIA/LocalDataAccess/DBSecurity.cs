using System.IO;
using ZALDETIA.CommonLibrary.Brands;

namespace ZALDETIA.LocalDataAccess
{
    /// <summary>
    /// The password a local PK database is opened with. A SQLite database (ParadigmPlus.db3)
    /// is protected only when a PKInfo.dat file lies beside it; that file holds the password
    /// encrypted with a key that is not part of this code, so such a database gets no password
    /// here and cannot be opened. Access databases carry their password in their connection
    /// string (BrandsHelper.GetOledbConnectionFromDatabaseLocation), so none is returned.
    /// </summary>
    public static class DBSecurity
    {
        public static string GetLocalDBPassword(BrandDatabaseType dbType, string databaseFile)
        {
            if (dbType != BrandDatabaseType.SqlLite || string.IsNullOrEmpty(databaseFile))
                return null;

            string pkInfoPath = Path.Combine(Path.GetDirectoryName(databaseFile), "PKInfo.dat");
            return File.Exists(pkInfoPath) ? null : string.Empty;
        }
    }
}
