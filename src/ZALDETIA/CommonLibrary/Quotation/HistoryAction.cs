// Missing type of the server data layer (part 048), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>What a quote history entry records.</summary>
    public enum HistoryAction
    {
        QuoteRestoredFromArchive,
        TASK_MODIFIED,
        WORKFLOW_STARTED,
        WORKFLOW_COMPLETED,
        WORKFLOW_ACTIVITY_COMPLETED
    }
}
