// Missing type of part 016 (the WPF configurator controls), written from its callers.

namespace ZALDETIA.ParadigmPlus.UI
{
    /// <summary>A configurator screen that shows whether the unit is complete.</summary>
    public interface IUnitIsCompleteDisplayHost
    {
    }
}
