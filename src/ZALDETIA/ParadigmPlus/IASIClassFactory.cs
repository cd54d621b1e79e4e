// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>Creates the PK library objects.</summary>
    public interface IASIClassFactory
    {
        object GetObject(string ClassName, string Key, object MonikerAndDll, int BrandID);
        object GetObject(string ClassName, string Key, object MonikerAndDll);
        object GetObject(string ClassName, object BrandID);
        AWindowGroup GetObject(string ClassName, object BrandID, out object Error);
        object GetObject(string ClassName, int BrandID, out Exception Error);
    }
}
