// Missing type of part 016 (the WPF configurator controls), written from its callers.

namespace ZALDETIA.ParadigmPlus.DECGraphic.Steps.Questions
{
    /// <summary>How a step shows a question.</summary>
    public enum StepsQuestionDisplayType
    {
        MultiChoiceSmallIcons,
        MultiChoiceLargeIcons,
    }
}
