using System;

namespace ApplicationQuery.Expressions
{
    /// <summary>
    /// Provides a mechanism to control the search
    /// semantics of a given query expression.
    /// </summary>
    [ Flags ]
    public enum QueryFieldSearchType
    {
        None = 0,
        /// <summary>
        /// Bit 0 is unused; Default combines both flags for a value of 6.
        /// </summary>
        IncludeChildren = 1 << 1,
        IncludeContext = 1 << 2,
        Default = ( IncludeChildren | IncludeContext )
    }
}
