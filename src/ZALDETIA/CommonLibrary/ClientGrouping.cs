// Missing type of the catalogue data layer (part 014), written from its callers.
using System;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>A grouping a client belongs to, with the IDs it has in an integrated system.</summary>
    [Serializable]
    public class ClientGrouping
    {
        public Guid ClientGroupingID { get; set; }
        public string IntegrationID { get; set; }
        public string IntegrationID2 { get; set; }
    }
}
