// Missing type of the server data layer (part 048), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus.WebCommon
{
    /// <summary>The hash code type and version a quote was hashed with.</summary>
    public class QuoteHashCodeTypeVersion
    {
    }
}
