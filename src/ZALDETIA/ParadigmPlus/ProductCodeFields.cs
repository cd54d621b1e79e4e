namespace ZALDETIA.ParadigmPlus
{
    /// <summary>
    /// Which value of a configured line the QuickBooks export sends as the item name: the line's
    /// product code, or its short configuration text (the window ID, e.g. "W123").
    /// </summary>
    public enum ProductCodeFields
    {
        ProductCode,
        WindowIDnnn
    }
}
