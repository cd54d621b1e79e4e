// The quote's parts that this piece's own SQL stores beside the quote and line item master rows of
// ARemoteDataAccessSQL.Quotes.cs: its attachments (SaveQuoteAttachments, LoadQuoteAttachments),
// discounts (LoadQuoteDiscounts) and project (LoadProjectData), and each line's taxes, notes,
// drawing image and special-order unit (the LineItems* savers), the last read back on load.
using System;
using System.Data;
using System.Data.SqlClient;
using System.Transactions;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.RemoteDataAccessSQL
{
    public partial class RemoteDataAccessSQL
    {
        /// <summary>The quote's row, then its attachments (their data read on demand), discounts and project.</summary>
        public override bool LoadQuote(ref clsQuotation oQuote)
        {
            // When the base load fails, this returns false at once, and no discounts, attachments
            // or project are read.
            if (!base.LoadQuote(ref oQuote))
                return false;
            // A single connection serves the three loads below.
            using (SqlConnection connection = GetSqlConnection())
            {
                // The discounts are replaced as a whole by what is read now.
                oQuote.QuoteDiscounts = LoadQuoteDiscounts(oQuote.QuotationID, connection);
                // Cleared first, so entries present before this load do not remain beside the ones
                // read now.
                oQuote.QuoteAttachments.Clear();
                LoadQuoteAttachments(oQuote, connection, null);
                LoadProjectData(oQuote, connection, false);
            }
            return true;
        }

        /// <summary>The quote with its line item masters, then each line's parts and the quote's attachments, on the same connection and scope.</summary>
        protected override void SaveQuote(clsQuotation Quote, HistoryAction? OverrideHistoryAction, out Guid QuoteHistoryID, out bool WasLikelyFirstSave, out DateTime QuoteLastModified, SqlConnection Connection)
        {
            // The base save runs first, so the quote and master rows exist and QuoteLastModified
            // is set before each line's parts are written with that same time. Everything uses the
            // caller's connection, so it all takes part in whatever transaction the caller holds.
            base.SaveQuote(Quote, OverrideHistoryAction, out QuoteHistoryID, out WasLikelyFirstSave, out QuoteLastModified, Connection);
            foreach (clsLineItemMaster oLIM in Quote.LineItemMasters)
            {
                SaveLineItemParts(oLIM, Connection, QuoteLastModified);
            }
            SaveQuoteAttachments(Quote, Connection);
        }

        /// <summary>The master and its lines, then each line's parts, together.</summary>
        public override bool AddSmartLineItemMaster(Guid QuoteID, clsLineItemMaster oIM, Guid quoteHistoryID)
        {
            // The base add and the part saves share one ambient transaction. A connection opened
            // inside the scope enlists in it, and an exception before Complete rolls back both
            // steps together.
            using (TransactionScope scope = new TransactionScope())
            {
                base.AddSmartLineItemMaster(QuoteID, oIM, quoteHistoryID);
                using (SqlConnection connection = GetSqlConnection())
                {
                    // No quote save supplies a modification time here, so the parts are stamped
                    // with the server's time.
                    SaveLineItemParts(oIM, connection, GetServerTime());
                }
                // Complete must come after every write; disposing the scope without it rolls the
                // whole add back.
                scope.Complete();
            }
            return true;
        }

        public override bool LoadLineItemMaster(ref clsLineItemMaster oLIM)
        {
            if (!base.LoadLineItemMaster(ref oLIM))
                return false;
            using (SqlConnection connection = GetSqlConnection())
            {
                LoadLineItemParts(oLIM, connection);
            }
            return true;
        }

        public override LineItemMasterList GetAllLineItemMasters(Guid QuoteID)
        {
            // One connection is reused for every master, with one query per master to read its
            // lines' parts.
            LineItemMasterList masters = base.GetAllLineItemMasters(QuoteID);
            using (SqlConnection connection = GetSqlConnection())
            {
                foreach (clsLineItemMaster oLIM in masters)
                {
                    LoadLineItemParts(oLIM, connection);
                }
            }
            return masters;
        }

        /// <summary>Each line's taxes, notes, drawing image and special-order unit, each removed when the line has none.</summary>
        private void SaveLineItemParts(clsLineItemMaster oLIM, SqlConnection Connection, DateTime QuoteLastModified)
        {
            // Taxes are always saved. Notes, drawing image and special-order unit are each saved
            // when present and deleted when absent, so the store mirrors the line: for example, a
            // line whose notes were cleared has its notes row removed.
            foreach (clsLineItem oLI in oLIM.GetAllLineItems())
            {
                SaveLineItemsTaxes(oLI, Connection);
                if (!string.IsNullOrEmpty(oLI.LINotes))
                    SaveLineItemsNotes(oLI.LINotes, oLI.LineItemID, Connection);
                else
                    DeleteLineItemsNotes(oLI.LineItemID, Connection);
                if (oLI.GetImage() != null)
                    SaveLineItemsUnitDrawingImage(oLI, Connection, oLI.LineItemID, QuoteLastModified);
                else
                    DeleteLineItemsUnitDrawingImage(oLI.LineItemID, Connection);
                // A line that is no longer special order loses its unit row, which the loader then
                // finds missing.
                if (oLI.SpecialOrderUnit)
                    SaveLineItemsSpecialOrderUnit(oLI, Connection, oLI.LineItemID);
                else
                    DeleteLineItemsSpecialOrderUnit(oLI.LineItemID, Connection);
            }
        }

        /// <summary>
        /// DBNull becomes null. Any other value must be a byte array, or the cast throws, and it is
        /// decompressed with Zip.UnZipData.
        /// </summary>
        private static string UnZip(object Value)
        {
            return Value == DBNull.Value ? null : Zip.UnZipData((byte[])Value);
        }

        /// <summary>
        /// A NULL date reads as DateTime.MinValue, the same value the line gets when no date was
        /// set.
        /// </summary>
        private static DateTime DateOrMin(object Value)
        {
            return Value == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(Value);
        }

        /// <summary>
        /// NULL and 0 give false; any other integer, such as 1 or 2, gives true.
        /// </summary>
        private static bool Flag(object Value)
        {
            return Value != DBNull.Value && Convert.ToInt32(Value) != 0;
        }

        /// <summary>
        /// Each line's special-order status (LineItems) and special-order unit, as
        /// SaveLineItemsSpecialOrderUnit stores it.
        /// </summary>
        private void LoadLineItemParts(clsLineItemMaster oLIM, SqlConnection Connection)
        {
            // The LEFT JOIN returns every line of the master even without a unit row, and then the
            // S columns are NULL. The line's ID and the unit's ID are aliased separately because
            // S.* carries a LineItemID column of its own.
            using (SqlCommand command = CreateCommand(Connection, "SELECT L.LineItemID AS ID, L.SpecialOrderStatus AS LineSpecialOrderStatus, S.LineItemID AS UnitLineItemID, S.* FROM LineItems L " +
                "LEFT JOIN LineItemsSpecialOrderUnit S ON S.LineItemID = L.LineItemID WHERE L.LineItemMasterID = @LineItemMasterID", CommandType.Text))
            {
                command.Parameters.AddWithValue("@LineItemMasterID", oLIM.LineItemMasterID);
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Rows for lines that the in-memory master does not hold are skipped.
                        clsLineItem oLI = oLIM.GetLineItem((Guid)reader["ID"]);
                        if (oLI == null)
                            continue;
                        // The status is read whether or not a unit row exists; a NULL status
                        // leaves the line's current value.
                        if (reader["LineSpecialOrderStatus"] != DBNull.Value)
                            oLI.specialOrderStatus = (SpecialOrderStatus)Convert.ToInt32(reader["LineSpecialOrderStatus"]);
                        // A NULL unit ID means no unit row was joined, so every special-order
                        // field keeps the value it had before this load.
                        if (reader["UnitLineItemID"] == DBNull.Value)
                            continue;
                        oLI.SpecialOrderChangesDocument = UnZip(reader["SpecialOrderChangesDocumentComp"]);
                        oLI.SpecialOrderChangesInternalNotes = UnZip(reader["SpecialOrderChangesInternalNotesComp"]);
                        oLI.SpecialOrderApproval = Flag(reader["SpecialOrderApproval"]);
                        oLI.SpecialOrderExpireDate = DateOrMin(reader["SpecialOrderExpireDate"]);
                        oLI.SpecialOrderCanCopy = Flag(reader["SpecialOrderCanCopy"]);
                        oLI.SpecialOrderIntegrationData = UnZip(reader["SpecialOrderIntegrationDataComp"]);
                        // The drawing and attachment columns are taken as raw bytes without
                        // decompression; "as" turns a NULL into null.
                        oLI.SpecialUnitDrawingNative = reader["SpecialUnitDrawingComp"] as byte[];
                        oLI.SpecialOrderBOM = UnZip(reader["SpecialOrderBOMComp"]);
                        oLI.SpecialOrderRouting = UnZip(reader["SpecialOrderRoutingComp"]);
                        oLI.SpecialOrderApprovalDate = DateOrMin(reader["SpecialOrderApprovalDate"]);
                        oLI.SpecialUnitPricingSet = Flag(reader["SpecialUnitPricingSet"]);
                        oLI.SpecialOrderEmailSent = DateOrMin(reader["SpecialOrderEmailSent"]);
                        oLI.SpecialOrderOpened = Flag(reader["SpecialOrderOpened"]);
                        // This column also goes through UnZip, so it must hold compressed bytes
                        // even though its name has no Comp suffix.
                        oLI.SpecialOrderChangesNotApproved = UnZip(reader["SpecialOrderChangesNotApproved"]);
                        oLI.SpecialUnitDrawingSet = Flag(reader["SpecialUnitDrawingSet"]);
                        oLI.SpecialOrderAttachementFileName = reader["SpecialOrderAttachmentFileName"] as string;
                        oLI.SpecialOrderAttachmentData = reader["SpecialOrderAttachmentData"] as byte[];
                        oLI.SpecialOrderDate = DateOrMin(reader["SpecialOrderDate"]);
                        // A NULL work status becomes enum value 0; the integer columns below
                        // likewise read NULL as 0.
                        oLI.SpecialOrderWorkStatus = (SpecialOrderWorkStatuses)(reader["SpecialOrderWorkStatus"] == DBNull.Value ? 0 : Convert.ToInt32(reader["SpecialOrderWorkStatus"]));
                        oLI.SpecialOrderSchedulingType = reader["SpecialOrderSchedulingType"] == DBNull.Value ? 0 : Convert.ToInt32(reader["SpecialOrderSchedulingType"]);
                        oLI.SpecialOrderQuantityReapproval = Flag(reader["SpecialOrderQuantityReapproval"]);
                        oLI.SpecialOrderExtraFieldsXml = UnZip(reader["SpecialOrderExtraFieldsXmlComp"]);
                        oLI.SpecialOrderProcessComplete = Flag(reader["SpecialOrderProcessComplete"]);
                        oLI.SpecialOrderStatusIDOriginal = reader["SpecialOrderStatusIDOriginal"] == DBNull.Value ? 0 : Convert.ToInt32(reader["SpecialOrderStatusIDOriginal"]);
                        oLI.SpecialOrderCustomField1 = reader["SpecialOrderCustomField1"] as string;
                        oLI.SpecialOrderCustomField2 = reader["SpecialOrderCustomField2"] as string;
                        oLI.SpecialOrderStatusID = reader["SpecialOrderStatusID"] == DBNull.Value ? 0 : Convert.ToInt32(reader["SpecialOrderStatusID"]);
                        oLI.OnceSpecialOrderApproved = Flag(reader["OnceSpecialOrderApproved"]);
                        oLI.SpecialOrderGlass = Flag(reader["SpecialOrderGlass"]);
                    }
                }
            }
        }
    }
}
