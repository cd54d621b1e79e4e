namespace ZALDETIA.Controls.LineItemControl
{
    /// <summary>
    /// Whether a row is shown.
    /// </summary>
    public enum LineItemDisplayStatus
    {
        OK,
        Hidden
    }
}
