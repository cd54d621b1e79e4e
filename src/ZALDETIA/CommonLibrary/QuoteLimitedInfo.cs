// Missing type of the server data layer (part 048), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>A quote with only the fields a quote tree shows.</summary>
    public class QuoteLimitedInfo
    {
    }
}
