// Missing type of the configurator engine (part 011), written from its callers.
namespace ZALDETIA.ParadigmPlus
{
    /// <summary>The kind of local catalogue database.</summary>
    public enum LocalDataAccessTypes
    {
        MSAccess,
        CodeBase,
    }
}
