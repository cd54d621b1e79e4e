/*
 * Exposes the entries of the embedded Strings resource as static string properties. One lazily
 * created ResourceManager serves every property. Each getter looks up its key with the shared
 * Culture at the moment it is read, so a change to Culture applies to the next read. A key that no
 * culture's resources contain yields null.
 */
namespace ZALDETIA.ParadigmPlus.SplashScreen.SplashResources
{
    /// <summary>
    /// The texts of this part, read from Strings.resx.
    /// </summary>
    public static class Strings
    {
        /// <summary>
        /// Stays null until the first property read.
        /// </summary>
        private static System.Resources.ResourceManager s_oResourceManager;

        /// <summary>
        /// The base name must match the manifest name of the embedded resources; if it does not,
        /// the first lookup throws MissingManifestResourceException.
        /// </summary>
        public static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // There is no lock here, so two threads racing on first use can each build a
                // manager. Both read the same resources, and the later assignment is the one kept.
                if (s_oResourceManager == null)
                    s_oResourceManager = new System.Resources.ResourceManager("ZALDETIA.ParadigmPlus.SplashScreen.SplashResources.Strings", typeof(Strings).Assembly);
                return s_oResourceManager;
            }
        }

        /// <summary>
        /// Null by default, which makes every lookup use the current thread's UI culture. When
        /// Culture is set, entries missing for it fall back through parent cultures to the neutral
        /// resources.
        /// </summary>
        public static System.Globalization.CultureInfo Culture { get; set; }

        public static string AccessDenied
        {
            // Every getter follows this pattern: the key string, not the property name, selects
            // the entry. Renaming a property leaves lookup unchanged, but editing a key string
            // needs the same change in the resource file.
            get { return ResourceManager.GetString("AccessDenied", Culture); }
        }

        public static string AlreadyLoggedInMsg
        {
            get { return ResourceManager.GetString("AlreadyLoggedInMsg", Culture); }
        }

        public static string ApplicationNotInSync
        {
            get { return ResourceManager.GetString("ApplicationNotInSync", Culture); }
        }

        public static string AuthorizingUserNameMsg
        {
            get { return ResourceManager.GetString("AuthorizingUserNameMsg", Culture); }
        }

        public static string CheckingServerConn
        {
            get { return ResourceManager.GetString("CheckingServerConn", Culture); }
        }

        /// <summary>
        /// Day and Days are separate entries, and choosing between them for a given count is left
        /// to the caller.
        /// </summary>
        public static string Day
        {
            get { return ResourceManager.GetString("Day", Culture); }
        }

        public static string Days
        {
            get { return ResourceManager.GetString("Days", Culture); }
        }

        public static string ForcedLocalLoginMsg
        {
            get { return ResourceManager.GetString("ForcedLocalLoginMsg", Culture); }
        }

        public static string InvalidUserNameError
        {
            get { return ResourceManager.GetString("InvalidUserNameError", Culture); }
        }

        public static string InvalidUserOrRemoteLoginError
        {
            get { return ResourceManager.GetString("InvalidUserOrRemoteLoginError", Culture); }
        }

        public static string LastLoginTooOldMsg
        {
            get { return ResourceManager.GetString("LastLoginTooOldMsg", Culture); }
        }

        public static string Login
        {
            get { return ResourceManager.GetString("Login", Culture); }
        }

        public static string LoginFailed
        {
            get { return ResourceManager.GetString("LoginFailed", Culture); }
        }

        public static string LoginSucceeded
        {
            get { return ResourceManager.GetString("LoginSucceeded", Culture); }
        }

        public static string NetworkProblemsMsg
        {
            get { return ResourceManager.GetString("NetworkProblemsMsg", Culture); }
        }

        public static string NeverLoggedInMsg
        {
            get { return ResourceManager.GetString("NeverLoggedInMsg", Culture); }
        }

        public static string NoClientsMsg
        {
            get { return ResourceManager.GetString("NoClientsMsg", Culture); }
        }

        public static string NoNetworkConnectionFound
        {
            get { return ResourceManager.GetString("NoNetworkConnectionFound", Culture); }
        }

        /// <summary>
        /// Lookup is case-sensitive by default, so this long key must match the resource entry's
        /// name exactly, character for character.
        /// </summary>
        public static string PleaseVerifyThatYouHaveTheCorrectVersionOfTheApplication
        {
            get { return ResourceManager.GetString("PleaseVerifyThatYouHaveTheCorrectVersionOfTheApplication", Culture); }
        }

        public static string ResetPassword
        {
            get { return ResourceManager.GetString("ResetPassword", Culture); }
        }

        public static string ServerConnection
        {
            get { return ResourceManager.GetString("ServerConnection", Culture); }
        }

        public static string ServerLoginFailed
        {
            get { return ResourceManager.GetString("ServerLoginFailed", Culture); }
        }

        public static string ServerLoginFailedMsg
        {
            get { return ResourceManager.GetString("ServerLoginFailedMsg", Culture); }
        }

        public static string ServerTimeSyncIssueMsg
        {
            get { return ResourceManager.GetString("ServerTimeSyncIssueMsg", Culture); }
        }

        public static string SupportSessionFail
        {
            get { return ResourceManager.GetString("SupportSessionFail", Culture); }
        }

        public static string SupportUserPasswordExpired
        {
            get { return ResourceManager.GetString("SupportUserPasswordExpired", Culture); }
        }

        public static string SystemError
        {
            get { return ResourceManager.GetString("SystemError", Culture); }
        }

        public static string TheUserNameOrEmailAddressWasInvalid
        {
            get { return ResourceManager.GetString("TheUserNameOrEmailAddressWasInvalid", Culture); }
        }

        public static string ThereWasAnErrorAccessingTheRemoteServer
        {
            get { return ResourceManager.GetString("ThereWasAnErrorAccessingTheRemoteServer", Culture); }
        }

        /// <summary>
        /// A typo in a key still compiles and only makes its property return null.
        /// </summary>
        public static string UnableToLogInVerifyThatTheUsernameAndPasswordAreCorrectAndTryToLogInAgainIfThisProblemPersistsContactYourSystemAdministrator
        {
            get { return ResourceManager.GetString("UnableToLogInVerifyThatTheUsernameAndPasswordAreCorrectAndTryToLogInAgainIfThisProblemPersistsContactYourSystemAdministrator", Culture); }
        }

        public static string LoginAgainAndSkipUpdates
        {
            get { return ResourceManager.GetString("LoginAgainAndSkipUpdates", Culture); }
        }

        public static string LoginLocallyAndSkipUpdates
        {
            get { return ResourceManager.GetString("LoginLocallyAndSkipUpdates", Culture); }
        }

        public static string SkippingAutoloaderUpdatesDueToTerminalServices
        {
            get { return ResourceManager.GetString("SkippingAutoloaderUpdatesDueToTerminalServices", Culture); }
        }

        /// <summary>
        /// This entry is read like all the others, so if the resources cannot be loaded at all,
        /// this getter throws as well.
        /// </summary>
        public static string UnhandledExceptionError
        {
            get { return ResourceManager.GetString("UnhandledExceptionError", Culture); }
        }

        public static string YourPasswordHasSuccessfullyBeenResetPleaseCheckYourEmailForTheNewPassword
        {
            get { return ResourceManager.GetString("YourPasswordHasSuccessfullyBeenResetPleaseCheckYourEmailForTheNewPassword", Culture); }
        }

        public static string CheckingVersionCompatibility
        {
            // Each read goes back to the ResourceManager, which caches resource sets per culture,
            // so repeated reads do not reload the resources.
            get { return ResourceManager.GetString("CheckingVersionCompatibility", Culture); }
        }

        public static string VersionCompatibilityChecksFailed
        {
            get { return ResourceManager.GetString("VersionCompatibilityChecksFailed", Culture); }
        }

        public static string VersionCompatibilityChecksSucceeded
        {
            // The entries are not kept in sorted order, so a new one can go anywhere as long as
            // its key string matches the resource entry.
            get { return ResourceManager.GetString("VersionCompatibilityChecksSucceeded", Culture); }
        }
    }
}
