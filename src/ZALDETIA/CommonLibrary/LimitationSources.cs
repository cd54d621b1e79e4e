// Missing type, written from its callers in the WPF configurator controls (part 016).
namespace ZALDETIA.CommonLibrary
{
    /// <summary>What a limitation comes from.</summary>
    public enum LimitationSources
    {
        NotSet,
        MyFavorites,
        PartKitDefinition
    }
}
