// Missing piece of part 016 (the WPF configurator controls), written from its callers: how a question's answers
// are recorded for the conflict notifications of the step-by-step configurator.
using System.Collections.Generic;
using System.Linq;
using ZALDETIA.ParadigmPlus.BusinessLogic;

namespace ZALDETIA.ParadigmPlus.DECGraphic.Steps
{
    public static class QASnapshotExtensions
    {
        /// <summary>
        /// Adds the question's answer for each of its units to the snapshots (a differs question adds its breakouts,
        /// one unit each). The prefix goes before the question text; the unit name, when given, names the unit.
        /// </summary>
        public static void BuildQASnapshotList(this QuestionInformation Question, AWindowGroup WindowGroup, string UnitName, string Prefix, ref List<QASnapshot> Snapshots)
        {
            if (Question.HasDiffersBreakoutQuestions)
            {
                foreach (QuestionInformation oBreakout in Question.SubQuestions.Where(q => q.IsDiffersBreakoutQuestion))
                {
                    oBreakout.BuildQASnapshotList(WindowGroup, oBreakout.DiffersVisualIndicator, Prefix, ref Snapshots);
                }
                return;
            }
            List<System.Guid> lUnits = BusinessLogicQandA.GetUnitIDsForQuestionInformation(Question, WindowGroup, null, null, 0);
            if (lUnits.Count == 0)
            {
                lUnits.Add(System.Guid.Empty);
            }
            foreach (System.Guid unitID in lUnits)
            {
                Snapshots.RemoveAll(s => s.UnitID == unitID && s.QuestionID == Question.UniqueIdentifier);
                Snapshots.Add(new QASnapshot
                {
                    UnitID = unitID,
                    UnitName = UnitName,
                    QuestionID = Question.UniqueIdentifier,
                    QuestionText = Prefix + Question.QuestionText,
                    AnswerText = Question.AnswerText
                });
            }
        }
    }
}
