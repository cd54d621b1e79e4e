// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.ParadigmPlus.Data;
using ZALDETIA.ParadigmPlus;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>An NFRC window.</summary>
    [Serializable]
    public class NFRCWindow
    {
        public NFRCWindow()
        {
        }

        public NFRCWindow(AWindow Window)
        {
            this.Window = Window;
        }

        public int SeriesID { get; set; }
        public int ProductTypeID { get; set; }
        public int ShapeID { get; set; }
        public int BaseProductTypeID { get; set; }
        public int ProductConfigurationID { get; set; }
        public AWindow Window { get; set; }
    }
}
