// Missing type of the local data layer (part 027), written from its callers (part 014).
namespace ZALDETIA.LocalDataAccess
{
    /// <summary>A lead time code of the local database.</summary>
    public class LeadTimeCode
    {
        public string Code { get; set; }
        public int LeadTime { get; set; }
    }
}
