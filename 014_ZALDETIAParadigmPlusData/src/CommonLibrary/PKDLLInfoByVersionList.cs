// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.ParadigmPlus.Data;
using ZALDETIA.ParadigmPlus;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>PK DLLs by version.</summary>
    [Serializable]
    public class PKDLLInfoByVersionList : List<PKDLLInfoByVersion>
    {

        /// <summary>The DLLs of the brand.</summary>
        public List<PKDLLInfoByVersion> GetBrandSpecificPKDLLInfo(int BrandID)
        {
            return FindAll(d => d.BrandID == BrandID);
        }
    }
}
