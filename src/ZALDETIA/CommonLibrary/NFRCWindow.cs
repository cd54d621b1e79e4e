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

        /// <summary>The product identity of the window: series, product type, shape, base product type and configuration.</summary>
        public NFRCWindow(AWindow Window)
        {
            SeriesID = Window.SeriesID;
            ProductTypeID = Window.ProductTypeID;
            ShapeID = Window.ShapeID;
            BaseProductTypeID = Window.BaseProductTypeID;
            ProductConfigurationID = Window.ProductConfigurationID;
        }

        public int SeriesID { get; set; }
        public int ProductTypeID { get; set; }
        public int ShapeID { get; set; }
        public int BaseProductTypeID { get; set; }
        public int ProductConfigurationID { get; set; }

        /// <summary>Windows of the same product identity share their NFRC ratings.</summary>
        public override bool Equals(object obj)
        {
            NFRCWindow o = obj as NFRCWindow;
            return o != null && o.SeriesID == SeriesID && o.ProductTypeID == ProductTypeID && o.ShapeID == ShapeID
                && o.BaseProductTypeID == BaseProductTypeID && o.ProductConfigurationID == ProductConfigurationID;
        }

        public override int GetHashCode()
        {
            return ((((SeriesID * 31) + ProductTypeID) * 31 + ShapeID) * 31 + BaseProductTypeID) * 31 + ProductConfigurationID;
        }

        /// <summary>The identity as text (the key of the on-disk NFRC cache).</summary>
        public override string ToString()
        {
            return string.Join("_", SeriesID, ProductTypeID, ShapeID, BaseProductTypeID, ProductConfigurationID);
        }
    }
}
