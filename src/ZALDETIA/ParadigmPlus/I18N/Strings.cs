// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.
namespace ZALDETIA.ParadigmPlus.I18N
{
    /// <summary>
    /// The texts of this part, read from Strings.resx.
    /// </summary>
    public static class Strings
    {
        /// <summary>
        /// Created on first use of ResourceManager and then reused for every lookup.
        /// </summary>
        private static System.Resources.ResourceManager s_oResourceManager;

        public static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // The base name must equal the embedded resource name of Strings.resx in this
                // assembly; otherwise every lookup throws MissingManifestResourceException.
                if (s_oResourceManager == null)
                    s_oResourceManager = new System.Resources.ResourceManager("ZALDETIA.ParadigmPlus.I18N.Strings", typeof(Strings).Assembly);
                // Later calls return the same instance, so Culture can change without rebuilding
                // it.
                return s_oResourceManager;
            }
        }

        /// <summary>
        /// Null by default, in which case GetString uses the thread's current UI culture; setting
        /// it forces one culture for every property below.
        /// </summary>
        public static System.Globalization.CultureInfo Culture { get; set; }

        /// <summary>
        /// Each property looks up the key written in its getter, not its own name, so renaming a
        /// property leaves the lookup unchanged; a key absent from the resources and all their
        /// fallbacks returns null.
        /// </summary>
        public static string BrandBlockedBySecurity
        {
            get { return ResourceManager.GetString("BrandBlockedBySecurity", Culture); }
        }

        public static string BrandIsInactive
        {
            get { return ResourceManager.GetString("BrandIsInactive", Culture); }
        }

        public static string BrandIsNotAccessible
        {
            get { return ResourceManager.GetString("BrandIsNotAccessible", Culture); }
        }

        public static string BrandIsNotInTestPK
        {
            get { return ResourceManager.GetString("BrandIsNotInTestPK", Culture); }
        }

        public static string BuildMore
        {
            get { return ResourceManager.GetString("BuildMore", Culture); }
        }

        public static string BuildMoreNotAllowed
        {
            get { return ResourceManager.GetString("BuildMoreNotAllowed", Culture); }
        }

        public static string ErrorForMissingLocalDatabase
        {
            get { return ResourceManager.GetString("ErrorForMissingLocalDatabase", Culture); }
        }

        public static string ErrorForMissingLocalTestDatabase
        {
            get { return ResourceManager.GetString("ErrorForMissingLocalTestDatabase", Culture); }
        }

        public static string MissingRequiredPKFolderForBrand
        {
            get { return ResourceManager.GetString("MissingRequiredPKFolderForBrand", Culture); }
        }

        public static string NoMainPKVersionError
        {
            get { return ResourceManager.GetString("NoMainPKVersionError", Culture); }
        }

        public static string NoVersionsError
        {
            get { return ResourceManager.GetString("NoVersionsError", Culture); }
        }

        /// <summary>
        /// Keys are plain strings matched exactly; this one, like the other long ones, must match
        /// the resx entry character for character.
        /// </summary>
        public static string TheBrandedPKDatabaseForThisConfigurationNoLongerExistsBrandIDIs0
        {
            get { return ResourceManager.GetString("TheBrandedPKDatabaseForThisConfigurationNoLongerExistsBrandIDIs0", Culture); }
        }

        public static string TheBrandedPKDatabaseSpecifiedForThisOperationNoLongerExistsBrandIDIs0
        {
            get { return ResourceManager.GetString("TheBrandedPKDatabaseSpecifiedForThisOperationNoLongerExistsBrandIDIs0", Culture); }
        }

        public static string TheCodeBaseDataAccessTypeIsNoLongerSupported
        {
            get { return ResourceManager.GetString("TheCodeBaseDataAccessTypeIsNoLongerSupported", Culture); }
        }

        public static string TheCurrentBrand0DoesNotMatchTheBrandOfTheLineBeingUpdated1
        {
            get { return ResourceManager.GetString("TheCurrentBrand0DoesNotMatchTheBrandOfTheLineBeingUpdated1", Culture); }
        }

        public static string TheLocalDatabaseForThisPKVersionDoesNotSupportTheFromDBOptionDBDrivenPKSwitchToTheFromPKOptionPKDrivenPKOrUseTheRemoteDatabase
        {
            get { return ResourceManager.GetString("TheLocalDatabaseForThisPKVersionDoesNotSupportTheFromDBOptionDBDrivenPKSwitchToTheFromPKOptionPKDrivenPKOrUseTheRemoteDatabase", Culture); }
        }

        public static string UnableToDetermineLocalDatabaseTypeFor0
        {
            get { return ResourceManager.GetString("UnableToDetermineLocalDatabaseTypeFor0", Culture); }
        }

        public static string UnableToReadTheHotfixDatabaseNamesFromTheBrabeRenOrFENMERODatabase
        {
            get { return ResourceManager.GetString("UnableToReadTheHotfixDatabaseNamesFromTheBrabeRenOrFENMERODatabase", Culture); }
        }

        /// <summary>
        /// Same lookup as the others: a fresh GetString call on each read, so a change to Culture
        /// takes effect on the next read.
        /// </summary>
        public static string UnknownLocalDatabaseType
        {
            get { return ResourceManager.GetString("UnknownLocalDatabaseType", Culture); }
        }
    }
}
