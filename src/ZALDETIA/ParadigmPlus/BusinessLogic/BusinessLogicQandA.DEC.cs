// Missing piece of the configurator business logic (part 012), written from its callers in the WPF configurator
// controls (016): the questions of DEC mode (design, edit, configure) for the selected units, and their answering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.PerformanceData;
using ZALDETIA.ParadigmPlus.Data;

namespace ZALDETIA.ParadigmPlus.BusinessLogic
{
    public partial class BusinessLogicQandA
    {
        /// <summary>
        /// The objects the questions are for: the units selected in the drawing (in selected-unit mode) or all the
        /// group's units; with the windowsets holding those windows, and the vertical and horizontal mulls among them.
        /// </summary>
        public static void DetermineSelectedObjects(bool DisplayingSelectedUnits, AWindowGroup WindowGroup, List<Guid> SelectedInDrawing,
            out List<Guid> SelectedWindowIDs, out List<Guid> SelectedWindowSetIDs, out WindowList SelectedWindows,
            out List<Guid> VerticalMullIDs, out MullList VerticalMulls, out List<Guid> HorizontalMullIDs, out MullList HorizontalMulls)
        {
            // All seven out lists are created before the first early return. Callers therefore
            // always get empty lists, never null, even when the group or its windowsets are null.
            SelectedWindowIDs = new List<Guid>();
            SelectedWindowSetIDs = new List<Guid>();
            SelectedWindows = new WindowList();
            VerticalMullIDs = new List<Guid>();
            VerticalMulls = new MullList();
            HorizontalMullIDs = new List<Guid>();
            HorizontalMulls = new MullList();
            if (WindowGroup == null || WindowGroup.WindowSets == null)
                return;
            // bAll means every unit counts as selected. This holds when selected-unit mode is off,
            // or when the drawing list is null or empty. For example, DisplayingSelectedUnits true
            // with an empty SelectedInDrawing still yields every window and mull of the group.
            bool bAll = !DisplayingSelectedUnits || SelectedInDrawing == null || SelectedInDrawing.Count == 0;
            foreach (AWindowset oWindowset in WindowGroup.WindowSets)
            {
                if (oWindowset.Windows == null)
                    continue;
                foreach (AWindow oWindow in oWindowset.Windows)
                {
                    // A window is kept when bAll holds or its ID is in the drawing list. Its
                    // windowset ID is added only once, so a windowset with three picked windows
                    // appears once in SelectedWindowSetIDs.
                    if (bAll || SelectedInDrawing.Contains(oWindow.ID))
                    {
                        SelectedWindows.Add(oWindow);
                        SelectedWindowIDs.Add(oWindow.ID);
                        if (!SelectedWindowSetIDs.Contains(oWindowset.ID))
                            SelectedWindowSetIDs.Add(oWindowset.ID);
                    }
                }
            }
            // Mulls are read after the windows, so a group with no mull list still returns the
            // windows already collected.
            if (WindowGroup.mulls == null)
                return;
            foreach (Mull oMull in WindowGroup.mulls)
            {
                // Mulls are filtered by MullID against the same drawing list as the windows, so
                // one list of IDs selects both kinds of unit.
                if (!bAll && !SelectedInDrawing.Contains(oMull.MullID))
                    continue;
                // Only MullOrientations.Vertical goes to the vertical lists; every other
                // orientation value lands in the horizontal lists.
                if (oMull.MullOrientation == MullOrientations.Vertical)
                {
                    VerticalMulls.Add(oMull);
                    VerticalMullIDs.Add(oMull.MullID);
                }
                else
                {
                    HorizontalMulls.Add(oMull);
                    HorizontalMullIDs.Add(oMull.MullID);
                }
            }
        }

