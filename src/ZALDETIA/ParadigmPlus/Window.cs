// Missing type of the catalogue data layer (part 014), written from its callers: the generic Window
// the data layer makes when the PK supplies no class of its own. It adds no behaviour to the base.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;

namespace ZALDETIA.ParadigmPlus
{
    [Serializable]
    public class Window : AWindow
    {
        public override void DrawMe()
        {
        }

        public override void TrackQuestionChange(object Question, object Value, object AnsweredBy)
        {
        }

        public override bool SetGrilleQuestionToAnswer(Question Question, string AnswerName, bool IsGrilleApp, bool EnforceVisibility, AnsweredBy AnsweredBy)
        {
            return default(bool);
        }

        public override void InitDatabaseObjects()
        {
        }

        public override Answer GetCallSizeAnswer(MeasurementTypes MeasurementType, object AnswerBackendName)
        {
            return default(Answer);
        }

        public override void InitializeWindow()
        {
        }

        public override void TrackQuestionChange()
        {
        }

        public override object Clone()
        {
            return MemberwiseClone();
        }

        public override AWindow Clone(bool p0, object DataAccess)
        {
            return (AWindow)MemberwiseClone();
        }

        public override void InitializeWindowAfterLoad()
        {
        }

        public override void LoadFromTemplates(object Templates)
        {
        }
    }
}
