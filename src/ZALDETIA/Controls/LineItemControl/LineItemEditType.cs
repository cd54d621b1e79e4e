namespace ZALDETIA.Controls.LineItemControl
{
    /// <summary>
    /// The kind of edit made to a row's data (LineItemDisplayData.LineItemEdited).
    /// </summary>
    public enum LineItemEditType
    {
    }
}
