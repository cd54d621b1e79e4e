// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>A glass offset of an entry door slab.</summary>
    [Serializable]
    public class EntryDoorSlabGlassOffset
    {
        public int GroupID { get; set; }
        public int Order { get; set; }
        public bool CenterX { get; set; }
        public float X { get; set; }
        public float Y { get; set; }
    }
}
