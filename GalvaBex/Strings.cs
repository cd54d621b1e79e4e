/*
 * Reads GalvaBex's texts from the GalvaBex.Strings resources of this assembly. Each text property
 * looks up its own key through one shared ResourceManager, using the culture set in Culture.
 */
namespace GalvaBex
{
    /// <summary>
    /// The texts of GalvaBex, read from Strings.resx (also the names of the date range types).
    /// </summary>
    public static class Strings
    {
        private static System.Resources.ResourceManager s_oResourceManager;

        public static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // Built on the first read and kept, so later reads reuse the same manager.
                if (s_oResourceManager == null)
                    s_oResourceManager = new System.Resources.ResourceManager("GalvaBex.Strings", typeof(Strings).Assembly);
                return s_oResourceManager;
            }
        }

        /// <summary>
        /// Left null, each lookup follows the calling thread's current UI culture.
        /// </summary>
        public static System.Globalization.CultureInfo Culture { get; set; }

        public static string CashDepositRequired
        {
            get { return ResourceManager.GetString("CashDepositRequired", Culture); }
        }

        public static string True
        {
            get { return ResourceManager.GetString("True", Culture); }
        }

        public static string False
        {
            get { return ResourceManager.GetString("False", Culture); }
        }
    }
}
