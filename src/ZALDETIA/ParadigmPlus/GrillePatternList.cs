// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>Grille patterns.</summary>
    [Serializable]
    public class GrillePatternList : List<AGrillePattern>
    {

        /// <summary>The grille pattern with the GPI, or null.</summary>
        public AGrillePattern FindByGPI(int GPI)
        {
            return Find(g => g.GPI == GPI);
        }
    }
}
