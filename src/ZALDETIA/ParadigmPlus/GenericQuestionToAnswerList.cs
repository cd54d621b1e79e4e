// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>Questions with answers.</summary>
    [Serializable]
    public class GenericQuestionToAnswerList : List<GenericQuestionToAnswer>
    {
    }
}
