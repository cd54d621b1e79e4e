// Missing type of the DEC configurator (part 016), written from its callers (the mull joinery module of 029).
using ZALDETIA.CustomUIFramework.Events;
using ZALDETIA.ParadigmPlus.DECGraphic.CustomUI;

namespace ZALDETIA.ParadigmPlus.DECGraphic.CustomUIEvents
{
    /// <summary>Carries the current parameters to the one module that dispatches them to the region's modules.</summary>
    public class CustomMullRegionSendCurrentParameters : CustomUIEvent<CustomMullRegionParameters>
    {
        protected override bool AllowMultipleSubscribers
        {
            get { return false; }
        }
    }
}
