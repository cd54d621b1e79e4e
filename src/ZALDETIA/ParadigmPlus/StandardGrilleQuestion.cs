// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>A standard grille question.</summary>
    [Serializable]
    public class StandardGrilleQuestion
    {
        public int ID { get; set; }
        public List<Guid> Questions { get; set; }
    }
}
