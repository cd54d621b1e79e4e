// Resource class of the general dialogs (GeneralUI), written from its callers: the texts of
// Strings.resx beside it.
namespace ZALDETIA.GeneralUI.GeneralUIResources
{
    /// <summary>
    /// The texts of the general dialogs, read from Strings.resx.
    /// </summary>
    public static class Strings
    {
        /// <summary>
        /// Created on the first read of ResourceManager and reused for every lookup after that.
        /// </summary>
        private static System.Resources.ResourceManager s_oResourceManager;

        public static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (s_oResourceManager == null)
                    s_oResourceManager = new System.Resources.ResourceManager("ZALDETIA.GeneralUI.GeneralUIResources.Strings", typeof(Strings).Assembly);
                return s_oResourceManager;
            }
        }

        /// <summary>
        /// While this is null, each lookup uses the current thread's CurrentUICulture. A value set
        /// here applies to every text read afterwards, and entries missing for that culture fall
        /// back to the neutral resources.
        /// </summary>
        public static System.Globalization.CultureInfo Culture { get; set; }

        public static string AttachmentSourceAll
        {
            // Each property reads the resource on every get, so a culture change takes effect on
            // the next read. A key absent from the resources gives null, not an exception.
            get { return ResourceManager.GetString("AttachmentSourceAll", Culture); }
        }

        public static string AttachmentSourceQuote
        {
            get { return ResourceManager.GetString("AttachmentSourceQuote", Culture); }
        }

        public static string AttachmentSourceLine
        {
            get { return ResourceManager.GetString("AttachmentSourceLine", Culture); }
        }

        public static string AttachmentSourceCount
        {
            get { return ResourceManager.GetString("AttachmentSourceCount", Culture); }
        }

        public static string CompleteTransaction
        {
            get { return ResourceManager.GetString("CompleteTransaction", Culture); }
        }

        public static string New
        {
            get { return ResourceManager.GetString("New", Culture); }
        }

        public static string Edit
        {
            get { return ResourceManager.GetString("Edit", Culture); }
        }

        public static string Complete
        {
            get { return ResourceManager.GetString("Complete", Culture); }
        }

        public static string Yes
        {
            get { return ResourceManager.GetString("Yes", Culture); }
        }

        public static string No
        {
            get { return ResourceManager.GetString("No", Culture); }
        }

        public static string AddRefund
        {
            get { return ResourceManager.GetString("AddRefund", Culture); }
        }

        public static string UnableToGetSessionTicket
        {
            get { return ResourceManager.GetString("UnableToGetSessionTicket", Culture); }
        }

        public static string CreditCardTransactionConfirm
        {
            get { return ResourceManager.GetString("CreditCardTransactionConfirm", Culture); }
        }

        public static string CreditCardRefundConfirm
        {
            get { return ResourceManager.GetString("CreditCardRefundConfirm", Culture); }
        }

        public static string CreditCardVoidConfirm
        {
            get { return ResourceManager.GetString("CreditCardVoidConfirm", Culture); }
        }

        public static string PleaseSelectOnlyOne
        {
            get { return ResourceManager.GetString("PleaseSelectOnlyOne", Culture); }
        }

        public static string ToBeEdited
        {
            get { return ResourceManager.GetString("ToBeEdited", Culture); }
        }

        public static string AreYouSureYouWantToVoidTheSelected
        {
            get { return ResourceManager.GetString("AreYouSureYouWantToVoidTheSelected", Culture); }
        }

        public static string TheFollowingPaymentsCannotBeVoidedDueToBeingPartiallyRefunded
        {
            get { return ResourceManager.GetString("TheFollowingPaymentsCannotBeVoidedDueToBeingPartiallyRefunded", Culture); }
        }

        public static string Accept
        {
            get { return ResourceManager.GetString("Accept", Culture); }
        }

        public static string Attribute
        {
            get { return ResourceManager.GetString("Attribute", Culture); }
        }

        public static string AttributeConsistencyCheckValidation
        {
            get { return ResourceManager.GetString("AttributeConsistencyCheckValidation", Culture); }
        }

        public static string AttributeDisplay
        {
            get { return ResourceManager.GetString("AttributeDisplay", Culture); }
        }

        public static string Cancel
        {
            get { return ResourceManager.GetString("Cancel", Culture); }
        }

        public static string ClickAcceptToContinue
        {
            get { return ResourceManager.GetString("ClickAcceptToContinue", Culture); }
        }

        public static string CloseButton
        {
            get { return ResourceManager.GetString("CloseButton", Culture); }
        }

        public static string Description
        {
            get { return ResourceManager.GetString("Description", Culture); }
        }

        public static string DoubleClickOnaLineItemToEdit
        {
            get { return ResourceManager.GetString("DoubleClickOnaLineItemToEdit", Culture); }
        }

        public static string EditLineItems
        {
            get { return ResourceManager.GetString("EditLineItems", Culture); }
        }

        public static string Export
        {
            get { return ResourceManager.GetString("Export", Culture); }
        }

        public static string Include
        {
            get { return ResourceManager.GetString("Include", Culture); }
        }

        public static string IncludeinConsistencyCheck
        {
            get { return ResourceManager.GetString("IncludeinConsistencyCheck", Culture); }
        }

        /// <summary>
        /// The key string must match the name in Strings.resx exactly as written. Renaming the
        /// property alone does not change the key.
        /// </summary>
        public static string IncosistenciesExist
        {
            get { return ResourceManager.GetString("IncosistenciesExist", Culture); }
        }

        public static string LineNum
        {
            get { return ResourceManager.GetString("LineNum", Culture); }
        }

        public static string LineType
        {
            get { return ResourceManager.GetString("LineType", Culture); }
        }

        public static string LoadingXML
        {
            get { return ResourceManager.GetString("LoadingXML", Culture); }
        }

        public static string PreferenceMatches
        {
            get { return ResourceManager.GetString("PreferenceMatches", Culture); }
        }

        public static string PreferenceMismatch
        {
            get { return ResourceManager.GetString("PreferenceMismatch", Culture); }
        }

        public static string Quantity
        {
            get { return ResourceManager.GetString("Quantity", Culture); }
        }

        public static string SelectAllConsistencies
        {
            get { return ResourceManager.GetString("SelectAllConsistencies", Culture); }
        }

        public static string ShowInconsistenciesOnly
        {
            get { return ResourceManager.GetString("ShowInconsistenciesOnly", Culture); }
        }

        public static string ShowSettings
        {
            get { return ResourceManager.GetString("ShowSettings", Culture); }
        }

        public static string SignOffTitle
        {
            get { return ResourceManager.GetString("SignOffTitle", Culture); }
        }

        public static string ThisLineItemCannotBeEdited
        {
            get { return ResourceManager.GetString("ThisLineItemCannotBeEdited", Culture); }
        }

        public static string UnhandledExceptionWhileDisplayingAttributeData
        {
            get { return ResourceManager.GetString("UnhandledExceptionWhileDisplayingAttributeData", Culture); }
        }

        public static string YouHaveSelectedMultipleLineItems
        {
            get { return ResourceManager.GetString("YouHaveSelectedMultipleLineItems", Culture); }
        }
    }
}
