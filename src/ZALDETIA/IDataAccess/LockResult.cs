// Missing type of the server data layer (part 048), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.IDataAccess
{
    /// <summary>The answer to a lock request.</summary>
    public class LockResult
    {
    }
}
