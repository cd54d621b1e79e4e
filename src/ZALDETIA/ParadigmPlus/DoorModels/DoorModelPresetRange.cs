// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus.DoorModels
{
    /// <summary>A door model preset range.</summary>
    [Serializable]
    public class DoorModelPresetRange
    {
        public DoorModelDimensions Dimension { get; set; }
        public float LowerBound { get; set; }
        public float UpperBound { get; set; }
        public bool IncludeLowerBound { get; set; }
        public bool IncludeUpperBound { get; set; }
        public DoorModelAnswerCalculations AnswerCalculation { get; set; }
        public string AnswerFixedValue { get; set; }
        public float AnswerOffset { get; set; }
    }
}
