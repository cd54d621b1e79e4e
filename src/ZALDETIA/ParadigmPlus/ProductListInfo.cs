// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>A product list.</summary>
    [Serializable]
    public class ProductListInfo
    {
        /// <summary>
        /// Holds data only: no member checks or links its values, so BrandId, ID and the names are
        /// kept exactly as given.
        /// </summary>
        public int BrandId { get; set; }
        public int ID { get; set; }
        public string BackendName { get; set; }
        public string DisplayName { get; set; }
        /// <summary>
        /// Only stored here; nothing in this class applies the chosen merge method.
        /// </summary>
        public ProductListTileMergeMethods TileMergeMethod { get; set; }
        public string Description { get; set; }
        public string ImageLocation { get; set; }
        public string ConfiguratorImagesRelativePath { get; set; }
        public int DisplayOrder { get; set; }
        public string GroupName { get; set; }
    }
}
