// Missing type of the configurator engine (PK library hook parameters), written from its callers in the WPF configurator controls (016).
using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>Take-off data the library applies to a window group once its product was chosen.</summary>
    public class FromTakeoffAfterProductSelectionParameters
    {
        public AWindowGroup WindowGroup { get; set; }
        public List<UnitTakeoffData> TakeoffData { get; set; }
        /// <summary>The windowset of the group the take-off data is for.</summary>
        public int WindowSetIndex { get; set; }
    }
}
