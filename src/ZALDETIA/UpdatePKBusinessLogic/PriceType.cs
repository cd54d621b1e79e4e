namespace ZALDETIA.UpdatePKBusinessLogic
{
    /// <summary>
    /// The prices an update to the latest PK compares.
    /// </summary>
    public enum PriceType
    {
        ListPrice,
        ManufacturerPrice,
        DealerPrice,
        CustomerPrice,
        TwoStepPrice
    }
}
