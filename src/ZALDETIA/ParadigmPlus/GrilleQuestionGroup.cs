// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>Grille questions.</summary>
    [Serializable]
    public class GrilleQuestionGroup
    {
        /// <summary>Where the group comes in the question order.</summary>
        public int GroupOrder { get; set; }
    }
}
