// Missing type of the configurator business logic (part 012), written from its callers: copies the sizes
// and answers of one window set to another (a unit whose product changes, or one added beside it).
using System.Collections.Generic;
using System.Linq;
using ZALDETIA.CommonLibrary;

namespace ZALDETIA.ParadigmPlus.BusinessLogic
{
    /// <summary>
    /// Has no state of its own: each method changes the window sets passed in, in place.
    /// </summary>
    public static class SyncWindowSetObjects
    {
        /// <summary>Every window set of the group has the call-width dimension with call sizes to pick from.</summary>
        public static bool CanSyncByCallWidth(AWindowGroup WindowGroup, string CustomDimensionNameWidth, bool SelectedOnly)
        {
            // Fails for an empty group, because All over no window sets would otherwise return
            // true. For example, two window sets where one has no call-width dimension with
            // answers give false.
            return WindowGroup.WindowSets.Count > 0 && WindowGroup.WindowSets.All(ws => FindCallSizeDimension(ws, CustomDimensionNameWidth, MeasurementTypes.CallWidth) != null);
        }

        /// <summary>The window set has the call-height dimension with call sizes to pick from.</summary>
        public static bool CanSyncByCallHeight(AWindowset Windowset, string CustomDimensionNameHeight)
        {
            // A null window set counts as not syncable instead of throwing.
            return Windowset != null && FindCallSizeDimension(Windowset, CustomDimensionNameHeight, MeasurementTypes.CallHeight) != null;
        }

        /// <summary>As below; a copied unit (mull and copy) also takes the source's number wide when SyncNumberWide.</summary>
        public static void SyncWindowSetData(AWindowGroup WindowGroup, AWindowset Source, ref AWindowset Target, bool OnlyDimensions,
            string CustomDimensionNameWidth, string CustomDimensionNameHeight, bool SyncByCallWidth, bool SyncByCallHeight, SynchronizationContext Context, bool SyncNumberWide)
        {
            // Runs the full sync first. NumberWide is then copied even when OnlyDimensions is set,
            // and even when Source and Target are the same object, where copying changes nothing.
            SyncWindowSetData(WindowGroup, Source, ref Target, OnlyDimensions, CustomDimensionNameWidth, CustomDimensionNameHeight, SyncByCallWidth, SyncByCallHeight, Context);
            if (SyncNumberWide && Source != null && Target != null)
            {
                Target.NumberWide = Source.NumberWide;
            }
        }

        /// <summary>
        /// Copies the source's dimension values (by name; the call sizes only when syncing by call size) and
        /// the answers of its windows' questions (by question name and answer name) to the target.
        /// </summary>
        public static void SyncWindowSetData(AWindowGroup WindowGroup, AWindowset Source, ref AWindowset Target, bool OnlyDimensions,
            string CustomDimensionNameWidth, string CustomDimensionNameHeight, bool SyncByCallWidth, bool SyncByCallHeight, SynchronizationContext Context)
        {
            // The same instance has nothing to copy, and either side being null stops the sync
            // before any change is made.
            if (Source == null || Target == null || Source == Target)
            {
                return;
            }
            if (Source.Dimensions != null && Target.Dimensions != null)
            {
                foreach (Dimension oSourceDim in Source.Dimensions)
                {
                    // Dimensions are paired by display name, taking the first match. A source
                    // dimension with no counterpart is skipped, and a locked target dimension
                    // keeps its value.
                    Dimension oTargetDim = Target.Dimensions.FirstOrDefault(d => d.DisplayName == oSourceDim.DisplayName);
                    if (oTargetDim == null || oTargetDim.Locked)
                    {
                        continue;
                    }
                    // A dimension counts as a call size by its custom name or by its measurement
                    // kind. For example, with SyncByCallWidth false, a call-width dimension is
                    // skipped entirely, value included, while other width dimensions are still
                    // copied.
                    bool bCallWidth = oSourceDim.DisplayName == CustomDimensionNameWidth || oSourceDim.MeasurementKind == MeasurementTypes.CallWidth;
                    bool bCallHeight = oSourceDim.DisplayName == CustomDimensionNameHeight || oSourceDim.MeasurementKind == MeasurementTypes.CallHeight;
                    if ((bCallWidth && !SyncByCallWidth) || (bCallHeight && !SyncByCallHeight))
                    {
                        continue;
                    }
                    // The answer is switched only when the target offers a match. Value and
                    // CurrentFloatValue below are copied whether or not one was found.
                    if (oSourceDim.CurrentAnswer != null && oTargetDim.Answers != null)
                    {
                        Answer oMatch = FindAnswer(oTargetDim.Answers, oSourceDim.CurrentAnswer);
                        if (oMatch != null)
                        {
                            oTargetDim.CurrentAnswer = oMatch;
                            oTargetDim.CurrentAnswerBackendName = oMatch.BackendName;
                        }
                    }
                    oTargetDim.Value = oSourceDim.Value;
                    oTargetDim.CurrentFloatValue = oSourceDim.CurrentFloatValue;
                }
            }
            // OnlyDimensions stops here, after the dimensions and before any window answers are
            // touched.
            if (OnlyDimensions || Source.Windows == null || Target.Windows == null)
            {
                return;
            }
            // Windows are paired by position, and extra windows on either side are left alone. For
            // example, a source with 3 windows and a target with 2 syncs only the first two pairs.
            for (int i = 0; i < Source.Windows.Count && i < Target.Windows.Count; i++)
            {
                SyncWindowQuestions(Source.Windows[i], Target.Windows[i]);
            }
        }