        /// <summary>
        /// The DEC-mode questions for the selected units: a section of the windowsets' visible dimensions, then a
        /// section per question group of the selected windows. A question the windows answer alike is asked once;
        /// answered differently, it gets one breakout question per window ("differs").
        /// </summary>
        public static List<QuestionSectionInformation> GenerateDECModeQandA(GenerateDecModeQandAParams Params)
        {
            List<QuestionSectionInformation> lSections = new List<QuestionSectionInformation>();
            AWindowGroup oGroup = Params.WindowGroup;
            if (oGroup == null || oGroup.WindowSets == null)
                return lSections;

            // A null or empty SelectedWindowSetIDs keeps every windowset of the group; otherwise
            // only the listed ones are kept, in group order.
            List<AWindowset> lWindowsets = oGroup.WindowSets.Cast<AWindowset>()
                .Where(ws => Params.SelectedWindowSetIDs == null || Params.SelectedWindowSetIDs.Count == 0 || Params.SelectedWindowSetIDs.Contains(ws.ID)).ToList();
            // The dimension section gets int.MinValue + 1 as its GroupOrder, which is below any
            // question group's order except int.MinValue itself.
            QuestionSectionInformation oDimensions = new QuestionSectionInformation { SectionName = "Dimensions", SectionType = QuestionSectionType.Window, ExpandedByDefault = true, GroupOrder = int.MinValue + 1 };
            foreach (AWindowset oWindowset in lWindowsets)
            {
                if (oWindowset.Dimensions == null)
                    continue;
                // The suffix is the windowset's 1-based position in the whole group, not in the
                // filtered list. With selected windowsets at indexes 0 and 2, the suffixes are "
                // (1)" and " (3)". With one windowset selected, there is no suffix.
                string sSuffix = lWindowsets.Count > 1 ? " (" + (oGroup.WindowSets.IndexOf(oWindowset) + 1) + ")" : string.Empty;
                foreach (Dimension oDimension in oWindowset.Dimensions)
                {
                    if (oDimension.Visible)
                        AddWindowSetDimension(oWindowset, oDimension, QuestionClass.WindowSetDimension, oDimensions, Params, sSuffix);
                }
            }
            // The dimension section is kept only if AddWindowSetDimension put questions into it,
            // so no empty section is returned. It is added before any group section, so it comes
            // first in the list.
            if (oDimensions.SubQuestions != null && oDimensions.SubQuestions.Count > 0)
                lSections.Add(oDimensions);

            // When no windows are selected, the windows of the filtered windowsets are used
            // instead.
            WindowList lWindows = Params.SelectedWindows;
            if (lWindows == null || lWindows.Count == 0)
            {
                lWindows = new WindowList();
                foreach (AWindowset oWindowset in lWindowsets)
                {
                    if (oWindowset.Windows != null)
                        lWindows.AddRange(oWindowset.Windows);
                }
            }
            // oSectionsSeen is shared by all the shared (non-breakout) questions built below.
            // Breakouts pass null instead.
            Hashtable oSectionsSeen = new Hashtable();
            Dictionary<Guid, QuestionSectionInformation> dGroupSections = new Dictionary<Guid, QuestionSectionInformation>();
            Dictionary<Guid, WindowList> dWindowsOfQuestion = new Dictionary<Guid, WindowList>();
            List<Tuple<Question, QuestionGroup>> lQuestionsInOrder = new List<Tuple<Question, QuestionGroup>>();
            // The first pass groups windows by question ID, over visible questions only.
            // lQuestionsInOrder records the Question and QuestionGroup objects where an ID is
            // first met, so question order follows the first window that asks each one. The window
            // list for each ID keeps window order.
            foreach (AWindow oWindow in lWindows)
            {
                if (oWindow.QuestionGroups == null)
                    continue;
                foreach (QuestionGroup oQuestionGroup in oWindow.QuestionGroups)
                {
                    if (oQuestionGroup.Questions == null)
                        continue;
                    foreach (Question oQuestion in oQuestionGroup.Questions)
                    {
                        if (!oQuestion.Visible)
                            continue;
                        WindowList lWindowsOfQuestion;
                        if (!dWindowsOfQuestion.TryGetValue(oQuestion.QuestionID, out lWindowsOfQuestion))
                        {
                            lWindowsOfQuestion = new WindowList();
                            dWindowsOfQuestion[oQuestion.QuestionID] = lWindowsOfQuestion;
                            lQuestionsInOrder.Add(Tuple.Create(oQuestion, oQuestionGroup));
                        }
                        lWindowsOfQuestion.Add(oWindow);
                    }
                }
            }
            // The second pass creates one section per question group ID, at the group's first
            // question. Section order therefore follows first appearance. Groups with the same ID
            // from different windows share one section.
            foreach (Tuple<Question, QuestionGroup> oEntry in lQuestionsInOrder)
            {
                QuestionGroup oQuestionGroup = oEntry.Item2;
                QuestionSectionInformation oSection;
                if (!dGroupSections.TryGetValue(oQuestionGroup.ID, out oSection))
                {
                    oSection = new QuestionSectionInformation { SectionName = oQuestionGroup.Name, SectionType = QuestionSectionType.Window, UniqueIdentifier = oQuestionGroup.ID, GroupOrder = oQuestionGroup.GroupOrder, ExpandedByDefault = true };
                    dGroupSections[oQuestionGroup.ID] = oSection;
                    lSections.Add(oSection);
                }
                WindowList lWindowsOfQuestion = dWindowsOfQuestion[oEntry.Item1.QuestionID];
                List<Guid> lWindowIDs = lWindowsOfQuestion.Select(w => w.ID).ToList();
                // The shared question is built from the first window asking it, on behalf of all
                // its windows. When AddWindowQuestion returns null, the question is skipped,
                // breakouts included.
                QuestionInformation oInfo = AddWindowQuestion(lWindowsOfQuestion[0], lWindowIDs, lWindowsOfQuestion, oEntry.Item1, oQuestionGroup, QuestionClass.WindowQuestion, oSection, false, oSectionsSeen, Params);
                if (oInfo == null)
                    continue;
                oInfo.SourceWindowGuids = lWindowIDs;
                // Answers are compared as texts, one per window, with Distinct; a null text counts
                // as its own value. For example, answers "White", "White", "Tan" give two texts
                // and so trigger breakouts.
                List<string> lAnswers = lWindowsOfQuestion.Select(w => AnswerTextOf(w, oEntry.Item1.QuestionID)).Distinct().ToList();
                // Breakouts need more than one window, so a single window never gets them, even
                // when forced. Forcing works only when ForceDiffersBreakoutsForQuestions holds a
                // boxed bool that is true; null or any other type leaves the text comparison to
                // decide.
                if (lWindowsOfQuestion.Count > 1 && (lAnswers.Count > 1 || Params.ForceDiffersBreakoutsForQuestions is bool && (bool)Params.ForceDiffersBreakoutsForQuestions))
                {
                    // The shared question's AnswerText is cleared because its windows do not share
                    // one answer.
                    oInfo.AnswerText = null;
                    oInfo.SubQuestions = new List<QuestionInformation>();
                    for (int i = 0; i < lWindowsOfQuestion.Count; i++)
                    {
                        AWindow oWindow = lWindowsOfQuestion[i];
                        // Each breakout is built from the window's own Question object, so it
                        // shows that window's answer. The shared question is used when the window
                        // has none.
                        Question oOwnQuestion = FindQuestion(oWindow, oEntry.Item1.QuestionID) ?? oEntry.Item1;
                        // Breakouts get no section and no seen-section table. They live only in
                        // the shared question's SubQuestions.
                        QuestionInformation oBreakout = AddWindowQuestion(oWindow, new List<Guid> { oWindow.ID }, new WindowList { oWindow }, oOwnQuestion, oQuestionGroup, QuestionClass.WindowQuestion, null, true, null, Params);
                        oBreakout.IsDiffersBreakoutQuestion = true;
                        oBreakout.DiffersBreakoutIndex = i;
                        // The indicator letter cycles through the alphabet: index 0 gives "A", 25
                        // gives "Z", and 26 gives "A" again.
                        oBreakout.DiffersVisualIndicator = ((char)('A' + i % 26)).ToString();
                        oBreakout.SourceWindowGuids = new List<Guid> { oWindow.ID };
                        oInfo.SubQuestions.Add(oBreakout);
                    }
                }
            }
            return lSections;
        }

