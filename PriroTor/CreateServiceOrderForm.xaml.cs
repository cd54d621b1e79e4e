/*
 * Runs a dialog that turns released quote lines into service-order child quotes, one per quote,
 * and orders each one while a status text block shows progress. The constructor checks the input.
 * If there is nothing to release, OK is enabled at once and no work starts. Otherwise
 * Window_ContentRendered removes the close button and starts a BackgroundWorker running
 * CreateServiceOrders. That method calls CreateChildServiceOrders for each quote with selected
 * lines, which in turn uses CreateServiceLine, CreateTouchTimeForServiceLine and the quantity
 * helpers; touch-time and reason-code lookups are cached in dictionaries shared across quotes.
 * Status text and the OK button change only through the dispatcher, and the window can close only
 * after OK sets m_bCanExit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Xml;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;
using static ZALDETIA.CommonLibrary.NotesHelper;
using ZALDETIA.CommonLibrary.DealerVendor;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.CommonLibrary.Quotation.QuoteLineItem;
using ZALDETIA.HelperClasses;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.ParadigmPlus.Log;
using ZALDETIA.ParadigmPlus.ProgrammingPoints;
using ZALDETIA.ParadigmPlus.WebCommon;
using ZALDETIA.QuoteManagement;
using ZALDETIA.UpdatePK;
using AlviLin;
using TelreRex;
using PriroTor.Resources;

namespace PriroTor
{
    /// <summary>
    /// Interaction logic for CreateServiceOrderForm.xaml
    /// </summary>
    public partial class CreateServiceOrderForm : System.Windows.Window
    {
        #region Constants

        /// <summary>
        /// These are the Win32 style index and the style bit that shows the title-bar system menu
        /// with its close button. Window_ContentRendered clears this bit while orders are being
        /// created.
        /// </summary>
        private const int GWL_STYLE = -16;
        private const int WS_SYSMENU = 0x80000;

        /// <summary>
        /// These reason code names are used when the custom configuration gives no ReasonCode for a
        /// touch-time flag type. They are looked up by name in m_dctReasonCodes, so a name missing
        /// from the loaded reason codes leaves ReasonCodeID unset.
        /// </summary>
        private const string FIELD_INSTALL_REASON_CODE = "Field Install";
        private const string ENHANCED_LOCKOUT_REASON_CODE = "Enhanced Lockout";

        #endregion

        #region Local Variables

        private CommonParameters m_oCommonParameters;
        /// <summary>
        /// The application object, quote operations and programming-point hooks are copied from
        /// CommonParameters in the constructor. They stay null when a null CommonParameters is
        /// passed.
        /// </summary>
        private clsApplicationObject m_oAppObject;
        private SimpleQuoteOperations m_oSimpleQuoteOperations;
        /// <summary>
        /// This holds the quotes and their line selections to release. Only entries whose
        /// HasSelectedLines is true are processed by CreateServiceOrders.
        /// </summary>
        private QuoteReleaseInformationCollection m_oQuoteCollection;
        /// <summary>
        /// This is the service type of this release. Its ID is written to the child's
        /// ExtraFields[5] and OR-ed into the parent's, its Code becomes the PO number and the
        /// fallback touch-time flag type, and IsLockout switches several defaults.
        /// </summary>
        private ServiceTypeSetting m_oSTSetting;
        private AProgrammingPoints m_oProgrammingPoints;
        /// <summary>
        /// This list is created on first access by IDsOfQuotesCreated. It receives the QuotationID
        /// of each child quote once the child has been saved.
        /// </summary>
        private List<Guid> m_lIDsOfQuotesCreated;

        /// <summary>
        /// The status text is always previous plus current. Previous grows by one line per finished
        /// quote; current holds the in-progress note, or the completion note at the end.
        /// </summary>
        private string m_sPreviousMessages = String.Empty;
        private string m_sCurrentMessage = String.Empty;

        /// <summary>
        /// This is set by the constructor when there are no quotes or no selected lines.
        /// Window_ContentRendered then never starts the background work.
        /// </summary>
        private bool m_bErrorDuringInitialization;
        /// <summary>
        /// This becomes the DialogResult when OK is clicked. The worker's finally block sets it to
        /// true, so it is true after any run even if some quotes failed. It stays false on an
        /// initialization error.
        /// </summary>
        private bool m_bReturnResult;
        /// <summary>
        /// OnClosing cancels every close until btnOK_Click sets this flag.
        /// </summary>
        private bool m_bCanExit;

        /// <summary>
        /// Touch-time IDs are keyed by flag type and filled on first use, so each flag type is read
        /// from the database at most once per window.
        /// </summary>
        private Dictionary<string, TouchTimeInformation> m_dctTouchTimeCache = new Dictionary<string, TouchTimeInformation>();
        /// <summary>
        /// This maps reason code names to their IDs. PopulateReasonCodeDictionary loads it once.
        /// </summary>
        private Dictionary<string, int> m_dctReasonCodes = new Dictionary<string, int>();

        private EditItemShared m_oEditItemShared;

        #endregion

        #region Win32 API

        /// <summary>
        /// Get the window style
        /// </summary>
        /// <param name="hWnd"></param>
        /// <param name="nIndex"></param>
        /// <returns></returns>
        [DllImport("user32.dll", SetLastError = true)]
        private static extern Int32 GetWindowLong(IntPtr hWnd, int nIndex);

        /// <summary>
        /// Set the window style
        /// </summary>
        /// <param name="hWnd"></param>
        /// <param name="nIndex"></param>
        /// <param name="dwNewLong"></param>
        /// <returns></returns>
        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);
        #endregion 

        #region Constructors

        /// <summary>
        /// The constructor stores the inputs and decides whether work can start. With a null or
        /// empty collection, or one with no selected lines, the status shows a message, OK is
        /// enabled at once and the error flag stops the worker from starting. Otherwise OK stays
        /// disabled until the worker finishes.
        /// </summary>
        public CreateServiceOrderForm(CommonParameters commonParameters, QuoteReleaseInformationCollection quoteInformation, ServiceTypeSetting releaseMode)
        {
            InitializeComponent();

            m_oCommonParameters = commonParameters;

            if (commonParameters != null)
            {
                m_oAppObject = commonParameters.AppObject;
                m_oSimpleQuoteOperations = commonParameters.SimpleQuoteOperations;
                m_oProgrammingPoints = commonParameters.ProgrammingPoints;
            }

            m_oQuoteCollection = quoteInformation;
            m_oSTSetting = releaseMode;

            if (m_oQuoteCollection == null || m_oQuoteCollection.Count == 0)
            {
                tbStatus.Text = Strings.NoQuotesProvidedMessage;
                btnOK.IsEnabled = true;
                m_bErrorDuringInitialization = true;
            }
            else if (!m_oQuoteCollection.HasSelectedLines)
            {
                tbStatus.Text = Strings.NoLinesProvidedMessage;
                btnOK.IsEnabled = true;
                m_bErrorDuringInitialization = true;
            }
            else
            {
                btnOK.IsEnabled = false;
            }

            m_oEditItemShared = new EditItemShared(m_oAppObject, m_oProgrammingPoints);

            this.Title = Strings.DelayedReleaseFormHeader;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// The list is created on first access, so callers never get null; it can be read before or
        /// after a run.
        /// </summary>
        public List<Guid> IDsOfQuotesCreated
        {
            get
            {
                if (m_lIDsOfQuotesCreated == null)
                {
                    m_lIDsOfQuotesCreated = new List<Guid>();
                }

                return m_lIDsOfQuotesCreated;
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// This runs after the first render, when the window has a native handle, so the style can
        /// be changed. On an initialization error nothing happens here and the user can only press
        /// OK.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            //Update the window style to remove the ability to close it using the 
			//'x' button until the save operation is complete
			if (!m_bErrorDuringInitialization)
		    {
		        var hwnd = new WindowInteropHelper(this).Handle;
		        // This reads the current style and clears only the WS_SYSMENU bit, keeping all
		        // other style bits, so the close button is gone during the run.
		        SetWindowLong(hwnd, GWL_STYLE, GetWindowLong(hwnd, GWL_STYLE) & ~WS_SYSMENU);

		        Cursor = System.Windows.Input.Cursors.Wait;
		        // The work runs off the UI thread so the window can keep drawing status updates.
		        // No completion handler is attached, so the finally block in CreateServiceOrders
		        // is what re-enables OK.
		        var backgroundWorker = new BackgroundWorker { WorkerReportsProgress = true };
		        backgroundWorker.DoWork += CreateServiceOrders;
		        backgroundWorker.RunWorkerAsync();
		    }
        }

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			// Every close attempt is cancelled, whether from the title bar or a keyboard shortcut,
			// until OK has been clicked.
			e.Cancel = !m_bCanExit;

			if (m_bCanExit)
			{
				Cursor = System.Windows.Input.Cursors.Arrow;
			}

			base.OnClosing(e);
		}

        /// <summary>
        /// OK is enabled only at construction on bad input, or by EnableOKButton when the worker
        /// ends. Clicking it allows the close and returns m_bReturnResult as the dialog result.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            m_bCanExit = true;
            DialogResult = m_bReturnResult;
            Close();
        }

        #endregion

        #region Local Methods

        /// <summary>
        /// This runs on a background thread and handles each quote with selected lines in turn,
        /// adding a released or failed line to the status for each one. An exception inside one
        /// quote is logged and reported, and the loop goes on with the next quote.
        /// </summary>
        private void CreateServiceOrders(object sender, DoWorkEventArgs e)
        {
            m_sPreviousMessages = string.Empty;

            try
            {
                foreach (QuoteReleaseInformation quoteInfo in m_oQuoteCollection)
                {
                    if (quoteInfo.HasSelectedLines)
                    {
                        // The message fields are written here and read by UpdateStatusTextBox on
                        // the UI thread, because controls are touched only through the dispatcher.
                        m_sCurrentMessage = string.Format(Strings.QuoteInProgressMessage, quoteInfo.QuoteNumber.ToString());
                        tbStatus.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(UpdateStatusTextBox));

                        try
                        {
                            var parentQuote = new clsQuotation();

                            // LoadQuote fills parentQuote through the ref argument, using the
                            // application name from the configuration.
                            m_oSimpleQuoteOperations.LoadQuote(quoteInfo.QuoteID, ref parentQuote, true, false, m_oAppObject.AppConfig.ApplicationName, false);

                            var createServiceOrderInfo = new CreateServiceOrderInfo(m_oAppObject, null)
                            {
                                ParentQuote = parentQuote,
                                ParentQuoteID = parentQuote.QuotationID
                            };

                            // A quote whose vendors fail validation is rejected before any child
                            // quote is built. The exception lands in the per-quote catch below and
                            // marks the quote as failed.
                            if (!QuoteValidationHelper.QuoteHasValidVendors(m_oAppObject, createServiceOrderInfo.ParentQuote, false))
                            {
                                throw new Exception(string.Format(Strings.QuoteHasInvalidVendorsErrorMessage, quoteInfo.QuoteNumber));
                            }

                            //Save parent quote back to clsQuotation object
                            parentQuote = createServiceOrderInfo.ParentQuote;

                            // Brand filtering is applied to the loaded parent before it is stored
                            // back on the info object that CreateChildServiceOrders works from.
                            QuoteServiceOrderHelper.ApplyBrandFiltering(m_oAppObject, parentQuote);

                            createServiceOrderInfo.ParentQuote = parentQuote;

                            CreateChildServiceOrders(createServiceOrderInfo, quoteInfo);

                            m_sCurrentMessage = string.Empty;
                            m_sPreviousMessages += string.Format(Strings.QuoteReleasedMessage, quoteInfo.QuoteNumber.ToString()) + Environment.NewLine;

                            tbStatus.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(UpdateStatusTextBox));
                        }
                        catch (Exception oException)
                        {
                            // On a failure the quote is reported as failed and the exception is
                            // written to DelayedReleaseError.log in the executing assembly's
                            // folder. Then the loop moves on.
                            m_sCurrentMessage = string.Empty;
                            m_sPreviousMessages += string.Format(Strings.QuoteFailedMessage, quoteInfo.QuoteNumber.ToString()) + Environment.NewLine;

                            var sLogLocation = Assembly.GetExecutingAssembly().Location;
                            // This cuts the path at its last backslash to get the folder; for
                            // example, folder\app.dll becomes folder.
                            sLogLocation = sLogLocation.Substring(0, sLogLocation.LastIndexOf("\\"));
                            var oLogUtility = new LogUtility(sLogLocation, "DelayedReleaseError.log", false);
                            oLogUtility.PostMessage(oException.Message, oException.Source, oException.StackTrace);

                            tbStatus.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(UpdateStatusTextBox));
                        }
                    }
                }

                // After the last quote, the completion note replaces the current message, one line
                // below the per-quote results.
                m_sCurrentMessage = Environment.NewLine + Strings.ReleaseCompleteMessage;
                tbStatus.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(UpdateStatusTextBox));
            }
            catch (Exception oException)
            {
                throw oException;
            }
            finally
            {
                // This runs whether or not an exception escaped, so OK is always re-enabled, the
                // cursor reset and the result set to true once the worker ends.
                btnOK.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(EnableOKButton));

                m_bReturnResult = true;
            }
        }

        /// <summary>
        /// This builds one service-order child quote from a parent quote and its release
        /// selections, then saves it and submits it as an order. The steps, in order: create the
        /// child and set its header data; flag the parent if it is fully released; scale the child
        /// masters to the released quantities; run the warranty and open checks; prune zeros;
        /// update product keys; rebuild the masters as service lines; save; and order. Any failed
        /// step throws, so the caller marks the quote as failed. It returns quietly when nothing is
        /// left or the before-save check declines.
        /// </summary>
        private void CreateChildServiceOrders(CreateServiceOrderInfo createServiceOrderInfo, QuoteReleaseInformation quoteInfo)
        {
            // This pricing mode is passed both to CreateChildQuote and to ResetLIMFieldsForCopy,
            // so both copy steps use the same setting.
            var isSimpleUnlockedPricing =
                m_oAppObject.AppConfig.AllowVendorIndependentPricingChanges ==
                AllowVendorIndependentPricingChanges.SimpleUnlocked;

            var childQuote = createServiceOrderInfo.ParentQuote.CreateChildQuote(ChildQuoteTypes.ServiceOrder,
                isSimpleUnlockedPricing);

            // RequestedDate must have a value, because Value throws when it is null. The same date
            // becomes the effective date, the requested date, the ship date and the header XML's
            // dateneeded.
            childQuote.SetSpecialHeaderDataDate("EffectiveDate", quoteInfo.RequestedDate.Value);
            childQuote.DateRequested = quoteInfo.RequestedDate.Value;

            // Expiration defaults to 360 days from today. When the configuration allows an
            // override, the configured number of days is used instead.
            int expirationDate = 360;
            if (m_oAppObject.AppConfig.AllowOverrideForQuoteExpirationDateDuringOrdering)
            {
                expirationDate = m_oAppObject.AppConfig.QuoteExpirationDaysInFutureForOrder;
            }

            childQuote.ExpirationDate = DateTime.Today.AddDays(expirationDate);

            childQuote.XMLCertificate = SubmitOrderHelper.GenerateXMLCertificate(childQuote);
            childQuote.ShipDate = quoteInfo.RequestedDate.Value;
            InjectRequestedDateIntoQuoteHeaderXML(childQuote, quoteInfo.RequestedDate.Value);

            // The release note is added as a single quote note, stamped with the current short
            // time and the user name.
            var noteData = new NoteData(quoteInfo.Note, DateTime.Now.ToShortTimeString(), m_oAppObject.User.UserName, NoteTypes.Quote);
            var noteDataList = new List<NoteData>
            {
                noteData
            };
            NotesHelper.UpdateQuoteNotes(childQuote, m_oAppObject.AppConfig.NoteStructure, m_oAppObject.User.UserName, noteDataList);

            // The parent counts as fully released only if every line that has available quantity
            // is selected and released in full; lines with zero or less available are ignored. For
            // example, lines with available 5 and release 5, and with available 0, keep the flag.
            // A line with available 5 and release 3 clears it and stops the scan.
            var parentQuoteCanBeDeleted = true;
            foreach (LineItemReleaseInformation lineItem in quoteInfo.LineItems)
            {
                if (lineItem.AvailableQuantity <= 0)
                {
                    // this line is having zeroed out to be skipped, and not even part of the new PO
                }
                else if (!lineItem.IsSelected || lineItem.ReleaseQuantity < lineItem.AvailableQuantity)
                {
                    //this line is only being partially released or not being released at all, so the parent quote will remain behind
                    parentQuoteCanBeDeleted = false;
                    break;
                }
            }
            if (parentQuoteCanBeDeleted)
            {
                // The parent's ExtraFields[5] is treated as a set of service type bits. An empty
                // value counts as 0, and a non-numeric one throws. For example, a stored 2 with
                // this type's ID 4 becomes 6, and releasing again leaves 6.
                int releaseStatuses;
                if (string.IsNullOrEmpty(createServiceOrderInfo.ParentQuote.ExtraFields[5].ToString()))
                {
                    releaseStatuses = 0;
                }
                else
                {
                    releaseStatuses = Convert.ToInt32(createServiceOrderInfo.ParentQuote.ExtraFields[5].ToString());
                }
                releaseStatuses = releaseStatuses | m_oSTSetting.ID;
                createServiceOrderInfo.ParentQuote.ExtraFields[5] = releaseStatuses.ToString();
            }

            // A null name keeps the name the child was given by CreateChildQuote.
            if (quoteInfo.NewQuoteName != null)
            {
                childQuote.QuotationName = quoteInfo.NewQuoteName;
            }

            // Unlike the parent's OR-ed value, the child's ExtraFields[5] holds only this service
            // type's ID. Fields 4 and 8 are reset to 0.
            childQuote.ExtraFields[5] = m_oSTSetting.ID.ToString();
            childQuote.ExtraFields[4] = "0";
            childQuote.ExtraFields[8] = "0";
            createServiceOrderInfo.ChildQuote = childQuote;

            //Set LIM Quantities
            for (int i = createServiceOrderInfo.ChildQuote.LineItemMasters.Count - 1; i >= 0; i--)
            {
                // The loop walks backwards over the child's masters, matching each to the release
                // data by SourceLineItemMaster. A selected match sets the master and all its lines
                // to that line's release quantity. Anything else is set to 0, so it is pruned
                // later instead of being removed here.
                clsLineItemMaster limToCopy = createServiceOrderInfo.ChildQuote.LineItemMasters[i];

                // does this LIM exist in the selected lines?
                if (quoteInfo.LineItems.Where(x => x.LineItemMasterID == limToCopy.SourceLineItemMaster).Count() > 0)
                {
                    // Only a selected line supplies a quantity. A match that is not selected gives
                    // null here and zeroes the master.
                    LineItemReleaseInformation correspondingLine = quoteInfo.LineItems.Where(x => x.LineItemMasterID == limToCopy.SourceLineItemMaster && x.IsSelected).FirstOrDefault();

                    if (correspondingLine != null)
                    {
                        SetLineItemMasterQuantity(limToCopy, correspondingLine.ReleaseQuantity);
                    }
                    else
                    {
                        // Set each line to 0 instead of removing the LIM entirely. This way only a single LIM is created when releasing lines from separate LIMs
                        SetLineItemMasterQuantity(limToCopy, 0);
                    }
                }
                else
                {
                    // Set each line to 0 instead of removing the LIM entirely. This way only a single LIM is created when releasing lines from separate LIMs
                    SetLineItemMasterQuantity(limToCopy, 0);
                }
            }

            createServiceOrderInfo.ChildQuote.ResetLIMFieldsForCopy(false,true,isSimpleUnlockedPricing,false);

            // Both the warranty update and the BeforeServiceOrderOpen hook must succeed. The hook
            // is not called when the warranty update fails, and either failure aborts this quote
            // with the same message.
            if ((!QuoteServiceOrderHelper.UpdateWarrantiesForServiceOrderQuotes(createServiceOrderInfo.AppObject, createServiceOrderInfo.ParentQuote, createServiceOrderInfo.ChildQuote, m_oProgrammingPoints))
            || (!m_oProgrammingPoints.BeforeServiceOrderOpen(createServiceOrderInfo)))
            {
                throw new Exception(string.Format(Strings.BeforeServiceOrderOpenFailedMessage, quoteInfo.QuoteNumber));
            }

            createServiceOrderInfo.ChildQuote = createServiceOrderInfo.ChildQuote;
            createServiceOrderInfo.ChildQuote.ChildType = ChildQuoteTypes.ServiceOrder;
            createServiceOrderInfo.ChildQuote.IsAlternateQuote = false;

            // Zero-quantity masters are cleared here. Further down, zero-quantity lines,
            // zero-quantity masters and masters left with no lines are removed as well.
            createServiceOrderInfo.ChildQuote.ClearZeroQuantityLineItemMasters();

            // Lockout releases use the fixed PO value LO; other releases use the service type
            // code. The value goes into the special header data, the PONumber property and the
            // header XML, so all three agree.
            if (m_oSTSetting.IsLockout)
            {
                childQuote.SetSpecialHeaderData("PONumber", "LO");
                childQuote.PONumber = "LO";
                VALDENORShared.UpdateQuoteHeaderFieldValue(childQuote, "ponumber", "LO");
            }
            else
            {
                childQuote.SetSpecialHeaderData("PONumber", m_oSTSetting.Code);
                childQuote.PONumber = m_oSTSetting.Code;
                VALDENORShared.UpdateQuoteHeaderFieldValue(childQuote, "ponumber", m_oSTSetting.Code);
            }

            // Service orders are marked as not shipping to the jobsite, in both the special and
            // the custom header data.
            childQuote.SetSpecialHeaderData("Ship to jobsite", "No");
            VALDENORShared.UpdateCustomQuoteHeaderFieldValue(childQuote, "ShipToJobsite", "No");

            // The service community ID is stored in ExtraFields[3] and in both header forms.
            // quoteInfo.ServiceCommunity must be set, because it is dereferenced here.
            childQuote.ExtraFields[3] = quoteInfo.ServiceCommunity.ServiceCommunityID.ToString();
            childQuote.SetSpecialHeaderData("Service Community", quoteInfo.ServiceCommunity.ServiceCommunityID.ToString());
            VALDENORShared.UpdateCustomQuoteHeaderFieldValue(childQuote, "ServiceCommunity", quoteInfo.ServiceCommunity.ServiceCommunityID.ToString());

            foreach (clsLineItemMaster lim in createServiceOrderInfo.ChildQuote.LineItemMasters)
            {
                lim.RemoveZeroQuantityLineItems();
            }

            createServiceOrderInfo.ChildQuote.RemoveZeroQuantityLineItemMasters();
            createServiceOrderInfo.ChildQuote.RemoveLineItemMastersWithNoLineItems();

            // If every line was zeroed out, nothing is saved or ordered. No exception is thrown,
            // so the caller still reports the quote as released.
            if (createServiceOrderInfo.ChildQuote.LineItemMasterCount() == 0)
            {
                // there's nothing to submit for this child quote
                return;
            }

            // Masters are renumbered after pruning, and then every line is unlocked before the
            // product-key update changes them.
            createServiceOrderInfo.ChildQuote.ResetLineItemMasterNumber();

            var childServiceQuote = createServiceOrderInfo.ChildQuote;
            foreach (clsLineItemMaster oLIM in childServiceQuote)
            {
                foreach (clsLineItem oLI in oLIM.LineItems)
                {
                    oLI.IsLocked = false;
                }
            }

            //** Update PKs for ORDER ONLY, if no PK exists **
            bool bCheckForExistingPK = (childQuote.ChildType !=
                ChildQuoteTypes.ServiceOrder ||
                (!m_oAppObject.AppConfig.EditServiceLinesWithOriginalPK &&
                 !m_oAppObject.AppConfig.ServiceOrdersSkipPKUpdate));

            // The product-key update runs unless service orders are set to skip it. The child type
            // is ServiceOrder at this point, and inside this branch the skip setting is false. So
            // the existing-key check is on exactly when EditServiceLinesWithOriginalPK is off, and
            // its negation is passed as the companion flag.
            if (!m_oAppObject.AppConfig.ServiceOrdersSkipPKUpdate)
            {
                var lineItemMasterIDs = new List<Guid>();
                // The IDs of every current child master are collected so the update covers exactly
                // those masters.
                lineItemMasterIDs.AddRange(
                    (((System.Collections.ArrayList)childQuote.LineItemMasters).ToArray()).Select(
                    x => ((clsLineItemMaster)x).LineItemMasterID).ToList());
                var updateLinesLogicOrder = new UpdateLineItemsLogic(childServiceQuote,
                    m_oAppObject, m_oAppObject.DataAccess, m_oProgrammingPoints,
                    false,
                    false, false, bCheckForExistingPK, !bCheckForExistingPK, false, lineItemMasterIDs);

                updateLinesLogicOrder.ProcessLineItems(
                    true, false, false, CultureInfo.InvariantCulture.LCID, false, false);

                // After a successful update, each master whose vendor ID is above 0 and whose
                // vendor is of type Other becomes a service placeholder. All three price levels on
                // its lines are set to 0 and locked. A failed update aborts this quote.
                if (updateLinesLogicOrder.Success)
                {
                    createServiceOrderInfo.ChildQuote = childServiceQuote;
                    // For lines that have been set to have no actual PK, clear out the prices
                    foreach (clsLineItemMaster lim in createServiceOrderInfo.ChildQuote.LineItemMasters)
                    {
                        int vndNum = lim.DealerVendor.VendorID;
                        if (vndNum > 0)
                        {
                            DealerVendorDefinition dlVendor = m_oAppObject.VendorDefinitionList.GetVendor(vndNum);
                            if (dlVendor.Type == DealerVendorType.Other)
                            {
                                lim.DMSServicePlaceholder = true;
                                foreach (clsLineItem tmpLine in lim.LineItems)
                                {
                                    tmpLine.ManufacturerPrice = 0;
                                    tmpLine.ManufacturerExtendedPrice = 0;
                                    tmpLine.ManufacturerPricingLocked = true;
                                    tmpLine.DealerPrice = 0;
                                    tmpLine.DealerExtendedPrice = 0;
                                    tmpLine.DealerPriceLocked = true;
                                    tmpLine.CustomerPrice = 0;
                                    tmpLine.CustomerExtendedPrice = 0;
                                    tmpLine.CustomerPriceLocked = true;
                                }
                            }
                        }
                    }
                }
                else
                {
                    throw new Exception(Strings.UpdatingLinesFailedErrorMessage);
                }
            }

            //Smart Clone so that each line item master orders separately
            var listOfLIMs = new List<clsLineItemMaster>();
            // The masters are first copied into a list, because the loop below removes each one
            // from the child quote's collection while it runs.
            foreach (clsLineItemMaster oLIM in createServiceOrderInfo.ChildQuote.LineItemMasters)
            {
                listOfLIMs.Add(oLIM);
            }

		    // orderQuote collects the service masters built in the loop below. CreateServiceLine
		    // numbers lines and masters against it, and its masters are then copied into the
		    // child.
		    var orderQuote = createServiceOrderInfo.ChildQuote.SmartClone(false);

            foreach (clsLineItemMaster oLIM in listOfLIMs)
            {
                // This maps source line ID to release quantity for the selected line items of this
                // master's source. It is filled only when at least one such line exists, which
                // also sets addDictionaryItem. Add throws on a duplicate LineItemID.
                var tmpQuantityDictionary = new Dictionary<Guid, int>();
                var addDictionaryItem = false;
                // Here we don't care about lines with no serivce type, only lines with the appropriate service type
                if (quoteInfo.LineItems.Where(x =>
                    x.LineItemMasterID == oLIM.SourceLineItemMaster && x.IsLineItem &&
                    x.IsSelected).Count() > 0)
                {
                    foreach (LineItemReleaseInformation lineItemInfo in quoteInfo.LineItems)
                    {
                        if (lineItemInfo.LineItemMasterID == oLIM.SourceLineItemMaster &&
                            lineItemInfo.IsLineItem && lineItemInfo.IsSelected)
                        {
                            tmpQuantityDictionary.Add(lineItemInfo.LineItemID, lineItemInfo.ReleaseQuantity);
                        }
                    }
                    addDictionaryItem = true;
                }

                foreach (clsLineItem oLI in oLIM.LineItems)
                {
                    // For example, suppose service line S and product line P in the same master
                    // share ExtraFields[3], P has no service type and P's source was released with
                    // quantity 3. The master quantity becomes 3, S takes P's SourceLineItem, and
                    // CreateServiceLine makes a new master of quantity 3 for S.
                    if (VALDENORShared.HasServiceType(oLI, m_oSTSetting))
                    {
                        //This part is to make sure that if there is a check box selected on the line (this is the 
                        //"IsLineItem" property on the LineItemReleaseInformation class), then the corresponding service code will
                        //be added to the new order quote. This will stop the previous issues where a single item release wouldn't
                        //be carried over to a service quote because the service code happened to be on another line in the same LIM.

                        // We should only skip over lines if the line that corresponds with the 
                        // child line had a service order ID on it. The issue arises when we are releasing a single
                        // line on a LIM with multiple lines. Before, if the lines were sold to different service commuities
                        // we would lose the other lines and not release them. This occurred because we first checked if the
                        // user had selected the line they were releasing, and then we checked to see if the indiviual line
                        // being checked from the quote was equal to the child line. Therefore, before, if the user was releasing
                        // Line X, but the LIM contained Line Y, Line Y would be skipped if the LIMs were in the same quote.

                        if (addDictionaryItem)
                        {
                            var foundMatchingLine = false;
                            foreach (clsLineItem currentLine in oLIM.LineItems)
                            {
                                if (currentLine.ExtraFields[3].Equals(oLI.ExtraFields[3]) && tmpQuantityDictionary.ContainsKey(currentLine.SourceLineItem) && !VALDENORShared.HasServiceType(currentLine, m_oSTSetting))
                                {
                                    // Need to set the LIM quantity to be the quantity from the current line, so that the correct quantity of touch times
                                    // get computed in RefreshServiceBOM from the LineItemReleaseInformation data. Otherwise if the user releases full lines instead of setting a quantity
                                    // to release, the new child quote will end up having the correct number of lines but the incorrect quantities on the LIM and the individual lines.
                                    oLIM.Quantity = tmpQuantityDictionary[currentLine.SourceLineItem];
                                    oLI.SourceLineItem = currentLine.SourceLineItem;
                                    foundMatchingLine = true;
                                    break;
                                }
                            }

                            // When release data exists but no paired line is found, this service
                            // line is dropped. When there is no release data for the master, every
                            // service-type line becomes a service master.
                            if (!foundMatchingLine)
                            {
                                continue;
                            }
                        }

                        orderQuote.LineItemMasters.Add(CreateServiceLine(orderQuote, oLIM, oLI));
                    }
                }

                // Once every pass has run, the child holds the masters gathered in orderQuote in
                // place of the originals.
                createServiceOrderInfo.ChildQuote.LineItemMasters.Remove(oLIM);

                //Copy over for order so it has the correct LIM quantity
                // orderQuote keeps the masters of earlier passes, which number the new ones; only
                // masters not yet in the child quote are added.
                if (orderQuote.LineItemMasters.Count > 0)
                {
                    foreach (clsLineItemMaster lim in orderQuote.LineItemMasters)
                    {
                        // orderQuote's whole list is scanned on every pass, so the Contains check
                        // keeps masters from being added twice. For example, pass one adds A; pass
                        // two sees A and B and adds only B.
                        if (!createServiceOrderInfo.ChildQuote.LineItemMasters.Contains(lim))
                            createServiceOrderInfo.ChildQuote.AddLineItemMaster(lim);
                    }
                }
            }
            // If the before-save check declines, this quote ends without saving and without an
            // error.
            if (!QuoteServiceOrderHelper.BeforeServiceOrderSave(createServiceOrderInfo, m_oProgrammingPoints))
            {
                return;
            }

            // Saving, the after-save hook, recording the ID and updating the parent's child flag
            // all happen before the order is sent. A later ordering failure therefore leaves a
            // saved child quote whose ID is already in IDsOfQuotesCreated.
            QuoteHelper.SaveChildQuote(createServiceOrderInfo.ParentQuote, createServiceOrderInfo.ChildQuote, m_oAppObject, m_oSimpleQuoteOperations, m_oProgrammingPoints);

            m_oProgrammingPoints.AfterServiceOrderSave(createServiceOrderInfo);
            IDsOfQuotesCreated.Add(createServiceOrderInfo.ChildQuote.QuotationID);

            m_oSimpleQuoteOperations.UpdateChildQuoteFlag(createServiceOrderInfo.ParentQuote);

            var sErrorMessage = string.Empty;
            var tmpLineItemMasterHashCodeList = new LineItemMasterHashCodeList();
            // Errors from the hash code request, from DoOrder and from parsing the response are
            // gathered into sErrorMessage. They are rethrown below together with the child quote
            // number.
            try
            {
                // this will recalculate and update any line item masters as needed, and throw if there are problems
                if (m_oAppObject.RemoteDataAccess.DoGetHashCodesForLineItemMasters(
                       ref tmpLineItemMasterHashCodeList, m_oAppObject.User.MachineID, m_oAppObject.User.UserID, createServiceOrderInfo.ChildQuote.QuotationID) == ReturnCodes.Complete)
                {
                    string sResponseXML = string.Empty;
                    m_oAppObject.RemoteDataAccess.DoOrder(
                            createServiceOrderInfo.ChildQuote, ref sResponseXML,
                            tmpLineItemMasterHashCodeList, Guid.Empty, m_oAppObject.User.Manufacturer);
                    if (!String.IsNullOrEmpty(sResponseXML))
                    {
                        var xdoc = new XmlDocument();
                        xdoc.LoadXml(sResponseXML);

                        // The response is accepted only when the root element's first attribute is
                        // orderpending. An empty response is treated as success.
                        var sResponseCode = xdoc.DocumentElement.Attributes.Item(0).Value;

                        if (sResponseCode != "orderpending")
                        {
                            sErrorMessage = string.Format(Strings.UnexpectedResponseReturnedDuringChildQuoteOrderMessage, sResponseCode);
                        }
                    }
                }
                else
                {
                    sErrorMessage = Strings.UnableToRetrieveLineHashCodesDuringChildQuoteOrderMessage;
                }
            }
            catch (Exception oException)
            {
                sErrorMessage = oException.Message;
            }

            if (!String.IsNullOrEmpty(sErrorMessage))
            {
                throw new Exception(string.Format(Strings.ChildQuoteMayNotHaveBeenOrderedMessage, 
                    createServiceOrderInfo.ChildQuote.QuoteNumber, Environment.NewLine, sErrorMessage));
            }
        }

        /// <summary>
        /// This writes the requested date, formatted with the invariant culture, into the Value
        /// attribute of the header XML's dateneeded node. If that node is absent, the XML is left
        /// unchanged.
        /// </summary>
        private void InjectRequestedDateIntoQuoteHeaderXML(clsQuotation quote, DateTime requestedDate)
        {
            var quoteHeaderXML = quote.QuoteHeader.QuoteHeaderXML;
            var xDoc = new XmlDocument();
            xDoc.LoadXml(quoteHeaderXML);
            XmlNode headerNode = xDoc.SelectSingleNode("QuoteHeaderXML/QuoteHeaderData/QuoteHeader/dateneeded");

            if (headerNode != null)
            {
                headerNode.Attributes["Value"].Value = requestedDate.ToString(CultureInfo.InvariantCulture);
                quote.QuoteHeader.QuoteHeaderXML = xDoc.InnerXml;
            }
        }

        /// <summary>
        /// This function does all of the work involved with creating a service line and line item master for the child quote
        /// </summary>
        /// <param name="quote"></param>
        /// <param name="lineItemMaster"></param>
        /// <param name="lineToCopyFrom"></param>
        /// <returns>The created clsLineItemMaster</returns>
        private clsLineItemMaster CreateServiceLine(clsQuotation quote, clsLineItemMaster lineItemMaster, clsLineItem lineToCopyFrom)
        {
            // When the quote or the master is null, this returns null. Otherwise it builds a new
            // master with a single ServiceBom line sized to the source master's quantity. The
            // master carries the source master's source ID, original ID and hash codes, and the
            // line gets one touch time.
            if (quote != null && lineItemMaster != null)
            {
                clsLineItemMaster lim = LineItemMasterHelper.CreateLIMObjectForNewLine(quote, false, m_oAppObject);
                SetLineItemMasterQuantity(lim, lineItemMaster.Quantity);

                var tempLine = new clsLineItem();

                tempLine.ShipDate = quote.ShipDate;
                tempLine.Quantity = lineItemMaster.Quantity;

                //If AppConfig.UniqueMinorLineNumber is true, the new line needs
                //the next minor line number from the quote rather than the greatest minor line number of the 
                //parent lim + 1.
                if (m_oAppObject.AppConfig.UniqueMinorLineNumber)
                {
                    tempLine.Number = quote.NextLineItemNumber;
                }
                else
                {
                    tempLine.Number = lim.GreatestMinorNumber + 1;
                }
                
                tempLine.ConfiguratorType = ConfiguratorTypes.ServiceBom;
                tempLine.UserContext = m_oAppObject.User.UserContext;

                lim.AddLineItem(tempLine);
                lim.SourceLineItemMaster = lineItemMaster.SourceLineItemMaster;
                lim.OriginalHashCode = lineItemMaster.OriginalHashCode;
                lim.OriginalLineItemMasterID = lineItemMaster.OriginalLineItemMasterID;
                lim.OriginalUnitConfigurationHashCode = lineItemMaster.OriginalUnitConfigurationHashCode;
                // Lockout lines take their description from the LockoutStatus custom header field.
                // Other lines copy the description of the source line.
                if (m_oSTSetting.IsLockout)
                {
                    tempLine.Description = VALDENORShared.GetCustomQuoteHeaderFieldValue(quote.QuoteHeader.QuoteHeaderXML, "LockoutStatus");
                }
                else
                {
                    tempLine.Description = lineToCopyFrom.Description;
                }
                // The room is read from the source master, not from the new one.
                tempLine.Room = VALDENORShared.GetLineItemMasterRoom(lineItemMaster);

                // Any existing touch times are cleared and replaced by exactly one, built from the
                // source master.
                tempLine.TouchTimes.Clear();
                var tmpLineItemTouchTime = CreateTouchTimeForServiceLine(lineItemMaster, tempLine);
                tempLine.TouchTimes.Add(tmpLineItemTouchTime);

                if (lineToCopyFrom != null)
                {
                    // This copies ExtraFields 2 to 4, including field 3, which is used to pair
                    // service lines with released lines. It also copies the source and original
                    // line IDs.
                    tempLine.ExtraFields[2] = lineToCopyFrom.ExtraFields[2];
                    tempLine.ExtraFields[3] = lineToCopyFrom.ExtraFields[3];
                    tempLine.ExtraFields[4] = lineToCopyFrom.ExtraFields[4];
                    tempLine.SourceLineItem = lineToCopyFrom.SourceLineItem;
                    tempLine.OriginalLineItemID = lineToCopyFrom.OriginalLineItemID;
                }

                // Done
                return lim;
            }

            return null;
        }

        /// <summary>
        /// Creates the touch time for a single service line
        /// </summary>
        /// <param name="lineItemMaster"></param>
        /// <param name="serviceLine"></param>
        /// <returns></returns>
        private LineItemTouchTime CreateTouchTimeForServiceLine(clsLineItemMaster lineItemMaster, clsLineItem serviceLine)
        {
            // The touch time starts with quantity 1 multiplied by the line quantity, marked as no
            // charge and not complete. Its IDs and total time come from a lookup by flag type;
            // crew size, skill, reason and rate come from the custom configuration or from
            // defaults.
            var tmpLineItemTouchTime = new LineItemTouchTime();
            tmpLineItemTouchTime.LineItemID = serviceLine.LineItemID;
            tmpLineItemTouchTime.Quantity = 1;
            tmpLineItemTouchTime.MultiplyByLineQty = true;
            tmpLineItemTouchTime.NoCharge = true;
            tmpLineItemTouchTime.Complete = false;

            var tmpFlagType = string.Empty;
            var tmpTTFlagValue = string.Empty;

            // get the serial number component/problem/service codes
            foreach (clsLineItem lineItem in lineItemMaster.LineItems)
            {
                // The flag type is taken from the first master line that has this service type and
                // a touch-time flag. If no line has one, the service type code is used.
                if (VALDENORShared.HasServiceType(lineItem, m_oSTSetting) && VALDENORShared.HasTouchTimeFlag(lineItem, out tmpTTFlagValue))
                {
                    tmpFlagType = tmpTTFlagValue;
                    break;
                }
            }

            if (string.IsNullOrEmpty(tmpFlagType))
            {
                // There is no touch time for this line item master, so use the default touch time flag type
                tmpFlagType = m_oSTSetting.Code;
            }

            TouchTimeInformation touchTimeInformation = null;
            // Is the touch time information in the cache and have we already created a touch time for this flag type?
            if (!m_dctTouchTimeCache.ContainsKey(tmpFlagType))
            {
                // On a cache miss the database is queried with the configured connection string. A
                // null result throws and nothing is cached, so a later call tries again.
                var dataAccess = new RemoteDataAccess();
                touchTimeInformation = dataAccess.GetTouchTimeIDs(m_oAppObject.AppConfig.SQLServerConnectionString, tmpFlagType);
                if (touchTimeInformation == null)
                {
                    throw new Exception(string.Format(Strings.TouchTimeInformationLoadFailedMessage, tmpFlagType));
                }

                m_dctTouchTimeCache.Add(tmpFlagType, touchTimeInformation);
            }
            else
            {
                touchTimeInformation = m_dctTouchTimeCache[tmpFlagType];
            }

            if (touchTimeInformation == null)
            {
                throw new Exception(string.Format(Strings.TouchTimeInformationLoadFailedMessage, tmpFlagType));
            }

            tmpLineItemTouchTime.ComponentID = touchTimeInformation.ComponentID;
            tmpLineItemTouchTime.ProblemID = touchTimeInformation.ProblemID;
            tmpLineItemTouchTime.ServiceID = touchTimeInformation.ServiceID;
            tmpLineItemTouchTime.TotalTime = touchTimeInformation.TouchTime;

            // Reason codes are loaded only on the first call with results. Later calls return at
            // once.
            PopulateReasonCodeDictionary();

            // Crew size, skill level, reason code and rate type come from the custom configuration when present
            var crewSize = 0;
            // Each setting is read per flag type from the custom XML. When a setting is absent,
            // the defaults are crew size 1 for lockout and 2 otherwise, skill level 1 and rate
            // type 3. A value that is present but not numeric gives 0, because TryParse sets its
            // out argument to 0 on failure.
            string crewSizeValue;
            if (VALDENORCustomConfiguration.GetCustomKeyValueConfigSetting(tmpFlagType, "CrewSize", out crewSizeValue, m_oAppObject.AppConfig.CustomXML))
            {
                int.TryParse(crewSizeValue, out crewSize);
            }
            else if (m_oSTSetting.IsLockout)
            {
                crewSize = 1;
            }
            else
            {
                crewSize = 2;
            }

            var skillLevel = 0;
            string skillLevelValue;
            if (VALDENORCustomConfiguration.GetCustomKeyValueConfigSetting(tmpFlagType, "SkillLevel", out skillLevelValue, m_oAppObject.AppConfig.CustomXML))
            {
                int.TryParse(skillLevelValue, out skillLevel);
            }
            else
            {
                skillLevel = 1;
            }

            string reasonCode;
            if (!VALDENORCustomConfiguration.GetCustomKeyValueConfigSetting(tmpFlagType, "ReasonCode", out reasonCode, m_oAppObject.AppConfig.CustomXML))
            {
                // Without a configured reason code name, lockouts use the enhanced lockout name
                // and other releases use the field install name.
                reasonCode = m_oSTSetting.IsLockout ? ENHANCED_LOCKOUT_REASON_CODE : FIELD_INSTALL_REASON_CODE;
            }

            var rateType = 0;
            string rateTypeValue;
            if (VALDENORCustomConfiguration.GetCustomKeyValueConfigSetting(tmpFlagType, "RateType", out rateTypeValue, m_oAppObject.AppConfig.CustomXML))
            {
                int.TryParse(rateTypeValue, out rateType);
            }
            else
            {
                rateType = 3;
            }

            tmpLineItemTouchTime.CrewSize = crewSize;
            tmpLineItemTouchTime.SkillLevel = skillLevel;
            // A reason code name that is not in the loaded codes leaves ReasonCodeID at its
            // default.
            if (m_dctReasonCodes.ContainsKey(reasonCode))
            {
                tmpLineItemTouchTime.ReasonCodeID = m_dctReasonCodes[reasonCode];
            }
            tmpLineItemTouchTime.RateType = (TouchTimeRateType)rateType;
            return tmpLineItemTouchTime;
        }

        private void PopulateReasonCodeDictionary()
        {
            // A non-empty dictionary means it is already loaded. When a code appears more than
            // once, the first ID wins. An empty result leaves the dictionary empty, so the next
            // call queries again.
            if (m_dctReasonCodes.Count > 0)
            {
                return;
            }

            foreach (ReasonCode code in m_oAppObject.RemoteDataAccessSQL.GetReasonCodes(true, false, false, false, false, false))
            {
                if (!m_dctReasonCodes.ContainsKey(code.Code))
                {
                    m_dctReasonCodes.Add(code.Code, code.ID);
                }
            }
        }

        #region SetLineItemMasterQuantity

        /// <summary>
        /// This sets the master and every line beneath it, nested lines at any depth included, to
        /// the same quantity. For example, a master at 4 set to 2 leaves the master, every line and
        /// every sub-line at 2.
        /// </summary>
        private void SetLineItemMasterQuantity(clsLineItemMaster lineItemMaster, float quantity)
        {
            lineItemMaster.Quantity = quantity;

            foreach (clsLineItem lineItem in lineItemMaster.LineItems)
            {
                SetLineItemQuantity(lineItem, quantity);
            }
        }

        /// <summary>
        /// This recurses through nested lines, so children of children receive the same quantity.
        /// </summary>
        private void SetLineItemQuantity(clsLineItem lineItem, float quantity)
        {
            lineItem.Quantity = quantity;

            foreach (var tempLineItem in lineItem.LineItems)
            {
                SetLineItemQuantity(tempLineItem, quantity);
            }
        }
        #endregion

        private void UpdateStatusTextBox()
        {
            // This runs on the UI thread through the dispatcher and rebuilds the whole text from
            // both message fields each time.
            tbStatus.Text = m_sPreviousMessages + m_sCurrentMessage;
        }

        private void EnableOKButton()
        {
            // This runs on the UI thread when the worker ends. It enables OK and puts back the
            // arrow cursor set to Wait when the work started.
            btnOK.IsEnabled = true;
            Cursor = System.Windows.Input.Cursors.Arrow;
        }

        #endregion
    }
}
