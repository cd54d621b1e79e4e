using System.Globalization;

namespace ZALDETIA.Controls.LineItemControl
{
    /// <summary>
    /// Text helpers of the line-item list.
    /// </summary>
    public static class MyUtilities
    {
        /// <summary>
        /// Reads a price typed in a cell ("$1,234.50", "1234.5", "(12.00)"); -1 when it is no number.
        /// </summary>
        public static double CurrencyToDouble(string text)
        {
            double value;
            if (text != null && double.TryParse(text.Trim(), NumberStyles.Currency, CultureInfo.CurrentCulture, out value))
                return value;
            return -1;
        }
    }
}
