// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.
using System;
using System.Globalization;
using ZALDETIA.CommonLibrary;

namespace ZALDETIA.ParadigmPlus.BusinessLogic
{
    /// <summary>Parsing of free numeric answers (decimals, fractions and mixed numbers such as "35 1/2").</summary>
    public static class CommonFunctions
    {
        /// <summary>The fraction tolerance of a display setting: how close a value must be to a fraction to be shown as it (0: no conversion).</summary>
        public static float GetTolerance(MeasurementTypesFractionTolerance Tolerance)
        {
            switch (Tolerance)
            {
                case MeasurementTypesFractionTolerance.Hundredths:
                    return 0.01f;
                default:
                    return 0f;
            }
        }

        public static bool TryParseFreeNumeric(out float Value, string Text, bool ConvertUOM, bool ConvertMeasurementValues, ManufacturerMeasurementTypes UserMeasurementType, ManufacturerMeasurementTypes BackendMeasurementType)
        {
            Value = 0;
            if (string.IsNullOrWhiteSpace(Text))
            {
                return false;
            }
            string[] asParts = Text.Trim().Split(new[] { ' ', '-' }, StringSplitOptions.RemoveEmptyEntries);
            double dTotal = 0;
            foreach (string sPart in asParts)
            {
                double dPart;
                int iSlash = sPart.IndexOf('/');
                if (iSlash > 0)
                {
                    double dNumerator, dDenominator;
                    if (!double.TryParse(sPart.Substring(0, iSlash), NumberStyles.Float, CultureInfo.CurrentCulture, out dNumerator)
                        || !double.TryParse(sPart.Substring(iSlash + 1), NumberStyles.Float, CultureInfo.CurrentCulture, out dDenominator)
                        || dDenominator == 0)
                    {
                        return false;
                    }
                    dPart = dNumerator / dDenominator;
                }
                else if (!double.TryParse(sPart, NumberStyles.Float, CultureInfo.CurrentCulture, out dPart))
                {
                    return false;
                }
                dTotal += dPart;
            }
            // Only decimal inches are known as a measurement type, so the value needs no conversion.
            Value = (float)dTotal;
            return true;
        }

        /// <summary>The value of the text; a FormatException when it is not a number.</summary>
        public static float ParseFreeNumeric(string Text, bool ConvertUOM, bool ConvertMeasurementValues, ManufacturerMeasurementTypes UserMeasurementType, ManufacturerMeasurementTypes BackendMeasurementType)
        {
            float fValue;
            if (!TryParseFreeNumeric(out fValue, Text, ConvertUOM, ConvertMeasurementValues, UserMeasurementType, BackendMeasurementType))
            {
                throw new FormatException(Text);
            }
            return fValue;
        }
    }
}
