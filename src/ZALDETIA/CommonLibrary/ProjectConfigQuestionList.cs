// Missing type of the server data layer (part 048), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>Project configuration questions.</summary>
    public class ProjectConfigQuestionList : List<ProjectConfigQuestion>
    {
    }
}
