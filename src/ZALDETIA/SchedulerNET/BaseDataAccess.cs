using System;
using System.Data;
using System.Data.SqlClient;
using ZALDETIA.InventoryManager;
using ZALDETIA.User;

namespace ZALDETIA.SchedulerNET
{
    /// <summary>
    /// The scheduler's data access over its SQL Server (FENMERO) database. Each update runs the
    /// stored procedure named after the method, with the arguments as parameters.
    /// </summary>
    public partial class BaseDataAccess
    {
        public BaseDataAccess(SchedulerConfiguration oConfig)
        {
            SchedulerConfiguration = oConfig;
        }

        public SchedulerConfiguration SchedulerConfiguration { get; private set; }

        /// <summary>
        /// A new open connection to the scheduler database; the caller disposes it.
        /// </summary>
        public SqlConnection GetFENMEROConn()
        {
            SqlConnection oConn = new SqlConnection(SchedulerConfiguration.FENMEROConnectionString);
            oConn.Open();
            return oConn;
        }

        /// <summary>
        /// The date Days days and Hours hours before Date; DateTime.MinValue when Date is unset or
        /// the result falls outside the calendar.
        /// </summary>
        public DateTime SafeSubtractDate(DateTime Date, int Days, int Hours)
        {
            if (Date == DateTime.MinValue)
                return DateTime.MinValue;
            try
            {
                return Date.AddDays(-Days).AddHours(-Hours);
            }
            catch (ArgumentOutOfRangeException)
            {
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Whether the user holds the right named Setting.
        /// </summary>
        public static bool GetUserSecurity(clsUser User, string Setting)
        {
            return User != null && User.ValidateSecurity(Setting);
        }

        /// <summary>
        /// Points the requisition's part line for this item at the quote line it was ordered on.
        /// </summary>
        public void UpdateInternalRequisitionPartLineItemID(string IRNumber, InventoryItem Item, Guid LineItemID, Guid LineItemMasterID, SqlConnection Conn)
        {
            using (SqlCommand oCmd = NewProcedure("UpdateInternalRequisitionPartLineItemID", Conn))
            {
                oCmd.Parameters.AddWithValue("@IRNumber", IRNumber);
                oCmd.Parameters.AddWithValue("@ItemID", Item.ItemID);
                oCmd.Parameters.AddWithValue("@LineItemID", LineItemID);
                oCmd.Parameters.AddWithValue("@LineItemMasterID", LineItemMasterID);
                oCmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Changes an item's quantities at a branch and records the change in the inventory
        /// ledger, against the documents given (null where none).
        /// </summary>
        public void UpdateItemLocationAndInventoryTransaction(int ItemID, int BranchID, double QtyOnHand, double QtyOnOrdered,
            double Committed, double WIP, double Scrap, double Adjustment, double LedgerQuantity, string Reason,
            int? PurchaseOrderID, int? PurchaseOrderPartID, int? ReceivingID, int? ShipmentID,
            Guid? LineItemID, Guid? LineItemMasterID, int? AssemblySequenceID, int? PartSequenceID,
            int? WorkOrderID, int? BatchID, Guid UserID, string LotNumber,
            InventoryTransactionDocType DocType, TransactionSources Source, SqlConnection Conn,
            int? PurcOrderPartRecID, int? InternalRequisitionID, UpdateSubLocationInfo SubLocation)
        {
            using (SqlCommand oCmd = NewProcedure("UpdateItemLocationAndInventoryTransaction", Conn))
            {
                oCmd.Parameters.AddWithValue("@ItemID", ItemID);
                oCmd.Parameters.AddWithValue("@BranchID", BranchID);
                oCmd.Parameters.AddWithValue("@QtyOnHand", QtyOnHand);
                oCmd.Parameters.AddWithValue("@QtyOnOrdered", QtyOnOrdered);
                oCmd.Parameters.AddWithValue("@Committed", Committed);
                oCmd.Parameters.AddWithValue("@WIP", WIP);
                oCmd.Parameters.AddWithValue("@Scrap", Scrap);
                oCmd.Parameters.AddWithValue("@Adjustment", Adjustment);
                oCmd.Parameters.AddWithValue("@LedgerQuantity", LedgerQuantity);
                oCmd.Parameters.AddWithValue("@Reason", (object)Reason ?? DBNull.Value);
                oCmd.Parameters.AddWithValue("@PurchaseOrderID", (object)PurchaseOrderID ?? DBNull.Value);
                oCmd.Parameters.AddWithValue("@PurchaseOrderPartID", (object)PurchaseOrderPartID ?? DBNull.Value);
                oCmd.Parameters.AddWithValue("@ReceivingID", (object)ReceivingID ?? DBNull.Value);
                oCmd.Parameters.AddWithValue("@ShipmentID", (object)ShipmentID ?? DBNull.Value);
                oCmd.Parameters.AddWithValue("@LineItemID", (object)LineItemID ?? DBNull.Value);
                oCmd.Parameters.AddWithValue("@LineItemMasterID", (object)LineItemMasterID ?? DBNull.Value);
                oCmd.Parameters.AddWithValue("@AssemblySequenceID", (object)AssemblySequenceID ?? DBNull.Value);
                oCmd.Parameters.AddWithValue("@PartSequenceID", (object)PartSequenceID ?? DBNull.Value);
                oCmd.Parameters.AddWithValue("@WorkOrderID", (object)WorkOrderID ?? DBNull.Value);
                oCmd.Parameters.AddWithValue("@BatchID", (object)BatchID ?? DBNull.Value);
                oCmd.Parameters.AddWithValue("@UserID", UserID);
                oCmd.Parameters.AddWithValue("@LotNumber", (object)LotNumber ?? DBNull.Value);
                oCmd.Parameters.AddWithValue("@DocType", (int)DocType);
                oCmd.Parameters.AddWithValue("@Source", (int)Source);
                oCmd.Parameters.AddWithValue("@PurcOrderPartRecID", (object)PurcOrderPartRecID ?? DBNull.Value);
                oCmd.Parameters.AddWithValue("@InternalRequisitionID", (object)InternalRequisitionID ?? DBNull.Value);
                oCmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Sets the quote (a string Guid) to pending.
        /// </summary>
        public void UpdateQuoteStatusToPending(string QuoteID, SqlConnection Conn)
        {
            using (SqlCommand oCmd = NewProcedure("UpdateQuoteStatusToPending", Conn))
            {
                oCmd.Parameters.AddWithValue("@QuoteID", new Guid(QuoteID));
                oCmd.ExecuteNonQuery();
            }
        }

        private SqlCommand NewProcedure(string Name, SqlConnection Conn)
        {
            SqlCommand oCmd = new SqlCommand(Name, Conn);
            oCmd.CommandType = CommandType.StoredProcedure;
            oCmd.CommandTimeout = SchedulerConfiguration.CommandTimeOut;
            return oCmd;
        }
    }
}
