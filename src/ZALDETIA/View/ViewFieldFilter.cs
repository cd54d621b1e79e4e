namespace ZALDETIA.View
{
    /// <summary>
    /// One condition on a view field: an SQL comparison operator and the value compared with.
    /// </summary>
    public class ViewFieldFilter
    {
        public ViewFieldFilter()
        {
            Operator = "=";
            Value = "";
        }

        public string Operator { get; set; }
        public string Value { get; set; }

        /// <summary>
        /// The condition as it follows a column name, e.g. " = 'White'" (quotes in the value doubled).
        /// </summary>
        public override string ToString()
        {
            return " " + Operator + " '" + (Value ?? "").Replace("'", "''") + "'";
        }
    }
}
