// Missing type of the configurator engine (part 011), written from its callers.
namespace ZALDETIA.ParadigmPlus
{
    /// <summary>Which window and door configurator runs.</summary>
    public enum WindowAndDoorConfiguratorTypes
    {
        Sunroom,
    }
}
