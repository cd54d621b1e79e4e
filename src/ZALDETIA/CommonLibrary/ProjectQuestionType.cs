// Missing type of the server data layer (part 048), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>The kind of a project configuration question; stored as numbers.</summary>
    public enum ProjectQuestionType
    {
        Text
    }
}
