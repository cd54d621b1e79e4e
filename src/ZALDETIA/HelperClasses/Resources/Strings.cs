/*
 * Exposes the helper texts as static properties. Each property looks up the resource key of the
 * same name through one lazily created ResourceManager, in the culture held by Culture. The
 * manager is built on the first read of any property and shared by every later lookup.
 */
namespace ZALDETIA.HelperClasses.Resources
{
    /// <summary>
    /// The texts of the quote helpers, read from Strings.resx.
    /// </summary>
    public static class Strings
    {
        /// <summary>
        /// Created by the ResourceManager getter on first access and reused after that.
        /// </summary>
        private static System.Resources.ResourceManager s_oResourceManager;

        public static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (s_oResourceManager == null)
                    s_oResourceManager = new System.Resources.ResourceManager("ZALDETIA.HelperClasses.Resources.Strings", typeof(Strings).Assembly);
                return s_oResourceManager;
            }
        }

        /// <summary>
        /// Null by default, in which case GetString uses the thread's current UI culture; setting
        /// it fixes the language of every property here.
        /// </summary>
        public static System.Globalization.CultureInfo Culture { get; set; }

        public static string AllGlobalChangesAppliedSuccessfully
        {
            // The property keeps no copy of the text, so a change to Culture takes effect on the
            // next read. A key missing from the resources yields null rather than an error.
            get { return ResourceManager.GetString("AllGlobalChangesAppliedSuccessfully", Culture); }
        }

        public static string AnAppointmentMustBeCreatedBeforeThisTaskCanBeCompleted
        {
            get { return ResourceManager.GetString("AnAppointmentMustBeCreatedBeforeThisTaskCanBeCompleted", Culture); }
        }

        public static string CannotCopyAContractAdjustment
        {
            get { return ResourceManager.GetString("CannotCopyAContractAdjustment", Culture); }
        }

        public static string CannotCopyAQuoteWhichIsAssociatedToAReturnOrContractAdjustmentChildQuote
        {
            // The key literal must stay identical to the property name, long as it is; a typo in
            // either gives null at run time, not a build error.
            get { return ResourceManager.GetString("CannotCopyAQuoteWhichIsAssociatedToAReturnOrContractAdjustmentChildQuote", Culture); }
        }

        public static string CannotCopyAQuoteWhichIsAssociatedToAServiceOrderChildQuote
        {
            get { return ResourceManager.GetString("CannotCopyAQuoteWhichIsAssociatedToAServiceOrderChildQuote", Culture); }
        }

        public static string CannotCopyAReturnQuote
        {
            get { return ResourceManager.GetString("CannotCopyAReturnQuote", Culture); }
        }

        public static string CannotCopyCreditMemoMessage
        {
            get { return ResourceManager.GetString("CannotCopyCreditMemoMessage", Culture); }
        }

        public static string CannotCopyMaxLinesMessage
        {
            // Only the stored text is returned; no value such as a line count is inserted here.
            get { return ResourceManager.GetString("CannotCopyMaxLinesMessage", Culture); }
        }

        public static string CopyQuoteLinePermissionMessage
        {
            get { return ResourceManager.GetString("CopyQuoteLinePermissionMessage", Culture); }
        }

        public static string Custom
        {
            get { return ResourceManager.GetString("Custom", Culture); }
        }

        public static string ErrorCouldNotFindCustomProcessWorkflow
        {
            get { return ResourceManager.GetString("ErrorCouldNotFindCustomProcessWorkflow", Culture); }
        }

        public static string GlobalChangesAnErrorOccurred
        {
            get { return ResourceManager.GetString("GlobalChangesAnErrorOccurred", Culture); }
        }

        public static string GlobalChangesPKUpdateErrors
        {
            get { return ResourceManager.GetString("GlobalChangesPKUpdateErrors", Culture); }
        }

        public static string GlobalChangesPKUpdateWarnings
        {
            get { return ResourceManager.GetString("GlobalChangesPKUpdateWarnings", Culture); }
        }

        public static string LimitationsArePresent
        {
            get { return ResourceManager.GetString("LimitationsArePresent", Culture); }
        }

        public static string LineItemMastersAndAnAlternateCannotBeCreatedDeleteSomeLineItemMastersFromTheQuoteAndTryAgain
        {
            get { return ResourceManager.GetString("LineItemMastersAndAnAlternateCannotBeCreatedDeleteSomeLineItemMastersFromTheQuoteAndTryAgain", Culture); }
        }

        public static string LineNotChanged
        {
            get { return ResourceManager.GetString("LineNotChanged", Culture); }
        }

        public static string List
        {
            get { return ResourceManager.GetString("List", Culture); }
        }

        public static string MatchingWorkflowCouldNotBeFound
        {
            get { return ResourceManager.GetString("MatchingWorkflowCouldNotBeFound", Culture); }
        }

        public static string NoConfiguratorIsInstalledToConfigureThisItem
        {
            get { return ResourceManager.GetString("NoConfiguratorIsInstalledToConfigureThisItem", Culture); }
        }

        public static string NoGlobalChangesWereApplied
        {
            get { return ResourceManager.GetString("NoGlobalChangesWereApplied", Culture); }
        }

        public static string OnlyCustomMessageTasksAreCurrentlyEnabled
        {
            get { return ResourceManager.GetString("OnlyCustomMessageTasksAreCurrentlyEnabled", Culture); }
        }

        /// <summary>
        /// Returned as stored, so any spacing between it and a price comes from the resource text
        /// itself.
        /// </summary>
        public static string PriceSuffix
        {
            get { return ResourceManager.GetString("PriceSuffix", Culture); }
        }

        public static string RemainingLinesCanceled
        {
            get { return ResourceManager.GetString("RemainingLinesCanceled", Culture); }
        }

        public static string SomeGlobalChangesAppliedSuccessfully
        {
            get { return ResourceManager.GetString("SomeGlobalChangesAppliedSuccessfully", Culture); }
        }

        public static string SomeGlobalChangesWereNotApplied
        {
            get { return ResourceManager.GetString("SomeGlobalChangesWereNotApplied", Culture); }
        }

        public static string SomeGlobalChangesWereUnsuccessful
        {
            get { return ResourceManager.GetString("SomeGlobalChangesWereUnsuccessful", Culture); }
        }

        public static string ThisLineMustBeRemovedDueToDateFiltering
        {
            get { return ResourceManager.GetString("ThisLineMustBeRemovedDueToDateFiltering", Culture); }
        }

        public static string ThisLineMustBeRemovedDueToInvalidPricingInfo
        {
            get { return ResourceManager.GetString("ThisLineMustBeRemovedDueToInvalidPricingInfo", Culture); }
        }

        public static string ThisLineMustBeRemovedDueToProductGroupFiltering
        {
            get { return ResourceManager.GetString("ThisLineMustBeRemovedDueToProductGroupFiltering", Culture); }
        }

        /// <summary>
        /// Returned as stored, with nothing appended, so the caller builds the full sentence around
        /// it.
        /// </summary>
        public static string ThisQuoteHas
        {
            get { return ResourceManager.GetString("ThisQuoteHas", Culture); }
        }

        public static string TwoStep
        {
            get { return ResourceManager.GetString("TwoStep", Culture); }
        }

        public static string YouCanNotCopyAContractAdjustment
        {
            get { return ResourceManager.GetString("YouCanNotCopyAContractAdjustment", Culture); }
        }

        public static string YouCanNotCreateAnAlternateOfAContractAdjustmentOrContractAdjustedQuote
        {
            get { return ResourceManager.GetString("YouCanNotCreateAnAlternateOfAContractAdjustmentOrContractAdjustedQuote", Culture); }
        }

        /// <summary>
        /// Renaming this property or any other here means renaming its resource key too, because
        /// each getter passes the key as a literal string.
        /// </summary>
        public static string PermissionDenied
        {
            get { return ResourceManager.GetString("PermissionDenied", Culture); }
        }

        public static string PermissionDeniedYouDoNotHaveThisPKVersion
        {
            get { return ResourceManager.GetString("PermissionDeniedYouDoNotHaveThisPKVersion", Culture); }
        }
    }
}
