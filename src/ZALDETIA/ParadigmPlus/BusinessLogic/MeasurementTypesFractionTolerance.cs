// Missing type of the configurator business logic (part 012), written from its callers in the WPF configurator controls (016).
namespace ZALDETIA.ParadigmPlus.BusinessLogic
{
    /// <summary>How closely a measurement must match a fraction to be shown as that fraction.</summary>
    public enum MeasurementTypesFractionTolerance
    {
        DoNotConvert,
        Hundredths
    }
}
