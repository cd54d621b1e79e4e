namespace ZALDETIA.Controls.LineItemControl
{
    /// <summary>
    /// Which party's price a line shows.
    /// </summary>
    public enum LineItemPriceType
    {
        Customer,
        Dealer,
        Manufacturer
    }
}
