namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// Whether a line may still be used after product group and date filtering, and why not.
    /// </summary>
    public enum UseablePermissions
    {
        UseAll,
        PricingAndShip,
        DateRangeFailed,
        PricingOnlyInvalid
    }
}
