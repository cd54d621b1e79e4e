namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// The database provider behind a connection: the SQL Server back end, or a local
    /// SQLite / Access (MDB) / ODBC database. Parts spell the SQLite member both ways.
    /// </summary>
    public enum DataProviderType
    {
        SqlServer,
        Sqlite,
        MsftAccess,
        ODBC,
        SQLite = Sqlite,
        Sqlite_netFramework = Sqlite,
        /// <summary>
        /// The local "SQL Server CE" (.sdf) catalogue; the file that took its place is SQLite, so
        /// DBFactory opens it with SQLite. Kept apart from Sqlite because code branches on both.
        /// </summary>
        SqlServerCe = 5,
        /// <summary>The local catalogue's spelling where its SQL takes LIMIT instead of TOP (SQLite).</summary>
        MySql = SqlServerCe,
        // The other spellings part 014 and 027 use for the same providers.
        SqlServerCE = SqlServerCe,
        SqlCe = SqlServerCe,
        SqliteCE = SqlServerCe,
        SDF = SqlServerCe,
        Sql = SqlServer,
        SqlClient = SqlServer,
        SQLServer = SqlServer,
        Microsoft_Sql = SqlServer,
        OleDb = MsftAccess,
        MDB = MsftAccess,
        Access = MsftAccess,
        MSJetDB = MsftAccess
    }
}
