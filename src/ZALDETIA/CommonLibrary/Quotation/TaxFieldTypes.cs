namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// The four tax rates of a quote: customer Tax1/Tax2 and dealer Tax3/Tax4.
    /// </summary>
    public enum TaxFieldTypes
    {
        Tax1,
        Tax2,
        Tax3,
        Tax4
    }
}
