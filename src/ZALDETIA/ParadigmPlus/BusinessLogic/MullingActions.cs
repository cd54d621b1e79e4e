// Missing type of the configurator business logic (part 012), written from its callers (016's UX configurator).
namespace ZALDETIA.ParadigmPlus.BusinessLogic
{
    /// <summary>A way the configurator can mull a unit to the current one.</summary>
    public enum MullingActions
    {
        MullCopyWindowset,
        SideBySide,
        SideBySideNoStackingRules,
        SingleUnitOverlap,
    }
}
