// Missing type of the server data layer (part 048), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>The work status of a special order line; stored as numbers.</summary>
    public enum SpecialOrderWorkStatuses
    {

    }
}
