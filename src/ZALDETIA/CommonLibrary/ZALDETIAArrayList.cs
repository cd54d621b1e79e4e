// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>A list.</summary>
    [Serializable]
    public class ZALDETIAArrayList : System.Collections.ArrayList
    {
        public int Count { get; set; }
    }
}
