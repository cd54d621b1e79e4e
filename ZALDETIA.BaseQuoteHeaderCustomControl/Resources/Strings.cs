namespace ZALDETIA.BaseQuoteHeaderCustomControl.Resources
{
    /// <summary>
    /// The texts of the custom quote header control, read from Strings.resx.
    /// </summary>
    public static class Strings
    {
        private static System.Resources.ResourceManager s_oResourceManager;

        public static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (s_oResourceManager == null)
                    s_oResourceManager = new System.Resources.ResourceManager("ZALDETIA.BaseQuoteHeaderCustomControl.Resources.Strings", typeof(Strings).Assembly);
                return s_oResourceManager;
            }
        }

        public static System.Globalization.CultureInfo Culture { get; set; }

        /// <summary>"{0} is required." for a required field left empty.</summary>
        public static string IsRequired
        {
            get { return ResourceManager.GetString("IsRequired", Culture); }
        }
    }
}
