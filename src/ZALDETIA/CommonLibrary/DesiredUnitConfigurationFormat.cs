// Missing type of the local data layer (part 027), written from its callers.
namespace ZALDETIA.CommonLibrary
{
    /// <summary>The form a unit configuration file is read in.</summary>
    public enum DesiredUnitConfigurationFormat
    {
        NonSchemaCompliant
    }
}
