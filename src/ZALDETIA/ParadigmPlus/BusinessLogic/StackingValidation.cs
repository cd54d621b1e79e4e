// Missing type of the business logic (part 012), written from its callers (the mull joinery configurator of 029).
namespace ZALDETIA.ParadigmPlus.BusinessLogic
{
    /// <summary>Outcome of validating a selection of units or mulls to stack or join.</summary>
    public enum StackingValidation
    {
        Valid,
        /// <summary>The selection can be used, but the user is warned first.</summary>
        SelectionWarning,
        Invalid
    }
}
