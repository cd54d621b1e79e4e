namespace ZALDETIA.CommonLibrary.DealerVendor
{
    /// <summary>
    /// The kind of a dealer's vendor.
    /// </summary>
    public enum DealerVendorType
    {
        DMS,
        // a vendor that is not a dealer-management system (038 reads it on the quote's vendors)
        Other
    }
}
