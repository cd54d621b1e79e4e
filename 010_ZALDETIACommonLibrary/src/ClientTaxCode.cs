namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// A client's tax code and its two tax rates.
    /// </summary>
    public class ClientTaxCode
    {
    }
}
