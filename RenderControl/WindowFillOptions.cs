namespace ZALDETIA.Controls.RenderControl
{
    /// <summary>
    /// How the glass regions of a drawing are filled.
    /// </summary>
    public enum WindowFillOptions
    {
        None,
        Solid,
        LinearGradient
    }
}
