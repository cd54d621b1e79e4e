// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>Standard group questions.</summary>
    [Serializable]
    public class StandardGroupQuestions
    {
        public System.Guid GroupID { get; set; }
        public DimensionList Dimensions { get; set; }
        public object GrilleAppQuestions { get; set; }
        public object GrillePatternQuestions { get; set; }
        public QuestionList Questions { get; set; }
        public object WrapQuestions { get; set; }
    }
}
