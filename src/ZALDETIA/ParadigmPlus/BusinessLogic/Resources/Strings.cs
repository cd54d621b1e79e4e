// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.
namespace ZALDETIA.ParadigmPlus.BusinessLogic.Resources
{
    /// <summary>
    /// The texts of this part, read from Strings.resx.
    /// </summary>
    public static class Strings
    {
        /// <summary>
        /// Holds one ResourceManager for the class, created on the first read of ResourceManager
        /// and reused for every text after that.
        /// </summary>
        private static System.Resources.ResourceManager s_oResourceManager;

        public static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // The check is not locked. Concurrent first reads may each create a manager, and
                // the last assignment is the one kept; both read the same resources.
                if (s_oResourceManager == null)
                    s_oResourceManager = new System.Resources.ResourceManager("ZALDETIA.ParadigmPlus.BusinessLogic.Resources.Strings", typeof(Strings).Assembly);
                return s_oResourceManager;
            }
        }

        /// <summary>
        /// While this is null, GetString uses the thread's current UI culture. A key missing in the
        /// chosen culture falls back to the neutral resources.
        /// </summary>
        public static System.Globalization.CultureInfo Culture { get; set; }

        /// <summary>
        /// Each property looks its text up again on every get, with nothing cached here. The key
        /// string is the property name, and GetString returns null when no culture holds the key.
        /// </summary>
        public static string ApplyLineDefaults_No_ToolTip
        {
            get { return ResourceManager.GetString("ApplyLineDefaults_No_ToolTip", Culture); }
        }

        public static string ApplyLineDefaults_QuestionText
        {
            get { return ResourceManager.GetString("ApplyLineDefaults_QuestionText", Culture); }
        }

        public static string ApplyLineDefaults_Yes_ToolTip
        {
            get { return ResourceManager.GetString("ApplyLineDefaults_Yes_ToolTip", Culture); }
        }

        public static string Brand
        {
            get { return ResourceManager.GetString("Brand", Culture); }
        }

        public static string CenterStackedQuestionText
        {
            get { return ResourceManager.GetString("CenterStackedQuestionText", Culture); }
        }

        public static string ErrorAttemptingToChangeQuestion
        {
            get { return ResourceManager.GetString("ErrorAttemptingToChangeQuestion", Culture); }
        }

        /// <summary>
        /// The key is matched case-sensitively, because ResourceManager does not ignore case by
        /// default. If this property is renamed, its key string must still match the resx entry
        /// exactly, odd casing and all.
        /// </summary>
        public static string Globalchangefailedmatchingproductnotfound
        {
            get { return ResourceManager.GetString("Globalchangefailedmatchingproductnotfound", Culture); }
        }

        public static string GrowAsNeeded
        {
            get { return ResourceManager.GetString("GrowAsNeeded", Culture); }
        }

        public static string KeepSize
        {
            get { return ResourceManager.GetString("KeepSize", Culture); }
        }

        public static string Left
        {
            get { return ResourceManager.GetString("Left", Culture); }
        }

        public static string No
        {
            get { return ResourceManager.GetString("No", Culture); }
        }

        public static string ProductChange
        {
            get { return ResourceManager.GetString("ProductChange", Culture); }
        }

        public static string ProductSearch
        {
            get { return ResourceManager.GetString("ProductSearch", Culture); }
        }

        public static string Right
        {
            get { return ResourceManager.GetString("Right", Culture); }
        }

        public static string SelectABrand
        {
            get { return ResourceManager.GetString("SelectABrand", Culture); }
        }

        public static string StackingTypeAnswerTextCustomAlignment
        {
            get { return ResourceManager.GetString("StackingTypeAnswerTextCustomAlignment", Culture); }
        }

        public static string StackingTypeAnswerTextStandardAlignment
        {
            get { return ResourceManager.GetString("StackingTypeAnswerTextStandardAlignment", Culture); }
        }

        public static string StackingTypeQuestionText
        {
            get { return ResourceManager.GetString("StackingTypeQuestionText", Culture); }
        }

        public static string UnitTextVisualIndicator
        {
            get { return ResourceManager.GetString("UnitTextVisualIndicator", Culture); }
        }

        public static string Unabletocreatechangethisline
        {
            get { return ResourceManager.GetString("Unabletocreatechangethisline", Culture); }
        }

        public static string Unitswithmorethan1windowsetarenotsupported
        {
            get { return ResourceManager.GetString("Unitswithmorethan1windowsetarenotsupported", Culture); }
        }

        public static string ValueEnteredIsNotAValidNumber
        {
            get { return ResourceManager.GetString("ValueEnteredIsNotAValidNumber", Culture); }
        }

        public static string ViewProductMatches
        {
            get { return ResourceManager.GetString("ViewProductMatches", Culture); }
        }

        /// <summary>
        /// Every read follows Culture as it is at that moment. Changing Culture affects later reads
        /// only, and texts already read and stored elsewhere keep their language.
        /// </summary>
        public static string Yes
        {
            get { return ResourceManager.GetString("Yes", Culture); }
        }
    }
}
