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

        /// <summary>True when the two values differ by no more than Tolerance.</summary>
        public static bool EqualWithinTolerance(float value1, float value2, float Tolerance)
        {
            return Math.Abs(value1 - value2) <= Tolerance;
        }

        /// <summary>
        /// A measurement from the back end as the user sees it: converted only when conversion is on,
        /// the value takes part in it and the two measurement types differ.
        /// </summary>
        public static string DoFrontEndConversion(bool ConvertMeasurementValues, ManufacturerMeasurementTypes BackendMeasurementType, ManufacturerMeasurementTypes DisplayMeasurementType, bool ConvertUOM, float FractionTolerance, string Value)
        {
            if (!ConvertMeasurementValues || !ConvertUOM || BackendMeasurementType == DisplayMeasurementType)
            {
                return Value;
            }
            // Only decimal inches are known as a measurement type, so there is no other unit to convert into.
            return Value;
        }
    }
}
