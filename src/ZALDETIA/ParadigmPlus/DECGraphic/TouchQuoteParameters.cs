// Missing type of part 016 (the WPF configurator controls), written from its callers: what a session opened from a
// takeoff (measured openings) hands the configurator.
using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus.DECGraphic
{
    public class TouchQuoteParameters
    {
        /// <summary>The measured openings, one per unit to configure.</summary>
        public List<UnitTakeoffData> TakeOffData { get; set; }
    }
}
