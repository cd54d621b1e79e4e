// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>An extensible mull question.</summary>
    [Serializable]
    public class ExtensibleMullQuestion
    {
        public System.Guid? IntQuestionID { get; set; }
        public bool Visible { get; set; }
        public string DisplayName { get; set; }
        public string BackendName { get; set; }
        public bool UOMConversion { get; set; }
        public bool CausesRedraw { get; set; }
        public bool CallQuestionChangeLogic { get; set; }
        public int QuestionOrder { get; set; }
        public bool IncludeInAttributeDisplay { get; set; }
        public bool CheckConsistency { get; set; }
        public bool InconsistencyCheckLocked { get; set; }
        public QuestionTypes QuestionType { get; set; }
        public bool AllowDrawingPreview { get; set; }
        public bool ActiveProductGroup { get; set; }
        public ZALDETIA.CommonLibrary.ProductGroups.FilteringTypes FilterType { get; set; }
        public object DefaultAnswer { get; set; }
        public int MullOptionID { get; set; }
        public AnswerList Answers { get; set; }
    }
}
