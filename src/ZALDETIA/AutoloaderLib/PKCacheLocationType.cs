namespace ZALDETIA.AutoloaderLib
{
    /// <summary>Where a PK version sits in the data cache: unzipped, zipped or as patch files.</summary>
    public enum PKCacheLocationType
    {
        None,
        FullPKCache,
        FullPKZipCache,
        PatchCache
    }
}
