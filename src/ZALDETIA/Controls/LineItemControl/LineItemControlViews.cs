namespace ZALDETIA.Controls.LineItemControl
{
    /// <summary>
    /// The layouts of the line-item list.
    /// </summary>
    public enum LineItemControlViews
    {
        Standard,
        Lite,
        Full
    }
}
