// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>Grille applications.</summary>
    [Serializable]
    public class GrilleAppList : List<AGrilleApp>
    {

        /// <summary>The grille type with the GAI, or null.</summary>
        public AGrilleApp FindByGAI(int GAI)
        {
            return Find(g => g.GAI == GAI);
        }
    }
}
