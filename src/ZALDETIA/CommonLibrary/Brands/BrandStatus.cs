namespace ZALDETIA.CommonLibrary.Brands
{
    /// <summary>
    /// A brand's status as stored in the BrandStatus column of the BRANDS table. In a query,
    /// BothActiveAndInactive (also spelled All) asks for brands of either status.
    /// </summary>
    public enum BrandStatus
    {
        Unknown = 0,
        Active = 1,
        Inactive = 2,
        BothActiveAndInactive = 3,
        All = BothActiveAndInactive
    }
}
