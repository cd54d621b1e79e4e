using System;
using System.Data;
using System.Data.SqlClient;
using ZALDETIA.CommonLibrary.Scheduling;
using System.Xml;
using ZALDETIA.CommonLibrary;
namespace ZALDETIA.ParadigmPlus.IntegratedScheduler
{
	/// <summary>
	/// Holds one open connection each to the Braberen and Scheduler databases; Initialize must
	/// be called before any query method, and every reader must be closed before the next command
	/// runs on the same connection.
	/// </summary>
	public class DataAccess
	{
		#region private data members

		private string m_sBraberenConnString;
		private string m_sSchedulerConnString;
		
		private SqlConnection m_oBraberenConn;
		private SqlConnection m_oSchedulerConn;

		#endregion
		#region Constructor
		// constructor
		public DataAccess()
		{
		}
		#endregion
		#region DESTRUCTOR / DISPOSE
		/// <summary>
		/// Releases the resources (other than memory) used by the Object and closes database connections
		/// </summary>
		public void Dispose()
		{
			// release connection to the databases
			if (m_oBraberenConn != null)
				m_oBraberenConn.Close();
			// Each connection is closed only if Initialize got far enough to create it, so Dispose
			// is safe after a partial Initialize.
			if (m_oSchedulerConn != null)
				m_oSchedulerConn.Close();
		}

		#endregion
		#region Initialize
		// initialize DataAccess including open database connections 
		public void Initialize(string BraberenConnectionString, string SchedulerConnectionString)
		{
			// The Braberen string is kept because LoadQuotation hands it to a separate data
			// access object rather than reusing this connection.
			m_sBraberenConnString = BraberenConnectionString;
			m_oBraberenConn = new SqlConnection();
			m_oBraberenConn.ConnectionString = BraberenConnectionString;
			// If this Open throws, the Scheduler connection is never created and its string stays
			// unset.
			m_oBraberenConn.Open();

			m_sSchedulerConnString = SchedulerConnectionString;
			m_oSchedulerConn = new SqlConnection();
			m_oSchedulerConn.ConnectionString = SchedulerConnectionString;
			m_oSchedulerConn.Open();
		}
		#endregion
		#region GetProductionRunName
		// get the production run name for this quote if any
		public string GetProductionRunName(Guid QuoteID)
		{
			string sPRName = "";

			// query database for it
			string sQuery = "SELECT Name FROM ProductionRun WHERE QuoteID = '" + QuoteID.ToString() + "'";
			SqlCommand oCmd = new SqlCommand(sQuery, m_oSchedulerConn);
			SqlDataReader oRdr = oCmd.ExecuteReader();
			// Only the first matching row is used; if several runs share the quote, which name
			// comes back depends on the database's row order.
			if (oRdr.Read())
			{
				// A null Name in the database would fail this cast.
				sPRName = (string) oRdr["Name"];
				oRdr.Close();
			}
			else
			{
				// get the default name for a new production run
				oRdr.Close();
				// The reader is closed before this call because it issues its own query on the
				// same Scheduler connection.
				sPRName = GetNextProductionRunName();
			}

			return sPRName;
		}
		#endregion

