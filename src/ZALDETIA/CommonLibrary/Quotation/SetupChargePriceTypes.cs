namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// How a setup charge range is priced: one gross price, or a price per unit of the summed quantity or value.
    /// </summary>
    public enum SetupChargePriceTypes
    {
        GrossPrice,
        UnitPrice
    }
}
