namespace ZALDETIA.PartsConfigurator
{
    /// <summary>
    /// Whether a client stocks a part.
    /// </summary>
    public enum PartType
    {
        NonStockPart = 0,
        StockPart = 1,
    }
}
