// Missing type of the server data layer (part 048), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>A workflow status with its type and order.</summary>
    public class WorkflowStatus
    {
        public int StatusID { get; set; }
        public string StatusName { get; set; }
        public int StatusType { get; set; }
        public int StatusOrder { get; set; }
    }
}
