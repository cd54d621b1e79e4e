// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.
// Parameters of a hook of the PK library (AVSALibrary); the library reads and sets them.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>Nomenclature questions for the library to classify; it returns those of the class.</summary>
    public class ClassifyNomenclatureQuestionsParams
    {
        public ClassifyNomenclatureQuestionsParams(AWindowGroup WindowGroup, NomenclatureRoles Role, NomenclatureQuestionClass InclusionClass, IEnumerable<Tuple<QuestionGroup, Question>> Questions, bool SatisfyAny)
        {
            this.WindowGroup = WindowGroup;
            this.Role = Role;
            this.InclusionClass = InclusionClass;
            this.Questions = Questions;
            this.SatisfyAny = SatisfyAny;
            MatchingQuestions = new List<Tuple<QuestionGroup, Question>>();
        }

        public AWindowGroup WindowGroup { get; set; }
        public NomenclatureRoles Role { get; set; }
        public NomenclatureQuestionClass InclusionClass { get; set; }
        public IEnumerable<Tuple<QuestionGroup, Question>> Questions { get; set; }
        public bool SatisfyAny { get; set; }
        public List<Tuple<QuestionGroup, Question>> MatchingQuestions { get; set; }
    }
}
