/*
 * Builds an ordered quotation from a list of inventory items for an internal requisition, and
 * separately renders one item master as an XML string. On the quote path, the quote header is
 * stored first; then each item gets its own line-item master with a single line item. Each line
 * item is linked back to its requisition part, and an inventory transaction is logged with the
 * ordered quantity as the adjustment. Finally the quote is locked and set to pending, with all
 * per-item updates and the status change sharing one SQL connection. On the XML path, one
 * XmlWriter is passed through helper methods, and each helper opens and closes its own elements,
 * so they must run between the start and end of the ItemMaster element.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Xml;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.SchedulerNET;

namespace ZALDETIA.InventoryManager.CommonLibrary
{
    /// <summary>
    /// Holds only static methods and no state, so calls do not depend on each other.
    /// </summary>
    public class InventoryBusinessLogic
    {
        #region Public Methods

        /// <summary>
        /// Returns the new quotation ID. The item list must not be null, and the scheduler
        /// configuration's client, configurator and configurator version values must format as GUID
        /// strings, because new Guid(string) throws FormatException otherwise. With an empty list,
        /// the quote is still stored, locked and set to pending, but it has no line items.
        /// </summary>
        public static System.Guid CreateQuoteTransaction(BaseDataAccess oDataAccess, clsApplicationObject oAppObject, List<InventoryItem> oArrayList, string IRNumber, DateTime dtPlanCompletionDate, int branchID, int internalRequisitionID)
        {
            // These configuration values are turned into strings here and parsed back into Guid
            // values when the quote and each line-item master are filled in.
            string ClientID = oDataAccess.SchedulerConfiguration.ClientID.ToString();
            string ConfiguratorID = oDataAccess.SchedulerConfiguration.ConfiguratorID.ToString();
            string ConfiguratorVersion = oDataAccess.SchedulerConfiguration.ConfiguratorVersion.ToString();
            int pkVersion = oDataAccess.SchedulerConfiguration.PKVersion;

            clsQuotation oQuotation = new clsQuotation();
            clsQuoteHeader oQuoteHeader = new clsQuoteHeader();
            oQuoteHeader.QuoteHeaderXML = "";
            // This ID keys every later call: adding line-item masters, locking, the pending status
            // update, and the return value.
            Guid QuotationID = Guid.NewGuid();
            oQuotation.QuotationID = QuotationID;

            // Formatting as a short date and parsing it back drops the time of day, so these dates
            // are today at midnight and the expiration is tomorrow at midnight. Both steps use the
            // current culture.
            oQuotation.CreationDate = DateTime.Parse(DateTime.Now.ToShortDateString());
            oQuotation.OrderDate = DateTime.Parse(DateTime.Now.ToShortDateString());
            oQuotation.ExpirationDate = DateTime.Parse(DateTime.Now.AddDays(1).ToShortDateString());
            oQuotation.DateRequested = DateTime.Parse(DateTime.Now.ToShortDateString());

            // Stamps the quote with the current user's machine and user IDs.
            PersonalInfoTag pitLocal = new PersonalInfoTag();
            pitLocal.gMachineID = oAppObject.User.MachineID;
            pitLocal.gUserID = oAppObject.User.UserID;
            oQuotation.PIT = pitLocal;

            oQuotation.QuotationName = "InternalReq";
            oQuotation.QuoteHeader = oQuoteHeader;
            oQuotation.UserQuoteNumber = IRNumber;
            oQuotation.DealerPONumber = IRNumber;
            // The quote starts as Ordered and is switched to pending only after all line items are
            // written.
            oQuotation.Status = QuoteStatus.Ordered;
            oQuotation.ClientID = new System.Guid(ClientID);            

            ArrayList oExtraFields = new System.Collections.ArrayList();
            oQuotation.ExtraFields = oExtraFields;

            oQuotation.ProjectName = "InternalRequisition";
            // Creates the remote SQL access on first use, because every quote and line-item call
            // below goes through it.
            if (oAppObject.RemoteDataAccessSQL == null)
            {
                oAppObject.CreateRemoteDataAccessSQL(true);
            }

            // SafeSubtractDate derives the ship date from the plan completion date and the
            // configured buffer days. A result of DateTime.MinValue is treated as no ship date, so
            // ShipDate stays unset on the quote and on every line item.
            DateTime shipDate = oDataAccess.SafeSubtractDate(dtPlanCompletionDate, -1 * oDataAccess.SchedulerConfiguration.ShipDateBufferDays, 0);
            if (shipDate != DateTime.MinValue)
            {
                oQuotation.ShipDate = shipDate;
            }

            // The quote must exist before line-item masters are added under its QuotationID.
            oAppObject.RemoteDataAccessSQL.AddQuote(oQuotation);

            // Line numbers go up in steps of 100 in list order: 100, 200, 300 and so on.
            int n = 1;

            // The one connection is passed to every requisition and inventory update and to the
            // final status change, and it is disposed when the using block ends.
            using (SqlConnection conn = oDataAccess.GetFENMEROConn())
            {
	            for (int i = 0; i < oArrayList.Count; i++)
	            {
	                InventoryItem oInventoryItem = oArrayList[i];
	                clsLineItemMaster oLIM = new clsLineItemMaster();
	                // For example, the third item in the list has n equal to 3 and gets master
	                // number 300.
	                oLIM.Number = n * 100;
	                oLIM.UnitConfiguration = oInventoryItem.MultilevelBOM;
	                oLIM.Description = oInventoryItem.Description;
	                    
	                oLIM.LineItemMasterID = Guid.NewGuid();
	                oLIM.LineItemMasterName = oInventoryItem.Code;
	                // The ordered quantity is converted to float by way of its string form, and
	                // both steps use the current culture. The same value feeds the line item's two
	                // quantities below.
	                oLIM.Quantity = float.Parse(oInventoryItem.OrderedQuantity.ToString());
	                oLIM.ConfiguratorID = new System.Guid(ConfiguratorID);
	                oLIM.ConfiguratorVersion = new System.Guid(ConfiguratorVersion);
	                oLIM.ProductKnowledgeVer = pkVersion;
	                    
	                clsLineItem oLineItem = new clsLineItem();

	                oLineItem.ConfiguratorType = ConfiguratorTypes.Hybrid;
	                oLineItem.Description = oInventoryItem.Description;
	                oLineItem.LineItemID = Guid.NewGuid();
	                oLineItem.LineItemQuantity = float.Parse(oInventoryItem.OrderedQuantity.ToString());
	                oLineItem.Quantity = float.Parse(oInventoryItem.OrderedQuantity.ToString());
	                oLineItem.ProductCode = oInventoryItem.Code;
	                // Each master holds exactly one line item, so the line item's number is always
	                // 1.
	                oLineItem.Number = 1;
	                    
	                if (shipDate != DateTime.MinValue)
	                {
	                    oLineItem.ShipDate = shipDate;
	                }
	                    
	                // Modify the MultilevelBOM so that the LineItemBOMs LineItemID attribute equals the LineItemID of the the line item above (oLineItem.LineItemID)
	                if (oLIM.UnitConfiguration != null && oLIM.UnitConfiguration.Length > 0)
	                {
	                    // The new LineItemID must be assigned before this call and the master
	                    // saved after it, so that the stored BOM points at the line item being
	                    // saved.
	                    oLIM.UnitConfiguration = ReplaceLineItemID(oLIM.UnitConfiguration, oLineItem.LineItemID);
	                }
	                    
	                oLIM.AddLineItem(oLineItem);
	                    
	                // Saves the master together with its single line item under this quote.
	                oAppObject.RemoteDataAccessSQL.AddSmartLineItemMaster(oQuotation.QuotationID, oLIM);
	                
	                n = n + 1;
	                
	                // Records the generated line-item and master IDs against this item's part on
	                // the requisition identified by IRNumber.
	                oDataAccess.UpdateInternalRequisitionPartLineItemID(
	                    IRNumber,
	                    oInventoryItem,
	                    oLineItem.LineItemID,
	                    oLIM.LineItemMasterID,
	                    conn);

                    // Only the adjustment carries a value; every other quantity passed below is
                    // zero. For example, an item ordered at 5 is logged as an adjustment of 5 with
                    // no on-hand, on-order, committed, WIP, scrap or ledger change.
                    double qtyOnHand = 0;
                    double QtyOnOrdered = 0;
                    double committed = 0;
                    double wip = 0;
                    double scrap = 0;
                    double adjustment = oInventoryItem.OrderedQuantity;
                    double ledgerQuantity = 0;
                    

                    // Tags the transaction as a quote document from a quote source, linked to the
                    // new line item and master, the current user and the requisition ID, and runs
                    // it on the shared connection.
                    oDataAccess.UpdateItemLocationAndInventoryTransaction(
	                    oInventoryItem.ItemID,
	                    branchID,
	                    qtyOnHand,
	                    QtyOnOrdered,
	                    committed,
	                    wip,
	                    scrap,
	                    adjustment,
                        ledgerQuantity,
	                    "Ordering internal requisition",
	                    null,
	                    null,
	                    null,
	                    null,
	                    oLineItem.LineItemID,
                        oLIM.LineItemMasterID,
                        null,
	                    null,
	                    null,
	                    null,
	                    oAppObject.User.UserID,
	                    null,
                        InventoryTransactionDocType.Quote,
                        TransactionSources.Quote,
	                    conn,
	                    null, //PurcOrderPartRecID
	                    internalRequisitionID,
	                    null);

	            }
	            
	            // Runs once, after the loop. The quote is locked with an empty GUID as the second
	            // argument, then its status is changed to pending on the same connection.
	            oAppObject.RemoteDataAccessSQL.LockQuoteExclusive(QuotationID, System.Guid.Empty);
	            oDataAccess.UpdateQuoteStatusToPending(QuotationID.ToString(), conn);
	        }
	        
	        return QuotationID;
        }
        
        #endregion

        #region Private Methods

        /// <summary>
        /// Parses the BOM XML, looks for a LineItemBOMs element directly under the root, and sets
        /// the first attribute of its first child to the GUID string. Only that first child
        /// changes, so the line-item ID must be its first attribute. If LineItemBOMs is missing or
        /// empty, the document is returned without changes to its content. Invalid XML makes
        /// LoadXml throw XmlException.
        /// </summary>
        private static string ReplaceLineItemID(string multiLevelBOM, Guid lineItemID)
        {
            XmlDocument oXMLDoc = new XmlDocument();
            oXMLDoc.LoadXml(multiLevelBOM);

            // A relative path without a slash matches only direct children of the root element.
            XmlNode oLineItemBOMs = oXMLDoc.DocumentElement.SelectSingleNode("LineItemBOMs");
            if (oLineItemBOMs != null)
            {
                XmlNode oLineItemBom = oLineItemBOMs.FirstChild;
                if (oLineItemBom != null)
                {
                    oLineItemBom.Attributes[0].Value = lineItemID.ToString();
                }
            }

            // Returns the document serialized again, so formatting can differ from the input even
            // when nothing was replaced.
            return oXMLDoc.OuterXml;
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Writes one ItemMaster element with its scalar fields in a fixed order, followed by
        /// Locations and Vendors. Numbers, dates, booleans and enums are written with ToString, so
        /// booleans come out as True or False and numbers follow the current culture. A null string
        /// field yields an empty element.
        /// </summary>
        public static string GetItemMasterLabelXml(InventoryItem itemMaster, List<SubLocationForItem> sublocations)
        {
            var sb = new StringBuilder();

            // The StringBuilder receives the writer's output, and XmlSettingHelper supplies the
            // writer settings.
            using (XmlWriter writer = XmlWriter.Create(sb, XmlSettingHelper.GetSettings()))
            {
                writer.WriteStartElement("ItemMaster");

                writer.WriteStartElement("Group");
                writer.WriteString(itemMaster.GroupName);
                writer.WriteEndElement();

                writer.WriteStartElement("ItemID");
                writer.WriteString(itemMaster.ItemID.ToString());
                writer.WriteEndElement();

                writer.WriteStartElement("Code");
                writer.WriteString(itemMaster.Code);
                writer.WriteEndElement();

                writer.WriteStartElement("Category");
                writer.WriteString(itemMaster.Category);
                writer.WriteEndElement();

                writer.WriteStartElement("Description");
                writer.WriteString(itemMaster.Description);
                writer.WriteEndElement();

                writer.WriteStartElement("PurchaseDescription1");
                writer.WriteString(itemMaster.PurchaseDescription1);
                writer.WriteEndElement();

                writer.WriteStartElement("PurchaseDescription2");
                writer.WriteString(itemMaster.PurchaseDescription2);
                writer.WriteEndElement();

                writer.WriteStartElement("ItemMasterDescription");
                writer.WriteString(itemMaster.ItemMasterDescription);
                writer.WriteEndElement();

                writer.WriteStartElement("ItemType");
                // Enum values are written by their names.
                writer.WriteString(itemMaster.ItemType.ToString());
                writer.WriteEndElement();

                // This element carries the item's own bin location and is separate from the
                // Locations list written at the end.
                writer.WriteStartElement("Location");
                writer.WriteString(itemMaster.BinLocation);
                writer.WriteEndElement();

                writer.WriteStartElement("Cost");
                writer.WriteString(itemMaster.Cost.ToString());
                writer.WriteEndElement();

                writer.WriteStartElement("CostMethod");
                writer.WriteString(itemMaster.CostMethod.ToString());
                writer.WriteEndElement();

                writer.WriteStartElement("Resell");
                writer.WriteString(itemMaster.Resell.ToString());
                writer.WriteEndElement();

                writer.WriteStartElement("ResellPrice");
                writer.WriteString(itemMaster.ResellPrice.ToString());
                writer.WriteEndElement();

                writer.WriteStartElement("ResellLeadTime");
                writer.WriteString(itemMaster.ResellLeadTime.ToString());
                writer.WriteEndElement();

                writer.WriteStartElement("AllowDecimal");
                writer.WriteString(itemMaster.AllowDecimalInResellQty.ToString());
                writer.WriteEndElement();

                writer.WriteStartElement("Manufactured");
                writer.WriteString(itemMaster.Manufactured.ToString());
                writer.WriteEndElement();

                writer.WriteStartElement("Purchased");
                writer.WriteString(itemMaster.Purchase.ToString());
                writer.WriteEndElement();

                writer.WriteStartElement("SpecialOrder");
                writer.WriteString(itemMaster.SpecialOrder.ToString());
                writer.WriteEndElement();

                writer.WriteStartElement("InventoryMethod");
                writer.WriteString(itemMaster.InventoryMethod.ToString());
                writer.WriteEndElement();

                writer.WriteStartElement("Perpetual");
                writer.WriteString(itemMaster.Perpetual.ToString());
                writer.WriteEndElement();

                writer.WriteStartElement("HasOwner");
                writer.WriteString(itemMaster.HasOwner.ToString());
                writer.WriteEndElement();

                writer.WriteStartElement("Owner");
                writer.WriteString(itemMaster.OwnerName);
                writer.WriteEndElement();

                writer.WriteStartElement("MultilevelBOM");
                writer.WriteString(itemMaster.MultilevelBOM);
                writer.WriteEndElement();

                writer.WriteStartElement("LeadTime");
                writer.WriteString(itemMaster.PurchaseLeadTime.ToString());
                writer.WriteEndElement();

                writer.WriteStartElement("UnitOfStock");
                writer.WriteString(itemMaster.UnitOfStock);
                writer.WriteEndElement();

                writer.WriteStartElement("WasteFactor");
                writer.WriteString(itemMaster.WasteFactor.ToString());
                writer.WriteEndElement();

                writer.WriteStartElement("Weight");
                writer.WriteString(itemMaster.Weight.ToString());
                writer.WriteEndElement();

                writer.WriteStartElement("ExtraField1");
                writer.WriteString(itemMaster.ExtraField1);
                writer.WriteEndElement();

                writer.WriteStartElement("ExtraField2");
                writer.WriteString(itemMaster.ExtraField2);
                writer.WriteEndElement();

                writer.WriteStartElement("Planner");
                writer.WriteString(itemMaster.Planner);
                writer.WriteEndElement();

                writer.WriteStartElement("MinReorderPoint");
                writer.WriteString(itemMaster.QtyBelowReorderPoint.ToString());
                writer.WriteEndElement();

                writer.WriteStartElement("UnitOfResell");
                writer.WriteString(itemMaster.UnitOfResell);
                writer.WriteEndElement();

                writer.WriteStartElement("ResellConversionFactor");
                writer.WriteString(itemMaster.RUOMConversionFactor.ToString());
                writer.WriteEndElement();

                writer.WriteStartElement("UnitOfPurchase");
                writer.WriteString(itemMaster.UnitOfPurchase);
                writer.WriteEndElement();

                writer.WriteStartElement("PurchaseConversionFactor");
                writer.WriteString(itemMaster.PUOMConversionFactor.ToString());
                writer.WriteEndElement();                

                writer.WriteStartElement("Length");
                writer.WriteString(itemMaster.Length.ToString());
                writer.WriteEndElement();

                writer.WriteStartElement("Volume");
                writer.WriteString(itemMaster.Volume.ToString());
                writer.WriteEndElement();

                writer.WriteStartElement("Class");
                writer.WriteString(itemMaster.Class);
                writer.WriteEndElement();

                writer.WriteStartElement("Taxable");
                writer.WriteString(itemMaster.Taxable.ToString());
                writer.WriteEndElement();

                // The element is always written; DateTime.MinValue stands for no date and produces
                // it empty.
                writer.WriteStartElement("SuggestedOrderDate");
                if (itemMaster.SuggestedOrderDate == DateTime.MinValue)
                    writer.WriteString("");
                else
                    writer.WriteString(itemMaster.SuggestedOrderDate.ToShortDateString());
                writer.WriteEndElement();

                writer.WriteStartElement("BoneyardUnitConfigurationHashesID");
                writer.WriteString(itemMaster.BoneyardUnitConfigurationHashesID.ToString());
                writer.WriteEndElement();

                writer.WriteStartElement("Boneyard");
                writer.WriteString(itemMaster.Boneyard.ToString());
                writer.WriteEndElement();

                writer.WriteStartElement("LotStockDepletionType");
                writer.WriteString(itemMaster.LotStockDepletionType.ToString());
                writer.WriteEndElement();

                // do not write node if no value is supplied;
                if (itemMaster.ObsoleteDate != DateTime.MinValue)
                {
                    // Unlike SuggestedOrderDate, this element uses the full ToString, so it
                    // includes the time.
                    writer.WriteStartElement("ObsoleteDate");
                    writer.WriteString(itemMaster.ObsoleteDate.ToString());
                    writer.WriteEndElement();
                }

                // do not write node if no value is supplied
                if (itemMaster.ReplacementItemMasterID > 0)
                {
                    writer.WriteStartElement("ReplacementItemMasterID");
                    writer.WriteString(itemMaster.ReplacementItemMasterID.ToString());
                    writer.WriteEndElement();
                }

                // Follows the same rule as ObsoleteDate: it is written only when set, with date
                // and time.
                if (itemMaster.CostingCutoffDate != DateTime.MinValue)
                {
                    writer.WriteStartElement("CostingCutoffDate");
                    writer.WriteString(itemMaster.CostingCutoffDate.ToString());
                    writer.WriteEndElement();
                }

                // decimal.MinValue marks this cost as unset; any other value, including zero, is
                // written.
                if (itemMaster.CostingNoLotTemporaryCost != decimal.MinValue)
                {
                    writer.WriteStartElement("CostingNoLotTemporaryCost");
                    writer.WriteString(itemMaster.CostingNoLotTemporaryCost.ToString());
                    writer.WriteEndElement();
                }

                // Locations and then Vendors are nested inside ItemMaster, after all the scalar
                // fields.
                WriteItemLocationsXml(itemMaster, sublocations, writer);

                WriteVendorPartsXml(itemMaster, writer);

                // Closes ItemMaster. Flush pushes buffered output into the StringBuilder before
                // the string is read.
                writer.WriteEndElement();

                writer.Flush();
                writer.Close();
            }

            return sb.ToString();
        }

        /// <summary>
        /// Always writes a Vendors element, which is empty when there are no vendor parts, and one
        /// Vendor element per vendor part in list order.
        /// </summary>
        private static void WriteVendorPartsXml(InventoryItem itemMaster, System.Xml.XmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("Vendors");

            foreach (var vendor in itemMaster.VendorParts)
            {
                xmlWriter.WriteStartElement("Vendor");

                xmlWriter.WriteStartElement("Name");
                xmlWriter.WriteString(vendor.VendorName);
                xmlWriter.WriteEndElement();

                xmlWriter.WriteStartElement("PartNumber");
                xmlWriter.WriteString(vendor.VendorPartNumber);
                xmlWriter.WriteEndElement();

                xmlWriter.WriteStartElement("Description");
                xmlWriter.WriteString(vendor.VendorPartDescription);
                xmlWriter.WriteEndElement();

                xmlWriter.WriteStartElement("Cost");
                xmlWriter.WriteString(vendor.Cost.ToString());
                xmlWriter.WriteEndElement();

                xmlWriter.WriteEndElement();
            }

            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Writes one Location element per item location. Each location's sublocations are the
        /// subset of the shared list whose LocationID equals that location's BranchID. Some element
        /// names differ from the property names: OrderedQuantity holds QuantityOnOrdered, and
        /// MinimumReorderPoint holds MinimumReorderQuantity. The sublocation list must not be null.
        /// </summary>
        private static void WriteItemLocationsXml(InventoryItem itemMaster, List<SubLocationForItem> subLocations, System.Xml.XmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("Locations");

	        foreach (var oItemLocation in itemMaster.ItemLocations)
	        {
	            xmlWriter.WriteStartElement("Location");

	            xmlWriter.WriteStartElement("Name");
	            xmlWriter.WriteString(oItemLocation.Branch);
	            xmlWriter.WriteEndElement();

	            xmlWriter.WriteStartElement("AvailableQuantity");
	            xmlWriter.WriteString(oItemLocation.AvailableQuantity.ToString());
	            xmlWriter.WriteEndElement();

	            xmlWriter.WriteStartElement("OnHandQuantity");
	            xmlWriter.WriteString(oItemLocation.QuantityOnHand.ToString());
	            xmlWriter.WriteEndElement();

	            xmlWriter.WriteStartElement("CommittedQuantity");
	            xmlWriter.WriteString(oItemLocation.CommittedQuantity.ToString());
	            xmlWriter.WriteEndElement();

	            xmlWriter.WriteStartElement("WIPQuantity");
	            xmlWriter.WriteString(oItemLocation.WIPQuantity.ToString());
	            xmlWriter.WriteEndElement();

	            xmlWriter.WriteStartElement("OrderedQuantity");
	            xmlWriter.WriteString(oItemLocation.QuantityOnOrdered.ToString());
	            xmlWriter.WriteEndElement();
                
	            xmlWriter.WriteStartElement("ScrapQuantity");
	            xmlWriter.WriteString(oItemLocation.ScrapQuantity.ToString());
	            xmlWriter.WriteEndElement();

	            xmlWriter.WriteStartElement("ParentBranch");
	            xmlWriter.WriteString(oItemLocation.ParentBranch);
	            xmlWriter.WriteEndElement();

	            xmlWriter.WriteStartElement("BinLocation");
	            xmlWriter.WriteString(oItemLocation.BinLocation);
	            xmlWriter.WriteEndElement();

	            xmlWriter.WriteStartElement("GLAcct");
	            xmlWriter.WriteString(oItemLocation.GLAccountNumber);
	            xmlWriter.WriteEndElement();

	            xmlWriter.WriteStartElement("FixedReorderQuantity");
	            xmlWriter.WriteString(oItemLocation.FixedReorderQuantity.ToString());
	            xmlWriter.WriteEndElement();

	            xmlWriter.WriteStartElement("UsagePerWeek");
	            xmlWriter.WriteString(oItemLocation.UsagePerWeek.ToString());
	            xmlWriter.WriteEndElement();

	            xmlWriter.WriteStartElement("ReorderPoint");
	            xmlWriter.WriteString(oItemLocation.ReorderPoint.ToString());
	            xmlWriter.WriteEndElement();

	            xmlWriter.WriteStartElement("MinimumReorderPoint");
	            xmlWriter.WriteString(oItemLocation.MinimumReorderQuantity.ToString());
	            xmlWriter.WriteEndElement();
                
	            xmlWriter.WriteStartElement("DefaultLocation");
	            xmlWriter.WriteString(oItemLocation.DefaultLocation.ToString());
	            xmlWriter.WriteEndElement();

                // For example, sublocations with LocationID 3 are written under the location whose
                // BranchID is 3. A sublocation that matches no branch of this item is not written
                // anywhere, and one that matches several branches is written under each of them.
                WriteSubLocationsXml(
                    subLocations.Where(x => x.LocationID == oItemLocation.BranchID),
                    xmlWriter);

	            xmlWriter.WriteEndElement();
	        }

	        xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Always writes a SubLocations element, which is empty when nothing matched. Entries are
        /// written in the order given, with no filtering.
        /// </summary>
        private static void WriteSubLocationsXml(IEnumerable<SubLocationForItem> sublocations, XmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("SubLocations");

            foreach (SubLocationForItem sublocation in sublocations)
            {
                xmlWriter.WriteStartElement("SubLocation");

                xmlWriter.WriteStartElement("ID");
                xmlWriter.WriteString(sublocation.ID.ToString());
                xmlWriter.WriteEndElement();

                xmlWriter.WriteStartElement("Name");
                xmlWriter.WriteString(sublocation.Name);
                xmlWriter.WriteEndElement();

                xmlWriter.WriteStartElement("Code");
                xmlWriter.WriteString(sublocation.Code);
                xmlWriter.WriteEndElement();

                xmlWriter.WriteStartElement("Quantity");
                xmlWriter.WriteString(sublocation.Quantity.ToString());
                xmlWriter.WriteEndElement();

                xmlWriter.WriteStartElement("BackflushOrder");
                xmlWriter.WriteString(sublocation.BackflushOrder.ToString());
                xmlWriter.WriteEndElement();

                xmlWriter.WriteStartElement("BackflushPriority");
                xmlWriter.WriteString(sublocation.BackflushPriority.ToString());
                xmlWriter.WriteEndElement();

                // Deleted sublocations are still written, and this flag is the only thing that
                // marks them.
                xmlWriter.WriteStartElement("IsDeleted");
                xmlWriter.WriteString(sublocation.IsDeleted.ToString());
                xmlWriter.WriteEndElement();

                xmlWriter.WriteEndElement();
            }

            xmlWriter.WriteEndElement();
        }





        #endregion
    }
}
