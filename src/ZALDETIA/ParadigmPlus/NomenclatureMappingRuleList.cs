// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>Nomenclature mapping rules.</summary>
    [Serializable]
    public class NomenclatureMappingRuleList : List<NomenclatureMappingRule>
    {
        public int Count { get; set; }
    }
}
