// Missing type of part 016 (the WPF configurator controls), written from its callers: the icons an answer tile can carry.
namespace ZALDETIA.ParadigmPlus.UI
{
    public enum ImageTypes
    {
        HardStop
    }
}
