namespace ZALDETIA.AutoloaderLib
{
    /// <summary>An installer the update runs.</summary>
    public class ApplicationInstall
    {
        public string FileName { get; set; }
    }
}
