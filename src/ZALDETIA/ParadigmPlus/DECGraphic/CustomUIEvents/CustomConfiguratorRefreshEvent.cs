// Missing type of the DEC configurator (part 016), written from its callers (the mull joinery module of 029).
using ZALDETIA.CustomUIFramework.Events;
using ZALDETIA.ParadigmPlus.DECGraphic.CustomUI;

namespace ZALDETIA.ParadigmPlus.DECGraphic.CustomUIEvents
{
    /// <summary>Published by a module that changed the window group: the configurator redraws and refreshes its questions.</summary>
    public class CustomConfiguratorRefreshEvent : CustomUIEvent<CustomMullRegionParameters>
    {
    }
}
