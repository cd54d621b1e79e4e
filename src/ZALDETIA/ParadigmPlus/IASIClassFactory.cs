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
        object GetObject(string p0, string p1, object p2, int p3);
        object GetObject(string p0, string p1, object p2);
        object GetObject(string p0, object p1);
        AWindowGroup GetObject(string p0, object p1, out object p2);
        object GetObject(string ClassName, int BrandID, out Exception Error);
    }
}
