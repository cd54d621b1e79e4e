// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus.Data
{
    /// <summary>Grille pattern data.</summary>
    [Serializable]
    public class GrillePatternDataWrapper : PKDataWrapper
    {
        public QuestionList Questions { get; set; }
    }
}
