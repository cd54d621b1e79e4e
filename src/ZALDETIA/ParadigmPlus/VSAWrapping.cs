// Missing type of the catalogue data layer (part 014), written from its callers: the generic VSAWrapping
// the data layer makes when the PK supplies no class of its own. It adds no behaviour to the base.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;

namespace ZALDETIA.ParadigmPlus
{
    [Serializable]
    public class VSAWrapping : AVSAWrapping
    {
        public override void InitDatabaseObjects()
        {
        }

        public override void TrackQuestionChange(Question Question, float Value, AnsweredBy AnsweredBy)
        {
        }

        public override void TrackQuestionChange(Question Question, string Value, AnsweredBy AnsweredBy)
        {
        }

        public override void TrackQuestionChange(Question Question, Answer Answer, AnsweredBy AnsweredBy)
        {
        }

        public override AVSAWrapping Clone(object DataAccess)
        {
            return (AVSAWrapping)MemberwiseClone();
        }
    }
}
