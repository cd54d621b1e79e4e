using System.Collections;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary.Purchasing;

namespace ZALDETIA.SchedulerNET
{
    /// <summary>
    /// What the purchase order editor is to show: an existing order (PurchaseOrderID) or a new one
    /// for the purchased part groups and inventory items given.
    /// </summary>
    public class DisplayPurchaseOrderEventInfo
    {
        public DisplayPurchaseOrderEventInfo(int PurchaseOrderID, bool FromInventory, bool ReadOnly, object Vendor, object Branch,
            List<PurchasedPartsGroup> PurchasedPartsGroups, ArrayList InventoryItems)
        {
            this.PurchaseOrderID = PurchaseOrderID;
            this.FromInventory = FromInventory;
            this.ReadOnly = ReadOnly;
            this.Vendor = Vendor;
            this.Branch = Branch;
            this.PurchasedPartsGroups = PurchasedPartsGroups;
            this.InventoryItems = InventoryItems;
        }

        public int PurchaseOrderID { get; private set; }
        public bool FromInventory { get; private set; }
        public bool ReadOnly { get; private set; }
        public object Vendor { get; private set; }
        public object Branch { get; private set; }
        public List<PurchasedPartsGroup> PurchasedPartsGroups { get; private set; }
        public ArrayList InventoryItems { get; private set; }
    }
}
