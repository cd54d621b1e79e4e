using System;


namespace ApplicationQuery.Expressions
{
    /// <summary>
    /// Value version of condition type enum
    /// </summary>
    public enum ConditionValueType : byte
    {
        /// <summary>
        /// There is no zero member, so default(ConditionValueType) is not a named value.
        /// </summary>
        String = 1,
        Double = 2,
        Integer = 3,
        Date = 4
    }
}
