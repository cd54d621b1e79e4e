// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>Guided product selection window set mapping.</summary>
    [Serializable]
    public class GpsWindowSetMapping
    {
        public int WindowSetID { get; set; }
        public int BrandProductTreeNodeID { get; set; }
        public int SeriesFamilyID { get; set; }
        public HashSet<Guid> AnswerIDs { get; set; }
    }
}
