/*
 * Defines the virtual hooks that a customer subclass of this abstract class overrides to step into
 * quote, line, shipping, search, menu and integration handling. Every hook here has a body, so a
 * subclass overrides only the ones it needs and the rest keep their defaults. Bool hooks named
 * Before or After return true. Query hooks return false, null, empty strings or new result
 * objects, which leaves optional features such as the integration button,
 * save-to-quote-preferences and custom shipping filters off. LineCanBeCanceled and
 * GetUsersToServiceQuote instead pass the caller's own input back, and alongside the hooks sit the
 * RefreshQuote flag and a fallback event aggregator.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>
    /// The hooks of the quote window, its lines, header, shipping, menus and searches (written from the
    /// customer programming points that override them). Each default lets the program go on unchanged:
    /// a Before/After hook returns true, a custom hook does nothing and reports no result of its own.
    /// </summary>
    public abstract partial class AProgrammingPoints
    {
        /// <summary>Set by a hook to have the caller show the quote again.</summary>
        public bool RefreshQuote { get; set; }

        /// <summary>
        /// The events shared by the program's screens and the customer's modules: the customer UI
        /// framework's when there is one, else the programming points' own.
        /// </summary>
        public ZALDETIA.CustomUIFramework.Events.IEventAggregator GlobalEventAggregator
        {
            // Each read calls GetCustomUIFrameworkInstance again, so the aggregator returned
            // depends on whether a bootstrapper exists at the moment of the read, not when the
            // object was built.
            get
            {
                ZALDETIA.CustomUIFramework.ABootstrapper oBootstrapper = GetCustomUIFrameworkInstance();
                // A null bootstrapper selects the per-instance fallback below; otherwise the
                // bootstrapper's own aggregator is returned, which is a separate object from the
                // fallback, so the result can differ between reads.
                return oBootstrapper != null ? oBootstrapper.GlobalEventAggregator : m_oOwnEventAggregator;
            }
        }
        /// <summary>
        /// Created with each instance and never reassigned, so every read that falls back gets this
        /// same aggregator for the object's whole lifetime.
        /// </summary>
        private readonly ZALDETIA.CustomUIFramework.Events.IEventAggregator m_oOwnEventAggregator = new ZALDETIA.CustomUIFramework.Events.EventAggregator();

        /// <summary>The customer's price of a line the configurator prices (product matches); the base keeps the list price.</summary>
        public virtual void UpdateCustomerPriceForConfigurator(UpdateCustomerPriceForConfiguratorParameters Param)
        {
        }

        /// <summary>
        /// The default true raises no objection; an override returns false to object, and what
        /// happens after a false is decided by the caller, not here.
        /// </summary>
        public virtual bool BeforeQuoteSave(BeforeQuoteSaveParameter Param)
        {
            return true;
        }

        public virtual bool AfterQuoteSave(clsQuotation Quote, clsApplicationObject AppObject)
        {
            return true;
        }

        public virtual bool BeforeQuoteOrder(BeforeQuoteOrderParameters Param)
        {
            return true;
        }

        public virtual bool BeforeQuoteUpload(clsQuotation Quote, clsApplicationObject AppObject)
        {
            return true;
        }

        public virtual bool BeforeQuoteOpen(clsQuotation Quote, clsApplicationObject AppObject)
        {
            return true;
        }

        public virtual bool AfterQuoteOpen(clsQuotation Quote, clsApplicationObject AppObject)
        {
            return true;
        }

        public virtual bool AfterDisplayQuote(DisplayQuoteInfo Param)
        {
            return true;
        }

        public virtual bool BeforeQuotePrint(BeforeQuotePrintParameters Param)
        {
            return true;
        }

        /// <summary>
        /// Returns a new default-constructed results object on every call, never null, so the
        /// caller can read its fields without a null check.
        /// </summary>
        public virtual BeforePrintQuoteWarningResults BeforePrintQuoteWarning(BeforePrintQuoteWarningParam Param)
        {
            return new BeforePrintQuoteWarningResults();
        }

        public virtual AfterCreateQuoteFromTemplateResults AfterCreateQuoteFromTemplate(AfterCreateQuoteFromTemplateParam Param)
        {
            return new AfterCreateQuoteFromTemplateResults();
        }

        public virtual bool AfterQuoteUpdatePK(BeforeAndAfterQuoteUpdatePKInfo Param)
        {
            return true;
        }

        public virtual bool BeforeClientChange(ClientChangeInfo Param)
        {
            return true;
        }

        public virtual bool AfterClientChange(ClientChangeInfo Param)
        {
            return true;
        }

        public virtual bool AfterTaxCodeChange(TaxCodeChangeInfo Param)
        {
            return true;
        }

        public virtual bool AfterShippingAddressChange(AfterShippingAddressChangeInfo Param)
        {
            return true;
        }

        public virtual bool AfterQuoteHeaderFieldValueChange(AfterQuoteHeaderFieldValueChangeParam Param)
        {
            return true;
        }

        /// <summary>
        /// A void hook: the base returns nothing and leaves Param exactly as it came.
        /// </summary>
        public virtual void AfterQuoteHeaderLoaded(AfterQuoteHeaderLoadedParam Param)
        {
        }

        public virtual void AfterSetShipDateRestrictions(AfterSetShipDateRestrictionsParameters Param)
        {
        }

        public virtual bool AfterAChangeInNewQuoteControlRefreshUI(AfterAChangeInNewQuoteControlRefreshUIParam Param)
        {
            return true;
        }

        /// <summary>
        /// As with the other hooks that return results, a new object per call, so no result is
        /// shared between calls.
        /// </summary>
        public virtual MasterControlTabIndexChangedResults MasterControlTabIndexChanged(MasterControlTabIndexChangedParam Param)
        {
            return new MasterControlTabIndexChangedResults();
        }

        public virtual void AfterUpdateBtnAction(AfterUpdateBtnActionParam Param)
        {
        }

        public virtual bool BeforeEngineering(BeforeEngineeringParameters Param)
        {
            return true;
        }

        /// <summary>
        /// HiddenLineIDs is passed by ref so an override may replace the list itself or change its
        /// contents; the base leaves both the reference and the list as they came.
        /// </summary>
        public virtual bool BeforeOpenReturn(FormLISelectSetup Setup, clsQuotation ParentQuote, clsQuotation ReturnQuote, ref List<Guid> HiddenLineIDs, clsApplicationObject AppObject)
        {
            return true;
        }

        public virtual BeforeCreateAlternateResults BeforeCreateAlternate(BeforeCreateAlternateParameters Param)
        {
            return new BeforeCreateAlternateResults();
        }

        public virtual bool DuringCreateAlternateAfterLinesSelected(clsQuotation Quote, clsApplicationObject AppObject)
        {
            return true;
        }

        public virtual DuringCopyLineItemBeforeUpdateResults DuringCopyLineItemBeforeUpdateWithOutput(DuringCopyLineItemBeforeUpdateParameters Param)
        {
            // Only IsSuccess is set; every other field of the results keeps its type's default, so
            // a caller checking IsSuccess sees success and nothing else.
            return new DuringCopyLineItemBeforeUpdateResults { IsSuccess = true };
        }

        public virtual DuringCopyQuoteBeforeUpdateResults DuringCopyQuoteBeforeUpdateWithOutput(DuringCopyQuoteBeforeUpdateParameters Param)
        {
            // Same pattern as the line-copy hook above, for a whole quote: IsSuccess true, nothing
            // else set.
            return new DuringCopyQuoteBeforeUpdateResults { IsSuccess = true };
        }

        public virtual bool BeforeNewLineItem(BeforeNewLineItemParam Param)
        {
            return true;
        }

        public virtual bool AfterNewLineItem(clsQuotation Quote, clsLineItemMaster NewLIM, clsApplicationObject AppObject)
        {
            return true;
        }

        public virtual bool AfterNewLineItemForReal(NewLineItemInfo Param)
        {
            return true;
        }

        public virtual bool BeforeInsertLineItem(BeforeInsertLineItemParam Param)
        {
            return true;
        }

        public virtual bool AfterInsertLineItem(clsQuotation Quote, clsLineItemMaster SelectedLIM, clsLineItemMaster InsertedLIM, clsApplicationObject AppObject)
        {
            return true;
        }

        public virtual bool BeforeCopyLineItem(clsQuotation Quote, clsLineItemMaster SelectedLIM, clsApplicationObject AppObject)
        {
            return true;
        }

        public virtual bool AfterCopyLineItem(clsQuotation Quote, clsLineItemMaster SelectedLIM, clsLineItemMaster NewLIM, clsApplicationObject AppObject)
        {
            return true;
        }

        public virtual bool AfterCopyLineItemForReal(CopyLineItemInfo Param)
        {
            return true;
        }

        public virtual bool BeforeCopyLIToQuote(CopyLineItemInfo Param)
        {
            return true;
        }

        public virtual bool AfterCopyLIToQuote(CopyLineItemInfo Param)
        {
            return true;
        }

        public virtual bool BeforeEditLineItem(clsQuotation Quote, clsLineItemMaster SelectedLIM, clsApplicationObject AppObject)
        {
            return true;
        }

        public virtual bool AfterEditLineItem(clsQuotation Quote, clsLineItemMaster SelectedLIM, clsApplicationObject AppObject)
        {
            return true;
        }

        public virtual bool AfterEditServiceLine(EditServiceLineInfo Param)
        {
            return true;
        }

        public virtual bool BeforeDeleteLineItem(clsQuotation Quote, clsLineItemMaster DeletedLIM, clsApplicationObject AppObject)
        {
            return true;
        }

        public virtual bool AfterDeleteLineItem(clsQuotation Quote, clsApplicationObject AppObject)
        {
            return true;
        }

        public virtual bool AfterLIMQuantityChange(clsQuotation Quote, clsLineItemMaster SelectedLIM, clsApplicationObject AppObject, float OldQuantity)
        {
            return true;
        }

        public virtual bool AfterLineItemCancel(AfterLineItemCancelParameters Param)
        {
            return true;
        }

        public virtual bool AfterLineItemUncancel(AfterLineItemCancelParameters Param)
        {
            return true;
        }

        public virtual CanLineBeCanceled LineCanBeCanceled(LineCancellationInputParams Param)
        {
            // Passes the caller's precomputed answer straight back, so without an override the
            // caller's own cancellation rule stands unchanged; Param must not be null, as its
            // property is read.
            return Param.PreCalculatedValue;
        }

        public virtual void AfterLineItemNoteSave(AfterLineItemNoteSaveParameters Param)
        {
        }

        /// <summary>
        /// Defaults to true, unlike the other query hooks here that default to false, so
        /// modification is reported as enabled unless an override returns false.
        /// </summary>
        public virtual bool EnableSetupChargeModification(EnableSetupChargeModificationParameters Param)
        {
            return true;
        }

        public virtual void CustomizeManualLineForm(CustomizeManualLineFormParameters Param)
        {
        }

        public virtual bool BeforeRunPKTests(BeforeRunPKTestParameters Param)
        {
            return true;
        }

        /// <summary>
        /// Both save-to-quote-preferences checks default to false; overriding only one of them
        /// leaves the other still reporting false.
        /// </summary>
        public virtual bool IsShowSaveToQuotePreferences()
        {
            return false;
        }

        public virtual bool IsEnableSaveToQuotePreferences(SaveToQuotePreferencesParameters Param)
        {
            return false;
        }

        public virtual void SaveToQuotePreferences(SaveToQuotePreferencesParameters Param)
        {
        }

        public virtual ShippingBranchList GetShippingBranches(GetShippingBranchesParameters Param)
        {
            // Returns null rather than an empty list, so a caller must treat null as no custom
            // branches; GetShippingZones below does the same for zones.
            return null;
        }

        public virtual ShippingZoneList GetShippingZones(GetShippingZonesParameters Param)
        {
            return null;
        }

        public virtual bool CustomFilterShippingBranches(CustomFilterShippingBranchesParameters Param)
        {
            // False for any input; the base does nothing with the branches it is given.
            return false;
        }

        public virtual bool CustomFilterShippingZones(CustomFilterShippingZonesParameters Param)
        {
            return false;
        }

        public virtual bool AfterDeleteShippingBranch(AfterDeleteShippingBranchParam Param)
        {
            return true;
        }

        public virtual bool AfterDeleteShippingZone(AfterDeleteShippingZoneParam Param)
        {
            return true;
        }

        public virtual GetUsersToServiceQuoteResultsParameters GetUsersToServiceQuote(GetUsersToServiceQuoteParameters Param)
        {
            // Hands the given UserIdList back inside a new results object, so by default the users
            // offered are the caller's own list.
            return new GetUsersToServiceQuoteResultsParameters { UserIdList = Param.UserIdList };
        }

        public virtual void ConfigureGridCustomColumns(DataGridView SearchResults, bool StandardView)
        {
        }

        /// <summary>
        /// Null for every SearchColumn, including a null one, so no custom search column gets a
        /// name by default.
        /// </summary>
        public virtual string GetColumnNameForCustomSearchColumn(int? SearchColumn)
        {
            return null;
        }

        public virtual void ShowHideCustomColumnsBasedOnView(DataGridView SearchResults, bool StandardView)
        {
        }

        public virtual void RunResourceSchedulingSearch(RunResourceSchedulingSearchParameters Param)
        {
        }

        /// <summary>
        /// The base reads neither Info nor Param and returns true.
        /// </summary>
        public virtual bool BeforeAttributeDisplay(BeforeAttributeDisplayFormInfo Info, BeforeAttributeDisplayParams Param)
        {
            return true;
        }

        public virtual bool CustomIntegrationButtonVisible(clsApplicationObject AppObject)
        {
            // The button queries default to hidden (false), disabled (false), no image (null), and
            // caption and tooltip of string.Empty rather than null.
            return false;
        }

        public virtual Image CustomIntegrationButtonImage(clsApplicationObject AppObject)
        {
            return null;
        }

        public virtual bool CustomIntegrationButtonEnabled(clsApplicationObject AppObject, clsQuotation Quote)
        {
            return false;
        }

        public virtual string CustomIntegrationButtonCaption(clsApplicationObject AppObject, clsQuotation Quote)
        {
            return string.Empty;
        }

        public virtual string CustomIntegrationButtonToolTip(clsApplicationObject AppObject, clsQuotation Quote)
        {
            return string.Empty;
        }

        public virtual void RunCustomIntegration(RunCustomIntegrationData Data)
        {
        }

        public virtual List<CustomerCPMenuOption> GetCustomMenuOptions(GetCustomerCPMenuOptionsParameters Param)
        {
            // A new empty list on each call, so a caller may add to what it gets without changing
            // what later calls return.
            return new List<CustomerCPMenuOption>();
        }

        public virtual bool BeforeCustomMenuOptionClickEvent(BeforeCustomMenuOptionClickEventInfo Param)
        {
            return true;
        }

        public virtual void AfterCustomMenuOptionClickEvent(AfterCustomMenuOptionClickEventInfo Param)
        {
        }

        public virtual GetCustomDiscountsResults GetCustomDiscounts(GetCustomDiscountsParameters Param)
        {
            // New default results on each call, never null.
            return new GetCustomDiscountsResults();
        }

        public virtual void BeforeLaunchBraberen(BeforeLaunchBraberenInfo Param)
        {
        }

        public virtual void AfterLaunchBraberen(AfterLaunchBraberenInfo Param)
        {
        }

        /// <summary>
        /// Returns nothing and leaves Param as it came.
        /// </summary>
        public virtual void BeforeApplicationClosing(BeforeApplicationClosingParam Param)
        {
        }

        /// <summary>Whether the quote's lines need an update (the reason goes in Info.OutOfDateReason); none are by default.</summary>
        public virtual bool LineItemsOutOfDate(LineItemsOutOfDateInfo Info)
        {
            // Info is left untouched, so OutOfDateReason keeps whatever value the caller gave it.
            return false;
        }
    }
}
