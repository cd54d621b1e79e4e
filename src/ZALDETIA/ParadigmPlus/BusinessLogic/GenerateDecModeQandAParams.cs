// Missing type of the configurator business logic (part 012), written from its callers: what the
// questions of the DEC mode are made from (the selection, preferences and the caches that keep
// question IDs stable between refreshes).
using System;
using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus.BusinessLogic
{
    /// <summary>
    /// Collects in one object everything the DEC-mode question generation is handed: the selected
    /// windows, window sets and mulls, the window group, preferences, display settings, flags and
    /// several ID caches. Every property has a public setter, so a caller can still change any
    /// value after construction.
    /// </summary>
    public class GenerateDecModeQandAParams
    {
        /// <summary>
        /// Each argument is stored as given in its matching property, with no null check and no
        /// copying. Lists and dictionaries therefore stay the caller's own instances, and a change
        /// made through this object is seen by whoever else holds them.
        /// </summary>
        public GenerateDecModeQandAParams(List<Guid> selectedWindowIDs, WindowList selectedWindowsCommon, AWindowGroup windowGroup, object dimensionPreferences,
            object nonDimensionPreferences, Dictionary<int, Guid> windowGroupTipToTipDimensionIDs, bool inSelectedUnitMode, List<Guid> selectedWindowSetIDsCommon,
            Dictionary<Guid, Dictionary<int, Guid>> windowSetStaticPropIDs, NumericDisplayParameters numericDisplayParameters,
            Dictionary<Guid, Dictionary<Guid, Guid>> windowSetDimensionCache, object forceDiffersBreakoutsForQuestions, object windowVisualIndicators,
            object mullVisualIndicators, MullList verticalMullsCommon, MullList horizontalMullsCommon, Dictionary<int, Guid> horizontalMullExtensibleQuestionsCache,
            Dictionary<int, Guid> verticalMullExtensibleQuestionsCache, int wrappingIndex, Dictionary<Guid, Dictionary<Guid, Guid>> wrappingQuestionCache,
            Dictionary<Guid, Dictionary<Guid, Guid>> wrappingCategoryCache, object user, bool onceSpecialOrderApproved, bool skipConflictDetection,
            bool returnAllQuestionsIfDoorTypeAndQuestionDisabled, bool returnAnswerIDsInRecordIDFormat, bool deferLoad, bool forNomenclature = false)
        {
            SelectedWindowIDs = selectedWindowIDs;
            // The argument named selectedWindowsCommon is stored as SelectedWindows. The set IDs
            // and the vertical and horizontal mulls below are renamed the same way, dropping
            // Common.
            SelectedWindows = selectedWindowsCommon;
            WindowGroup = windowGroup;
            DimensionPreferences = dimensionPreferences;
            NonDimensionPreferences = nonDimensionPreferences;
            WindowGroupTipToTipDimensionIDs = windowGroupTipToTipDimensionIDs;
            InSelectedUnitMode = inSelectedUnitMode;
            SelectedWindowSetIDs = selectedWindowSetIDsCommon;
            WindowSetStaticPropIDs = windowSetStaticPropIDs;
            NumericDisplayParameters = numericDisplayParameters;
            // Only the reference to the caller's cache dictionary is kept. Entries written through
            // this property land in that dictionary and outlive this object.
            WindowSetDimensionCache = windowSetDimensionCache;
            ForceDiffersBreakoutsForQuestions = forceDiffersBreakoutsForQuestions;
            WindowVisualIndicators = windowVisualIndicators;
            MullVisualIndicators = mullVisualIndicators;
            SelectedVerticalMulls = verticalMullsCommon;
            SelectedHorizontalMulls = horizontalMullsCommon;
            // The two mull caches are keyed by an int and map to a Guid. They are shared with the
            // caller just as the dimension cache is.
            HorizontalMullExtensibleQuestionsCache = horizontalMullExtensibleQuestionsCache;
            VerticalMullExtensibleQuestionsCache = verticalMullExtensibleQuestionsCache;
            WrappingIndex = wrappingIndex;
            // The wrapping caches nest a Guid-to-Guid dictionary under each outer Guid key. A
            // lookup needs both keys, and the inner dictionary for an outer key may be absent.
            WrappingQuestionCache = wrappingQuestionCache;
            WrappingCategoryCache = wrappingCategoryCache;
            User = user;
            OnceSpecialOrderApproved = onceSpecialOrderApproved;
            SkipConflictDetection = skipConflictDetection;
            ReturnAllQuestionsIfDoorTypeAndQuestionDisabled = returnAllQuestionsIfDoorTypeAndQuestionDisabled;
            ReturnAnswerIDsInRecordIDFormat = returnAnswerIDsInRecordIDFormat;
            DeferLoad = deferLoad;
            // forNomenclature is the only optional argument. When a caller leaves it out, it is
            // false.
            ForNomenclature = forNomenclature;
        }

        /// <summary>
        /// These are plain auto-properties with no logic. Each holds exactly what the constructor
        /// or a later setter put there.
        /// </summary>
        public List<Guid> SelectedWindowIDs { get; set; }
        public WindowList SelectedWindows { get; set; }
        public AWindowGroup WindowGroup { get; set; }
        public object DimensionPreferences { get; set; }
        public object NonDimensionPreferences { get; set; }
        public Dictionary<int, Guid> WindowGroupTipToTipDimensionIDs { get; set; }
        public bool InSelectedUnitMode { get; set; }
        public List<Guid> SelectedWindowSetIDs { get; set; }
        public Dictionary<Guid, Dictionary<int, Guid>> WindowSetStaticPropIDs { get; set; }
        public NumericDisplayParameters NumericDisplayParameters { get; set; }
        public Dictionary<Guid, Dictionary<Guid, Guid>> WindowSetDimensionCache { get; set; }
        /// <summary>
        /// These preference and indicator values are typed object, so nothing here limits or checks
        /// what kind of value they hold.
        /// </summary>
        public object ForceDiffersBreakoutsForQuestions { get; set; }
        public object WindowVisualIndicators { get; set; }
        public object MullVisualIndicators { get; set; }
        public MullList SelectedVerticalMulls { get; set; }
        public MullList SelectedHorizontalMulls { get; set; }
        public Dictionary<int, Guid> HorizontalMullExtensibleQuestionsCache { get; set; }
        public Dictionary<int, Guid> VerticalMullExtensibleQuestionsCache { get; set; }
        /// <summary>
        /// WrappingIndex is stored as passed, with no range check. Zero and negative values are
        /// accepted.
        /// </summary>
        public int WrappingIndex { get; set; }
        public Dictionary<Guid, Dictionary<Guid, Guid>> WrappingQuestionCache { get; set; }
        public Dictionary<Guid, Dictionary<Guid, Guid>> WrappingCategoryCache { get; set; }
        public object User { get; set; }
        public bool OnceSpecialOrderApproved { get; set; }
        public bool SkipConflictDetection { get; set; }
        public bool ReturnAllQuestionsIfDoorTypeAndQuestionDisabled { get; set; }
        public bool ReturnAnswerIDsInRecordIDFormat { get; set; }
        public bool DeferLoad { get; set; }
        public bool ForNomenclature { get; set; }
        /// <summary>
        /// The constructor sets neither AssessmentWindowGroup nor ForceCommonQuestions. They stay
        /// null and false until a caller assigns them after construction.
        /// </summary>
        public AWindowGroup AssessmentWindowGroup { get; set; }
        public bool ForceCommonQuestions { get; set; }
    }
}
