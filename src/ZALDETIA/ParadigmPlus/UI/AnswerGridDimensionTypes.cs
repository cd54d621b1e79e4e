// Missing type of part 016 (the WPF configurator controls), written from its callers.

namespace ZALDETIA.ParadigmPlus.UI
{
    /// <summary>Which dimensions an answer grid cell stands for.</summary>
    public enum AnswerGridDimensionTypes
    {
        Width,
        Height,
        WidthAndHeight,
    }
}
