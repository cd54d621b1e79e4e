// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>Images of a window set.</summary>
    [Serializable]
    public class WindowSetImages : IInfoLinkEntity, IProductTreeImage
    {
        /// <summary>
        /// The type is fixed rather than stored, so every instance reports WindowSetImage. Code
        /// that handles images through IProductTreeImage can tell window set images apart without
        /// anyone setting a value.
        /// </summary>
        public ZALDETIA.ParadigmPlus.Data.ProductTreeImageType Type { get { return ZALDETIA.ParadigmPlus.Data.ProductTreeImageType.WindowSetImage; } }
        public int WindowSetID { get; set; }
        public int BrandID { get; set; }
        public System.IO.MemoryStream Image { get; set; }
        public int Order { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// These three values, the link, its tool tip and its icon address, are the IInfoLinkEntity
        /// side of the image.
        /// </summary>
        public string InfoLinkURL { get; set; }
        public string InfoLinkToolTipMessage { get; set; }
        public string InfoLinkIconURL { get; set; }
        public string DisplayName { get; set; }
    }
}
