// Missing type of the server data layer (part 048), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>A client grouping as the admin pages edit it.</summary>
    public class ClientGroupingForAdmin
    {
    }
}
