namespace ZALDETIA.AutoloaderLib
{
    /// <summary>Where a download came from: the update server, the local data cache or the global data cache.</summary>
    public enum DownloadSources
    {
        None,
        WebServer,
        DataCache,
        GlobalDataCache
    }
}
