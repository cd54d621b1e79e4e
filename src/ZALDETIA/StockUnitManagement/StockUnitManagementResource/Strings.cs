/*
 * Looks up the stock unit screens' message texts by key in the embedded string table. Each
 * property reads the entry of its own name through one shared resource manager, which is built
 * lazily, and no culture is passed, so the current UI culture picks the language.
 */
namespace ZALDETIA.StockUnitManagement.StockUnitManagementResource
{
    /// <summary>
    /// The stock unit screens' messages (Strings.resx).
    /// </summary>
    internal class Strings
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // Built on the first read of any message and reused after that; a base name that
                // doesn't match the embedded table makes every GetString throw.
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("ZALDETIA.StockUnitManagement.StockUnitManagementResource.Strings", typeof(Strings).Assembly);
                return resourceMan;
            }
        }

        /// <summary>
        /// Each getter looks the text up again on every read, so a change of UI culture between
        /// reads gives the other language's text, and a key missing from the table gives null.
        /// </summary>
        internal static string AreYouSureYouWantToDeleteAllOfTheCheckedStockUnits
        {
            get { return ResourceManager.GetString("AreYouSureYouWantToDeleteAllOfTheCheckedStockUnits"); }
        }

        internal static string CanOnlyCopyOneStockUnitAtATime
        {
            get { return ResourceManager.GetString("CanOnlyCopyOneStockUnitAtATime"); }
        }

        internal static string Confirmation
        {
            get { return ResourceManager.GetString("Confirmation"); }
        }

        internal static string DeletionReport
        {
            get { return ResourceManager.GetString("DeletionReport"); }
        }

        internal static string Invalid
        {
            get { return ResourceManager.GetString("Invalid"); }
        }

        internal static string Locked
        {
            // Shown on a row of the update screen when LockStockUnit returns false for that unit.
            get { return ResourceManager.GetString("Locked"); }
        }

        internal static string NoValidClientWasSelected
        {
            get { return ResourceManager.GetString("NoValidClientWasSelected"); }
        }

        internal static string Notification
        {
            get { return ResourceManager.GetString("Notification"); }
        }

        internal static string OnlyOneStockUnitCanBeEditedAtATime
        {
            get { return ResourceManager.GetString("OnlyOneStockUnitCanBeEditedAtATime"); }
        }

        internal static string TheFollowingStockUnitsWereLockedAndCouldNotBeDeleted
        {
            get { return ResourceManager.GetString("TheFollowingStockUnitsWereLockedAndCouldNotBeDeleted"); }
        }

        internal static string ThereWasAProblemWithTheCopy
        {
            get { return ResourceManager.GetString("ThereWasAProblemWithTheCopy"); }
        }

        internal static string ThisRecordIsLockedAndNotAvailableForEditing
        {
            get { return ResourceManager.GetString("ThisRecordIsLockedAndNotAvailableForEditing"); }
        }
    }
}
