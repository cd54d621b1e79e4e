// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>Glass definitions.</summary>
    [Serializable]
    public class EntryDoorGlassDefinitionList : List<EntryDoorGlassDefinition>
    {
    }
}
