// Missing type of the configurator business logic (part 012), written from its callers: when the data of
// one window set is copied to another.
namespace ZALDETIA.ParadigmPlus.BusinessLogic
{
    public enum SynchronizationContext
    {
        ProductSelection,
        ChangeWorkflow,
        AfterAddingAWindowset
    }
}
