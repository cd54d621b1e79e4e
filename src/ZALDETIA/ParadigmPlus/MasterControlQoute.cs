/*
 * Sets up the line item grid and the master container from user rights and configuration, wires
 * events from the purchase order grid back into the open quote, and carries out line edits
 * requested from outside the control. The fields m_oQuote, userObject, AppConfig and the
 * visibility flags are shared state. SetupLineItemControl first narrows those flags and then calls
 * the two settings builders, so the settings they return reflect the narrowed values. Handlers for
 * the purchase order grid change m_oQuote, redisplay it and mark it dirty. PerformEditRequest uses
 * the Enabled state of the toolbar buttons as its permission checks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;
// using ZALDETIA.CommonLibrary.CallConfigurator;  (a namespace no part of the program holds; this class uses nothing from it)
using ZALDETIA.CommonLibrary.Quotation;
// using ZALDETIA.CommonLibrary.CountryTerritory;  (a namespace no part of the program holds; this class uses nothing from it)
// using ZALDETIA.CommonLibrary.Parsing;  (a namespace no part of the program holds; this class uses nothing from it)
// using ZALDETIA.CommonLibrary.LogError;  (a namespace no part of the program holds; this class uses nothing from it)

using ZALDETIA.CallOldParadigm;
using ZALDETIA.Controls.LineItemControl;
// using ZALDETIA.ICustomContactSearch;  (a namespace no part of the program holds; this class uses nothing from it)
using ZALDETIA.ApplicationConfiguration;
using ZALDETIA.IDataAccess;
using ZALDETIA.User;

using ZALDETIA.HelperClasses;
using ZALDETIA.ParadigmPlus.ProgrammingPoints;
using ZALDETIA.HelperClasses.Resources;
using ZALDETIA.UpdatePK;

using ZALDETIA.CommonLibrary.PerformanceData;

namespace ZALDETIA.ParadigmPlus
{
    public partial class MasterControlQoute : UserControl
    {
        /// <summary>
        /// Helper function used to setup settings for MasterLineItemControl
        /// </summary>
        /// <param name="showQuoteView"></param>
        /// <param name="showPOView"></param>
        /// <returns></returns>
        private LineItemMasterContainerSettings CreateLineItemMasterContainerSettings(bool showQuoteView, bool showPOView, bool ShowPOViewLimited, bool ShowPOViewAdmin, bool ShowPOViewImmediate)
        {
            // Copies the control's current flags, so any flag it reads must be final before this
            // is called; SetupLineItemControl sets bEditCustomTotalDealerPrice just before the
            // call. The application preference hides dealer price for everyone, and otherwise
            // manufacturers always see it. For example, a non-manufacturer holding the
            // HideDealerPricing right, with the preference off, gets false. The three customer
            // custom fields are the inverse of their Hide rights.
            return new LineItemMasterContainerSettings()
            {
                ShowCustomDealerPrice = this.bDealerCustomPriceVisible,
                ShowCustomCustomerPrice = this.bCustomerCustomPriceVisible,
                ShowCashDeposit = this.userObject.ValidateSecurity("CashDeposit"),
                ShowDealerPrice = !AppObject.User.ApplicationPreferences.HideDealerPricing && (AppObject.User.Manufacturer || !AppObject.User.ValidateSecurity("HideDealerPricing")),
                ShowCalculateCost = this.userObject.ValidateSecurity("CalculateCost"),
                ShowDealerCustomPricing = bShowCustomTotalDealerPrice,
                EditDealerCustomPricing = bEditCustomTotalDealerPrice,
                TwoStepUser = this.bTwoStepUser,
                ShowDealerCustomTax = AppConfig.ShowDealerCustomTax,
                ShowDealerCustomFreight = AppConfig.ShowDealerCustomFreight,
                ShowDealerCustomMisc = AppConfig.ShowDealerCustomMisc,
                ShowPricingTotalsOnLineItemsTab = AppConfig.ShowPricingTotalsOnLineItemsTab || this.userObject.ValidateSecurity(this.AppConfig.ContractorSecuritySetting),
                EnablePOFunctionality = this.AppConfig.EnablePOFunctionality,
                QuoteViewAllowed = showQuoteView,
                POViewAllowed = showPOView,
                POViewAllowedLimited = ShowPOViewLimited,
                ShowPOViewAdmin = ShowPOViewAdmin,
                ShowPOViewImmediate = ShowPOViewImmediate,
                POControlAssemblyName = this.AppConfig.POLineControlAssembly,
                POControlClassName = this.AppConfig.POLineControlClass,
                POControlAssemblyPath = this.AppConfig.POLineControlAssemblyPath,
                AppObject = this.AppObject,
                ProgrammingPoints = this.m_oProgrammingPoints,
                Quote = this.m_oQuote,
                ShowCustomerCustomFreight = !this.userObject.ValidateSecurity("HideCustomerCustomFreight"),
                ShowCustomerCustomLabor = !this.userObject.ValidateSecurity("HideCustomerCustomLabor"),
                ShowCustomerCustomTax = !this.userObject.ValidateSecurity("HideCustomerCustomTax")
            };
        }

        /// <summary>
        /// Helper function used to setup settings for MasterLineItemControl
        /// </summary>
        /// <returns></returns>
        private LineItemControlSettings CreateLineItemControlSettings()
        {
            // Builds the per-line grid settings from the quote, the user rights and
            // AppObject.AppConfig. Configurators are left unset, so the caller must assign them
            // before passing the settings on.
            LineItemControlSettings Settings = new LineItemControlSettings();
            Settings.AppObject = AppObject;
            Settings.ProgrammingPoints = this.m_oProgrammingPoints;
            Settings.Quote = this.m_oQuote;
            Settings.LeadTimeVisible = this.bLeadTimeVisible;
            Settings.CommentVisible = this.bCommentVisible;
            Settings.CommentLocked = this.bCommentLock;
            Settings.DlrCustomPriceVisible = this.bDealerCustomPriceVisible;
            Settings.CtrCustomPriceVisible = this.bCustomerCustomPriceVisible;
            // Whether the dealer price can be edited is decided by the shared helper from the user
            // and configuration, not by a local flag.
            Settings.EditDlrPrice = GlobalChangesHelper.AllowEditDealerPrice(this.userObject, this.AppConfig);
            Settings.EditCtrPrice = this.bEditCustomerPrice;
            Settings.EditCustomLIQuantity = this.bEditCustomLIQuantity;
            Settings.PKVersionVisible = this.bPKVersionVisible;
            Settings.ColorUserEnteredParts = AppObject.AppConfig.ColorUserEnteredParts;
            // Color.FromName does not throw on an unrecognized name; it returns a color whose ARGB
            // components are all zero.
            Settings.QuantityColor = System.Drawing.Color.FromName(AppObject.AppConfig.QtyColor);
            Settings.ShowExtraIcons = AppObject.AppConfig.ShowLineItemExtraIcons;
            Settings.CommentHeaderName = AppObject.AppConfig.CommentRoomFieldTitle;
            Settings.MaxCommentLength = AppObject.AppConfig.CommentRoomFieldLength;
            Settings.HideManufacturerPricesOnLIControl = AppObject.AppConfig.HideManufacturerPricesOnLIControl;
            Settings.ShowFirstLIOnly = AppObject.AppConfig.ShowFirstLIOnlyOnLIControl;
            Settings.LineItemAndLineItemMasterImages = this.m_oLineItemAndLineItemMasterImages;
            // A null quote is tolerated here by passing Guid.Empty as the client id.
            Settings.HideCustomerPricing = AppObject.HideCustomerPrice(m_oQuote != null ? m_oQuote.ClientID : Guid.Empty, false);
            Settings.ShowPromotionalCustomerPricing = AppObject.AppConfig.ShowPromotionalCustomerPricing;
            Settings.ShowRejectedColumn = AppObject.AppConfig.RejectLines && AppObject.User.ValidateSecurity("RejectLines");
            Settings.ShowRemakeIcon = AppObject.AppConfig.ShowRemakeIcon;

            // Settings.AppObject is the same AppObject assigned above, so these reads match
            // reading AppObject.AppConfig directly.
            Settings.SpecialOrderBeforePricingSetDisplayTBD = Settings.AppObject.AppConfig.SpecialOrderBeforePricingSetDisplayTBD;

            Settings.OnlyDisplayCustomerPriceOnLIControl = Settings.AppObject.AppConfig.OnlyDisplayCustomerPriceOnLIControl;
            // Holding the contractor right always overrides the configuration and shows the full
            // pricing. For example, a config value of true with the right held ends as false.
            if (Settings.AppObject.User.ValidateSecurity(Settings.AppObject.AppConfig.ContractorSecuritySetting))
            {
                Settings.OnlyDisplayCustomerPriceOnLIControl = false;
            }

            Settings.DisableHidePricingButtonOnLIControl = Settings.AppObject.AppConfig.DisableHidePricingButtonOnLIControl;
            Settings.UseWireFrameForImage = Settings.AppObject.AppConfig.UseWireFrameForCartLineImages;
            // The SKU column appears only when the production builder is on, a quote is loaded and
            // that quote is already Invoiced.
            Settings.ShowSKUIdentifierColumn = AppObject.AppConfig.ProductBuilderConfiguration.UseProductionBuilder && m_oQuote != null && m_oQuote.Status == QuoteStatus.Invoiced;

            return Settings;

        }

        /// <summary>
        /// Reads the display rights, adjusts the visibility flags, then initializes the WPF grid
        /// and the master container. The order of these steps matters because both settings
        /// builders copy the flags as they stand at the moment of the call. m_oQuote must be
        /// non-null, since its QuoteType is read.
        /// </summary>
        private void SetupLineItemControl(ConfiguratorStructList configurators)
        {

            // Each line reads one security right; the admin view of purchase orders is also
            // granted to any manufacturer user.
            bool bAllowQuoteView = this.userObject.ValidateSecurity("DisplayQuoteLineItems");
            bool bAllowPOView = this.userObject.ValidateSecurity("DisplayPOLineItems");
            bool bAllowPOViewAdmin = this.userObject.ValidateSecurity("DisplayPOLineItemsAdmin") || this.AppObject.User.Manufacturer;
            bool bAllowPOViewLimited = this.userObject.ValidateSecurity("DisplayPOLineItemsLimted");
            bool bAllowAdminBACPriceOverRide = this.userObject.ValidateSecurity("AllowBACPriceOverrideOnPOControl");
            bool bAllowPOViewImmediate = this.userObject.ValidateSecurity("ExtUserPurchaseViewImmediate");
            // Toolbar button visibility comes straight from configuration, independent of user
            // rights.
            this.tsbtnCancelLine.Visible = this.AppConfig.EnableLineItemCancelButton;
            this.tsbtnCustomerCancel.Visible = this.AppConfig.AllowVendorIndependentCancellations;
            this.tsbtnItemInfo.Visible = this.AppConfig.EnableLineItemInfo;


            /* Here someone decided that there is important to separate MJ settings from DealerVendor/Partner settings. */
            if (this.bIsManufacturer && !AppObject.AppConfig.DealerSystem)
            {
                bool bMJCanEditDealerCost = this.userObject.ValidateSecurity("CalculateCost");

                // A manufacturer working on a non-dealer system always gets the list price
                // show/hide toggle. Everyone else gets it unless they hold HideListPrices.
                this.wpfLineItemControl.LineItemContainer.ShowHideListPrice = true;
            }
            else
            {
                this.wpfLineItemControl.LineItemContainer.ShowHideListPrice = !this.userObject.ValidateSecurity("HideListPrices");
            }

            // The &= means these lines can only turn a flag off, never on. For example, a flag
            // that is true for a manufacturer holding HideDealerPriceButton becomes true & (true
            // && false), which is false.
            this.bDealerCustomPriceVisible &= this.bIsManufacturer && !this.userObject.ValidateSecurity("HideDealerPriceButton");
            this.bCustomerCustomPriceVisible &= !this.userObject.ValidateSecurity("HideCustomerPriceButton");

            // A two-step contractor user working on any quote that is not Special loses the
            // customer custom price column, whatever the earlier flag value was.
            if (this.userObject.ValidateSecurity("TwoStep") && this.m_oQuote.QuoteType != CommonLibrary.Quotation.QuoteTypes.Special && this.userObject.ValidateSecurity(this.AppConfig.ContractorSecuritySetting))
            {
                this.bCustomerCustomPriceVisible = false;
            }



            // Built only after the flag adjustments above, because the settings object copies
            // bDealerCustomPriceVisible and bCustomerCustomPriceVisible by value.
            LineItemControlSettings LIControlSettings = CreateLineItemControlSettings();
            LIControlSettings.Configurators = configurators;

            //Common setting assigned to wpfLineItemControl and lineitemmastercontainer controls

            this.lineItemMasterContainer.SetPricingFlags(LIControlSettings);

            // The same settings object drives both the pricing flags of the master container and
            // the WPF grid, so the two stay consistent.
            this.wpfLineItemControl.LineItemContainer.Initialize(LIControlSettings
                                                                 , this.bDragNDropInside
                                                                 , false
                                                                 , false);

            // The detail page button follows bShowDetailPage.
            this.tsbtnDetailPageStatus.Visible = this.bShowDetailPage;
            this.bEditCustomTotalDealerPrice = this.bIsManufacturer && this.bShowCustomTotalDealerPrice && this.userObject.ValidateSecurity("EditCustomTotalDealerPrice");
            this.lineItemMasterContainer.Initialize(CreateLineItemMasterContainerSettings(bAllowQuoteView, bAllowPOView, bAllowPOViewLimited, bAllowPOViewAdmin, bAllowPOViewImmediate));

            // The purchase order grid may not exist after the container is initialized. It is
            // initialized and wired only when it does exist.
            if (this.lineItemMasterContainer.LineItemControlPO != null)
            {
                // The status codes for purchase order lines are fetched from the data access layer
                // each time setup runs.
                this.lineItemMasterContainer.LineItemControlPO.Initialize(bAllowPOViewLimited, this.oDataAccess.GetPOLineItemStatusCodes(), bAllowPOViewAdmin, bAllowAdminBACPriceOverRide, this.AppObject, this.m_oProgrammingPoints, this.customLineItemData);

                // These subscriptions route edits made in the purchase order grid back into this
                // control's quote handling.
                this.lineItemMasterContainer.LineItemControlPO.OnUpdateLineItemMaster += new OnUpdateLineItemMasterHandler(LineItemControlPO_OnUpdateLineItemMaster);

                this.lineItemMasterContainer.LineItemControlPO.RefreshLineItemMasters += new OnRefreshLineItemMasters(LineItemControlPO_RefreshLineItemMasters);

                this.lineItemMasterContainer.LineItemControlPO.OnSelectLineItemMaster += new OnSelectLineItemMasterHandler(LineItemControlPO_OnSelectLineItemMaster);

                this.lineItemMasterContainer.LineItemControlPO.OnDeleteLineItemMaster += new OnDeleteLineItemMasterHandler(LineItemControlPO_OnDeleteLineItemMaster);

                this.lineItemMasterContainer.LineItemControlPO.POQtyChanged += new OnPOQtyChanged(LineItemControlPO_POQtyChanged);
                this.lineItemMasterContainer.LineItemControlPO.QuoteSetDirty += new OnQuoteSetDirtyHandler(LineItemControlPO_QuoteSetDirty);
                this.lineItemMasterContainer.LineItemControlPO.POLineItemDragOut += new POLineItemEventHandler(lineItem1_DragOut);
                this.lineItemMasterContainer.LineItemControlPO.ReorderFlagChecked += LineItemControlPO_ReorderFlagChecked;

            }

        }

        /// <summary>
        /// Handles a quantity change made in the purchase order grid. Changes for any quote other
        /// than the one shown are ignored. The service charge check may replace LineItemMaster
        /// through ref, and only when that check returns true is the master saved, the quote
        /// redisplayed and marked heavily dirty.
        /// </summary>
        void LineItemControlPO_POQtyChanged(clsQuotation Quote, clsLineItemMaster LineItemMaster, float QuoteQty, float POQty, ConfiguratorTypes LIConfigType)
        {

            //Update the line item master

            if (Quote != m_oQuote)
                return;

            // The configurator type is mapped to its id in local data for the service charge
            // check.
            Guid ooConfiguratorGUID = AppObject.LocalDataAccess.GetConfiguratorID(LIConfigType);

            if (this.ValidateAndUpdateServiceChargeForPOQtyChange(ref LineItemMaster, QuoteQty, ooConfiguratorGUID))
            {
                m_oQuote.EditLineItemMaster(LineItemMaster);

                this.DisplayQuote();

                // Set after DisplayQuote so the user lands back on the purchase order view.
                this.lineItemMasterContainer.ShowPOView = true;
                this.QuoteSetDirty(true, m_oQuote);
            }

        }

        /// <summary>
        /// Passes the grid's heavy or light dirty flag through for the current quote.
        /// </summary>
        void LineItemControlPO_QuoteSetDirty(bool bHeavy)
        {
            this.QuoteSetDirty(bHeavy, m_oQuote);
        }

        /// <summary>
        /// A delete is acted on only when the event's quote is the quote this control shows.
        /// </summary>
        void LineItemControlPO_OnDeleteLineItemMaster(clsQuotation Quote, clsLineItemMaster LineItemMaster)
        {
            // Check to make sure this is our quote!
            if (Quote != m_oQuote)
                return;

            this.DeleteItem(LineItemMaster);

        }

        /// <summary>
        /// Selection from the purchase order grid follows the same path as an external selection,
        /// including the toolbar refresh.
        /// </summary>
        void LineItemControlPO_OnSelectLineItemMaster(System.Guid lineItemMasterID)
        {
            this.SelectLineItemMaster(lineItemMasterID);
        }

        /// <summary>
        /// Guid.Empty clears the selection. Any other id is looked up in m_oQuote, and the result,
        /// which may be null, is passed to the grid. In every case the toolbar buttons are
        /// refreshed afterward, so their Enabled state matches the new selection.
        /// </summary>
        public void SelectLineItemMaster(System.Guid lineItemMasterID)
        {
            if (lineItemMasterID != Guid.Empty)
            {
                clsLineItemMaster lineItemMaster = m_oQuote.GetLineItemMaster(lineItemMasterID);
                this.wpfLineItemControl.LineItemContainer.SelectLineItemMaster(lineItemMaster);
            }
            else
            {
                this.wpfLineItemControl.LineItemContainer.SelectLineItemMaster(null);
            }
            this.UpdateToolbarButtons();
        }


        /// <summary>
        /// A refresh request from the purchase order grid redraws the whole quote.
        /// </summary>
        void LineItemControlPO_RefreshLineItemMasters()
        {
            this.DisplayQuote();
        }

        /// <summary>
        /// Re-runs the configurator to bring a line edited in the purchase order grid to its latest
        /// PK, then reprices and redisplays the line. Every rejection path calls
        /// ResetLineItem(lineItemID) so the edit in the grid is reverted.
        /// </summary>
        void LineItemControlPO_OnUpdateLineItemMaster(System.Guid lineItemMasterID, System.Guid lineItemID)
        {
            // The master is looked up by id and then expected to be present in the WPF grid's
            // collection.
            ConfiguratorStructList oConfigsList = AppObject.LocalDataAccess.GetAllConfigurators(true, false);
            clsLineItemMaster oLineItemMaster = m_oQuote.GetLineItemMaster(lineItemMasterID);


            // A line that is missing from the WPF grid, or hidden in it, is not re-configured.
            LineItemDisplayData lid = wpfLineItemControl.LineItemContainer.LineItemCollection.FindLineItemMaster(oLineItemMaster.LineItemMasterID);

            // if not found or not visible edited in PO grid then dont proceed
            if (lid == null || lid.DisplayStatus == LineItemDisplayStatus.Hidden)
            {
                this.lineItemMasterContainer.LineItemControlPO.ResetLineItem(lineItemID);
                return;
            }

            // Only the first child line decides whether this is a custom internal line. Such lines
            // require the CustomLineItem right.
            if ((oLineItemMaster.LineItems.Count > 0) && oLineItemMaster.LineItems[0].ConfiguratorType == ConfiguratorTypes.CustomInternal
                && !this.userObject.ValidateSecurity("CustomLineItem"))
            {
                ZALDETIA.CommonLibrary.ZALDETIABox.Show(Strings.PermissionDenied, BraberenQuoteControlsResources.Strings.Error);
                this.lineItemMasterContainer.LineItemControlPO.ResetLineItem(lineItemID);
                return;
            }

            List<int> listBrandIDs = new List<int>();
            listBrandIDs.Add(oLineItemMaster.BrandID);
            // A line with no PK, or a locked line whose configurator version this user cannot
            // edit, is refused.
            if ((oLineItemMaster.MissingPK) ||
                ((oLineItemMaster.IsLocked) && !ICanEditThisLine(oLineItemMaster.ConfiguratorVersion)))
            {
                ZALDETIA.CommonLibrary.ZALDETIABox.Show(Strings.PermissionDeniedYouDoNotHaveThisPKVersion, BraberenQuoteControlsResources.Strings.Error);
                this.lineItemMasterContainer.LineItemControlPO.ResetLineItem(lineItemID);
                return;
            }

            // Maps each configurator id to its struct for the configurator call. Hashtable.Add
            // throws ArgumentException if the list holds two entries with the same id.
            Hashtable htMappedConfigs = new Hashtable();
            foreach (ConfiguratorStruct cfgStruct in oConfigsList)
            {
                htMappedConfigs.Add(cfgStruct.ConfiguratorID, cfgStruct);
            }

            // With an empty list the method returns without any message and without resetting the
            // grid line.
            if (oConfigsList.Count > 0)
            {
                IEnumerator myEnumerator = oConfigsList.GetEnumerator();
                myEnumerator.Reset();
                while (myEnumerator.MoveNext())
                {
                    ConfiguratorStruct cnfgStruct = (ConfiguratorStruct)myEnumerator.Current;
                    // The line's target configurator id is compared against each entry. The first
                    // match is handled, and the method then returns.
                    Guid oConfigID = oLineItemMaster.GetConfiguratorIDForUpdates();
                    if (cnfgStruct.ConfiguratorID == oConfigID)
                    {
                        // Call the configurator
                        CallConfigurator oConfigurator = new CallConfigurator(cnfgStruct, this.AppObject, this.m_oProgrammingPoints, m_oQuote, htMappedConfigs);
                        // The configurator window is parented to the hosting form, so this control
                        // must sit on a form.
                        oConfigurator.ParentWindowHandle = this.ParentForm.Handle;
                        string sErrors = "";
                        // The master is passed by ref and may come back as a different instance,
                        // which is why it is written back to the quote further down.
                        bool bUpdatePK = oConfigurator.UpdatePKToLatest
                            (
                            ref oLineItemMaster
                            , ref sErrors
                            , true
                            , true
                            , false
                            , false
                            , -1
                            );

                        // If was OK, or only warnings occured, then fine...
                        if (bUpdatePK ||
                            !(sErrors.Contains("ErrorLevel=\"2\"") || sErrors.Contains("ErrorLevel=\"0\"")))
                        {
                            // The customer discount is re-applied only when the pricing helper
                            // allows changing the discount for this quote.
                            if (PricingHelper.CanUpdateQuoteDiscount(this.fCustomerDiscount, this.m_oQuote, this.AppObject, this.bReOrderQuote))
                                ZALDETIA.CommonLibrary.Pricing.UpdatePricing(oLineItemMaster
                                              , this.fCustomerDiscount
                                              , AppConfig.DiscountUserEnteredParts);

                            // Every master of the same brand is repriced, because tiered
                            // promotions can change margins across all lines of that brand.
                            LineItemMasterList listLinItems = this.m_oQuote.GetLineItemMastersToReprice(oLineItemMaster.BrandID);
                            PricingHelper.UpdateMarginWithTieredPromotion(this.m_oProgrammingPoints, this.m_oQuote, this.AppObject, this.bUseCustomerListPriceCodes, listLinItems, oLineItemMaster.BrandID, true);

                            // The possibly replaced master is written back to the quote before the
                            // grid refreshes that row.
                            m_oQuote.EditLineItemMaster(oLineItemMaster);

                            this.wpfLineItemControl.LineItemContainer.RefreshLineItemMaster(lineItemMasterID);
                            // Renumbering rules. For quote, in-process and received statuses,
                            // lines are renumbered when bResetNumberAfterDelete is set or the
                            // quote has never been ordered. Other statuses are renumbered only
                            // when never ordered and not on ParadigmHold. For example, a Received
                            // quote that has a FirstOrderDate and has bResetNumberAfterDelete set
                            // is renumbered, while an ordered quote in another status is not.
                            switch (m_oQuote.Status)
                            {
                                case QuoteStatus.IsQuote:
                                case QuoteStatus.InProcess:
                                case QuoteStatus.Received:
                                    if (bResetNumberAfterDelete || (m_oQuote.FirstOrderDate == DateTime.MinValue && m_oQuote.Status != QuoteStatus.ParadigmHold))
                                        m_oQuote.ResetLineItemMasterNumber();
                                    break;
                                default:
                                    if (m_oQuote.FirstOrderDate == DateTime.MinValue && m_oQuote.Status != QuoteStatus.ParadigmHold)
                                    {
                                        m_oQuote.ResetLineItemMasterNumber();
                                    }
                                    break;
                            }

                            // Ensure that an item is still selected after the ResetLineItemMasterNumber method is called.
                            this.wpfLineItemControl.LineItemContainer.SelectLineItemMaster(oLineItemMaster);

                            // The shared edit helper is told about the edit first, and then
                            // updates the quote totals using the current customer discount.
                            m_oEditItemShared.OnLineItemEdit(m_oQuote, oLineItemMaster.LineItemMasterID);
                            m_oEditItemShared.UpdateQuoteAfterLineChanges(m_oQuote, fCustomerDiscount);


                            // Edit notifications are raised before the full redisplay.
                            this.LineItemEdited(oLineItemMaster.LineItemMasterID);

                            // We must display the quote after re-pricing, since the clsQuotation class is only building flat lists
                            this.DisplayQuote();
                            // Heavy dirty, since pricing and numbering may have changed.
                            this.QuoteSetDirty(true, m_oQuote);
                            return;

                        }
                        else
                            // errors occured while attempting to update the pk, present them...
                            if (MessageBox.Show(BraberenQuoteControlsResources.Strings.ErrorsOccuredWhenAttemptingToUpdatePKOnTheLineTheLineWillNotBeUpdatedWouldYouLikeToViewTheErrors, BraberenQuoteControlsResources.Strings.ErrorUpdatingPK, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                            {

                                // Builds a readable list from the error XML. Each child of the
                                // root element is expected to carry ErrorLevel and Value
                                // attributes.
                                StringBuilder sbBuilder = new StringBuilder();

                                System.Xml.XmlDocument xdDoc = new System.Xml.XmlDocument();
                                // LoadXml throws if sErrors is not well-formed XML with a root
                                // element.
                                xdDoc.LoadXml(sErrors);

                                foreach (System.Xml.XmlNode xndNode in xdDoc.DocumentElement.ChildNodes)
                                {
                                    //we should have an attribute with the errorlevel for each line in the error xml...
                                    if (xndNode != null && xndNode.Attributes["ErrorLevel"] != null)
                                    {
                                        // Convert.ToInt32 throws on a level that is not numeric. A
                                        // numeric level that matches none of the three cases gets
                                        // no prefix, but its Value is still listed.
                                        switch (Convert.ToInt32(xndNode.Attributes["ErrorLevel"].Value))
                                        {
                                            case (int)PKConversionErrorLevels.Error: sbBuilder.Append("Error: "); break;
                                            case (int)PKConversionErrorLevels.Warning: sbBuilder.Append("Warning: "); break;
                                            case (int)PKConversionErrorLevels.FatalError: sbBuilder.Append("Fatal Error: "); break;
                                        }
                                        // Every node that has ErrorLevel must also have a Value
                                        // attribute, because the attribute is dereferenced
                                        // directly.
                                        sbBuilder.Append(xndNode.Attributes["Value"].Value + Environment.NewLine + Environment.NewLine);
                                    }
                                }

                                // The collected messages are shown in a modal dialog.
                                System.Windows.Forms.Form frmView = new ZALDETIA.GeneralUI.FormViewMessage(sbBuilder.ToString());
                                frmView.ShowDialog();
                            }

                        // Reached on any rejected update, whether or not the user chose to view
                        // the errors, so the grid edit is reverted.
                        this.lineItemMasterContainer.LineItemControlPO.ResetLineItem(lineItemID);
                        return; // We successfully found it, and dealt with it, we now drop out
                    }
                }
                // Reached only when the list is non-empty but no configurator matches the line.
                ZALDETIA.CommonLibrary.ZALDETIABox.Show(Strings.NoConfiguratorIsInstalledToConfigureThisItem,
                    BraberenQuoteControlsResources.Strings.Notification);
                this.lineItemMasterContainer.LineItemControlPO.ResetLineItem(lineItemID);
            }
        }

        /// <summary>
        /// Determines if a line item or any of it's options has it's dealer price overridden.
        /// </summary>
        /// <param name="oLI">The LineItem This can also be an option LineItem</param>
        /// <returns>bool</returns>
        private bool LineDealerPriceOverriden(clsLineItem oLI)
        {
            // Walks the option tree depth-first and stops at the first override it finds. For
            // example, a line that is not overridden but has an overridden option nested two
            // levels down returns true.
            if (oLI.OverrideDealerPrice) return true;

            for (int i = 0; i < oLI.LineItems.Count; i++)
                if (LineDealerPriceOverriden(oLI.LineItems[i])) return true;

            return false;
        }
        /// <summary>
        /// Marks the quote dirty without the heavy flag.
        /// </summary>
        private void QuoteSetDirtyCustom()
        {
            QuoteSetDirty(false, m_oQuote);
        }


        /// <summary>
        /// This method is used during portal local licensing. This is the method that graps control from the ZALDETIA User Service and allows
        /// in this particular instance the program to perform the operation indicated, using the QuoteInputData structure to provide the input data.
        /// </summary>
        /// <param name="oLIM">Selected line item master to operate on</param>
        /// <param name="InputData">Structure with input data, vary depending on the operation</param>
        /// <param name="sErrorMessage">String to place error message in case of failure</param>
        /// <param name="startTimeOpenConfigurator"></param>
        /// <returns>bool indicated success or failure</returns>
        public bool PerformEditRequest(clsLineItemMaster oLIM, QuoteInputData InputData, ref string sErrorMessage, DateTime startTimeOpenConfigurator)
        {
            // A null oLIM fails at once only for Delete and QuantityChange; the other request
            // types continue. When oLIM is present, SelectLineItemMaster refreshes the toolbar, so
            // the Enabled checks below reflect rights for that line. sErrorMessage is written only
            // on failure paths, and the caller's text is kept otherwise.
            bool bRet = false;

            // We will only process this request if we indeed found the appropriate control to operate with, if not we fail...
            if (oLIM != null)
            {
                SelectLineItemMaster(oLIM.LineItemMasterID);
            }
            else if (InputData.LineEditRequest == LineEditRequestType.Delete || InputData.LineEditRequest == LineEditRequestType.QuantityChange)
            {
                sErrorMessage = BraberenQuoteControlsResources.Strings.TheLineItemCouldNotBeFoundOnThisSystem;
                return bRet;
            }

            // Each branch checks the matching toolbar button, or the grid's own edit rules, before
            // acting.
            switch (InputData.LineEditRequest)
            {
                case LineEditRequestType.Edit:

                    // A disabled Edit button is reported as not allowed rather than attempted.
                    if (this.tsbtnEditLine.Enabled)
                    {
                        bRet = this.EditItem(oLIM, startTimeOpenConfigurator, false);
                    }
                    else
                    {
                        sErrorMessage = BraberenQuoteControlsResources.Strings.EditingOfTheSelectedLineIsNotAllowed;
                    }
                    break;

                case LineEditRequestType.Delete:

                    // DeleteItem reports no result, so success is confirmed by looking the master
                    // up again. If it is still in the quote, the delete failed.
                    if (this.tsbtnDeleteLine.Enabled)
                    {
                        this.DeleteItem(oLIM);
                        if (m_oQuote.GetLineItemMaster(oLIM.LineItemMasterID) != null)
                        {
                            sErrorMessage = BraberenQuoteControlsResources.Strings.TheDeletionOfTheSelectedLineFailed;
                        }
                        else
                        {
                            bRet = true;
                        }
                    }
                    else
                    {
                        sErrorMessage = BraberenQuoteControlsResources.Strings.DeletionOfTheSelectedLineIsnotAllowed;
                    }

                    break;

                case LineEditRequestType.Copy:

                    // Either copy button being enabled permits the copy.
                    if (this.tsbtnCopyLine.Enabled || this.tsbtnCopyLineSplit.Enabled)
                    {
                        Guid oCopiedLIMID = Guid.Empty;
                        if (!this.CopyItem(oLIM, false, false, ref oCopiedLIMID, false, -1, ref sErrorMessage))
                        {
                            // A failed copy that left a message behind is treated as a user cancel
                            // and reported as success, with the message still in sErrorMessage.
                            if (string.IsNullOrEmpty(sErrorMessage))
                            {
                                sErrorMessage = BraberenQuoteControlsResources.Strings.TheCopyingOfTheSelectedLineFailed;
                            }
                            else
                            {
                                // In this case the user cancelled
                                bRet = true;
                            }
                        }
                    }
                    else
                    {
                        sErrorMessage = BraberenQuoteControlsResources.Strings.CopyingOfTheSelectedLineIsNotAllowed;
                    }

                    break;

                case LineEditRequestType.New:

                    // NewItem only launches the configurator; its performance info is discarded,
                    // and the open progress dialog is closed once it returns.
                    if (this.tsbtnNewLine.Enabled)
                    {
                        // NOTE: that this won't wait until the configurator comes back. It will just launch the configurator.
                        ConfigurationSessionPerformanceInfo configurationSessionPerformanceInfo;

                        bRet = this.NewItem(false, false, this.userObject.ApplicationPreferences.DefaultConfiguratorChoice, 
                            out configurationSessionPerformanceInfo);
                        this.CloseQuoteOpenProgressDialog();
                    }
                    else
                    {
                        sErrorMessage = BraberenQuoteControlsResources.Strings.NewLinesArenotCurrentlyAllowedInTheSystem;
                    }
                    break;

                case LineEditRequestType.QuantityChange:

                    // NaN is the only value rejected outright. All other quantities go through the
                    // grid's edit rules below.
                    if (float.IsNaN(InputData.NewQuantity))
                    {
                        sErrorMessage = BraberenQuoteControlsResources.Strings.TheQuantityEnteredIsNotValid;
                    }
                    else
                    {
                        LineItemDisplayColumns oQuantityColumn = LineItemDisplayColumns.Quantity;


                        LineItemDisplayData lidQuantityItem = null;
                        clsLineItem oLI = null;

                        // When LineItemID is empty or not found under the master, the master's own
                        // row is used as the row to check.
                        if (InputData.LineItemID != Guid.Empty)
                        {
                            oLI = oLIM.GetLineItem(InputData.LineItemID);
                        }
                        if (oLI != null)
                        {
                            lidQuantityItem = this.wpfLineItemControl.LineItemContainer.LineItemCollection.FindLineItem(oLI.LineItemID);
                        }
                        else
                        {
                            // Must be a custom line
                            lidQuantityItem = this.wpfLineItemControl.LineItemContainer.LineItemCollection.FindLineItemMaster(oLIM.LineItemMasterID);
                        }

                        // If no display row is found, this branch ends with bRet false and no
                        // message.
                        if (lidQuantityItem != null)
                        {
                            if (lidQuantityItem.AllowEdit(oQuantityColumn))
                            {
                                // The quantity is validated as text through the same check the
                                // grid applies to typed input.
                                if (lidQuantityItem.AllowEditedText(oQuantityColumn, LineItemDisplayPriceTypes.None, InputData.NewQuantity.ToString()))
                                {

                                    // ChangeQuantityWithMaxCheck applies the quantity limits. Its
                                    // false result is reported as a failed change.
                                    if (!this.ChangeQuantityWithMaxCheck(System.Convert.ToSingle(InputData.NewQuantity), oLIM, oLI, false))
                                    {
                                        sErrorMessage = BraberenQuoteControlsResources.Strings.TheAttemptToChangeQuantityFailed;
                                    }
                                    else
                                    {
                                        bRet = true;
                                    }

                                }
                                else
                                {
                                    sErrorMessage = string.Format( BraberenQuoteControlsResources.Strings.StringVarIsNotAValidQuanittyForThisSystem
                                        , InputData.NewQuantity.ToString());
                                }
                            }
                            else
                            {
                                sErrorMessage = BraberenQuoteControlsResources.Strings.QuantityChangesAreNotCurrentlyAllowedInTheSystem;
                            }

                        }

                    }

                    break;

                case LineEditRequestType.CancelDeletedLine:

                    // Nothing to do on this portal -- this method is for marking the
                    // LI as deleted in the system entirely. 
                    bRet = true;
                    break;

                case LineEditRequestType.SplitLine:
                    // The portal doesn't have a merge functionality.
                    bRet = true;
                    break;

                case LineEditRequestType.ModifyQuoteHeader:
                    // NOTE: ONLY support BillTo currently.
                    if (InputData.ModifiedQuoteHeaderFieldType.HasValue)
                    {
                        switch (InputData.ModifiedQuoteHeaderFieldType.Value)
                        {
                            case CommonLibrary.QuoteHeaderFieldTypes.BillTo:
                                bRet = true;
                                break;
                        }
                    }
                    break;

                case LineEditRequestType.EditCustomerCustomPricing:

                    // This edit type is used by user interfaces with both Customer and Dealer prices.
                    // This is the Customer Custom Pricing request.

                    if (this.wpfLineItemControl.LineItemContainer.SelectedLineItem != null)
                    {
                        if (InputData.LineItemID != Guid.Empty)
                        {
                            LineItemDisplayData lidQuantityItem = this.wpfLineItemControl.LineItemContainer.LineItemCollection.FindLineItem(InputData.LineItemID);
                            if (lidQuantityItem != null)
                            {
                                clsLineItem oLI = lidQuantityItem.LineItem;
                                if (oLI != null)
                                {
                                    bRet = this.EditCustomerCustomPricing(oLI, oLIM);
                                }
                                else
                                {
                                    bRet = false;
                                    sErrorMessage = BraberenQuoteControlsResources.Strings.TheLineItemCouldNotBeFoundOnThisSystem;
                                }
                            }
                            else
                            {
                                bRet = false;
                                sErrorMessage = BraberenQuoteControlsResources.Strings.TheLineItemCouldNotBeFoundOnThisSystem;
                            }
                        }
                        else
                        {
                            bRet = false;
                            sErrorMessage = BraberenQuoteControlsResources.Strings.TheLineItemCouldNotBeFoundOnThisSystem;
                        }
                    }
                    else
                    {
                        bRet = false;
                        sErrorMessage = BraberenQuoteControlsResources.Strings.TheLineItemCouldNotBeFoundOnThisSystem;
                    }
                    break;
            }

            // False unless a branch above set it.
            return bRet;
        }

        /// <summary>
        /// Focuses the toolbar, then hands the edit to the shared editor. The purchase order view
        /// is passed whenever the container is not in quote view, and cancelling is allowed when
        /// the cancel button is enabled. The results are applied through UpdatesAfterNewOrEdit
        /// whether or not the edit succeeded.
        /// </summary>
        private bool EditItem(clsLineItemMaster oLIM, DateTime startTimeOpenConfigurator, bool AllowMultiselect)
        {
            this.toolStripLineItems.Focus();

            EditItemSharedResults editItemSharedResults;

            bool isOk = this.m_oEditItemShared.EditItem(this.m_oQuote,
                oLIM,
                this.FindSelectedLI(),
                startTimeOpenConfigurator,
                AllowMultiselect,
                this.fCustomerDiscount,
                this.ReadOnly,
                !this.lineItemMasterContainer.QuoteView,
                this.m_bConfigDrivenGlobalChanges,
                this.tsbtnCancelLine.Enabled,
                out editItemSharedResults);

            this.UpdatesAfterNewOrEdit(editItemSharedResults);

            return isOk;
        }

    }
}
