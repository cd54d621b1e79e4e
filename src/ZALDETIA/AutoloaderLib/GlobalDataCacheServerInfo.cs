using System.IO;

namespace ZALDETIA.AutoloaderLib
{
    /// <summary>The global data cache: a shared folder (the setting GlobalDataCachePath) the chunks may be read from.</summary>
    public class GlobalDataCacheServerInfo
    {
        public string Path { get; set; }

        /// <summary>A folder is set; with CheckAccess it must be reachable too.</summary>
        public bool IsValid(bool CheckAccess)
        {
            return !string.IsNullOrEmpty(this.Path) && (!CheckAccess || Directory.Exists(this.Path));
        }
    }
}
