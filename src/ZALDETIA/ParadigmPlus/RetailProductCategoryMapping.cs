// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>Retail product category mapping.</summary>
    [Serializable]
    public class RetailProductCategoryMapping
    {
        public int TreeID { get; set; }
        public int WindowSetID { get; set; }
        public int CategoryID { get; set; }
    }
}
