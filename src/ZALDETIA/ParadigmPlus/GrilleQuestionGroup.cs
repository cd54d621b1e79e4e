// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>Grille questions.</summary>
    [Serializable]
    public class GrilleQuestionGroup
    {
        /// <summary>Where the group comes in the question order.</summary>
        public int GroupOrder { get; set; }
        public GrilleQuestion GrilleTypeQuestion { get; set; }
        public string Name { get; set; }
        public GrilleQuestion GrillePatternQuestion { get; set; }
        public string BackendName { get; set; }
        public bool Visible { get; set; }
    }
}
