// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>Mulled window groups.</summary>
    [Serializable]
    public class MullWindowGroups : AMullWindowGroup
    {
    }
}
