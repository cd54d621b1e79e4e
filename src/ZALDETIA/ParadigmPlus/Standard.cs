// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>A saved standard.</summary>
    [Serializable]
    public class Standard
    {
        public float Height { get; set; }
        public float Width { get; set; }
        public System.Guid ID { get; set; }
        public string Name { get; set; }
        public StandardTypes standardType { get; set; }
        public int HashCode { get; set; }
        public int NumberWide { get; set; }
        public bool Visible { get; set; }
        public System.Guid GroupID { get; set; }
    }
}
