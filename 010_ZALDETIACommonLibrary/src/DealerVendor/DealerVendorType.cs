namespace ZALDETIA.CommonLibrary.DealerVendor
{
    /// <summary>
    /// The kind of a dealer's vendor.
    /// </summary>
    public enum DealerVendorType
    {
        DMS
    }
}
