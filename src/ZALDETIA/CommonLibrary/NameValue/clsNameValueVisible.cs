namespace ZALDETIA.CommonLibrary.NameValue
{
    /// <summary>
    /// A named value shown to the user (e.g. a price modifier), with the value it was loaded with.
    /// </summary>
    public class clsNameValueVisible
    {
        public double ValueD { get; set; }
        public string OriginalValue { get; set; }
    }
}
