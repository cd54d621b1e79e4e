/*
 * Decides which line item masters in a quote may receive a global change and handles the work
 * before and after a run. HasCandidatesForGlobalChangeOnEdit and IsGloballyChangeableLIM both rely
 * on GetCandidateLinesForGlobalChanges, which applies the master-level tests and then filters that
 * master's lines. For each changed line, DetermineGlobalChangesToSpecificLineOutput turns result
 * codes into flags and message text. AfterApplyGlobalChangesToSpecificLine writes the master back
 * to the quote and adds its ID to a list of affected master IDs. AfterRunGlobalChanges walks such
 * a list to reprice, set taxes and record performance totals for each brand.
 */
using ZALDETIA.ApplicationConfiguration;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.PerformanceData;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.ApplicationObject;
using ZALDETIA.HelperClasses.Resources;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.ParadigmPlus.ProgrammingPoints;
using ZALDETIA.User;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace ZALDETIA.HelperClasses
{
	public static class GlobalChangesHelper
	{
        /// <summary>
        /// The tab appears only when the user holds the EditDlrPrice right, the configuration
        /// enables GCDealerPrice, and AllowEditDealerPrice also passes, which checks the same right
        /// a second time.
        /// </summary>
        public static bool ShowGlobalDealerPricingTab(clsUser user, clsApplicationConfiguration appConfig)
        {
            return user.ValidateSecurity("EditDlrPrice") && appConfig.GCDealerPrice && AllowEditDealerPrice(user, appConfig);
        }

        /// <summary>
        /// Editing dealer prices needs both the EditDlrPrice security right and the EditDealerPrice
        /// configuration switch.
        /// </summary>
        public static bool AllowEditDealerPrice(clsUser user, clsApplicationConfiguration appConfig)
        {
            return user.ValidateSecurity("EditDlrPrice") && appConfig.EditDealerPrice;
        }

        /// <summary>
        /// The check is inverted: a user holding the HideCustomerPriceButton right does not see the
        /// tab.
        /// </summary>
        public static bool ShowGlobalCustomerPricingTab(clsUser user)
        {
            return !user.ValidateSecurity("HideCustomerPriceButton");
        }


        /// <summary>
        /// Returns true when an edit to editedLIM could be spread to at least one other master in
        /// the quote. Only BlindSpecsData lines are considered, and the configurator type is read
        /// from the edited master's first line item, so a master with no line items yields false.
        /// </summary>
        public static bool HasCandidatesForGlobalChangeOnEdit(clsApplicationObject appObject, clsQuotation quote, AProgrammingPoints programmingPoints, clsLineItemMaster editedLIM)
        {
            if (editedLIM.LineItems.Count != 0)
            {
                var configuratorType = editedLIM.LineItems[0].ConfiguratorType;
                if (configuratorType == ConfiguratorTypes.BlindSpecsData)
                {
                    foreach (clsLineItemMaster lim in quote.LineItemMasters)
                    {
                        // The edited master is skipped, so it never counts as its own candidate.
                        if (lim.LineItemMasterID != editedLIM.LineItemMasterID)
                        {
                            // Other masters qualify by sharing the brand. When the edited master
                            // has an assessment without configuration, masters of every brand are
                            // checked.
                            if (lim.BrandID == editedLIM.BrandID || editedLIM.HasAssessmentWithoutConfiguration())
                            {
                                // forAssessment is false, so the configurator ID comparison is
                                // used rather than the assessment configuration test.
                                List<clsLineItem> candidateLines = GetCandidateLinesForGlobalChanges(appObject, quote, programmingPoints, lim, editedLIM.ConfiguratorID, configuratorType, false);

                                if (candidateLines != null && candidateLines.Count > 0)
                                {
                                    // The search stops at the first master that yields any
                                    // candidate line.
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Returns the lines of one master that a global change may touch, or null when the master
        /// as a whole is ineligible. An eligible master whose lines all fail the type or lock
        /// filter returns an empty list instead. Both callers shown here treat null and empty the
        /// same way.
        /// </summary>
        public static List<clsLineItem> GetCandidateLinesForGlobalChanges(clsApplicationObject appObject, clsQuotation quote, AProgrammingPoints programmingPoints, clsLineItemMaster lineItemMaster, Guid configuratorID, ConfiguratorTypes configuratorType, bool forAssessment)
        {
            if (forAssessment)
            {
                // In assessment mode, the master's TouchQuote must have an assessment unit
                // configuration whose configurator ID equals configuratorID.
                if (!lineItemMaster.TouchQuote.HasAssessmentUnitConfiguration() || lineItemMaster.TouchQuote.AssessmentConfiguratorID != configuratorID)
                {
                    return null;
                }
            }
            else if (lineItemMaster.ConfiguratorID != Guid.Empty && lineItemMaster.ConfiguratorID != configuratorID && configuratorID != Guid.Empty)
            {
                // Outside assessment mode, a master is rejected only when both IDs are non-empty
                // and differ. Guid.Empty on either side matches any configurator.
                return null;
            }

            // Masters without line items and dealer vendor lines are never candidates.
            if (lineItemMaster.LineItems.Count > 0 && !lineItemMaster.IsDealerVendorLine)
            {
                // A master with a manufacturer price lock passes only when the user holds the
                // CanEditLinesWithLockedManufacturerPrices right.
                if (!lineItemMaster.HasManufacturerPriceLock() || CanEditPriceLockedLines(appObject))
                {
                    var hasSpecialOrderUnit = lineItemMaster.HasSpecialOrderUnit();
                    // The approval flag comes from the first line item only. The count check above
                    // guarantees that index 0 exists.
                    var isSpecialOrderApproved = lineItemMaster.LineItems[0].SpecialOrderApproval;
                    var isQuoteManufacturerSpecialOrder = quote.Status == QuoteStatus.ManufacturerSpecialOrder;
                    // Because && binds tighter than ||, this passes when there is no special order
                    // unit and the quote is not in ManufacturerSpecialOrder status. It also passes
                    // when a special order unit is unapproved and either the quote is not in that
                    // status or the user is a manufacturer. For example, a quote in
                    // ManufacturerSpecialOrder with no special unit is rejected, while an
                    // unapproved special unit passes for a manufacturer user in any status.
                    if (!hasSpecialOrderUnit && !isQuoteManufacturerSpecialOrder || hasSpecialOrderUnit && !isSpecialOrderApproved && (!isQuoteManufacturerSpecialOrder || appObject.User.Manufacturer))
                    {
                        // Contract adjustment masters and return masters are excluded.
                        if (!lineItemMaster.ContractAdjustment && lineItemMaster.ReturnLIM == ReturnLIMTypes.NotReturnLIM)
                        {
                            List<clsLineItem> lineItems = new List<clsLineItem>();

                            // When only the first line is shown on the line item control, each
                            // top-level line contributes at most one child: the child with the
                            // lowest positive Number.
                            if (appObject.AppConfig.ShowFirstLIOnlyOnLIControl)
                            {
                                int lowestNumber = 1;
                                int lowestIndex = 0;
                                foreach (clsLineItem parentLineItem in lineItemMaster)
                                {
                                    if (parentLineItem.LineItems != null && parentLineItem.LineItems.Count > 0)
                                    {
                                        for (int index = 0; index < parentLineItem.LineItems.Count; ++index)
                                        {
                                            clsLineItem childLineItem = parentLineItem.LineItems[index];
                                            // The first child seeds the minimum even if its Number
                                            // is zero or negative, and the lowestNumber < 1 clause
                                            // lets the next child replace such a seed. For
                                            // children numbered 0, 3 and 2, the seed is 0, then 3
                                            // replaces it because 0 < 1, and then 2 < 3 wins, so
                                            // index 2 is chosen.
                                            if (index == 0)
                                            {
                                                lowestNumber = childLineItem.Number;
                                                lowestIndex = index;
                                            }
                                            else if ((childLineItem.Number < lowestNumber && childLineItem.Number > 0) || lowestNumber < 1)
                                            {
                                                lowestNumber = childLineItem.Number;
                                                lowestIndex = index;
                                            }
                                        }
                                        // A top-level line without children adds nothing in this
                                        // mode.
                                        clsLineItem firstLineItem = parentLineItem.LineItems[lowestIndex];
                                        // The chosen child is kept only if its configurator type
                                        // matches and it is not locked.
                                        if (firstLineItem.ConfiguratorType == configuratorType && !firstLineItem.IsLocked)
                                        {
                                            lineItems.Add(firstLineItem);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Without that setting, every line the master enumerates is put
                                // through the same type and lock test.
                                foreach (clsLineItem lineItem in lineItemMaster)
                                {
                                    if (lineItem.ConfiguratorType == configuratorType && !lineItem.IsLocked)
                                    {
                                        lineItems.Add(lineItem);
                                    }
                                }
                            }

                            // The hook runs only when programming points are supplied. It receives
                            // the filtered list and the quote before the list is returned.
                            if (programmingPoints != null)
                            {
                                var afterGetCandidateLinesForGlobalChangesInfo = new AfterGetCandidateLinesForGlobalChangesParameters(lineItems, quote);
                                programmingPoints.AfterGetCandidateLinesForGlobalChanges(afterGetCandidateLinesForGlobalChangesInfo);
                            }
                            return lineItems;
                        }
                    }
                }
            }

            // Reached whenever any of the master-level tests above fails.
            return null;
        }
        /// <summary>
        /// True when GetCandidateLinesForGlobalChanges returns a non-null, non-empty list.
        /// ForAssessment selects its assessment check.
        /// </summary>
        public static bool IsGloballyChangeableLIM(clsApplicationObject appObject, clsQuotation quote, AProgrammingPoints programmingPoints, clsLineItemMaster lineItemMaster, Guid configuratorID, ConfiguratorTypes configuratorType, bool ForAssessment)
        {
            var candidateLines = GetCandidateLinesForGlobalChanges(appObject, quote, programmingPoints, lineItemMaster, configuratorID, configuratorType, ForAssessment);
            return candidateLines != null && candidateLines.Count > 0;
        }
        /// <summary>
        /// A null appObject means the user lacks the right.
        /// </summary>
        private static bool CanEditPriceLockedLines(clsApplicationObject appObject)
        {
            return appObject != null && appObject.User.ValidateSecurity("CanEditLinesWithLockedManufacturerPrices");
        }
        /// <summary>
        /// Finishes a global-change run over the whole quote, in this order: pricing, margin, the
        /// before-refresh hook, default taxes per affected master, renumbering, the quote-level
        /// update, and then performance records. A customerDiscount of -1 skips only UpdatePricing;
        /// the margin update and the hook still run.
        /// </summary>
        public static void AfterRunGlobalChanges(clsQuotation quote, List<Guid> affectedLineItemMasterIDs, bool findAndReplace, bool productChange, float customerDiscount, clsApplicationObject appObject, AProgrammingPoints programmingPoints)
        {
            if (customerDiscount != -1f)
            {
                PricingHelper.UpdatePricing(quote, customerDiscount, appObject, programmingPoints);
            }
            PricingHelper.UpdateMargin(quote, appObject, programmingPoints);
            GlobalChangesInfo afterGlobalChangesBeforeRefreshInfo = new GlobalChangesInfo(appObject, quote, affectedLineItemMasterIDs.ToArray(), productChange);
            programmingPoints.AfterGlobalChangesBeforeRefresh(afterGlobalChangesBeforeRefreshInfo);
            foreach (Guid affectedLineItemMasterId in affectedLineItemMasterIDs)
            {
                PricingShared.SetDefaultTaxes(appObject, quote, affectedLineItemMasterId);
            }
            // Masters are renumbered only while the quote has no first order date
            // (DateTime.MinValue) and has never been booked.
            if (quote.FirstOrderDate == DateTime.MinValue && !quote.WasBooked)
            {
                quote.ResetLineItemMasterNumber();
            }
            // customerDiscount is passed on unchanged here, even when it is -1.
            PricingHelper.UpdateQuoteAfterLineChanges(quote, customerDiscount, appObject, programmingPoints);

            // Collects the distinct BrandIDs of the affected masters, skipping IDs no longer found
            // in the quote. For example, masters of brands 5, 5 and 7 yield records for brands 5
            // and 7.
            var codes = new List<int>();
            foreach (var liMasterId in affectedLineItemMasterIDs)
            {
                var lim = quote.LineItemMasters.GetLineItemMaster(liMasterId);
                if (lim != null && !codes.Contains(lim.BrandID))
                {
                    codes.Add(lim.BrandID);
                }
            }
            // Nothing is recorded without a performance data object. Each brand gets one record,
            // typed GlobalFriendly for find-and-replace runs and GlobalChange otherwise.
            if (AddPerformanceDataStatic.AddPerformanceDataObject != null)
            {
                foreach (var i in codes)
                {
                    AddPerformanceDataStatic.AddPerformanceDataObject.InsertPerformanceRecordOperationTotals(findAndReplace ? OperationType.GlobalFriendly : OperationType.GlobalChange, true, (ConfiguratorTypes)(-1), null, false, string.Empty, i);
                }
            }
        }

        /// <summary>
        /// Turns one line's global-change outcome into out flags and detail text. Every out value
        /// is reset first so that every return path leaves them set. Precedence is: an error
        /// message, then deferred loading, then empty results, then the product change branch or
        /// the regular branch.
        /// </summary>
        public static void DetermineGlobalChangesToSpecificLineOutput(ref GlobalChangesResultInfoList oResults, clsApplicationObject AppObject, string sErrorMessage, bool DeferLoading, bool bMadeAnyChanges, bool bWasSuccessful, bool IsProductChange, bool bTempSuccess, bool DoSideEffects, clsLineItemMaster lim1, AProgrammingPoints ProgrammingPoints, string sPKUpdateMessages, out bool bUpdateLineInQuote, out bool bUpdateUI, out string sLimitations, out List<string> sDetailText, out bool bHasSoftLimitations, out bool bHasHardLimitations, BackgroundWorker backgroundWorker1, DoWorkEventArgs e)
        {
            bUpdateLineInQuote = false;
            bUpdateUI = true;
            sLimitations = null;
            bHasSoftLimitations = false;
            bHasHardLimitations = false;
            sDetailText = new List<string>();

            // An error message overrides all result codes and is shown after the generic error
            // text.
            if (!string.IsNullOrEmpty(sErrorMessage))
            {
                sDetailText.Add(Strings.GlobalChangesAnErrorOccurred + Environment.NewLine + sErrorMessage);
            }
            // results empty because DeferLoading is true, which will set results.
            else if (DeferLoading && !bMadeAnyChanges && bWasSuccessful)
            {
                bUpdateUI = false;
            }
            else if (oResults == null || oResults.Count == 0)
            {
                sDetailText.Add(Strings.NoGlobalChangesWereApplied);
            }
            else
            {
                // For a product change, only the first result's code decides the outcome. On
                // success, the line is updated only if bTempSuccess is true.
                if (IsProductChange)
                {
                    GlobalChangeResult result = oResults[0].ResultCode;
                    switch (result)
                    {
                        case GlobalChangeResult.ChangeSuccessful:
                            bUpdateLineInQuote = bTempSuccess;
                            sDetailText.Add(oResults[0].Message);
                            break;
                        // Cancellation marks the DoWork run as canceled when event args are
                        // supplied.
                        case GlobalChangeResult.CancellationOfGlobalChanges:
                            if (e != null)
                            {
                                e.Cancel = true;
                            }
                            sDetailText.Add(Strings.RemainingLinesCanceled);
                            break;
                        default:
                            sDetailText.Add(Strings.LineNotChanged);
                            foreach (GlobalChangesResultInfo detail in oResults)
                            {
                                sDetailText.Add(detail.Message);
                            }
                            break;
                    }
                    // Because oResults is passed by ref, the caller gets null back after a product
                    // change.
                    oResults = null;
                }
                else
                {
                    // Without DoSideEffects, no summary messages or limitations are produced, and
                    // the line is never flagged for update.
                    if (DoSideEffects)
                    {
                        bool bAnyChangeSuccessful = false;
                        bool bNoLinesWereChangeableCommaExceptions = false;
                        bool bIsGlobalChangeApplicableDueToOtherVariablesCommaExceptions = false;
                        // Successes, CanceledFromConfigurator results (counted as not applied) and
                        // all other codes (counted as unsuccessful) are tallied.
                        // CancellationOfGlobalChanges returns at once, which leaves
                        // bUpdateLineInQuote false and skips the limitation, product group and PK
                        // update text.
                        foreach (GlobalChangesResultInfo resultInfo in oResults)
                        {
                            GlobalChangeResult result = resultInfo.ResultCode;
                            switch (result)
                            {
                                case GlobalChangeResult.ChangeSuccessful:
                                    bAnyChangeSuccessful = true;
                                    continue;
                                case GlobalChangeResult.CanceledFromConfigurator:
                                    bNoLinesWereChangeableCommaExceptions = true;
                                    continue;
                                case GlobalChangeResult.CancellationOfGlobalChanges:
                                    sDetailText.Add(Strings.NoGlobalChangesWereApplied);
                                    sDetailText.Add(resultInfo.Message);
                                    bIsGlobalChangeApplicableDueToOtherVariablesCommaExceptions = true;
                                    return;
                                default:
                                    bIsGlobalChangeApplicableDueToOtherVariablesCommaExceptions = true;
                                    continue;
                            }
                        }
                        // Messages combine. For example, results of ChangeSuccessful and
                        // CanceledFromConfigurator produce "some applied" followed by "some not
                        // applied".
                        if (bAnyChangeSuccessful)
                        {
                            if (!bNoLinesWereChangeableCommaExceptions && !bIsGlobalChangeApplicableDueToOtherVariablesCommaExceptions)
                            {
                                sDetailText.Add(Strings.AllGlobalChangesAppliedSuccessfully);
                            }
                            else
                            {
                                sDetailText.Add(Strings.SomeGlobalChangesAppliedSuccessfully);
                            }
                        }
                        if (bNoLinesWereChangeableCommaExceptions)
                        {
                            sDetailText.Add(Strings.SomeGlobalChangesWereNotApplied);
                        }
                        if (bIsGlobalChangeApplicableDueToOtherVariablesCommaExceptions)
                        {
                            sDetailText.Add(Strings.SomeGlobalChangesWereUnsuccessful);
                        }
                        // Limitations come from lim1 only. DetermineLevels sets the soft and hard
                        // flags from that text.
                        sLimitations = lim1.GetAllLimitations();
                        if (!string.IsNullOrEmpty(sLimitations))
                        {
                            LimitationForUpdatePK.DetermineLevels(sLimitations, ref bHasSoftLimitations, ref bHasHardLimitations);
                            sDetailText.Add(Strings.LimitationsArePresent);
                        }
                    }
                    // A pending cancellation on the worker takes priority over success.
                    if (backgroundWorker1 != null && backgroundWorker1.CancellationPending && e != null)
                    {
                        e.Cancel = true;
                    }
                    else if (bTempSuccess & DoSideEffects)
                    {
                        bUpdateLineInQuote = true;
                    }
                }
            }
            // Product group messages are added only when the line will be updated, product group
            // dates are enabled, the master is not fully usable, and date-range filtering is
            // either off or overridden by the user. Each listed permission value adds its own
            // removal message; any other value adds nothing.
            if (bUpdateLineInQuote && AppObject.AppConfig.UseProductGroupDates && lim1.UseablePermission != UseablePermissions.UseAll && ProgrammingPoints != null && AppObject != null && (!AppObject.AppConfig.UseDateRangeFilteringFEIFMode || AppObject.User.OverrideDateRangeFiltering))
            {
                switch (lim1.UseablePermission)
                {
                    case UseablePermissions.PricingAndShip:
                        {
                            string stringTableValue = Strings.ThisLineMustBeRemovedDueToProductGroupFiltering;
                            var info = new OverrideProductGroupFailMessageParamInfo(stringTableValue, lim1);
                            // When the hook returns true, the message it placed in info replaces
                            // the default text.
                            if (ProgrammingPoints.OverrideProductGroupFailMessage(info))
                            {
                                stringTableValue = info.Message;
                            }
                            sDetailText.Add(stringTableValue);
                            break;
                        }
                    case UseablePermissions.DateRangeFailed:
                        sDetailText.Add(Strings.ThisLineMustBeRemovedDueToDateFiltering);
                        break;
                    case UseablePermissions.PricingOnlyInvalid:
                        sDetailText.Add(Strings.ThisLineMustBeRemovedDueToInvalidPricingInfo);
                        break;
                }
            }
            // The PK update messages are scanned as plain text. ErrorLevel="0" reports errors and
            // takes precedence over ErrorLevel="1", which reports warnings.
            if (AppObject.AppConfig.DisplayWarningsOnPKUpdate && !string.IsNullOrEmpty(sPKUpdateMessages))
            {
                if (sPKUpdateMessages.Contains("ErrorLevel=\"0\""))
                {
                    sDetailText.Add(Strings.GlobalChangesPKUpdateErrors);
                }
                else if (sPKUpdateMessages.Contains("ErrorLevel=\"1\""))
                {
                    sDetailText.Add(Strings.GlobalChangesPKUpdateWarnings);
                }
            }
        }

        /// <summary>
        /// Writes one changed master back to the quote and records its ID once in
        /// AffectedLineItemMasters, skipping a null list. The AfterApplyGlobalChangesToLIM hook
        /// runs whether or not the line was updated.
        /// </summary>
        public static void AfterApplyGlobalChangesToSpecificLine(clsQuotation Quote, clsLineItemMaster lim1, bool bUpdateLineInQuote, clsApplicationObject AppObject, bool IsProductChange, bool bTempSuccess, AProgrammingPoints ProgrammingPoints, List<Guid> AffectedLineItemMasters)
        {
            if (bUpdateLineInQuote && Quote != null && lim1 != null)
            {
                var lineItemMasterID = lim1.LineItemMasterID;
                if (AffectedLineItemMasters != null && !AffectedLineItemMasters.Contains(lineItemMasterID))
                {
                    AffectedLineItemMasters.Add(lineItemMasterID);
                }
                Quote.EditLineItemMaster(lim1);
            }

            var afterGlobalChangesInfo = new GlobalChangesInfo(AppObject, Quote, bTempSuccess, IsProductChange)
            {
                AffectedLineItemMaster = lim1
            };

            ProgrammingPoints.AfterApplyGlobalChangesToLIM(afterGlobalChangesInfo);
        }
	}
}