        /// <summary>
        /// Returns the first question with the ID, scanning groups and then questions in order, or
        /// null when the window has none.
        /// </summary>
        private static Question FindQuestion(AWindow Window, Guid QuestionID)
        {
            if (Window.QuestionGroups == null)
                return null;
            foreach (QuestionGroup oGroup in Window.QuestionGroups)
            {
                if (oGroup.Questions == null)
                    continue;
                foreach (Question oQuestion in oGroup.Questions)
                {
                    if (oQuestion.QuestionID == QuestionID)
                        return oQuestion;
                }
            }
            return null;
        }

        private static string AnswerTextOf(AWindow Window, Guid QuestionID)
        {
            Question oQuestion = FindQuestion(Window, QuestionID);
            if (oQuestion == null)
                return null;
            // The text is the picked answer's display name, else the free-text value; it is null
            // when neither is set.
            return oQuestion.CurrentAnswer != null ? oQuestion.CurrentAnswer.DisplayName : oQuestion.CurrentStringValue;
        }

        /// <summary>The units the drawing shows for a question: the windows it was asked for, or the mulls for a mull question.</summary>
        public static List<Guid> GetUnitIDsForQuestionInformation(QuestionInformation Question, AWindowGroup WindowGroup, List<Guid> HorizontalMullIDs, List<Guid> VerticalMullIDs, int WindowCount)
        {
            List<Guid> lIDs = new List<Guid>();
            if (Question == null)
                return lIDs;
            // Units are taken from the first source that is set, in this order: mulls, source
            // window IDs, target windows, then the windowset's windows and mulls. A non-null but
            // empty SourceWindowGuids stops the fall-through and gives an empty list.
            if (Question.SourceMulls != null && Question.SourceMulls.Count > 0)
            {
                lIDs.AddRange(Question.SourceMulls.Select(m => m.MullID));
            }
            else if (Question.SourceWindowGuids != null)
            {
                lIDs.AddRange(Question.SourceWindowGuids);
            }
            else if (Question.TargetWindows != null)
            {
                lIDs.AddRange(Question.TargetWindows.Select(w => w.ID));
            }
            else if (Question.Windowset != null)
            {
                lIDs.AddRange(BusinessLogicDEC.GetWindowsAndMullIDsForWindowset(Question.Windowset));
            }
            return lIDs;
        }

