namespace ZALDETIA.ParadigmPlus.BraberenQuoteControlsResources
{
    /// <summary>
    /// The texts of this part, read from Strings.resx.
    /// </summary>
    public static class Strings
    {
        private static System.Resources.ResourceManager s_oResourceManager;

        public static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (s_oResourceManager == null)
                    s_oResourceManager = new System.Resources.ResourceManager("ZALDETIA.ParadigmPlus.BraberenQuoteControlsResources.Strings", typeof(Strings).Assembly);
                return s_oResourceManager;
            }
        }

        public static System.Globalization.CultureInfo Culture { get; set; }

        public static string LoadingQuoteDetails
        {
            get { return ResourceManager.GetString("LoadingQuoteDetails", Culture); }
        }
    }
}
