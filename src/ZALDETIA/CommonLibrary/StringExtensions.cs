using System.Globalization;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// Casing of the configurable system names (e.g. "stock unit") shown in titles and labels.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>Every word starting with a capital: "stock unit" gives "Stock Unit".</summary>
        public static string ToTitleCase(this string Text)
        {
            return CultureInfo.CurrentCulture.TextInfo.ToTitleCase(Text ?? "");
        }

        /// <summary>The first letter a capital, the rest as it is: "stock unit" gives "Stock unit".</summary>
        public static string Capitalize(this string Text)
        {
            if (string.IsNullOrEmpty(Text))
                return Text ?? "";
            return char.ToUpper(Text[0], CultureInfo.CurrentCulture) + Text.Substring(1);
        }
    }
}
