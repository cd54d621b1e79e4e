// Missing type of the server data layer (part 048), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.IDataAccess
{
    /// <summary>A lock on a record.</summary>
    public class Lock
    {
    }
}
