// Missing type of the server data layer (part 048), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>A project configuration question with the answers it offers.</summary>
    public class ProjectConfigQuestion
    {
        public int ID { get; set; }
        public int DisplayOrder { get; set; }
        public string Display { get; set; }
        public bool ReadOnly { get; set; }
        public ProjectQuestionType QuestionType { get; set; }
        public int BusinessSegment { get; set; }
        public bool Required { get; set; }
        public bool Deleted { get; set; }
        public List<ProjectConfigAnswer> AvailableAnswers { get; set; }

        public ProjectConfigQuestion()
        {
            AvailableAnswers = new List<ProjectConfigAnswer>();
        }
    }
}
