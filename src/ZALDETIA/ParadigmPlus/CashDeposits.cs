/*
 * Shows one quote's cash deposits and refunds in a dialog and lets the user add, edit, void or
 * delete, complete and refund them. The payment list given to the constructor is the shared state.
 * Each handler changes entries in it, moves their status through ProcessPayment, ProcessRefund or
 * ProcessVoid, saves them with SaveQuotePayment (which also sets PaymentID), and then calls
 * PopulateForm to rebuild the list view from the list. Card transactions go through the QuickBooks
 * Merchant Services integration when it is configured, and are retried after a new session ticket
 * if the call returns BadXMLSchema. Without the integration the user confirms the card transaction
 * and placeholder result XML is stored. The dialog closes with OK only when something was changed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Globalization;
using System.Xml;

using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;
using ZALDETIA.ParadigmPlus.WebCommon;
using ZALDETIA.QuickBooksMerchantServicesIntegration;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.GeneralUI.GeneralUIResources;


namespace ZALDETIA.ParadigmPlus
{
  /// <summary>
  /// Modal dialog: a caller can tell from an OK result that the payment list or saved payments were
  /// changed while it was open.
  /// </summary>
  public class CashDeposits : System.Windows.Forms.Form
  {
    private System.Windows.Forms.HelpProvider hpHelpProvider;
    /// <summary>
    /// Used by the HelpProvider set up in the constructor, so the form's help button and help key
    /// open this topic in the compiled help file.
    /// </summary>
    private const string HELP_FILE_NAME = "BrabeRen.chm";
      private const string HELP_FILE_TOPIC = "BrabeRen/The_Quote_Header/Cash_Deposits_Form.htm";

    /// <summary>
    /// The one list every handler reads and changes; PopulateForm shows its entries, and each list
    /// item's Tag points back to the QuotePayment it came from.
    /// </summary>
    private QuotePaymentList m_lQuotePayments;
    /// <summary>
    /// Set by add, edit, void and complete actions, and read only in CashDeposits_FormClosed to
    /// choose between OK and Cancel.
    /// </summary>
    private bool m_bDirty;
    private ZALDETIA.ApplicationObject.clsApplicationObject m_oAppObject;
    private ZALDETIA.CommonLibrary.Quotation.clsQuotation m_oQuote;
    private System.Windows.Forms.CheckBox chbxShowVoids;
    private System.Windows.Forms.ColumnHeader columnStatus;
    private System.Windows.Forms.Panel pnlDeposits;
    private System.Windows.Forms.ToolStrip toolStrip1;
    private System.Windows.Forms.ToolStripButton btnAdd;
    private System.Windows.Forms.ToolStripButton btnEdit;
    private System.Windows.Forms.ToolStripButton btnVoid;
    private System.Windows.Forms.ToolStripButton btnAddRefund;
    private System.Windows.Forms.ColumnHeader columnRefund;
    private System.Windows.Forms.ToolStripButton btnViewError;
    private System.Windows.Forms.ToolStripButton btnComplete;
    private System.Windows.Forms.Panel pnlMain;
    private System.Windows.Forms.Panel panel2;
    private System.Windows.Forms.Button btnClose;
    private System.Windows.Forms.ListView listView1;
    private System.Windows.Forms.ColumnHeader columnAmount;
    private System.Windows.Forms.ColumnHeader columnType;
    private System.Windows.Forms.ColumnHeader columnDescription;
    private System.Windows.Forms.ColumnHeader columnDate;
    private System.ComponentModel.Container components = null;

    #region "Constructors, Dispose"

    /// <summary>
    /// Sets up help, stores the shared objects and then adapts the toolbar and columns to the
    /// configured mode and the user's rights; the form title takes the plural display name from
    /// configuration.
    /// </summary>
    public CashDeposits(System.Drawing.Icon icon, 
                        QuotePaymentList payments, 
                        ZALDETIA.ApplicationObject.clsApplicationObject appObject, 
                        ZALDETIA.CommonLibrary.Quotation.clsQuotation quote)
    {
      this.InitializeComponent();
      hpHelpProvider = new HelpProvider();
      this.HelpButton = true;
      hpHelpProvider.HelpNamespace = HELP_FILE_NAME;
      hpHelpProvider.SetHelpKeyword(this, HELP_FILE_TOPIC);
      hpHelpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
      hpHelpProvider.SetShowHelp(this, true);

      this.Icon = icon;
      m_lQuotePayments = payments;
      m_oAppObject = appObject;
      m_oQuote = quote;
      m_bDirty = false;
      this.Text = m_oAppObject.AppConfig.CashDepositsDisplayNamePlural;

      // In payment mode deposits have a transaction status, so void, complete, refund and the
      // show-voided filter are all available.
      if (m_oAppObject.AppConfig.ProcessCashDepositsAsPayments)
      {
        btnVoid.Text = "Void"; // The label says Delete if not ProcessCashDepositsAsPayments
        chbxShowVoids.Text = "Show voided " + m_oAppObject.AppConfig.CashDepositsDisplayNamePlural.ToLower();
      }
      else
      {
        btnVoid.Text = "Delete"; // Change the Void label to Delete
        btnComplete.Visible = false;
        chbxShowVoids.Visible = false;
        // PopulateForm adds the status and refund subitems only in payment mode, so both columns
        // are removed here to keep the headers in step with the rows.
        listView1.Columns.Remove(columnStatus);

        this.btnAddRefund.Visible = false;
        this.listView1.Columns.Remove(columnRefund);
      }

      // A true result for this key restricts the user; listView1_SelectedIndexChanged and
      // butEdit_Click check the same key, so changing the selection does not turn these buttons
      // back on.
      if (m_oAppObject.User.ValidateSecurity("CashDepositsViewOnly"))
      {
        btnAdd.Enabled = false;
        this.btnAddRefund.Enabled = false;
        btnEdit.Enabled = false;
        btnVoid.Enabled = false;
        this.btnComplete.Enabled = false;
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }
    #endregion

    #region "Windows Form Designer generated code"
    /// <summary>
    /// Double-clicking a row goes to butEdit_Click. The close button is the CancelButton and has
    /// DialogResult Cancel, but its click handler sets OK, and CashDeposits_FormClosed sets the
    /// final value.
    /// </summary>
    private void InitializeComponent()
    {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CashDeposits));
            this.pnlMain = new System.Windows.Forms.Panel();
            this.pnlDeposits = new System.Windows.Forms.Panel();
            this.listView1 = new System.Windows.Forms.ListView();
            this.columnAmount = new System.Windows.Forms.ColumnHeader();
            this.columnType = new System.Windows.Forms.ColumnHeader();
            this.columnDescription = new System.Windows.Forms.ColumnHeader();
            this.columnDate = new System.Windows.Forms.ColumnHeader();
            this.columnStatus = new System.Windows.Forms.ColumnHeader();
            this.columnRefund = new System.Windows.Forms.ColumnHeader();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.btnAdd = new System.Windows.Forms.ToolStripButton();
            this.btnAddRefund = new System.Windows.Forms.ToolStripButton();
            this.btnEdit = new System.Windows.Forms.ToolStripButton();
            this.btnVoid = new System.Windows.Forms.ToolStripButton();
            this.btnComplete = new System.Windows.Forms.ToolStripButton();
            this.btnViewError = new System.Windows.Forms.ToolStripButton();
            this.panel2 = new System.Windows.Forms.Panel();
            this.chbxShowVoids = new System.Windows.Forms.CheckBox();
            this.btnClose = new System.Windows.Forms.Button();
            this.pnlMain.SuspendLayout();
            this.pnlDeposits.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlMain
            // 
            this.pnlMain.Controls.Add(this.pnlDeposits);
            this.pnlMain.Controls.Add(this.toolStrip1);
            resources.ApplyResources(this.pnlMain, "pnlMain");
            this.pnlMain.Name = "pnlMain";
            // 
            // pnlDeposits
            // 
            this.pnlDeposits.Controls.Add(this.listView1);
            resources.ApplyResources(this.pnlDeposits, "pnlDeposits");
            this.pnlDeposits.Name = "pnlDeposits";
            // 
            // listView1
            // 
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnAmount,
            this.columnType,
            this.columnDescription,
            this.columnDate,
            this.columnStatus,
            this.columnRefund});
            resources.ApplyResources(this.listView1, "listView1");
            this.listView1.FullRowSelect = true;
            this.listView1.Name = "listView1";
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            this.listView1.SelectedIndexChanged += new System.EventHandler(this.listView1_SelectedIndexChanged);
            this.listView1.DoubleClick += new System.EventHandler(this.butEdit_Click);
            // 
            // columnAmount
            // 
            resources.ApplyResources(this.columnAmount, "columnAmount");
            // 
            // columnType
            // 
            resources.ApplyResources(this.columnType, "columnType");
            // 
            // columnDescription
            // 
            resources.ApplyResources(this.columnDescription, "columnDescription");
            // 
            // columnDate
            // 
            resources.ApplyResources(this.columnDate, "columnDate");
            // 
            // columnStatus
            // 
            resources.ApplyResources(this.columnStatus, "columnStatus");
            // 
            // columnRefund
            // 
            resources.ApplyResources(this.columnRefund, "columnRefund");
            // 
            // toolStrip1
            // 
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnAdd,
            this.btnAddRefund,
            this.btnEdit,
            this.btnVoid,
            this.btnComplete,
            this.btnViewError});
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.Name = "toolStrip1";
            // 
            // btnAdd
            // 
            resources.ApplyResources(this.btnAdd, "btnAdd");
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Click += new System.EventHandler(this.butAdd_Click);
            // 
            // btnAddRefund
            // 
            resources.ApplyResources(this.btnAddRefund, "btnAddRefund");
            this.btnAddRefund.Name = "btnAddRefund";
            this.btnAddRefund.Click += new System.EventHandler(this.btnAddRefund_Click);
            // 
            // btnEdit
            // 
            resources.ApplyResources(this.btnEdit, "btnEdit");
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Click += new System.EventHandler(this.butEdit_Click);
            // 
            // btnVoid
            // 
            resources.ApplyResources(this.btnVoid, "btnVoid");
            this.btnVoid.Name = "btnVoid";
            this.btnVoid.Click += new System.EventHandler(this.butVoid_Click);
            // 
            // btnComplete
            // 
            resources.ApplyResources(this.btnComplete, "btnComplete");
            this.btnComplete.Name = "btnComplete";
            this.btnComplete.Click += new System.EventHandler(this.btnComplete_Click);
            // 
            // btnViewError
            // 
            resources.ApplyResources(this.btnViewError, "btnViewError");
            this.btnViewError.Name = "btnViewError";
            this.btnViewError.Click += new System.EventHandler(this.btnViewError_Click);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.chbxShowVoids);
            this.panel2.Controls.Add(this.btnClose);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // chbxShowVoids
            // 
            resources.ApplyResources(this.chbxShowVoids, "chbxShowVoids");
            this.chbxShowVoids.Name = "chbxShowVoids";
            this.chbxShowVoids.UseVisualStyleBackColor = true;
            this.chbxShowVoids.CheckedChanged += new System.EventHandler(this.chbxShowVoids_CheckedChanged);
            // 
            // btnClose
            // 
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.Name = "btnClose";
            this.btnClose.Click += new System.EventHandler(this.butOK_Click);
            // 
            // CashDeposits
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.pnlMain);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "CashDeposits";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.CashDeposits_FormClosed);
            this.Load += new System.EventHandler(this.CashDeposits_Load);
            this.pnlMain.ResumeLayout(false);
            this.pnlMain.PerformLayout();
            this.pnlDeposits.ResumeLayout(false);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);

    }

    #endregion

    #region "Event Procs"
    private void CashDeposits_Load(object sender, System.EventArgs e)
    {
      // The list is filled only when the form loads, after the constructor has removed any
      // columns.
      PopulateForm();
    }
    private void CashDeposits_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
    {
      // Replaces whatever DialogResult was set before, including the OK from the close button, so
      // the result depends only on whether any change was made.
      if (m_bDirty)
        this.DialogResult = System.Windows.Forms.DialogResult.OK;
      else
        this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
    }
    /// <summary>
    /// Opens the editor for a new deposit, then adds whatever it returns to the list. In payment
    /// mode the deposit is saved and the user may be offered to complete it.
    /// </summary>
    private void butAdd_Click(object sender, System.EventArgs e)
    {
      EditCashDeposit oCashDeposit = new EditCashDeposit(m_oAppObject.AppConfig, m_oAppObject.User, m_oQuote.ClientID);
      if (oCashDeposit.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
      {
        // After OK, the editor's CashDeposit property supplies the new payment object.
        QuotePayment cashDeposit = oCashDeposit.CashDeposit;

        if (m_oAppObject.AppConfig.ProcessCashDepositsAsPayments)
        {
          // The first save stores the entered deposit and sets its PaymentID; the second save
          // below records the status and any error message left by ProcessPayment.
          SaveQuotePayment(cashDeposit);

          // A true result for this key means the user may not complete deposits, so the new
          // deposit stays in the state it was entered in.
          if (!m_oAppObject.User.ValidateSecurity("DisallowCompleteOfCashDeposit"))
          {
            if (ZALDETIABox.Show(Strings.CompleteTransaction, Strings.New + m_oAppObject.AppConfig.CashDepositsDisplayNameSingular, System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
            {
              string errorMessage = "";
              bool returnValue;
              returnValue = ProcessPayment(cashDeposit, ref errorMessage);

              // If the user cancels the card confirmation, ProcessPayment returns false with no
              // message, so no error box appears.
              if (!returnValue && !String.IsNullOrEmpty(errorMessage))
              {
                ZALDETIABox.Show(errorMessage, Strings.New + m_oAppObject.AppConfig.CashDepositsDisplayNameSingular, System.Windows.Forms.MessageBoxButtons.OK, System.Drawing.SystemIcons.Error);
              }
              SaveQuotePayment(cashDeposit);
            }
          }
        }

        // In the other mode the deposit is only added to the list here and nothing is saved by
        // this form.
        m_lQuotePayments.Add(cashDeposit);
        m_bDirty = true;
        PopulateForm();
      }
    }
    /// <summary>
    /// Used by the Edit button and by double-click; view-only users get no response. Exactly one
    /// item must be selected, and a larger selection shows a warning.
    /// </summary>
    private void butEdit_Click(object sender, System.EventArgs e)
    {
      if ((listView1.SelectedItems.Count >0) && !m_oAppObject.User.ValidateSecurity("CashDepositsViewOnly"))
        {
        if(this.listView1.SelectedItems.Count == 1)
        {
          // Tag holds the QuotePayment set in PopulateForm. This same object is saved afterwards,
          // so the editor's changes must end up on it.
          QuotePayment oCashDeposit = (QuotePayment)listView1.SelectedItems[0].Tag;
          EditCashDeposit frmCashDeposit = new EditCashDeposit(oCashDeposit, m_oAppObject.AppConfig, m_oAppObject.User, m_oQuote.ClientID);

          if (frmCashDeposit.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
          {
            // In payment mode, a deposit that can now be completed is saved and may be offered for
            // completion; otherwise it is just saved. In the other mode nothing is saved here.
            if (m_oAppObject.AppConfig.ProcessCashDepositsAsPayments)
            {
              //Complete it now that it has both type and amount paid
              if (oCashDeposit.CanComplete())
              {
                SaveQuotePayment(oCashDeposit);
                // Ask if you want to complete the transaction
                if (!m_oAppObject.User.ValidateSecurity("DisallowCompleteOfCashDeposit"))
                {
                  if (ZALDETIABox.Show(Strings.CompleteTransaction, Strings.Edit + m_oAppObject.AppConfig.CashDepositsDisplayNameSingular, System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                  {
                    string errorMessage = "";
                    bool returnValue;
                    returnValue = ProcessPayment(oCashDeposit, ref errorMessage);

                    if (!returnValue && !String.IsNullOrEmpty(errorMessage))
                    {
                      ZALDETIABox.Show(errorMessage, Strings.Edit + m_oAppObject.AppConfig.CashDepositsDisplayNameSingular, System.Windows.Forms.MessageBoxButtons.OK, System.Drawing.SystemIcons.Error);
                    }
                    SaveQuotePayment(oCashDeposit);
                  }
                }
              }
              else
                SaveQuotePayment(oCashDeposit);
            }
            m_bDirty = true;
            PopulateForm();

          }
        }
        else
        {
          ZALDETIABox.Show(Strings.PleaseSelectOnlyOne + m_oAppObject.AppConfig.CashDepositsDisplayNameSingular + Strings.ToBeEdited, Strings.Edit);
        }
      }
    }
    private void butVoid_Click(object sender, System.EventArgs e)
    {
      // The Yes/No question is asked once for the whole selection, and nothing happens when no row
      // is selected.
      if((listView1.SelectedItems.Count >0) && (ZALDETIABox.Show(Strings.AreYouSureYouWantToVoidTheSelected + m_oAppObject.AppConfig.CashDepositsDisplayNamePlural + "?", m_oAppObject.AppConfig.CashDepositsDisplayNamePlural, System.Windows.Forms.MessageBoxButtons.YesNo))  == System.Windows.Forms.DialogResult.Yes)
      {
        QuotePaymentList deniedVoidList = new QuotePaymentList();
        foreach(ListViewItem item in listView1.SelectedItems)
        {
          QuotePayment deposit = (QuotePayment)item.Tag;
          m_bDirty = true;
          // An original payment with a refund against it is refused and listed in a message after
          // the loop; a refund itself can still be voided.
          if ((deposit.HasRefund) && (!deposit.IsRefund))
            deniedVoidList.Add(deposit);
          else if (deposit.CanVoid())
          {
            // Error and Incomplete deposits never reached a processor, so they are voided locally.
            // Completed and already voided ones go through ProcessVoid.
            switch (deposit.PaymentStatus)
            {
              case TransactionStatuses.Error:
              case TransactionStatuses.Incomplete:
                // ID 0 means the deposit was never saved, so it is simply removed from the list.
                // This is safe inside the loop because the loop walks the selected list items, not
                // the payment list.
                if (deposit.PaymentID == 0)
                  m_lQuotePayments.Remove(deposit);
                else
                {
                  deposit.PaymentStatus = TransactionStatuses.Voided;
                  deposit.VoidStatus = TransactionStatuses.Voided;
                }
                deposit.ErrorMessage = String.Empty;
                break;

              case TransactionStatuses.Completed:
              case TransactionStatuses.Voided:
                string errorMessage="";

                if (!ProcessVoid(deposit, ref errorMessage))
                {
                  if (!String.IsNullOrEmpty(errorMessage))
                  {
                    ZALDETIABox.Show(errorMessage, m_oAppObject.AppConfig.CashDepositsDisplayNamePlural, System.Windows.Forms.MessageBoxButtons.OK, System.Drawing.SystemIcons.Error);
                  }
                }
                break;
            }
            // Unsaved deposits have been removed above, so only stored ones are saved again with
            // their new void state.
            if (deposit.PaymentID != 0)
              SaveQuotePayment(deposit);
            //Mark the origial payment as not having a refund if we can void the refund
            //If we have a void error we do not want to mark it as not having a refund
            //Since now it's unknown what happened
            if ((deposit.IsRefund) && (deposit.VoidStatus != TransactionStatuses.None) && (deposit.VoidStatus != TransactionStatuses.Error))
            {
              //Find the payment
              QuotePayment payment = null;
              // Scans the whole list for other refunds of the same original payment that are still
              // active. For example, if refunds A and B point at one payment and A is voided while
              // B has VoidStatus None, the original keeps HasRefund true; voiding B later, after A
              // is voided, sets it to false.
              bool hasAnotherRefund = false;
              foreach (QuotePayment p in m_lQuotePayments)
              {
                // If the original payment is not in this list, payment stays null and no flag
                // changes.
                if (p.PaymentID == deposit.RefundedPaymentID)
                  payment = p;
                //See if the payment has another refund
                if ((hasAnotherRefund == false) && (p.IsRefund) && (p.PaymentID != deposit.PaymentID) && 
                    (p.RefundedPaymentID == deposit.RefundedPaymentID))
                {
                  // A refund whose void failed still counts as active, because it is unknown
                  // whether the processor reversed it.
                  if ((p.VoidStatus == TransactionStatuses.None) || (p.VoidStatus == TransactionStatuses.Error))
                    hasAnotherRefund = true;
                }
              }
              if (payment != null)
              {
                payment.HasRefund = hasAnotherRefund; //Only mark it as not having a refund if it doesn't have another one
              }
            }
          }
        }
        if (deniedVoidList.Count > 0)
        {
          StringBuilder deniedMessage = new StringBuilder();
          // The localized format string receives the plural name and the singular name; each
          // refused payment is then listed by description and short date.
          deniedMessage.AppendLine(String.Format(Strings.TheFollowingPaymentsCannotBeVoidedDueToBeingPartiallyRefunded,
                                                 m_oAppObject.AppConfig.CashDepositsDisplayNamePlural,
                                                 m_oAppObject.AppConfig.CashDepositsDisplayNameSingular));
          deniedMessage.AppendLine();
          foreach (QuotePayment payment in deniedVoidList)
          {
            deniedMessage.AppendLine(payment.Description + " - " + payment.Date.ToShortDateString());
          }
          ZALDETIABox.Show(deniedMessage.ToString(), m_oAppObject.AppConfig.CashDepositsDisplayNamePlural, MessageBoxButtons.OK, SystemIcons.Error);
        }
        PopulateForm();
      }
    }
    private void butOK_Click(object sender, System.EventArgs e)
    {
      // The click only sets OK here; CashDeposits_FormClosed replaces it based on m_bDirty.
      this.DialogResult = System.Windows.Forms.DialogResult.OK;
    }
    private void chbxShowVoids_CheckedChanged(object sender, System.EventArgs e)
    {
      // With the box unchecked, PopulateForm hides every deposit whose CanVoid returns false.
      PopulateForm();
    }
    /// <summary>
    /// Completes each selected deposit that can be completed. Refunds go to ProcessRefund and other
    /// deposits to ProcessPayment. Each processed deposit is saved whether or not processing
    /// worked, so any error status is stored. Deposits that cannot be completed are skipped without
    /// a message, but m_bDirty is still set.
    /// </summary>
    private void btnComplete_Click(object sender, System.EventArgs e)
    {
      if (listView1.SelectedItems.Count > 0)
      {
        foreach (ListViewItem item in listView1.SelectedItems)
        {
          QuotePayment deposit = (QuotePayment)item.Tag;
          m_bDirty = true;
          if (deposit.CanComplete())
          {
            string errorMessage = "";
            bool returnValue = false;
            //Process refunds
            if (deposit.IsRefund)
            {
              returnValue = ProcessRefund(deposit, ref errorMessage);
            }
            else
            {
              returnValue = ProcessPayment(deposit, ref errorMessage);
            }

            if (!returnValue && !String.IsNullOrEmpty(errorMessage))
            {
              ZALDETIABox.Show(errorMessage, Strings.Complete + m_oAppObject.AppConfig.CashDepositsDisplayNameSingular, System.Windows.Forms.MessageBoxButtons.OK, System.Drawing.SystemIcons.Error);
            }
            SaveQuotePayment(deposit);
          }
        }
        PopulateForm();
      }

    }
    /// <summary>
    /// A button is enabled only if every selected deposit allows its action. For example, if one
    /// selected deposit is complete and another is incomplete, CanComplete fails for the first one
    /// and Complete stays disabled. View Error needs a message on every selected deposit.
    /// </summary>
    private void listView1_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      if (listView1.SelectedItems.Count > 0)
      {
        bool voidedEnabled = true;
        bool completedEnabled = true;
        bool viewErrorEnabled = true;
        foreach (ListViewItem item in listView1.SelectedItems)
        {
          QuotePayment cashDeposit = (QuotePayment)item.Tag;
          if (!cashDeposit.CanComplete())
            completedEnabled = false;
          if (!cashDeposit.CanVoid())
            voidedEnabled = false;
          if (String.IsNullOrEmpty(cashDeposit.ErrorMessage))
            viewErrorEnabled = false;
          // Once all three flags are false no later item can change them, so the loop stops early.
          if (!completedEnabled && ! voidedEnabled && !viewErrorEnabled)
            break;
        }

        // View-only users keep Complete, Void and Edit disabled, but View Error still follows the
        // selection; the check below then disables Complete for users who may not complete
        // deposits.
        if (!m_oAppObject.User.ValidateSecurity("CashDepositsViewOnly"))
        {
          btnComplete.Enabled = completedEnabled;
          btnVoid.Enabled = voidedEnabled;
          btnEdit.Enabled = true;
        }
        btnViewError.Enabled = viewErrorEnabled;
        if (m_oAppObject.User.ValidateSecurity("DisallowCompleteOfCashDeposit"))
          btnComplete.Enabled = false;
      }
      else
      {
        btnComplete.Enabled = false;
        btnVoid.Enabled = false;
        btnViewError.Enabled = false;
        btnEdit.Enabled = false;
      }
    }
    /// <summary>
    /// Lets the user pick an earlier payment, builds a refund from it and opens it in the editor.
    /// The refund is saved, the original payment is updated when it belongs to this quote, and the
    /// user may be offered to complete the refund.
    /// </summary>
    private void btnAddRefund_Click(object sender, System.EventArgs e)
    {
      ZALDETIA.GeneralUI.FormSelectPaymentForRefund frm = new ZALDETIA.GeneralUI.FormSelectPaymentForRefund();
      frm.Initialize(m_oQuote, m_oAppObject);
      if (frm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
      {
        //Get the selected payment
        ZALDETIA.CommonLibrary.QuotePayment selectedPayment = frm.SelectedPayment;
        if (selectedPayment != null)
        {
          //Create a new CashDeposit with IsRefund == True
          ZALDETIA.CommonLibrary.QuotePayment refund = new QuotePayment(selectedPayment);
          // The refund starts as a copy of the chosen payment. ID 0 makes the next save create a
          // new record, and the status is reset to Incomplete.
          refund.PaymentID = 0;
          refund.PaymentStatus = TransactionStatuses.Incomplete;
          refund.QuoteID = m_oQuote.QuotationID;
          refund.RefundedPaymentID = selectedPayment.PaymentID;
          refund.RefundedPaymentQuoteID = selectedPayment.QuoteID;
          refund.AmountRemainingForRefund = selectedPayment.AmountRemainingForRefund;
          // The default amount is everything still refundable on the original; the editor may
          // change it.
          refund.Amount = selectedPayment.AmountRemainingForRefund;
          EditCashDeposit frmCashDeposit = new EditCashDeposit(refund, m_oAppObject.AppConfig, m_oAppObject.User, m_oQuote.ClientID);
          if (frmCashDeposit.ShowDialog() == System.Windows.Forms.DialogResult.OK)
          {
            //Update the selected payment refund information
            SaveQuotePayment(refund);
            //Update the quote when needed
            if (selectedPayment.QuoteID == m_oQuote.QuotationID)
            {
              // Only when the original payment is on this quote is its copy in this list updated.
              // For example, with 100 remaining and a refund of 40 it ends with 60 remaining and
              // HasRefund true, and is then saved. The amount used is whatever the editor left on
              // the refund.
              foreach (QuotePayment p in this.m_lQuotePayments)
              {
                if (p.PaymentID == refund.RefundedPaymentID)
                {
                  p.AmountRemainingForRefund -= refund.Amount;
                  p.HasRefund = true;
                  SaveQuotePayment(p);
                  break;
                }
              }
            }
            //Ask to complete the refund
            if (!m_oAppObject.User.ValidateSecurity("DisallowCompleteOfCashDeposit"))
            {
              if (ZALDETIA.CommonLibrary.ZALDETIABox.Show(Strings.CompleteTransaction, Strings.AddRefund, System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
              {
                string errorMessage = string.Empty;
                bool returnValue;
                returnValue = this.ProcessRefund(refund, ref errorMessage);
                if (!returnValue && !String.IsNullOrEmpty(errorMessage))
                {
                  ZALDETIA.CommonLibrary.ZALDETIABox.Show(errorMessage, Strings.AddRefund, System.Windows.Forms.MessageBoxButtons.OK, System.Drawing.SystemIcons.Error);
                }
                SaveQuotePayment(refund);
              }
            }
            //Update the screen
            m_lQuotePayments.Add(refund);
            // The refund is added after its saves, so the list entry already has its assigned
            // PaymentID.
            m_bDirty = true;
            PopulateForm();
          }
        }
      }
    }
    private void btnViewError_Click(object sender, System.EventArgs e)
    {
      if (listView1.SelectedItems.Count > 0)
      {
        // Shows only the first selected deposit's message, even when several are selected.
        QuotePayment cashDeposit = (QuotePayment)listView1.SelectedItems[0].Tag;
        ZALDETIABox.Show(cashDeposit.ErrorMessage, this.btnViewError.Text, System.Windows.Forms.MessageBoxButtons.OK, System.Drawing.SystemIcons.Error);
      }
    }
    #endregion "Event Procs"

    /// <summary>
    /// Rebuilds every list row from m_lQuotePayments. The buttons are disabled because clearing the
    /// items leaves nothing selected, and the selection handler enables them again.
    /// </summary>
    private void PopulateForm()
    {
      CultureInfo iCulture = CultureInfo.InvariantCulture;

      listView1.SuspendLayout();
      listView1.Items.Clear();

      btnEdit.Enabled = false;
      btnComplete.Enabled = false;
      btnVoid.Enabled = false;
      btnViewError.Enabled = false;

      foreach (QuotePayment oCashDeposit in m_lQuotePayments)
      {
        if (chbxShowVoids.Checked || oCashDeposit.CanVoid())
        {
          decimal amount = oCashDeposit.Amount;
          // Refunds are shown as negative amounts, so a refund of 25 appears as -25 in the current
          // culture's currency format.
          if (oCashDeposit.IsRefund)
            amount = amount * -1;
          ListViewItem oItem = new ListViewItem(amount.ToString("C"));

          oItem.SubItems.Add(oCashDeposit.PaymentType.ToString());
          oItem.SubItems.Add(oCashDeposit.Description);
          oItem.SubItems.Add(oCashDeposit.Date.ToShortDateString());
          if (m_oAppObject.AppConfig.ProcessCashDepositsAsPayments)
          {
            string status = "";
            // The void status is checked first, so a voided deposit shows Voided or Void Error
            // whatever its payment status is; the payment status is used only when VoidStatus is
            // None.
            if (oCashDeposit.VoidStatus == TransactionStatuses.Error)
              status = "Void Error";
            else if (oCashDeposit.VoidStatus != TransactionStatuses.None)
              status = "Voided";
            else if (oCashDeposit.PaymentStatus == TransactionStatuses.Incomplete)
              status = "Incomplete";
            else if (oCashDeposit.PaymentStatus == TransactionStatuses.Error)
              status = "Error";
            else
              status = "Complete";

            oItem.SubItems.Add(status);
            
            if (oCashDeposit.IsRefund)
              oItem.SubItems.Add(Strings.Yes);
            else
              oItem.SubItems.Add(Strings.No);
          }

          oItem.Tag = oCashDeposit;
          this.listView1.Items.Add(oItem);
        }
      }

      listView1.ResumeLayout();
    }

    /// <summary>
    /// Cash and check deposits are completed at once. A card goes through the integration when it
    /// is enabled, and otherwise through a user confirmation that stores placeholder transaction
    /// XML. Any other payment type returns false with no message, so its status does not change.
    /// </summary>
    private bool ProcessPayment(QuotePayment oPayment, ref string sErrorMessage)
    {
      bool returnValue = false;

      if ((oPayment.PaymentType == PaymentTypes.Cash) || (oPayment.PaymentType == PaymentTypes.Check))
      {
        oPayment.PaymentStatus = ZALDETIA.CommonLibrary.TransactionStatuses.Completed;
        returnValue = true;
      }
      else if ((oPayment.PaymentType == PaymentTypes.CreditCard) && (m_oAppObject.AppConfig.QuickBooksMerchantServicesIntegration == true))
      {
        oPayment.ClientID = m_oQuote.ClientID;
        ReturnCodes iReturnCode = ZALDETIA.QuickBooksMerchantServicesIntegration.QuickBooksMerchantServicesIntegration.ProcessCreditCardPayment(oPayment, true, ref sErrorMessage, m_oAppObject);
        if (iReturnCode == ReturnCodes.Good) //Success
        {
          returnValue = true;
        }
        //Call GetSessionTicket
        else if (iReturnCode == ReturnCodes.BadXMLSchema)
        {
          // If the ticket is obtained, the whole method is called again, so it keeps retrying for
          // as long as each new ticket succeeds and the integration still returns BadXMLSchema.
          if (GetSessionTicket(ref sErrorMessage))
            returnValue = ProcessPayment(oPayment, ref sErrorMessage);//If success, process the payment again

          else
          {
            returnValue = false;
            // The text is appended to any message the failed ticket call already left.
            sErrorMessage = sErrorMessage + Strings.UnableToGetSessionTicket;
          }
        }
        else
        {
          returnValue = false;
        }

      }
      else if (oPayment.PaymentType == PaymentTypes.CreditCard)
      {
        if (ZALDETIABox.Show(Strings.CreditCardTransactionConfirm, "Process " + m_oAppObject.AppConfig.CashDepositsDisplayNameSingular, MessageBoxButtons.OKCancel) == DialogResult.OK)
        {
          oPayment.PaymentStatus = ZALDETIA.CommonLibrary.TransactionStatuses.Completed;
          oPayment.PaymentXMLData = BuildDummyTransactionXML(oPayment);
          returnValue = true;
        }
        else
          returnValue = false;
      }

      // Success clears any old error. A failure with a message sets Error status. A failure with
      // no message, such as a cancelled confirmation, leaves the status unchanged so the deposit
      // can be completed later.
      if (returnValue)
      {
        oPayment.ErrorMessage = String.Empty;
      }
      else
      {
        if (!String.IsNullOrEmpty(sErrorMessage)) //Overwrite a blank return message
        {
          oPayment.PaymentStatus = TransactionStatuses.Error;
          oPayment.ErrorMessage = sErrorMessage;
        }
      }

      return returnValue;
    }

     /// <summary>
    /// Process the refund payment
    /// </summary>
    /// <param name="payment">payment to refund</param>
    /// <param name="errorMessage">error message</param>
    /// <returns>true if process completed successfully</returns>
    private bool ProcessRefund(QuotePayment payment, ref string errorMessage)
    {
      // Works like ProcessPayment but calls the integration's refund operation, sets RefundDate
      // and stores placeholder XML in RefundXMLData. Here a failed ticket request adds no extra
      // text to the message.
      bool returnValue = false;

      if ((payment.PaymentType == PaymentTypes.Cash) || (payment.PaymentType == PaymentTypes.Check))
      {
        payment.PaymentStatus = ZALDETIA.CommonLibrary.TransactionStatuses.Completed;
        // The refund date is taken from the deposit's own date, not from the current time.
        payment.RefundDate = payment.Date;
        returnValue = true;
      }
      else if (payment.PaymentType == PaymentTypes.CreditCard)
      {
        if (m_oAppObject.AppConfig.QuickBooksMerchantServicesIntegration == true)
        {
          payment.ClientID = m_oQuote.ClientID;
          ReturnCodes returnCode = ZALDETIA.QuickBooksMerchantServicesIntegration.QuickBooksMerchantServicesIntegration.ProcessCreditCardRefund(payment, true, ref errorMessage, m_oAppObject);
          if (returnCode == ReturnCodes.Good) //Success
          {
            returnValue = true;
          }
          //Call GetSessionTicket
          else if (returnCode == ReturnCodes.BadXMLSchema)
          {
            if (GetSessionTicket(ref errorMessage))
              returnValue = ProcessRefund(payment, ref errorMessage);//If success, process the refund again

            else
            {
              returnValue = false;
            }
          }
          else
          {
            returnValue = false;
          }
        }
        else if (ZALDETIA.CommonLibrary.ZALDETIABox.Show(String.Format(Strings.CreditCardRefundConfirm, m_oAppObject.AppConfig.CashDepositsDisplayNameSingular), "Process " + m_oAppObject.AppConfig.CashDepositsDisplayNameSingular, MessageBoxButtons.OKCancel) == System.Windows.Forms.DialogResult.OK)
        {
          payment.PaymentStatus = ZALDETIA.CommonLibrary.TransactionStatuses.Completed;
          payment.RefundDate = payment.Date;
          payment.RefundXMLData = BuildDummyTransactionXML(payment);
          returnValue = true;
        }
        else
          returnValue = false;
      }

      if (returnValue)
        payment.ErrorMessage = String.Empty;
      else
      {
        if (!String.IsNullOrEmpty(errorMessage)) //Overwrite a blank return message
        {
          payment.PaymentStatus = TransactionStatuses.Error;
          payment.ErrorMessage = errorMessage;
        }
      }
      return returnValue;
    }

    /// <summary>
    /// Sets VoidStatus instead of PaymentStatus. On failure with a message VoidStatus becomes
    /// Error, which PopulateForm shows as Void Error and butVoid_Click treats as a refund that may
    /// still be active.
    /// </summary>
    private bool ProcessVoid(QuotePayment oPayment, ref string sErrorMessage)
    {
      bool returnValue = false;

      if ((oPayment.PaymentType == PaymentTypes.Cash) || (oPayment.PaymentType == PaymentTypes.Check))
      {
        oPayment.VoidStatus = ZALDETIA.CommonLibrary.TransactionStatuses.Completed;
        // For a cash or check void, the current time is recorded as the RefundDate.
        oPayment.RefundDate = System.DateTime.Now;
        returnValue = true;
      }
      else if ((oPayment.PaymentType == PaymentTypes.CreditCard) && (m_oAppObject.AppConfig.QuickBooksMerchantServicesIntegration == true))
      {
        oPayment.ClientID = m_oQuote.ClientID;
        ReturnCodes iReturnCode = ZALDETIA.QuickBooksMerchantServicesIntegration.QuickBooksMerchantServicesIntegration.ProcessCreditCardVoid(oPayment, true, ref sErrorMessage, m_oAppObject);
        if (iReturnCode == ReturnCodes.Good) //Success
        {
          returnValue = true;
        }
        //Call GetSessionTicket
        else if (iReturnCode == ReturnCodes.BadXMLSchema)
        {
          if (GetSessionTicket(ref sErrorMessage))
            returnValue = ProcessVoid(oPayment, ref sErrorMessage);//If success, process the void again

          else
          {
            returnValue = false;
          }
        }
        else
        {
          returnValue = false;
        }
      }

      else
        if (oPayment.PaymentType == PaymentTypes.CreditCard)
      {
        // Unlike ProcessPayment, a confirmed card void without the integration stores no
        // placeholder XML.
        if (ZALDETIABox.Show(Strings.CreditCardVoidConfirm, "Void " + m_oAppObject.AppConfig.CashDepositsDisplayNameSingular, MessageBoxButtons.OKCancel) == DialogResult.OK)
        {
          oPayment.VoidStatus = ZALDETIA.CommonLibrary.TransactionStatuses.Completed;
          returnValue = true;
        }
        else
          returnValue = false;
      }

      if (returnValue)
        oPayment.ErrorMessage = String.Empty;
      else
      {
        if (!String.IsNullOrEmpty(sErrorMessage)) //Overwrite a blank return message
        {
          oPayment.VoidStatus = TransactionStatuses.Error;
          oPayment.ErrorMessage = sErrorMessage;
        }
      }

      return returnValue;
    }
    /// <summary>
    /// Asks the user for a new session ticket and registers it for the quote's client. A cancelled
    /// dialog returns false and leaves the message unchanged.
    /// </summary>
    public bool GetSessionTicket(ref string sErrorMessage)
    {
      bool returnValue = false;
      // The dialog receives the configured QBMSBetaMode setting.
      var frmQBMSTicket = new ZALDETIA.GeneralUI.FormGetQBMSSessionTicket(m_oAppObject.AppConfig.QBMSBetaMode);
      if (frmQBMSTicket.ShowDialog() == DialogResult.OK)
      {
        string sSessionTicket = frmQBMSTicket.SessionTicket;
        returnValue = ZALDETIA.QuickBooksMerchantServicesIntegration.QuickBooksMerchantServicesIntegration.GetSessionTicket(m_oQuote.ClientID, sSessionTicket, ref sErrorMessage, m_oAppObject);
      }
      return returnValue;
    }

    /// <summary>
    /// Repost a quote payment with the remote data access and reassign the payment id
    /// </summary>
    private void SaveQuotePayment(QuotePayment oPayment)
    {
      int paymentID;

      // Manufacturer users save through the SQL path, others through the remote data access,
      // or the local data access while the server cannot be reached.
      // Either way the returned ID replaces PaymentID, which is how a new payment gets its ID.
      if (m_oAppObject.User.Manufacturer)
      {
        paymentID = m_oAppObject.RemoteDataAccessSQL.SaveQuotePayment(m_oQuote.QuotationID, oPayment);
      }
      else if (!m_oAppObject.NetworkIsAvailable)
      {
        paymentID = m_oAppObject.LocalDataAccess.SaveQuotePayment(m_oQuote.QuotationID, oPayment);
      }
      else
      {
        // This data access returns the new ID through an out parameter instead of as the return
        // value.
        m_oAppObject.RemoteDataAccess.SaveQuotePayment(m_oQuote.QuotationID, oPayment, out paymentID);
      }

      // The returned ID is always written back, so for an existing payment it replaces the current
      // value.
      oPayment.PaymentID = paymentID;
    }

    /// <summary>
    /// Builds a CreditCardTxnInfo document. Its input part is filled from the payment's card
    /// fields, and its result part holds fixed values that mark the transaction Completed. It is
    /// used only when a card is accepted by user confirmation instead of a processor.
    /// </summary>
    private string BuildDummyTransactionXML(QuotePayment oPayment)
    {
      var builder = new StringBuilder();

      CultureInfo iCulture = CultureInfo.InvariantCulture;

      // Disposing the writer at the end of the using block flushes everything into builder before
      // ToString is called.
      using (var writer = XmlWriter.Create(builder, XmlSettingHelper.GetSettings()))
      {
        // <CreditCardTxnInfo>
        writer.WriteStartElement("CreditCardTxnInfo");
        writer.WriteStartElement("CreditCardTxnInputInfo");
        writer.WriteElementString("CreditCardNumber", oPayment.CreditCardNumber);
        if (!string.IsNullOrEmpty(oPayment.CreditCardExpirationDate))
        {
          // An expiry with exactly one slash is split into month and year in that order; no slash,
          // or more than one, writes empty month and year elements.
          var arrExpDate = oPayment.CreditCardExpirationDate.Split('/');
          if (arrExpDate.Length == 2)
          {
            writer.WriteElementString("ExpirationMonth", arrExpDate[0]);
            writer.WriteElementString("ExpirationYear", arrExpDate[1]);
          }
          else
          {
            writer.WriteElementString("ExpirationMonth", string.Empty);
            writer.WriteElementString("ExpirationYear", string.Empty);
          }
        }
        else
        {
          writer.WriteElementString("ExpirationMonth", string.Empty);
          writer.WriteElementString("ExpirationYear", string.Empty);
        }
        writer.WriteElementString("NameOnCard", oPayment.NameOnCard);
        writer.WriteElementString("CreditCardAddress", oPayment.CreditCardStreetAddress);
        writer.WriteElementString("CreditCardPostalCode", oPayment.CreditCardZipCode);
        writer.WriteElementString("CommercialCardCode", "");
        writer.WriteEndElement(); //<CreditCardTxnInputInfo>

        // <CreditCardTxnResultInfo>
        writer.WriteStartElement("CreditCardTxnResultInfo");
        // The values in this result part are constants, not data from any processor.
        writer.WriteElementString("ResultCode", "0");
        writer.WriteElementString("ResultMessage", "Status OK");
        writer.WriteElementString("CreditCardTransID", "FENMERO");
        writer.WriteElementString("MerchantAccountNumber", "FENMERO");
        writer.WriteElementString("AuthorizationCode", "FENMERO");
        writer.WriteElementString("AVSStreet", "NotAvailable");
        writer.WriteElementString("AVSZip", "NotAvailable");
        writer.WriteElementString("ReconBatchID", "FENMERO");
        writer.WriteElementString("PaymentGroupingCode", "4");
        writer.WriteElementString("PaymentStatus", "Completed");
        // The authorization time uses the integration's own date pattern, so it has the same
        // format as the integration's other dates.
        writer.WriteElementString("TxnAuthorizationTime", System.DateTime.Now.ToString(ZALDETIA.QuickBooksMerchantServicesIntegration.Constants.DatePattern));
        writer.WriteElementString("TxnAuthorizationStamp", "1");
        writer.WriteEndElement(); //<CreditCardTxnResultInfo>
        writer.WriteEndElement(); //<CreditCardTxnInfo>
      }
      return builder.ToString();
    }
  }
}
