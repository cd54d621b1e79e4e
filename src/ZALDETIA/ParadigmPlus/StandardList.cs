// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>Saved standards.</summary>
    [Serializable]
    public class StandardList : ZALDETIA.CommonLibrary.ZALDETIAArrayList3
    {
    }
}
