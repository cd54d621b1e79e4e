/*
 * Exposes the localized texts of the client application as static properties. Each property reads
 * from one shared ResourceManager for the embedded resources named
 * ZALDETIA.ParadigmPlus.ClientApplication.Strings in this assembly.
 */
namespace ZALDETIA.ParadigmPlus.ClientApplication
{
    /// <summary>
    /// The texts of this part, read from Strings.resx.
    /// </summary>
    public static class Strings
    {
        private static System.Resources.ResourceManager s_oResourceManager;

        public static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // The manager is created on first use and reused afterwards, so every lookup goes
                // through the same manager and its cache.
                if (s_oResourceManager == null)
                    s_oResourceManager = new System.Resources.ResourceManager("ZALDETIA.ParadigmPlus.ClientApplication.Strings", typeof(Strings).Assembly);
                return s_oResourceManager;
            }
        }

        /// <summary>
        /// Null by default, in which case each lookup uses the current UI culture; setting it makes
        /// every property below read that culture's texts.
        /// </summary>
        public static System.Globalization.CultureInfo Culture { get; set; }

        public static string AndApplyThemToThisQuote
        {
            // Each property looks up the resource key equal to its own name; a key absent from the
            // resources yields null.
            get { return ResourceManager.GetString("AndApplyThemToThisQuote", Culture); }
        }

        public static string Apply
        {
            get { return ResourceManager.GetString("Apply", Culture); }
        }

        public static string CreatePreferencesForThis
        {
            get { return ResourceManager.GetString("CreatePreferencesForThis", Culture); }
        }

        public static string CreatingNew
        {
            get { return ResourceManager.GetString("CreatingNew", Culture); }
        }

        public static string Error
        {
            get { return ResourceManager.GetString("Error", Culture); }
        }

        public static string NewQuote
        {
            get { return ResourceManager.GetString("NewQuote", Culture); }
        }

        public static string PKDownload
        {
            get { return ResourceManager.GetString("PKDownload", Culture); }
        }

        public static string PreferencesToThisQuote
        {
            get { return ResourceManager.GetString("PreferencesToThisQuote", Culture); }
        }

        /// <summary>
        /// Long property names match their resource keys exactly, so renaming a property means
        /// renaming its key in the resources too.
        /// </summary>
        public static string TheCurrentPKIsMissingRequiredFilesDoYouWantToDownloadThemNow
        {
            get { return ResourceManager.GetString("TheCurrentPKIsMissingRequiredFilesDoYouWantToDownloadThemNow", Culture); }
        }

        public static string TheSystemNeedsToRunInBACKUPModeAndThatTheUserShouldReStartTheApplication
        {
            get { return ResourceManager.GetString("TheSystemNeedsToRunInBACKUPModeAndThatTheUserShouldReStartTheApplication", Culture); }
        }
    }
}
