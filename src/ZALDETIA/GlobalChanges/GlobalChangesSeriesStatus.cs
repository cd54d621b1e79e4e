/*
 * Shows one row per line item master picked for a global series change, applies the change to each
 * line in order on a background worker, and reports each line's status, icon, tooltip and messages
 * as it goes. The constructor stores the options, and in the pre-4.3 context it builds a
 * CallConfigurator. Otherwise the caller must fill ConfiguratorsByBrand before the form loads.
 * Load fills the list and starts the worker, which calls ApplyGlobalChangeSeriesToLIM per row.
 * That method marshals row updates to the UI thread through UpdateRowByDelegateOnly and writes
 * changed lines back into the quote. After the run, the user can pick rows and re-apply a change
 * to just those lines on the UI thread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Globalization;
using System.Xml;
using System.Windows.Forms; 
using System.ComponentModel;
using ZALDETIA.CommonLibrary.Quotation;
using Quotation_LineItemMaster = ZALDETIA.CommonLibrary.Quotation.clsLineItemMaster;
using Quotation_LineItem = ZALDETIA.CommonLibrary.Quotation.clsLineItem;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CallOldParadigm;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.ParadigmPlus.ProgrammingPoints;
using ZALDETIA.CommonLibrary.ConfiguratorAndEditor;

namespace ZALDETIA.GlobalChanges
{
	/// <summary>
	/// Shows the progress and the result of a global series change for each line.
	/// </summary>
	public class GlobalChangesSeriesStatus : System.Windows.Forms.Form
	{
		/// <summary>
		/// Supplies the row icons by index: 0 is set on every row at load and for pending or
		/// canceling rows, 1 is used for failures and 2 for successful or unchanged rows.
		/// </summary>
		private System.Windows.Forms.ImageList imageList1;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button butCancel;
		private System.Windows.Forms.ListView listView1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.Button butOK;
		private System.Windows.Forms.Button butViewError;
		private System.ComponentModel.BackgroundWorker backgroundWorker1;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		/// <summary>
		/// Set in OnClosing so that RunWorkerCompleted leaves the form's controls and DialogResult
		/// alone once the form is closing.
		/// </summary>
		private bool FormHasBeenClosed { get; set; }
		private GlobalSeriesChangeOptions ChangeOptions { get; set; }
		private clsQuotation Quote { get; set; }
		private clsApplicationObject AppObject { get; set; }
		private bool KeepCustomDealerPricing { get; set; }
		private bool KeepCustomCustomerPricing { get; set; }
		private ConfiguratorStruct ConfiguratorStruct { get; set; }
		private CallConfigurator CallConfigurator { get; set; }
		private bool DoUpdateLinesLogic { get; set; }
		/// <summary>
		/// Set when the worker completes; until then the Change button stays disabled even if rows
		/// are selected.
		/// </summary>
		private bool BackgroundThreadFinished { get; set; }
		/// <summary>
		/// GUIDs of the lines whose changed master was written back into the quote, without
		/// duplicates; callers read it after the dialog closes.
		/// </summary>
		public List<Guid> AffectedLineItemMasters { get; private set; }
        /// <summary>
        /// Looked up by a line's BrandID outside the pre-4.3 context, so it must hold an entry for
        /// every brand in the lines being changed before Load starts the worker.
        /// </summary>
        public Dictionary<int, IConfigurator> ConfiguratorsByBrand { private get; set; }
		private System.Windows.Forms.Button btChange;
		private CultureInfo CultureInfo { get; set; }
		private GlobalChangesContext GlobalChangesContext { get; set; }
        /// <summary>
        /// Whether the user canceled.
        /// </summary>
        public bool WasCanceled { get; private set; }
        /// <summary>
        /// Whether any line "Succeeded".
        /// </summary>
        public bool Success { get; private set; }
        /// <summary>
        /// Add-on hooks called before and after each line, and able to replace the product group
        /// failure text.
        /// </summary>
        private AProgrammingPoints ProgrammingPoints { get; set; }
        private System.Windows.Forms.HelpProvider hpHelpProvider;
	    /// <summary>
	    /// Help file and topic that the HelpProvider opens from the form's help button.
	    /// </summary>
	    const string HELP_FILE_NAME = @"BrabeRen.chm";
        const string HELP_FILE_TOPIC = @"BrabeRen/Global_Changes/Global_Change_Series_Status_Form.htm";

		/// <summary>
		/// All arguments are kept for the run; the form only reads
		/// ChangeOptions.LineItemMastersToChange, NewSeries and NewWindowSetID.
		/// </summary>
		public GlobalChangesSeriesStatus(GlobalSeriesChangeOptions ChangeOptions, clsQuotation Quote, clsApplicationObject AppObject, bool KeepCustomDealerPricing, bool KeepCustomCustomerPricing, ConfiguratorStruct ConfiguratorStruct, CultureInfo CultureInfo, GlobalChangesContext GlobalChangesContext, bool DoUpdateLinesLogic, System.Drawing.Icon FormIcon, AProgrammingPoints ProgrammingPoints)
		{
            this.ChangeOptions = ChangeOptions;
            this.Quote = Quote;
            this.AppObject = AppObject;
            this.KeepCustomDealerPricing = KeepCustomDealerPricing;
            this.KeepCustomCustomerPricing = KeepCustomCustomerPricing;
            this.ConfiguratorStruct = ConfiguratorStruct;
            this.CultureInfo = CultureInfo;
            this.GlobalChangesContext = GlobalChangesContext;
            this.DoUpdateLinesLogic = DoUpdateLinesLogic;
            this.AffectedLineItemMasters = new List<Guid>();
            this.ProgrammingPoints = ProgrammingPoints;

            // Only the pre-4.3 path goes through CallConfigurator, so it is created here and is
            // null in every other context.
            if (this.GlobalChangesContext == GlobalChangesContext.IsPre4_3)
            {
                Hashtable settings = new Hashtable();
                List<ConfiguratorStruct> configs = this.AppObject.LocalDataAccess.GetAllConfigurators(true, false);
                foreach (ConfiguratorStruct curConfig in configs)
                {
                    // Keyed by ConfiguratorID; Hashtable.Add throws if two configurators share an
                    // ID.
                    settings.Add(curConfig.ConfiguratorID, curConfig);
                }
                CallConfigurator = new CallConfigurator(this.ConfiguratorStruct, this.AppObject, ProgrammingPoints, this.Quote, settings);
            }
            InitializeComponent();

            // Hooks the form's help button to a topic in the compiled help file.
            hpHelpProvider = new System.Windows.Forms.HelpProvider();
            this.HelpButton = true;
            hpHelpProvider.HelpNamespace = HELP_FILE_NAME;
            hpHelpProvider.SetHelpKeyword(this, HELP_FILE_TOPIC);
            hpHelpProvider.SetHelpNavigator(this, HelpNavigator.Topic);
            hpHelpProvider.SetShowHelp(this, true);

            this.Icon = FormIcon;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
		    // Uses the same lock that OnClosing takes while canceling the worker.
		    lock (this)
            {
                if( disposing && components != null )
                {
                    components.Dispose();
                }
            }
		    base.Dispose( disposing );
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GlobalChangesSeriesStatus));
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.butCancel = new System.Windows.Forms.Button();
            this.listView1 = new System.Windows.Forms.ListView();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.butOK = new System.Windows.Forms.Button();
            this.butViewError = new System.Windows.Forms.Button();
            this.btChange = new System.Windows.Forms.Button();
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.SuspendLayout();
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "");
            this.imageList1.Images.SetKeyName(1, "");
            this.imageList1.Images.SetKeyName(2, "");
            // 
            // butCancel
            // 
            resources.ApplyResources(this.butCancel, "butCancel");
            this.butCancel.Name = "butCancel";
            this.butCancel.Click += new System.EventHandler(this.butCancel_Click);
            // 
            // listView1
            // 
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader2,
            this.columnHeader1});
            this.listView1.FullRowSelect = true;
            this.listView1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listView1.LargeImageList = this.imageList1;
            resources.ApplyResources(this.listView1, "listView1");
            this.listView1.Name = "listView1";
            this.listView1.ShowItemToolTips = true;
            this.listView1.SmallImageList = this.imageList1;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            this.listView1.SelectedIndexChanged += new System.EventHandler(this.listView1_SelectedIndexChanged);
            this.listView1.DoubleClick += new System.EventHandler(this.listView1_DoubleClick);
            // 
            // columnHeader2
            // 
            resources.ApplyResources(this.columnHeader2, "columnHeader2");
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // butOK
            // 
            resources.ApplyResources(this.butOK, "butOK");
            this.butOK.Name = "butOK";
            this.butOK.Click += new System.EventHandler(this.butOK_Click);
            // 
            // butViewError
            // 
            resources.ApplyResources(this.butViewError, "butViewError");
            this.butViewError.Name = "butViewError";
            this.butViewError.Click += new System.EventHandler(this.butViewError_Click);
            // 
            // btChange
            // 
            resources.ApplyResources(this.btChange, "btChange");
            this.btChange.Name = "btChange";
            this.btChange.UseVisualStyleBackColor = true;
            this.btChange.Click += new System.EventHandler(this.btChange_Click);
            // 
            // backgroundWorker1
            // 
            this.backgroundWorker1.WorkerSupportsCancellation = true;
            this.backgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker1_DoWork);
            this.backgroundWorker1.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker1_RunWorkerCompleted);
            // 
            // GlobalChangesSeriesStatus
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.btChange);
            this.Controls.Add(this.butViewError);
            this.Controls.Add(this.butOK);
            this.Controls.Add(this.listView1);
            this.Controls.Add(this.butCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "GlobalChangesSeriesStatus";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.GlobalChangesSeriesStatus_Load);
            this.ResumeLayout(false);

        }
		#endregion

        /// <summary>
        /// Runs before the close completes, so a running worker is asked to stop and the completion
        /// handler knows not to touch the UI.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
		{
            FormHasBeenClosed = true;
            lock (this)
            {
                if (this.backgroundWorker1.IsBusy)
                {
                    this.backgroundWorker1.CancelAsync();
                }
            }
			base.OnClosing (e);
		}

		/// <summary>
		/// Cancellation is only requested; the worker checks it before each row, so the row being
		/// changed finishes first and later rows are skipped.
		/// </summary>
		private void butCancel_Click(object sender, System.EventArgs e)
		{
            this.butCancel.Enabled = false;
            this.WasCanceled = true;

            if (this.backgroundWorker1.IsBusy)
            {
                this.backgroundWorker1.CancelAsync();
                // Marks the row last touched by UpdateRowByDelegateOnly with the pending icon and
                // a canceling status while the worker winds down.
                UpdateRowByDelegateOnly(this.iCurrentRow, "Canceling, please wait...", 0, null, "Canceling", "Canceling, please wait...", String.Empty);
            }
		}

		/// <summary>
		/// Index of the list row most recently updated, kept so Cancel can mark that row.
		/// </summary>
		private int iCurrentRow;

		/// <summary>
		/// The rows must exist before the worker starts, because UpdateRowByDelegateOnly indexes
		/// listView1.Items by the same position as LineItemMastersToChange.
		/// </summary>
		private void GlobalChangesSeriesStatus_Load(object sender, System.EventArgs e)
		{
            LoadListview();

            // Then it starts performing the global change.
            backgroundWorker1.RunWorkerAsync();
			return;
		}

        /// <summary>
        /// Carries the worker's error flag back to RunWorkerCompleted through e.Result.
        /// </summary>
        class BackgroundGlobalChangeResult
        {
            public bool bError;

            public BackgroundGlobalChangeResult()
            {
            }
        }

        /// <summary>
        /// Runs on the worker thread and walks every line in order, so row index and array index
        /// always match.
        /// </summary>
        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundGlobalChangeResult result = new BackgroundGlobalChangeResult();
            e.Result = result;

            // Applies the caller's culture to this thread so formatting and parsing during the
            // change use it.
            if (this.CultureInfo != null)
            {
                System.Windows.Forms.Application.CurrentCulture = this.CultureInfo;
                System.Threading.Thread.CurrentThread.CurrentCulture = this.CultureInfo;
            }

            bool bError = false;
            try
            {
                for (int rowIndex = 0; rowIndex < this.ChangeOptions.LineItemMastersToChange.Length; rowIndex++)
                {
                    // Once cancellation is pending, each remaining row is skipped and Success is
                    // forced false, so a canceled run reports no success even if earlier lines
                    // changed.
                    if (this.backgroundWorker1.CancellationPending)
                    {
                        e.Cancel = true;
                        this.Success = false;
                    }
                    else
                    {
                        // Success is an OR over rows: with three lines where only the second
                        // succeeds, Success goes false, true, true.
                        this.Success |= ApplyGlobalChangeSeriesToLIM(rowIndex, this.ChangeOptions.NewSeries, this.ChangeOptions.NewWindowSetID, ref bError, e, this.DoUpdateLinesLogic);
                    }
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
                this.Success = false;
            }
            // bError is passed by ref to each row and ends up true if any row had an exception or
            // failure.
            result.bError = bError;
        }

        /// <summary>
        /// Runs on the UI thread after the worker ends for any reason.
        /// </summary>
        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.BackgroundThreadFinished = true;
            bool bError = false;

            // e.Cancelled when the show resource dialog is open
            if (e.Error != null)
            {
                // e.Result must not be read when the worker threw or was canceled, because
                // BackgroundWorker throws on reading it then; hence this order of checks.
                bError = true;
            }
            else if (!e.Cancelled)
            {
                bError = ((BackgroundGlobalChangeResult)e.Result).bError;
            }

            if (!this.FormHasBeenClosed)
            {
                // Covers cancellation requested from OnClosing as well as the Cancel button.
                this.WasCanceled = this.WasCanceled || e.Cancelled;

                // If they canceled it, close without showing the messages.
                if (this.WasCanceled ||
                    (
                        !bError && !this.AppObject.AppConfig.GlobalSeriesChangeShowAdditionalInfo 
                    )
                )
                {
                    // Closes with OK both for a cancel and for an error-free run with additional
                    // info turned off, and Success tells the caller which happened.
                    if (this.WasCanceled)
                    {
                        this.Success = false;
                    }

                    DialogResult = System.Windows.Forms.DialogResult.OK;
                    return;
                }

                // We want to show status in the case that an error ocurred, or if the show additional info option is turned on.
                
                // Enable the buttons; they can close the dialog now.
                butOK.Enabled = true;
                // From here on, the dialog stays open for review, with OK as the way out and
                // Change available for selected rows.
                butCancel.Enabled = false;

                // Check if any lines have been selected.  If so, enable the change button.
                btChange.Enabled = ((listView1.SelectedItems.Count > 0));
            }
        }

        /// <summary>
        /// Changes one line, updates its row, and returns whether the configurator reported
        /// success. Called from the worker with its DoWorkEventArgs, and from
        /// RunUpdateSeriesChangeSingleLine on the UI thread with e null.
        /// </summary>
        private bool ApplyGlobalChangeSeriesToLIM(int rowIndex, string change, int specificWSID, ref bool errorOccured,
            DoWorkEventArgs e, bool DoUpdateLinesLogic)
        {
            bool bResult = false;

            // Invoke runs the row update on the UI thread; when already on it, as from the Change
            // button, the delegate runs directly.
            UpdateRowDelegate i = new UpdateRowDelegate(UpdateRowByDelegateOnly);

            Guid id = this.ChangeOptions.LineItemMastersToChange[rowIndex];
            Quotation_LineItemMaster lim = this.Quote.LineItemMasters.GetLineItemMaster(id);
            string msg = "";
            // Captured before the change so the row can still show the old description when the
            // configurator reports an unsuccessful change.
            string sLineNumber = GetLineDescriptionForSeriesChange(lim);

            bool bExceptionOccured = false;

            // Shows the row as updating with the pending icon before the configurator runs.
            Invoke(i, new object[] {rowIndex, sLineNumber, 0, null, PrefsGlobalChangesResources.Strings.UpdatingForGlobalChanges, sLineNumber, null});

            string sConfiguratorXml = string.Empty;
            string sPKUpdateMessages = string.Empty;

            // let AddOns Override
            AfterGlobalSeriesChangesInfo info = new AfterGlobalSeriesChangesInfo(this.AppObject, this.Quote);
            info.AffectedLineItemMaster = lim;
            // If an add-on returns false, the line is not changed; with msg and the XML left empty
            // it ends up as No Changes Made.
            if (ProgrammingPoints.BeforeApplyGlobalChangeSeriesToLIM(info))
            {

                // 1 pass - normal configurator
                // Only if there is some change passed in or we have a window set ID.
                if ((change != null && change.Length > 0) || specificWSID != -1)
                {
                    bool bUpdateLinesLogicNeedsToBePerformed = DoUpdateLinesLogic;
                    if (bUpdateLinesLogicNeedsToBePerformed)
                    {
                        string skipLineReason;
                        // The update-lines logic runs only when the locked-line check returns no
                        // skip reason.
                        bUpdateLinesLogicNeedsToBePerformed = (AProgrammingPoints.SkipUpdateLockedLine(lim, false, ProgrammingPoints, out skipLineReason) == SkipUpdateLineReason.None);
                     }

                    try
                    {
                        if (this.GlobalChangesContext == GlobalChangesContext.IsPre4_3)
                        {
                            // Pre-4.3 path: the configurator fills the message, result XML and PK
                            // update messages through ref and out parameters.
                            bResult = CallConfigurator.ApplyGlobalChangesSeries(ref lim, change, this.ConfiguratorStruct.GlobalChangesSeries, ref msg, KeepCustomDealerPricing, KeepCustomCustomerPricing, out sConfiguratorXml, this.AppObject.AppConfig.SeriesChangeUsePreferences, specificWSID, bUpdateLinesLogicNeedsToBePerformed, out sPKUpdateMessages, this.AppObject.AppConfig.GlobalSeriesChangeShowAdditionalInfo);
                        }
                        else
                        {
                            GlobalChangesSeriesParameters parameters = new GlobalChangesSeriesParameters(lim, change, this.ConfiguratorStruct.GlobalChangesSeries, specificWSID, bUpdateLinesLogicNeedsToBePerformed, this.AppObject.AppConfig.GlobalSeriesChangeShowAdditionalInfo);
                            // Current path: parameters go in and come back as one serialized
                            // string, which is loaded again to read the message, XML, PK messages
                            // and the changed line.
                            string serializedParams = parameters.GetSerialization();
                            bResult = this.ConfiguratorsByBrand[lim.BrandID].ApplyGlobalChangesSeries(ref serializedParams);
                            parameters.LoadSerialization(serializedParams);
                            msg = parameters.ErrorMessage;
                            sConfiguratorXml = parameters.ResultXml;
                            sPKUpdateMessages = parameters.PKUpdateMessages;
                            if (bResult)
                            {
                                // The changed line replaces the local one only on success, so on
                                // failure the later description and write-back use the original
                                // line.
                                lim = parameters.LIM;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        bResult = false;
                        // The stack trace is kept in the message so it appears in the tooltip and
                        // the error viewer.
                        msg = ex.Message + Environment.NewLine + ex.StackTrace;
                        bExceptionOccured = true;
                    }

                    // If the message isn't the expected context dependent message, then null it out.
                    if (!String.IsNullOrEmpty(sPKUpdateMessages) &&
                        !ConfiguratorUtilities.HasMessage(sPKUpdateMessages))
                    {
                        sPKUpdateMessages = String.Empty;
                    }
                }
            }
            // Marks a line as changed, which triggers the product group check and the write-back
            // into the quote further down.
            bool bProductGroupWarningExist = false;
            string strLine;
            int itype;
            string strStatus;
            string strToolTipText;
            
            // Outcome order: an exception first, then success with no XML, then any XML result,
            // and otherwise no change or failure.
            if (bExceptionOccured)
            {
                strLine = GetLineDescriptionForSeriesChange(lim);
                // itype selects the icon in UpdateRowByDelegateOnly: 1 and 2 share one image, 3
                // another, and 0 the pending one.
                itype = 3;
                strStatus = "Error";
                strToolTipText = strLine + System.Environment.NewLine +  System.Environment.NewLine + msg;
                errorOccured = true;
            }
            else if (bResult && sConfiguratorXml.Length == 0)
            {
                strLine = GetLineDescriptionForSeriesChange(lim);
                itype = 1;
                strStatus = "Successful";
                strToolTipText = strLine;
                bProductGroupWarningExist = true;   //check after loop
            }
            else if (sConfiguratorXml.Length > 0)
            {
                XmlDocument doc = new XmlDocument();
                // No external resources are resolved while parsing the configurator's XML.
                doc.XmlResolver = null;
                doc.LoadXml(sConfiguratorXml);
                XmlElement oRoot = doc.DocumentElement;
                // Expects a root with a Result child and Question children; the Result text
                // becomes the status as is.
                XmlNode result = oRoot.SelectSingleNode("Result");

                XmlNodeList qList = oRoot.SelectNodes("Question");

                if (result.InnerText == "Successful")
                {
                    strLine = GetLineDescriptionForSeriesChange(lim);
                    itype = 2;
                }
                else if (result.InnerText == "UnSuccessful")
                {
                    // An UnSuccessful result keeps the description taken before the change.
                    strLine = sLineNumber;
                    itype = 3;
                }
                else
                {
                    strLine = GetLineDescriptionForSeriesChange(lim);
                    itype = 3;
                }
                strStatus = result.InnerText;
                strToolTipText = strLine + "\n";
                if (msg != string.Empty)
                    strToolTipText += "\tError: " + msg + "\n";

                foreach (XmlNode q in qList)
                {
                    // Each question's first attribute is its text, shown as "question - result -
                    // message", with the message part omitted when empty.
                    string ques = q.Attributes.Item(0).Value;
                    XmlNode answer = q.SelectSingleNode("Answer");
                    XmlNode ret = q.SelectSingleNode("Result");
                    XmlNode message = q.SelectSingleNode("Message");

                    strToolTipText += "\t" + ques + " - " + ret.InnerText;
                    if (message != null && message.InnerText.Length > 0)
                        strToolTipText += " - " + message.InnerText;
                    strToolTipText += "\n";
                }


                // Checked only on the worker path; a pending cancel here keeps the line from being
                // counted as changed.
                if (e != null && this.backgroundWorker1.CancellationPending)
                {
                    e.Cancel = true;
                }
                else if (bResult)
                {
                    bProductGroupWarningExist = true;   //check after loop
                }
            }
            else
            {
                // With no result and no message, nothing happened to the line; any message makes
                // it a failure.
                strLine = sLineNumber;
                strToolTipText = sLineNumber;
                if (string.IsNullOrEmpty(msg))
                {
                    itype = 1;
                    strStatus = "No Changes Made";
                }
                else
                {
                    errorOccured = true;
                    itype = 3;
                    strStatus = "Failed";
                }
            }

            bool bWarningExist = false;
            // Only for changed lines and only when product group dates are on; each of the three
            // permission states adds a removal note to the tooltip.
            if (bProductGroupWarningExist && this.AppObject.AppConfig.UseProductGroupDates)
            {
                switch (lim.UseablePermission)
                {
                    case UseablePermissions.PricingAndShip:
                        bWarningExist = true;
                        string messageString = "This line must be removed due to product group filtering.";
                        OverrideProductGroupFailMessageParamInfo failParamInfo = new OverrideProductGroupFailMessageParamInfo(messageString, lim);
                        // An add-on may replace the product group message with its own text.
                        if (this.ProgrammingPoints.OverrideProductGroupFailMessage(failParamInfo))
                        {
                            messageString = failParamInfo.Message;
                        }
                        strToolTipText += "\n\t" + messageString;
                        break;

                    case UseablePermissions.DateRangeFailed:
                        bWarningExist = true;
                        strToolTipText += "\n\tThis line must be removed due to Start/Stop date filtering.";
                        break;

                    case UseablePermissions.PricingOnlyInvalid:
                        bWarningExist = true;
                        strToolTipText += "\n\tThis line must be removed due to invalid pricing info.";
                        break;
                }
            }
            // The PK update text is searched for error level 0 first, then 1; only one note is
            // added even if both appear.
            if (this.AppObject.AppConfig.DisplayWarningsOnPKUpdate && !String.IsNullOrEmpty(sPKUpdateMessages))
            {
                if (sPKUpdateMessages.Contains("ErrorLevel=\"0\""))
                {
                    bWarningExist = true;
                    strToolTipText += "\n\tError Updating: Please edit this line manually.";
                }
                else if (sPKUpdateMessages.Contains("ErrorLevel=\"1\""))
                {
                    bWarningExist = true;
                    strToolTipText += "\n\tWarning: This line has changed.  Please review it.";
                }
            }

            // Only a plain Successful status gets the warning suffix; statuses taken from the XML
            // are left as they are.
            if (bWarningExist && strStatus == "Successful")
                strStatus = "Successful - with warning(s)";

            // The error message is passed only when an error was flagged, which attaches a tag to
            // the row for the View Error button.
            Invoke(i, new object[] { rowIndex, strLine, itype, errorOccured ? msg : null, strStatus, strToolTipText, sPKUpdateMessages });

            if (bProductGroupWarningExist && this.Quote != null && lim != null)
            {
                Guid liteGuid = lim.LineItemMasterID;
                if (!this.AffectedLineItemMasters.Contains(liteGuid))
                {
                    // Keep track of which LineItemMasters were affected by this global change.
                    this.AffectedLineItemMasters.Add(liteGuid);
                }
                // Writes the changed line back into the quote, for each changed line even if its
                // GUID was already recorded.
                this.Quote.EditLineItemMaster(lim);
            }
            // The after hook always runs, whether or not the before hook allowed the change, with
            // the final result attached.
            info = new AfterGlobalSeriesChangesInfo(this.AppObject, this.Quote);
            info.AffectedLineItemMaster = lim;
            info.CurrentResult = bResult;
            ProgrammingPoints.AfterApplyGlobalChangeSeriesToLIM(info);

            return bResult;
        }

        /// <summary>
        /// Pairs a LineItemMasterCollection with the LineItemMasterID of its lim, taken once at
        /// construction.
        /// </summary>
        private class LineItemMasterToChange
        {
            public LineItemMasterToChange(LineItemMasterCollection LineItemMasterCollection)
            {
                this.LineItemMasterCollection = LineItemMasterCollection;
                this.CurrentLineItemMasterID = LineItemMasterCollection.lim.LineItemMasterID;
            }

            public LineItemMasterCollection LineItemMasterCollection { get; set; }
            public Guid CurrentLineItemMasterID { get; set; }
        }

        // Thread Delegate

        private delegate void UpdateRowDelegate(int iRow, string sLineNumber, int iType, string ErrorMessage, string Status, string ToolTipText, string PKUpdateMessages);

        /// <summary>
        /// Always runs on the UI thread. Any exception while setting the row is ignored, and
        /// EndUpdate still runs so the list keeps redrawing.
        /// </summary>
        private void UpdateRowByDelegateOnly(int irow, string sLineNumber, int itype, string ErrorMessage, string Status, string ToolTipText, string PKUpdateMessages)
        {
            listView1.BeginUpdate();
            try
            {
                ListViewItem lvItem = listView1.Items[irow];

                lvItem.SubItems[0].Text = sLineNumber;
                // A tag is attached only when there is an error or PK text, and View Error and the
                // double-click dialog depend on it.
                if (!String.IsNullOrEmpty(ErrorMessage) || !String.IsNullOrEmpty(PKUpdateMessages))
                {
                    lvItem.Tag = new GlobalChangesTag(null, PKUpdateMessages, ErrorMessage, Guid.Empty);
                }
                else
                {
                    lvItem.Tag = null;
                }
                switch (itype)
                {
                    case 0:
                        lvItem.ImageIndex = 0;
                        break;
                    case 1:
                        lvItem.ImageIndex = 2;
                        break;

                    case 2:
                        lvItem.ImageIndex = 2;
                        break;

                    default:
                        lvItem.ImageIndex = 1;
                        break;
                }
                this.iCurrentRow = irow;
                // A null or empty status leaves the status column unchanged; the first status adds
                // the column's subitem to the row.
                if (Status != null && Status != string.Empty) // Update existing message if it exists
                {
                    if (lvItem.SubItems.Count == 1)
                        lvItem.SubItems.Add(Status);
                    else
                        lvItem.SubItems[1].Text = Status;
                }                
                
                // Tooltips are shown only when additional info is on; otherwise they are cleared,
                // so double-clicking an untagged row shows nothing.
                if (AppObject.AppConfig.GlobalSeriesChangeShowAdditionalInfo)
                {
                    if (ToolTipText != null && ToolTipText.Length > 0)
                        lvItem.ToolTipText = ToolTipText;
                }
                else
                {
                    lvItem.ToolTipText = "";
                }
            }
            catch
            {
            }
            finally
            {
                listView1.EndUpdate();
            }
        }


        #region ListView Stuff

        /// <summary>
        /// Builds one row per line in LineItemMastersToChange order, each with the pending icon and
        /// no tag or status yet.
        /// </summary>
        private void LoadListview()
        {
            listView1.BeginUpdate();
            this.listView1.Items.Clear();

            foreach (Guid id in this.ChangeOptions.LineItemMastersToChange)
            {
                Quotation_LineItemMaster lim = this.Quote.LineItemMasters.GetLineItemMaster(id);
                string sSeriesChange = GetLineDescriptionForSeriesChange(lim);
                ListViewItem lvItem = new ListViewItem(new String[] { sSeriesChange }, -1, SystemColors.WindowText, SystemColors.Window, new Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0))));

                lvItem.ImageIndex = 0;

                this.listView1.Items.Add(lvItem);
            }

            listView1.EndUpdate();
        }

        private void butOK_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        #endregion

        #region Line Details Dialog

        /// <summary>
        /// Builds text such as "Line Number 5 - Casement Window" from the display number and the
        /// first item's description, or just "Line Number 5" for a line with no items.
        /// </summary>
        private string GetLineDescriptionForSeriesChange(Quotation_LineItemMaster lIM)
        {
            string desc = "Line Number " + lIM.NumberForDisplay.ToString();
            if (lIM.LineItems.Count > 0) {
                desc = desc + " - " + lIM.LineItems[0].Description;
            }

            return desc;
        }

        #endregion

        /// <summary>
        /// View Error needs exactly one selected row with a tag; Change needs the worker finished
        /// and at least one selected row.
        /// </summary>
        private void listView1_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            bool display = this.listView1.SelectedItems.Count == 1 && this.listView1.SelectedItems[0].Tag != null;
            this.butViewError.Enabled = display;
            // Allow them to change lines after the calculations have had a chance to run.
            this.btChange.Enabled = this.BackgroundThreadFinished && this.listView1.SelectedItems.Count > 0;
        }

        /// <summary>
        /// Shows only the error message from the tag, not the PK update messages.
        /// </summary>
        private void butViewError_Click(object sender, System.EventArgs e)
        {
            if (this.listView1.SelectedItems.Count == 1)
            {
                GlobalChangesTag oTag = (GlobalChangesTag)this.listView1.SelectedItems[0].Tag;
                if (oTag != null)
                {
                    ViewGlobalChangeMessages oVGE = new ViewGlobalChangeMessages(null, null, oTag.ErrorMessage, "Global Change Series - Error Message", this.Icon);
                    oVGE.ShowDialog(this);
                    oVGE.Dispose();
                }
            }
        }

        /// <summary>
        /// A tagged row opens the message viewer with PK messages and error; an untagged row shows
        /// its tooltip text instead, if any.
        /// </summary>
        private void listView1_DoubleClick(object sender, System.EventArgs e)
        {
            if (this.listView1.SelectedItems.Count == 1)
            {
                ListViewItem item = this.listView1.SelectedItems[0];
                GlobalChangesTag oTag = (GlobalChangesTag)item.Tag;
                if (oTag != null)
                {
                    ViewGlobalChangeMessages oVGE = new ViewGlobalChangeMessages(null, oTag.PKUpdateMessages, oTag.ErrorMessage, "Global Change Series - Error Message", this.Icon);
                    oVGE.ShowDialog(this);
                    oVGE.Dispose();
                }
                else if (item.ToolTipText != string.Empty)
                {
                    MessageBox.Show(item.ToolTipText, PrefsGlobalChangesResources.Strings.GlobalChangeSeries, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
        }

        /// <summary>
        /// Returns null when the user closes the series form without OK, and otherwise the options
        /// picked for the given lines.
        /// </summary>
        private GlobalSeriesChangeOptions CallGlobalChangesSeriesForm(List<Guid> linesToShow)
        {
            // shows dialog for the new GC Series
            GlobalSeriesChangeOptions ChangeOptions = null;
            using (GlobalChangesSeries frmGlobalChangesSeries = new GlobalChangesSeries(this.Quote, true, this.AppObject, this.ConfiguratorStruct, this.GlobalChangesContext, linesToShow, this.ConfiguratorsByBrand, ProgrammingPoints))
            {
                if (frmGlobalChangesSeries.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    ChangeOptions = frmGlobalChangesSeries.GetChosenOptions();
                }
            }
            return ChangeOptions;
        }

        /// <summary>
        /// Maps selected list positions back to line GUIDs, lets the user pick a new series for
        /// them, and then changes each chosen line on the UI thread.
        /// </summary>
        private void btChange_Click(object sender, EventArgs e)
        {
            if (this.listView1.SelectedItems.Count > 0)
            {
                List<Guid> selectedLines = new List<Guid>();
                foreach (int index in this.listView1.SelectedIndices)
                {
                    if (this.ChangeOptions.LineItemMastersToChange.Length >= index)
                    {
                        selectedLines.Add(this.ChangeOptions.LineItemMastersToChange[index]);
                    }
                }

                // To stream line a little bit, first determine which lines we're changing, then call the proper procedure containing the correct logic.
                GlobalSeriesChangeOptions changeOptions = CallGlobalChangesSeriesForm(selectedLines);

                if (changeOptions != null)
                {
                    foreach (Guid lineID in changeOptions.LineItemMastersToChange)
                    {
                        RunUpdateSeriesChangeSingleLine(changeOptions.NewSeries, changeOptions.NewWindowSetID, lineID);
                    }
                }
            }
        }

        /// <summary>
        /// Runs the ApplyGlobalSeriesChanges for the passed in line. 
        /// </summary>
        /// <param name="changes">The new series change.</param>
        /// <param name="specificWSID">The window set ID to apply, or -1.</param>
        /// <param name="lineID">The quote item master on which to apply changes.</param>
        private bool RunUpdateSeriesChangeSingleLine(string changes, int specificWSID, Guid lineID)
        {
            bool bError = false;
            // Lines that are not among this dialog's original lines have no row, so they are
            // skipped and false is returned.
            int rowIndex = Array.IndexOf<Guid>(ChangeOptions.LineItemMastersToChange, lineID);
            if (rowIndex < 0)
            {
                return false;
            }
            // The update-lines logic is run again only for lines not yet written back in this
            // dialog, and e is null so no cancel check applies.
            return ApplyGlobalChangeSeriesToLIM(rowIndex, changes, specificWSID, ref bError, null, this.DoUpdateLinesLogic && !this.AffectedLineItemMasters.Contains(lineID));
        }
    }
}
