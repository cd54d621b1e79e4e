namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>
    /// The hooks of the quote helpers (copy, alternate, pricing, global changes, service orders,
    /// cancel). Each default lets the program go on unchanged.
    /// </summary>
    public abstract partial class AProgrammingPoints
    {
        /// <summary>Asks the user to confirm canceling the quote's lines and cancels them.</summary>
        public virtual bool CancelOrder(QuoteCancellationInputParams quoteCancelParams)
        {
            return ProgrammingPointHelperClasses.ProcessQuoteCancelledStatusChange(quoteCancelParams);
        }

        /// <summary>Asks the user to confirm uncanceling the quote's lines and uncancels them.</summary>
        public virtual bool UncancelOrder(QuoteUncancellationInputParams quoteUncancelParams)
        {
            return ProgrammingPointHelperClasses.ProcessQuoteUncancelledStatusChange(quoteUncancelParams);
        }
    

        #region Pricing, copies, global changes, setup charges, service orders, workflows
        public virtual bool BeforeUpdateMargin(BeforeUpdateMarginParameters Param)
        {
            return true;
        }

        public virtual bool AfterUpdateMargin(AfterUpdateMarginParameters Param)
        {
            return true;
        }

        /// <summary>True when the brand has tiered promotions; none by default.</summary>
        public virtual bool DoesTieredPricingExistForBrand(DoesTieredPricingExistForBrandParameters Param)
        {
            return false;
        }

        /// <summary>True when a best tiered promotion was put in Param.Results; none by default.</summary>
        public virtual bool GetBestTieredPromotion(GetBestTieredPromotionParameters Param)
        {
            return false;
        }

        /// <summary>The date the client's discounts are read for: today by default.</summary>
        public virtual System.DateTime GetDiscountEffectiveDate(GetDiscountEffectiveDateParams Param)
        {
            return System.DateTime.Today;
        }

        /// <summary>The date the price book is chosen for: today by default.</summary>
        public virtual System.DateTime GetPriceBookEffectiveDate(GetPriceBookEffectiveDateParams Param)
        {
            return System.DateTime.Today;
        }

        /// <summary>True to add the current price change to the update summary (with the texts the hook set); none by default.</summary>
        public virtual bool UpdateLineItemsPricingChangeOverrideCurrentRecord(UpdateLineItemsPricingChangeOverrideParameters Param)
        {
            return false;
        }

        /// <summary>True to add a further price change to the update summary; none by default.</summary>
        public virtual bool UpdateLineItemsPricingChangeOverride(UpdateLineItemsPricingChangeOverrideParameters Param)
        {
            return false;
        }

        public virtual bool AfterQuoteCopy(AfterQuoteCopyOrAlternateInfo Param)
        {
            return true;
        }

        public virtual bool AfterCreateAlternate(AfterQuoteCopyOrAlternateInfo Param)
        {
            return true;
        }

        public virtual void AfterNewSetupCharge(AfterSetupChargeParams Param)
        {
        }

        public virtual void AfterEditSetupCharge(AfterSetupChargeParams Param)
        {
        }

        public virtual void AfterSetupChargesCalculated(AfterSetupChargesCalculatedInfo Param)
        {
        }

        public virtual void AfterGetCandidateLinesForGlobalChanges(AfterGetCandidateLinesForGlobalChangesParameters Param)
        {
        }

        public virtual bool AfterGlobalChangesBeforeRefresh(GlobalChangesInfo Param)
        {
            return true;
        }

        public virtual void AfterApplyGlobalChangesToLIM(GlobalChangesInfo Param)
        {
        }

        /// <summary>False skips the series change of the line.</summary>
        public virtual bool BeforeApplyGlobalChangeSeriesToLIM(AfterGlobalSeriesChangesInfo Param)
        {
            return true;
        }

        public virtual void AfterApplyGlobalChangeSeriesToLIM(AfterGlobalSeriesChangesInfo Param)
        {
        }

        /// <summary>True when the hook replaced Param.Message; the message stays by default.</summary>
        public virtual bool OverrideProductGroupFailMessage(OverrideProductGroupFailMessageParamInfo Param)
        {
            return false;
        }

        public virtual bool BeforeServiceOrderOpen(CreateServiceOrderInfo Param)
        {
            return true;
        }

        public virtual bool BeforeServiceOrderSave(CreateServiceOrderInfo Param)
        {
            return true;
        }

        /// <summary>Called after a service order (child quote) is saved; nothing by default.</summary>
        public virtual void AfterServiceOrderSave(CreateServiceOrderInfo Param)
        {
        }

        public virtual bool BeforeTemplateOptionSave(ContractAdjustmentInfo Param)
        {
            return true;
        }

        /// <summary>The number of the next child quote of the parent; none by default (the caller leaves it empty).</summary>
        public virtual string GetNextChildQuoteNumber(ZALDETIA.ApplicationObject.clsApplicationObject AppObject, System.Guid ParentQuoteID)
        {
            return string.Empty;
        }

        /// <summary>True when the hook found the warranty date of the line; none by default.</summary>
        public virtual bool GetWarrantyDate(UpdateLineItemWarrantiesData Param, out System.DateTime WarrantyDate)
        {
            WarrantyDate = System.DateTime.MinValue;
            return false;
        }

        public virtual bool UpdateAllLineItemWarranties(UpdateLineItemWarrantiesData Param)
        {
            return true;
        }

        public virtual bool UpdateLineItemWarranties(UpdateLineItemWarrantiesData Param)
        {
            return true;
        }

        /// <summary>The customer's own workflow for the quote (Success set when found); none by default.</summary>
        public virtual FindWorkflowResults FindWorkflow(FindWorkflowParams Param)
        {
            return new FindWorkflowResults();
        }

        /// <summary>Whether the customer keeps a locked line out of an update; not by default.</summary>
        public virtual bool SkipUpdateLockedLine(ZALDETIA.CommonLibrary.Quotation.clsLineItemMaster LineItemMaster, bool Interactive)
        {
            return false;
        }

        /// <summary>
        /// Why the line is left out of an update: a line with a locked line item is left out
        /// when the programming points say so (the reason text is the hook's).
        /// </summary>
        public static SkipUpdateLineReason SkipUpdateLockedLine(ZALDETIA.CommonLibrary.Quotation.clsLineItemMaster LineItemMaster, bool Interactive, AProgrammingPoints ProgrammingPoints, out string Reason)
        {
            Reason = string.Empty;
            bool bLocked = LineItemMaster.LineItems.Exists(li => li.IsLocked);
            if (bLocked && ProgrammingPoints != null && ProgrammingPoints.SkipUpdateLockedLine(LineItemMaster, Interactive))
            {
                return SkipUpdateLineReason.Locked;
            }
            return SkipUpdateLineReason.None;
        }
        #endregion
    }
}
