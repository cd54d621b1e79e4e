namespace ZALDETIA.AutoloaderLib.Shared.DatabaseAccessLibrary
{
    /// <summary>One step of a local database's schema update: from a version to the next, with its scripts.</summary>
    public class VersionsSet
    {
    }
}
