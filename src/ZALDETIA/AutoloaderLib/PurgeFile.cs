namespace ZALDETIA.AutoloaderLib
{
    /// <summary>A file of the purge list, relative to the program folder.</summary>
    public class PurgeFile
    {
        public string FilePath { get; set; }
    }
}
