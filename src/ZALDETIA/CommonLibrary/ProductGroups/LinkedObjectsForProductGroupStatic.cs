namespace ZALDETIA.CommonLibrary.ProductGroups
{
    /// <summary>
    /// Conversions between a linked object kind and its flag.
    /// </summary>
    public static class LinkedObjectsForProductGroupStatic
    {
        /// <summary>
        /// The flag of a linked object kind: kind n (n &gt; 0) is bit n - 1; None has no flag.
        /// </summary>
        public static LinkedObjectsForProductGroupsFlags ConvertToFlags(LinkedObjectsForProductGroups linkType)
        {
            int kind = (int)linkType;
            if (kind <= 0)
                return LinkedObjectsForProductGroupsFlags.None;
            return (LinkedObjectsForProductGroupsFlags)(1 << (kind - 1));
        }

        /// <summary>Whether the two flag sets share a kind (a kind is used when its flag is in the used set).</summary>
        public static bool LinkedObjectFilterTypeIsUsed(this LinkedObjectsForProductGroupsFlags flags, LinkedObjectsForProductGroupsFlags used)
        {
            return (flags & used) != LinkedObjectsForProductGroupsFlags.None;
        }
    }
}
