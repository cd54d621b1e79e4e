// Missing type of the catalogue data layer (part 014), written from its callers.
namespace ZALDETIA.ParadigmPlus.Data
{
    public partial class RemoteDataAccess
    {
        /// <summary>The server databases a connection can be made to.</summary>
        public enum SQLConnectionTypes
        {
            ParadigmPlus,
            Braberen,
            FENMEROSchema,
            Inventory,
            Scheduler
        }
    }
}
