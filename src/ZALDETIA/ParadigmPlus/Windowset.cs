// Missing type of the catalogue data layer (part 014), written from its callers: the generic Windowset
// the data layer makes when the PK supplies no class of its own. It adds no behaviour to the base.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;

namespace ZALDETIA.ParadigmPlus
{
    [Serializable]
    public class Windowset : AWindowset
    {
        /// <summary>The window sets of a group as the performance records name them: "WSID:Name", comma separated.</summary>
        public static string GetIdentifierForWindowSetList(WindowSetList WindowSets)
        {
            List<string> lNames = new List<string>();
            foreach (AWindowset oSet in WindowSets)
            {
                lNames.Add(oSet.WSID + ":" + oSet.Name);
            }
            return string.Join(", ", lNames);
        }

        public override void TrackDimensionChange(Dimension Dimension, double Value, AnsweredBy AnsweredBy)
        {
        }

        public override void TrackDimensionChange(Dimension Dimension, Answer Answer, AnsweredBy AnsweredBy)
        {
        }

        public override void InitDatabaseObjects()
        {
        }

        public override AWindowset Clone(object DataAccess)
        {
            return (AWindowset)MemberwiseClone();
        }

        public override object Clone()
        {
            return MemberwiseClone();
        }

        public override void InitializeWrap()
        {
        }

        public override bool ContainsKey(object p0)
        {
            return default(bool);
        }

        public override void FillWindowsWrap()
        {
        }

        public override void TrackLayoutQuestionChange(Question Question, float Value, AnsweredBy AnsweredBy)
        {
        }

        public override void TrackLayoutQuestionChange(Question Question, string Value, AnsweredBy AnsweredBy)
        {
        }

        public override void TrackLayoutQuestionChange(Question Question, Answer Answer, AnsweredBy AnsweredBy)
        {
        }
    }
}
