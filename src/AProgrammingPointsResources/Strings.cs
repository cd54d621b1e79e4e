/*
 * Exposes the message texts of the programming point helpers. Each property asks the shared
 * ResourceManager for one resource by a fixed key, in Culture. The texts come mostly in cancel and
 * uncancel pairs.
 */
namespace AProgrammingPointsResources
{
    /// <summary>
    /// The texts of the programming point helpers, read from Strings.resx.
    /// </summary>
    public static class Strings
    {
        /// <summary>
        /// Created on first use by the ResourceManager getter. Read it only through that getter,
        /// since the field stays null until then.
        /// </summary>
        private static System.Resources.ResourceManager s_oResourceManager;

        public static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // The base name must match the embedded resource's namespace and file name.
                // Otherwise every lookup below fails with MissingManifestResourceException.
                if (s_oResourceManager == null)
                    s_oResourceManager = new System.Resources.ResourceManager("AProgrammingPointsResources.Strings", typeof(Strings).Assembly);
                return s_oResourceManager;
            }
        }

        /// <summary>
        /// Null by default, in which case GetString uses the current UI culture. Setting it changes
        /// every text below.
        /// </summary>
        public static System.Globalization.CultureInfo Culture { get; set; }

        public static string AreYouSureYouWantToCancel
        {
            // The string literal, not the property name, is the key looked up. GetString returns
            // null when the resources lack that key.
            get { return ResourceManager.GetString("AreYouSureYouWantToCancel", Culture); }
        }

        public static string AreYouSureYouWantToUncancel
        {
            get { return ResourceManager.GetString("AreYouSureYouWantToUncancel", Culture); }
        }

        public static string Cancel
        {
            get { return ResourceManager.GetString("Cancel", Culture); }
        }

        public static string ContainsTheFollowingLinesThatCannotBeCancelled
        {
            get { return ResourceManager.GetString("ContainsTheFollowingLinesThatCannotBeCancelled", Culture); }
        }

        public static string ContainsTheFollowingLinesThatCannotBeUncanceled
        {
            get { return ResourceManager.GetString("ContainsTheFollowingLinesThatCannotBeUncanceled", Culture); }
        }

        public static string DoYouWantToCancelTheRemainingLines
        {
            get { return ResourceManager.GetString("DoYouWantToCancelTheRemainingLines", Culture); }
        }

        public static string DoYouWantToUncancelTheRemainingLines
        {
            get { return ResourceManager.GetString("DoYouWantToUncancelTheRemainingLines", Culture); }
        }

        public static string Order
        {
            get { return ResourceManager.GetString("Order", Culture); }
        }

        public static string Quote
        {
            get { return ResourceManager.GetString("Quote", Culture); }
        }

        public static string TheFollowingLinesCouldNotBeCanceled
        {
            get { return ResourceManager.GetString("TheFollowingLinesCouldNotBeCanceled", Culture); }
        }

        public static string TheFollowingLinesCouldNotBeUncanceled
        {
            get { return ResourceManager.GetString("TheFollowingLinesCouldNotBeUncanceled", Culture); }
        }

        public static string Uncancel
        {
            get { return ResourceManager.GetString("Uncancel", Culture); }
        }
    }
}
