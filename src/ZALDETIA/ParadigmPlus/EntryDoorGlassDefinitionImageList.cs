// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>Images of an entry door glass.</summary>
    [Serializable]
    public class EntryDoorGlassDefinitionImageList : List<EntryDoorGlassDefinitionImage>
    {
    }
}
