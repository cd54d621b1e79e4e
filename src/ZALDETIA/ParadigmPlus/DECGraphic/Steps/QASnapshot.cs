// Missing type of part 016 (the WPF configurator controls), written from its callers: the answer a question had
// for one unit at one refresh, kept to tell the user which answers changed by themselves (conflict notifications).
using System;

namespace ZALDETIA.ParadigmPlus.DECGraphic.Steps
{
    public class QASnapshot
    {
        public Guid UnitID { get; set; }
        public string UnitName { get; set; }
        public Guid QuestionID { get; set; }
        public string QuestionText { get; set; }
        public string AnswerText { get; set; }
    }
}
