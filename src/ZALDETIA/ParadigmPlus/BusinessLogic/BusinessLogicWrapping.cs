// Missing type of the configurator business logic (part 012), written from the callers in 016's configurator controls:
// the wrapping (trim around a unit) logic a configurator hands the answer logic.
namespace ZALDETIA.ParadigmPlus.BusinessLogic
{
    public class BusinessLogicWrapping
    {
    }
}
