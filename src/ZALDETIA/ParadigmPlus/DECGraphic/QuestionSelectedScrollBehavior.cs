// Missing type, written from its callers in the WPF configurator controls (part 016).
namespace ZALDETIA.ParadigmPlus.DECGraphic
{
    /// <summary>How the question list scrolls to a question that gets selected.</summary>
    public enum QuestionSelectedScrollBehavior
    {
        BringIntoView,
        ScrollToMiddle,
        ScrollToMiddleIfInBottomHalf
    }
}
