namespace ZALDETIA.Controls.LineItemControl
{
    /// <summary>
    /// Text alignment of a column; FromStyle leaves it to the style.
    /// </summary>
    public enum WPFTextAlignment
    {
        FromStyle,
        Left,
        Center,
        Right
    }
}
