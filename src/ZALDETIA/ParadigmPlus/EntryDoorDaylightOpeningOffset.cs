// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>A daylight opening offset of an entry door.</summary>
    [Serializable]
    public class EntryDoorDaylightOpeningOffset
    {
        public int ID { get; set; }
        public int GroupID { get; set; }
        public DaylightOpeningOffsetType OffsetType { get; set; }
        public float OffsetValue { get; set; }
    }
}
