// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>A wrapping question group.</summary>
    [Serializable]
    public class WrappingQAGroup
    {
        public string BackendName { get; set; }
        public ExpandedState CurrentState { get; set; }
        public int GroupID { get; set; }
        public string DisplayName { get; set; }
        public int GroupOrder { get; set; }

        public WrappingQAGroup Clone()
        {
            return (WrappingQAGroup)MemberwiseClone();
        }
    }
}
