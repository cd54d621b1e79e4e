// Missing type of the server data layer (part 048), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>A named workflow group with its security and statuses.</summary>
    public class WorkflowGrp
    {
        public int GroupID { get; set; }
        public string GroupName { get; set; }
        public string GroupSecurity { get; set; }
        public WorkflowStatusList GroupStatuses { get; set; }
    }
}