        /// <summary>
        /// Whether auto-advance stops at the question: never at a locked one (unless asked), always at one that
        /// stops always; otherwise at an unanswered one, which must also be mandatory when StopOnlyWhenMandatory.
        /// </summary>
        public static bool StopAtQuestionForAutoAdvance(QuestionInformation Question, bool StopOnlyWhenMandatory, bool IncludeLocked)
        {
            // The locked check comes first, so even a StopAlways question is skipped when locked
            // unless IncludeLocked is true. A StopAlways question stops even when it is answered.
            if (Question == null || (Question.IsLocked && !IncludeLocked))
                return false;
            if (Question.StopType == StopTypeEnum.StopAlways)
                return true;
            if (!Question.IsUnanswered())
                return false;
            if (!StopOnlyWhenMandatory)
                return true;
            // Only these three stop types count as mandatory. Unanswered questions of any other
            // stop type are passed over when StopOnlyWhenMandatory is true.
            return Question.StopType == StopTypeEnum.MANDATORY || Question.StopType == StopTypeEnum.HardStop || Question.StopType == StopTypeEnum.MandatoryWithNoOpposingWarning;
        }

        /// <summary>
        /// Applies a picked answer of a (non product-selection) question: a dimension's answer to its windowset,
        /// a window question's answer to each window it was asked for. A breakout answer asks for the breakouts
        /// again (Rebreakout); an answer that redraws the unit asks for the questions again (ForcingRequestions).
        /// </summary>
        public static void ApplyMultiChoiceNonProductSelectionAnswer(QuestionInformation Question, AnswerTag Answer, ref bool RequestionBeforeRebreakouts,
            ref bool Rebreakout, ref bool ForcingRequestions, ref TimedInfoOperation TimedInformation, ref string WarrantyType,
            DimensionList TipToTipDimensions, AWindowGroup WindowGroup, NumericDisplayParameters NumericDisplayParameters, bool ForceDiffersBreakouts,
            BusinessLogicWrapping Wrapping, int WrappingIndex, AnsweredBy AnsweredBy)
        {
            // For a null question, a null answer or a locked question, nothing changes and no ref
            // flag is touched.
            if (Question == null || Answer == null || Question.IsLocked)
                return;
            // The dimension branch wins when the question has both a dimension and a Question
            // object.
            if (Question.Dimension != null && Question.Windowset != null)
            {
                // A picked answer object is tracked as is. Otherwise the text is parsed as a free
                // number, converting units only when NumericDisplayParameters asks for it; null
                // parameters mean no conversion and default measurement types. A failed parse
                // tracks no change, but ForcingRequestions is still set.
                if (Answer.Answer != null)
                {
                    Question.Windowset.TrackDimensionChange(Question.Dimension, Answer.Answer, AnsweredBy);
                }
                else
                {
                    float fValue;
                    if (CommonFunctions.TryParseFreeNumeric(out fValue, Answer.AnswerText, NumericDisplayParameters != null && NumericDisplayParameters.ConvertMeasurementValues, NumericDisplayParameters != null && NumericDisplayParameters.ConvertMeasurementValues,
                        NumericDisplayParameters == null ? default(ManufacturerMeasurementTypes) : NumericDisplayParameters.DisplayMeasurementType,
                        NumericDisplayParameters == null ? default(ManufacturerMeasurementTypes) : NumericDisplayParameters.BackendMeasurementType))
                    {
                        Question.Windowset.TrackDimensionChange(Question.Dimension, fValue, AnsweredBy);
                    }
                }
                ForcingRequestions = true;
            }
            else if (Question.Question != null)
            {
                // A null TargetWindows changes no window. Each window updates its own question,
                // falling back to the QuestionInformation's Question when the window lacks one.
                IEnumerable<AWindow> lWindows = Question.TargetWindows ?? new List<AWindow>();
                foreach (AWindow oWindow in lWindows)
                {
                    Question oOwnQuestion = FindQuestion(oWindow, Question.Question.QuestionID) ?? Question.Question;
                    // CurrentAnswer is overwritten even with null for free text, and the text is
                    // then stored. A picked answer leaves CurrentStringValue as it was.
                    oOwnQuestion.CurrentAnswer = Answer.Answer;
                    if (Answer.Answer == null)
                        oOwnQuestion.CurrentStringValue = Answer.AnswerText;
                    oOwnQuestion.AnsweredBy = AnsweredBy;
                    // The tracked value is the answer object, or the typed text when no answer was
                    // picked.
                    oWindow.TrackQuestionChange(oOwnQuestion, (object)Answer.Answer ?? Answer.AnswerText, AnsweredBy);
                }
                if (Question.Question.CausesRedraw)
                    ForcingRequestions = true;
            }
            // AnswerText is updated in every case, even when neither branch above applied.
            Question.AnswerText = Answer.AnswerText;
            // The flags are only ever set to true here, never reset, so the caller must start them
            // as false. Both are set together.
            if (Question.IsDiffersBreakoutQuestion || ForceDiffersBreakouts)
            {
                Rebreakout = true;
                RequestionBeforeRebreakouts = true;
            }
        }

