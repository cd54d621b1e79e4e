// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>The groupings of a client.</summary>
    [Serializable]
    public class ClientGroupingList : List<ClientGrouping>
    {
        /// <summary>Whether the client has the grouping with these integration IDs.</summary>
        public bool Contains(Guid ClientGroupingID, string IntegrationID, string IntegrationID2)
        {
            return Exists(g => g.ClientGroupingID == ClientGroupingID && g.IntegrationID == IntegrationID && g.IntegrationID2 == IntegrationID2);
        }
    }
}
