namespace ZALDETIA.AutoloaderLib
{
    /// <summary>How this machine uses the data cache: not at all, updating from it alone, or filling it from the server.</summary>
    public enum CacheRoles
    {
        None,
        UpdateFromCacheOnly,
        UpdateFromServerAndPopulateFullCache
    }
}
