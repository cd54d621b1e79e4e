namespace ZALDETIA.CommonLibrary.NameValue
{
    /// <summary>
    /// Named float values (e.g. a client's discounts by code).
    /// </summary>
    public class clsNamefValueList
    {
    }
}
