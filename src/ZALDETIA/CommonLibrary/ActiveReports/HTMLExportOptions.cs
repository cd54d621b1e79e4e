/*
 * Holds HTML export settings as plain properties, with nested enums for bookmark style, character
 * set and output type; it has no behavior of its own.
 */
namespace ZALDETIA.CommonLibrary.ActiveReports
{
    public class HTMLExportOptions
    {
        public HTMLExportOptions()
        {
        }

        /// <summary>
        /// Each value-type option is nullable, so a new instance starts with every option null and
        /// a caller sets only the ones it needs.
        /// </summary>
        public BookmarkStyles? BookmarkStyle { get; set; }
        public HtmlCharacterSet? CharacterSet { get; set; }
        public bool? CreateFramesetPage { get; set; }
        public bool? IncludeHtmlHeader { get; set; }
        public bool? IncludePageMargins { get; set; }
        public bool? MultiPage { get; set; }
        public HtmlOutputType? OutputType { get; set; }
        public bool? Pagination { get; set; }
        public bool? RemoveVerticalSpace { get; set; }
        public string Title { get; set; }
        public string PageRange { get; set; }

        public enum BookmarkStyles
        {
            None = 0,
            Html = 1
        }

        /// <summary>
        /// Members carry explicit values 0 to 14, so their numbers don't depend on declaration
        /// order.
        /// </summary>
        public enum HtmlCharacterSet
        {
            Big5 = 0,
            EucJp = 1,
            HzGb2312 = 2,
            Ibm850 = 3,
            Iso2022Jp = 4,
            Iso2022Kr = 5,
            Iso8859_1 = 6,
            Iso8859_2 = 7,
            Iso8859_5 = 8,
            Iso8859_6 = 9,
            Koi8r = 10,
            Ksc5601 = 11,
            ShiftJis = 12,
            UnicodeUtf16 = 13,
            UnicodeUtf8 = 14
        }

        public enum HtmlOutputType
        {
            DynamicHtml = 0,
            LegacyHtml = 1
        }
    }
}
