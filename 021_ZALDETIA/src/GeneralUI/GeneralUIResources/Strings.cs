// Resource class of the general dialogs (GeneralUI), written from its callers: the texts of
// Strings.resx beside it.
namespace ZALDETIA.GeneralUI.GeneralUIResources
{
    /// <summary>
    /// The texts of the general dialogs, read from Strings.resx.
    /// </summary>
    public static class Strings
    {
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

        public static System.Globalization.CultureInfo Culture { get; set; }

        public static string AttachmentSourceAll
        {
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
    }
}
