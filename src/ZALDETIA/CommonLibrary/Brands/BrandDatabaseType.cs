namespace ZALDETIA.CommonLibrary.Brands
{
    /// <summary>
    /// Which local database file a PK folder holds (BrandsHelper.Exists_PPlusDBFile):
    /// ParadigmPlus.mdb (Access) or ParadigmPlus.db3 (SQLite). Parts spell both members two ways.
    /// </summary>
    public enum BrandDatabaseType
    {
        NotFound,
        Access,
        SqlLite,
        MSAccessDB = Access,
        SQLiteDB = SqlLite
    }
}