		#region GetWorkOrders
		// return a list of WorkOrder instances for the line items
		// of this quote from the Braberen database
		public WorkOrderList GetWorkOrders(Guid QuoteID)
		{
			// get the line items of this quote from Braberen
			DataSet oDataSet = new DataSet();
			// Line items are limited to ConfiguratorType 0 and ordered by their own line number,
			// so work orders come back in that order.
			string sQuery = "SELECT Quotes.QuoteID, Quotes.QuoteHeader, Quotes.QuoteNumber, Quotes.DateRequested, Quotes.OrderDate, Quotes.ShipDate, Quotes.LastChangedBy, LineItemMaster.LineItemMasterID, LineItemMaster.LineNumber AS LineNumber, LineItems.LineItemID, LineItems.LeadTime, LineItems.PurchasingLeadTime, LineItems.CategoryCode, LineItems.PurchasingStatus, LineItems.ManufacturingStatus, LineItems.ExpectedReleaseToManufacturingDate, LineItems.ExpectedPurchaseDate, LineItems.Room, LineItems.Description, LineItems.Quantity, LineItems.LineNumber AS LineItemLineNumber, LineItems.ProductCode, LineItems.BOMXml, LineItems.RoutingsXML, LineItems.BOMXmlComp, RoutingsXMLComp FROM LineItems INNER JOIN LineItemMaster ON LineItems.LineItemMasterID = LineItemMaster.LineItemMasterID INNER JOIN Quotes ON LineItemMaster.QuoteID = Quotes.QuoteID WHERE Quotes.QuoteID = '" + QuoteID.ToString() + "' AND LineItems.ConfiguratorType = " + 0 + " ORDER BY LineItems.LineNumber";
			SqlCommand oCmd = new SqlCommand(sQuery, m_oBraberenConn);
			SqlDataAdapter oDataAdapter = new SqlDataAdapter(oCmd);
			oDataAdapter.Fill(oDataSet, "Orders");

			// also get all the required components while we're at it
			sQuery = "SELECT ID, LineItemID, Name, Val, Status, OrderDate, ReceivedDate, PONumber FROM LineItemParts WHERE InvFlag = 1 ORDER BY Name";
			oCmd = new SqlCommand(sQuery, m_oBraberenConn);
			oDataAdapter = new SqlDataAdapter(oCmd);
			oDataAdapter.Fill(oDataSet, "LineItemParts");

			WorkOrder oWO;
			WorkOrderList oWOs = new WorkOrderList();
			foreach (DataRow oRow in oDataSet.Tables["Orders"].Rows)
			{
				// create a new WorkOrder instance
				oWO = new WorkOrder();

				// populate the WorkOrder from this row of data
				if (!oRow.IsNull("QuoteID"))
					oWO.QuoteID = (Guid) oRow["QuoteID"];
				if (!oRow.IsNull("LineItemMasterID"))
					oWO.LineItemMasterID = (Guid) oRow["LineItemMasterID"];
				if (!oRow.IsNull("LineItemID"))
					oWO.LineItemID = (Guid) oRow["LineItemID"];
				if (!oRow.IsNull("PurchasingLeadTime"))
                    oWO.ProcurementLeadtime = Convert.ToInt32(oRow["PurchasingLeadTime"]);
				if (!oRow.IsNull("LeadTime"))
					oWO.ManufacturerLeadtime = (int) oRow["LeadTime"];
				if (!oRow.IsNull("QuoteNumber"))
					oWO.QuoteNumber = (string) oRow["QuoteNumber"];
				if (!oRow.IsNull("QuoteHeader"))
					oWO.QuoteHeader = (string) oRow["QuoteHeader"];
				if (!oRow.IsNull("CategoryCode"))
					oWO.Category = (string) oRow["CategoryCode"];
				if (!oRow.IsNull("ShipDate"))
					oWO.ShipDate = (DateTime) oRow["ShipDate"];
				if (!oRow.IsNull("LastChangedBy"))
					oWO.TrackID = oRow["LastChangedBy"].ToString();
				if (!oRow.IsNull("DateRequested"))
					oWO.RequestDate = (DateTime) oRow["DateRequested"];
				if (!oRow.IsNull("OrderDate"))
					oWO.OrderDate = (DateTime) oRow["OrderDate"];
				if (!oRow.IsNull("ExpectedPurchaseDate"))
					oWO.OrderByDate = (DateTime) oRow["ExpectedPurchaseDate"];
				if (!oRow.IsNull("Room"))
					oWO.Room = (string) oRow["Room"];
				if (!oRow.IsNull("ExpectedReleaseToManufacturingDate"))
					oWO.StartByDate = (DateTime) oRow["ExpectedReleaseToManufacturingDate"];
				if (!oRow.IsNull("PurchasingStatus"))
					oWO.CurrentPurchaseStatus = (PurchasedStatus) (int) oRow["PurchasingStatus"];
				if (!oRow.IsNull("ManufacturingStatus"))
				{
					oWO.CurrentScheduledStatus = (ScheduledStatus) (int) oRow["ManufacturingStatus"];
					// Parts all received means nothing left to wait for, so a waiting-on-parts
					// item is promoted to ready to schedule.
					if (oWO.CurrentPurchaseStatus == PurchasedStatus.ReceivedCompletely && oWO.CurrentScheduledStatus == ScheduledStatus.WaitingOnParts)
						oWO.CurrentScheduledStatus = ScheduledStatus.ReadyToSchedule;
				}
				if (!oRow.IsNull("Description"))
					oWO.Description = (string) oRow["Description"];
				if (!oRow.IsNull("Quantity"))
				{
					try
					{
						// Quantity is truncated to a whole number before becoming a double; a
						// value Convert cannot handle is ignored and the previous Quantity stays.
						oWO.Quantity = (double)(Convert.ToInt64(oRow["Quantity"]));
					}
					catch {}
				}
				if (!oRow.IsNull("LineNumber"))
				{
					try
					{
						oWO.LineNumber = oRow["LineNumber"].ToString();
					}
					catch {}
				}
				// Builds a combined number such as master 3 and item 2 giving "3-2"; without a
				// master number it is just the item number.
				if (!oRow.IsNull("LineItemLineNumber"))
				{
					if (oWO.LineNumber.Length > 0)
						oWO.LineNumber += "-";
					oWO.LineNumber += oRow["LineItemLineNumber"].ToString();
				}
				if (!oRow.IsNull("ProductCode"))
					oWO.ItemNumber = (string) oRow["ProductCode"];
				// The compressed column wins over the plain text column when both are present; the
				// same rule applies to routings.
				if (!oRow.IsNull("BOMXmlComp"))
					oWO.BOMXml = Zip.UnZipData((byte[])oRow["BOMXmlComp"]);
				else if (! oRow.IsNull("BOMXml"))
					oWO.BOMXml = (string) oRow["BOMXml"];
				if (!oRow.IsNull("RoutingsXMLComp"))
					oWO.RoutingsXml = Zip.UnZipData((byte[])oRow["RoutingsXMLComp"]);
				else if (! oRow.IsNull("RoutingsXML"))
					oWO.RoutingsXml = (string) oRow["RoutingsXML"];

				// each work order keeps track of its' purchased items
				oWO.PurchaseItems = new PurchaseItemList();

				// if work order is ready to schedule but still has required parts,
				// mark it as waiting on parts
				string sSQL = "LineItemID = '" + oWO.LineItemID + "'";
				DataRow[] foundRows = oDataSet.Tables["LineItemParts"].Select(sSQL); 
				// Parts existing for the line item demote a ready item back to waiting on parts,
				// unless purchasing is marked not required. This runs after the
				// received-completely promotion, so a fully received item that has parts listed
				// ends up waiting again.
				if (oWO.CurrentScheduledStatus == ScheduledStatus.ReadyToSchedule && foundRows.GetLength(0) > 0 && oWO.CurrentPurchaseStatus != PurchasedStatus.NotRequired)
					oWO.CurrentScheduledStatus = ScheduledStatus.WaitingOnParts;

				// get any purchase items for this work order
				foreach (DataRow oItemRow in foundRows)
				{
					// make a new purchase item instance
					PurchaseItem oPurchase = new PurchaseItem();

					// populate the PurchaseItem from this row of data
					if (!oItemRow.IsNull("ID"))
						oPurchase.ItemID = (string) oItemRow["ID"];
					if (!oItemRow.IsNull("Name"))
						oPurchase.Name = (string) oItemRow["Name"];
					if (!oItemRow.IsNull("Val"))
						oPurchase.Value = (string) oItemRow["Val"];
					if (!oItemRow.IsNull("Status"))
						oPurchase.Status = (OrderItemStatus) (int) oItemRow["Status"];
					if (!oItemRow.IsNull("OrderDate"))
						oPurchase.OrderDate = (DateTime) oItemRow["OrderDate"];
					if (!oItemRow.IsNull("ReceivedDate"))
						oPurchase.ReceiveDate = (DateTime) oItemRow["ReceivedDate"];
					if (!oItemRow.IsNull("PONumber"))
						oPurchase.PONumber = (string) oItemRow["PONumber"];

					// add to purchase item list for this work order
					oWO.PurchaseItems.Add(oPurchase);
				}

				// load quote header data that we need
				this.LoadQuoteHeader(oWO);

				// if mfg user name exists look it up in braberen and get the name
				if (oWO.TrackID.Length > 0)
				{
					sQuery = "SELECT UserName FROM Users WHERE UserID = @UserID";
					oCmd = new SqlCommand(sQuery, m_oBraberenConn);
					oCmd.Parameters.AddWithValue("@UserID", oWO.TrackID);
					SqlDataReader oRdr = oCmd.ExecuteReader();
					// If no user matches, TrackID keeps the raw user ID string.
					if (oRdr.Read())
						oWO.TrackID = oRdr.GetString(0);

					oRdr.Close();
				}

				// add to list
				oWOs.Add(oWO);
			}

			return oWOs;
		}
		#endregion

