namespace ZALDETIA.Controls.LineItemControl
{
    /// <summary>
    /// How a price cell is shown: not at all, as T.B.D., or as the user's price.
    /// </summary>
    public enum LineItemPricingDisplayType
    {
        Nothing,
        TBD,
        UserPrice
    }
}
