/*
 * Exposes the quote controls' localized texts as static properties. Each one looks up its key in
 * the embedded Strings resources through a single ResourceManager, made on first use, in the
 * language given by Culture. A key that is not in the resources gives null.
 */
namespace ZALDETIA.ParadigmPlus.BraberenQuoteControlsResources
{
    /// <summary>
    /// The texts of this part, read from Strings.resx.
    /// </summary>
    public static class Strings
    {
        /// <summary>
        /// Left null until ResourceManager is first read, then kept and shared by every property
        /// below.
        /// </summary>
        private static System.Resources.ResourceManager s_oResourceManager;

        public static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // The base name must match the namespace-qualified name of the embedded Strings
                // resources in this assembly; otherwise every lookup throws
                // MissingManifestResourceException.
                if (s_oResourceManager == null)
                    s_oResourceManager = new System.Resources.ResourceManager("ZALDETIA.ParadigmPlus.BraberenQuoteControlsResources.Strings", typeof(Strings).Assembly);
                return s_oResourceManager;
            }
        }

        /// <summary>
        /// Null means the current UI culture is used. Setting it changes the language of every
        /// property here, but not of BraberenResources.Strings, which has its own Culture.
        /// </summary>
        public static System.Globalization.CultureInfo Culture { get; set; }

        public static string LoadingQuoteDetails
        {
            // Each getter reads the resource again on every call, so a change to Culture takes
            // effect at the next read.
            get { return ResourceManager.GetString("LoadingQuoteDetails", Culture); }
        }

        public static string Error
        {
            get { return ResourceManager.GetString("Error", Culture); }
        }

        public static string ErrorUpdatingPK
        {
            get { return ResourceManager.GetString("ErrorUpdatingPK", Culture); }
        }

        public static string ErrorsOccuredWhenAttemptingToUpdatePKOnTheLineTheLineWillNotBeUpdatedWouldYouLikeToViewTheErrors
        {
            get { return ResourceManager.GetString("ErrorsOccuredWhenAttemptingToUpdatePKOnTheLineTheLineWillNotBeUpdatedWouldYouLikeToViewTheErrors", Culture); }
        }

        public static string Notification
        {
            get { return ResourceManager.GetString("Notification", Culture); }
        }

        public static string EditingOfTheSelectedLineIsNotAllowed
        {
            get { return ResourceManager.GetString("EditingOfTheSelectedLineIsNotAllowed", Culture); }
        }

        public static string TheDeletionOfTheSelectedLineFailed
        {
            get { return ResourceManager.GetString("TheDeletionOfTheSelectedLineFailed", Culture); }
        }

        /// <summary>
        /// The property name and the resource key must match exactly, including spelling and case.
        /// Renaming one without the other makes the getter return null.
        /// </summary>
        public static string DeletionOfTheSelectedLineIsnotAllowed
        {
            get { return ResourceManager.GetString("DeletionOfTheSelectedLineIsnotAllowed", Culture); }
        }

        public static string TheCopyingOfTheSelectedLineFailed
        {
            get { return ResourceManager.GetString("TheCopyingOfTheSelectedLineFailed", Culture); }
        }

        public static string CopyingOfTheSelectedLineIsNotAllowed
        {
            get { return ResourceManager.GetString("CopyingOfTheSelectedLineIsNotAllowed", Culture); }
        }

        public static string NewLinesArenotCurrentlyAllowedInTheSystem
        {
            get { return ResourceManager.GetString("NewLinesArenotCurrentlyAllowedInTheSystem", Culture); }
        }

        public static string TheQuantityEnteredIsNotValid
        {
            get { return ResourceManager.GetString("TheQuantityEnteredIsNotValid", Culture); }
        }

        public static string TheAttemptToChangeQuantityFailed
        {
            get { return ResourceManager.GetString("TheAttemptToChangeQuantityFailed", Culture); }
        }

        public static string StringVarIsNotAValidQuanittyForThisSystem
        {
            get { return ResourceManager.GetString("StringVarIsNotAValidQuanittyForThisSystem", Culture); }
        }

        public static string QuantityChangesAreNotCurrentlyAllowedInTheSystem
        {
            get { return ResourceManager.GetString("QuantityChangesAreNotCurrentlyAllowedInTheSystem", Culture); }
        }

        public static string TheLineItemCouldNotBeFoundOnThisSystem
        {
            get { return ResourceManager.GetString("TheLineItemCouldNotBeFoundOnThisSystem", Culture); }
        }
    }
}
