// Missing type of the local data layer (part 027), written from its callers.
namespace ZALDETIA.CommonLibrary
{
    /// <summary>What the user is doing with a favorite when it is saved.</summary>
    public enum FavoriteActions
    {
        None,
        AddOverwriteFile,
        ImportOverwrite
    }
}
