// Missing type of the server data layer (part 048), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.IntegrationLog
{
    /// <summary>One entry of the integration log.</summary>
    public class IntegrationLog
    {
    }
}
