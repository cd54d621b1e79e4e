// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>A drawing offset.</summary>
    [Serializable]
    public class DrawingOffset
    {
        /// <summary>
        /// Leaves every property at its default, so an offset can be created empty and filled in
        /// property by property.
        /// </summary>
        public DrawingOffset()
        {
        }

        /// <summary>
        /// Sets only the offset type and backend name. SeriesID, Shape, both product types, the
        /// configuration and Value keep their defaults until they are assigned.
        /// </summary>
        public DrawingOffset(int OffsetTypeID, string BackendName)
        {
            this.OffsetTypeID = OffsetTypeID;
            this.BackendName = BackendName;
        }

        public int SeriesID { get; set; }
        public WindowTypes Shape { get; set; }
        public ProductTypes ProductType { get; set; }
        public ProductTypes BaseProductType { get; set; }
        public ProductConfigurations ProductConfiguration { get; set; }
        public float Value { get; set; }
        public int OffsetTypeID { get; set; }
        public string BackendName { get; set; }
    }
}