		#region LoadQuoteHeader
		// load quote header from work order
		private void LoadQuoteHeader(WorkOrder oWO)
		{
			// Any XML or attribute error is swallowed, leaving whatever shipping fields were
			// already set; the address is best effort.
			try
			{
				if (oWO.QuoteHeader.Length > 0)
				{
					XmlDocument oDoc = new XmlDocument();
					// No resolver, so external entities or DTDs in the header are not fetched
					// while loading.
					oDoc.XmlResolver = null;
					oDoc.LoadXml(oWO.QuoteHeader);
					XmlNode root = oDoc.DocumentElement;
					XmlNode oShippingInfo;
					XmlNode oShippingAddress;
					if (root != null)
					{
						// Each child element carries its value in its first attribute; an element
						// with no attributes throws and ends parsing for the rest of the address.
						oShippingInfo = root.SelectSingleNode("Shipping/ShippingAddress");
						if (oShippingInfo != null)
						{
							oShippingAddress = oShippingInfo.SelectSingleNode("name");
							if (oShippingAddress != null)
								oWO.ShippingName = oShippingAddress.Attributes[0].Value;

							oShippingAddress = oShippingInfo.SelectSingleNode("address1");
							if (oShippingAddress != null)
								oWO.ShippingAddress1 = oShippingAddress.Attributes[0].Value;

							oShippingAddress = oShippingInfo.SelectSingleNode("address2");
							if (oShippingAddress != null)
								oWO.ShippingAddress2 = oShippingAddress.Attributes[0].Value;

							oShippingAddress = oShippingInfo.SelectSingleNode("address3");
							if (oShippingAddress != null)
								oWO.ShippingAddress3 = oShippingAddress.Attributes[0].Value;

							oShippingAddress = oShippingInfo.SelectSingleNode("city");
							if (oShippingAddress != null)
								oWO.ShippingCity = oShippingAddress.Attributes[0].Value;

							oShippingAddress = oShippingInfo.SelectSingleNode("state");
							if (oShippingAddress != null)
							{
								oWO.ShippingState = oShippingAddress.Attributes[0].Value;
								// ShippingZone starts as the state so display shows something when
								// no zone is assigned.
								oWO.ShippingZone = oShippingAddress.Attributes[0].Value; // use this field for display by default
							}

							oShippingAddress = oShippingInfo.SelectSingleNode("zip");
							if (oShippingAddress != null)
								oWO.ShippingZip = oShippingAddress.Attributes[0].Value;

							oShippingAddress = oShippingInfo.SelectSingleNode("phone");
							if (oShippingAddress != null)
								oWO.ShippingPhone = oShippingAddress.Attributes[0].Value;

							oShippingAddress = oShippingInfo.SelectSingleNode("fax");
							if (oShippingAddress != null)
								oWO.ShippingFax = oShippingAddress.Attributes[0].Value;
						}
					}
				}
			}
			catch
			{
			}
		}

