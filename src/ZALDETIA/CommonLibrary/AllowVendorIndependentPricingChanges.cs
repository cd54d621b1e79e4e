namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// Which dealer vendor lines may have their prices changed independently of the vendor.
    /// </summary>
    public enum AllowVendorIndependentPricingChanges
    {
        No,
        SimpleUnlocked,
        AllowAll
    }
}
