/*
 * Exposes the two texts of the global change dialogs. Each is looked up by its own key through a
 * ResourceManager created on first use, in Culture, or in the current UI culture when Culture is
 * null.
 */
namespace PrefsGlobalChangesResources
{
    /// <summary>
    /// The texts of the global change dialogs, read from Strings.resx.
    /// </summary>
    public static class Strings
    {
        private static System.Resources.ResourceManager s_oResourceManager;

        public static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // The base name ties this class to the PrefsGlobalChangesResources.Strings
                // embedded resource; a mismatch makes both getters throw.
                if (s_oResourceManager == null)
                    s_oResourceManager = new System.Resources.ResourceManager("PrefsGlobalChangesResources.Strings", typeof(Strings).Assembly);
                return s_oResourceManager;
            }
        }

        public static System.Globalization.CultureInfo Culture { get; set; }

        public static string GlobalChangeSeries
        {
            get { return ResourceManager.GetString("GlobalChangeSeries", Culture); }
        }

        public static string UpdatingForGlobalChanges
        {
            get { return ResourceManager.GetString("UpdatingForGlobalChanges", Culture); }
        }
    }
}
