/*
 * Records one purchase-order status change. The constructor stamps the local scan time and fixes
 * the user, the machine, and the old and new PurchasedPartStatusEnum, none of which can change
 * afterward. The caller fills the remaining nullable properties as needed. These pair Old and New
 * values for location and quantities, and add text fields for lot, landed cost and vendor discount
 * changes and for an exception stack trace.
 */
using System;
using ZALDETIA.CommonLibrary.Scheduling;

namespace ZALDETIA.CommonLibrary.Purchasing
{
    public class HistoricalPurchaseOrderData
    {
        /// <summary>
        /// Stays null until a caller assigns it; nothing here sets it.
        /// </summary>
        public int? PurchaseOrderHistoryId { get; set; }

        public DateTime ScanDate { get; private set; }

        /// <summary>
        /// User that pushed the new PO status 
        /// </summary>
        public Guid UserId { get; private set; }

        /// <summary>
        /// Machine used when the status was updated
        /// </summary>
        public Guid MachineId { get; private set; }

        /// <summary>
        /// Old PO status 
        /// </summary>
        public PurchasedPartStatusEnum OldStatus { get; private set; }

        /// <summary>
        /// New PO status
        /// </summary>
        public PurchasedPartStatusEnum NewStatus { get; private set; }

        public int? ItemMasterId { get; set; }

        public int? OldItemLocationId { get; set; }

        public int? NewItemLocationId { get; set; }

        /// <summary>
        /// Each Old/New pair holds a value before and after the change, and null means that value
        /// was not filled in for this record.
        /// </summary>
        public double? OldReceivedQuantity { get; set; }

        public double? NewReceivedQuantity { get; set; }

        public double? OldOnHandQuantity { get; set; }

        public double? NewOnHandQuantity { get; set; }

        public double? OldAvailableQuantity { get; set; }

        public double? NewAvailableQuantity { get; set; }

        public double? OldOrderedQuantity { get; set; }

        public double? NewOrderedQuantity { get; set; }

        public int? LotId { get; set; }

        public string LotUpdate { get; set; }

        public int? LandedCostId { get; set; }

        public string LandedCostFieldUpdates { get; set; }

        public int? VendorDiscountId { get; set; }

        public string VendorDiscountFieldUpdates { get; set; }

        public string ExceptionStackTrace { get; set; }

        public HistoricalPurchaseOrderData(
            Guid userId,
            Guid machineId,
            PurchasedPartStatusEnum previousStatus,
            PurchasedPartStatusEnum newStatus)
        {
            ScanDate = DateTime.Now;
            UserId = userId;
            MachineId = machineId;
            OldStatus = previousStatus;
            NewStatus = newStatus;
        }
    }
}
