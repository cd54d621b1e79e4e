// Missing type of part 016 (the WPF configurator controls), written from its callers: the configurator's texts.
using ZALDETIA.ParadigmPlus.DECGraphic.DecGraphicResources;

namespace ZALDETIA.ParadigmPlus.UI
{
    public static class UIResourcesAccess
    {
        public static string InvalidCode()
        {
            return Strings.InvalidCode;
        }

        public static string QuickCode()
        {
            return Strings.QuickCode;
        }
    }
}
