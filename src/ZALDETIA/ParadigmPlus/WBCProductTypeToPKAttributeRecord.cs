// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>A product type to PK attribute record.</summary>
    [Serializable]
    public class WBCProductTypeToPKAttributeRecord
    {
        public int BasePKProductTypeID { get; set; }
        public int? PKProductTypeID { get; set; }
        public int? ProductConfigurationID { get; set; }
        public int? ShapeID { get; set; }
        public bool ShapeIsExclusion { get; set; }
    }
}
