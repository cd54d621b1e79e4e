// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>Glass offsets of an entry door slab.</summary>
    [Serializable]
    public class EntryDoorSlabGlassOffsetGroup
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public ZALDETIA.ParadigmPlus.EntryDoorSlabGlassOffsetCaseList Cases { get; set; }
        public ZALDETIA.ParadigmPlus.EntryDoorSlabGlassOffsetList Offsets { get; set; }
        public ZALDETIA.ParadigmPlus.EntryDoorDaylightOpeningOffsetList DaylightOpeningOffsets { get; set; }
    }
}
