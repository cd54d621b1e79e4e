// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>A mull.</summary>
    [Serializable]
    public class Mull
    {
        /// <summary>
        /// The parameterless constructor leaves every list property null and every number zero, and
        /// MullOrientation at the enum's first member, Horizontal. The four MulledList properties
        /// below are still filled by their initializers.
        /// </summary>
        public Mull()
        {
        }

        /// <summary>
        /// MullList.FilterByOrientation selects mulls by the orientation set here.
        /// </summary>
        public Mull(MullOrientations Orientation)
        {
            this.MullOrientation = Orientation;
        }

        public List<MullOption> MullOptions { get; set; }
        public System.Collections.Hashtable MullOptionToQuestions { get; set; }
        public ExtensibleMullQuestionList Questions { get; set; }
        public AnswerList Answers { get; set; }
        public Guid MullID { get; set; }
        public float MaxValue { get; set; }
        public float MinValue { get; set; }
        public string DisplayName { get; set; }
        public bool ConvertUOM { get; set; }
        public bool Locked { get; set; }
        public MullTypes MullType { get; set; }
        public object MullTypeAnsweredBy { get; set; }
        public MullQuestionTypes QuestionType { get; set; }
        public int WSID { get; set; }
        public float Value { get; set; }
        /// <summary>
        /// QuestionsForSelectedOption matches this answer's BackendName against MullOptions to pick
        /// the questions that apply.
        /// </summary>
        public Answer CurrentAnswer { get; set; }
        public object MullValueAnsweredBy { get; set; }
        public object AnsweredBy { get; set; }
        public MullOrientations MullOrientation { get; set; }

        /// <summary>
        /// MemberwiseClone makes a shallow copy. The copy shares the same MullOptions, Questions,
        /// Answers, CurrentAnswer, oPC and the four MulledList instances with the original, so
        /// adding a unit to one copy's TopWindows shows in the other's.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
        /// <summary>The mull's drawing (set when the PK library draws the window group).</summary>
        public ZALDETIA.Controls.RenderControl.Primes.PrimeContainer oPC { get; set; }
        /// <summary>
        /// Abs keeps the size positive whichever end is larger, so StartX 30 and EndX 10 give a
        /// Width of 20.
        /// </summary>
        public float Width { get { return Math.Abs(EndX - StartX); } }
        public float Height { get { return Math.Abs(EndY - StartY); } }

        /// <summary>
        /// The questions of the mull option the mull is answered with (the option whose name is the current
        /// answer's); all the questions when the mull has no answer or options.
        /// </summary>
        public ExtensibleMullQuestionList QuestionsForSelectedOption
        {
            get
            {
                // A new list is built on each get, so callers may add to or remove from it without
                // changing Questions itself.
                ExtensibleMullQuestionList lQuestions = new ExtensibleMullQuestionList();
                // With no Questions the result is an empty list, never null.
                if (Questions == null)
                    return lQuestions;
                MullOption oOption = null;
                if (CurrentAnswer != null && MullOptions != null)
                {
                    // Find returns the first option whose BackendName equals the answer's,
                    // ignoring case, so an answer "Steel" matches an option "STEEL". With no match
                    // oOption stays null.
                    oOption = MullOptions.Find(o => string.Equals(o.BackendName, CurrentAnswer.BackendName, StringComparison.OrdinalIgnoreCase));
                }
                if (oOption == null)
                {
                    // No answer, no options or no matching option all fall back to every question,
                    // so an answer that names no option hides nothing.
                    lQuestions.AddRange(Questions);
                }
                else
                {
                    // Keeps only the questions whose MullOptionID equals the chosen option's
                    // MullID; if none match, the list comes back empty.
                    lQuestions.AddRange(Questions.FindAll(q => q.MullOptionID == oOption.MullID));
                }
                return lQuestions;
            }
        }

        /// <summary>
        /// OverlapsX and OverlapsY read StartX/StartY as the lower end and EndX/EndY as the upper
        /// one; Width and Height work in either order.
        /// </summary>
        public float StartX { get; set; }
        public float EndX { get; set; }
        public float StartY { get; set; }
        public float EndY { get; set; }

        /// <summary>The units above the mull (a horizontal mull), below it, and on its left and right (a vertical mull).</summary>
        [field: NonSerialized]
        public MulledList TopWindows { get; private set; } = new MulledList();
        /// <summary>
        /// Like TopWindows, each of these lists has its backing field skipped by serialization. A
        /// deserialized Mull therefore holds null here until the lists are set again, and the
        /// Shares, AreMulled and ...WindowSets members read them.
        /// </summary>
        [field: NonSerialized]
        public MulledList BottomWindows { get; private set; } = new MulledList();
        [field: NonSerialized]
        public MulledList LeftWindows { get; private set; } = new MulledList();
        [field: NonSerialized]
        public MulledList RightWindows { get; private set; } = new MulledList();

        /// <summary>
        /// Each getter builds a new list on every call from the matching units (see GetWindowSets).
        /// </summary>
        public WindowSetList TopWindowSets { get { return GetWindowSets(TopWindows); } }
        public WindowSetList BottomWindowSets { get { return GetWindowSets(BottomWindows); } }
        public WindowSetList LeftWindowSets { get { return GetWindowSets(LeftWindows); } }
        public WindowSetList RightWindowSets { get { return GetWindowSets(RightWindows); } }

        /// <summary>Whether the mull reaches into the span Lower..Upper along X (touching counts).</summary>
        public bool OverlapsX(float Lower, float Upper)
        {
            // Touching ends count: a mull from 10 to 20 overlaps the span 20..30 (10 <= 30 and 20
            // >= 20) but not the span 21..30.
            return StartX <= Upper && EndX >= Lower;
        }

        public bool OverlapsY(float Lower, float Upper)
        {
            return StartY <= Upper && EndY >= Lower;
        }

        public bool SharesTopWindow(Mull Other) { return Shares(TopWindows, Other.TopWindows); }
        public bool SharesBottomWindow(Mull Other) { return Shares(BottomWindows, Other.BottomWindows); }
        public bool SharesLeftWindow(Mull Other) { return Shares(LeftWindows, Other.LeftWindows); }
        public bool SharesRightWindow(Mull Other) { return Shares(RightWindows, Other.RightWindows); }

        /// <summary>Whether a unit above this mull and one above Other sit side by side, joined by a vertical mull.</summary>
        public bool AreTopWindowsVerticallyMulled(Mull Other) { return AreMulled(TopWindows, Other.TopWindows, true); }
        public bool AreBottomWindowsVerticallyMulled(Mull Other) { return AreMulled(BottomWindows, Other.BottomWindows, true); }

        /// <summary>Whether a unit left of this mull and one left of Other sit one above the other, joined by a horizontal mull.</summary>
        public bool AreLeftWindowsHorizontallyMulled(Mull Other) { return AreMulled(LeftWindows, Other.LeftWindows, false); }
        public bool AreRightWindowsHorizontallyMulled(Mull Other) { return AreMulled(RightWindows, Other.RightWindows, false); }

        /// <summary>
        /// True as soon as any unit of First is also found in Second by MulledList.Contains. An
        /// empty list on either side gives false.
        /// </summary>
        private static bool Shares(MulledList First, MulledList Second)
        {
            foreach (IMulled oUnit in First)
            {
                if (Second.Contains(oUnit))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// SideBySide true compares the units' right and left mulls; false compares their top and
        /// bottom mulls.
        /// </summary>
        private static bool AreMulled(MulledList First, MulledList Second, bool SideBySide)
        {
            foreach (IMulled oFirst in First)
            {
                // Both pairings are tested, First's right with Second's left and First's left with
                // Second's right, so the result does not depend on which unit lies on which side.
                MullList lFirstMulls = SideBySide ? oFirst.RightMulls : oFirst.TopMulls;
                MullList lFirstMullsOther = SideBySide ? oFirst.LeftMulls : oFirst.BottomMulls;
                foreach (IMulled oSecond in Second)
                {
                    MullList lSecondMulls = SideBySide ? oSecond.LeftMulls : oSecond.BottomMulls;
                    MullList lSecondMullsOther = SideBySide ? oSecond.RightMulls : oSecond.TopMulls;
                    // The same unit held in both lists is skipped, so only two different units can
                    // count. Example: window A above this mull, window B above Other, and vertical
                    // mull M in both A.RightMulls and B.LeftMulls; the intersection is {M}, its
                    // Count is 1, and the result is true.
                    if (oFirst != oSecond && (lFirstMulls.SetIntersection(lSecondMulls).Count > 0 || lFirstMullsOther.SetIntersection(lSecondMullsOther).Count > 0))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private static WindowSetList GetWindowSets(MulledList Units)
        {
            WindowSetList lWindowSets = new WindowSetList();
            foreach (IMulled oUnit in Units)
            {
                // Units that are not AWindow, and windows without a ParentWindowset, are skipped.
                AWindow oWindow = oUnit as AWindow;
                // Each windowset is added once, in the order its first window is met.
                if (oWindow != null && oWindow.ParentWindowset != null && !lWindowSets.Contains(oWindow.ParentWindowset))
                {
                    lWindowSets.Add(oWindow.ParentWindowset);
                }
            }
            return lWindowSets;
        }
    }
}
