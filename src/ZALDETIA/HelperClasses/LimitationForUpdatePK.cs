using System;

namespace ZALDETIA.HelperClasses
{
    /// <summary>
    /// Sorts the limitations a PK update left on a line into soft ones (informational: the line
    /// may still be ordered) and hard ones (errors).
    /// </summary>
    public static class LimitationForUpdatePK
    {
        /// <summary>
        /// Reads the line's limitations, one a line as clsLineItemMaster.GetAllLimitations joins
        /// them. A limitation marked with the Error level (its text starting "Error") is hard, every other one is soft. The
        /// flags are only ever set, so a caller can gather them over several lines.
        /// </summary>
        public static void DetermineLevels(string limitations, ref bool hasSoftLimitations, ref bool hasHardLimitations)
        {
            if (string.IsNullOrEmpty(limitations))
            {
                return;
            }

            foreach (string limitation in limitations.Split(new[] { Environment.NewLine, "\n" }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (limitation.TrimStart().StartsWith("Error", StringComparison.OrdinalIgnoreCase))
                {
                    hasHardLimitations = true;
                }
                else if (limitation.Trim().Length > 0)
                {
                    hasSoftLimitations = true;
                }
            }
        }
    }
}
