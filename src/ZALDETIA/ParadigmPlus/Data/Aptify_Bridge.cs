using System;

namespace ZALDETIA.ParadigmPlus.Data
{
    /// <summary>
    /// SQLConnectionType
    /// </summary>
    public enum SQLConnectionType
    {
        /// <summary>/// AccessMDB
        /// </summary>
        AccessMDB,
        /// <summary>/// SQLite
        /// </summary>
        SQLite,
        /// <summary>/// SQLServer
        /// </summary>
        SQLServer,
        /// <summary>The spelling part 014 uses for AccessMDB.</summary>
        MSAccess = AccessMDB
    }
    
    /// <summary>
    /// Rounding direction
    /// </summary>
    public enum RoundFirst
    {
        /// <summary>/// Height
        /// </summary>
        Height,
        /// <summary>/// Width
        /// </summary>
        Width,
        /// <summary>/// HeightRoundAll
        /// </summary>
        HeightRoundAll,
        /// <summary>/// WidthRoundAll
        /// </summary>
        WidthRoundAll,
        /// <summary>/// InterpolateAll
        /// </summary>
        InterpolateAll,
        /// <summary>Round by the table's size increment.</summary>
        Increment,
        /// <summary>The orders in which height and width are rounded (None: that one is not rounded).</summary>
        HeightWidthNone,
        WidthHeightNone,
        HeightNoneWidth,
        WidthNoneHeight
    }
    
    /// <summary>
    /// Node Types displayed in the product tree
    /// </summary>
    public enum TreeNodeType{
        /// <summary>/// Windowset
        /// </summary>
        Windowset,
        /// <summary>/// NonConfiguredPart
        /// </summary>
        NonConfiguredPart,
        /// <summary>/// Normal
        /// </summary>
        Normal,
        /// <summary>
        /// DEPRECATED.
        /// </summary>
        [Obsolete] FavoriteProduct,
        /// <summary>/// PartTreeNode
        /// </summary>
        PartTreeNode,
        /// <summary>/// Brand
        /// </summary>
        Brand,
        /// <summary>
        /// SelectBrands
        /// </summary>
        SelectBrands,
        /// <summary>
        /// ProductCategory
        /// </summary>
        ProductCategory,
        /// <summary>
        /// My Favorites
        /// </summary>
        MyFavorites,
        /// <summary>
        /// Guided Product Selection
        /// </summary>
        GuidedProductSelection,
        /// <summary>/// SeriesFamily
        /// </summary>
        SeriesFamily,
        /// <summary>A product category node.</summary>
        Category,
        /// <summary>A window node.</summary>
        Window,
        /// <summary>A tree (by its TreeID) node.</summary>
        TreeID,
        // Spellings the configurator business logic (012) and product tree (019) use.
        AVSABrandRootAnswer = Brand,
        SelectBrandRootAnswer = SelectBrands,
        BraberenFavoritesRootAnswer = MyFavorites,
        RetailProductCategoryAnswer = ProductCategory,
        WindowsetOrQuickCode = Windowset,
        GuidedProductSelectionLeaf = GuidedProductSelection,
        GuidedProductSelectionSeriesFamily = SeriesFamily,
        PartCategoryAnswer = PartTreeNode,
        Token = TreeID,
        Branch = Category,
        // named by the WPF configurator controls (016)
        Model,
        CategoryBrand
    }
    
    /// <summary>
    /// ImageTypes that can be loaded to the product tree
    /// </summary>
    public enum ProductTreeImageType
    {
        /// <summary>
        /// WindowSet image
        /// </summary>
        WindowSet,
        /// <summary>
        /// DEPRECATED.
        /// </summary>
        [Obsolete] FavoriteProduct,
        /// <summary>
        /// TreeNode
        /// </summary>
        TreeNode,
        /// <summary>
        /// PartTreeNode
        /// </summary>
        PartTreeNode,
        /// <summary>
        /// Brand
        /// </summary>
        Brand,
        /// <summary>
        /// QuickCode takes its number from its position, so it is 5 and SeriesFamily is 6. The
        /// obsolete FavoriteProduct still holds slot 1 so that TreeNode stays at 2. Inserting,
        /// removing or reordering members here shifts the number of every later member. Any saved
        /// or cast value would then map to a different image type, so new members belong at the
        /// end.
        /// </summary>
        QuickCode,
        /// <summary>/// SeriesFamily
        /// </summary>
        SeriesFamily,
        // Spellings the configurator business logic (012) and product tree (019) use.
        WindowSetImage = WindowSet,
        QuickcodeImage = QuickCode,
        NoProductTreeNode = TreeNode,
        // named by the WPF configurator controls (016)
        QuickCodeGroup,
        Undefined
    }
    
    /// <summary>
    /// Object that corresponds to a data item stored in a node in the product tree.
    /// </summary>
    public enum TreeNodeDataTypes
    {
        /// <summary>/// Tree
        /// </summary>
        Tree,
        /// <summary>/// WindowSet
        /// </summary>
        WindowSet,
        /// <summary>
        /// DEPRECATED.
        /// </summary>
        [Obsolete] FavoriteProduct,
        /// <summary>/// Brand
        /// </summary>
        Brand,
        // Spellings the configurator business logic (012) and product tree (019) use.
        Item = WindowSet,
        TreeNode = Tree,
        Branch = Brand,
    }
}
