// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus.Data
{
    /// <summary>The NFRC ratings table read.</summary>
    public enum NFRCRatingsTableTypes
    {
        NFRCRatingsRelease,
        NFRCRatingsStaging
    }
}
