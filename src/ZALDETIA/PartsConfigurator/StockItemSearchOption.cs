namespace ZALDETIA.PartsConfigurator
{
    /// <summary>
    /// Which of a client's parts a search returns.
    /// </summary>
    public enum StockItemSearchOption
    {
        Stock,
        NonStock,
        NonStockAndStock,
    }
}
