// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>Grille patterns.</summary>
    [Serializable]
    public class GrillePatternList : List<AGrillePattern>
    {
    }
}
