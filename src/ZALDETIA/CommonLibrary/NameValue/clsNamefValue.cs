namespace ZALDETIA.CommonLibrary.NameValue
{
    /// <summary>
    /// A named number with its ID (e.g. one of a client's discounts).
    /// </summary>
    public class clsNamefValue
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public float Value { get; set; }
    }
}
