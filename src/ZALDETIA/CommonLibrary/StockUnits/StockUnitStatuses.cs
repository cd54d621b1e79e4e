namespace ZALDETIA.CommonLibrary.StockUnits
{
    /// <summary>
    /// Whether a stock unit can be used.
    /// </summary>
    public enum StockUnitStatuses
    {
        Active = 0
    }
}
