using System;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// Comparisons of calculated values that allow for floating-point error.
    /// </summary>
    public static class GeneralMath
    {
        /// <summary>
        /// True when the two values round to the same value at five decimal places.
        /// </summary>
        public static bool EqualWithinFiveDecimals(double value1, double value2)
        {
            return Math.Round(value1, 5, MidpointRounding.AwayFromZero) == Math.Round(value2, 5, MidpointRounding.AwayFromZero);
        }
    }
}
