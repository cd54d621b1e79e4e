// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus.Data
{
    /// <summary>A stained glass piece.</summary>
    [Serializable]
    public class SGPiece
    {
        /// <summary>
        /// FriendlyID is a plain int that callers set; nothing in this class checks it for
        /// uniqueness.
        /// </summary>
        public int FriendlyID { get; set; }
        public string PartNumber { get; set; }
        /// <summary>
        /// Thickness is held as text, so nothing here converts it to a number or checks it.
        /// </summary>
        public string Thickness { get; set; }
        public Bitmap Image { get; set; }
        public bool CanBevel { get; set; }
        public bool HasGrain { get; set; }
        /// <summary>
        /// GrainDirection has no unit or range enforced here, and it is set independently of
        /// HasGrain.
        /// </summary>
        public float GrainDirection { get; set; }
        public string Description { get; set; }
        public float Difficulty { get; set; }
        public string Color { get; set; }
        public string Texture { get; set; }
        public string PartName { get; set; }
    }
}