		#endregion

		#region GetNextProductionRunName
		// get the default Production Run Name for a new production run by checking the
		// database for the count of distinct names using this text: MMDDYYYY*
		// generate a name as: MMDDYYYY + a running numeric count for that day
		public string GetNextProductionRunName()
		{
			string sPRName = "";

			// get today's distinct count of default named production runs
			string sQuery;
			SqlCommand oCmd;
			SqlDataAdapter oDA;
			DataSet oDataSet = new DataSet();
			int nCount = 0;
			DateTime dtToday = DateTime.Today;
			// Month and day are padded to two digits and the year is four, e.g. 7 March 2024 gives
			// "03072024".
			string sDefaultName = dtToday.Month.ToString().PadLeft(2, '0') + dtToday.Day.ToString().PadLeft(2, '0') + dtToday.Year.ToString();
			sQuery = "SELECT Name FROM ProductionRun where Name LIKE '" + sDefaultName + "%'";
			oCmd = new SqlCommand(sQuery, m_oSchedulerConn);
			oCmd.CommandType = CommandType.Text;
			oDA = new SqlDataAdapter(oCmd);
			oDA.Fill(oDataSet, "ProductionRun");

			// include this default name too
			nCount = oDataSet.Tables[0].Rows.Count + 1;

			sPRName = sDefaultName + nCount.ToString().PadLeft(3, '0');
			
			return sPRName;
		}
		#endregion

