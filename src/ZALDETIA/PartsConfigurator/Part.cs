/*
 * Holds one catalogue part as plain settable properties. The parts database ID is fixed when the
 * part is created. Number and description start as empty strings and the parent node list starts
 * empty, so sorting and listing code can use them before they are filled. The other strings start
 * null. Each date stays DateTime.MinValue until it is set.
 */
using System;
using System.Collections.Generic;

namespace ZALDETIA.PartsConfigurator
{
    /// <summary>
    /// A part of the parts catalogue (one row of Parts with its brand, catalog, product and
    /// style/shape names), from the parts database AdditionalDatabaseID (0 = the main one).
    /// </summary>
    public class Part
    {
        /// <summary>
        /// The database ID can only be given here, so a part cannot move to another parts database
        /// after it is made.
        /// </summary>
        public Part(int AdditionalDatabaseID)
        {
            this.AdditionalDatabaseID = AdditionalDatabaseID;
            PartNumber = "";
            Description = "";
            ParentTreeNodes = new List<PartTreeNode>();
        }

        public int AdditionalDatabaseID { get; private set; }
        public int PartID { get; set; }
        public string PartNumber { get; set; }
        public string Description { get; set; }
        public string Brand { get; set; }
        public string Catalog { get; set; }
        public string Product { get; set; }
        public string StyleShape { get; set; }
        public int BrandID { get; set; }
        public int CatalogID { get; set; }
        public int ProductID { get; set; }
        public int StyleShapeID { get; set; }
        /// <summary>
        /// The brand ID that IDataAccess.GetAdditionalDataBaseID maps to its vendor's parts
        /// database.
        /// </summary>
        public int PKBrandID { get; set; }
        public int TokenID { get; set; }
        public string UnitOfMeasure { get; set; }
        public string CutLengthUnitOfMeasure { get; set; }
        public PartUnitOfMeasureSource PricingUnitOfMeasureSource { get; set; }
        public float ListPricePerUnit { get; set; }
        public float ListPriceAdder { get; set; }
        public float StockLength { get; set; }
        public int LeadTime { get; set; }
        /// <summary>
        /// These three dates keep DateTime.MinValue when no value is set, so a check must tell that
        /// apart from a real date.
        /// </summary>
        public DateTime AvailableDate { get; set; }
        public DateTime EndManufactureDate { get; set; }
        public DateTime ObsoleteDate { get; set; }
        public bool AllowsCutLength { get; set; }
        public bool AllowsFractionalQuantity { get; set; }
        public bool Configurable { get; set; }
        public string ImageFileNameSVG { get; set; }
        public string ImageFileNamePNG { get; set; }
        public string StockUnitDXFImage { get; set; }
        public string StockUnitPPXName { get; set; }
        public string DiscountName { get; set; }
        public string DiscountCodeName { get; set; }
        public string ReplacementItemMasterCode { get; set; }
        public string IntegrationID { get; set; }
        /// <summary>
        /// Stock or non-stock for a client; it starts as NonStockPart, the enum's zero value.
        /// </summary>
        public PartType PartType { get; set; }

        /// <summary>The tree nodes above the part, root first.</summary>
        public List<PartTreeNode> ParentTreeNodes { get; set; }
    }
}
