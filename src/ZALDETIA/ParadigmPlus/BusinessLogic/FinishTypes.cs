// Missing type of the configurator business logic (part 012), written from its caller
// (WindowAndDoorConfigurator.NewQuickProject): what a configuration session is finished for.
namespace ZALDETIA.ParadigmPlus.BusinessLogic
{
    /// <summary>What a configuration session is finished for.</summary>
    public enum FinishTypes
    {
        /// <summary>The unit goes onto the quote.</summary>
        Quote
    }
}
