/*
 * Lists quotes that are not yet integrated and, on Export, writes the selected ones into the open
 * QuickBooks company file as invoices and/or sales orders through the InQB components, then marks
 * each one integrated on the server. The export path runs in this order: check that QuickBooks and
 * the options are ready, fetch the full quote, resolve the customer, then build the documents. The
 * resolved customer is passed from ValidQuoteForExport to the invoice and sales-order builders
 * only through the sCustomerID and sCustomerName fields, so validation must run first for each
 * quote. List loading runs on a pool thread behind a modal progress dialog, and the list itself is
 * filled on the UI thread. AppObject must be set before any load or export, because it supplies
 * the connection string, user, security rights and data access.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using nsoftware.InQB;
using System.Globalization;
using System.Collections.Generic;
using System.Threading;
using System.Xml;

namespace ZALDETIA.ParadigmPlus
{
	/// <summary>
	/// Lists quotes that have not been integrated and exports them to QuickBooks.
	/// </summary>
	public class Export : System.Windows.Forms.UserControl, IExportManager
	{
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Button butExport;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.CheckBox checkAllQuotes;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.ListView listView1;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.ColumnHeader columnHeader4;
		private System.Windows.Forms.ColumnHeader columnHeader5;
		private System.Windows.Forms.ColumnHeader columnHeader6;
		private System.Windows.Forms.ColumnHeader columnHeader7;
		private System.Windows.Forms.Button butReFresh;
		/// <summary>
		/// Index of the column the list is sorted on; together with m_eSortOrder it decides whether
		/// a header click reverses the sort or restarts it.
		/// </summary>
		private int m_iColumn;
		private SortOrder m_eSortOrder;
		/// <summary>
		/// Value type of each list column, handed to the comparer; the indexes follow the order in
		/// which InitializeComponent adds the columns.
		/// </summary>
		private Type[] m_oTypes;
		private ComboBox comboClients;
		private string sDisplayName;
		/// <summary>
		/// Connection string given to every InQB object created here; it stays empty until
		/// AppObject is set.
		/// </summary>
		private  String sQBConnection = "";
		/// <summary>
		/// Chooses which line-item value becomes the QuickBooks item name for configured items; it
		/// is set through ProductCodeField.
		/// </summary>
		ProductCodeFields eProductCodeField;
		/// <summary>
		/// True while ReFreshData runs, so the selection change that LoadClients causes does not
		/// start a second load.
		/// </summary>
		private bool bLoading;
		/// <summary>
		/// Saved export options; if the constructor throws, this stays null.
		/// </summary>
		private QuickBookOptions qbo;

		private Button butOptions;
		ExportObjectType objectType;
		private Vendor vendor1;

		private Company company1;
		private Customer customer1;
		private Invoice invoice1;
		private Objsearch objsearch1;
		private Qbobject qbobject1;
		private Salesorder salesorder1;
		/// <summary>
		/// Customer found by ValidQuoteForExport for the quote being exported; when it is null the
		/// builders send sCustomerName instead.
		/// </summary>
		private string sCustomerID;
		private string sCustomerName;        
        private ZALDETIA.ApplicationObject.clsApplicationObject appObject;
        private CheckBox chkIncludeCertified;
		private System.ComponentModel.Container components = null;
		
		public Export()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Set up the column
			m_iColumn = 0;

			// Sorting order is initially Ascending
			m_eSortOrder = SortOrder.Ascending;

			// Set up an array indicating the types of the columns
			m_oTypes = new Type[7];

			// Column 0 (quote number) compares as an integer and column 6 (integration date) as a
			// date; the rest compare as text.
			m_oTypes[0] = System.Type.GetType("System.Int32");
			m_oTypes[1] = System.Type.GetType("System.String");
			m_oTypes[2] = System.Type.GetType("System.String");
			m_oTypes[3] = System.Type.GetType("System.String");
			m_oTypes[4] = System.Type.GetType("System.String");
			m_oTypes[5] = System.Type.GetType("System.String");
			m_oTypes[6] = System.Type.GetType("System.DateTime");

			listView1.ColumnClick += new ColumnClickEventHandler(listView1_ColumnClick);
			
			//load the qb options
			try
			{
				// A failure to load the options is swallowed here, so the control still appears.
				qbo = new QuickBookOptions();
            }
			catch
			{
			}
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		#region Component Designer generated code
		/// <summary>
		/// Setting the application object also builds sQBConnection from its configured application
		/// name; every later InQB call depends on that string.
		/// </summary>
		public ZALDETIA.ApplicationObject.clsApplicationObject AppObject
		{
			set
			{
				appObject = value;
				
				sQBConnection = "ApplicationName = \"" + appObject.AppConfig.ApplicationName + "\"";

			}//end set
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.panel1 = new System.Windows.Forms.Panel();
			this.butOptions = new System.Windows.Forms.Button();
			this.butReFresh = new System.Windows.Forms.Button();
			this.butExport = new System.Windows.Forms.Button();
			this.panel2 = new System.Windows.Forms.Panel();
			this.chkIncludeCertified = new System.Windows.Forms.CheckBox();
			this.comboClients = new System.Windows.Forms.ComboBox();
			this.checkAllQuotes = new System.Windows.Forms.CheckBox();
			this.panel3 = new System.Windows.Forms.Panel();
			this.listView1 = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader7 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
			this.vendor1 = new nsoftware.InQB.Vendor(this.components);
			this.company1 = new nsoftware.InQB.Company(this.components);
			this.customer1 = new nsoftware.InQB.Customer(this.components);
			this.invoice1 = new nsoftware.InQB.Invoice(this.components);
			this.objsearch1 = new nsoftware.InQB.Objsearch(this.components);
			this.qbobject1 = new nsoftware.InQB.Qbobject(this.components);
			this.salesorder1 = new nsoftware.InQB.Salesorder(this.components);
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.panel3.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.butOptions);
			this.panel1.Controls.Add(this.butReFresh);
			this.panel1.Controls.Add(this.butExport);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel1.Location = new System.Drawing.Point(0, 257);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(528, 40);
			this.panel1.TabIndex = 1;
			// 
			// butOptions
			// 
			this.butOptions.Location = new System.Drawing.Point(152, 8);
			this.butOptions.Name = "butOptions";
			this.butOptions.Size = new System.Drawing.Size(64, 24);
			this.butOptions.TabIndex = 3;
			this.butOptions.Text = "Options";
			this.butOptions.Click += new System.EventHandler(this.butOptions_Click);
			// 
			// butReFresh
			// 
			this.butReFresh.Location = new System.Drawing.Point(80, 8);
			this.butReFresh.Name = "butReFresh";
			this.butReFresh.Size = new System.Drawing.Size(64, 24);
			this.butReFresh.TabIndex = 2;
			this.butReFresh.Text = "Refresh";
			this.butReFresh.Click += new System.EventHandler(this.butReFresh_Click);
			// 
			// butExport
			// 
			this.butExport.Location = new System.Drawing.Point(8, 8);
			this.butExport.Name = "butExport";
			this.butExport.Size = new System.Drawing.Size(64, 24);
			this.butExport.TabIndex = 0;
			this.butExport.Text = "Export";
			this.butExport.Click += new System.EventHandler(this.butExport_Click);
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.chkIncludeCertified);
			this.panel2.Controls.Add(this.comboClients);
			this.panel2.Controls.Add(this.checkAllQuotes);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel2.Location = new System.Drawing.Point(0, 0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(528, 54);
			this.panel2.TabIndex = 2;
			// 
			// chkIncludeCertified
			// 
			this.chkIncludeCertified.AutoSize = true;
			this.chkIncludeCertified.Location = new System.Drawing.Point(8, 29);
			this.chkIncludeCertified.Name = "chkIncludeCertified";
			this.chkIncludeCertified.Size = new System.Drawing.Size(136, 17);
			this.chkIncludeCertified.TabIndex = 2;
			this.chkIncludeCertified.Text = "Include certified quotes";
			this.chkIncludeCertified.UseVisualStyleBackColor = true;
			this.chkIncludeCertified.CheckedChanged += new System.EventHandler(this.chkIncludeCertified_CheckedChanged);
			// 
			// comboClients
			// 
			this.comboClients.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboClients.Location = new System.Drawing.Point(152, 7);
			this.comboClients.Name = "comboClients";
			this.comboClients.Size = new System.Drawing.Size(192, 21);
			this.comboClients.TabIndex = 1;
			this.comboClients.SelectedIndexChanged += new System.EventHandler(this.comboClients_SelectedIndexChanged);
			// 
			// checkAllQuotes
			// 
			this.checkAllQuotes.Location = new System.Drawing.Point(8, 7);
			this.checkAllQuotes.Name = "checkAllQuotes";
			this.checkAllQuotes.Size = new System.Drawing.Size(112, 16);
			this.checkAllQuotes.TabIndex = 0;
			this.checkAllQuotes.Text = "Show all quotes";
			this.checkAllQuotes.CheckedChanged += new System.EventHandler(this.checkAllQuotes_CheckedChanged);
			// 
			// panel3
			// 
			this.panel3.Controls.Add(this.listView1);
			this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel3.Location = new System.Drawing.Point(0, 54);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(528, 203);
			this.panel3.TabIndex = 3;
			// 
			// listView1
			// 
			this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader6,
            this.columnHeader5,
            this.columnHeader7,
            this.columnHeader2,
            this.columnHeader3,
            this.columnHeader4});
			this.listView1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listView1.FullRowSelect = true;
			this.listView1.Location = new System.Drawing.Point(0, 0);
			this.listView1.Name = "listView1";
			this.listView1.Size = new System.Drawing.Size(528, 203);
			this.listView1.TabIndex = 1;
			this.listView1.UseCompatibleStateImageBehavior = false;
			this.listView1.View = System.Windows.Forms.View.Details;
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "QuoteNumber";
			this.columnHeader1.Width = 90;
			// 
			// columnHeader6
			// 
			this.columnHeader6.Text = "Project Name";
			this.columnHeader6.Width = 120;
			// 
			// columnHeader5
			// 
			this.columnHeader5.Text = "Quote Name";
			this.columnHeader5.Width = 120;
			// 
			// columnHeader7
			// 
			this.columnHeader7.Text = "PO Number";
			this.columnHeader7.Width = 120;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "Status";
			this.columnHeader2.Width = 90;
			// 
			// columnHeader3
			// 
			this.columnHeader3.Text = "Integration Status";
			this.columnHeader3.Width = 100;
			// 
			// columnHeader4
			// 
			this.columnHeader4.Text = "Integration Date";
			this.columnHeader4.Width = 150;
			// 
			// vendor1
			// 
			this.vendor1.About = "QuickBooks Integrator V6 [Build 5724]";
			this.vendor1.Address = "<Addr1></Addr1><Addr2></Addr2><Addr3></Addr3><Addr4></Addr4><City></City><State></S" +
    "tate><PostalCode></PostalCode><Country></Country>";
			this.vendor1.CreditLimit = "0.00";
			// 
			// company1
			// 
			this.company1.About = "QuickBooks Integrator V6 [Build 5724]";
			// 
			// customer1
			// 
			this.customer1.About = "QuickBooks Integrator V6 [Build 5724]";
			this.customer1.BillingAddress = "<Addr1></Addr1><Addr2></Addr2><Addr3></Addr3><Addr4></Addr4><City></City><State" +
    "></State><PostalCode></PostalCode><Country></Country>";
			this.customer1.CreditCard.ExpMonth = 0;
			this.customer1.CreditLimit = "0.00";
			this.customer1.ShippingAddress = "<Addr1></Addr1><Addr2></Addr2><Addr3></Addr3><Addr4></Addr4><City></City><State>" +
    "</State><PostalCode></PostalCode><Country></Country>";
			// 
			// invoice1
			// 
			this.invoice1.About = "QuickBooks Integrator V6 [Build 5724]";
			this.invoice1.BillingAddress = "<Addr1></Addr1><Addr2></Addr2><Addr3></Addr3><Addr4></Addr4><City></City><State" +
    "></State><PostalCode></PostalCode><Country></Country>";
			this.invoice1.ShippingAddress = "<Addr1></Addr1><Addr2></Addr2><Addr3></Addr3><Addr4></Addr4><City></City><State" +
    "></State><PostalCode></PostalCode><Country></Country>";
			// 
			// objsearch1
			// 
			this.objsearch1.About = "QuickBooks Integrator V6 [Build 5724]";
			// 
			// qbobject1
			// 
			this.qbobject1.About = "QuickBooks Integrator V6 [Build 5724]";
			// 
			// salesorder1
			// 
			this.salesorder1.About = "QuickBooks Integrator V6 [Build 5724]";
			this.salesorder1.BillingAddress = "<Addr1></Addr1><Addr2></Addr2><Addr3></Addr3><Addr4></Addr4><City></City><State" +
    "></State><PostalCode></PostalCode><Country></Country>";
			this.salesorder1.ShippingAddress = "<Addr1></Addr1><Addr2></Addr2><Addr3></Addr3><Addr4></Addr4><City></City><State" +
    "></State><PostalCode></PostalCode><Country></Country>";
			// 
			// Export
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panel3);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.panel1);
			this.Name = "Export";
			this.Size = new System.Drawing.Size(528, 297);
			this.panel1.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.panel2.PerformLayout();
			this.panel3.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Rows whose integration-status column reads true trigger one shared warning and are
		/// skipped; the other selected rows are exported one at a time. An exception stops the loop
		/// and is shown in the error dialog. The list is reloaded in finally either way, so rows
		/// exported before a failure show their new status.
		/// </summary>
		private void butExport_Click(object sender, System.EventArgs e)
		{
			if (VerifyExportStartup() == true)
			{
				try
				{
					Cursor.Current = Cursors.WaitCursor;
					if(listView1.SelectedItems.Count > 0)
					{
						bool bAlreadyExported = false;
						foreach (ListViewItem oItem in listView1.SelectedItems )
						{
							// SubItems[5] holds the integration status text written by LoadData;
							// if bool.Parse cannot read it, the exception goes to the catch below.
							if (bool.Parse(oItem.SubItems[5].Text) == true)
							{
								bAlreadyExported = true;
								break;
							}
						}
						if (bAlreadyExported == true)
						{
							CommonLibrary.ZALDETIABox.Show("Quotes that have already been exported will not be exported again.", "Error");
						}
						foreach (ListViewItem oItem in listView1.SelectedItems )
						{
							if (bool.Parse(oItem.SubItems[5].Text) == false)
							{
								// Tag holds the quote GUID that LoadData stored for the row.
								ExportQuote((System.Guid)oItem.Tag);
							}
						}
					}
				}

				catch(Exception oEx)
				{
					ZALDETIA.Errorhandler.ErrorHandler oEH = new ZALDETIA.Errorhandler.ErrorHandler(oEx);
					oEH.ShowDialog(this);
				}	
				finally
				{
					Cursor.Current = Cursors.Default;
					LoadData(true);
				}
			}
		}

		/// <summary>
		/// The checks stop at the first failure: an open company file first, then the options. Each
		/// failed check has already shown its own message.
		/// </summary>
		private bool VerifyExportStartup()
		{
            bool bDone = true;
           
            if (VerifyQuickBooksRunning() == false)
			{
				CommonLibrary.ZALDETIABox.Show("QuickBooks 2002 must be running with your company's information open to order to export quotes", "Error");
				bDone = false;
			}
			if (bDone == true)
			{
				if (VerifyOptions() == false)
				{
					bDone = false;
				}
			}

			return bDone;
		}

		/// <summary>
		/// The vendor must be set in the options and must resolve to an active QuickBooks vendor;
		/// an InQBException from Get counts as not found. An item name is required only when
		/// invoices are created and line-item product codes are off, because configured lines then
		/// take their item name from qbo.ItemName.
		/// </summary>
		private bool VerifyOptions()
		{
			bool bDone = true;
			if (qbo.VendorID != null && qbo.VendorID.Length > 0)
			{
				Vendor oVendor = new Vendor();
                oVendor.QBConnectionString = sQBConnection;

				try
				{
					oVendor.Get(qbo.VendorID);
					if (oVendor.IsActive == false)
					{
						CommonLibrary.ZALDETIABox.Show("Your selected vendor is inactive. Choose a valid vendor from the options screen", "Error");
						bDone = false;
					}
				}
				catch (InQBException)
				{
					CommonLibrary.ZALDETIABox.Show("Could not find vendor " + qbo.VendorID + ".  Choose a valid vendor from the options screen", "Error");
					bDone = false;
				}
			}
			else
			{
				CommonLibrary.ZALDETIABox.Show("A vendor must be specified on the options screen", "Error");
				bDone = false;
			}
			if (bDone == true)
			{
				if (qbo.ItemName != null && qbo.ItemName.Length > 0)
				{
					//check item exists, not required at this point.

				}
				else if (qbo.UseLineItemProductCode == false && qbo.CreateInvoice == true)
				{
					CommonLibrary.ZALDETIABox.Show("An item must be specified in order to create a customer invoice", "Error");
					bDone = false;
				}
			}

			return bDone;
		}

		/// <summary>
		/// Reads the open company file setting through the customer component; an empty value and
		/// an InQBException both count as QuickBooks not ready.
		/// </summary>
		private bool VerifyQuickBooksRunning()
		{
			bool bDone = true;
			Customer oCust = new Customer();
            oCust.QBConnectionString = sQBConnection;
			try
			{
				if (!oCust.Config("QBOpenCompanyFile").Equals(""))
				{
					bDone = true;
				}
				else
				{
					bDone = false;
				}
			}
			catch(InQBException)
			{
				bDone = false;
			}

			return bDone;
		}


		/// <summary>
		/// Loads the full quote from the server. On any return code other than Success the quote is
		/// skipped, and sError is not shown.
		/// </summary>
		private void ExportQuote(System.Guid QuoteID)
		{
			string sError = "";

			CommonLibrary.Quotation.clsQuotation oQuote = new CommonLibrary.Quotation.clsQuotation();
			oQuote.QuotationID = QuoteID;

			WebCommon.ReturnCodes eCode = appObject.RemoteDataAccess.GetQuoteFromServer(QuoteID, ref oQuote, ref sError);

			if (eCode == WebCommon.ReturnCodes.Success)
			{
				ExportQuote(oQuote);
			}
		}

		/// <summary>
		/// Values read from a line item's ExtraData XML; a field stays null when its element is
		/// missing.
		/// </summary>
		private class LineItemExtraData
		{
			public string RoughOpeningHeight;
			public string RoughOpeningWidth;
			public string OverAllUnitSize;
			public string UValue;
			public string DPRating;
			public string ShortConfigDesc;
			public string LongConfigDesc;
		}
		
		/// <summary>
		/// Holds the same lock that LoadData takes. Customer validation must pass before any
		/// document is built. The documents are then created in the order PO, invoice, sales order,
		/// as the options allow, and the quote is marked integrated (status 1, current time,
		/// culture name). If an Add throws, the exception leaves before the status update, so the
		/// quote stays not integrated even though a document added earlier remains in QuickBooks.
		/// </summary>
		private void ExportQuote(CommonLibrary.Quotation.clsQuotation oQuote)
		{
			lock(this)
			{
				if (ValidQuoteForExport(oQuote))
				{
					if (qbo.CreatePO == true)
					{
						CreatePO(oQuote);
					}
					if (qbo.CreateInvoice == true)
					{
						CreateInvoice(oQuote);
					}
					if (qbo.CreateSalesOrder == true)
					{
						CreateSalesOrder(oQuote);
					}
					appObject.RemoteDataAccess.UpdateDealerIntegrationStatus(oQuote.QuotationID, 1, DateTime.Now.ToString(),
						CultureInfo.CurrentCulture.Name);
				}
			}
		}
		
		private void CreatePO(CommonLibrary.Quotation.clsQuotation oQuote)
		{
        }

		/// <summary>
		/// Builds one sales order for the resolved customer, dated today and numbered with the
		/// quote number, with one line per line item across all line-item masters. Nothing reaches
		/// QuickBooks until Add at the end.
		/// </summary>
		private void CreateSalesOrder(CommonLibrary.Quotation.clsQuotation oQuote)
		{
			Salesorder oSalesORder = new Salesorder();
            oSalesORder.QBConnectionString = sQBConnection;
			if (sCustomerID != null)
			{
				oSalesORder.CustomerId = sCustomerID;
			}
			else
			{
				oSalesORder.CustomerName = sCustomerName;
			}

			oSalesORder.TransactionDate = DateTime.Now.ToShortDateString();
			oSalesORder.IsToBePrinted = true;
			oSalesORder.RefNumber = oQuote.QuoteNumber;

			foreach (CommonLibrary.Quotation.clsLineItemMaster oLineItemMaster in oQuote.LineItemMasters)
			{
				foreach (CommonLibrary.Quotation.clsLineItem oLI in oLineItemMaster.LineItems)
				{
					LineItemExtraData oExtraData = GetLineItemExtraData(oLI);

					SalesOrderItem oSalesOrderLI = new SalesOrderItem();
					// Item name choice. A configured item with product codes enabled uses the
					// field picked by eProductCodeField: its product code or the short config
					// description. A non-configured item with its option on uses its product code.
					// Blank values, and every other case, fall back to qbo.ItemName.
					if (oLI.ConfiguratorType == CommonLibrary.ConfiguratorTypes.Configured && qbo.UseLineItemProductCode == true)
					{
						switch(eProductCodeField)
						{
							case ProductCodeFields.ProductCode:
								if (oLI.ProductCode != null && oLI.ProductCode.Trim().Length > 0)
								{
									oSalesOrderLI.ItemName = oLI.ProductCode;
								}
								else
								{
									oSalesOrderLI.ItemName = qbo.ItemName;
								}
								break;
							case ProductCodeFields.WindowIDnnn:
								if (oExtraData.ShortConfigDesc != null && oExtraData.ShortConfigDesc.Trim().Length > 0)
								{
									oSalesOrderLI.ItemName = oExtraData.ShortConfigDesc;
								}
								else
								{
									oSalesOrderLI.ItemName = qbo.ItemName;
								}
								break;
						}
					}
					else if (oLI.ConfiguratorType == CommonLibrary.ConfiguratorTypes.NonConfigured && qbo.UseLineItemProductCodeForNonConfig == true)
					{
						if (oLI.ProductCode != null && oLI.ProductCode.Trim().Length > 0)
						{
							oSalesOrderLI.ItemName = oLI.ProductCode;
						}
						else
						{
							oSalesOrderLI.ItemName = qbo.ItemName;
						}
					}
					else
					{
						oSalesOrderLI.ItemName = qbo.ItemName;
					}
                  
					// The long config description is preferred, with Environment.NewLine turned
					// into spaces; otherwise the line item's own description is used with "\n"
					// turned into spaces.
					if (oExtraData != null && oExtraData.LongConfigDesc != null && oExtraData.LongConfigDesc.Length > 0)
					{
						oSalesOrderLI.Description = oExtraData.LongConfigDesc.Replace(System.Environment.NewLine.ToString(), " ");
					}
					else
					{
						oSalesOrderLI.Description = oLI.Description.Replace("\n", " ");
					}
					oSalesOrderLI.Quantity = oLI.Quantity.ToString();
					// The customer price is formatted with two decimals in the current culture, so
					// 1234.5 becomes "1234.50" where the separator is a period.
					oSalesOrderLI.Rate = oLI.CustomerPrice.ToString("F2");
					oSalesORder.LineItems.Add(oSalesOrderLI);
				}
			}
			// Sends the whole order; an exception here propagates through ExportQuote to
			// butExport_Click.
			oSalesORder.Add();
		}

		/// <summary>
		/// Builds an invoice instead of a sales order, with the same customer, header and per-line
		/// item-name and description rules as CreateSalesOrder.
		/// </summary>
		private void CreateInvoice(CommonLibrary.Quotation.clsQuotation oQuote)
		{
			Invoice oInvoice = new Invoice();
            oInvoice.QBConnectionString = sQBConnection;
			if (sCustomerID != null)
			{
				oInvoice.CustomerId = sCustomerID;
			}
			else
			{
                oInvoice.CustomerName = sCustomerName;
            }

			oInvoice.TransactionDate = DateTime.Now.ToShortDateString();
			oInvoice.IsToBePrinted = true;
			oInvoice.RefNumber = oQuote.QuoteNumber;

            foreach (CommonLibrary.Quotation.clsLineItemMaster oLineItemMaster in oQuote.LineItemMasters)
			{
                foreach (CommonLibrary.Quotation.clsLineItem oLI in oLineItemMaster.LineItems)
				{
					LineItemExtraData oExtraData = GetLineItemExtraData(oLI);

					InvoiceItem oInvoiceLI = new InvoiceItem();
					if (oLI.ConfiguratorType == CommonLibrary.ConfiguratorTypes.Configured && qbo.UseLineItemProductCode == true)
					{
						switch(eProductCodeField)
						{
							case ProductCodeFields.ProductCode:
								if (oLI.ProductCode != null && oLI.ProductCode.Trim().Length > 0)
								{
                                    oInvoiceLI.ItemName = oLI.ProductCode;
								}
								else
								{
                                    oInvoiceLI.ItemName = qbo.ItemName;
                                }
								break;
							case ProductCodeFields.WindowIDnnn:
								if (oExtraData.ShortConfigDesc != null && oExtraData.ShortConfigDesc.Trim().Length > 0)
								{
									oInvoiceLI.ItemName = oExtraData.ShortConfigDesc;
                                }
								else
								{
                                    oInvoiceLI.ItemName = qbo.ItemName;
                                }
								break;
						}
                    }
					else if (oLI.ConfiguratorType == CommonLibrary.ConfiguratorTypes.NonConfigured && qbo.UseLineItemProductCodeForNonConfig == true)
					{
						if (oLI.ProductCode != null && oLI.ProductCode.Trim().Length > 0)
						{
							oInvoiceLI.ItemName = oLI.ProductCode;
                        }
						else
						{
                            oInvoiceLI.ItemName = qbo.ItemName;
                        }
                    }
                    else
					{
                        oInvoiceLI.ItemName = qbo.ItemName;
                    }

                    if (oExtraData != null && oExtraData.LongConfigDesc != null && oExtraData.LongConfigDesc.Length > 0)
					{
						oInvoiceLI.Description = oExtraData.LongConfigDesc.Replace(System.Environment.NewLine.ToString(), " ");
					}
					else
					{
						oInvoiceLI.Description = oLI.Description.Replace("\n", " ");
					}
					oInvoiceLI.Quantity = oLI.Quantity.ToString();
                   
					oInvoiceLI.Rate = oLI.CustomerPrice.ToString("F2");     
                    
					oInvoice.LineItems.Add(oInvoiceLI);
				}
			}
			// Sends the whole invoice; a failure propagates and skips the sales order and the
			// status update in ExportQuote.
			oInvoice.Add();
        }

		/// <summary>
		/// Parses ExtraData and reads child elements of the root element. The size and rating
		/// elements take the value of their first attribute, and the two description elements take
		/// their inner text. For
		/// &lt;root&gt;&lt;shortconfigdesc&gt;ABC&lt;/shortconfigdesc&gt;&lt;/root&gt;,
		/// ShortConfigDesc becomes "ABC" and every other field stays null. Any parse error is
		/// swallowed and keeps the fields read so far. A new object is always returned, so callers
		/// read its fields without a null check.
		/// </summary>
		private LineItemExtraData GetLineItemExtraData(CommonLibrary.Quotation.clsLineItem oLI)
		{
			LineItemExtraData oData = new LineItemExtraData();
			XmlDocument doc = new XmlDocument();
			try
			{
				if (oLI.ExtraData != null && oLI.ExtraData.Length > 0)
				{
					doc.LoadXml(oLI.ExtraData);
					XmlNode N;
					XmlNode Root = doc.DocumentElement;
					if (Root != null)
					{
						// Get the RO Height
						N = Root.SelectSingleNode("roheight");
						if (N != null)
						{
							// Reads the attribute at index 0 whatever its name; on a node with no
							// attributes, Item returns null, .Value throws, and the catch ends the
							// parse.
							oData.RoughOpeningHeight = GetAttrValue(N, 0);
						}

						N = Root.SelectSingleNode("rowidth");
						if (N != null)
						{
							oData.RoughOpeningWidth = GetAttrValue(N, 0);
						}
						N = Root.SelectSingleNode("overallunitsize");
						if (N != null)
						{
							oData.OverAllUnitSize = GetAttrValue(N, 0);
						}
						N = Root.SelectSingleNode("uvalue");
						if (N != null)
						{
							oData.UValue = GetAttrValue(N, 0);
						}
						N = Root.SelectSingleNode("dprating");
						if (N != null)
						{
							oData.DPRating = GetAttrValue(N, 0);
						}
						N = Root.SelectSingleNode("longconfigdesc");
						if (N != null)
						{
							oData.LongConfigDesc = N.InnerText;
						}
						N = Root.SelectSingleNode("shortconfigdesc");
						if (N != null)
						{
							oData.ShortConfigDesc = N.InnerText;
						}
					}

				}
			}
			catch
			{
			}
			return oData;
		}

		/// <summary>
		/// Resolves the QuickBooks customer into sCustomerID/sCustomerName. The integration ID is
		/// tried first; if that lookup fails with code 702, the ship name is looked up by name
		/// instead, and any other InQB error is rethrown to the caller. With only a ship name, the
		/// lookup is by name. With neither, the user picks a customer in formChooseCustomer, and
		/// cancelling fails validation.
		/// </summary>
		private bool ValidQuoteForExport(CommonLibrary.Quotation.clsQuotation oQuote)
		{
			bool bDone = true;
			if (oQuote.clientinfo != null && ((oQuote.clientinfo.IntegrationID != null && oQuote.clientinfo.IntegrationID.Length > 0) || (oQuote.clientinfo.ShipName != null && oQuote.clientinfo.ShipName.Length > 0)))
			{
				Customer oQBCust = new Customer();
                oQBCust.QBConnectionString = sQBConnection;
				CommonLibrary.ClientsStruct oClient = oQuote.clientinfo;
				if (oClient.IntegrationID != null && oClient.IntegrationID.Length > 0)
				{
					try
					{
						oQBCust.Get(oClient.IntegrationID);
						sCustomerID = oClient.IntegrationID;
					}
					catch(InQBException oEx)
					{
						if (oEx.Code == 702)
						{
							try
							{
								oQBCust.GetByName(oClient.ShipName);
								// A match by name clears the ID, so the builders send CustomerName
								// instead of CustomerId.
								sCustomerID = null;
								sCustomerName = oClient.ShipName;
							}
							catch (Exception)
							{
                                CommonLibrary.ZALDETIABox.Show("Could not find customer " + oClient.ShipName + ". Export Failed", "Error");
								bDone = false;
							}
						}
						else
						{
							throw oEx;
						}
					}
				}
				else
				{
					try
					{
						oQBCust.GetByName(oClient.ShipName);
						sCustomerID = null;
						sCustomerName = oClient.ShipName;
					}
					catch (Exception)
					{
                        CommonLibrary.ZALDETIABox.Show("Could not find customer " + oClient.ShipName + ". Export Failed", "Error");
						bDone = false;
					}
				}
			}
			else
			{
				CommonLibrary.ZALDETIABox.Show("A client name or an integration ID is required for quote " + oQuote.UserQuoteNumber + ".", "Error");
				formChooseCustomer oFrm = new formChooseCustomer(sQBConnection);
				if (oFrm.ShowDialog(this) == DialogResult.OK)
				{
					Customer oQBCust = new Customer();
                    oQBCust.QBConnectionString = sQBConnection;
                    // The chosen ID is kept even if the check below fails; returning false still
                    // stops the export.
                    sCustomerID = oFrm.CustomerID;
					try
					{
						oQBCust.Get(sCustomerID);
					}
					catch(InQBException)
					{
                        CommonLibrary.ZALDETIABox.Show("Could not find customer " + sCustomerID + ". Export Failed", "Error");
						bDone = false;
					}
				}
				else
				{
					bDone = false;
				}
			}
			return bDone;
		}

		private int GetLineItemCount(CommonLibrary.Quotation.clsQuotation oQuote)
		{
			int iCount = 0;
			foreach(CommonLibrary.Quotation.clsLineItemMaster oLI in oQuote.LineItemMasters)
			{
				iCount += oLI.LineItemCount();
			}
			return iCount;
		}

		private void butReFresh_Click(object sender, System.EventArgs e)
		{
			LoadData(true);
		}

/// <summary>
/// Fills the client combo only once, shows it only to users with the ImportAllQuotes right, then
/// reloads. bLoading suppresses the reload that the combo's first selection would otherwise start.
/// </summary>
public void ReFreshData()
{
	bLoading = true;
	if (comboClients.Items.Count == 0)
	{
		LoadClients();
	}
	if(ZALDETIA.User.UserSecurityParser.ValidateSecurity(appObject.User.SecurityXML, "ImportAllQuotes") == true)
	{
		comboClients.Visible = true;
	}
	else
	{
		comboClients.Visible = false;
	}
	LoadData(true);
	bLoading = false;
}

	/// <summary>
	/// With Threaded, queues LoadDataThreaded on the thread pool and blocks in the modal progress
	/// dialog until the worker closes it; otherwise the list is filled directly.
	/// </summary>
	private void LoadData(bool Threaded)
	{
		if (Threaded)
		{
			CommonLibrary.ZALDETIAThreadBox5 oThreadBox = new CommonLibrary.ZALDETIAThreadBox5("Loading Quote List", "Quotes");
			ThreadPool.QueueUserWorkItem(LoadDataThreaded, oThreadBox);
			oThreadBox.ShowDialog();
			oThreadBox.Dispose();
			oThreadBox = null;
		}
		else
		{
			LoadData();
		}
	}

	/// <summary>
	/// Users with ImportAllQuotes see the quotes of the client chosen in the combo, and the list
	/// stays empty if no client is chosen; other users see their own quotes. The certified box
	/// picks the InclCertified query, and the show-all box is passed as the last argument.
	/// </summary>
	private void LoadData()
	{
		// The list and the other controls belong to the UI thread, so a call from the worker is
		// passed to that thread.
		if (InvokeRequired)
		{
			Invoke(new MethodInvoker(LoadData));
			return;
		}
		lock(this)
		{
			ArrayList oList = null;
			listView1.BeginUpdate();
			listView1.Items.Clear();
			if(ZALDETIA.User.UserSecurityParser.ValidateSecurity(appObject.User.SecurityXML, "ImportAllQuotes") == true)
			{
				if (comboClients.SelectedItem != null)
				{
                    if (chkIncludeCertified.Checked)
                    {
                        oList = appObject.RemoteDataAccess.GetQuotesNotIntegratedForClientInclCertified(((CommonLibrary.NameValue.NameGUID)comboClients.SelectedItem).ID, checkAllQuotes.Checked);
                    }
                    else
                    {
                        oList = appObject.RemoteDataAccess.GetQuotesNotIntegratedForClient(((CommonLibrary.NameValue.NameGUID)comboClients.SelectedItem).ID, checkAllQuotes.Checked);
                    }
				}
			}
			else
			{
                if (chkIncludeCertified.Checked)
                {
                    oList = appObject.RemoteDataAccess.GetQuotesNotIntegratedForUserInclCertified(appObject.User.UserID, checkAllQuotes.Checked);
                }
                else
                {
                    oList = appObject.RemoteDataAccess.GetQuotesNotIntegratedForUser(appObject.User.UserID, checkAllQuotes.Checked);
                }
			}
			if (oList != null)
			{
				foreach (WebCommon.QuotesDealerIntegrationData oQuoteItem in oList )
				{
					ListViewItem oItem;
					oItem = new ListViewItem(oQuoteItem.QuoteNumber);
					oItem.SubItems.Add(oQuoteItem.ProjectName);

                    oItem.SubItems.Add(oQuoteItem.QuoteName);
					
					oItem.SubItems.Add(oQuoteItem.PONumber); 

                    // The stored status number is cast to QuoteStatus so that its name is shown.
                    oItem.SubItems.Add(((CommonLibrary.Quotation.QuoteStatus)oQuoteItem.Status).ToString());

					oItem.SubItems.Add(oQuoteItem.IntegrationStatus.ToString());
                    // DateTime.MinValue means no integration date, and the cell is left blank.
                    if (oQuoteItem.IntegrationDate != DateTime.MinValue)
                    {
                        oItem.SubItems.Add(oQuoteItem.IntegrationDate.ToString());
                    }
                    else
                    {
                        oItem.SubItems.Add("");
                    }
					oItem.Tag = oQuoteItem.QuoteID;
					listView1.Items.Add(oItem);
				}
			}
			listView1.EndUpdate();
		}
	}

		private void checkAllQuotes_CheckedChanged(object sender, System.EventArgs e)
		{
			LoadData(true);
		}

        private void chkIncludeCertified_CheckedChanged(object sender, System.EventArgs e)
        {
            LoadData(true);
        }

		/// <summary>
		/// Manufacturers get their clients from the remote SQL access, and other users from local
		/// data. Selecting index 0 fires SelectedIndexChanged, which bLoading suppresses when the
		/// call comes from ReFreshData.
		/// </summary>
		private void LoadClients()
		{
			ZALDETIA.CommonLibrary.NameValue.NameGUIDList oClients;
			if (appObject.User.Manufacturer)
			{
				oClients = appObject.RemoteDataAccessSQL.GetAllClientsForUser2(appObject.User.UserID, true);
			}
			else
			{
				oClients = appObject.LocalDataAccess.GetAllClientsForUser2(appObject.User.UserID, false);
			}
			foreach (ZALDETIA.CommonLibrary.NameValue.NameGUID name in oClients)
			{
				comboClients.Items.Add(name);
			}
			if (comboClients.Items.Count > 0)
			{
				comboClients.SelectedIndex = 0;
			}
		}

		#region Event Handlers
		/// <summary>
		/// Clicking the same column again flips the order, and clicking another column starts
		/// ascending. For example, clicking column 2 twice sorts it ascending and then descending;
		/// clicking column 0 next sorts ascending with integer comparison.
		/// </summary>
		private void listView1_ColumnClick(object sender, ColumnClickEventArgs e)
		{
			// Get the new sorting column
			Type NewType = m_oTypes[e.Column];
        
			// Figure out the new sorting order
			if (e.Column != m_iColumn)
			{
				// Sort a new column, starting in ascending order
				m_iColumn = e.Column;
				m_eSortOrder = SortOrder.Ascending;
			}
			else 
			{
				// Sort the same column again, reversing the sorting order
				if (m_eSortOrder == SortOrder.Ascending)
					m_eSortOrder = SortOrder.Descending;
				 else
					m_eSortOrder = SortOrder.Ascending;
			}

			// Create the new list view item comparer
			listView1.ListViewItemSorter = new ZALDETIA.CommonLibrary.ListViewItemComparer(e.Column, m_eSortOrder, NewType);
		}
		#endregion

		/// <summary>
		/// Skipped during ReFreshData, which does its own load after the combo is filled.
		/// </summary>
		private void comboClients_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (bLoading == false)
			{
				LoadData(true);
			}
		}

		/// <summary>
		/// Runs on a pool thread. It starts the dialog, runs LoadData (which moves itself to the UI
		/// thread), and always signals the end in finally so that ShowDialog in LoadData(bool)
		/// returns. Exceptions from the load are swallowed, and the list keeps whatever it holds.
		/// </summary>
		private void LoadDataThreaded(object o)
		{
			CommonLibrary.ZALDETIAThreadBox5 NotifyBox = o as CommonLibrary.ZALDETIAThreadBox5;
			CommonLibrary.ZALDETIAThreadBox5.NoParameterDelegate oStartDelegate = NotifyBox.InitializeByDelegateOnly;
			CommonLibrary.ZALDETIAThreadBox5.NoParameterDelegate oEndDelegate = NotifyBox.TerminateByDelegateOnly;

			RunDelegateOnThreadedUI(NotifyBox, oStartDelegate, null);
			try
			{
				LoadData();
			}
			catch
			{
			}
			finally
			{
				RunDelegateOnThreadedUI(NotifyBox, oEndDelegate, null);
			}
		}

		/// <summary>
		/// Invokes the delegate on the dialog's thread only if its window was created; when options
		/// is null, the delegate is called with no arguments.
		/// </summary>
		private void RunDelegateOnThreadedUI(CommonLibrary.ZALDETIAThreadBox5 threadedDialog, Delegate inputDelegate, object[] options)
		{
			//invoke the delegate on the UI thread of the dialog to change the message text

			//don't process if the UI window was never actually created 
			if(threadedDialog.UICreated == true)
			{
				if(options != null)
				{
					threadedDialog.Invoke(inputDelegate, options);
				}
				else
				{
					threadedDialog.Invoke(inputDelegate);
				}
			}
		}

		/// <summary>
		/// Returns the value of the attribute at position Count, whatever its name.
		/// </summary>
		private string GetAttrValue(XmlNode node, int Count)
		{
			return node.Attributes.Item(Count).Value;
		}

		/// <summary>
		/// The options dialog edits qbo; on OK it is saved and then reloaded, so later exports use
		/// the stored values. Errors are shown in the error handler dialog.
		/// </summary>
		private void butOptions_Click(object sender, System.EventArgs e)
		{
			try
			{
				FormOptions formOptions = new FormOptions(sQBConnection, qbo);
				if (formOptions.ShowDialog(this) == DialogResult.OK)
				{
					qbo.Save();
					qbo.Load();
				}
			}
			catch(Exception oEx)
			{
				ZALDETIA.Errorhandler.ErrorHandler oEH = new ZALDETIA.Errorhandler.ErrorHandler(oEx);
				oEH.ShowDialog(this);
			}
		}

		public ExportObjectType ObjectType
		{
			get
			{
				return objectType;
			}
			set
			{
				objectType = value;
			}
		}

		public string DisplayName
		{
			get
			{
				return sDisplayName;
			}
			set
			{
				sDisplayName = value;
			}
		}

		public void QuoteCertified(Guid QuoteID)
		{
		}


		public void QuoteOrderAck(Guid QuoteID)
		{
		}
		/// <summary>
		/// Picks the source of the item name for configured lines in both the invoice and
		/// sales-order builders.
		/// </summary>
		public ProductCodeFields ProductCodeField
		{
			get
			{
				return eProductCodeField;
			}
			set
			{
				eProductCodeField = value;
			}
		}
	}
}
