/*
 * Reads the configurator's error texts from the GalvaBex.MullJoineryConfigurator.Resources.Strings
 * resources of this assembly. Each property asks one shared ResourceManager for its own key in
 * Culture.
 */
namespace GalvaBex.MullJoineryConfigurator.Resources
{
    /// <summary>
    /// The texts of the mull joinery configurator, read from Strings.resx.
    /// </summary>
    public static class Strings
    {
        private static System.Resources.ResourceManager s_oResourceManager;

        public static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // Built on the first read, so later reads reuse this manager and the resource sets
                // it has loaded.
                if (s_oResourceManager == null)
                    s_oResourceManager = new System.Resources.ResourceManager("GalvaBex.MullJoineryConfigurator.Resources.Strings", typeof(Strings).Assembly);
                return s_oResourceManager;
            }
        }

        /// <summary>
        /// Null means each lookup follows the thread's current UI culture; a key found in no
        /// culture gives null.
        /// </summary>
        public static System.Globalization.CultureInfo Culture { get; set; }

        public static string NonContinuousSegmentsErrorMessage
        {
            get { return ResourceManager.GetString("NonContinuousSegmentsErrorMessage", Culture); }
        }

        public static string OnlyOneSegmentSelectedErrorMessage
        {
            get { return ResourceManager.GetString("OnlyOneSegmentSelectedErrorMessage", Culture); }
        }
    }
}
