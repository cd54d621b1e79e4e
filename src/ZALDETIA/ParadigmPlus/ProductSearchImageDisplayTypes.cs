// Missing type, written from its callers in the WPF configurator controls (part 016).
namespace ZALDETIA.ParadigmPlus
{
    /// <summary>Which picture a product-search result shows beside its windowset picture.</summary>
    public enum ProductSearchImageDisplayTypes
    {
        None,
        BrandImage,
        SeriesImage
    }
}
