namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// How a two step company marks up the dealer price.
    /// </summary>
    public enum TwoStepCompanyMarkupTypes
    {
        UseClientDefault,
        Multiply,
        Divide
    }
}
