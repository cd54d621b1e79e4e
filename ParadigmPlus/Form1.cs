/*
 * Holds the main form's handlers for the quote-finding and QBMS menu items, plus the code that
 * creates a new quote and checks that the needed PK files are present. Creating a quote runs in
 * three stages. Current_NewQuote runs the guard checks and programming points, then builds the
 * quote. Current_RunNewQuoteWorkflow collects names, client, contact and preferences through
 * dialogs. The quote then goes to the projects pane, the open-quote collection m_oCQ and a quote
 * tab. Before any of this, VerifyLatestPKVersion compares installed PK folders and dependencies
 * with each configurator's version and offers a download. A successful session-level result is
 * cached in m_bLatestPKVersionIsValid so later checks return at once.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Threading;

using ZALDETIA.BraberenQuoteControls;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Brands;
using ZALDETIA.CommonLibrary.PerformanceData;
using ZALDETIA.CommonLibrary.Preferences;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.HelperClasses;
using ZALDETIA.IDataAccess;
using ZALDETIA.ParadigmPlus.BraberenResources;
using ZALDETIA.ParadigmPlus.ClientApplication.Helpers;
using ZALDETIA.ParadigmPlus.ClientApplication.UserControls;
using ZALDETIA.ParadigmPlus.ProgrammingPoints;
using ZALDETIA.ProgrammingPoints;
using System.Runtime.CompilerServices;
using ZALDETIA.ApplicationObject;
using ZALDETIA.Contacts;
using ZALDETIA.QuotePreferences;
using ZALDETIA.User;
using System.Drawing.Printing;
using System.Globalization;
using ZALDETIA.UpdatePK;
using ZALDETIA.CallOldParadigm;
using Point = System.Drawing.Point;
using System.Collections.Generic;
using ImageList = ZALDETIA.ParadigmPlus.BraberenResources.ImageList;

namespace ZALDETIA.ParadigmPlus.ClientApplication
{
    /// <summary>
    /// The main Paradigm+ application form
    /// </summary>
    public partial class Form1 : System.Windows.Forms.Form
    {
        #region Methods

        /// <summary>
        /// QBMS Integration.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">e</param>
        private void toolStripMenuItemQBMSIntegration_Click(object sender, EventArgs e)
        {
            // Opens the QBMS accounts dialog modally, owned by the main form and using its icon,
            // so the main window is blocked until it closes.
            Form schedule = new FormQBMSAccounts(AppObject);
            schedule.Icon = this.Icon;
            schedule.ShowDialog(this);
        }

        /// <summary>
        /// Find a quote per the user's search criteria, or open an existing
        /// tab for a quote.
        /// </summary>
        /// <remarks>
        /// Opens the user a full search dialog that looks at all quotes in
        /// the user's security (including ones locked by other users).
        /// </remarks>
        private void mnuFindQuote_Click(object sender, System.EventArgs e)
        {
            FindQuote();
        }

        /// <summary>
        /// Quick Find a quote per the user's search criteria, or open an existing
        /// tab for a quote.
        /// </summary>
        /// <remarks>
        /// Opens the user a quick search dialog that looks at all quotes in
        /// the user's security (including ones locked by other users).
        /// </remarks>
        private void mnuQuickFind_Click(object sender, System.EventArgs e)
        {
            QuickFindQuote();
        }


        /// <summary>
        /// Create a new quote using the application's default quote name.
        /// </summary>
        /// <param name="QuoteID">The ID of the quote to create as new.</param>
        /// <param name="AllowContactWorkflow"></param>
        /// <remarks>Used mostly from context menus of open quote tabs.</remarks>
        private void Current_NewQuote(Guid QuoteID, bool AllowContactWorkflow)
        {
            // Convenience overload: the configured default project and quote names, a standard
            // quote that is not a PO, and no source quote to load for the AfterNewQuote
            // programming point.
            Current_NewQuote(AppObject.AppConfig.DefaultProjectName, AppObject.AppConfig.DefaultQuoteName, false, ChildQuoteTypes.StandardQuote, QuoteID, AllowContactWorkflow, Guid.Empty);
        }
        /// <summary>
        /// Create a new quote, optionally based on a source quote.
        /// </summary>
        /// <param name="ProjectName">The Project Name for the new quote.</param>
        /// <param name="QuoteName">The Quote Name for the new quote.</param>
        /// <param name="StartedAsPO">Indicates whether or not to process as a PO either for pricing or for quote clone</param>
        /// <param name="eChildType">Specifices where the quote is a child quote or an order alternative quote.</param>
        /// <param name="sourceQuoteID">The ID of the quote to create as a new quote.</param>
        private void Current_NewQuote(string ProjectName, string QuoteName, bool StartedAsPO, ChildQuoteTypes eChildType, Guid QuoteID, bool AllowContactWorkflow, Guid sourceQuoteID)
        {
            clsQuotation oSourceQuote = null;
            NewQuoteInfo oInfo = new NewQuoteInfo(this.AppObject);

            // Backup mode blocks quote creation entirely; the user is told to restart and nothing
            // else runs.
            if (this.AppObject.IsBackupModeRequired)
            {
                MessageBox.Show(Strings.TheSystemNeedsToRunInBACKUPModeAndThatTheUserShouldReStartTheApplication, BraberenResources.Strings.NewQuote, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return;
            }

            // An impersonated session only gets a warning; creation carries on after the message.
            if (this.AppObject.User.ImpersonatedSession)
            {
                MessageBox.Show(ZALDETIA.ParadigmPlus.BraberenResources.Strings.ImpersonateSessionOpenMessage, ZALDETIA.ParadigmPlus.BraberenResources.Strings.ImpersonateSessionWarningTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }

            // With the contact workflow allowed and no network, the PK check is skipped and
            // creation proceeds. In every other case VerifyLatestPKVersion must succeed, and a
            // null quote means it may return its cached session result.
            if (AllowContactWorkflow ? (this.AppObject.NetworkIsAvailable ? this.VerifyLatestPKVersion(null, true) : true) : this.VerifyLatestPKVersion(null, true))
            {
                if (!this.CanOpenQuote())
                {
                    return;
                }

                StatusThreadHelper oThread = null;
                // The progress dialog appears only when the programming point enables it. Without
                // it oThread stays null, which every later terminate or hand-off checks for.
                if (m_oProgrammingPoints.EnableQuoteOpenProgressDialog(new BaseProgrammingPointInfo(AppObject)))
                {
                    string sMessage = string.Empty;
                    if (!string.IsNullOrEmpty(AppObject.TranslationConfig.CreatingNewQuote))
                    {
                        sMessage = AppObject.TranslationConfig.CreatingNewQuote;
                    }
                    else
                    {
                        // With no translated text configured, the singular quote name is
                        // title-cased into the format string, so a configured name of "retail
                        // quote" becomes "Retail Quote".
                        sMessage = string.Format(Strings.CreatingNew, CultureInfo.CurrentCulture.TextInfo.ToTitleCase(this.AppObject.AppConfig.SystemNameRetailQuoteSingular));
                    }

                    toolBarButtonNewQuote.Enabled = false;
                    this.SizeChanged += Form1_SizeChanged;

                    this.BringToFront();
                    // From here on the status thread must either be passed to AddQuoteTab or be
                    // ended with TerminateWithoutDelegate on every exit path that creates no tab.
                    oThread = new StatusThreadHelper(this.AppObject, sMessage);
                }

                // Start New Quote Logic
                // BeforeNewQuote Programming Point
                if (!m_oProgrammingPoints.BeforeNewQuote(oInfo))
                {
                    if (oThread != null)
                    {
                        // Terminate thread if we are not able to start a new quote
                        oThread.TerminateWithoutDelegate();
                    }
                    return;
                }

                PersonalInfoTag NewQuoteData;
                // The user and machine IDs go into the tag passed to the clsQuotation constructor.
                NewQuoteData.gUserID = this.AppObject.User.UserID;
                NewQuoteData.gMachineID = this.AppObject.User.MachineID;

                // Create a new current quote
                CurrentQuote NewCurrentQuote = new CurrentQuote();
                NewCurrentQuote.oCurrentOpenQuote = new clsQuotation(NewQuoteData);
                NewCurrentQuote.oCurrentOpenQuote.StartedAsPO = StartedAsPO;
                // The quote object starts with the configured default names; the names passed in
                // only seed the new-quote form, whose values replace these when no parent quote is
                // involved.
                NewCurrentQuote.oCurrentOpenQuote.QuotationName = this.AppObject.AppConfig.DefaultQuoteName;
                NewCurrentQuote.oCurrentOpenQuote.ProjectName = this.AppObject.AppConfig.DefaultProjectName;
                NewCurrentQuote.eCurrentQuoteSource = CurrentQuoteSource.NewQuote;
                NewCurrentQuote.eOpenedLockStatus = OpenedLockStatus.NotLocked;

                // An empty ID leaves the ID the clsQuotation constructor assigned.
                if (QuoteID != Guid.Empty)
                {
                    NewCurrentQuote.oCurrentOpenQuote.QuotationID = QuoteID;
                }
                // Only these three child types are copied onto the quote. Any other value,
                // including StandardQuote, leaves the quote's default ChildType untouched.
                switch (eChildType)
                {
                    case ChildQuoteTypes.OrderAlternative:
                        NewCurrentQuote.oCurrentOpenQuote.ChildType = ChildQuoteTypes.OrderAlternative;
                        break;
                    case ChildQuoteTypes.Revision:
                        NewCurrentQuote.oCurrentOpenQuote.ChildType = ChildQuoteTypes.Revision;
                        break;
                    case ChildQuoteTypes.InventoryOrder:
                        NewCurrentQuote.oCurrentOpenQuote.ChildType = ChildQuoteTypes.InventoryOrder;
                        break;
                }

                Boolean bCreatedFromTemplate = false;
                DateTime dtBeforeUI = System.DateTime.MinValue;
                DateTime dtAfterUI = System.DateTime.MinValue;
                bool bUseLatestPK = false;
                bool bCopyCanceledLines;
                string sUserClientSecurity = null;
                // Run the new quote workflow
                if (Current_RunNewQuoteWorkflow(ProjectName, QuoteName, ref NewCurrentQuote.oCurrentOpenQuote, null, out dtBeforeUI, out dtAfterUI, out bUseLatestPK, out bCopyCanceledLines, AllowContactWorkflow))
                {
                    // When preloading is on and the contact workflow is allowed, a wait box shows
                    // while a thread joins m_oPreLoadDisplayQuote, so the quote controls are ready
                    // before the quote is set up.
                    if (AllowContactWorkflow && this.AppObject.AppConfig.PreloadQuoteControls)
                    {
                        string sCaption = "New " + AppObject.AppConfig.SystemNameRetailQuoteSingularCaps;
                        string sMessageText = "Loading " + AppObject.AppConfig.SystemNameRetailQuoteSingular + " controls...";
                        ASITBox.Show(new Thread(m_oPreLoadDisplayQuote.Join), sMessageText, sCaption);
                    }

                    // The quote enters the projects pane before AfterNewQuote runs, which is why a
                    // veto below must remove it again.
                    this.projectControl1.AddOpenQuote(NewCurrentQuote.oCurrentOpenQuote);
                    QuoteHelper.UpdateTwoStepDataForNewQuote(NewCurrentQuote.oCurrentOpenQuote, this.AppObject);
                    // Apply Brand Filtering
                    QuoteServiceOrderHelper.ApplyBrandFiltering(this.AppObject, NewCurrentQuote.oCurrentOpenQuote);

                    //Get the user client security and set it to AppObject for the QuoteProperties to get the quote image.
                    sUserClientSecurity = oDataAccess.GetUserClientSecurity(NewCurrentQuote.oCurrentOpenQuote.ClientID);
                    AppObject.User.ConfiguratorSecurityXML = sUserClientSecurity;
                    // Set the default price book for the quote for the new quote requirement
                    PricingHelper.SetDefaultPriceBookForQuote(NewCurrentQuote.oCurrentOpenQuote, AppObject, m_oProgrammingPoints);

                    // update the info object
                    oInfo.NewQuote = NewCurrentQuote.oCurrentOpenQuote;

                    // The source quote is loaded only to give the AfterNewQuote programming point
                    // access to it; the new quote itself is not filled from it here.
                    if (!sourceQuoteID.Equals(Guid.Empty))
                    {
                        oSourceQuote = new clsQuotation();
                        oSourceQuote.QuotationID = sourceQuoteID;
                        this.AppObject.DataAccess.LoadQuote(ref oSourceQuote);
                        oInfo.SourceQuote = oSourceQuote;
                    }

                    // A veto from AfterNewQuote nulls the quote. The null checks that follow then
                    // skip the tab, the customer price items and the manufacturer notes, and the
                    // status thread is terminated.
                    if (!m_oProgrammingPoints.AfterNewQuote(oInfo))
                    {
                        this.projectControl1.RemoveOpenQuote(NewCurrentQuote.oCurrentOpenQuote);
                        NewCurrentQuote.oCurrentOpenQuote = null;
                        NewCurrentQuote.eCurrentQuoteSource = CurrentQuoteSource.None;
                    }

                    // A non-zero template ID sets this flag, which is passed to AddQuoteTab.
                    if (NewCurrentQuote.oCurrentOpenQuote != null && NewCurrentQuote.oCurrentOpenQuote.QuoteTemplateID != 0)
                    {
                        bCreatedFromTemplate = true;
                    }
                    // Performance Logging
                    this.AppObject.InsertPerformanceRecordOperationTotals(OperationType.NewQuote, true, ConfiguratorTypes.NotConfigurator, null, false, string.Empty);

                    // Promotional customer price items are fetched for the quote's client only
                    // when the feature is enabled.
                    if (NewCurrentQuote.oCurrentOpenQuote != null && AppObject.AppConfig.ShowPromotionalCustomerPricing)
                        NewCurrentQuote.oCurrentOpenQuote.CustomerPriceItems = AppObject.DataAccess.GetQuoteCustomerPriceItems(NewCurrentQuote.oCurrentOpenQuote.ClientID, NewCurrentQuote.oCurrentOpenQuote.QuotationID);
                }
                else
                {
                    // New Quote Cancelled
                    NewCurrentQuote.oCurrentOpenQuote = null;
                    NewCurrentQuote.eCurrentQuoteSource = CurrentQuoteSource.None;
                }

                if (NewCurrentQuote.oCurrentOpenQuote != null)
                {
                    // The quote is registered in m_oCQ under its QuotationID before the tab is
                    // built, so the failure branch must remove it by the same key.
                    this.m_oCQ.Add(NewCurrentQuote.oCurrentOpenQuote.QuotationID, NewCurrentQuote);
                    // A quote built from a template is flagged through OnSetQuoteDirty with false
                    // before its tab is created.
                    if (NewCurrentQuote.oCurrentOpenQuote.WasCreatedFromTemplate)
                        NewCurrentQuote.oCurrentOpenQuote.OnSetQuoteDirty(false, NewCurrentQuote.oCurrentOpenQuote);

                    // IsNewQuote is true only while the tab is built and the form is refreshed. It
                    // is cleared again on both the success and the failure path.
                    NewCurrentQuote.oCurrentOpenQuote.IsNewQuote = true;
                    if (!this.m_oQuoteControl.AddQuoteTab(NewCurrentQuote.oCurrentOpenQuote, this.AppObject.Clone(), bCreatedFromTemplate, sUserClientSecurity, true, oThread))
                    {
                        // BeforeQuoteSave refused the save: the new quote is cancelled, it gets no tab and leaves the projects pane
                        this.m_oCQ.Remove(NewCurrentQuote.oCurrentOpenQuote.QuotationID);
                        this.projectControl1.RemoveOpenQuote(NewCurrentQuote.oCurrentOpenQuote);
                        NewCurrentQuote.oCurrentOpenQuote.IsNewQuote = false;
                        Form_UpdateTheWorld(this.m_oQuoteControl.SelectedQuote);
                        return;
                    }
                    // The create-contact check box on the new tab follows the
                    // AllowReverseContactCreation setting.
                    this.m_oQuoteControl.SetCreateContactCheckVisible(NewCurrentQuote.oCurrentOpenQuote.QuotationID, AppObject.AppConfig.AllowReverseContactCreation);

                    // The whole form refreshes around the new quote. The failure branch refreshes
                    // around whichever quote is still selected instead.
                    Form_UpdateTheWorld(NewCurrentQuote.oCurrentOpenQuote);
                    NewCurrentQuote.oCurrentOpenQuote.IsNewQuote = false;
                }
                else if (oThread != null)
                {
                    // A new quote wasn't created
                    oThread.TerminateWithoutDelegate();
                }

                // Show Manufacturer Notes if there are any
                if (NewCurrentQuote.oCurrentOpenQuote != null && AppObject.User.Manufacturer
                    && AppObject.RemoteDataAccessSQL.ClientNoteCount(NewCurrentQuote.oCurrentOpenQuote.ClientID, ClientNoteTypes.Manufacturer) > 0)
                {
                    // The dialog shows the client's manufacturer notes. It only appears for
                    // manufacturer users when the remote note count for the quote's client is
                    // above zero.
                    FormDisplayClientNotes frmClientNotes = new FormDisplayClientNotes(this.Icon, this.AppObject.RemoteDataAccessSQL.GetClientNotes(NewCurrentQuote.oCurrentOpenQuote.ClientID, ClientNoteTypes.Manufacturer));
                    frmClientNotes.ShowDialog(this);
                }
            }
        }

        /// <summary>
        /// Run the new quote workflow portion of creating a new quote.
        /// </summary>
        /// <remarks>This allows us to keep Current_NewQuote shorter by separating new quote functions from new quote dynamic creation.</remarks>
        private bool Current_RunNewQuoteWorkflow(string sProjectName, string sQuoteName, ref clsQuotation oNewQuote, clsQuotation oParentQuote, out DateTime dtBeforeUI, out DateTime dtAfterUI, out Boolean bUseLatestPK, out Boolean bCopyCanceledLines, bool AllowContactWorkflow)
        {
            System.Windows.Forms.DialogResult result;
            // A parent quote switches the workflow into copy mode. The project name, quote name
            // and client then come from the parent rather than from the arguments, and the client
            // stays empty for a brand-new quote.
            bool bGetValueFromMe = oParentQuote != null;
            string sProjectUsed;
            string sQuoteUsed;
            Guid gClientId;

            if (bGetValueFromMe)
            {
                sProjectUsed = oParentQuote.ProjectName;
                sQuoteUsed = oParentQuote.QuotationName;
                gClientId = oParentQuote.ClientID;
            }
            else
            {
                sProjectUsed = sProjectName;
                sQuoteUsed = sQuoteName;
                gClientId = Guid.Empty;
            }

            // The out values get defaults first, because the early returns below leave the method
            // before the form is shown.
            dtBeforeUI = System.DateTime.MinValue;
            dtAfterUI = System.DateTime.MinValue;
            bUseLatestPK = false;
            bCopyCanceledLines = false;

            // BeforeCreateNewQuoteForm can cancel before any UI appears; false ends the workflow
            // and the caller discards the quote.
            if (!m_oProgrammingPoints.BeforeCreateNewQuoteForm(new BeforeCreateNewQuoteFormParameter(this.AppObject, oNewQuote, oParentQuote)))
            {
                return false;
            }

            // Setup Quote Information
            using (FormNewQuote frmQuote = new FormNewQuote(this.projectControl1.Projects, sProjectUsed, sQuoteUsed, bGetValueFromMe, gClientId, oNewQuote, false, this.AppObject, m_oProgrammingPoints, AllowContactWorkflow, oParentQuote))
            {
                // These handlers are attached for the form's lifetime and detached before the
                // using block disposes the form. The early Cancel return inside the block skips
                // the detach.
                frmQuote.OpenQuote += new FormNewQuote.OnOpenQuote(this.fNQ_OpenQuote);
                frmQuote.RunPreload += new FormNewQuote.OnRunPreloadQuoteControlsThread(this.PreLoadDisplayQuote);

                dtBeforeUI = System.DateTime.Now;
                bool bSkippedUserInputForm = false;
                bool bGotOverriddenClient = false;

                // skip user input if they were about to make an alt with the same client or skipping the new quote form is on.
                if ((bGetValueFromMe && oParentQuote.ChildType == ChildQuoteTypes.Alternative) ||
                    (frmQuote.SkipUserDialog || (bGetValueFromMe && AppObject.AppConfig.SkipCopyQuoteScreen || (AppObject.AppConfig.NewQuoteContactDriven && !AllowContactWorkflow || m_oProgrammingPoints.CanSkipNewQuoteForm()))))
                {
                    bSkippedUserInputForm = true;

                    // Check for Custom Client Search
                    CustomClientSearch oCustomClientSearch = new CustomClientSearch(this.AppObject, frmQuote.Quote, this.Icon);
                    // When no custom client search is hooked in, the skipped form counts as OK.
                    // Otherwise the search's own result decides, and an OK result overrides the
                    // client IDs.
                    if (!m_oProgrammingPoints.CustomClientSearch(oCustomClientSearch))
                    {
                        result = System.Windows.Forms.DialogResult.OK;
                    }
                    else
                    {
                        result = oCustomClientSearch.EResult;
                        if (result == System.Windows.Forms.DialogResult.OK)
                        {
                            oNewQuote = frmQuote.Quote;
                            oNewQuote.ClientID = oCustomClientSearch.ClientID;
                            oNewQuote.ClientIntegrationID = oCustomClientSearch.IntegrationID;
                            // This flag stops the ClientID from the skipped form overwriting the
                            // client chosen by the custom search.
                            bGotOverriddenClient = true;
                        }
                    }
                }
                else
                {
                    // Display Form
                    result = frmQuote.ShowDialog(this);
                }
                dtAfterUI = System.DateTime.Now;

                // Begin Contact Workflow
                bUseLatestPK = false;
                bCopyCanceledLines = false;
                // Cancel from the form or the custom search ends the workflow with false.
                if (result == System.Windows.Forms.DialogResult.Cancel)
                {
                    return false;
                }
                else
                {
                    // The form may hand back its own quote object, which then replaces the
                    // caller's quote through the ref parameter.
                    if (frmQuote.GrabQuoteFromMe)
                    {
                        // implemented for 10783
                        oNewQuote = frmQuote.Quote;
                    }
                    // The form's names and client are copied in every case except a parent copy
                    // where the form was skipped. The client is kept when a custom search set it.
                    if (!bGetValueFromMe || !bSkippedUserInputForm)
                    {
                        oNewQuote.QuotationName = frmQuote.QuoteName;
                        oNewQuote.ProjectName = frmQuote.ProjectName;
                        if (!bGotOverriddenClient)
                        {
                            oNewQuote.ClientID = frmQuote.ClientID;
                        }
                    }
                    // For a copy with SkipCopyQuoteScreen on, the quote name is the sQuoteName
                    // argument rather than the parent's name.
                    if (bGetValueFromMe && AppObject.AppConfig.SkipCopyQuoteScreen)
                    {
                        oNewQuote.QuotationName = sQuoteName;
                    }
                    // Copies take the canceled-lines choice only when the form was actually shown
                    // and has that check box, and always take the form's UseLatestPK value. New
                    // quotes instead get a markup type for their client and the quote preferences.
                    if (bGetValueFromMe)
                    {
                        // DeletedCanceled is not applicable when the parent is NA.
                        if (!bSkippedUserInputForm && frmQuote.QuoteInterface.chkDeletedCanceled != null)
                        {
                            bCopyCanceledLines = frmQuote.QuoteInterface.chkDeletedCanceled.Checked;
                        }
                        bUseLatestPK = frmQuote.UseLatestPK;
                    }
                    else
                    {
                        MarkupTypes eMarkupType = PricingHelper.GetNewQuoteMarkupType(oNewQuote.ClientID, AppObject);
                        oNewQuote.SetMarkupType(eMarkupType);
                        QuotePreferencesHelper.SetQuotePreferences(oNewQuote, AppObject);
                    }
                }
                // The default currency is set on every path that was not cancelled, before the
                // form is disposed.
                PricingHelper.SetDefaultCurrencyForQuote(oNewQuote, AppObject);

                frmQuote.OpenQuote -= new FormNewQuote.OnOpenQuote(this.fNQ_OpenQuote);
                frmQuote.RunPreload -= new FormNewQuote.OnRunPreloadQuoteControlsThread(this.PreLoadDisplayQuote);
            }

            // An OK result finishes the workflow here. The contact and preference steps below run
            // only when the form returned some result other than OK or Cancel.
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                return true;
            }

            // The two preference prompts are shown unless the user's application preferences
            // switch them off.
            bool bShowContactPreferencePrompt = !AppObject.User.ApplicationPreferences.NoContactPrefsInWorkflow;
            bool bDidSetPreferences = false;
            bool bNewContact = false;
            bool bHasEditedContacts = false;
            bool bShowQuotePreferenceForm = !AppObject.User.ApplicationPreferences.NoQuotePrefsInWorkflow;

            string sContactSingular = AppObject.AppConfig.SystemNameContactSingular;

            Guid oSelectedContactId = Guid.Empty;
            ClientsStruct oSelectedContact = new ClientsStruct();
            // Dealer systems skip contact selection and go straight to the quote-preference step
            // with the form's result.
            if (!AppObject.AppConfig.DealerSystem)
            {
                Contacts.clsContacts contactsProgrammingPoints = new Contacts.clsContacts(m_oProgrammingPoints, AppObject);
                contactsProgrammingPoints.ApplicationObject = AppObject;
                FormContactSearch frmCS = new FormContactSearch(this.Icon, this.AppObject,true);
                result = frmCS.ShowDialog(this);

                if (result == System.Windows.Forms.DialogResult.Cancel)
                {
                    return false;
                }
                // A chosen contact is loaded through the contacts programming points. A failed
                // load aborts the workflow.
                oSelectedContactId = frmCS.ContactID;

                if (oSelectedContactId != Guid.Empty)
                {
                    bHasEditedContacts = true;
                    oSelectedContact = new ClientsStruct();
                    if (!contactsProgrammingPoints.Load(oSelectedContactId, ref oSelectedContact, true))
                    {
                        return false;
                    }
                }
                else
                {
                    // The Find Contacts "Create/Edit" button was used
                    if (result == System.Windows.Forms.DialogResult.OK)
                    {
                        return true;
                    }
                    else
                    {
                        using (frmContacts frmC = new frmContacts(
                            this.Icon,
                            this.AppObject.LocalDataAccess,
                            this.AppObject.User,
                            this.AppObject.AppConfig.DiscountCodesVisible,
                            this.AppObject.UseCustomerListPriceCodes(oNewQuote.ClientID),
                            this.AppObject.AppConfig.SystemNameContactSingular,
                            this.AppObject,
                            this.m_oProgrammingPoints,true))
                        {
                            frmC.ContactsData = new ClientsStruct();

                            // Cancelling the contact editor aborts. Otherwise the edited data
                            // becomes the selected contact and is marked as used for shipping.
                            result = frmC.ShowDialog(this);
                            if (result == System.Windows.Forms.DialogResult.Cancel)
                            {
                                return false;
                            }
                            oSelectedContact = frmC.ContactsData;
                            oSelectedContact.ShippingToContact();
                            oSelectedContact.UsedAsShipping = true;

                            // The contact is saved, and counted as new for the preference prompt,
                            // only when the editor's create-contact box is checked. A failed save
                            // aborts.
                            if (frmC.CreateContactChecked)
                            {
                                bNewContact = true;
                                if (!contactsProgrammingPoints.Save(ref oSelectedContact, true,false))
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }

                // The selected or edited contact is attached to the quote even when no preferences
                // get applied.
                oNewQuote.clientinfo = oSelectedContact;

                // A loaded contact that already has preferences gets a Yes/No prompt to apply
                // them. Otherwise, if the prompt is enabled and a contact was loaded or newly
                // saved, the user is offered to create preferences first.
                if (bHasEditedContacts && oSelectedContact.HavePreferences)
                {
                    if (ZALDETIABox.Show(Strings.Apply + sContactSingular + Strings.PreferencesToThisQuote, Strings.NewQuote, MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                    {
                        bDidSetPreferences = true;
                    }
                }
                else if (bShowContactPreferencePrompt && (bHasEditedContacts || bNewContact))
                {
                    if (ZALDETIABox.Show(Strings.CreatePreferencesForThis + sContactSingular + Strings.AndApplyThemToThisQuote, Strings.NewQuote, MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                    {
                        FormContactPreferences frmNCP = new FormContactPreferences(Icon, AppObject, AppObject.LocalDataAccess, m_oProgrammingPoints);
                        frmNCP.Initialize(true, false); // Initialization of preferences.
                        frmNCP.ContactsData = oSelectedContact;
                        // The first dialog initializes preferences. A Yes result opens a second
                        // dialog on the same contact data, and the second dialog's result replaces
                        // the first, so a Cancel in either dialog aborts.
                        result = frmNCP.ShowDialog(this);
                        oSelectedContact = frmNCP.ContactsData;

                        if (result == System.Windows.Forms.DialogResult.Yes)
                        {
                            FormContactPreferences frmNCP2 = new FormContactPreferences(Icon, AppObject, AppObject.LocalDataAccess, m_oProgrammingPoints);
                            frmNCP2.Initialize(false, true); // Shows preferences available (configurator/pricing table).
                            frmNCP2.ContactsData = oSelectedContact;
                            result = frmNCP2.ShowDialog(this);
                            oSelectedContact = frmNCP2.ContactsData;
                        }
                        if (result == System.Windows.Forms.DialogResult.Cancel)
                        {
                            return false;
                        }

                        // The edited contact is saved through the contacts programming points
                        // before its preferences are applied. A failed edit aborts.
                        bool bSuccess = contactsProgrammingPoints.Edit(ref oSelectedContact, true, false);

                        if (!bSuccess)
                        {
                            return false;
                        }
                        bDidSetPreferences = true;
                    }
                }
            }

            if (bDidSetPreferences)
            {

                // A null group list is passed to FilterMe when preference groups are off or none
                // are defined.
                List<string> groupsToUse = null;

                // Adding filtering for PreferenceGroups
                if (AppObject.AppConfig.UsePreferenceGroups)
                {
                    // Load Pref Groups
                    string xmlPK = AppObject.LocalDataAccess.GetNewestVersion(AppObject.LocalDataAccess.GetConfiguratorID(ConfiguratorTypes.Configurator)).Preferences;
                    List<PreferenceGroup> prefGroups;

                    string qualifiedSecString = string.Empty;
                    prefGroups = PreferenceGroupHelper.LoadGroupLevelDataFromXml(xmlPK);

                    // The list is created only when groups exist. An empty group list skips the
                    // loop, so the list is never used while still null.
                    if (prefGroups.Count > 0)
                    {
                        groupsToUse = new List<string>();
                    }


                    foreach (PreferenceGroup pg in prefGroups)
                    {
                        // A group with a security string is kept only if the user passes it.
                        // Unless filtering is by user security alone, the quote's client security
                        // must pass too. That XML is fetched once and reused for the remaining
                        // groups.
                        if (!string.IsNullOrEmpty(pg.Security))
                        {
                            if (!AppObject.User.ValidateSecurity(pg.Security))
                                continue;

                            if (!AppObject.AppConfig.OnlyFilterPreferenceGroupsByUserSecurity)
                            {
                                qualifiedSecString = string.IsNullOrEmpty(qualifiedSecString) ? AppObject.DataAccess.GetClientSecurityXML(oNewQuote.ParentClientID, oNewQuote.ClientID) : qualifiedSecString;
                                if (!UserSecurityParser.ValidateSecurity(qualifiedSecString, pg.Security))
                                    continue;
                            }
                        }
                        // Group names are compared in upper case, so "Doors" and "DOORS" add a
                        // single entry "DOORS".
                        if (!groupsToUse.Contains(pg.GroupName.ToUpper()))
                        {
                            groupsToUse.Add(pg.GroupName.ToUpper());

                        }

                    }
                }

                // The contact's configurator preferences are narrowed to the allowed groups. The
                // contact's pricing profile is refreshed before the quote's preference XML is
                // built from the contact's margin, tax, freight, labor, disclaimer and code
                // preferences.
                clsPreferencesList oPrefList = oSelectedContact.ConfiguratorPreferences.FilterMe(groupsToUse);

                PricingShared.UpdateContactPricingProfile(oSelectedContact, AppObject.DataAccess);

                oNewQuote.Preferences = clsQuotation.GeneratePreferencesXML(oPrefList,
                    oSelectedContact.MarginAmtPreference, oSelectedContact.MarginPctPreference, oSelectedContact.Tax1Preference, oSelectedContact.Tax2Preference,
                    oSelectedContact.FreightPctPreference, oSelectedContact.FreightAmtPreference, oSelectedContact.LaborAmtPreference,
                    oSelectedContact.LaborPctPreference, oSelectedContact.FreightTaxablePreference, oSelectedContact.LaborTaxablePreference,
                    oSelectedContact.DisclaimerPreference, oNewQuote.TwoStepMarginAmtPreference, oNewQuote.TwoStepMarginPctPreference,
                    oSelectedContact.DiscountCodes, oSelectedContact.CustomerListPriceCodes, 0, 0, null, MarkupTypes.Both, oSelectedContact.PricingProfile);
                // The markup type comes from the contact, replacing the one set from the client
                // earlier.
                oNewQuote.SetMarkupType(oSelectedContact.MarkupType);
            }
            else
            {
                // Show quote preferences screen.
                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    return true;
                }
                else if (bShowQuotePreferenceForm)
                {
                    // BeforeNQP Programming Point
                    if (!m_oProgrammingPoints.BeforeQuotePreferences(oNewQuote, AppObject))
                    {
                        return false;
                    }

                    // The first configurator returned by GetAllConfigurators supplies the
                    // configuration for the quote-preferences form.
                    ConfiguratorStruct oConfig = (AppObject.LocalDataAccess.GetAllConfigurators(false, true))[0];
                    QuotePrefs frmP = new QuotePrefs(AppObject.LocalDataAccess, oConfig, PreferenceTypes.Quote, oNewQuote, AppObject.User, false, false, AppObject.AppConfig.EnableGCCustomerTaxes, AppObject.AppConfig.UseProductGroupDates, AppObject.AppConfig.ShowPricingTabOnPreferencesForm, AppObject.AppConfig, AppObject, m_oProgrammingPoints, true, false);
                    frmP.Text = "Quote Preferences";

                    result = frmP.ShowDialog(this);

                    // As with contact preferences, Yes opens a second form with the final two
                    // flags swapped. The second form's result replaces the first, so Cancel in
                    // either one aborts.
                    if (result == System.Windows.Forms.DialogResult.Yes)
                    {
                        QuotePrefs frmP2 = new QuotePrefs(AppObject.LocalDataAccess, oConfig, PreferenceTypes.Quote, oNewQuote, AppObject.User, false, false, AppObject.AppConfig.EnableGCCustomerTaxes, AppObject.AppConfig.UseProductGroupDates, AppObject.AppConfig.ShowPricingTabOnPreferencesForm, AppObject.AppConfig, AppObject, m_oProgrammingPoints, false, true);
                        frmP2.Text = "Quote Preferences";
                        result = frmP2.ShowDialog(this);
                    }

                    if (result == System.Windows.Forms.DialogResult.Cancel)
                    {
                        return false;
                    }

                    // AfterNQP Programming Point
                    if (!m_oProgrammingPoints.AfterQuotePreferences(oNewQuote, AppObject))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        private void fNQ_OpenQuote(QuoteArchiveBaseList quotes, bool importQuote, bool useQuoteCache, bool importQuoteInfoOnly)
        {
            // Forwards the new-quote form's OpenQuote event to the projects pane, passing every
            // argument through unchanged.
            projectControl1.FindQuote( quotes,  importQuote,  useQuoteCache ,  importQuoteInfoOnly);
        }

        /// <summary>
        /// Verify that the any executing pk running was replaced with the most recent version.
        /// </summary>
        /// <param name="Quote">A pricing quote</param>
        /// <param name="RespectUserBrandAccess">Whether to respect the user's brand access or not.</param>
        /// <returns>True if the most recent version is executing.</returns>
        private bool VerifyLatestPKVersion(clsQuotation Quote, bool RespectUserBrandAccess)
        {
            // The configuration bypass makes every check succeed without looking at any PK folder.
            if (AppObject.AppConfig.BypassVerifyLatestPKVersion)
            {
                return true;
            }

            List<Int32> PKVersionBrandList = null;
            if (Quote == null)
            {
                // early valid exit.  Don't ask again for this session.
                if (RespectUserBrandAccess == true && m_bLatestPKVersionIsValid)
                {
                    return true;
                }
            }
            else
            {
                // For a specific quote, the brands of all PK versions it uses are merged without
                // duplicates. For example, versions with brands {3,5} and {5,7} give the list
                // {3,5,7}.
                PKBrandedVersionInfoList Result = this.BuildUsedPKVersionList(Quote);

                PKVersionBrandList = new List<int>();
                foreach (PKBrandedVersionInfo oVersionBrand in Result)
                {
                    // add unique brands into the list
                    if (oVersionBrand.Brands != null)
                    {
                        foreach (Int32 iBrandID in oVersionBrand.Brands)
                        {
                            if (!PKVersionBrandList.Contains(iBrandID))
                            {
                                PKVersionBrandList.Add(iBrandID);
                            }
                        }
                    }
                }
            }
            bool bNeedsDependencyRecheck = false;
            bool bAllIsWell = true;
            PKDownloadInfoList oInfoList = new PKDownloadInfoList();
            // Only entries of the Configurator type are checked. Each contributes its own missing
            // PK folder and any missing dependencies to one shared download list.
            foreach (ConfiguratorStruct oItem in AppObject.LocalDataAccess.GetAllConfigurators(true, true))
            {
                if (oItem.ConfiguratorType == (int)ConfiguratorTypes.Configurator)
                {
                    // Check PK 
                    CPBrandList brandList;
                    // The brand list limits the folder check to those brands. It is null for
                    // session-level checks, and the brand access flag decides whether the user's
                    // access is respected.
                    if (!(this.AppObject.LocalDataAccess.PKFolderExists(oItem.ConfiguratorID, oItem.PKVersion, PKVersionBrandList, RespectUserBrandAccess, out brandList, false)))
                    {
                        PKDownloadInfo oInfo = new PKDownloadInfo();
                        oInfo.PKNumber = oItem.PKVersion;
                        oInfo.ConfiguratorID = oItem.ConfiguratorID;
                        oInfoList.Add(oInfo);
                    }

                    // setup dependency recheck needed check.
                    List<PKBrandDependencies> neededDeps = this.CheckMissingPKDependencies(oItem.ConfiguratorID, oItem.PKVersion, ref bNeedsDependencyRecheck, PKVersionBrandList, RespectUserBrandAccess);

                    foreach (PKBrandDependencies aDep in neededDeps)
                    {
                        PKDownloadInfo oDepInfo = new PKDownloadInfo();
                        oDepInfo.PKNumber = aDep.PKVersion;
                        oDepInfo.ConfiguratorID = oItem.ConfiguratorID;
                        oDepInfo.IsDependency = true;
                        oDepInfo.Brands = aDep.Brands;

                        oInfoList.Add(oDepInfo);
                    }

                    bool bOperationComplete = true;
                    string strMessage = "";

                    // All PK Files & Dependencies in parallel
                    FillPKVersionData(oInfoList, oItem.ConfiguratorID, ref bOperationComplete, ref strMessage, false);

                    if (!bOperationComplete)
                    {
                        ZALDETIABox.Show(strMessage, Strings.Error, MessageBoxButtons.OK);
                        bAllIsWell = false;
                        break;
                    }
                }
            }

            // The download prompt appears only when something is missing and filling succeeded.
            // Declining it makes the result false.
            if ((oInfoList.Count > 0) && bAllIsWell)
            {
                if (ZALDETIABox.Show(Strings.TheCurrentPKIsMissingRequiredFilesDoYouWantToDownloadThemNow, Strings.PKDownload, MessageBoxButtons.OKCancel) == DialogResult.OK)
                {
                    CurrentQuote currentQuote = new CurrentQuote();
                    // The download runs with no quote and a fresh CurrentQuote, and its success
                    // becomes the method's result.
                    bAllIsWell = this.DoDownloadPK(null, ref currentQuote, oInfoList, bNeedsDependencyRecheck, RespectUserBrandAccess);
                }
                else
                {
                    bAllIsWell = false;
                }
            }

            // Only session-level checks refresh the app's latest configurator versions and store
            // the result in the cache that the early exit reads.
            if (RespectUserBrandAccess && Quote == null)
            {
                this.AppObject.ConfiguratorLatestVersions = null;
                CallConfigurator.EnsureAppObjectConfiguratorLatestVersionsSet(this.AppObject);
                this.m_bLatestPKVersionIsValid = bAllIsWell;
            }

            return bAllIsWell;
        }
        #endregion Methods
    }
}
