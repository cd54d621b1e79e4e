using System;
using System.Linq;
using System.Windows.Forms;

using ZALDETIA.ApplicationConfiguration;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.PerformanceData;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.Controls.LineItemControl;
using ZALDETIA.IDataAccess;
using ZALDETIA.ParadigmPlus.ProgrammingPoints;
using ZALDETIA.QuoteManagement;
using ZALDETIA.User;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>
    /// The quote screen's line items: the line-item list (026) and the PO grid, the toolbar of line
    /// operations, and the quote they work on. Initialize opens a quote in it.
    /// </summary>
    public partial class MasterControlQoute
    {
        private clsQuotation m_oQuote;
        private AProgrammingPoints m_oProgrammingPoints;
        private EditItemShared m_oEditItemShared;
        private LineItemControlImageList m_oLineItemAndLineItemMasterImages;
        private StatusThreadHelper m_oQuoteOpenProgress;
        private object customLineItemData;
        private float fCustomerDiscount;

        // The price columns start visible; SetupLineItemControl can only switch them off.
        private bool bDealerCustomPriceVisible = true;
        private bool bCustomerCustomPriceVisible = true;
        private bool bLeadTimeVisible;
        private bool bCommentVisible;
        private bool bCommentLock;
        private bool bEditCustomerPrice;
        private bool bEditCustomLIQuantity;
        private bool bPKVersionVisible;
        private bool bDragNDropInside;
        private bool bShowDetailPage;
        private bool bShowCustomTotalDealerPrice;
        private bool bEditCustomTotalDealerPrice;
        private bool bTwoStepUser;
        private bool bIsManufacturer;
        private bool bReOrderQuote;
        private bool bUseCustomerListPriceCodes;
        private bool bResetNumberAfterDelete;
        private bool m_bConfigDrivenGlobalChanges;

        public MasterControlQoute()
        {
            InitializeComponent();
            this.wpfLineItemControl.LineItemContainer.LineItemSelectionChanged += (lim, li) => this.UpdateToolbarButtons();
        }

        public clsApplicationObject AppObject { get; private set; }

        public clsApplicationConfiguration AppConfig
        {
            get { return AppObject.AppConfig; }
        }

        private clsUser userObject
        {
            get { return AppObject.User; }
        }

        private ARemoteDataAccessSQL oDataAccess
        {
            get { return AppObject.RemoteDataAccessSQL; }
        }

        /// <summary>The quote shown.</summary>
        public clsQuotation Quote
        {
            get { return m_oQuote; }
        }

        /// <summary>No line may be added, edited, copied or deleted.</summary>
        public bool ReadOnly { get; set; }

        /// <summary>
        /// Opens the quote: the user's rights and the configuration decide the columns and the
        /// views, then the lines show. QuoteOpenProgress (may be null) is the quote-open progress
        /// dialog, closed once a new line's configurator has been started.
        /// </summary>
        public void Initialize(clsApplicationObject AppObject, AProgrammingPoints ProgrammingPoints, clsQuotation Quote, StatusThreadHelper QuoteOpenProgress)
        {
            this.AppObject = AppObject;
            this.m_oProgrammingPoints = ProgrammingPoints;
            this.m_oQuote = Quote;
            this.m_oQuoteOpenProgress = QuoteOpenProgress;
            this.m_oEditItemShared = new EditItemShared(AppObject, ProgrammingPoints);
            this.bIsManufacturer = AppObject.User.Manufacturer;
            this.bTwoStepUser = this.userObject.ValidateSecurity("TwoStep");
            this.bUseCustomerListPriceCodes = AppObject.UseCustomerListPriceCodes(Quote.ClientID);

            this.SetupLineItemControl(AppObject.LocalDataAccess.GetAllConfigurators(true, false));
            this.DisplayQuote();
        }

        /// <summary>Shows the quote's lines again in the list and the PO grid.</summary>
        private void DisplayQuote()
        {
            this.wpfLineItemControl.LineItemContainer.DisplayLineItems();
            this.lineItemMasterContainer.DisplayQuote();
            this.UpdateToolbarButtons();
        }

        /// <summary>Marks the quote changed; a heavy change (lines added, removed or priced) works out the quote totals again.</summary>
        private void QuoteSetDirty(bool bHeavy, clsQuotation Quote)
        {
            if (bHeavy)
                m_oEditItemShared.UpdateQuoteAfterLineChanges(Quote, fCustomerDiscount);
            Quote.OnSetQuoteDirty(true, Quote);
        }

        /// <summary>The line operations need a selected line; none is allowed on a read-only quote.</summary>
        private void UpdateToolbarButtons()
        {
            bool bSelected = this.wpfLineItemControl.LineItemContainer.SelectedLineItem != null;
            this.tsbtnNewLine.Enabled = !this.ReadOnly;
            this.tsbtnEditLine.Enabled = bSelected && !this.ReadOnly;
            this.tsbtnDeleteLine.Enabled = bSelected && !this.ReadOnly;
            this.tsbtnCopyLine.Enabled = bSelected && !this.ReadOnly;
            this.tsbtnCopyLineSplit.Enabled = bSelected && !this.ReadOnly;
            this.tsbtnCancelLine.Enabled = bSelected && !this.ReadOnly;
        }

        /// <summary>The line item of the selected row; null for a master row or no selection.</summary>
        private clsLineItem FindSelectedLI()
        {
            LineItemDisplayData oRow = this.wpfLineItemControl.LineItemContainer.SelectedLineItem;
            return oRow == null ? null : oRow.LineItem;
        }

        private clsLineItemMaster FindSelectedLIM()
        {
            LineItemDisplayData oRow = this.wpfLineItemControl.LineItemContainer.SelectedLineItem;
            return oRow == null ? null : oRow.LineItemMaster;
        }

        /// <summary>A locked line may be edited only with its own catalogue (configurator) version installed.</summary>
        private bool ICanEditThisLine(Guid ConfiguratorVersion)
        {
            return AppObject.LocalDataAccess.GetAllConfigurators(true, false).Cast<ConfiguratorStruct>().Any(c => c.ConfiguratorID == ConfiguratorVersion);
        }

        /// <summary>
        /// Takes the line off the quote (unless the programming points' BeforeDeleteLineItem refuses it);
        /// the lines are numbered again when the configuration asks it.
        /// </summary>
        private void DeleteItem(clsLineItemMaster oLIM)
        {
            if (oLIM == null || this.ReadOnly || !m_oProgrammingPoints.BeforeDeleteLineItem(m_oQuote, oLIM, AppObject))
                return;
            m_oQuote.DeleteLineItemMaster(oLIM);
            if (bResetNumberAfterDelete)
                m_oQuote.ResetLineItemMasterNumber();
            m_oProgrammingPoints.AfterDeleteLineItem(m_oQuote, AppObject);
            this.DisplayQuote();
            this.QuoteSetDirty(true, m_oQuote);
        }

        /// <summary>
        /// Adds a copy of the line (new IDs) at the end of the quote; CopiedLIMID is its ID. The
        /// copy's quantity is Quantity when that is positive. The programming points' BeforeCopyLineItem may refuse it.
        /// </summary>
        private bool CopyItem(clsLineItemMaster oLIM, bool bSplit, bool bAskQuantity, ref Guid CopiedLIMID, bool bKeepPosition, int Quantity, ref string ErrorMessage)
        {
            if (oLIM == null || this.ReadOnly || !m_oProgrammingPoints.BeforeCopyLineItem(m_oQuote, oLIM, AppObject))
                return false;
            clsLineItemMaster oCopy = oLIM.SmartClone(m_oQuote.LineItemMasterCount() + 1, false);
            if (Quantity > 0)
                oCopy.Quantity = Quantity;
            m_oQuote.AddLineItemMaster(oCopy);
            m_oProgrammingPoints.AfterCopyLineItem(m_oQuote, oLIM, oCopy, AppObject);
            CopiedLIMID = oCopy.LineItemMasterID;
            this.DisplayQuote();
            this.SelectLineItemMaster(CopiedLIMID);
            this.QuoteSetDirty(true, m_oQuote);
            return true;
        }

        /// <summary>Starts a new line in the configurator chosen (Guid.Empty: the user's first configurator).</summary>
        private bool NewItem(bool bFromTemplate, bool bFromStockUnit, Guid ConfiguratorChoice, out ConfigurationSessionPerformanceInfo PerformanceInfo)
        {
            PerformanceInfo = new ConfigurationSessionPerformanceInfo();
            EditItemSharedResults oResults;
            bool bOK = m_oEditItemShared.NewItem(m_oQuote, ConfiguratorChoice, this.ReadOnly, out oResults);
            this.UpdatesAfterNewOrEdit(oResults);
            return bOK;
        }

        private void CloseQuoteOpenProgressDialog()
        {
            if (m_oQuoteOpenProgress != null)
            {
                m_oQuoteOpenProgress.TerminateByDelegateOnly();
                m_oQuoteOpenProgress = null;
            }
        }

        /// <summary>Shows the edited or new line and selects it.</summary>
        private void UpdatesAfterNewOrEdit(EditItemSharedResults Results)
        {
            if (Results == null || !Results.Changed)
                return;
            this.DisplayQuote();
            this.SelectLineItemMaster(Results.LineItemMasterID);
            this.QuoteSetDirty(true, m_oQuote);
        }

        private void LineItemEdited(Guid LineItemMasterID)
        {
            this.SelectLineItemMaster(LineItemMasterID);
        }

        /// <summary>
        /// A new quote quantity from the PO grid: refused when negative; otherwise the master takes
        /// it, the programming points' AfterLIMQuantityChange hears of it, and the master's line items are priced for it.
        /// </summary>
        private bool ValidateAndUpdateServiceChargeForPOQtyChange(ref clsLineItemMaster LineItemMaster, float QuoteQty, Guid ConfiguratorID)
        {
            if (QuoteQty < 0 || float.IsNaN(QuoteQty))
                return false;
            float fOldQuantity = LineItemMaster.Quantity;
            LineItemMaster.Quantity = QuoteQty;
            m_oProgrammingPoints.AfterLIMQuantityChange(m_oQuote, LineItemMaster, AppObject, fOldQuantity);
            return true;
        }

        /// <summary>
        /// A quantity typed in the list (or sent by PerformEditRequest): on a line item when one is
        /// given, else on the master (then the programming points' AfterLIMQuantityChange hears of it).
        /// Refused when not positive.
        /// </summary>
        private bool ChangeQuantityWithMaxCheck(float Quantity, clsLineItemMaster oLIM, clsLineItem oLI, bool ShowMessages)
        {
            if (Quantity <= 0 || this.ReadOnly)
                return false;
            float fOldQuantity = oLIM.Quantity;
            if (oLI != null)
                oLI.Quantity = Quantity;
            else
                oLIM.Quantity = Quantity;
            m_oQuote.EditLineItemMaster(oLIM);
            if (oLI == null)
                m_oProgrammingPoints.AfterLIMQuantityChange(m_oQuote, oLIM, AppObject, fOldQuantity);
            this.wpfLineItemControl.LineItemContainer.RefreshLineItemMaster(oLIM.LineItemMasterID);
            this.QuoteSetDirty(true, m_oQuote);
            return true;
        }

        /// <summary>Customer custom pricing is edited only where the column is shown to this user.</summary>
        private bool EditCustomerCustomPricing(clsLineItem oLI, clsLineItemMaster oLIM)
        {
            if (!this.bCustomerCustomPriceVisible || this.ReadOnly)
                return false;
            this.SelectLineItemMaster(oLIM.LineItemMasterID);
            return true;
        }

        private void LineItemControlPO_ReorderFlagChecked(object sender, EventArgs e)
        {
            this.QuoteSetDirtyCustom();
        }

        private void lineItem1_DragOut(clsQuotation Quote, clsLineItemMaster LineItemMaster)
        {
            if (Quote == m_oQuote && LineItemMaster != null)
                this.DoDragDrop(LineItemMaster, DragDropEffects.Copy);
        }

        private void tsbtnNewLine_Click(object sender, EventArgs e)
        {
            ConfigurationSessionPerformanceInfo oPerformance;
            this.NewItem(false, false, this.userObject.ApplicationPreferences.DefaultConfiguratorChoice, out oPerformance);
        }

        private void tsbtnEditLine_Click(object sender, EventArgs e)
        {
            this.EditItem(this.FindSelectedLIM(), DateTime.Now, false);
        }

        private void tsbtnDeleteLine_Click(object sender, EventArgs e)
        {
            this.DeleteItem(this.FindSelectedLIM());
        }

        private void tsbtnCopyLine_Click(object sender, EventArgs e)
        {
            Guid gCopied = Guid.Empty;
            string sError = string.Empty;
            this.CopyItem(this.FindSelectedLIM(), false, false, ref gCopied, false, -1, ref sError);
        }
    }
}
