namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>
    /// Which price a line item control column shows.
    /// </summary>
    public enum LineItemDisplayPriceTypes
    {
        None,
        Manufacturer,
        Dealer,
        Customer
    }
}
