/*
 * Tests whether an enum value has every bit of a given flag set.
 */
namespace ApplicationQuery.Expressions
{
    using System;

    internal static class EnumExtensions
    {
        public static bool HasFlag(this Enum variable, Enum value)
        {
            // Mixing enum types throws; e.g. variable 6 with flag 2 gives true, and a flag of 0
            // always gives true.
            if (variable.GetType() != value.GetType())
            {
                throw new ArgumentException("The checked flag is not from the same type as the checked variable.");
            }

            var num = Convert.ToUInt64(value);
            return (Convert.ToUInt64(variable) & num) == num;
        }
    }
}
