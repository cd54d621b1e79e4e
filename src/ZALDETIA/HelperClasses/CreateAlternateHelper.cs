/*
 * Builds an alternate quote from an existing one and decides whether that is allowed.
 * AlternateCanBeCreatedReactive returns the first blocking message or null. CloneQuoteForAlternate
 * clones the quote together with its deleted lines, resets copy fields, sets a length-limited
 * name, keeps only the selected masters through DeleteLinesNotCopied, and can add a parent
 * relationship and sequential item IDs. CreateAlternateOptionsBase carries the caller's comment,
 * name and master selection; a null selection is replaced in place by the default one.
 */
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.HelperClasses.Resources;
using ZALDETIA.ParadigmPlus.ExtraPricing;
using ZALDETIA.ParadigmPlus.ProgrammingPoints;
using System;
using System.Collections;
using System.Collections.Generic;

namespace ZALDETIA.HelperClasses
{
    public static class CreateAlternateStatic
    {
        public static clsQuotation CloneQuoteForAlternate(
            clsApplicationObject appObject,
            clsQuotation originalQuote,
            CreateAlternateOptionsBase settings,
            bool removeSpecialOrderApproval,
            bool resetSpecialOrderBOM,
            AProgrammingPoints programmingPoints)
        {
            // When IntegrateUpdateLineItemsIntoAlternateOptionChanges is off, this value is true
            // and goes into SmartClone's sixth argument.
            bool isSmartCloneShallow = !appObject.AppConfig.IntegrateUpdateLineItemsIntoAlternateOptionChanges;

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

            clsQuotation quote = originalQuote.SmartClone(
                true,
                false,
                null,
                null,
                true,
                isSmartCloneShallow,
                true,
                true);

            // Deleted lines are cloned as well, so that DeleteLinesNotCopied can bring back any of
            // them that the selection keeps.
            originalQuote.CloneDeletedLines(quote, true);

            quote.NextItemID = originalQuote.NextItemID;

            PersonalInfoTag pit;
            pit.gUserID = appObject.User.UserID;
            pit.gMachineID = appObject.User.MachineID;
            quote.PIT = pit;

            // The final false differs from the copy path, which passes true.
            quote.ResetFieldsForCopy(
                quote.ClientID != originalQuote.ClientID,
                appObject.AppConfig.ResetShipDateOnCopyOrAlternate,
                appObject.AppConfig.QuoteFieldsToResetOnCopy,
                appObject.AppConfig.ResetDateRequestedOnCopyOrAlternate,
                false);

            // With CopyDepositsOnCreateAlternate off, the payments are left as SmartClone produced
            // them; unlike the copy path, no empty list is assigned here.
            if (appObject.AppConfig.CopyDepositsOnCreateAlternate)
            {
                quote.QuotePayments = originalQuote.QuotePayments.Clone();
            }

            bool setSpecialOrderPricesToNoCosting = appObject.AppConfig.AllowVendorIndependentPricingChanges == AllowVendorIndependentPricingChanges.AllowAll;

            quote.ResetLIMFieldsForCopy(
                removeSpecialOrderApproval,
                appObject.AppConfig.PKSetsSpecialOrderPrice,
                setSpecialOrderPricesToNoCosting,
                resetSpecialOrderBOM);

            quote.ShippingBranchID = originalQuote.ShippingBranchID;
            quote.IsAlternateQuote = true;

            // We use the quotation name from the settings if not null.
            // If it is null then we determine the default name
            string quotationName = settings.QuotationName ?? GetDefaultQuotationName(appObject, originalQuote);

            // The name is cut to the limit. For example, with a limit of 50, a 6-character prefix
            // plus a 48-character original name gives 54 characters, which become the first 50.
            int maxQuotationNameLength = GetQuotationNameMaxLength(appObject);
            if(quotationName.Length > maxQuotationNameLength)
            {
                quotationName = quotationName.Substring(0, maxQuotationNameLength);
            }

            quote.QuotationName = quotationName;

            DeleteLinesNotCopied(appObject, originalQuote, quote, settings);

            // A null comment becomes empty and is cut to 250 characters before the parent-child
            // relationship is created.
            if (appObject.AppConfig.ShowAlternateQuotesAsChildren)
            {
                string comment = settings.Comment;
                if (comment == null)
                {
                    comment = string.Empty;
                }

                if (comment.Length > CreateAlternateOptionsBase.MAX_COMMENT_LENGTH)
                {
                    comment = comment.Substring(0, CreateAlternateOptionsBase.MAX_COMMENT_LENGTH);
                }

                QuoteHelper.CreateQuoteRelationship(originalQuote, quote, comment);
            }

            // ItemIDs are renumbered 1, 2, 3 and so on in list order, after unselected masters
            // have been removed.
            if (appObject.AppConfig.UseAlternativeItemID)
            {
                int i = 1;
                foreach (clsLineItemMaster l in (ArrayList)quote.LineItemMasters)
                {
                    l.ItemID = i;
                    i++;
                }
            }

            quote.LoadDate = originalQuote.LoadDate;
            quote.CompletionDate = originalQuote.CompletionDate;

            PricingHelper.UpdatePriceBookForQuote(quote, appObject, programmingPoints, originalQuote.PriceBook, quote.ClientID);

            return quote;
        }

