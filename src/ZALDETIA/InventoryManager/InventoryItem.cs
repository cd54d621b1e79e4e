/*
 * A plain data holder for one inventory item master, with no logic of its own: other code fills
 * and reads the properties. The constructor makes every text field an empty string and both lists
 * empty, so callers can read text or append locations and vendor parts without null checks.
 * Integer codes such as ItemType, CostMethod, InventoryMethod and LotStockDepletionType are kept
 * as raw numbers and are not mapped or checked here.
 */
using System;
using System.Collections.Generic;

namespace ZALDETIA.InventoryManager
{
    /// <summary>
    /// An item master of the inventory: its fields, its stock at each location (ItemLocations),
    /// its vendors' parts (VendorParts) and, on a requisition, the quantity ordered. Unset dates are
    /// DateTime.MinValue; an unset temporary cost is decimal.MinValue.
    /// </summary>
    public class InventoryItem
    {
        /// <summary>
        /// Numbers and flags keep their defaults of zero and false; only the text fields, the
        /// temporary cost and the two lists get explicit starting values.
        /// </summary>
        public InventoryItem()
        {
            GroupName = "";
            Code = "";
            Category = "";
            Description = "";
            PurchaseDescription1 = "";
            PurchaseDescription2 = "";
            ItemMasterDescription = "";
            BinLocation = "";
            OwnerName = "";
            MultilevelBOM = "";
            UnitOfStock = "";
            ExtraField1 = "";
            ExtraField2 = "";
            Planner = "";
            UnitOfResell = "";
            UnitOfPurchase = "";
            Class = "";
            // Starting at decimal.MinValue rather than zero means a real temporary cost of 0 stays
            // distinct from no cost, so readers must test against decimal.MinValue, not against
            // zero.
            CostingNoLotTemporaryCost = decimal.MinValue;
            // The lists are created here, but the public setters can replace them, even with null,
            // so code that assigns them takes over the empty-list guarantee.
            ItemLocations = new List<ItemLocation>();
            VendorParts = new List<VendorPart>();
        }

        public int ItemID { get; set; }
        public string GroupName { get; set; }
        public string Code { get; set; }
        public string Category { get; set; }
        public string Description { get; set; }
        public string PurchaseDescription1 { get; set; }
        public string PurchaseDescription2 { get; set; }
        public string ItemMasterDescription { get; set; }
        public int ItemType { get; set; }
        public string BinLocation { get; set; }
        /// <summary>
        /// Cost is a decimal while quantities, weights and conversion factors are doubles, so
        /// mixing them in arithmetic needs an explicit conversion.
        /// </summary>
        public decimal Cost { get; set; }
        public int CostMethod { get; set; }
        public bool Resell { get; set; }
        public decimal ResellPrice { get; set; }
        public int ResellLeadTime { get; set; }
        public bool AllowDecimalInResellQty { get; set; }
        public bool Manufactured { get; set; }
        public bool Purchase { get; set; }
        public bool SpecialOrder { get; set; }
        public int InventoryMethod { get; set; }
        public bool Perpetual { get; set; }
        public bool HasOwner { get; set; }
        public string OwnerName { get; set; }
        public string MultilevelBOM { get; set; }
        public int PurchaseLeadTime { get; set; }
        public string UnitOfStock { get; set; }
        public double WasteFactor { get; set; }
        public double Weight { get; set; }
        public string ExtraField1 { get; set; }
        public string ExtraField2 { get; set; }
        public string Planner { get; set; }
        public double QtyBelowReorderPoint { get; set; }
        public string UnitOfResell { get; set; }
        public double RUOMConversionFactor { get; set; }
        public string UnitOfPurchase { get; set; }
        public double PUOMConversionFactor { get; set; }
        public double Length { get; set; }
        public double Volume { get; set; }
        public string Class { get; set; }
        public bool Taxable { get; set; }
        public DateTime SuggestedOrderDate { get; set; }
        public int BoneyardUnitConfigurationHashesID { get; set; }
        public bool Boneyard { get; set; }
        public int LotStockDepletionType { get; set; }
        public DateTime ObsoleteDate { get; set; }
        public int ReplacementItemMasterID { get; set; }
        public DateTime CostingCutoffDate { get; set; }
        public decimal CostingNoLotTemporaryCost { get; set; }
        public List<ItemLocation> ItemLocations { get; set; }
        public List<VendorPart> VendorParts { get; set; }

        /// <summary>
        /// The quantity asked for on an internal requisition.
        /// </summary>
        public double OrderedQuantity { get; set; }
    }
}
