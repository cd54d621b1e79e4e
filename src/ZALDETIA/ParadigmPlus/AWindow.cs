// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>A window of a PK library (product DLL).</summary>
    public abstract class AWindow : ITrackQuestionChanges2, IMulled
    {
        public int WID { get; set; }
        public QuestionGroupList QuestionGroups { get; set; }
        public DetachedAnswerList DetachedAnswers { get; set; }
        /// <summary>
        /// The base AVSALibrary.GetWindowsetIDForCopyAndMullSingleUnit reads the WSID of this
        /// windowset. When ParentWindowset is null, that method leaves WindowsetIDToUse as it was.
        /// </summary>
        public AWindowset ParentWindowset { get; set; }
        public WindowList SubUnits { get; set; }

        /// <summary>
        /// The drawing primes of the window. The PK library's window draws them; the base window draws none.
        /// </summary>
        public virtual ZALDETIA.Controls.RenderControl.Primes.PrimeContainerList GetPrimeContainers()
        {
            // Each call returns a new empty list. AMullWindowGroup.GetPrimeContainers concatenates
            // its windows' lists, so a group whose windows keep this base method draws nothing.
            return new ZALDETIA.Controls.RenderControl.Primes.PrimeContainerList();
        }
        public AGrilleApp Grilleapp { get; set; }
        public AGrilleEngine GrilleEngine { get; set; }
        public GrilleAppList AllGrilleApps { get; set; }
        public GrillePatternList AllGrillePatterns { get; set; }
        public object GrillePatternAnsweredBy { get; set; }
        public AGrillePattern Grillepattern { get; set; }
        /// <summary>
        /// AVSALibrary.ApplyNomenclatureDimensions searches this list by BackendName, ignoring
        /// case. When it is null, every nomenclature dimension is reported as failed.
        /// </summary>
        public DimensionList Dimensions { get; set; }
        public WindowObjectTypes ObjectType { get; set; }
        public int WrapID { get; set; }
        public SystemSettingList SystemSettings { get; set; }
        public WrappingQAGroup WrappingQAGroup { get; set; }
        public ParadigmPlusAppConfig ParadigmPlusAppConfig { get; set; }
        public int SeriesID { get; set; }
        /// <summary>The templates (series) the window is built from now.</summary>
        public WindowTemplates CurrentTemplates { get; set; } = new WindowTemplates();
        /// <summary>The rules the PK scripts applied to the window's answers, in order (the "Q and A history").</summary>
        public List<string> QAHistoryLog { get; } = new List<string>();
        public int ProductTypeID { get; set; }
        public int ShapeID { get; set; }
        public int BaseProductTypeID { get; set; }
        public int ProductConfigurationID { get; set; }
        public ZALDETIA.ParadigmPlus.Data.IDataAccess DataAccess { get; set; }
        public AVSALibrary LibraryObject { get; set; }
        public object ConfigNameValues { get; set; }
        public string UserSecurityXML { get; set; }
        public ZALDETIA.User.clsUser UserObject { get; set; }
        public object clientInfo { get; set; }
        public object paradigmPerformanceList { get; set; }
        public object PropertyBag { get; set; }
        public object DebugMode { get; set; }
        public object RemoteMode { get; set; }
        public int EntryDoorGroupID { get; set; }
        public System.Guid ID { get; set; }
        public object Moniker { get; set; }
        public DimensionGroup DimensionGroup { get; set; }
        public bool IsSubUnit { get; set; }
        public object StandardsCouldBeNull { get; set; }
        public StandardList Standards { get; set; }
        public GrilleQuestionGroup GrilleQuestionGroup { get; set; }
        public abstract void DrawMe();
        /// <summary>
        /// This object-typed overload is the one the PK library implements. The typed overloads at
        /// the end of the class forward to it.
        /// </summary>
        public abstract void TrackQuestionChange(object Question, object Value, object AnsweredBy);
        public abstract bool SetGrilleQuestionToAnswer(Question Question, string AnswerName, bool IsGrilleApp, bool EnforceVisibility, AnsweredBy AnsweredBy);
        public abstract void InitDatabaseObjects();
        public abstract Answer GetCallSizeAnswer(MeasurementTypes MeasurementType, object AnswerBackendName);
        public abstract void InitializeWindow();
        /// <summary>
        /// This parameterless overload is a separate abstract member and is not reached by the
        /// typed overloads.
        /// </summary>
        public abstract void TrackQuestionChange();
        public abstract object Clone();
        public abstract AWindow Clone(bool p0, object DataAccess);
        public abstract void InitializeWindowAfterLoad();
        public abstract void LoadFromTemplates(object Templates);
        public System.Guid BackendID { get; set; }
        public List<Glass> glass { get; set; }
        public string SubUnitDisplayName { get; set; }
        public string VisualIndicator { get; set; }
        public SubUnitTypes SubUnitType { get; set; }
        public AVSAWrapping ParentWrapping { get; set; }

        /// <summary>The window's place in its window group's drawing (Y grows upward).</summary>
        public float StartX { get; set; }
        public float EndX { get; set; }
        public float StartY { get; set; }
        public float EndY { get; set; }

        /// <summary>The mulls on the window's sides.</summary>
        public MullList TopMulls { get; private set; } = new MullList();
        /// <summary>
        /// The mull lists are created empty and their setters are private, so outside code can add
        /// mulls but cannot replace a list or set it to null.
        /// </summary>
        public MullList BottomMulls { get; private set; } = new MullList();
        public MullList LeftMulls { get; private set; } = new MullList();
        public MullList RightMulls { get; private set; } = new MullList();

        /// <summary>The windows beyond the mulls on each side of this window.</summary>
        public WindowList GetWindowsMulledToRight() { return GetWindowsMulled(RightMulls, m => m.RightWindows); }
        public WindowList GetWindowsMulledToLeft() { return GetWindowsMulled(LeftMulls, m => m.LeftWindows); }
        public WindowList GetWindowsMulledToTop() { return GetWindowsMulled(TopMulls, m => m.TopWindows); }
        public WindowList GetWindowsMulledToBottom() { return GetWindowsMulled(BottomMulls, m => m.BottomWindows); }

        /// <summary>
        /// For each mull on the side, the selector picks the units beyond it. Only AWindow units
        /// are kept, and this window and repeats are left out, in order of first appearance. For
        /// example, right mulls M1 with [A, B] and M2 with [B, this] give [A, B].
        /// </summary>
        private WindowList GetWindowsMulled(MullList Mulls, Func<Mull, MulledList> Beyond)
        {
            // A new list is built on every call, so changing the result does not change the mulls.
            WindowList lWindows = new WindowList();
            foreach (Mull oMull in Mulls)
            {
                foreach (IMulled oUnit in Beyond(oMull))
                {
                    AWindow oWindow = oUnit as AWindow;
                    // Units that are IMulled but not AWindow are dropped. Repeats are found with
                    // WindowList.Contains.
                    if (oWindow != null && oWindow != this && !lWindows.Contains(oWindow))
                    {
                        lWindows.Add(oWindow);
                    }
                }
            }
            return lWindows;
        }

        /// <summary>Records a changed question of the window (typed forms of the PK library's TrackQuestionChange).</summary>
        public void TrackQuestionChange(Question Question, float Value, AnsweredBy AnsweredBy)
        {
            // The casts to object select the abstract object overload. Without them, overload
            // resolution would pick this same typed method again and recurse until the stack
            // overflows.
            TrackQuestionChange((object)Question, (object)Value, (object)AnsweredBy);
        }

        public void TrackQuestionChange(Question Question, string Value, AnsweredBy AnsweredBy)
        {
            // This uses the same cast-and-forward as the float form, and passes the text value
            // through boxed as an object.
            TrackQuestionChange((object)Question, (object)Value, (object)AnsweredBy);
        }

        public void TrackQuestionChange(Question Question, Answer Answer, AnsweredBy AnsweredBy)
        {
            // This uses the same cast-and-forward, so an Answer reaches the library's object
            // overload unchanged.
            TrackQuestionChange((object)Question, (object)Answer, (object)AnsweredBy);
        }
    }
}
