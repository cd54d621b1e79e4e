// Missing type of the configurator engine (part 011), written from its callers.
namespace ZALDETIA.ParadigmPlus
{
    /// <summary>What a window group is being configured for.</summary>
    public enum WindowGroupContexts
    {
        Auto,
        Subconfiguration,
    }
}
