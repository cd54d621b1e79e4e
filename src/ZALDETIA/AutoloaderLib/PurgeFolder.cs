namespace ZALDETIA.AutoloaderLib
{
    /// <summary>A folder of the purge list, relative to the program folder.</summary>
    public class PurgeFolder
    {
        public string FolderPath { get; set; }
    }
}
