namespace AlviLin.Resources
{
    /// <summary>
    /// The texts of AlviLin, read from Strings.resx.
    /// </summary>
    public static class Strings
    {
        private static System.Resources.ResourceManager s_oResourceManager;

        public static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (s_oResourceManager == null)
                    s_oResourceManager = new System.Resources.ResourceManager("AlviLin.Resources.Strings", typeof(Strings).Assembly);
                return s_oResourceManager;
            }
        }

        public static System.Globalization.CultureInfo Culture { get; set; }

        /// <summary>Default label of the SKU entry button.</summary>
        public static string SKUEntry
        {
            get { return ResourceManager.GetString("SKUEntry", Culture); }
        }
    }
}
