// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>A nomenclature search result.</summary>
    [Serializable]
    public class NomenclatureSearchResult
    {
        public int BrandID { get; set; }
        public int WindowSetID { get; set; }
        public string WindowSetName { get; set; }
        public string Description { get; set; }
    }
}
