using System;
using System.Collections.Generic;
using ZALDETIA.ApplicationConfiguration;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.IDataAccess;
using ZALDETIA.ParadigmPlus.WebCommon;
using ZALDETIA.Authenticate;
using ZALDETIA.User;
using AProgrammingPointsResources;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    //this file is for classes/enums that are use in other programming points
    //this may seem disorganized but this will allow us to break up large classes
    //in to smaller classes in order to keep a single file from being huge and
    //difficult to find anything/organize


    public class ProgrammingPointHelperClasses
    {
        /// <summary>
        /// Ensures that user really wants to uncancel quote or order and gets some necessary data
        /// for execution
        /// </summary>
        /// <param name="quoteUncancelParams">quote cancellation info</param>
        /// <returns>'true' if user confirmed decision or false otherwise</returns>
        public static bool ProcessQuoteUncancelledStatusChange(QuoteUncancellationInputParams quoteUncancelParams)
        {
            // The two Process methods below mirror each other. Changes to one usually need the
            // same change in the other.
            var sb = new System.Text.StringBuilder();
            var isFirstLine = false;
            var cancelBoxButtons = System.Windows.Forms.MessageBoxButtons.YesNo;
            var cancelIcon = System.Drawing.SystemIcons.Question;
            var quote = quoteUncancelParams.CancelQuoteInfo.Quote;
            var quoteNumber = quote.QuoteNumber;

            // The blocked-lines message replaces the plain confirmation. The remaining-lines
            // question is asked only when there are lines that can still be uncancelled.
            if (quoteUncancelParams.HasCannotBeUncancelledLines)
            {
                sb.Append(Strings.Quote);
                sb.Append(quoteNumber);
                sb.Append(Strings.ContainsTheFollowingLinesThatCannotBeUncanceled);
                sb.Append(Environment.NewLine);
                sb.Append(Environment.NewLine);

                foreach (var line in quoteUncancelParams.CannotBeUncancelledLines)
                {
                    // isFirstLine is really "has a previous entry". It starts false, so no comma
                    // comes before the first number; lines 1, 2 and 3 give "1,2,3". An empty list
                    // adds nothing.
                    if (isFirstLine)
                        sb.Append(",");
                    else
                        isFirstLine = true;

                    sb.Append(line.NumberForDisplay);
                }

                if (quoteUncancelParams.HasUncancelLines)
                {
                    sb.Append(Environment.NewLine);
                    sb.Append(Environment.NewLine);
                    sb.Append(Strings.DoYouWantToUncancelTheRemainingLines);
                }
                else
                {
                    // No lines are left to uncancel, so the dialog is purely informational. OK can
                    // never equal Yes, so the method stops after the dialog closes.
                    cancelBoxButtons = System.Windows.Forms.MessageBoxButtons.OK;
                    cancelIcon = System.Drawing.SystemIcons.Information;
                }
            }
            else
            {
                // A quote with a FirstOrderDate other than DateTime.MinValue is worded as an
                // order. The cancel path instead uses quote.Status == QuoteStatus.Order.
                sb.Append(Strings.AreYouSureYouWantToUncancel +
                          (quote.FirstOrderDate != DateTime.MinValue ? Strings.Order : Strings.Quote) + " ");
                sb.Append(quoteNumber);
                sb.Append("?");
            }

            var dialogResult = ZALDETIABox.Show(sb.ToString(), Strings.Uncancel, cancelBoxButtons, cancelIcon);
            // Only an explicit Yes continues. With OK-only buttons the result is OK, so the method
            // returns false without touching any line.
            if (dialogResult != System.Windows.Forms.DialogResult.Yes)
                return false;
            
            // The dialog has already returned Yes here, so OK-only (Information) dialogs never
            // reach this point. That case arises when every line is blocked, so no lines are
            // processed and no status changes.
            if (quoteUncancelParams.UncancellableLines.Count > 0)
            {
                List<clsLineItemMaster> refreshLines;
                List<clsLineItemMaster> errLims;
                var success = quoteUncancelParams.CancelQuoteInfo.ProcessLinesFunction(quote.QuotationID,
                                  CanceledStatus.False, quoteUncancelParams.UncancellableLines, out refreshLines,
                                  out errLims);
                if (!success)
                {
                    // The flag and builder are reset so the failure list is built from scratch
                    // with its own comma separation.
                    isFirstLine = false;
                    sb = new System.Text.StringBuilder();
                    sb.Append(Strings.TheFollowingLinesCouldNotBeUncanceled);
                    sb.Append(Environment.NewLine);
                    // errLims is enumerated without a null check, so it must be non-null whenever
                    // ProcessLinesFunction returns false.
                    foreach (var line in errLims)
                    {
                        if (isFirstLine)
                        {
                            sb.Append(",");
                        }
                        else
                        {
                            isFirstLine = true;
                        }
                        sb.Append(line.NumberForDisplay);
                    }
                    ZALDETIABox.Show(sb.ToString(), Strings.Uncancel, System.Windows.Forms.MessageBoxButtons.OK);
                    // A failure clears UncancelEntireQuote, so the caller sees false even though
                    // the user confirmed.
                    quoteUncancelParams.UncancelEntireQuote = false;
                }

                // A partial success still restores the quote. If refreshLines is non-empty, the
                // quote becomes Uncancelled even though some lines failed and false is returned.
                if (refreshLines != null && refreshLines.Count > 0)
                {
                    //The quote needs to be Un-Cancelled if some lines were uncancelled
                    quote.Cancled = CanceledStatus.False;
                }
            }

            // UncancelEntireQuote is returned as supplied unless line processing failed. Lines
            // that were uncancelled stay uncancelled even when this returns false.
            return quoteUncancelParams.UncancelEntireQuote;
        }

        /// <summary>
        /// Ensures that user really wants to cancel quote or order and gets some necessary data
        /// for execution
        /// </summary>
        /// <param name="quoteCancelParams">quote cancellation info</param>
        /// <returns>'true' if user confirmed decision or false otherwise</returns>
        public static bool ProcessQuoteCancelledStatusChange(QuoteCancellationInputParams quoteCancelParams)
        {
            var sb = new System.Text.StringBuilder();
            var isFirstLine = false;
            var cancelBoxButtons = System.Windows.Forms.MessageBoxButtons.YesNo;
            var cancelIcon = System.Drawing.SystemIcons.Question;
            var quote = quoteCancelParams.CancelQuoteInfo.Quote;
            var quoteNumber = quote.QuoteNumber;

            if (quoteCancelParams.HasUncancellableLines)
            {
                sb.Append(Strings.Quote);
                sb.Append(quoteNumber);
                sb.Append(Strings.ContainsTheFollowingLinesThatCannotBeCancelled);
                sb.Append(Environment.NewLine);
                sb.Append(Environment.NewLine);

                foreach (var line in quoteCancelParams.UncancellableLines)
                {
                    // A comma goes before every entry except the first; lines 4 and 7 give "4,7".
                    if (isFirstLine)
                        sb.Append(",");
                    else
                        isFirstLine = true;

                    sb.Append(line.NumberForDisplay);
                }

                if (quoteCancelParams.HasCancellableLines)
                {
                    sb.Append(Environment.NewLine);
                    sb.Append(Environment.NewLine);
                    sb.Append(Strings.DoYouWantToCancelTheRemainingLines);
                }
                else
                {
                    // With nothing cancellable, the user can only acknowledge the message. OK is
                    // never Yes, so the method returns false.
                    cancelBoxButtons = System.Windows.Forms.MessageBoxButtons.OK;
                    cancelIcon = System.Drawing.SystemIcons.Information;
                }
            }
            else
            {
                // The wording follows quote.Status. The uncancel path uses FirstOrderDate instead,
                // so the two can differ for the same quote.
                sb.Append(Strings.AreYouSureYouWantToCancel +
                          (quote.Status == QuoteStatus.Order ? Strings.Order : Strings.Quote) + " ");
                sb.Append(quoteNumber);
                sb.Append("?");
            }

            var dialogResult = ZALDETIABox.Show(sb.ToString(), Strings.Cancel, cancelBoxButtons, cancelIcon);
            if (dialogResult != System.Windows.Forms.DialogResult.Yes)
                return false;

            // The dialog has already returned Yes here. When every line is blocked, the dialog is
            // OK-only and the method has already returned false.
            if (quoteCancelParams.CancellableLines.Count > 0)
            {
                List<clsLineItemMaster> refreshLines;
                List<clsLineItemMaster> errLims;
                var success = quoteCancelParams.CancelQuoteInfo.ProcessLinesFunction(quote.QuotationID,
                                  CanceledStatus.True, quoteCancelParams.CancellableLines, out refreshLines,
                                  out errLims);
                if (!success)
                {
                    isFirstLine = false;
                    sb = new System.Text.StringBuilder();
                    sb.Append(Strings.TheFollowingLinesCouldNotBeCanceled);
                    sb.Append(Environment.NewLine);
                    // errLims must be non-null whenever ProcessLinesFunction reports failure,
                    // because it is enumerated directly.
                    foreach (var line in errLims)
                    {
                        if (isFirstLine)
                        {
                            sb.Append(",");
                        }
                        else
                        {
                            isFirstLine = true;
                        }
                        sb.Append(line.NumberForDisplay);
                    }
                    ZALDETIABox.Show(sb.ToString(), Strings.Cancel, System.Windows.Forms.MessageBoxButtons.OK);
                    // A failure clears CancelEntireQuote, so the quote status below is left
                    // unchanged and false is returned.
                    quoteCancelParams.CancelEntireQuote = false;
                }

                // Lines that were cancelled only ask the caller to refresh the quote. Unlike the
                // uncancel path, the quote's own status is not set here.
                if (refreshLines != null && refreshLines.Count > 0)
                {
                    quoteCancelParams.CancelQuoteInfo.RefreshQuote = true;
                }
            }

            //The quote needs to be cancelled if the entire quote or the remaining lines were cancelled
            if (quoteCancelParams.CancelEntireQuote)
            {
                quote.Cancled = CanceledStatus.True;
            }

            return quoteCancelParams.CancelEntireQuote;
        }
    }

    /// <summary>
    /// parameter object for ProgrammingPointEnum.AfterEditLineItemConfigurator
    /// </summary>
    public class AfterEditLineItemConfiguratorParameters : BaseLineItemMasterProgrammingPointParams
    {
        public AfterEditLineItemConfiguratorParameters( clsApplicationObject appObject, ZALDETIA.CommonLibrary.Quotation.clsQuotation quote, ZALDETIA.CommonLibrary.Quotation.clsLineItemMaster lim)
            : base(appObject, quote, lim)
        {
            
        }
    }

    /// <summary>
    /// parameter object for ProgrammingPointEnum.AfterNewLineItemConfigurator
    /// </summary>
    public class AfterNewLineItemConfiguratorParameters : BaseQuoteProgrammingPointParams
    {
        /// <summary>
        /// the new item master based on the configurator
        /// </summary>
        public CommonLibrary.Quotation.LineItemMasterList NewLIM { get; set; }
        public AfterNewLineItemConfiguratorParameters( clsApplicationObject appObject, CommonLibrary.Quotation.clsQuotation quote)
            : base(appObject, quote)
        {
        }
    }

    /// <summary>
    /// parameter object for ProgrammingPointEnum.FindAutoLoginUser
    /// </summary>
    public class FindAutoLoginUserParameters : BaseProgrammingPointParams
    {

        /// <summary>
        /// Programming point may return the user name to auto login
        /// </summary>
        public string UserName { get; set; }


        /// <summary>
        /// Programming point may return the password to auto login
        /// </summary>
        public string Password {get; set;}


        public FindAutoLoginUserParameters(clsApplicationObject appObject)
            : base(appObject)
        {
            // Empty strings are the defaults, so a programming point that supplies nothing leaves
            // both values empty rather than null.
            UserName = string.Empty;
            Password = string.Empty;
        }
    }


    /// <summary>
    /// parameter object for ProgrammingPointEnum.ValidateGlobalChangesPricing
    /// </summary>
    public class ValidateGlobalChangesPricingParameters
    {
    

        public ValidateGlobalChangesPricingParameters( clsQuotation oQuote, List<IPriceFields> lines, bool isMarkup,
            PriceChanges changes, clsApplicationConfiguration appConfig, IDataAccess.IDataAccess oDA)
        {
            // Every value is stored as given. Only ErrorMessage is writable afterwards, and it is
            // the channel for a validation failure.
            Quote = oQuote;
            LineItems = lines;
            IsMarkup = isMarkup;
            PricingChanges = changes;
            AppConfig = appConfig;
            DataAccess = oDA;
        }

        public clsQuotation Quote { get; private set; }
        public List<IPriceFields> LineItems { get; private set; }
        public bool IsMarkup { get; private set; }

        public PriceChanges PricingChanges { get; private set; }

        public clsApplicationConfiguration AppConfig { get; private set; }

        public IDataAccess.IDataAccess DataAccess { get; private set; }

        public string ErrorMessage { get; set; }
    }


    /// <summary>
    /// parameter object for ProgrammingPointEnum.ValidateCustomPricing
    /// </summary>
    public class ValidateCustomPricingParameters
    {

        public ValidateCustomPricingParameters(clsQuotation quote, IPriceFields line, float markupAmt, float markupPct,
           bool isMarkup, bool isCustomerPrice, clsApplicationConfiguration appConfig, IDataAccess.IDataAccess oDA)
        {
            // Every value is stored as given. Only ErrorMessage is writable afterwards, and it is
            // the channel for a validation failure.
            Quote = quote;
            LineItem = line;
            NewMarkupAmt = markupAmt;
            NewMarkupPct = markupPct;
            IsCustomerPrice = isCustomerPrice;
            IsMarkup = isMarkup;
            AppConfig = appConfig;
            DataAccess = oDA;
        }

        public clsQuotation Quote { get; private set; }
        public IPriceFields LineItem { get; private set; }
        public float NewMarkupAmt { get; private set; }
        public float NewMarkupPct { get; private set; }
        public bool IsCustomerPrice { get; private set; }
        public bool IsMarkup { get; private set; }
        public clsApplicationConfiguration AppConfig { get; private set; }
        public IDataAccess.IDataAccess DataAccess { get; private set; }

        public string ErrorMessage { get; set; }
    }


    /// <summary>
    /// parameter object for ProgrammingPointEnum.ReportFormIntegration
    /// </summary>
    public class ReportFormIntegrationParameters : BaseQuoteProgrammingPointParams
    {

        public ReportFormIntegrationParameters(ZALDETIA.ActiveReports.ActiveReportDocument ReportDocument, clsApplicationObject appObject, CommonLibrary.Quotation.clsQuotation quote)
            : base(appObject, quote)
        {
            this.ReportDocument = ReportDocument;
            // The add-contact message is off unless the programming point turns it on.
            this.DisplayAddContactMessage = false;
        }

        public ZALDETIA.ActiveReports.ActiveReportDocument ReportDocument { get; private set; }
        public string Message { get; set; }
        public bool DisplayAddContactMessage { get; set; }
    }

    /// <summary>
    /// parameter object for ProgrammingPointEnum.AfterSKUSelection
    /// </summary>
    public class AfterSKUSelectionParameters : BaseProgrammingPointParams
    {
        public AfterSKUSelectionParameters(string skunumber, ZALDETIA.ApplicationObject.clsApplicationObject appObject, int brandid)
            : base(appObject)
        {
            SKUNumber = skunumber;
            BrandID = brandid;
            // The prices start at zero and Available at false. They stay that way unless the
            // programming point fills them in.
            SellPrice = 0;
            SalePrice = 0;
            Available = false;
        }

        /// <summary>
        /// SKU Number that was selected
        /// </summary>
        public string SKUNumber { get; private set; }

        /// <summary>
        /// Brand ID used to select SKU
        /// </summary>
        public int BrandID { get; private set; }

        /// <summary>
        /// Sell price for that day - to be populated by programming point
        /// </summary>
        public double SellPrice { get; set; }

        /// <summary>
        /// Sale price for that day - to be populated by programming point
        /// </summary>
        public double SalePrice { get; set; }


        /// <summary>
        /// Available quantity for that day - to be populated by programming point
        /// </summary>
        public bool Available { get; set; } 

    
    }

    /// <summary>
    /// parameter object for ProgrammingPointEnum.BeforeUpdateMargin
    /// </summary>
    public class BeforeUpdateMarginResults
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public BeforeUpdateMarginResults()
        {
            // Tiered pricing stays applied unless the programming point opts out by setting this
            // to false.
            this.ApplyTieredPricing = true;
            this.ExtraDataString = string.Empty;
            this.ExtraDataObject = null;
        }

        /// <summary>
        /// Default: True
        /// </summary>
        /// <remarks>Only applicable to calling programming point with Type == BeforeUpdateMarginParametersTypes.BeforeUpdateMargin</remarks>
        public bool ApplyTieredPricing { get; set; }

        /// <summary>
        /// to extend this beast later instead of making new classes...
        /// </summary>
        public string ExtraDataString { get; set; }

        /// <summary>
        /// to extend this beast later instead of making new classes...
        /// </summary>
        public object ExtraDataObject { get; set; }
    }

    /// <summary>
    /// parameter object for ProgrammingPointEnum.BeforeUpdateMargin
    /// </summary>
    public class BeforeUpdateMarginParameters : BaseLineItemProgrammingPointParams
    {
        public BeforeUpdateMarginParameters(
            BeforeUpdateMarginParametersTypes type,
            CommonLibrary.Quotation.clsQuotation quote, CommonLibrary.Quotation.clsLineItemMaster lim, CommonLibrary.Quotation.clsLineItem li, clsApplicationObject appobject,
            bool promotionsModified, bool usingTieredPromotion)
            : base(appobject, quote, lim, li)
        {
            this.Type = type;
            this.PromotionsModified = promotionsModified;
            // Results is created here so that a programming point can always write to it without a
            // null check.
            this.Results = new BeforeUpdateMarginResults();
            this.UsingTieredPromotion = usingTieredPromotion;
        }

        /// <param name="promotionsModified">
        /// We won't have this information sometimes, give us false if you don't have it!
        /// </param>
        public BeforeUpdateMarginParameters(
            BeforeUpdateMarginParametersTypes type,
            CommonLibrary.Quotation.clsQuotation quote, CommonLibrary.Quotation.clsLineItemMaster lim, CommonLibrary.Quotation.clsLineItem li, clsApplicationObject appobject,
            bool promotionsModified)
            : this(type, quote, lim, li, appobject, promotionsModified, false)
        {
        }

        public BeforeUpdateMarginParameters(
            BeforeUpdateMarginParametersTypes type,
            CommonLibrary.Quotation.clsQuotation quote, CommonLibrary.Quotation.clsLineItemMaster lim, CommonLibrary.Quotation.clsLineItem li, clsApplicationObject appobject)
            : this(type, quote, lim, li, appobject, false)
        {
        }

        public BeforeUpdateMarginParametersTypes Type { get; private set; }
    
     
        /// <summary>
        /// We won't have this information sometimes, it will be false if you don't have it!
        /// </summary>
        public bool PromotionsModified { get; private set; }

        /// <summary>
        /// Reference of the BeforeUpdateMarginResults
        /// </summary>
        public BeforeUpdateMarginResults Results { get; set; }

        /// <summary>
        /// Is a Tiered Promotion currently being used?
        /// </summary>
        public bool UsingTieredPromotion { get; set; }
    }

    /// <summary>
    /// parameter object for ProgrammingPointEnum.AfterUpdateMargin
    /// </summary>
    public class AfterUpdateMarginParameters : BaseLineItemProgrammingPointParams
    {
        public AfterUpdateMarginParameters(
            AfterUpdateMarginParametersTypes type,
            CommonLibrary.Quotation.clsQuotation quote, CommonLibrary.Quotation.clsLineItemMaster lim, CommonLibrary.Quotation.clsLineItem li, clsApplicationObject appobject,
            bool usingTieredPromotion)
            : base(appobject, quote, lim, li)
        {
            this.Type = type;
            this.UsingTieredPromotion = usingTieredPromotion;
        }

        public AfterUpdateMarginParameters(
            AfterUpdateMarginParametersTypes type,
            CommonLibrary.Quotation.clsQuotation quote, CommonLibrary.Quotation.clsLineItemMaster lim, CommonLibrary.Quotation.clsLineItem li, clsApplicationObject appobject)
            : this(type, quote, lim, li, appobject, false)
        {
        }

        public AfterUpdateMarginParametersTypes Type { get; private set; }


        /// <summary>
        /// Is the specific Margin applying a tiered promotion
        /// </summary>
        public bool UsingTieredPromotion { get; set; }
    }







    public class DuringCopyLineItemBeforeUpdateParameters : BaseLineItemMasterProgrammingPointParams
    {
        public DuringCopyLineItemBeforeUpdateParameters(CommonLibrary.Quotation.clsLineItemMaster lim,  CommonLibrary.Quotation.clsQuotation quote, clsApplicationObject appObject)
            : base(appObject, quote, lim)
        {
        }
    }

    /// <summary>
    /// parameter object for ProgrammingPointEnum.DuringCopyLineItemBeforeUpdate
    /// </summary>
    public class DuringCopyLineItemBeforeUpdateResults
    {
     
        /// <summary>
        /// indicates if the copy was successful  
        /// </summary>
        public bool IsSuccess {get; set;}

        /// <summary>
        /// Indicates if the price override control can be shown
        /// The control will not be shown if this value is set to true
        /// </summary>
        public bool HidePriceOverrideForm { get; set; }
    }


    public class DuringCopyLIToQuoteBeforeUpdateParameters : BaseLineItemMasterProgrammingPointParams
    {
        public DuringCopyLIToQuoteBeforeUpdateParameters(CommonLibrary.Quotation.clsLineItemMaster lineItemMaster, CommonLibrary.Quotation.clsQuotation quote,
                clsApplicationObject appObject)
            : base(appObject, quote, lineItemMaster)
        {
        }
    }

    /// <summary>
    /// parameter object for ProgrammingPointEnum.DuringCopyQuoteBeforeUpdate
    /// </summary>
    public class DuringCopyQuoteBeforeUpdateParameters : BaseProgrammingPointParams
    {
        public DuringCopyQuoteBeforeUpdateParameters(CommonLibrary.Quotation.clsQuotation quote, CommonLibrary.Quotation.clsQuotation origQuote, clsApplicationObject appObject)
            : base(appObject)
        {
            Quote = quote;
            OriginalQuote = origQuote;
        }

        public CommonLibrary.Quotation.clsQuotation Quote { get; private set; }
        public CommonLibrary.Quotation.clsQuotation OriginalQuote { get; private set; }
    }


    /// <summary>
    /// parameter object for ProgrammingPointEnum.DuringCopyQuoteBeforeUpdate
    /// </summary>
    public class DuringCopyQuoteBeforeUpdateResults
    {

        /// <summary>
        /// indicates if the copy was successful  
        /// </summary>
        public bool IsSuccess { get; set; }

        /// <summary>
        /// Indicates if the price override control can be shown
        /// The control will not be shown if this value is set to true
        /// </summary>
        public bool HidePriceOverrideForm { get; set; }

        /// <summary>
        /// Determines if the latest picture and product information from the Supplier web service is to be used.
        /// The flag is only set in the programming point if the user chooses to use the latest or leave as is. This is not set if the user chooses to cancel the entire deep copy.
        /// </summary>
        public bool? UseLatestPK { get; set; }

        /// <summary>
        /// Skips the update pk prices process when copying quote level. This happens when current pk is invalidated by activation status
        /// </summary>
        public bool SkipUpdatePK { get; set; }
    }

    /// <summary>
    /// parameter object for ProgrammingPointEnum.NewQuoteInfo
    /// </summary>
    public class NewQuoteInfo : BaseProgrammingPointParams
    {
        /// <summary>
        /// This overload leaves SourceQuote and NewQuote null. A programming point must check them
        /// before use.
        /// </summary>
        public NewQuoteInfo(clsApplicationObject appObject)
            : base(appObject)
        {
        }

        public NewQuoteInfo(clsApplicationObject appObject, CommonLibrary.Quotation.clsQuotation originalQuote,
            CommonLibrary.Quotation.clsQuotation newQuote)
            : base(appObject)
        {
            SourceQuote = originalQuote;
            NewQuote = newQuote;
        }

        public CommonLibrary.Quotation.clsQuotation SourceQuote { get; set; }
        public CommonLibrary.Quotation.clsQuotation NewQuote { get; set; }
    }

    /// <summary>
    /// parameter object for ProgrammingPointEnum.ValidateGlobalSeriesChanges,
    /// ProgrammingPointEnum.ValidateGlobalSeriesChangesPerLine
    /// </summary>
    public class AfterGlobalSeriesChangesInfo : BaseQuoteProgrammingPointParams
    {
        public AfterGlobalSeriesChangesInfo(clsApplicationObject appObject, CommonLibrary.Quotation.clsQuotation quote)
            : base(appObject, quote)
        {

        }

        //List of GlobalSeriesItemMaster ID's that were affected by the repricing
        public List<Guid> AffectedItemMasters { get; set; }
        public CommonLibrary.Quotation.clsLineItemMaster AffectedLineItemMaster { get; set; }
        
       
        /// <summary>
        /// Indicates the default or current result of the line item flagged for repricess
        /// </summary>
        public bool CurrentResult{ get; set; }
    }

    /// <summary>
    /// parameter object for ProgrammingPointEnum.UpdateCustomerPriceForConfigurator
    /// </summary>
    public class UpdateCustomerPriceForConfiguratorParameters : BaseQuoteProgrammingPointParams
    {
        public UpdateCustomerPriceForConfiguratorParameters(CommonLibrary.Quotation.clsQuotation quote, clsApplicationObject appObject)
            : base(appObject, quote)
        {
        }

        string m_sMessage;
        public string Message { get { return m_sMessage; } set { m_sMessage = value; } }
        public object CacheForConfiguratorSession { get; set; }
        
    }
    /// <summary>
    /// parameter object for ProgrammingPointEnum.ValidateRequiredProjectAnswersInfo
    /// </summary>
    public class ValidateRequiredProjectAnswersInfo : BaseQuoteProgrammingPointParams
    {
        public ValidateRequiredProjectAnswersInfo(clsApplicationObject appObject, CommonLibrary.Quotation.clsQuotation quote, bool allReqQuestionsAnswered)
            : base(appObject, quote)
        { 
           AllRequiredQuestionsAnswered = allReqQuestionsAnswered;
        }

        //Indicates if all require questions have been answered.
        public bool AllRequiredQuestionsAnswered { get; set; }

    }

    /// <summary>
    /// parameter object for ProgrammingPointEnum.DragDropContactInfo
    /// </summary>
    public class DragDropContactInfo : BaseQuoteProgrammingPointParams
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public DragDropContactInfo(clsApplicationObject appObject, CommonLibrary.Quotation.clsQuotation quote, ClientsStruct newContact, bool keepJobInfoAndCommentForNewContact)
            : base(appObject, quote)
        {
            this.NewContact = newContact;
            this.KeepJobInfoAndCommentForNewContact = keepJobInfoAndCommentForNewContact;
            // The quote header stays unchanged unless the programming point sets this to true.
            this.UpdateQuoteHeader = false;
        }

        /// <summary>
        /// The selected contact info for which to update to on the current quote.
        /// </summary>
        public ClientsStruct NewContact { get; set; }

        /// <summary>
        /// Indicates whether the contact header field should be updated to the new client.
        /// Default is false.
        /// </summary>
        public bool UpdateQuoteHeader { get; set; }

        /// <summary>
        /// Indicates if we need to keep the jobNameInfo and CommentForContact which is build using quotename and extra contactName fields in VS.Default is false;
        /// The extra contact name fields will be added if there are new job name and comment for contact fields and keepJobInfoAndCommentForNewContact is true; otherwise it will use new contact values.
        /// </summary>
        public bool KeepJobInfoAndCommentForNewContact { get; set; }
    }

    /// <summary>
    /// parameter object for ProgrammingPointEnum.ScheduleOVInfo
    /// </summary>
    public class ScheduleOVInfo : BaseQuoteProgrammingPointParams
    {
        public ScheduleOVInfo(clsApplicationObject appObject, CommonLibrary.Quotation.clsQuotation quote, bool isQuoteDirty)
            : base(appObject, quote)
        {
            IsQuoteDirty = isQuoteDirty;
        }

        /// <summary>
        /// Passed value indicating if the current quote is dirty and a save is required before continuing
        /// Return value is ignored and PP needs to call SaveQuote manually
        /// </summary>
        public bool IsQuoteDirty { get; set; }

        /// <summary>
        /// Return value of message information from OV.
        /// </summary>
        public String ReturnMessage { get; set; }

        /// <summary>
        /// Passed value indicating if forcing a a save is required, ie new OV so a new ScheduleID needs to be written and saved
        /// </summary>
        public bool ForceSave { get; set; }

        /// <summary>
        /// Optional Passed value to use as the label in the button on the OV information message area.
        /// Default is the Strings.VerificationCompleteButton
        /// </summary>
        public String VerificationCompleteLabel { get; set; }

        /// <summary>
        /// Return boolean value indicating if the user returned information from OV
        /// </summary>
        public bool InfoReturnedFromOV { get; set; }

        /// <summary>
        /// Return boolean value indicating if the ContactInfo changed while OV was open.
        /// </summary>
        public bool ContactInfoChanged { get; set; }
    }


    /// <summary>
    /// parameter object for AfterSearchLoaded
    /// </summary>
    public class AlternateQuoteSearchInfo : BaseProgrammingPointParams
    {
        public AlternateQuoteSearchInfo(clsApplicationObject appObject)
            : base(appObject)
        {

        }

        public Guid QuoteId { get; set; }
        public String QuoteNotFoundMessage { get; set; }
        public String QuotationName { get; set; }
        public String CustomerFirstName { get; set; }
        public String MachineName { get; set; }
        public String CustomerQuoteStatus { get; set; }
    }

    public class BeforeSaveAsInfo : BaseQuoteProgrammingPointParams
    {
        public string DesignName;
        public string CustomerNumber;
        public string OrderNumber;

        public BeforeSaveAsInfo(clsQuotation quote, clsApplicationObject appObject) : 
            base(appObject, quote)

        {
        }
    }

    /// <summary>
    /// parameter object for BeforePrintQuote
    /// </summary>
    public class BeforePrintQuoteInfo : BaseQuoteProgrammingPointParams
    {
        public string DesignName;
        public string CustomerNumber;
        public string OrderNumber;
        public string ErrorToDisplay;
        public bool SaveQuote;
        public DirtyStatus QuoteDirtyStatus;

        public BeforePrintQuoteInfo(clsQuotation quote, clsApplicationObject appObject, DirtyStatus oQuoteDirtyStatus)
            : base(appObject, quote)
        {
            // Only the dirty status is set here. SaveQuote starts false and the string fields
            // start null until the programming point fills them in.
            QuoteDirtyStatus = oQuoteDirtyStatus;
        }
    }

    /// <summary>
    /// parameter object for AfterGetOrderStatus and BeforeGetOrderStatus
    /// </summary>
    public class GetOrderStatusInfo : BaseQuoteProgrammingPointParams
    {
        public string OrderNumber;
        public string OrderStatusCode;
        public string OrderStatusDescription;
        public string ErrorDescription;
        public string ErrorCode;
        public bool QuoteIsReadOnly;

        public GetOrderStatusInfo(clsQuotation quote, clsApplicationObject appObject)
            : base(appObject, quote)
        {
        }
    }

    /// <summary>
    /// parameter object for BeforeSendQuote
    /// </summary>
    public class BeforeSendQuoteInfo : BaseQuoteProgrammingPointParams
    {
        public bool SaveQuote;
        public DirtyStatus QuoteDirtyStatus;
        public bool RefreshQuote;

        public BeforeSendQuoteInfo(clsQuotation quote, clsApplicationObject appObject, DirtyStatus quoteDirtyStatus) : 
            base(appObject, quote)
        {
            // SaveQuote and RefreshQuote start false, so they are only set if the programming
            // point asks for them.
            QuoteDirtyStatus = quoteDirtyStatus;
        }
    }
    /// <summary>
    /// Parameter object supplied to the LoginForm programming point AfterLoginForAddLimitedActions
    /// </summary>
    public class AfterLoginForAddLimitedActionsInfo
    {
        /// <summary>
        /// Indicates the user who logged in successfully; supplied in the LoginForm's programming point
        /// </summary>
        public clsUser CurrentUser { get; set; }
        /// <summary>
        /// The mutable list of user actions, to be modified by the programming point
        /// </summary>
        public LimitedActionsList UserActions { get; set; }
        /// <summary>
        /// Indicates whether the form is in silent mode
        /// </summary>
        public bool SilentMode { get; private set; }
        /// <summary>
        /// Indicates the login state present in clsApplicationObject
        /// </summary>
        public LoginState AppLoginState { get; private set; }

        /// <summary>
        /// Constructor of the parameterized class
        /// </summary>
        /// <param name="oUser">The logged in user</param>
        /// <param name="lalUserLimitedActions">User's limited actions list</param>
        /// <param name="bSilentMode">Login form display status</param>
        /// <param name="oLoginState">Login state</param>
        public AfterLoginForAddLimitedActionsInfo(clsUser oUser, LimitedActionsList lalUserLimitedActions, bool bSilentMode, LoginState oLoginState)
        {
            this.CurrentUser = oUser;
            this.UserActions = lalUserLimitedActions;
            this.SilentMode = bSilentMode;
            this.AppLoginState = oLoginState;
        }
    }

    /// <summary>
    /// parameter object for BeforeConfigurableFieldAddedInfo
    /// </summary>
    public class BeforeConfigurableFieldAddedInfo : BaseQuoteProgrammingPointParams
    {
        public BeforeConfigurableFieldAddedInfo(clsApplicationObject appObject, CommonLibrary.Quotation.clsQuotation quote, BaseQuoteHeaderFieldWriteable HeaderField, System.Windows.Forms.Control updatedControl, bool forUpdateOnly )
            : base(appObject, quote)
        {
            NewField = HeaderField;
            UpdatedControl = updatedControl;
            ForUpdateOnly = forUpdateOnly;
        }

        /// <summary>
        /// Contains info about the field being added
        /// </summary>
        public BaseQuoteHeaderFieldWriteable NewField { get; set; }
        /// <summary>
        /// Flag that indicates whether the function will be used in verification update mode
        /// </summary>
        public bool ForUpdateOnly { get; set; }
        /// <summary>
        /// Control for a dynamic field, which is a previously added control that can be reused 
        /// </summary>
        public System.Windows.Forms.Control UpdatedControl { get; set; }
    }

    /// <summary>
    /// parameter object for LineItemControlAllowEdit
    /// </summary>
    public class LineItemControlAllowEditInfo : BaseLineItemProgrammingPointParams
    {
        /// <summary>
        /// Column IDs that indicates what column (for instance qty, list or price ) is being recalculated
        /// </summary>
        public LineItemDisplayColumns DisplayColumnType { get; set; }

        /// <summary>
        /// A column to determine if what value should be displayed (for example, the sell price or cost price). 
        /// </summary>
        public LineItemDisplayPriceTypes DisplayPriceType { get; set; }

        /// <summary>
        /// Original value based on system properties
        /// </summary>
        public bool CurrentValue{ get; private set; }

        public LineItemControlAllowEditInfo(clsApplicationObject appObject, CommonLibrary.Quotation.clsQuotation quote, CommonLibrary.Quotation.clsLineItemMaster lim, CommonLibrary.Quotation.clsLineItem li,
            LineItemDisplayColumns displayColumnType, LineItemDisplayPriceTypes displayPriceType, bool currentValue)
            : base(appObject, quote, lim, li)
        {
            DisplayColumnType = displayColumnType;
            DisplayPriceType = displayPriceType;
            // CurrentValue is the system's own answer and cannot be changed by the programming
            // point.
            CurrentValue = currentValue;
        }
    }

    /// <summary>
    /// Parameters object passed to the "program point" that is triggered before the package is saved to the row stored in the LI object in the Quotation base.
    /// </summary>
    public class SaveToQuotePreferencesParameters : BaseLineItemMasterProgrammingPointParams
    {
        public SaveToQuotePreferencesParameters(clsApplicationObject appObject, CommonLibrary.Quotation.clsQuotation quote, CommonLibrary.Quotation.clsLineItemMaster lineItemMaster) : base(appObject, quote, lineItemMaster) { }
    }

    /// <summary>
    /// parameter object for BeforeCloseQuote
    /// </summary>
    public class BeforeCloseQuoteInfo : BaseQuoteProgrammingPointParams
    {
        /// <summary>
        /// Indicate whether the current quote is dirty and needs to get saved before 
        /// the close quote process proceeds. If it is dirty and needs to get saved, the program point will call the save process
        /// </summary>
        public bool QuoteIsDirty { get; private set; }

        public bool QuoteOpenedLockStatusIsReadonly { get; private set; }

        /// <summary>
        /// Used to communicate to the application whether to proceed with the saving process.
        /// </summary>
        public BeforeCloseQuoteSaveMode SaveMode { get; set; }

        /// <summary>
        /// The number of quotes in CP at the time of closing.
        /// </summary>
        public int NumberOfQuotesOpen { get; private set;}

        /// <summary>
        /// Indicate whether the current quote is marked for queue to reopen upon save of the current quote.
        /// </summary>
        public bool ReopenCurrentQuote { get; private set; }

        /// <summary>
        /// Indicate whether this is save as workflow.
        /// </summary>
        public bool SaveAsWorkflow { get; private set; }

        /// <summary>
        /// C'tor of BeforeCloseQuoteInfo
        /// </summary>
        /// <param name="quote">Quote that we are saving</param>
        /// <param name="appObject">Application object</param>
        /// <param name="quoteIsDirty">Whether quote is dirty status need to save</param>
        /// <param name="quoteOpenedLockStatusIsReadonly">Lock status of quote that we are opening is readonly or not</param>
        /// <param name="numberOfQuotesOpen">Number of quotes in CP at the time of closing.</param>
        public BeforeCloseQuoteInfo(clsApplicationObject appObject, CommonLibrary.Quotation.clsQuotation quote,
                                    bool quoteIsDirty, bool quoteOpenedLockStatusIsReadonly, int numberOfQuotesOpen,
                                    bool bReopenCurrentQuote, bool bSaveAsWorkflow)
            : base(appObject, quote)
        {
            this.QuoteIsDirty = quoteIsDirty;
            // The default is to continue saving. A programming point can change SaveMode to alter
            // the close flow.
            this.SaveMode = BeforeCloseQuoteSaveMode.ContinueSave;
            this.QuoteOpenedLockStatusIsReadonly = quoteOpenedLockStatusIsReadonly;
            this.NumberOfQuotesOpen = numberOfQuotesOpen;
            this.ReopenCurrentQuote = bReopenCurrentQuote;
            this.SaveAsWorkflow = bSaveAsWorkflow;
        }
    }

    /// <summary>
    /// parameter object for CancelCloseQuote
    /// </summary>
    public class CancelCloseQuoteInfo : BaseProgrammingPointParams
    {
        /// <summary>
        /// Guid of the specified quote
        /// </summary>
        public Guid QuoteID { get; private set; }

        /// <summary>
        /// Constructor of CancelCloseQuoteInfo
        /// </summary>
        /// <param name="appObject">Application object</param>
        /// <param name="quoteID">Quote ID of specified quote</param>
        public CancelCloseQuoteInfo(clsApplicationObject appObject, Guid quoteID) : base(appObject)
        {
            this.QuoteID = quoteID;
        }
    }

    /// <summary>
    /// parameter object for ProgrammingPointEnum.BeforeLaunchBraberen
    /// </summary>
    public class BeforeLaunchBraberenInfo : BaseProgrammingPointParams
    {
        public BeforeLaunchBraberenInfo(clsApplicationObject appObject, string[] commandLineParameters, AlternateLoginProcessData loginProcessData = null)
            : base(appObject)
        {
            this.CommandLineParameters = commandLineParameters;
            // The reference is taken from appObject, so appObject must not be null. Changes made
            // through this property affect the same configuration object.
            this.ApplicationConfiguration = appObject.AppConfig;
            this.LoginProcessData = loginProcessData;
        }

        /// <summary>
        /// Allows the programming point to access the app config (same as in the app object, but not readonly!)
        /// </summary>
        public clsApplicationConfiguration ApplicationConfiguration { get; private set; }

        /// <summary>
        /// Command line parameters received by the application
        /// </summary>
        public string[] CommandLineParameters { get; private set; }

        /// <summary>
        /// The login process is available for read in this programming point if needed
        /// </summary>
        public AlternateLoginProcessData LoginProcessData { get; private set; }
    }

    /// <summary>
    /// parameter object for ProgrammingPointEnum.AfterLaunchBraberen
    /// </summary>
    public class AfterLaunchBraberenInfo : BaseProgrammingPointParams
    {
        public AfterLaunchBraberenInfo(clsApplicationObject appObject)
            : base(appObject)
        {
            // By default a new quote is created. To restore a quote, a programming point sets
            // NewQuote to false and supplies LaunchQuoteID.
            this.NewQuote = true;
            // Guid.Empty means no quote is chosen for restore.
            this.LaunchQuoteID = Guid.Empty;
            this.CancelLaunch = false;
            this.OpenChooseConfiguratorDialog = false;
            // A null LaunchTab, like a null LaunchWindowState, means the programming point
            // expresses no preference.
            this.LaunchTab = null;
        }

        /// <summary>
        /// This programming point needs to set this if the QuoteRouter isn't going to create a new Quote on launch.
        /// 
        /// Default is to create a new Quote, this programming point can override to restore a Quote.
        /// </summary>
        public Guid LaunchQuoteID { get; set; }

        /// <summary>
        /// This programming point should set this to a non LIM_NEW (0) line item number to have
        /// the programming point open the line item for editing (on restore)
        /// </summary>
        public int LaunchEditLineNumber { get; set; }

        /// <summary>
        /// This is the more important flag.  
        /// </summary>
        public bool NewQuote { get; set; }

        /// <summary>
        /// Normally false, if a programming points wants to cancel the launch then that programming point should set this to true.
        /// 
        /// This just tells the code calling this programming point to exit out.
        /// </summary>
        public bool CancelLaunch { get; set; }

        /// <summary>
        /// If true, the code will open the choose configurator dialog, when the application
        /// launches.
        /// </summary>
        public bool OpenChooseConfiguratorDialog { get; set; }


        public QuoteTabs? LaunchTab { get; set; }

        /// <summary>
        ///  Get or set the WindowState (minimized, maximized, normal) the quote will be opened
        /// </summary>
        public System.Windows.Forms.FormWindowState? LaunchWindowState { get; set; }

        /// <summary>
        /// If we encountered an exception, set the message here.
        /// QuoteRouter will then display this as AfterLaunchPPErrorMessage
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// If we encountered an exception, set the exception here to log the stack trace
        /// QuoteRouter will then log this exception as the inner exception of ProgrammingPointException
        /// </summary>
        public Exception Exception { get; set; }
    }
    #region AuthenticateUser programming point parameter object

    public class AuthenticateUserInfo:BaseProgrammingPointParams
    {
        public AuthenticateUserInfo(clsApplicationObject appObject, AuthApplications application,
            bool backgroundSyncSupported) : base(appObject)
        {
            this.Application = application;
            this.BackgroundSyncSupported = backgroundSyncSupported;
            // Built-in authentication proceeds unless the programming point chooses another
            // action.
            this.AuthenticationAction = AuthenticateUserActions.ContinueWithBuiltInAuthentication;
            // The login starts from a clean state. A programming point may change it, for example
            // to ask for an immediate exit from login.
            this.LoginState = LoginState.CleanState;
        }

        /// <summary>
        /// Used to communicate the login state - passed to the login form, and can also be used to request immediate clean exit from login
        /// </summary>
        public LoginState LoginState { get; set; }

        public AuthApplications Application { get; private set; }

        public AuthenticateUserActions AuthenticationAction { get; set; }

        public bool BackgroundSyncSupported{ get; private set; }
    }
#endregion
}