		#region GetAllReports
		// return a list of ActiveReport instances from
		// the Scheduler database
		public ActiveReportList GetAllReports()
		{
			ActiveReportList oRes = new ActiveReportList();
			// get the active reports data
			string sQuery = "SELECT * FROM ReportingAR ORDER BY ReportOrder";
			SqlCommand oCmd = new SqlCommand(sQuery, m_oSchedulerConn);
			SqlDataReader oRdr = oCmd.ExecuteReader();
			while(oRdr.Read())
			{
				// create a new ActiveReport instance
				ActiveReport oAR = new ActiveReport();

				// populate the ActiveReport from this row of data
				oAR.ID= (string) oRdr["ReportID"];
				oAR.Name= (string) oRdr["Name"];
				oAR.Description= (string) oRdr["Description"];
				oAR.Definition= (string) oRdr["XMLDefinition"];
				oAR.RecordSetPattern= (string) oRdr["RecordSetPattern"];
				oAR.ManufacturerOnly = (UserTypeForReports) (int) oRdr["ManufacturerOnly"];
				// SubReport is stored as an int; any nonzero value means true.
				oAR.SubReport = Convert.ToBoolean((int) oRdr["SubReport"]);
				// determine which type of report this is
				if (oRdr["ReportType"] != System.DBNull.Value)
					oAR.ReportType = (CommonLibrary.Scheduling.ReportType) oRdr["ReportType"];

				// add to list
				oRes.Add(oAR);
			}

			// close data reader
			oRdr.Close();

			return oRes;
		}

		#endregion

		#region GetAllUsers
		// return a sorted list of users
		public System.Collections.ArrayList GetAllUsers()
		{
			System.Collections.ArrayList oRes = new System.Collections.ArrayList();
			// get the list of active users
			string sQuery = "SELECT DISTINCT UserName FROM Users ORDER BY UserName";
			SqlCommand oCmd = new SqlCommand(sQuery, m_oBraberenConn);
			SqlDataReader oRdr = oCmd.ExecuteReader();
			while(oRdr.Read())
			{
				// populate the list of users
				oRes.Add((string)oRdr["UserName"]);
			}

			// close data reader
			oRdr.Close();

			return oRes;
		}

		#endregion

		#region SaveProductionRun
		// save production run
		public bool SaveProductionRun(ProductionRun oPR)
		{
			// Returns false on any failure, including a missing column or a failed insert; the
			// exception itself is discarded.
			bool bRes = false;
			// update the database
			string sQuery;
			SqlCommand oCmd;
			SqlDataAdapter oDA;
			DataSet oDataSet = new DataSet();

			try
			{
				sQuery = "SELECT * FROM ProductionRun WHERE ID = '" + oPR.ID.ToString() + "'";
				oCmd = new SqlCommand(sQuery, m_oSchedulerConn);
				oDA = new SqlDataAdapter(oCmd);
				// The command builder produces the insert and update commands that oDA.Update
				// needs from this single-table select.
				SqlCommandBuilder oCB = new SqlCommandBuilder(oDA);

				// fill the dataset from the database
				oDA.Fill(oDataSet, "ProductionRun");
				DataRow oRow;
				bool bAdd;
				// if there exists this row, get the current contents
				if (oDataSet.Tables["ProductionRun"].Rows.Count == 1)
				{
					bAdd = false;
					oRow = oDataSet.Tables["ProductionRun"].Rows[0];
				}
				else
				{
					// otherwise make a new row
					bAdd = true;
					oRow = oDataSet.Tables["ProductionRun"].NewRow();
				}

				oRow["ID"] = oPR.ID;
				oRow["QuoteID"] = oPR.QuoteID;
				oRow["Name"] = oPR.Name;
				oRow["DateScheduled"] = oPR.DateScheduled;

				if (bAdd)
					oDataSet.Tables["ProductionRun"].Rows.Add(oRow);

				// push changes to database
				oDA.Update(oDataSet, "ProductionRun");
				bRes = true;
			}
			catch
			{
				bRes = false;
			}

			return bRes;
		}

