/*
 * Gives the contact screens their message and button texts as static properties, each looked up in
 * this assembly's embedded resources under a key equal to its own name. Every getter goes through
 * the lazily built ResourceManager and passes Culture, so setting Culture once changes the
 * language of all later lookups.
 */
namespace ZALDETIA.Contacts.ContactsResources
{
    /// <summary>
    /// The texts of this part, read from Strings.resx.
    /// </summary>
    public static class Strings
    {
        /// <summary>
        /// Stays null until ResourceManager is first read.
        /// </summary>
        private static System.Resources.ResourceManager s_oResourceManager;

        public static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // The manager is built on first use and kept afterwards. The base name must match
                // the embedded resource's full name, or lookups throw a missing-resource
                // exception.
                if (s_oResourceManager == null)
                    s_oResourceManager = new System.Resources.ResourceManager("ZALDETIA.Contacts.ContactsResources.Strings", typeof(Strings).Assembly);
                return s_oResourceManager;
            }
        }

        /// <summary>
        /// When Culture is left null, lookups use the thread's current UI culture, and a culture
        /// without its own texts falls back to the neutral resources.
        /// </summary>
        public static System.Globalization.CultureInfo Culture { get; set; }

        public static string TheContactYouAreEditingHasBeenModifiedByAnotherUserYourChangesCannotBeSaved
        {
            // GetString returns null, not an exception, for a key that is absent from an existing
            // resource set.
            get { return ResourceManager.GetString("TheContactYouAreEditingHasBeenModifiedByAnotherUserYourChangesCannotBeSaved", Culture); }
        }

        public static string AnErrorHasOccuredSavingTheContactTheServerReturnCodeIs
        {
            get { return ResourceManager.GetString("AnErrorHasOccuredSavingTheContactTheServerReturnCodeIs", Culture); }
        }

        public static string AnErrorHasOccuredSavingTheContactSLastServerUpdateTimestampTheServerReturnCodeIs
        {
            get { return ResourceManager.GetString("AnErrorHasOccuredSavingTheContactSLastServerUpdateTimestampTheServerReturnCodeIs", Culture); }
        }

        public static string AnErrorHasOccuredLoadingTheContactTheServerReturnCodeIs
        {
            get { return ResourceManager.GetString("AnErrorHasOccuredLoadingTheContactTheServerReturnCodeIs", Culture); }
        }

        public static string AlreadyExistsWouldYouLikeToUpdateTheExistingContactIfYouChooseNoThisContactWillBeAddedAsANewContact
        {
            get { return ResourceManager.GetString("AlreadyExistsWouldYouLikeToUpdateTheExistingContactIfYouChooseNoThisContactWillBeAddedAsANewContact", Culture); }
        }

        public static string AContactAlreadyExistWithTheNameYouHaveEnteredWouldYouLikeToSaveAnAdditionalContactWithTheSameName
        {
            get { return ResourceManager.GetString("AContactAlreadyExistWithTheNameYouHaveEnteredWouldYouLikeToSaveAnAdditionalContactWithTheSameName", Culture); }
        }

        /// <summary>
        /// The short button and caption texts below use the same one-key lookup as the messages
        /// above.
        /// </summary>
        public static string Sync
        {
            get { return ResourceManager.GetString("Sync", Culture); }
        }

        public static string Import
        {
            get { return ResourceManager.GetString("Import", Culture); }
        }

        public static string UpdateContact
        {
            get { return ResourceManager.GetString("UpdateContact", Culture); }
        }

        public static string CreateNewContact
        {
            get { return ResourceManager.GetString("CreateNewContact", Culture); }
        }

        public static string Cancel
        {
            get { return ResourceManager.GetString("Cancel", Culture); }
        }
    }
}
