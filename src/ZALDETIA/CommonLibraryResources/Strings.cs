// Missing resource class of the common library, written from its callers (part 048 reads it).
namespace ZALDETIA.CommonLibraryResources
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
                    s_oResourceManager = new System.Resources.ResourceManager("ZALDETIA.CommonLibraryResources.Strings", typeof(Strings).Assembly);
                return s_oResourceManager;
            }
        }

        public static System.Globalization.CultureInfo Culture { get; set; }

        public static string WebBraberenMachineName
        {
            get { return ResourceManager.GetString("WebBraberenMachineName", Culture); }
        }

        public static string NextButton
        {
            get { return ResourceManager.GetString("NextButton", Culture); }
        }

        public static string ServerMachineName
        {
            get { return ResourceManager.GetString("ServerMachineName", Culture); }
        }
    }
}
