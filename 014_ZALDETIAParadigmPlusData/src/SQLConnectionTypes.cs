// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus.Data
{
    /// <summary>The server databases a connection string can name.</summary>
    public enum SQLConnectionTypes
    {
        ParadigmPlus,
        Braberen,
        FENMEROSchema,
        Inventory,
        Scheduler
    }
}
