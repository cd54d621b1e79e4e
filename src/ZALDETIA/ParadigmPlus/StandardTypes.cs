// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>Kind of saved standard.</summary>
    public enum StandardTypes
    {
        NotSet,
        LegacyStandard,
        NewStandard,
        Group,
        WindowSet,
        WindowSet2,
        WindowSetStandard,
        WindowSetVariableStandard
    }
}
