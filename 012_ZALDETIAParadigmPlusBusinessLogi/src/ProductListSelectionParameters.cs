// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Collections;
using ZALDETIA.CommonLibrary;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.ParadigmPlus.Data;

namespace ZALDETIA.ParadigmPlus.BusinessLogic
{
    /// <summary>Selections of a product list.</summary>
    public class ProductListSelectionParameters
    {

        public bool IsMissingRequiredData { get; set; }
        public int ProductListTileBrandID { get; set; }
        public string ProductListBackendName { get; set; }
        public string ProductListTileBackendName { get; set; }
        public System.Collections.Generic.IReadOnlyList<ZALDETIA.ParadigmPlus.BusinessLogic.ProductListSelectedAnswer> SelectedAnswers { get; set; }
        public string ProductListSearchText { get; set; }
        public string ProductListTileDisplayName { get; set; }

        public void GetBinarySerialization(ZALDETIA.ParadigmPlus.WebCommon.SerializationWriter writer)
        {
            writer.WriteOptimized(ProductListBackendName ?? string.Empty);
            writer.WriteOptimized(ProductListTileBackendName ?? string.Empty);
        }

        public void LoadBinarySerialization(ZALDETIA.ParadigmPlus.WebCommon.SerializationReader reader)
        {
            ProductListBackendName = reader.ReadOptimizedString();
            ProductListTileBackendName = reader.ReadOptimizedString();
        }
    }
}
