namespace ZALDETIA.CommonLibrary.Brands
{
    /// <summary>
    /// How data access filters catalogue data by brand (the bf names are the older spellings).
    /// </summary>
    public enum BrandFilterType
    {
        None,
        BrandsAvailableToUser,
        bfNone = None,
        bfFilter = BrandsAvailableToUser
    }
}