		#endregion

		#region LoadQuotation
		// load clsQuotation from database via RemoteDataAccessSQL
		public CommonLibrary.Quotation.clsQuotation LoadQuotation(Guid QuoteID)
		{
			// Uses its own data access object over the Braberen string, so this load does not
			// share the connection held here.
			CommonLibrary.Quotation.clsQuotation oQ = new CommonLibrary.Quotation.clsQuotation(new CommonLibrary.Quotation.PersonalInfoTag());
			IDataAccess.ARemoteDataAccessSQL oDA = new RemoteDataAccessSQL.RemoteDataAccessSQL();
			oDA.Initialize(m_sBraberenConnString, null);

			// load header info
			oQ.QuotationID = QuoteID;
			oDA.LoadQuote(ref oQ);

			// first get all the line item masters
			int nLIMCount = oDA.GetLineItemMasterCount(oQ.QuotationID);
			// Line item masters are fetched by index, 0 up to the count, and added in that order.
			for (int nCount = 0; nCount < nLIMCount; nCount++)
			{
				string ProductCode = "";
				Guid LineItemMasterID;
				LineItemMasterID = new Guid();
				oDA.GetLineItemMasterLimitedInfo(oQ.QuotationID, nCount, ref ProductCode, ref LineItemMasterID);
				CommonLibrary.Quotation.clsLineItemMaster oLIM = new CommonLibrary.Quotation.clsLineItemMaster(0);
				oLIM.LineItemMasterID = LineItemMasterID;
				oDA.LoadLineItemMaster(ref oLIM);
				oQ.AddLineItemMaster(oLIM);
			}

			return oQ;
		}

