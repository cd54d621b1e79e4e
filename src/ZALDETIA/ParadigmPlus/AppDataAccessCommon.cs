// Missing type of the configurator engine (part 011), written from its callers: what all brands'
// data access share.
namespace ZALDETIA.ParadigmPlus
{
    public static class AppDataAccessCommon
    {
        /// <summary>The main brand of a multi-brand catalogue (brand one), whose catalogue version the others follow.</summary>
        public const int MainBrandID = 1;
    }
}