        /// <summary>
        /// Unlike the copy check, any contract adjustment master blocks here regardless of the
        /// quote's child type, and the return check runs before the line checks.
        /// </summary>
        public static string? AlternateCanBeCreatedReactive(clsQuotation sourceQuote, clsApplicationObject appObject, bool useLatestPK)
        {
            if (sourceQuote.ChildType == ChildQuoteTypes.Return || sourceQuote.ContainsReturns)
            {
                return Strings.CannotCopyAReturnQuote;
            }

            bool hasCustomLineItemPerm = appObject.User.ValidateSecurity("CustomLineItem");

            foreach (clsLineItemMaster lim in (ArrayList)sourceQuote.LineItemMasters)
            {
                if (lim.ContractAdjustment)
                {
                    return Strings.YouCanNotCreateAnAlternateOfAContractAdjustmentOrContractAdjustedQuote;
                }
                else if (!CopyLineHelper.IHavePermissionToUsePK(lim, useLatestPK, appObject))
                {
                    return string.Format(Strings.CopyQuoteLinePermissionMessage, lim.NumberForDisplay.ToString());
                }
                else
                {
                    foreach (clsLineItem li in lim.LineItems)
                    {
                        if (li.ConfiguratorType == ConfiguratorTypes.CONFIGURATOR_TYPE_NORMAL && !hasCustomLineItemPerm)
                        {
                            return string.Format(Strings.CopyQuoteLinePermissionMessage, lim.NumberForDisplay.ToString());
                        }
                    }
                }
            }

            // A maximum of -1 or lower disables the limit. The message joins the quote's actual
            // master count between two resource strings.
            if (appObject.AppConfig.MaximumLineItemMastersPerQuote > -1 && !appObject.User.ValidateSecurity("OverrideLineItemMasterMaximum")
                && sourceQuote.LineItemMasterCount() > appObject.AppConfig.MaximumLineItemMastersPerQuote)
            {
                return Strings.ThisQuoteHas + sourceQuote.LineItemMasterCount() + Strings.LineItemMastersAndAnAlternateCannotBeCreatedDeleteSomeLineItemMastersFromTheQuoteAndTryAgain;
            }

            return null;
        }

