// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>Entry door slabs.</summary>
    [Serializable]
    public class EntryDoorSlabDefinitionList : List<EntryDoorSlabDefinition>
    {
    }
}
