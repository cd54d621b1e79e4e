// Missing type of the DEC configurator (part 016), written from its callers (the mull joinery module of 029).
using ZALDETIA.CustomUIFramework.Events;
using ZALDETIA.ParadigmPlus.DECGraphic.CustomUI;

namespace ZALDETIA.ParadigmPlus.DECGraphic.CustomUIEvents
{
    /// <summary>Published by the configurator on start-up, on a click in the drawing and on an option change: the custom mull region's modules update themselves.</summary>
    public class CustomMullRegionRefreshEvent : CustomUIEvent<CustomMullRegionParameters>
    {
    }
}
