// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>Outcome of an NFRC cache lookup.</summary>
    public enum NFRCCacheResults
    {
        Unknown,
        NoResults,
        UniqueResult,
        AmbiguousResults
    }
}
