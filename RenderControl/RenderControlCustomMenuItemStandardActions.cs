namespace ZALDETIA.Controls.RenderControl
{
    /// <summary>
    /// The standard action a custom context menu item stands for.
    /// </summary>
    public enum RenderControlCustomMenuItemStandardActions
    {
        None,
        CopyMirrorGrilles
    }
}
