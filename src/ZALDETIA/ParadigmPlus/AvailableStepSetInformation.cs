// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>Steps available for a window set.</summary>
    [Serializable]
    public class AvailableStepSetInformation
    {
        public System.Guid ID { get; set; }
        public int BrandID { get; set; }
        public string DisplayName { get; set; }
        public object Steps { get; set; }
    }
}
