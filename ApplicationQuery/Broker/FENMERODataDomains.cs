/*
 * Holds data domain names as string constants; RoutingDataBroker looks domain strings up in a
 * Dictionary with the default case-sensitive comparer, so a domain must match exactly.
 */
namespace ApplicationQuery.Broker
{
    public static class FENMERODataDomains
    {
        public const string CATALOG = "Catalog";

		public const string CATALOG_CURRENT_WINDOW = "Catalog Current Window";

		/// <summary>
		/// The text here is WindowGroup, whereas the context level WINDOW_GROUP is Windowgroup.
		/// </summary>
		public const string CATALOG_CURRENT_WINDOWGROUP = "Catalog Current WindowGroup";

		public const string CATALOG_CURRENT_WINDOWSET = "Catalog Current Windowset";

		public const string CLIENT = "Client";
        
		public const string LINE_ITEM = "Line Item";
        
		public const string LINE_ITEM_MASTER = "Line Item Master";
        
		public const string QUOTE = "Quote";

        public const string QUOTE_HEADER = "Quote Header";
        
		public const string USER = "User";
        
		public const string USER_SECURITY = "User Security";

        public const string CUSTOM = "Custom";

        public const string NONE = "None";
    }
}
