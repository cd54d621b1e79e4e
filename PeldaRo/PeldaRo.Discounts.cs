/*
 * Handles quote-side programming points: it fills the shipping branch list, runs a Delayed Release
 * dialog from a custom menu, rebuilds packaged screen setup charges, runs UpdatePK and
 * recalculates charges, and records dealer price edits with a reason. Several hooks depend on each
 * other through fields. m_oAppObject, m_oSimpleQuoteOperations and
 * m_lIDsOfQuotesCreatedForAfterCustomMenuOptionClickEvent carry state from GetCustomMenuOptions
 * and BeforeCustomMenuOptionClickEvent to the click handler and then to
 * AfterCustomMenuOptionClickEvent. m_oDiscountReasons holds the price changes collected for each
 * quote. m_dClientDiscounts caches discounts by client integration ID. Copy and alternate hooks
 * change their behaviour when the user has the dealer price edit logging right.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Linq;

using ZALDETIA.CommonLibrary;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.ParadigmPlus.ProgrammingPoints;
using System.ServiceModel;
using PelriTix;
using TelreRex;
using System.ComponentModel;
using AlviLin;
using ZALDETIA.UpdatePK;
using System.Windows;

namespace PeldaRo
{
    public partial class PeldaRo : AProgrammingPoints
    {

        #region Methods

        #region Shipping Branch and Zone Methods 

        /// <summary>
        /// Fills the shipping branch combo and selects a branch, then returns that branch's default
        /// shipping zone for the client. The stored branch is looked up in this order. An existing
        /// quote uses its header value. A new quote uses the client's shipping default, then the
        /// client's sales territory. If that is still empty and a sales rep is given, the rep's
        /// default branch is used. Manufacturer users read remote SQL data and other users read
        /// local data.
        /// </summary>
        private void UpdateShippingBranchControl(clsApplicationObject appObject, clsQuotation oQuote,
            ComboBox cbxShippingBranch, Guid salesRepID, out Guid defaultShippingZoneID)
        {
            // The out value is set before any early return, so every path that matches no branch
            // leaves Guid.Empty.
            defaultShippingZoneID = Guid.Empty;

            // Clearing happens before the dealer-only check, so a user without the view-all right,
            // who is not a manufacturer and has no sales rep, is left with an empty combo.
            cbxShippingBranch.Items.Clear();

            // for dealer only clients
            if (!appObject.User.ValidateSecurity("VALDENOR_CanViewAllShippingBranches") &&
                !appObject.User.Manufacturer &&
                salesRepID == Guid.Empty)
            {
                return;
            }

            // A quote counts as new only when its ID is a key in m_dNewQuoteFlag; the dictionary's
            // values are not read here.
            bool bNewQuote = false;
            if (m_dNewQuoteFlag.ContainsKey(oQuote.QuotationID))
            {
                bNewQuote = true;
            }

            // Both data sources are created up front. The local one wraps
            // appObject.LocalDataAccess and the remote one is given the SQL Server connection
            // string on each call; which one is used depends on User.Manufacturer.
            LocalDataAccess ds = new LocalDataAccess();
            TelreRex.RemoteDataAccess r_ds = new TelreRex.RemoteDataAccess();
            ds.StandardLocalDataAccess = appObject.LocalDataAccess;
            ShippingBranchList shippingBranches = null;

            if (appObject.User.Manufacturer)
            {
                // Passing Guid.Empty as the sales rep reads every branch; the local branch list is
                // filtered by the rep unless the user has the view-all right.
                shippingBranches = r_ds.GetShippingBranches(appObject.AppConfig.SQLServerConnectionString, Guid.Empty);
            }
            else
            {
                if (appObject.User.ValidateSecurity("VALDENOR_CanViewAllShippingBranches"))
                    shippingBranches = ds.GetShippingBranches(appObject.AppConfig, Guid.Empty);
                else
                    shippingBranches = ds.GetShippingBranches(appObject.AppConfig, salesRepID);
            }

            ZALDETIA.ParadigmPlus.baseMainControl.ShippingBranch shippingBranch = null;
            string sShippingBranch = string.Empty;

            if (!bNewQuote)
            {
                // The stored value can be a branch ID or a branch name, because the matching loop
                // below accepts either.
                sShippingBranch = GetQuoteHeaderFieldValue(oQuote.QuoteHeader.QuoteHeaderXML, "shippingbranch");
            }
            else
            {
                // The nested checks below guard against a missing table, no rows, or a DBNull
                // ShippingBranchID. Any of these leaves sShippingBranch empty so the fallbacks
                // run.
                DataSet ds2 = appObject.DataAccess.GetClientShippingDefault(oQuote.ClientID);

                if (ds2.Tables.Count > 0)
                    if (ds2.Tables[0].Rows.Count > 0)
                        if (ds2.Tables[0].Rows[0]["ShippingBranchID"] != DBNull.Value)
                            sShippingBranch = ds2.Tables[0].Rows[0]["ShippingBranchID"].ToString();

                if (string.IsNullOrEmpty(sShippingBranch))
                {
                    if (appObject.User.Manufacturer)
                    {
                        // The client's sales territory is used as the branch value and is matched
                        // against IDs and names in the same way.
                        sShippingBranch = r_ds.GetClientSalesTerritory(appObject.AppConfig.SQLServerConnectionString, oQuote.ClientID);
                    }
                    else if (appObject.NetworkIsAvailable)
                    {
                        // Non-manufacturer users only ask the custom service when the network is
                        // available. Offline, the value stays empty and the sales rep fallback
                        // takes over.
                        PelriTix.IPGCWebService wcfVALDENORService = PeldaRo.CreateCustomCPServicesWCF(appObject);
                        if (wcfVALDENORService != null)
                        {
                            PelriTix.GetClientSalesTerritoryParameter parameter =
                                new PelriTix.GetClientSalesTerritoryParameter { ClientID = oQuote.ClientID };

                            PelriTix.GetClientSalesTerritoryResponse result =
                                wcfVALDENORService.GetClientSalesTerritory(parameter);

                            // A non-success return code throws, so the method stops with the combo
                            // already cleared and nothing selected.
                            if (result.ServiceReturnCode == ZALDETIA.ParadigmPlus.WebCommon.ReturnCodes.Success)
                                sShippingBranch = result.SalesTerritory;
                            else
                                throw new Exception(result.ReturnCodeDetails);
                        }
                        else
                            throw new Exception(Strings.CreateCustomWebServiceFailed);
                    }
                }
            }

            // If the sales territory is empty and the sales rep is defined,
            // use the default shipping branch from the sales rep.
            if (string.IsNullOrEmpty(sShippingBranch) &&
                salesRepID != Guid.Empty)
            {
                // This fallback also runs for existing quotes whose header holds no branch, not
                // only for new quotes.
                ZALDETIA.CommonLibrary.ShippingBranch salesRepShippingBranch = null;

                if (appObject.User.Manufacturer)
                {
                    salesRepShippingBranch = r_ds.GetDefaultShippingBranch(appObject.AppConfig.SQLServerConnectionString, salesRepID);
                }
                else
                {
                    salesRepShippingBranch = ds.GetDefaultShippingBranch(appObject.AppConfig, salesRepID);
                }

                if (salesRepShippingBranch != null)
                {
                    sShippingBranch = salesRepShippingBranch.ShippingBranchID.ToString();
                }
            }

            // Each branch becomes a combo item. The ID match is case-insensitive through ToLower,
            // but the name match is exact. The loop does not stop on a match, so if several items
            // match, the last one is selected.
            foreach (ZALDETIA.CommonLibrary.ShippingBranch shippingBranchSpec in shippingBranches)
            {
                ZALDETIA.ParadigmPlus.baseMainControl.ShippingBranch newShippingBranch = new ZALDETIA.ParadigmPlus.baseMainControl.ShippingBranch();
                newShippingBranch.Name = shippingBranchSpec.Name;
                newShippingBranch.ID = shippingBranchSpec.ShippingBranchID;

                cbxShippingBranch.Items.Add(newShippingBranch);

                if (!string.IsNullOrEmpty(sShippingBranch))
                {
                    if (sShippingBranch.ToLower() == newShippingBranch.ID.ToString().ToLower() ||
                        sShippingBranch == newShippingBranch.Name)
                    {
                        shippingBranch = newShippingBranch;
                    }
                }
            }

            // With no match the selection is cleared and defaultShippingZoneID stays Guid.Empty.
            if (shippingBranch == null)
            {
                cbxShippingBranch.SelectedItem = null;
                return;
            }
            cbxShippingBranch.SelectedItem = shippingBranch;

            // The zone lookup uses the client together with the chosen branch and takes the same
            // remote or local split as the branch list.
            if (appObject.User.Manufacturer)
            {
                defaultShippingZoneID = r_ds.GetDefaultShippingZoneID(appObject.AppConfig.SQLServerConnectionString, oQuote.ClientID, shippingBranch.ID);
            }
            else
            {
                defaultShippingZoneID = ds.GetDefaultShippingZoneID(appObject.AppConfig, oQuote.ClientID,
                    shippingBranch.ID);
            }
        }

        #endregion

        #region Custom Menu Option Methods

        /// <summary>
        /// Offers the Delayed Release menu item only to users with the scheduling right. The app
        /// object is cached in m_oAppObject because the click handler gets only sender and event
        /// args.
        /// </summary>
        public override List<CustomerCPMenuOption> GetCustomMenuOptions(GetCustomerCPMenuOptionsParameters parameters)
        {
            List<CustomerCPMenuOption> customMenuOptions = new List<CustomerCPMenuOption>();

            if (parameters.AppObject != null)
            {
                m_oAppObject = parameters.AppObject;
            }

            // Add Delayed Release option
            if (parameters.AppObject.User.ValidateSecurity("VALDENOR_CanScheduleDelayedRelease"))
            {
                customMenuOptions.Add(new CustomerCPMenuOption()
                {
                    Name = "Delayed Release",
                    ClickEvent = new CustomerCPMenuOption.MenuOptionClickEvent(LaunchDelayedRelease_Click)
                });
            }

            return customMenuOptions;
        }

        /// <summary>
        /// Runs before the menu click. It caches SimpleQuoteOperations for the Delayed Release
        /// dialog and vetoes the click while any quote is open.
        /// </summary>
        public override bool BeforeCustomMenuOptionClickEvent(BeforeCustomMenuOptionClickEventInfo parameters)
        {
            bool bResult = base.BeforeCustomMenuOptionClickEvent(parameters);

            if (parameters.SimpleQuoteOperations != null)
            {
                m_oSimpleQuoteOperations = parameters.SimpleQuoteOperations;
            }

            if (parameters.CurrentQuotes.Count > 0)
            {
                // Returning false here blocks the click even when the base call allowed it.
                ZALDETIABox.Show("Please close any open quotes before activating the Delayed Release form.", "Delayed Release");
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Allows for the scheduling of delayed releases from the Customer CP.
        /// </summary>
        /// <param name="parameters"></param>
        public override void AfterCustomMenuOptionClickEvent(AfterCustomMenuOptionClickEventInfo parameters)
        {
            if (m_lIDsOfQuotesCreatedForAfterCustomMenuOptionClickEvent != null)
            {
                // The IDs collected by the dialog are handed over once and then set to null, so a
                // later click event does not add them again.
                parameters.IDsOfQuotesCreated.AddRange(m_lIDsOfQuotesCreatedForAfterCustomMenuOptionClickEvent);
                m_lIDsOfQuotesCreatedForAfterCustomMenuOptionClickEvent = null;
            }

            base.AfterCustomMenuOptionClickEvent(parameters);
        }

        /// <summary>
        /// Opens the Delayed Release dialog modally with the app object and quote operations cached
        /// by the two earlier hooks, so it relies on GetCustomMenuOptions and
        /// BeforeCustomMenuOptionClickEvent having run first.
        /// </summary>
        private void LaunchDelayedRelease_Click(object sender, EventArgs e)

        {
            PriroTor.MainForm oDelayedRelease = new PriroTor.MainForm(
                new PriroTor.CommonParameters { AppObject = m_oAppObject, SimpleQuoteOperations = m_oSimpleQuoteOperations, ProgrammingPoints = this });

            oDelayedRelease.ShowDialog();

            // Stored for AfterCustomMenuOptionClickEvent, which copies these IDs into its
            // parameters.
            m_lIDsOfQuotesCreatedForAfterCustomMenuOptionClickEvent = oDelayedRelease.IDsOfQuotesCreated;
        }

        #endregion

        /// <summary>
        /// Reads the client's BusinessSegment extra field and maps its text to a segment ID through
        /// GetBusinessSegment. An empty field leaves the quote's segment unchanged.
        /// </summary>
        private void SetClientDefaultBusinessSegmentToQuote(clsApplicationObject appObject, clsQuotation quote)
        {
            string businessSegment = GetClientExtraField(appObject, (int)enumClientExtraFields.BusinessSegment, quote.ClientID);
            if (!String.IsNullOrEmpty(businessSegment))
            {
                int iSegmentID = GetBusinessSegment(appObject, businessSegment);
                if (quote != null)
                {
                    quote.BusinessSegment = iSegmentID;
                }
            }
        }

        #region Tax Code and Shipping Address Changed

        public override bool AfterTaxCodeChange(TaxCodeChangeInfo Param)
        {
            return base.AfterTaxCodeChange(Param);
        }

        /// <summary>
        /// After the base handling, the additional line setup charges are recalculated with the new
        /// shipping info. The base result is returned whatever that recalculation does.
        /// </summary>
        public override bool AfterShippingAddressChange(AfterShippingAddressChangeInfo Param)
        {
            bool bResult = base.AfterShippingAddressChange(Param);

            CalculateAdditionalLineSetupCharges(Param.AppObject, Param.Quote, null, null, Param.ShippingInfo);

            return bResult;
        }


        #endregion

        #region Packaged Screens
        /// <summary>
        /// Wraps CalculatePackagedScreenCharge and raises m_bSkipPackagedScreenExtraFieldSetting
        /// for the duration. With bResult starting at true, the &amp;= makes the result equal to
        /// the inner call's result.
        /// </summary>
        private bool CalculatePackagedScreenCharges(clsApplicationObject appObject, clsQuotation quote,
            clsLineItemMaster newLIM, clsLineItemMaster deletedLIM)
        {
            bool bResult = true;

            try
            {
                //Keep the extra field values current and accurate.
                SetPackagedScreenExtraFields(quote);

                m_bSkipPackagedScreenExtraFieldSetting = true; //Prevents AfterCalculateLineItemCharges from trying to recalculate the package screens which causes multiple setup charge additions
                bResult &= CalculatePackagedScreenCharge(appObject, quote, newLIM, deletedLIM);
            }

            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                // The flag is reset in finally, even when the calculation throws, so later
                // AfterCalculateLineItemCharges calls are not left skipping their work.
                m_bSkipPackagedScreenExtraFieldSetting = false;
            }

            return bResult;
        }

        /// <summary>
        /// Calculate the packaged screen charge for a quote.
        /// </summary>
        /// <param name="appObject"></param>
        /// <param name="quote"></param>
        /// <param name="newLIM"></param>
        /// <param name="deletedLIM"></param>
        /// <returns></returns>
        private bool CalculatePackagedScreenCharge(clsApplicationObject appObject, clsQuotation quote
            , clsLineItemMaster newLIM, clsLineItemMaster deletedLIM)
        {
            //Do not calculate packaged screen charges for alternates
            if (quote.ChildType == ChildQuoteTypes.Alternate) { return false; }

            //Keep the extra field values current and accurate.
            SetPackagedScreenExtraFields(quote);

            // The result stays false unless at least one packaged screen setup charge is added
            // below.
            bool bResult = false;

            //Remove all of the package screen setup charges.
            for (int iIndex = quote.SetupCharges.Count - 1; iIndex >= 0; iIndex--)
            {
                // Charges are matched by the name format with " {0}" removed, so every numbered
                // charge 1, 2, 3 and so on shares that text and is removed. The loop runs
                // backwards so RemoveAt does not shift unvisited items.
                if (quote.SetupCharges[iIndex].Name.Contains(Strings.PackagedScreenSetupChargeName.Replace(" {0}", "")))
                {
                    quote.SetupCharges.RemoveAt(iIndex);
                }
            }

            // iPackagedScreenCount and iHandleCount receive per-line values from each
            // HasPackagedScreens call, while iQuantity and iTotalHandleCount sum them over the
            // quote.
            int iPackagedScreenCount = 0;
            int iHandleCount = 0;
            int iQuantity = 0;
            int iTotalHandleCount = 0;

            //Get the packaged screen count for the line items being added or deleted.
            if (newLIM != null)
            {
                // The new master is counted on its own because it may not be in
                // quote.LineItemMasters yet. The loop below skips it by reference so that it is
                // not counted twice.
                foreach (clsLineItem lineItem in newLIM.LineItems)
                {
                    if (HasPackagedScreens(lineItem, out iPackagedScreenCount, out iHandleCount))
                    {
                        // Counts are multiplied by the line quantity truncated to int. For
                        // example, 3 screens on a line of quantity 4 adds 12.
                        iQuantity += iPackagedScreenCount * (int)lineItem.Quantity;
                        iTotalHandleCount += iHandleCount * (int)lineItem.Quantity;
                    }
                }
            }



            // Get the number of packaged screens
            foreach (clsLineItemMaster lineItemMaster in quote.LineItemMasters)
            {
                // The deleted master is skipped so its screens no longer count, and the new master
                // is skipped because it was counted above. Both checks compare references, not
                // IDs.
                if (!object.ReferenceEquals(deletedLIM, lineItemMaster) &&
                    !object.ReferenceEquals(newLIM, lineItemMaster))
                {
                    foreach (clsLineItem lineItem in lineItemMaster.LineItems)
                    {
                        if (HasPackagedScreens(lineItem, out iPackagedScreenCount, out iHandleCount))
                        {
                            iQuantity += iPackagedScreenCount * (int)lineItem.Quantity;
                            iTotalHandleCount += iHandleCount * (int)lineItem.Quantity;
                        }
                    }
                }
            }

            // One zero-priced custom charge is added for each block of up to 10 screens, numbered
            // from 1. For 23 screens, charges 1, 2 and 3 get descriptions of 10, 10 and 3, and the
            // loop ends when iQuantity drops to -7.
            if (iQuantity > 0)
            {
                int iAdditionalPackagedScreenSetupChargeCount = 1;

                while (iQuantity > 0)
                {
                    SetupCharge setupCharge = new SetupCharge();
                    setupCharge.Name = String.Format(Strings.PackagedScreenSetupChargeName, iAdditionalPackagedScreenSetupChargeCount);
                    setupCharge.Description = String.Format(Strings.PackagedScreenSetupChargeDescription, Math.Min(10, iQuantity).ToString());
                    if (iAdditionalPackagedScreenSetupChargeCount == 1)
                        setupCharge.Description += Environment.NewLine + String.Format(Strings.HandlesSetupChargeDescription, iTotalHandleCount);

                    setupCharge.Custom = true;
                    setupCharge.ListPrice = 0;
                    setupCharge.DealerPrice = 0;
                    setupCharge.CustomerPrice = 0;
                    quote.SetupCharges.Add(setupCharge);
                    iQuantity -= 10;
                    bResult = true;
                    iAdditionalPackagedScreenSetupChargeCount++;
                }

            }

            return bResult;
        }

        /// <summary>
        /// Overload for callers that only need to know whether the line has packaged screens; the
        /// counts are discarded.
        /// </summary>
        private bool HasPackagedScreens(clsLineItem lineItem)
        {
            int packagedScreenCount = 0;
            int handleCount = 0;
            return HasPackagedScreens(lineItem, out packagedScreenCount, out handleCount);
        }
        /// <summary>
        /// Checks the packaged screen quantity on a line item to see if it has any packaged screens.
        /// </summary>
        /// <param name="lineItem"></param>
        /// <returns></returns>
        private bool HasPackagedScreens(clsLineItem lineItem, out int packagedScreenCount, out int handleCount)
        {
            // The result is true only when the packaged screen field parses to a positive integer.
            // The handle field is parsed only when the screen field is non-empty, and a failed
            // parse leaves its count at 0.
            bool bResult = false;
            packagedScreenCount = 0;
            handleCount = 0;

            // Both extra fields are read as strings through ToString, so a numeric value of any
            // stored type is parsed from its text form.
            string value = lineItem.ExtraFields[enumLineItemExtraFields.PackagedScreenQuantity].ToString();
            string strHandle = lineItem.ExtraFields[enumLineItemExtraFields.HandleQuantity].ToString();

            if (!string.IsNullOrEmpty(value))
            {
                if (Int32.TryParse(value, out packagedScreenCount))
                {
                    if (packagedScreenCount > 0)
                    {
                        bResult = true;
                    }
                }

                Int32.TryParse(strHandle, out handleCount);
            }

            return (bResult);
        }
        #endregion

        #region Call UpdatePK

        private bool ShouldRunUpdatePKAfterQuoteHeaderChange(clsApplicationObject appObject, clsQuotation quote, Control changedFieldControl)
        {
            // Returns true only when a changed control is given, the quote has at least one line
            // item master, and the control is the business segment, shipping zone, lock-out or
            // branch field.
            bool changed = false;
            if (changedFieldControl != null && quote.LineItemMasters.Count > 0)
            {
                switch (changedFieldControl.Name)
                {
                    case "comboBusinessSegment":
                    case "comboShippingZone":
                    case "cbxLockOut":
                        changed = true;
                        break;
                    case "comboBranch":
                        changed = true;
                        break;

                    default:
                        break;
                }
            }

            return changed;
        }

        /// <summary>
        /// Default overload that asks UpdatePK to use the latest PK.
        /// </summary>
        private bool UpdatePKandRecalculateSetupCharges(clsApplicationObject appObject, clsQuotation quote)
        {
            return UpdatePKandRecalculateSetupCharges(appObject, quote, true);
        }

        /// <summary>
        /// Runs UpdatePK on every line item master of the quote. Only when it returns OK does it
        /// recalculate the additional line, FI trip and minimum service charges, in that order, and
        /// return true.
        /// </summary>
        private bool UpdatePKandRecalculateSetupCharges(clsApplicationObject appObject, clsQuotation quote, bool useLatestPK)
        {
            bool bResult = false;
            ZALDETIA.ParadigmPlus.ProgrammingPoints.LineItemsOutOfDateReason reason = default(ZALDETIA.ParadigmPlus.ProgrammingPoints.LineItemsOutOfDateReason);
            bool bHasFatalErrors = false;
            DialogResult result = DialogResult.OK;
            List<Guid> lineItemMasterIDs = new List<Guid>();
            foreach (clsLineItemMaster lim in quote.LineItemMasters)
            {
                lineItemMasterIDs.Add(lim.LineItemMasterID);
            }

            // A temporary topmost form, centred on screen, is shown as the owner for the UpdatePK
            // UI and is closed in finally, even if UpdatePK throws.
            Form parentForm = new Form() { StartPosition = FormStartPosition.CenterScreen, TopMost = true };

            try
            {
                parentForm.Show();

                // Many of these arguments are accepted but not used, because RunUpdatePK below
                // forwards only some of them.
                result = RunUpdatePK(appObject,
                    quote,
                    lineItemMasterIDs,
                    true,
                    true,
                    quote.GetSpecialHeaderDataBool("ScreensRequired"),
                    useLatestPK,  //means that we want to run the latest PK
                    false,
                    false,
                    true,
                    false,
                    false,
                    System.Globalization.CultureInfo.InvariantCulture.LCID,
                    default(ZALDETIA.ParadigmPlus.ProgrammingPoints.UpdateLocations),
                    reason,
                    true,
                    out bHasFatalErrors,
                    true,
                    false,
                    quote.ReadOnly,
                    0,
                    parentForm);
            }
            finally
            {
                parentForm.Close();
            }

            if (result == DialogResult.OK)
            {
                bResult = true;
                CalculateAdditionalLineSetupCharges(appObject, quote, null, null, null);
                CalculateFITripSetupCharges(appObject, quote, null, null);
                CalculateMinimumServiceCharge(quote, appObject);
            }

            return bResult;
        }

        /// <summary>
        /// Forwards the quote, the master IDs, the app object, this instance, both keep-pricing
        /// flags, useLatestPK, useUpdatePKConfiguratorFunction and the field control to
        /// UpdatePKStatic.RunUpdatePK. The other parameters are not passed on.
        /// </summary>
        private DialogResult RunUpdatePK(clsApplicationObject appObject, clsQuotation quote, List<Guid> lineItemMasterIDs,
            bool keepCustomDealerPricing, bool keepCustomCustomerPricing,
            bool screensRequired, bool useLatestPK, bool useCurrentPKVersion,
            bool changeLIIDs, bool useUpdatePKConfiguratorFunction,
            bool calculateCosting, bool allowTestPK, int alternateCultureID,
            ZALDETIA.ParadigmPlus.ProgrammingPoints.UpdateLocations location, ZALDETIA.ParadigmPlus.ProgrammingPoints.LineItemsOutOfDateReason reason, bool showAcceptAndReturn,
            out bool hasFatalErrors,
            bool checkProgrammingPoint,
            bool forCopy,
            bool readOnlyQuote,
            int uiCultureID,
            Control fieldControl)
        {
            System.Windows.Forms.DialogResult result = UpdatePKStatic.RunUpdatePK(quote, lineItemMasterIDs, appObject, this, keepCustomDealerPricing, keepCustomCustomerPricing, useLatestPK, useUpdatePKConfiguratorFunction, fieldControl);
            // hasFatalErrors is set to false on every return from this method.
            hasFatalErrors = false;

            return result;
        }
        #endregion

        /// <summary>
        /// Collects before and after values for edited dealer prices and the quote discount into
        /// m_oDiscountReasons, then asks the user for a discount reason category and reason. It
        /// returns false only when the reason dialog is cancelled, and throws on service errors.
        /// </summary>
        private bool PrepareDealerPriceEditLogData(clsQuotation quote, clsApplicationObject appObject)
        {
            bool result = true;
            Dictionary<Guid, double> discounts = null;
            PelriTix.IPGCWebService wcfVALDENORService = PeldaRo.CreateCustomCPServicesWCF(appObject);

            #region Prepare DiscountReasonVars
            // A missing service instance throws before m_oDiscountReasons is touched.
            if (wcfVALDENORService == null)
            {
                throw new Exception("Unable to get an instance to custom webservice.");
            }

            // Any earlier entry for this quote is replaced, so each call starts with an empty
            // before/after list.
            if (m_oDiscountReasons.ContainsKey(quote.QuotationID))
            {
                m_oDiscountReasons[quote.QuotationID] = new DiscountReasonVars();
            }
            else
            {
                m_oDiscountReasons.Add(quote.QuotationID, new DiscountReasonVars());
            }

            foreach (ZALDETIA.CommonLibrary.Quotation.clsLineItemMaster lMaster in quote.LineItemMasters)
            {
                List<Guid> lineItemIDs = new List<Guid>();

                foreach (ZALDETIA.CommonLibrary.Quotation.clsLineItem lItem in lMaster.LineItems)
                {
                    if (lItem.HasDealerPriceOverride() || lItem.HaveModifedDiscounts())
                    {
                        // Only lines with a dealer price override or modified discounts are sent
                        // to the service.
                        lineItemIDs.Add(lItem.LineItemID);
                    }
                }

                // Guid.Empty is appended to every request as the key for the quote-level discount.
                // A count above 1 therefore means the master has at least one edited line.
                lineItemIDs.Add(Guid.Empty);
                PelriTix.GetLatestDiscountReasonAfterPriceParameters parameter =
                            new PelriTix.GetLatestDiscountReasonAfterPriceParameters
                            {
                                QuoteID = quote.QuotationID,
                                LineItemIDs = lineItemIDs
                            };
                PelriTix.GetLatestDiscountReasonAfterPriceResponse response =
                    wcfVALDENORService.GetLatestDiscountReasonAfterPrice(parameter);

                if (response.ServiceReturnCode != ZALDETIA.ParadigmPlus.WebCommon.ReturnCodes.Success)
                {
                    throw new Exception("There was an error when attempting to retrieve the latest discount reason." + response.ReturnCodeDetails);
                }
                else
                {
                    // discounts is overwritten for each master, so after the loop it holds the
                    // response for the last master only.
                    discounts = response.DiscountReason;
                }

                if (lineItemIDs.Count > 1 && discounts != null)
                {
                    foreach (ZALDETIA.CommonLibrary.Quotation.clsLineItem lItem in lMaster.LineItems)
                    {
                        if (lItem.HasDealerPriceOverride() || lItem.HaveModifedDiscounts())
                        {
                            if (discounts.ContainsKey(lItem.LineItemID))
                            {
                                // Each tuple is (line ID, before, after). A line is recorded when
                                // the last logged price differs from its current dealer price.
                                if (lItem.DealerPrice != discounts[lItem.LineItemID])
                                {
                                    Tuple<Guid, double, double> b4AfterPriceTuple =
                                        Tuple.Create(lItem.LineItemID, discounts[lItem.LineItemID], lItem.DealerPrice);
                                    m_oDiscountReasons[quote.QuotationID].LineItemBeforeAndAfterPriceList.Add(b4AfterPriceTuple);
                                }
                            }
                            else if (lineItemIDs.Contains(lItem.LineItemID))
                            {
                                // A line with no logged value uses OriginalDealerPrice as its
                                // before value.
                                Tuple<Guid, double, double> b4AfterPriceTuple =
                                                    Tuple.Create(lItem.LineItemID, lItem.OriginalDealerPrice, lItem.DealerPrice);
                                m_oDiscountReasons[quote.QuotationID].LineItemBeforeAndAfterPriceList.Add(b4AfterPriceTuple);
                            }
                        }
                    }
                }
            }

            // The quote-level check runs only when the totals are calculated, and it compares
            // against the Guid.Empty entry from the last master's response.
            if (quote.QuoteDiscountTotal.CalculatedValues)
            {
                double currentQuoteDiscount = (double)quote.QuoteDiscountTotal.TotalDealerDiscountWithCharges;

                if (discounts != null && discounts.ContainsKey(Guid.Empty))
                {
                    // For example, a logged discount of 100 and a current discount of 150 records
                    // (Guid.Empty, 100, 150).
                    if (currentQuoteDiscount != discounts[Guid.Empty])
                    {
                        Tuple<Guid, double, double> b4AfterPriceTuple =
                                            Tuple.Create(Guid.Empty, discounts[Guid.Empty], currentQuoteDiscount);
                        m_oDiscountReasons[quote.QuotationID].LineItemBeforeAndAfterPriceList.Add(b4AfterPriceTuple);
                    }
                }
                else if (currentQuoteDiscount != 0)
                {
                    // With no logged quote discount, any non-zero current discount is recorded as
                    // changed from 0. This includes a quote with no masters, where discounts is
                    // still null.
                    Tuple<Guid, double, double> b4AfterPriceTuple =
                                            Tuple.Create(Guid.Empty, (double)0, currentQuoteDiscount);
                    m_oDiscountReasons[quote.QuotationID].LineItemBeforeAndAfterPriceList.Add(b4AfterPriceTuple);
                }
            }
            #endregion

            // The reason dialog is shown only when something changed. Its defaults are the latest
            // category and reason from the service, or empty strings when none is returned.
            if (m_oDiscountReasons[quote.QuotationID].LineItemBeforeAndAfterPriceList.Count > 0)
            {
                string categoryDefault = string.Empty;
                string reasonDefault = string.Empty;
                PelriTix.GetLatestDiscountReasonCategoryAndReasonParameters discountCategoryParam =
                    new PelriTix.GetLatestDiscountReasonCategoryAndReasonParameters
                    {
                        QuoteID = quote.QuotationID
                    };
                PelriTix.GetLatestDiscountReasonCategoryAndReasonResponse discountCategoryResponse =
                    wcfVALDENORService.GetLatestDiscountReasonCategoryAndReason(discountCategoryParam);
                Tuple<string, string> categoryReason = discountCategoryResponse.CategoryAndReason;
                if (categoryReason != null)
                {
                    categoryDefault = categoryReason.Item1;
                    reasonDefault = categoryReason.Item2;
                }

                FormDiscountReason reasonForm = new FormDiscountReason(categoryDefault, reasonDefault);

                if (reasonForm.ShowDialog() == DialogResult.OK)
                {
                    m_oDiscountReasons[quote.QuotationID].DiscountReasonCategory = reasonForm.DiscountReasonCategory;
                    m_oDiscountReasons[quote.QuotationID].DiscountReason = reasonForm.DiscountReason;
                }
                else
                {
                    // On cancel, the collected price list stays in m_oDiscountReasons but no
                    // category or reason is set, and the caller gets false.
                    result = false;
                }
            }

            return result;
        }

        public override void BeforeApplicationClosing(BeforeApplicationClosingParam param)
        {
            base.BeforeApplicationClosing(param);
        }

        #endregion

        public override void AfterLaunchBraberen(AfterLaunchBraberenInfo launchInfo)
        {
            // Enables progress reporting and attaches the lead-time request and completion
            // handlers. The worker is not started here.
            m_oBackgroundWorker.WorkerReportsProgress = true;
            m_oBackgroundWorker.DoWork += new DoWorkEventHandler(CallWebAPIForLeadTime);
            m_oBackgroundWorker.RunWorkerCompleted +=
                new RunWorkerCompletedEventHandler(RefreshProgressBarAfterLeadTimeRequest);
        }

        public override DuringCopyLineItemBeforeUpdateResults
            DuringCopyLineItemBeforeUpdateWithOutput(DuringCopyLineItemBeforeUpdateParameters Param)
        {
            DuringCopyLineItemBeforeUpdateResults result = base.DuringCopyLineItemBeforeUpdateWithOutput(Param);

            if (Param.AppObject.User.ValidateSecurity("IXNETRO_DealerPriceEditLogging"))
            {
                // With the logging right, the price override form is hidden when a line item is
                // copied.
                result.HidePriceOverrideForm = true;
            }

            return result;
        }

        public override DuringCopyQuoteBeforeUpdateResults DuringCopyQuoteBeforeUpdateWithOutput(DuringCopyQuoteBeforeUpdateParameters param)
        {
            DuringCopyQuoteBeforeUpdateResults result = base.DuringCopyQuoteBeforeUpdateWithOutput(param);

            if (param.AppObject.User.ValidateSecurity("IXNETRO_DealerPriceEditLogging"))
            {
                // With the logging right, copying a quote clears its discounts, hides the override
                // form and skips UpdatePK.
                param.Quote.QuoteDiscounts.Clear(); //Always clear discounts
                result.HidePriceOverrideForm = true;
                result.SkipUpdatePK = true;
            }

            // The client's default business segment is applied to every copied quote, whatever the
            // user's rights.
            SetClientDefaultBusinessSegmentToQuote(param.AppObject, param.Quote);

            return result;
        }

        /// <summary>
        /// Clear the discounts after alternate lines are selected
        /// </summary>
        /// <param name="oQuote"></param>
        /// <param name="oAppObject"></param>
        /// <returns></returns>
        public override bool DuringCreateAlternateAfterLinesSelected(clsQuotation oQuote, clsApplicationObject oAppObject)
        {
            bool result = base.DuringCreateAlternateAfterLinesSelected(oQuote, oAppObject);

            // Users with the logging right get an alternate with all quote discounts removed.
            if (oAppObject.User.ValidateSecurity("IXNETRO_DealerPriceEditLogging"))
            {
                oQuote.QuoteDiscounts.Clear(); //Always clear discounts
            }

            return result;
        }

        public override BeforeCreateAlternateResults BeforeCreateAlternate(BeforeCreateAlternateParameters param)
        {
            BeforeCreateAlternateResults baseResults = base.BeforeCreateAlternate(param);

            // With the logging right the override form is hidden. UpdatePK for a header change
            // then runs on every alternate creation, whatever the user's rights.
            if (param.AppObject.User.ValidateSecurity("IXNETRO_DealerPriceEditLogging"))
            {
                baseResults.HidePriceOverrideForm = true;
            }

            UpdatePKForQuoteHeaderChange(param.Quote, param.AppObject);

            return baseResults;
        }

        /// <summary>
        /// Builds a WCF channel to the custom service by keeping the quote service URL up to the
        /// last '/' and putting the custom service file name there. For example, a URL ending in
        /// /Services/Quote.svc becomes one ending in /Services/VALDENORWebService.svc.
        /// </summary>
        public static PelriTix.IPGCWebService CreateCustomCPServicesWCF(clsApplicationObject appObject)
        {
            EndpointAddress endpoint;
            WSHttpBinding binding = new WSHttpBinding();
            string serviceUrl = appObject.AppConfig.RemoteServer1 + appObject.AppConfig.QuoteService;
            // Replacing current web service file name with the new one.
            serviceUrl = serviceUrl.Substring(0, serviceUrl.LastIndexOf('/') + 1) + "VALDENORWebService.svc";

            // The scheme test is case-insensitive through ToUpper. HTTPS URLs get transport
            // security and every other URL gets none.
            if (serviceUrl.ToUpper().StartsWith("HTTPS"))
            {
                binding.Security.Mode = SecurityMode.Transport;
            }
            else
            {
                binding.Security.Mode = SecurityMode.None;
            }

            binding.MessageEncoding = WSMessageEncoding.Text;
            // To change the max incoming message size of WCF client to 20MB
            binding.MaxReceivedMessageSize = 20000000;

            endpoint = new EndpointAddress(serviceUrl);
            WcfClient<PelriTix.IPGCWebService> wcfClient = new WcfClient<PelriTix.IPGCWebService>(binding, endpoint);
            // Channel that is being added to use session id authentication for WEB APIs, if session cookie is not empty.
            if (!string.IsNullOrEmpty(appObject.User.SessionCookie.SessionID))
            {
                // When the user has a session ID, a behaviour is added to the endpoint to carry it
                // in message headers.
                ZALDETIA.WCF.ZALDETIAHeaderInjectionBehavior zaldetiaHeader = new ZALDETIA.WCF.ZALDETIAHeaderInjectionBehavior(
                            appObject.User.SessionCookie.SessionID, string.Empty);
                wcfClient.Endpoint.Behaviors.Add(zaldetiaHeader);
            }
            return wcfClient.Channel;
        }

        #region Discounts
        public override GetCustomDiscountsResults GetCustomDiscounts(GetCustomDiscountsParameters parameters)
        {
            return base.GetCustomDiscounts(parameters);
        }

        private Dictionary<string, float> GetDiscount(clsApplicationObject appObject, clsQuotation quote)
        {
            Dictionary<string, float> discounts;
            // Discounts are cached in m_dClientDiscounts by the client's integration ID, not by
            // the quote. Later calls for the same client return the cached dictionary without
            // reloading it.
            string integrationKey = appObject.DataAccess.GetClientIntegrationID(quote.ClientID);

            if (!m_dClientDiscounts.ContainsKey(integrationKey))
            {
                if (appObject.User.Manufacturer)
                {
                    // Manufacturer users fetch discounts from the custom service, and a
                    // non-success code throws before anything is cached. Other users read local
                    // data.
                    PelriTix.IPGCWebService wcfVALDENORService = PeldaRo.CreateCustomCPServicesWCF(appObject);

                    PelriTix.GetDiscountParameters parameter =
                        new PelriTix.GetDiscountParameters();
                    parameter.IntegrationID = integrationKey;

                    PelriTix.GetDiscountResponse result = wcfVALDENORService.GetDiscounts(parameter);

                    if (result.ServiceReturnCode == ZALDETIA.ParadigmPlus.WebCommon.ReturnCodes.Success)
                    {
                        discounts = result.Discounts;
                    }
                    else
                    {
                        throw new Exception("Could not get the discounts." + result.ReturnCodeDetails);
                    }
                }
                else
                {
                    LocalDataAccess ds = new LocalDataAccess();
                    discounts = ds.GetDiscounts(appObject.AppConfig, integrationKey);
                }

                m_dClientDiscounts.Add(integrationKey, discounts);
            }

            return m_dClientDiscounts[integrationKey];
        }
        #endregion

        private string GetLineItemNumber(clsLineItemMaster master, clsLineItem lineItem)
        {
            string lineItemNumber = string.Empty;

            if (lineItem.Number > 0)
            {
                lineItemNumber = " " + master.NumberForDisplay.ToString() + "-" + lineItem.Number.ToString();
            }
            else
            {
                lineItemNumber = " " + master.NumberForDisplay.ToString();
            }

            return lineItemNumber;
        }
    }
}
