// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus.DoorModels
{
    /// <summary>A door model preset.</summary>
    [Serializable]
    public class DoorModelPreset
    {
        public string AnswerValue { get; set; }
        public int ID { get; set; }
        public DoorModelPresetRangeList SizeRanges { get; set; }
        public int SortOrder { get; set; }
        public bool IsCommonQuestion { get; set; }
        public string[] SubUnitPath { get; set; }
        public PresetQuestionLevels Level { get; set; }
        public string QuestionGroupBackendName { get; set; }
        public string QuestionBackendName { get; set; }
    }
}
