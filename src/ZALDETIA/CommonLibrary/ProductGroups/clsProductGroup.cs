using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary.ProductGroups
{
    /// <summary>
    /// A product group: the dates it is effective between (either may be open) and the clients
    /// it is for (none listed means every client).
    /// </summary>
    public class clsProductGroup
    {
        public clsProductGroup()
        {
            Name = string.Empty;
            ClientIDs = new List<Guid>();
        }

        public int ID { get; set; }
        public string Name { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public List<Guid> ClientIDs { get; set; }

        public bool IsForClient(Guid clientID)
        {
            return ClientIDs.Count == 0 || ClientIDs.Contains(clientID);
        }

        public bool IsEffectiveOn(DateTime date)
        {
            return (!StartDate.HasValue || StartDate.Value.Date <= date.Date)
                && (!EndDate.HasValue || EndDate.Value.Date >= date.Date);
        }
    }
}
