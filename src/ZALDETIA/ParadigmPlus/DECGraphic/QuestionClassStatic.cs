// Missing type of part 016 (the WPF configurator controls), written from its callers.
using ZALDETIA.ParadigmPlus.BusinessLogic;

namespace ZALDETIA.ParadigmPlus.DECGraphic
{
    /// <summary>Kinds of question classes.</summary>
    public static class QuestionClassStatic
    {
        /// <summary>A size of the whole window group (its overall or gap dimensions).</summary>
        public static bool IsWindowGroupDimensionType(QuestionClass QuestionClass)
        {
            return QuestionClass == QuestionClass.WindowGroupDimension || QuestionClass == QuestionClass.WindowGroupGapDimension;
        }

        /// <summary>A size of one windowset (its own dimensions, or a call dimension asked for it).</summary>
        public static bool IsWindowSetDimensionType(QuestionClass QuestionClass)
        {
            return QuestionClass == QuestionClass.WindowSetDimension || QuestionClass == QuestionClass.AK_Call_Dimensions || QuestionClass == QuestionClass.QC_Window_Dimensions_Call;
        }
    }
}
