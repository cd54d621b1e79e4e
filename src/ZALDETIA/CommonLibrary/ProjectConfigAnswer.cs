// Missing type of the server data layer (part 048), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>An answer offered for a project configuration question.</summary>
    public class ProjectConfigAnswer
    {
        public int QuestionID { get; set; }
        public int AnswerID { get; set; }
        public string AnswerValue { get; set; }
        public bool Deleted { get; set; }
    }
}
