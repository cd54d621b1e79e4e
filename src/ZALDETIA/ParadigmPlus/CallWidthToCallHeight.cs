// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>A call width with its call height.</summary>
    [Serializable]
    public class CallWidthToCallHeight
    {
        public Guid HeightAnswerID { get; set; }
        public Guid WidthAnswerID { get; set; }
        public bool MeetsEgress { get; set; }
    }
}
