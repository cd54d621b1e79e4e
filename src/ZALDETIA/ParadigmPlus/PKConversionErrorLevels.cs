// Missing type of the configurator engine (part 011), written from its callers.
namespace ZALDETIA.ParadigmPlus
{
    /// <summary>Severity of a catalogue (PK) conversion message.</summary>
    public enum PKConversionErrorLevels
    {
        Warning,
        Error,
        FatalError,
    }
}
