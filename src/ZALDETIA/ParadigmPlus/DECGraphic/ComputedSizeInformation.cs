// Missing type of part 016 (the WPF configurator controls), written from its callers.

namespace ZALDETIA.ParadigmPlus.DECGraphic
{
    /// <summary>Sizes the answer tiles computed once their styles were applied, by style key.</summary>
    public class ComputedSizeInformation : System.Collections.Generic.Dictionary<string, System.Windows.Size>
    {
    }
}
