// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.ParadigmPlus.Data;
using ZALDETIA.ParadigmPlus;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>An NFRC value.</summary>
    [Serializable]
    public class NFRCValue2
    {
        /// <summary>
        /// The ratings are plain floats; unset values read 0 and unset text reads null.
        /// </summary>
        public float UFactor { get; set; }
        public float CR { get; set; }
        public float SHGC { get; set; }
        public float VT { get; set; }
        public float AL { get; set; }
        public string ExtraFields { get; set; }
        public string CPD { get; set; }

        public int GroupID { get; set; }

        /// <summary>
        /// Fills every property in one call, GroupID first and then UFactor, CR, SHGC, VT, AL,
        /// ExtraFields, CPD; since the five floats share a type, swapped arguments still compile
        /// and silently mix the ratings.
        /// </summary>
        public static NFRCValue2 Create(int GroupID, float UFactor, float CR, float SHGC, float VT, float AL, string ExtraFields, string CPD)
        {
            return new NFRCValue2 { GroupID = GroupID, UFactor = UFactor, CR = CR, SHGC = SHGC, VT = VT, AL = AL, ExtraFields = ExtraFields, CPD = CPD };
        }
    }
}
