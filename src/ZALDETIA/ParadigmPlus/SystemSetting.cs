// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>A system setting.</summary>
    [Serializable]
    public class SystemSetting
    {
        public System.Guid ID { get; set; }
        public string Name { get; set; }
        public float Value { get; set; }
    }
}
