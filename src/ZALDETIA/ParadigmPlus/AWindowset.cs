// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>A window set of a PK library.</summary>
    public abstract class AWindowset
    {
        /// <summary>
        /// LoadSerialization in AWindowGroup finds each stored dimension here by BackendName and
        /// sets its Value; a stored name with no match here is skipped, and a null list counts as
        /// empty.
        /// </summary>
        public DimensionList Dimensions { get; set; }
        /// <summary>
        /// May be null, and the overlap tests then return false. LoadSerialization pairs stored
        /// Window nodes with this list by position and stops once the list runs out, so extra
        /// stored windows are dropped.
        /// </summary>
        public List<AWindow> Windows { get; set; }
        public QuestionList LayoutQuestions { get; set; }
        public SystemSettingList SystemSettings { get; set; }
        public ParadigmPlusAppConfig ParadigmPlusAppConfig { get; set; }
        public WindowObjectTypes ObjectType { get; set; }
        public ProductTypes BaseProductType { get; set; }
        public int SeriesID { get; set; }
        public ProductTypes ProductType { get; set; }
        public WindowTypes Shape { get; set; }
        public ProductConfigurations ProductConfiguration { get; set; }
        public FlankerCallSizeAvailability FlankerCallSizeAvailability { get; set; }
        /// <summary>
        /// The catalogue ID that AWindowGroup.GetSerialization writes and LoadSerialization passes
        /// to DataAccess.GetWindowSet to rebuild the set.
        /// </summary>
        public int WSID { get; set; }
        public bool? ActiveProductGroup { get; set; }
        public ZALDETIA.CommonLibrary.ProductGroups.FilteringTypes FilterType { get; set; }
        public object Moniker { get; set; }
        /// <summary>
        /// Written next to WSID; on load the stored ID replaces the one the fresh set came with,
        /// and the fresh ID stays only when the stored attribute is absent.
        /// </summary>
        public System.Guid ID { get; set; }
        public string DisplayName { get; set; }
        public string Name { get; set; }
        public int TreeID { get; set; }
        public string SeriesName { get; set; }
        public FacingTypes Facing { get; set; }
        public AnsweredBy FacingAnsweredBy { get; set; }
        public bool Stackable { get; set; }
        public bool KeepGrowVisible { get; set; }
        public bool AllowCenterStack { get; set; }
        public int[] TreeParentIDs { get; set; }
        public int TokenID { get; set; }
        public StandardList Standards { get; set; }
        public int AssociatedWID { get; set; }
        public bool MullsDefineStandard { get; set; }
        public GrilleQuestionGroup GrilleQuestionGroup { get; set; }
        public ZALDETIA.ParadigmPlus.Data.IAppDataAccess DataAccess { get; set; }
        public AVSALibrary LibraryObject { get; set; }
        public bool RemoteMode { get; set; }
        public object DebugMode { get; set; }
        public object ConfigNameValues { get; set; }
        public string UserSecurityXML { get; set; }
        public ZALDETIA.User.clsUser UserObject { get; set; }
        public object clientInfo { get; set; }
        public object paradigmPerformanceList { get; set; }
        public object PropertyBag { get; set; }
        public abstract void TrackDimensionChange(Dimension Dimension, double Value, AnsweredBy AnsweredBy);
        public abstract void TrackDimensionChange(Dimension Dimension, Answer Answer, AnsweredBy AnsweredBy);
        public abstract void InitDatabaseObjects();
        public abstract AWindowset Clone(object DataAccess);

        /// <summary>Whether one of the set's windows reaches into the span Lower..Upper along X (touching counts).</summary>
        public bool OverlapsX(float Lower, float Upper)
        {
            // Closed-interval test on each window's StartX..EndX. Example: a window spanning
            // 10..20 against Lower 20, Upper 30 gives 10 <= 30 and 20 >= 20, so true; against
            // 21..30 it fails 20 >= 21. A null or empty Windows gives false.
            return Windows != null && Windows.Exists(w => w.StartX <= Upper && w.EndX >= Lower);
        }

        /// <summary>
        /// Same closed-interval rule as OverlapsX, applied to each window's StartY..EndY, so shared
        /// edges count as overlap.
        /// </summary>
        public bool OverlapsY(float Lower, float Upper)
        {
            return Windows != null && Windows.Exists(w => w.StartY <= Upper && w.EndY >= Lower);
        }
        public abstract object Clone();
        public abstract void InitializeWrap();
        /// <summary>
        /// Back-reference to a window group, kept as a plain settable property, so keeping it in
        /// step with that group's WindowSets is up to whoever adds the set.
        /// </summary>
        public AWindowGroup ParentWindowGroup { get; set; }
        public string GroupName { get; set; }
        public abstract bool ContainsKey(object p0);
        public WindowList SubUnits { get; set; }
        public UpdateLayoutQuestionList UpdateLayoutQuestionList { get; set; }
        public AGrilleApp CurrentCommonGrilleApp { get; set; }
        public float StartX { get; set; }
        public List<Mull> LeftMulls { get; set; }
        public float Width { get; set; }
        public List<Mull> RightMulls { get; set; }
        public float StartY { get; set; }
        public List<Mull> BottomMulls { get; set; }
        public float Height { get; set; }
        public List<Mull> TopMulls { get; set; }
        public StackingTypes StackingType { get; set; }
        public bool CenterStacked { get; set; }
        public bool ShowLayoutQuestions { get; set; }
        /// <summary>How many units wide the windowset is.</summary>
        public int NumberWide { get; set; } = 1;
        /// <summary>Which assessment the windowset came from (a mulled order window, ...).</summary>
        public TQWinAssessmentTypes SourceAssessment { get; set; }

        /// <summary>How many layout questions the user is shown (the number-wide one only when asked for).</summary>
        public int VisibleLayoutQuestions(bool IncludeNumberWide)
        {
            // A set without layout questions shows none, so the count is 0 rather than a null
            // dereference.
            if (LayoutQuestions == null)
                return 0;
            int iCount = 0;
            // Only the list's VisibleQuestions are counted; a hidden question is left out whatever
            // the flag says.
            foreach (Question oQuestion in LayoutQuestions.VisibleQuestions)
            {
                // Example: three visible questions, one of type NumberWide, give 2 with
                // IncludeNumberWide false and 3 with it true.
                if (IncludeNumberWide || oQuestion.LayoutQuestionType != LayoutQuestionTypes.NumberWide)
                    iCount++;
            }
            return iCount;
        }
        public ProductListSelectionParameters ProductListSelections { get; set; }

        /// <summary>PK library logic: builds the wrapping of the window set's units.</summary>
        public abstract void FillWindowsWrap();

        /// <summary>PK library logic: applies a layout question's new value or answer and works out what it changes.</summary>
        public abstract void TrackLayoutQuestionChange(Question Question, float Value, AnsweredBy AnsweredBy);

        /// <summary>
        /// Overload for a text value; as with the float and Answer overloads, the work is left to
        /// the PK library's subclass.
        /// </summary>
        public abstract void TrackLayoutQuestionChange(Question Question, string Value, AnsweredBy AnsweredBy);

        public abstract void TrackLayoutQuestionChange(Question Question, Answer Answer, AnsweredBy AnsweredBy);
        public bool GrowSize { get; set; }
        public bool XOffSetOverRide { get; set; }
        public bool YOffSetOverRide { get; set; }
    }
}
