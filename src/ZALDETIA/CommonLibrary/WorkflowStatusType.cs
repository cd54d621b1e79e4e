// Missing type of the server data layer (part 048), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>The kind of a workflow status; stored as numbers.</summary>
    public enum WorkflowStatusType
    {
        OpportunityProposed,
        ProjectProposed
    }
}
