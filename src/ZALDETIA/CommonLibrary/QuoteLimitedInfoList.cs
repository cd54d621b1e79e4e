// Missing type of the server data layer (part 048), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>Quotes with limited info (a quote tree).</summary>
    public class QuoteLimitedInfoList : List<QuoteLimitedInfo>
    {
    }
}
