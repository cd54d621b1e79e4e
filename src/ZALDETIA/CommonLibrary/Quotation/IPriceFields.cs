namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// The price fields that line items and setup charges share, so pricing can work out a
    /// customer markup for either.
    /// </summary>
    public interface IPriceFields
    {
        float Quantity { get; }
        double DealerPrice { get; }
        double CustomerPrice { get; }
        double TwoStepPrice { get; }
    }
}