        /// <summary>Every question of the section is answered (an absent section counts as answered).</summary>
        public static bool AllQuestionsInSectionAnswered(QuestionSectionInformation Section)
        {
            // All over no questions gives true, so a section without questions also counts as
            // answered.
            return Section == null || Section.EnumerateQuestions().All(q => !q.IsUnanswered());
        }

        /// <summary>Answering questions of these classes can be previewed in the drawing (the others change no drawn part).</summary>
        public static bool QuestionClassSupportsUpdateDrawing(QuestionClass QuestionClass)
        {
            switch (QuestionClass)
            {
                case QuestionClass.WindowQuestion:
                case QuestionClass.WindowSetDimension:
                case QuestionClass.WindowGrillePattern:
                case QuestionClass.WindowGrilleType:
                case QuestionClass.MullType:
                case QuestionClass.MullValue:
                    return true;
                // Every other class, including product-selection ones, gives false.
                default:
                    return false;
            }
        }

        /// <summary>The catalogue's extra fields of the question (how it is shown); none when the brand's data gives none.</summary>
        public static KeyValuePair<string, string>[] LoadExtraFieldsForQuestion(QuestionInformation Question, MultiBrandDataAccess AllDataAccess)
        {
            IAppDataAccess oDataAccess;
            // Each failed lookup gives an empty array rather than null: no question, no data
            // access, or no entry for the question's BrandID.
            if (Question == null || Question.Question == null || AllDataAccess == null || AllDataAccess.All == null || !AllDataAccess.All.TryGetValue(Question.BrandID, out oDataAccess))
                return new KeyValuePair<string, string>[0];
            // Only LocalDataAccess supplies extra fields; any other IAppDataAccess gives none.
            ZALDETIA.ParadigmPlus.Data.LocalDataAccess oLocal = oDataAccess as ZALDETIA.ParadigmPlus.Data.LocalDataAccess;
            if (oLocal == null)
                return new KeyValuePair<string, string>[0];
            // Only COMBOBOX extra fields are read, and a null result becomes an empty array.
            return oLocal.GetQuestionExtraFields(Question.Question.QuestionID, QuestionExtraFieldType.COMBOBOX) ?? new KeyValuePair<string, string>[0];
        }

        /// <summary>The call (tip-to-tip) dimensions of the question's windowset, as the sections ask them.</summary>
        public static DimensionList GetTipToTipDimensionListForCurrentQuestion(List<QuestionSectionInformation> Sections, QuestionInformation Question)
        {
            DimensionList lDimensions = new DimensionList();
            if (Sections == null || Question == null)
                return lDimensions;
            foreach (QuestionInformation oInfo in QuestionSectionInformation.EnumerateQuestions(Sections))
            {
                // Windowsets are matched with ==, and only the two call-dimension classes count. A
                // dimension asked by two such questions is added twice.
                if (oInfo.Dimension != null && oInfo.Windowset == Question.Windowset
                    && (oInfo.QuestionClass == QuestionClass.AK_Call_Dimensions || oInfo.QuestionClass == QuestionClass.QC_Window_Dimensions_Call))
                {
                    lDimensions.Add(oInfo.Dimension);
                }
            }
            return lDimensions;
        }
    }
}
