// Missing resource class of the server data layer (part 048), written from its callers.
namespace ZALDETIA.RemoteDataAccessSQL.RemoteDataAccessSQLResources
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
                    s_oResourceManager = new System.Resources.ResourceManager("ZALDETIA.RemoteDataAccessSQL.RemoteDataAccessSQLResources.Strings", typeof(Strings).Assembly);
                return s_oResourceManager;
            }
        }

        public static System.Globalization.CultureInfo Culture { get; set; }

        public static string QuoteArchivedExceptionMessage
        {
            get { return ResourceManager.GetString("QuoteArchivedExceptionMessage", Culture); }
        }

        public static string QuoteSaveExceptionMessage
        {
            get { return ResourceManager.GetString("QuoteSaveExceptionMessage", Culture); }
        }
    }
}
