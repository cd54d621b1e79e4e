namespace ZALDETIA.User
{
    /// <summary>
    /// A column of the line-item list as the user sized it (LineItemControlColumnList).
    /// </summary>
    public class LineItemControlColumn
    {
        public double Width { get; set; }
    }
}
