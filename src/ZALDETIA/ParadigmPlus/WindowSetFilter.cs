// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>A window set filter.</summary>
    [Serializable]
    public class WindowSetFilter
    {
        public int FilterID { get; set; }
        public int PKgroupID { get; set; }
        public int WindowSetID { get; set; }
    }
}
