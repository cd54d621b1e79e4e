// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>A group of dimensions.</summary>
    [Serializable]
    public class DimensionGroup
    {
        public string BackendName { get; set; }
        public ExpandedState CurrentState { get; set; }
        public string DisplayName { get; set; }
        public int GroupID { get; set; }
        public int GroupOrder { get; set; }

        public DimensionGroup Clone()
        {
            return (DimensionGroup)MemberwiseClone();
        }
    }
}
