namespace ZALDETIA.CommonLibrary.StockUnits
{
    /// <summary>
    /// How a stock unit price modification changes a price.
    /// </summary>
    public enum StockUnitPriceModActions
    {
        SetTo = 0,
        IncreaseBy = 1,
        MultiplyBy = 2
    }
}
