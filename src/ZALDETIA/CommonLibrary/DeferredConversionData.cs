// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.ParadigmPlus.Data;
using ZALDETIA.ParadigmPlus;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>Deferred conversion data.</summary>
    [Serializable]
    public class DeferredConversionData
    {
        public int ID { get; set; }
        public bool Completed { get; set; }
        public string Name { get; set; }
    }
}
