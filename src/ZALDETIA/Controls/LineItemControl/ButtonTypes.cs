namespace ZALDETIA.Controls.LineItemControl
{
    /// <summary>
    /// The price buttons of a row.
    /// </summary>
    public enum ButtonTypes
    {
        CustomerCustomPriceForm,
        DealerCustomPriceForm
    }
}
