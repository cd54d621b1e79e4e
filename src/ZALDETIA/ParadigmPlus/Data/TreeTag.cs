// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus.Data
{
    /// <summary>A product-tree tag.</summary>
    [Serializable]
    public class TreeTag
    {
        public string Value { get; set; }
        public string Name { get; set; }
    }
}