		#endregion
		#region GetOpenOrders
		// return an arraylist of SchedulerQuote instances from
		// the Braberen database that are in Quoted or Order status
		public SchedulerQuoteList GetOpenOrders()
		{
			// create the return object
			SchedulerQuoteList oQuotes = new SchedulerQuoteList();

			// query database for quotes
			string sQuery = "SELECT Quotes.QuoteID, Quotes.QuoteNumber, Quotes.Status, Quotes.DateRequested, Users.UserName, Quotes.ClientID FROM Quotes INNER JOIN Users ON Quotes.UserID = Users.userid WHERE Quotes.Status IN (" + Convert.ToInt32(CommonLibrary.Quotation.QuoteStatus.Quote) + "," + Convert.ToInt32(CommonLibrary.Quotation.QuoteStatus.RevisionQuote) + "," + Convert.ToInt32(CommonLibrary.Quotation.QuoteStatus.Order) + "," + Convert.ToInt32(CommonLibrary.Quotation.QuoteStatus.RevisionOrder) + ")";
			SqlCommand oCmd = new SqlCommand(sQuery, m_oBraberenConn);
			SqlDataReader oRdr = oCmd.ExecuteReader();
			while(oRdr.Read())
			{
				SchedulerQuote oQ = new SchedulerQuote();

				// populate SchedulerQuote from data
				oQ.QuoteID = (Guid) oRdr["QuoteID"];
				if (oRdr["QuoteNumber"] != System.DBNull.Value)
					oQ.QuoteNumber = (string) oRdr["QuoteNumber"];
				else
					oQ.QuoteNumber = "Unknown";
				if (oRdr["DateRequested"] != System.DBNull.Value)
					oQ.RequestedDate = (DateTime) oRdr["DateRequested"];
				else
					oQ.RequestedDate = DateTime.MinValue;
				if (oRdr["UserName"] != System.DBNull.Value)
					oQ.SubmittedBy = (string) oRdr["UserName"];
				else
					oQ.SubmittedBy = "Unknown";
				if (oRdr["ClientID"] != System.DBNull.Value)
					oQ.CustomerID = (Guid) oRdr["ClientID"];
				else
					oQ.CustomerID = Guid.Empty;
				if (oRdr["Status"] != System.DBNull.Value)
				{
					CommonLibrary.Quotation.QuoteStatus eQuoteStatus = (CommonLibrary.Quotation.QuoteStatus) Convert.ToInt32(oRdr["Status"]);
					Status oStatus = new Status();
					oStatus.DisplayName = Status.GetDisplayName(eQuoteStatus);
					oStatus.Value = Convert.ToInt32(eQuoteStatus);
					oQ.Status = oStatus;
				}
				else
				{
					// make the status equal unknown
					Status oStatus = new Status();
					oStatus.DisplayName = "Unknown";
					// -1 marks a quote whose status is null.
					oStatus.Value = -1;
					oQ.Status = oStatus;
				}

				// add to list
				oQuotes.Add(oQ);
			}

			// Ship addresses are read in a second pass because the quote reader must be closed
			// before another command runs on this connection.
			oRdr.Close();

			// get the ship to address for each quote
			foreach (SchedulerQuote oQ in oQuotes)
			{
				if (oQ.CustomerID != Guid.Empty)
				{
					sQuery = "SELECT * FROM ClientsShipAddresses WHERE ClientID = '" + oQ.CustomerID.ToString() + "'";
					oCmd = new SqlCommand(sQuery, m_oBraberenConn);
					oRdr = oCmd.ExecuteReader();
					// Only the first ship address found for the client is used.
					if (oRdr.Read())
					{
						if (oRdr["Name"] != System.DBNull.Value)
							oQ.CustomerName = (string) oRdr["Name"];
						if (oRdr["Address1"] != System.DBNull.Value)
							oQ.ShipAddress1 = (string) oRdr["Address1"];
						if (oRdr["Address2"] != System.DBNull.Value)
							oQ.ShipAddress2 = (string) oRdr["Address2"];
						if (oRdr["Address3"] != System.DBNull.Value)
							oQ.ShipAddress3 = (string) oRdr["Address3"];
						if (oRdr["City"] != System.DBNull.Value)
							oQ.ShipCity = (string) oRdr["City"];
						if (oRdr["State"] != System.DBNull.Value)
							oQ.ShipState = (string) oRdr["State"];
						if (oRdr["Zip"] != System.DBNull.Value)
							oQ.ShipZip = (string) oRdr["Zip"];
						if (oRdr["Phone"] != System.DBNull.Value)
							oQ.ShipPhone = (string) oRdr["Phone"];
						if (oRdr["Fax"] != System.DBNull.Value)
							oQ.ShipFax = (string) oRdr["Fax"];
					}
					oRdr.Close();
				}
			}

			return oQuotes;
		}
		#endregion

		#region UpdateQuoteStatus
		// update the quote's status in the Braberen database
		public bool UpdateQuoteStatus(SchedulerQuote oQ)
		{
			// True only when exactly one quote row matched and the update ran; a missing quote
			// gives false, while database errors are thrown to the caller.
			bool bRes;
			// query database for quotes
			string sSQL;
			SqlCommand oCmd;
			SqlDataAdapter oDataAdapter;
			DataSet oDataSet = new DataSet();

			sSQL = "SELECT * FROM Quotes WHERE QuoteID = '" + oQ.QuoteID.ToString() + "'";
			oCmd = new SqlCommand(sSQL, m_oBraberenConn);
			oDataAdapter = new SqlDataAdapter(oCmd);
			SqlCommandBuilder oCB = new SqlCommandBuilder(oDataAdapter);
			oDataAdapter.Fill(oDataSet, "Quotes");

			if (oDataSet.Tables["Quotes"].Rows.Count == 1)
			{
				DataRow oRow = oDataSet.Tables["Quotes"].Rows[0];

				// populate new row
				oRow["Status"] = oQ.Status.Value;

				// push changes to database
				oDataAdapter.Update(oDataSet, "Quotes");
				bRes = true;
			}
			else
				bRes = false;

			return bRes;
		}

		#endregion

	}
}
