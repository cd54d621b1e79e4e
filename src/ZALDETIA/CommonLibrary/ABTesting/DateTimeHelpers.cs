using System;
using System.Globalization;

namespace ZALDETIA.CommonLibrary.ABTesting
{
    /// <summary>
    /// Dates in the A/B test definition XML use the universal sortable pattern
    /// ("yyyy-MM-dd HH:mm:ssZ"), written and read back without changing the clock time.
    /// </summary>
    static class DateTimeHelpers
    {
        public static string ToUniversalSortableString(this DateTime value)
        {
            return value.ToString("u", CultureInfo.InvariantCulture);
        }

        public static DateTime ParseUniversalSortableString(this string value)
        {
            return DateTime.ParseExact(value, "u", CultureInfo.InvariantCulture);
        }
    }
}