        /// <summary>
        /// Selected masters are brought back from the pending-delete list, unselected ones are
        /// deleted, Deleted flags on what remains are cleared, and masters are renumbered. For
        /// example, with A, B (deleted) and C and a selection of {A, B}: B is restored, C is
        /// deleted, and B's flags are cleared.
        /// </summary>
        private static void DeleteLinesNotCopied(
            clsApplicationObject appObject,
            clsQuotation originalQuote,
            clsQuotation alternateQuote,
            CreateAlternateOptionsBase settings)
        {
            if (settings.LineItemMastersToCopy == null)
            {
                settings.LineItemMastersToCopy = GetLinesToCopyByDefault(appObject, originalQuote);
            }

            // Selection IDs are matched against OriginalLineItemMasterID, so they must be IDs of
            // the original quote's masters. The loops below use ToArray because they change the
            // lists they walk over.
            HashSet<Guid> linesToKeep = new HashSet<Guid>(settings.LineItemMastersToCopy);

            // Loop throught the lines that will be deleted because they were deleted when cloned
            foreach (clsLineItemMaster lim in alternateQuote.LineItemMasterListToDelete.ToArray())
            {
                if (linesToKeep.Contains(lim.OriginalLineItemMasterID))
                {
                    alternateQuote.AddLineItemMaster(lim);
                    alternateQuote.LineItemMasterListToDelete.Remove(lim);
                }
            }

            // We don't want to delete the lines that will be copied
            foreach (clsLineItemMaster lim in alternateQuote.LineItemMasters.ToArray())
            {
                if (!linesToKeep.Contains(lim.OriginalLineItemMasterID))
                {
                    alternateQuote.DeleteLineItemMaster(lim);
                }
            }

            // Set the Deleted value of the lines to false
            foreach (clsLineItemMaster lim in (ArrayList)alternateQuote.LineItemMasters)
            {
                foreach (clsLineItem li in lim)
                {
                    li.Deleted = false;
                }
                lim.Deleted = false;
            }

            alternateQuote.ResetLineItemMasterNumber();
        }

        /// <summary>
        /// By default, the selection is every master of the original that HasDeletedOrCanceledLine
        /// does not flag.
        /// </summary>
        private static Guid[] GetLinesToCopyByDefault(clsApplicationObject appObject, clsQuotation quote)
        {
            List<Guid> linesToKeep = new List<Guid>();

            foreach (clsLineItemMaster lim in (ArrayList)quote.LineItemMasters)
            {
                if (!CopyQuoteHelper.HasDeletedOrCanceledLine(quote, lim))
                {
                    linesToKeep.Add(lim.LineItemMasterID);
                }
            }

            return linesToKeep.ToArray();
        }

        /// <summary>
        /// The configured length is used only when it is between 1 and 49. For example, 0 or 80
        /// gives 50, while 30 gives 30.
        /// </summary>
        public static int GetQuotationNameMaxLength(clsApplicationObject appObject)
        {
            if (appObject.AppConfig.QuoteNameMaxLength > 0 && appObject.AppConfig.QuoteNameMaxLength < CreateAlternateOptionsBase.MAX_QUOTATIONNAME_LENGTH)
                return appObject.AppConfig.QuoteNameMaxLength;
            return  CreateAlternateOptionsBase.MAX_QUOTATIONNAME_LENGTH;
        }

        public static string GetDefaultQuotationName(clsApplicationObject appObject, clsQuotation originalQuote)
        {
            return appObject.AppConfig.AlternateQuoteNamePrePend + originalQuote.QuotationName;
        }

        /// <summary>
        /// True only when the copy-lines checkbox is shown and removal of cancelled and deleted
        /// lines for alternates is off.
        /// </summary>
        public static bool AllowDeletedOrCanceledLinesOnAlternates(clsApplicationObject appObject)
        {
            return appObject.AppConfig.DisplayCopyLinesCheckBox && !appObject.AppConfig.RemoveCanceledAndDeletedLinesForCreateAlternate;
        }
    }

    /// <summary>
    /// A null QuotationName means the prefixed original name and a null Comment becomes empty. A
    /// null LineItemMastersToCopy is replaced by the default selection during cloning, so the
    /// caller's object changes.
    /// </summary>
    public class CreateAlternateOptionsBase
    {
        public const int MAX_COMMENT_LENGTH = 250;
        public const int MAX_QUOTATIONNAME_LENGTH = 50;

        public string Comment { get; set; }

        public string QuotationName { get; set; }

        public Guid[]? LineItemMastersToCopy { get; set; }
    }
}
