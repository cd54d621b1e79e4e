namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// How a mulled line is put together: not at all, with a cross member, by the manufacturer or
    /// at the branch (the line-item list shows an icon for each).
    /// </summary>
    public enum AssemblyTypes
    {
        None = 0,
        CrossMemberAssembled = 1,
        ManufactureAssembled = 2,
        BranchAssembled = 3
    }
}
