// Missing type of the configurator engine (part 011), written from its callers.
namespace ZALDETIA.ParadigmPlus
{
    /// <summary>The configuration state a new line is given.</summary>
    public enum ConfigurationStatus
    {
        NotSpecified,
    }
}
