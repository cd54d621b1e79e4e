// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>A room of a PK library.</summary>
    public abstract class ARoom
    {
        public QuestionList RoomQuestions { get; set; }
        public ParadigmPlusAppConfig ParadigmPlusAppConfig { get; set; }
    }
}
