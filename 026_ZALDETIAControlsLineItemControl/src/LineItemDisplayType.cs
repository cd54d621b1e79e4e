namespace ZALDETIA.Controls.LineItemControl
{
    /// <summary>
    /// What a row of the list stands for.
    /// </summary>
    public enum LineItemDisplayType
    {
        Line,
        LineMaster,
        SetupCharge
    }
}
