namespace ApplicationQuery.Expressions
{
    /// <summary>
    /// Identifies supported operations within a query expression.
    /// </summary>
    public enum Operator
    {
        /// <summary>
        /// Each member is a distinct bit, but the enum is not marked Flags, so combinations print
        /// as numbers.
        /// </summary>
        None = 0x00,
        Equals = 0x01,
        NotEquals = 0x02,
        Like = 0x04,
        NotLike = 0x08,
        Contains = 0x10,
        LessThan = 0x20,
        LessThanEqual = 0x40,
        GreaterThan = 0x80,
        GreaterThanEqual = 0x100
    }
}
