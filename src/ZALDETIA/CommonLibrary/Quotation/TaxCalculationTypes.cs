namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// Which of the two taxes apply to a charge.
    /// </summary>
    public enum TaxCalculationTypes
    {
        NoTax,
        Tax1,
        Tax2,
        BothTaxes
    }
}
