/*
 * Serves the autoloader's texts from the assembly's embedded Strings resources, looked up by name
 * in the culture the caller sets.
 */
namespace ZALDETIA.AutoloaderLib.Resources
{
    /// <summary>
    /// The texts of the autoloader, read from Strings.resx.
    /// </summary>
    public static class Strings
    {
        private static System.Resources.ResourceManager s_oResourceManager;

        public static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // The manager is built on first use and kept for every later lookup.
                if (s_oResourceManager == null)
                    s_oResourceManager = new System.Resources.ResourceManager("ZALDETIA.AutoloaderLib.Resources.Strings", typeof(Strings).Assembly);
                return s_oResourceManager;
            }
        }

        /// <summary>
        /// Left null, each lookup uses the current thread's UI culture.
        /// </summary>
        public static System.Globalization.CultureInfo Culture { get; set; }

        public static string AutoloaderDisabledMessage
        {
            // GetString returns null when no resource has this name.
            get { return ResourceManager.GetString("AutoloaderDisabledMessage", Culture); }
        }

        public static string DownloadingFromGlobalCache
        {
            get { return ResourceManager.GetString("DownloadingFromGlobalCache", Culture); }
        }
    }
}