        private static void SyncWindowQuestions(AWindow Source, AWindow Target)
        {
            if (Source.QuestionGroups == null || Target.QuestionGroups == null)
            {
                return;
            }
            // Target questions are keyed by BackendName, then DisplayName, then the empty string.
            // With duplicate keys across groups the last one wins, and questions with neither name
            // share the empty key.
            Dictionary<string, Question> dctTarget = new Dictionary<string, Question>();
            foreach (QuestionGroup oGroup in Target.QuestionGroups)
            {
                foreach (Question oQuestion in oGroup.Questions)
                {
                    dctTarget[oQuestion.BackendName ?? oQuestion.DisplayName ?? string.Empty] = oQuestion;
                }
            }
            foreach (QuestionGroup oGroup in Source.QuestionGroups)
            {
                foreach (Question oSourceQuestion in oGroup.Questions)
                {
                    Question oTargetQuestion;
                    if (!dctTarget.TryGetValue(oSourceQuestion.BackendName ?? oSourceQuestion.DisplayName ?? string.Empty, out oTargetQuestion))
                    {
                        continue;
                    }
                    // If the source has an answer, a matching target answer is applied. If none
                    // matches or the target lists no answers, nothing changes. If the source has
                    // no answer, its free float and string values are copied instead.
                    if (oSourceQuestion.CurrentAnswer != null && oTargetQuestion.Answers != null)
                    {
                        Answer oMatch = FindAnswer(oTargetQuestion.Answers, oSourceQuestion.CurrentAnswer);
                        if (oMatch != null)
                        {
                            oTargetQuestion.CurrentAnswer = oMatch;
                        }
                    }
                    else if (oSourceQuestion.CurrentAnswer == null)
                    {
                        oTargetQuestion.CurrentFloatValue = oSourceQuestion.CurrentFloatValue;
                        oTargetQuestion.CurrentStringValue = oSourceQuestion.CurrentStringValue;
                    }
                }
            }
        }

        /// <summary>
        /// Prefers a match on a non-empty BackendName and falls back to DisplayName. For example,
        /// when Like has an empty BackendName, only display names are compared. Answers and Like
        /// must not be null.
        /// </summary>
        private static Answer FindAnswer(AnswerList Answers, Answer Like)
        {
            return Answers.FirstOrDefault(a => !string.IsNullOrEmpty(Like.BackendName) && a.BackendName == Like.BackendName)
                ?? Answers.FirstOrDefault(a => a.DisplayName == Like.DisplayName);
        }

        private static Dimension FindCallSizeDimension(AWindowset Windowset, string CustomName, MeasurementTypes Kind)
        {
            if (Windowset.Dimensions == null)
            {
                return null;
            }
            // Only a dimension with at least one answer counts, so a call-size dimension with an
            // empty answer list is not treated as one to sync by.
            return Windowset.Dimensions.FirstOrDefault(d => (d.DisplayName == CustomName || d.MeasurementKind == Kind) && d.Answers != null && d.Answers.Count > 0);
        }
    }
}
