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
        public ArrayList Dimensions { get; set; }
        public List<StandardGrilleQuestion> GrilleAppQuestions { get; set; }
        public List<StandardGrilleQuestion> GrillePatternQuestions { get; set; }
        public ArrayList Questions { get; set; }
        public ArrayList WrapQuestions { get; set; }
    }
}
