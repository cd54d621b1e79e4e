// Missing type of the server data layer (part 048), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>The schema version of a stored quote row; stored as numbers.</summary>
    public enum QuoteRowSchemaVersions
    {
    }
}
