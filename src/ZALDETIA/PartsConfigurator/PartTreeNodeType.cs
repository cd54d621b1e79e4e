namespace ZALDETIA.PartsConfigurator
{
    /// <summary>
    /// The kind of a tree node, stored by number in Tree.Type (0 = spacer).
    /// </summary>
    public enum PartTreeNodeType
    {
        Spacer = 0,
        WindowGroup,
    }
}
