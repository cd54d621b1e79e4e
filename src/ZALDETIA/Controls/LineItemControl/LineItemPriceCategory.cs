namespace ZALDETIA.Controls.LineItemControl
{
    /// <summary>
    /// Which price of a line: per unit, list or extended.
    /// </summary>
    public enum LineItemPriceCategory
    {
        UnitPrice,
        ListPrice,
        ExtendedPrice
    }
}
