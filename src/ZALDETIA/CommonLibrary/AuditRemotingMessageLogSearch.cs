// Missing type of the server data layer (part 048), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>A search of the audit log; Event -1 means any event.</summary>
    public class AuditRemotingMessageLogSearch : BaseRemotingMessageLogSearch
    {
        public int Event { get; set; }

        public AuditRemotingMessageLogSearch()
        {
            Event = -1;
        }
    }
}
