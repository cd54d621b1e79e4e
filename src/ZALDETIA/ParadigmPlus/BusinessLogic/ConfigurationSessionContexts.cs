// Missing type of the configurator business logic (part 012), written from the callers in 016's configurator controls.
namespace ZALDETIA.ParadigmPlus.BusinessLogic
{
    /// <summary>What a configuring session was opened for.</summary>
    public enum ConfigurationSessionContexts
    {
        Normal,
        Subconfigurator,
        IndividualSubconfigure,
        SubconfigureFromItemline,
        ModifyChosenUnit,
        AssessmentTool
    }
}
