namespace ZALDETIA.ParadigmPlus.DECGraphic.BuildMore
{
    /// <summary>
    /// How a cell of the build-more grid shows its question: typed in (numeric, text, unit, pressure), as a
    /// comment, or read-only.
    /// </summary>
    public enum BuildMoreQuestionDisplayType
    {
        ReadOnly,
        Numeric,
        String,
        Unit,
        Pressure,
        Comment
    }
}
