// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>A dimension answer target value.</summary>
    [Serializable]
    public class DimensionAnswerTargetValue
    {
        public System.Guid AnswerID { get; set; }
        public float TargetValue { get; set; }
    }
}
