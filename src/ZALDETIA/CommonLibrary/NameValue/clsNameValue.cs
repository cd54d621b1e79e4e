namespace ZALDETIA.CommonLibrary.NameValue
{
    /// <summary>
    /// A named text value (e.g. an extra field of a line).
    /// </summary>
    public class clsNameValue
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
