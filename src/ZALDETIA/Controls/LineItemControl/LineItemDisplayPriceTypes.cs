namespace ZALDETIA.Controls.LineItemControl
{
    /// <summary>
    /// The price column a cell edits.
    /// </summary>
    public enum LineItemDisplayPriceTypes
    {
        None,
        Customer,
        Dealer,
        Manufacturer
    }
}
