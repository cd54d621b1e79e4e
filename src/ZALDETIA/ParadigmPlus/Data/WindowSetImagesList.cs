// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus.Data
{
    /// <summary>Images of window sets in a product-tree node.</summary>
    [Serializable]
    public class WindowSetImagesList : List<WindowSetImages>
    {

        public System.Collections.ArrayList ToArrayList()
        {
            return new System.Collections.ArrayList(this);
        }
    }
}
