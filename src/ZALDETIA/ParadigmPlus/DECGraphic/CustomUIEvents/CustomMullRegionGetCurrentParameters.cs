// Missing type of the DEC configurator (part 016), written from its callers (the mull joinery module of 029).
using ZALDETIA.CustomUIFramework.Events;
using ZALDETIA.ParadigmPlus.DECGraphic.CustomUI;

namespace ZALDETIA.ParadigmPlus.DECGraphic.CustomUIEvents
{
    /// <summary>Published by a module that needs the configurator's current parameters (with a null payload); the dispatcher answers with CustomMullRegionSendCurrentParameters.</summary>
    public class CustomMullRegionGetCurrentParameters : CustomUIEvent<CustomMullRegionParameters>
    {
    }
}
