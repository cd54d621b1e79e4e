/*
 * Names the context levels as string constants; LINE_ITEM, LINE_ITEM_MASTER and QUOTE carry the
 * same text as the matching data domain constants.
 */
namespace ApplicationQuery.Broker
{
    public static class FENMEROContextLevels
    {
        public const string LINE_ITEM = "Line Item";

        public const string LINE_ITEM_MASTER = "Line Item Master";

        public const string QUOTE = "Quote";

        public const string WINDOW = "Window";

        public const string WINDOW_GROUP = "Windowgroup";

        public const string WINDOWSET = "Windowset";
    }
}
