// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus.Data
{
    /// <summary>A stained glass cluster piece.</summary>
    [Serializable]
    public class ClusterPiece
    {
        public int FriendlyID { get; set; }
        public string Name { get; set; }
        public string PartNumber { get; set; }
        public string Description { get; set; }
        public bool HasBevel { get; set; }
        public int SolderCount { get; set; }
        public object DXF { get; set; }
        public Image Image { get; set; }
        public int GlassPieces { get; set; }
        public int CamingTotalLength { get; set; }
        public int CamingArchedPieces { get; set; }
        public int CamingPieces { get; set; }
    }
}
