// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.ParadigmPlus.Data;
using ZALDETIA.ParadigmPlus;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>NFRC answer values.</summary>
    [Serializable]
    public class NFRCAnswerValues
    {
        /// <summary>
        /// The class has no logic: unset floats read 0, unset integers read 0 and unset text reads
        /// null.
        /// </summary>
        public float UFactor { get; set; }
        public float CR { get; set; }
        public float SHGC { get; set; }
        public float VT { get; set; }
        public string extraFields { get; set; }
        /// <summary>
        /// CPD is stored as text beside the integer CPD fields below; this class derives neither
        /// from the other, so callers must set both to keep them consistent.
        /// </summary>
        public string CPD { get; set; }
        public int CPDManufacturerID { get; set; }
        public int CPDIACodeID { get; set; }
        public int CPDProductLineNumber { get; set; }
        public int CPDProductNumber { get; set; }
        public int CPDProductIndex { get; set; }
        public int GRPID { get; set; }
    }
}
