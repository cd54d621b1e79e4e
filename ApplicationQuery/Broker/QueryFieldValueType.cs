using System;

namespace ApplicationQuery.Broker
{
    /// <summary>
    /// Value version of condition type enum
    /// </summary>
    public enum QueryFieldValueType : byte
    {
        /// <summary>
        /// None exists here but not in ConditionValueType, so the two enums convert 1 to 4 directly
        /// but not 0.
        /// </summary>
        None = 0,
        String = 1,
        Double = 2,
        Integer = 3,
        Date = 4
    }
}
