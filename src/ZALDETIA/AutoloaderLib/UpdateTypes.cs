namespace ZALDETIA.AutoloaderLib
{
    /// <summary>The kind of an update record sent to the server (as its number).</summary>
    public enum UpdateTypes
    {
        CacheValidation
    }
}
