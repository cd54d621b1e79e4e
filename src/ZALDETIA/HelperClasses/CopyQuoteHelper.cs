/*
 * Decides whether a quote may be copied and then builds and adjusts the copy in stages.
 * ShowCopyQuoteWorkflow and QuoteCanBeCopiedReactive act as gates: the second returns the first
 * blocking message, or null when copying is allowed. CreateCloneBeforeNewQuoteForm produces the
 * clone. ProcessCopyAfterNewQuoteForm then fits it to its client, pricing type, payments and price
 * book, and ProcessCopyAfterUpdateLines renumbers, reprices and runs the AfterQuoteCopy
 * programming point. HasDeletedOrCanceledLine is shared with the alternate-quote helper to decide
 * which line item masters count as removable. CopyContractTemplate separately repoints a copied
 * contract adjustment option at the masters and lines of a copied template.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.HelperClasses.Resources;
using ZALDETIA.ParadigmPlus.ExtraPricing;
using ZALDETIA.ParadigmPlus.ProgrammingPoints;

namespace ZALDETIA.HelperClasses
{
    public static class CopyQuoteHelper
    {
        /// <summary>
        /// True only when the user passes neither the CannotEditQuotes nor the CannotCopyQuote
        /// security check.
        /// </summary>
        public static bool ShowCopyQuoteWorkflow(clsApplicationObject appObject)
        {
            return !appObject.User.ValidateSecurity("CannotEditQuotes") && !appObject.User.ValidateSecurity("CannotCopyQuote");
        }

        /// <summary>
        /// Checks run in a fixed order, so the message returned belongs to the first rule that
        /// fails: per-master checks, then credit memo, then child relationships, then return or
        /// contract adjustment, then the master count. Null means the copy may go ahead.
        /// </summary>
        public static string? QuoteCanBeCopiedReactive(clsQuotation quote, clsApplicationObject appObject, bool useLatestPk)
        {
            foreach (clsLineItemMaster lineItemMaster in (ArrayList)quote.LineItemMasters)
            {
                // A contract adjustment master blocks the copy only when the quote's own child
                // type is neither Contract nor StandardQuote.
                if (lineItemMaster.ContractAdjustment && quote.ChildType != ChildQuoteTypes.Contract
                    && quote.ChildType != ChildQuoteTypes.StandardQuote)
                {
                    return Strings.YouCanNotCopyAContractAdjustment;
                }
                else if (!CopyLineHelper.IHavePermissionToUsePK(lineItemMaster, useLatestPk, appObject))
                {
                    return string.Format(Strings.CopyQuoteLinePermissionMessage, lineItemMaster.NumberForDisplay.ToString());
                }
                else
                {
                    foreach (clsLineItem lineItem in lineItemMaster.LineItems)
                    {
                        // Normal-configurator (custom) lines need the CustomLineItem right, and
                        // the message names the owning master's display number, not the line's.
                        if (lineItem.ConfiguratorType == ConfiguratorTypes.CONFIGURATOR_TYPE_NORMAL && !appObject.User.ValidateSecurity("CustomLineItem"))
                        {
                            return string.Format(Strings.CopyQuoteLinePermissionMessage, lineItemMaster.NumberForDisplay.ToString());
                        }
                    }
                }
            }

            if (quote.ChildType == ChildQuoteTypes.CreditMemo)
            {
                return Strings.CannotCopyCreditMemoMessage;
            }

            // Any Return or ContractAdjustment child blocks the copy, while a ServiceOrder child
            // blocks it only when AllowReturnsOnServiceOrders is enabled.
            foreach (QuoteRelationShip qrs in quote.ChildQuotes)
            {
                if (qrs.ChildType == ChildQuoteTypes.Return || qrs.ChildType == ChildQuoteTypes.ContractAdjustment)
                {
                    return Strings.CannotCopyAQuoteWhichIsAssociatedToAReturnOrContractAdjustmentChildQuote;
                }

                if (appObject.AppConfig.AllowReturnsOnServiceOrders && qrs.ChildType == ChildQuoteTypes.ServiceOrder)
                {
                    return Strings.CannotCopyAQuoteWhichIsAssociatedToAServiceOrderChildQuote;
                }
            }

            if (quote.ChildType == ChildQuoteTypes.Return || quote.ContainsReturns)
            {
                return Strings.CannotCopyAReturnQuote;
            }
            else if (quote.ChildType == ChildQuoteTypes.ContractAdjustment)
            {
                return Strings.CannotCopyAContractAdjustment;
            }

            // A maximum of -1 means no limit, and users with OverrideLineItemMasterMaximum skip
            // the check. For example, with a maximum of 20, a quote with 21 masters gets the
            // message while one with 20 passes.
            if (appObject.AppConfig.MaximumLineItemMastersPerQuote != -1 && !appObject.User.ValidateSecurity("OverrideLineItemMasterMaximum")
                && quote.LineItemMasterCount() > appObject.AppConfig.MaximumLineItemMastersPerQuote)
            {
                return string.Format(Strings.CannotCopyMaxLinesMessage, appObject.AppConfig.MaximumLineItemMastersPerQuote);
            }

            return null;
        }

        /// <summary>
        /// options may be null, in which case SmartClone receives null for both the masters to copy
        /// and the new quantities.
        /// </summary>
        public static clsQuotation CreateCloneBeforeNewQuoteForm(clsQuotation originalQuote, clsApplicationObject appObject, QuoteCopyOptions options)
        {
            var linesToCopy = options?.LIMsToCopy;
            var quantitiesToSet = options?.NewLIMQuantities;

            // Attachments whose data is not yet loaded are filled first, so the data is present
            // when SmartClone runs.
            if (originalQuote.QuoteAttachments?.Count > 0)
            {
                foreach (QuoteAttachmentBase attachment in originalQuote.QuoteAttachments)
                {
                    if (!attachment.DataLoaded)
                    {
                        appObject.DataAccess.FillQuoteAttachmentData(attachment);
                    }
                }
            }

            clsQuotation copyQuote = originalQuote.SmartClone(true, false, linesToCopy, quantitiesToSet, true, true, true, true);

            // Each quantity is keyed by a master ID and applied through SetPricesQuantity on the
            // matching cloned master; keys with no match in the copy are skipped.
            if (options?.NewLIMQuantities != null)
            {
                foreach (var lim in options.NewLIMQuantities)
                {
                    clsLineItemMaster? gotLIM = copyQuote.GetLineItemMaster(lim.Key);
                    if (gotLIM != null)
                    {
                        gotLIM.SetPricesQuantity(lim.Value, true, true);
                    }
                }
            }

            if (!copyQuote.KeepExtraFieldsOnCopy)
            {
                copyQuote.ClearExtraFields();
            }

            return copyQuote;
        }

        /// <summary>
        /// When cancelled lines are not copied, masters containing any deleted or cancelled line
        /// are removed first. When they are copied, the original's deleted lines are cloned into
        /// the copy further down instead.
        /// </summary>
        public static void ProcessCopyAfterNewQuoteForm(
            clsQuotation originalQuote,
            clsQuotation copyQuote,
            clsApplicationObject appObject,
            bool removeSpecialOrderApproval,
            bool resetSpecialOrderBOM,
            bool copyCancelledLines,
            AProgrammingPoints programmingPoints)
        {
            if (!copyCancelledLines)
            {
                RemoveUnneededLines(copyQuote);
            }

            // An empty client on the copy inherits the original's client, so the client
            // comparisons below treat such a copy as having the same client.
            if (copyQuote.ClientID == Guid.Empty)
            {
                copyQuote.ClientID = originalQuote.ClientID;
            }

            copyQuote.SourceQuoteID = originalQuote.QuotationID;

            // The markup type is worked out for the copy's final client. It is applied only when
            // ResetPricingTypeOnQuoteCopy is on and the type differs, and then any pricing profile
            // is dropped and the preferences XML is regenerated to match.
            MarkupTypes markupType = PricingHelper.GetNewQuoteMarkupType(copyQuote.ClientID, appObject);

            if (appObject.AppConfig.ResetPricingTypeOnQuoteCopy && copyQuote.MarkupType != markupType)
            {
                copyQuote.SetMarkupType(markupType);
                if (copyQuote.PricingProfile != null)
                {
                    copyQuote.PricingProfile = null;
                    QuotePreferencesHelper.RegenerateQuotePreferencesXml(copyQuote);
                }
            }

            if (copyCancelledLines)
            {
                originalQuote.CloneDeletedLines(copyQuote, false);
            }

            // Promotional customer prices are reloaded only when the copy now belongs to a
            // different client.
            if (appObject.AppConfig.ShowPromotionalCustomerPricing && originalQuote != null && copyQuote.ClientID != originalQuote.ClientID)
            {
                copyQuote.CustomerPriceItems = appObject.DataAccess.GetQuoteCustomerPriceItems(copyQuote.ClientID, copyQuote.QuotationID);
            }

            // Stamps the copy with the current user and machine.
            PersonalInfoTag pit;
            pit.gUserID = appObject.User.UserID;
            pit.gMachineID = appObject.User.MachineID;
            copyQuote.PIT = pit;
            // A client change or vendor mode clears the header XML and PO number and sets
            // DateRequested to today. The install master is also removed when installation lines
            // are enabled and GetClientInstallation returns 0 for the new client.
            if (copyQuote.ClientID != originalQuote.ClientID || appObject.VendorMode)
            {
                copyQuote.QuoteHeader.QuoteHeaderXML = null;
                copyQuote.PONumber = "";
                copyQuote.DateRequested = DateTime.Today;
                if (appObject.AppConfig.InstallationLinesEnabled && appObject.DataAccess.GetClientInstallation(copyQuote.ClientID) == 0)
                {
                    copyQuote.RemoveInstallLIM();
                }
            }

            // The first argument is true when the client changed; the final true differs from the
            // alternate path, which passes false.
            copyQuote.ResetFieldsForCopy(
                copyQuote.ClientID != originalQuote.ClientID,
                appObject.AppConfig.ResetShipDateOnCopyOrAlternate,
                appObject.AppConfig.QuoteFieldsToResetOnCopy,
                appObject.AppConfig.ResetDateRequestedOnCopyOrAlternate,
                true);

            // Special-order prices are set to no costing only when vendor-independent pricing
            // changes are AllowAll.
            bool setSpecialOrderPricesToNoCosting = appObject.AppConfig.AllowVendorIndependentPricingChanges == AllowVendorIndependentPricingChanges.AllowAll;

            copyQuote.ResetLIMFieldsForCopy(
                removeSpecialOrderApproval,
                appObject.AppConfig.PKSetsSpecialOrderPrice,
                setSpecialOrderPricesToNoCosting,
                resetSpecialOrderBOM);

            // Shipping branch and disclaimer are carried over only when the client is unchanged,
            // since they belong to that client.
            if (copyQuote.ClientID == originalQuote.ClientID)
            {
                copyQuote.ShippingBranchID = originalQuote.ShippingBranchID;
                copyQuote.ClientDisclaimerID = originalQuote.ClientDisclaimerID;
            }

            // Unless CopyDepositsOnQuoteCopy is set, the copy starts with an empty payment list
            // rather than whatever SmartClone left.
            if (appObject.AppConfig.CopyDepositsOnQuoteCopy)
            {
                copyQuote.QuotePayments = originalQuote.QuotePayments.Clone();
            }
            else
            {
                copyQuote.QuotePayments = new QuotePaymentList();
            }

            // Updates the price book from the original's price book and the copy's client.
            PricingHelper.UpdatePriceBookForQuote(copyQuote, appObject, programmingPoints, originalQuote.PriceBook, copyQuote.ClientID);
        }

        /// <summary>
        /// Masters are collected first and deleted afterwards, because deleting inside the first
        /// loop would change the list being enumerated.
        /// </summary>
        private static void RemoveUnneededLines(clsQuotation quote)
        {
            List<clsLineItemMaster> linesToRemove = new List<clsLineItemMaster>();

            foreach (clsLineItemMaster lineItemMaster in (ArrayList)quote.LineItemMasters)
            {
                if (HasDeletedOrCanceledLine(quote, lineItemMaster))
                {
                    linesToRemove.Add(lineItemMaster);
                }
            }

            foreach (clsLineItemMaster lineItemMaster in linesToRemove)
            {
                quote.DeleteLineItemMaster(lineItemMaster);
            }
        }

        /// <summary>
        /// True when the master itself is Deleted, or when any line is deleted, cancelled, or has a
        /// zero PO order quantity under either rule below. For example, on a quote that
        /// StartedAsPO, a labor line with Quantity 5 and PO OrderQty 0 is not flagged, while a
        /// normal line with the same values is.
        /// </summary>
        public static bool HasDeletedOrCanceledLine(clsQuotation quote, clsLineItemMaster lineItemMaster)
        {
            bool foundDeletedOrCanceled = lineItemMaster.Deleted;
            foreach (clsLineItem lineItem in lineItemMaster.LineItems)
            {
                // By && precedence, the first PO rule needs line quantity 0 and PO order quantity
                // 0. The second needs a StartedAsPO quote, a line whose purchase quantity is not
                // always zero, and PO order quantity 0.
                if (lineItem.Deleted || lineItem.Canceled == CanceledStatus.True ||
                    ((lineItem.Quantity == 0) && (lineItem.POLineItem != null) && (lineItem.POLineItem.OrderQty == 0)
                     || (quote.StartedAsPO && !PurchaseQuantityAlwaysZero(lineItem) && (lineItem.POLineItem != null) && (lineItem.POLineItem.OrderQty == 0))))
                {
                    foundDeletedOrCanceled = true;
                    break;
                }
            }

            return foundDeletedOrCanceled;
        }

        /// <summary>
        /// Labor, markup-added and discount configurator types, and lines numbered -1, count as
        /// always having a zero purchase quantity.
        /// </summary>
        public static bool PurchaseQuantityAlwaysZero(clsLineItem lineItem)
        {
            ConfiguratorTypes cfgType = lineItem.ConfiguratorType;

            return cfgType == ConfiguratorTypes.CONFIGURATOR_TYPE_LABOR
                   || cfgType == ConfiguratorTypes.CONFIGURATOR_TYPE_MARKUP_ADDED
                   || cfgType == ConfiguratorTypes.CONFIGURATOR_TYPE_DISCOUNT
                   || lineItem.Number == -1;
        }

        /// <summary>
        /// Masters are renumbered and their copy fields reset again before UpdateQuotePricing, and
        /// setup charges are calculated only after that repricing. The result is whatever the
        /// AfterQuoteCopy programming point returns.
        /// </summary>
        public static bool ProcessCopyAfterUpdateLines(
            clsQuotation originalQuote,
            clsQuotation copyQuote,
            clsApplicationObject appObject,
            AProgrammingPoints programmingPoints,
            AExtraPricing? extraPricing,
            float customerDiscount,
            bool removeSpecialOrderApproval,
            bool resetSpecialOrderBOM,
            bool keptOverriddenPrices)
        {
            copyQuote.ResetLineItemMasterNumber();

            bool setSpecialOrderPricesToNoCosting = appObject.AppConfig.AllowVendorIndependentPricingChanges == AllowVendorIndependentPricingChanges.AllowAll;

            copyQuote.ResetLIMFieldsForCopy(
                    removeSpecialOrderApproval,
                    appObject.AppConfig.PKSetsSpecialOrderPrice,
                    setSpecialOrderPricesToNoCosting,
                    resetSpecialOrderBOM);

            PricingHelper.UpdateQuotePricing(copyQuote, customerDiscount, appObject, programmingPoints);

            CopyExtraPricingData(copyQuote, appObject, programmingPoints, extraPricing, customerDiscount);

            return programmingPoints.AfterQuoteCopy(new AfterQuoteCopyOrAlternateInfo(
                                                        appObject,
                                                        originalQuote,
                                                        copyQuote,
                                                        keptOverriddenPrices));
        }

        /// <summary>
        /// extraPricing is optional and only gets its QuoteCopy hook when present, while setup
        /// charges are always recalculated from customerDiscount.
        /// </summary>
        [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "Method is publi, cannot be changed")]
        public static void CopyExtraPricingData(clsQuotation copyQuote, clsApplicationObject appObject, AProgrammingPoints programmingPoints, AExtraPricing? extraPricing, float customerDiscount)
        {
            if (extraPricing != null)
            {
                extraPricing.QuoteCopy(copyQuote);
            }

            QuoteBasedPricing.CalculateSetupCharges(copyQuote, customerDiscount, appObject, programmingPoints);
        }

        /// <summary>
        /// Each adjustment master is followed through a chain of IDs: first to the source option
        /// master with the same SourceLineItemMaster, then to that master's source template master,
        /// then to the copied template master whose OriginalLineItemMasterID matches. The master is
        /// then repointed at that copied master. Any link missing in the chain leaves the master's
        /// reference unchanged.
        /// </summary>
        public static ContractAdjustmentInfo CopyContractTemplate(
            clsQuotation sourceQuoteTemplate,
            clsQuotation copyQuoteTemplate,
            clsQuotation sourceQuoteOption,
            clsQuotation copyQuoteOption,
            clsApplicationObject appObject,
            AProgrammingPoints programmingPoints)
        {
            // Match the new adjustment lineitemmasters with original ones.
            copyQuoteOption.QuotationName = sourceQuoteOption.QuotationName;
            copyQuoteOption.ProjectName = copyQuoteTemplate.ProjectName;
            copyQuoteOption.ClientID = copyQuoteTemplate.ClientID;

            // Map the line item masters together
            foreach (clsLineItemMaster masterAdjustment in (ArrayList)copyQuoteOption.LineItemMasters)
            {
                // Only contract adjustment masters are remapped; other masters in the option keep
                // their references.
                if (masterAdjustment.ContractAdjustment)
                {
                    // Find the master and the original adjustment IDs.
                    clsLineItemMaster sourceMaster = null;
                    clsLineItemMaster copiedMaster = null;

                    clsLineItemMaster sourceAdjustment = null;
                    foreach (clsLineItemMaster liMaster in (ArrayList)sourceQuoteOption.LineItemMasters)
                    {
                        Guid guid = liMaster.SourceLineItemMaster;
                        if (guid.Equals(masterAdjustment.SourceLineItemMaster))
                        {
                            sourceAdjustment = liMaster;
                            break;
                        }
                    }

                    // The template lookup needs the adjustment from the source option, because
                    // that adjustment's SourceLineItemMaster points into the source template.
                    if (sourceAdjustment != null)
                    {
                        sourceMaster = sourceQuoteTemplate.GetLineItemMaster(sourceAdjustment.SourceLineItemMaster);
                    }

                    if (sourceMaster != null)
                    {
                        foreach (clsLineItemMaster copyAdjustment in (ArrayList)copyQuoteTemplate.LineItemMasters)
                        {
                            Guid guid = copyAdjustment.OriginalLineItemMasterID;
                            if (guid.Equals(sourceMaster.LineItemMasterID))
                            {
                                copiedMaster = copyAdjustment;
                                break;
                            }
                        }
                    }

                    // The line items are remapped by the same chain, but only under a master that
                    // was matched, so sourceAdjustment and sourceMaster are known to be set inside
                    // this block.
                    if (copiedMaster != null)
                    {
                        masterAdjustment.SourceLineItemMaster = copiedMaster.LineItemMasterID;

                        foreach (clsLineItem liAdjustment in masterAdjustment.LineItems)
                        {
                            clsLineItem sourceLI = null;
                            clsLineItem sourceAdjLI = null;
                            clsLineItem copiedLI = null;
                            foreach (clsLineItem liAdj in sourceAdjustment.LineItems)
                            {
                                Guid guid = liAdj.SourceLineItem;
                                if (guid.Equals(liAdjustment.SourceLineItem))
                                {
                                    sourceAdjLI = liAdj;
                                    break;
                                }
                            }

                            if (sourceAdjLI != null)
                            {
                                sourceLI = sourceMaster.GetLineItem(sourceAdjLI.SourceLineItem);
                            }

                            if (sourceLI != null)
                            {
                                // The copied line is found by its OriginalLineItemID, which must
                                // equal the ID of the source template line.
                                foreach (clsLineItem li in copiedMaster)
                                {
                                    Guid guid = li.OriginalLineItemID;
                                    if (guid.Equals(sourceLI.LineItemID))
                                    {
                                        copiedLI = li;
                                        break;
                                    }
                                }
                            }

                            if (copiedLI != null)
                            {
                                liAdjustment.SourceLineItem = copiedLI.LineItemID;
                            }
                        }
                    }
                }
            }

            // The returned info uses the copied template as the quote to adjust and the option as
            // its child, with a line selection that may save with no rows and is not read-only
            // when ordered.
            copyQuoteOption.Status = QuoteStatus.ContractAdjustment;

            return new ContractAdjustmentInfo(appObject)
            {
                QuoteToAdjust = copyQuoteTemplate,
                ChildQuote = copyQuoteOption,
                LISelectSetup = { SaveWithNoRows = true, ReadOnlyIfOrdered = false }
            };
        }
    }
}
