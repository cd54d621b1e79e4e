namespace ZALDETIA.Controls.LineItemControl
{
    /// <summary>
    /// The new data of an edit made to a row (LineItemDisplayData.LineItemEdited).
    /// </summary>
    public class LineItemEditedData
    {
    }
}
