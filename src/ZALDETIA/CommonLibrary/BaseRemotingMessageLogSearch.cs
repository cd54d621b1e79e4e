// Missing type of the server data layer (part 048), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>What to search the remoting message log for; both dates are required.</summary>
    public class BaseRemotingMessageLogSearch
    {
        public int MaxRecords { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime StopDate { get; set; }
        public long TokenID { get; set; }
        public Guid MachineID { get; set; }
        public Guid UserID { get; set; }
    }
}
