// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>A transformation mapping.</summary>
    [Serializable]
    public class TransformationMapping
    {
        public int SourceWSID { get; set; }
        public int TargetBrandID { get; set; }
        public int TargetWSID { get; set; }
    }
}
