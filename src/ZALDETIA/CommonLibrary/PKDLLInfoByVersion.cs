// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.ParadigmPlus.Data;
using ZALDETIA.ParadigmPlus;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>A PK DLL by version.</summary>
    [Serializable]
    public class PKDLLInfoByVersion
    {
        public string BaseDLLName { get; set; }
        public int BrandID { get; set; }
        public PKDLLTypes PKDLLType { get; set; }
        public int DLLPKVersion { get; set; }
        public int ID { get; set; }
    }
}
