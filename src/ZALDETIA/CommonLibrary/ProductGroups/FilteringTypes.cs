namespace ZALDETIA.CommonLibrary.ProductGroups
{
    /// <summary>
    /// What the centralized product filter rules did to a product object.
    /// </summary>
    public enum FilteringTypes
    {
        NotFiltered = 0,
        RemovedByCentralizedProductRules,
        ShowedByCentralizedProductRules,
        // The other filter states part 014 reads and writes.
        All,
        NA,
        Restriction,
        Exclusion,
        Direct,
        Include,
        Exclude,
        Rogue,
        NoFilter,
        NONE,
        CPFPATTERN,
        None,
        Independent,
        GrilleFilter,
        IncludeProductsAndAccessories,
        ShowActive,
        ActiveForProductGroupLevel,
        MC_PK,
        RuleFiltered,
        Filtered,
        // The product tree (019) leaves window sets filtered out by inventory out of the tree.
        Inventory
    }
}
