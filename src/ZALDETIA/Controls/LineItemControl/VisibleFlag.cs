namespace ZALDETIA.Controls.LineItemControl
{
    /// <summary>
    /// A three-state cached visibility.
    /// </summary>
    public enum VisibleFlag
    {
        NotChecked,
        Yes,
        No
    }
}
