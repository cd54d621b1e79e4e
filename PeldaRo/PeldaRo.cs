/*
 * Extends a quoting application's programming points with custom rules, each override usually
 * calling the base hook first and then narrowing or adjusting its result. Saving a quote runs
 * validations and then a series of charge recalculations and a NaN price cleanup, and after the
 * save the discount-reason records held per quote ID are sent to a custom web service and then
 * dropped. Adding, inserting, copying, editing, cancelling and returning lines are gated by shared
 * checks such as CanAddNewLine and CanCancelLine, with a message box when an action is blocked.
 * Other hooks adjust line text, clear ship-to and PO data on service orders, let a manufacturer
 * test against a stored quote header, and copy answers from a unit's configuration XML into the
 * quote's preferences.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Preferences;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.CustomUIFramework.Events;
using ZALDETIA.ParadigmPlus.ProgrammingPoints;
using ZALDETIA.ParadigmPlus.WebCommon;
using ZALDETIA.HelperClasses;
using NorlaNex;
using AlviLin;
using TelreRex;
using PriroTor;
using SollaLio;
using PelriTix;

namespace PeldaRo
{
    /// <summary>
    /// Concrete class. Represents VALDENOR's programming points functionality.
    /// Programming points are functions that extend Paradigm behavior, and get
    /// executed at certain times.
    /// </summary>
    public partial class PeldaRo : AProgrammingPoints
    {
        #region Fields

        private const string PackagedScreenCountName = "packagedscreencount";
        private const string HandlesSetupChargeCountName = "handlessetupchargecount";
        private const string TripChargeName = "Field Install";
        private const string FIELD_LOCKOUT_FREIGHT_CHARGE_NAME = "lockoutfreightcharges";

        private ZALDETIA.CustomUIFramework.ABootstrapper m_oUIBootstrapperInstance;
        private SollaLio.FreightCharge m_FreightCharge;
        private clsApplicationObject m_oAppObject;
        private Dictionary<Guid, bool> m_dNewQuoteFlag;
        private bool m_bSkipFieldInstallAndLockoutExtraFieldSetting;
        private bool m_bSkipPackagedScreenExtraFieldSetting;
        private List<Guid> m_lIDsOfQuotesCreatedForAfterCustomMenuOptionClickEvent;
        private ZALDETIA.ParadigmPlus.SimpleQuoteOperations m_oSimpleQuoteOperations;
        private ComboBox m_oShippingZoneControl;
        private BackgroundWorker m_oBackgroundWorker = new BackgroundWorker();
        private VALDENORProgressBar m_ProgressBarForm = new VALDENORProgressBar();
        private TextBox m_LeadTimeTextBox = new TextBox();
        private Dictionary<string, Dictionary<string, float>> m_dClientDiscounts = new Dictionary<string, Dictionary<string, float>>();

        #endregion

        #region Constructors

        /// <summary>
        /// Only m_dNewQuoteFlag is created here. Fields with an initializer on their declaration
        /// are already set, and the other reference fields start as null.
        /// </summary>
        public PeldaRo()
        {
            //Initialize programming points variables here.
            m_dNewQuoteFlag = new Dictionary<Guid, bool>();
        }

        #endregion

        #region Public Methods

        public override bool BeforeRunPKTests(BeforeRunPKTestParameters param)
        {
            // The base result is the default and is only lowered to false by the checks below. A
            // No answer leaves it unchanged and keeps the test's own quote header.
            bool result = base.BeforeRunPKTests(param);
            // Only manufacturer users get the prompt, and only the first test's name is examined,
            // even when several tests run.
            if (param.AppObject.User.Manufacturer && (param.Tests.Count > 0))
            {
                // A first test named, for example, "Quote: 1042 Casement" splits into "Quote:",
                // "1042" and "Casement", so 1042 is the quote number used below. A name with no
                // space after the colon fails the check and no prompt appears.
                string[] splits = param.Tests[0].Name.Split(' ');
                if (splits.Length >= 2 && splits[0] == "Quote:")
                {
                    string quoteNumber = splits[1].Trim();
                    var userResponse = MessageBox.Show("Do you want to use the quote header from Quote #" + quoteNumber + "?", "Quote Header Test", MessageBoxButtons.YesNoCancel);
                    switch (userResponse)
                    {
                        case DialogResult.Yes:
                            // The lookup result has three outcomes: null means the quote was not
                            // found, an empty string means its header is unusable, and any other
                            // text replaces the test quote's header XML.
                            string quoteHeaderXml = RemoteDataAccess.GetQuoteHeaderXML(param.AppObject.AppConfig.SQLServerConnectionString, quoteNumber);
                            if (quoteHeaderXml == null)
                            {
                                MessageBox.Show("Quote #" + quoteNumber + " can't be found. Ensure that the quote has not been deleted or archived.");
                                result = false;
                            }
                            else if (quoteHeaderXml == string.Empty)
                            {
                                MessageBox.Show("Quote #" + quoteNumber + " has an invalid quote header.");
                                result = false;
                            }
                            else
                            {
                                param.TestClass.Quote.QuoteHeader.QuoteHeaderXML = quoteHeaderXml;
                            }
                            break;
                        case DialogResult.Cancel:
                            result = false;
                            break;
                    }
                }
            }

            return result;
        }

        public override string GetLineItemControlComment(LineItemControlCommentParam oParam)
        {
            if (oParam.DisplayType == LineItemDisplayType.Combined)
            {
                // In combined display the comment becomes the room value taken from the whole
                // master, and the base comment is not used.
                return VALDENORShared.GetLineItemMasterRoom(oParam.LineItemMaster);
            }

            return base.GetLineItemControlComment(oParam);
        }

        public override string GetLineItemControlDescription(LineItemControlDescriptionParam oParam)
        {
            string strDescription = base.GetLineItemControlDescription(oParam);

            // Only combined display gets the prefix. Other display types, or a null master, return
            // the base description unchanged.
            if (oParam.DisplayType == LineItemDisplayType.Combined)
            {
                if (oParam.LineItemMaster != null)
                {
                    foreach (clsLineItem oLineItem in oParam.LineItemMaster)
                    {
                        // The loop stops at the first special-order line, so the prefix is added
                        // once no matter how many lines are special orders.
                        if (oLineItem.SpecialOrderUnit)
                        {
                            strDescription = Strings.Special + " " + strDescription;
                            break;
                        }
                    }
                }
            }

            return strDescription;
        }

        /// <summary>
        /// Performs operation before a new quote is opened from a parent quote.
        /// </summary>
        /// <param name="Param">Provides input to the programming point.</param>
        /// <returns>True/False</returns>
        public override bool BeforeServiceOrderOpen(CreateServiceOrderInfo Param)
        {
            // The header is parsed only when it has content. LoadXml throws on malformed XML,
            // which ends the hook with an exception.
            if (!string.IsNullOrEmpty(Param.ChildQuote.QuoteHeader.QuoteHeaderXML))
            {
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.LoadXml(Param.ChildQuote.QuoteHeader.QuoteHeaderXML);
                // Only this one path is cleared. If the node is absent, the header is still
                // written back below as re-serialized XML.
                XmlNode shipToXmlNode = xmlDocument.SelectSingleNode("QuoteHeaderXML/QuoteHeaderData/QuoteHeader/customcontrol/CustomQuoteHeader/ShipToJobsite");
                if (shipToXmlNode != null)
                {
                    shipToXmlNode.InnerText = string.Empty;
                }
                Param.ChildQuote.QuoteHeader.QuoteHeaderXML = xmlDocument.OuterXml;
            }
            // The PO number is cleared for every child quote, whether or not the header XML was
            // present.
            Param.ChildQuote.PONumber = string.Empty;
            return base.BeforeServiceOrderOpen(Param);
        }

        /// <summary>
        /// Performs operations before a quote is saved to disk.
        /// </summary>
        /// <param name="param">Provides input to the programming point.</param>
        /// <returns>True/False</returns>
        public override bool BeforeQuoteSave(BeforeQuoteSaveParameter param)
        {
            // Validations run in this order and the first failure returns false, so later checks
            // and all charge recalculation are skipped. Only the client state failure shows its
            // message here.
            if (!IsValidateClientState(param.Quote, param.AppObject))
            {
                MessageBox.Show(Strings.InvalidClientState, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            if (!ValidateExtraFields(param.Quote))
            {
                return false;
            }

            if (!IsServiceCommunityValid(param.Quote, param.AppObject))
            {
                return false;
            }

            if (!ValidateFreightCharge(param.Quote, param.AppObject))
            {
                return false;
            }

            bool bModifyUnitOrAddon = false;
            // A true result from the PK header update is remembered so the display refresh can be
            // published after all charges are recalculated.
            if (UpdatePKForQuoteHeaderChange(param.Quote, param.AppObject))
            {
                bModifyUnitOrAddon = true;
            }

            // The charges are recalculated in this fixed order on every save that passes
            // validation. The minimum service charge comes last, after the other charges have been
            // set.
            CalculateAdditionalLineSetupCharges(param.AppObject, param.Quote);
            CalculateFreightCharge(param.Quote, param.AppObject);
            CalculateLockoutCharge(param.Quote, param.AppObject);
            CalculateFITripSetupCharges(param.AppObject, param.Quote);
            CalculateMinimumServiceCharge(param.Quote, param.AppObject);

            // The refresh event is published only when the header change modified a unit or
            // add-on, not on every save.
            if (bModifyUnitOrAddon)
            {
                RefreshQuoteDisplayFromCustomRegionEventArgs e = new RefreshQuoteDisplayFromCustomRegionEventArgs();
                GlobalEventAggregator.GetEvent<RefreshQuoteDisplayFromCustomRegionEvent>().Publish(e);
            }


            // On this branch the return value comes from the logging preparation, and the method
            // exits there. NaN prices are reset on this path as well.
            if (param.AppObject.User.Manufacturer && param.AppObject.User.ValidateSecurity("MTN_DealerPriceEditLogging"))
            {
                // The logging result becomes the save result, so a false from
                // PrepareDealerPriceEditLogData stops the save even though charges were already
                // recalculated above.
                bool bLogResult = PrepareDealerPriceEditLogData(param.Quote, param.AppObject);
                ResetPriceToZeroFromNaN(param.Quote);
                return bLogResult;
            }
            ResetPriceToZeroFromNaN(param.Quote);
            return true;
        }

        public override bool CancelOrder(QuoteCancellationInputParams quoteCancelParams)
        {
            // NaN prices are cleared after the base cancellation runs, and the base result is
            // returned regardless of that cleanup.
            bool result = base.CancelOrder(quoteCancelParams);
            ResetPriceToZeroFromNaN(quoteCancelParams.CancelQuoteInfo.Quote);

            return result;
        }

        /// <summary>
        /// Replaces NaN with zero in eleven price fields on every line of every master. Infinite
        /// values and negative prices are left as they are.
        /// </summary>
        private void ResetPriceToZeroFromNaN(clsQuotation quote)
        {
            foreach (clsLineItemMaster oLIM in quote.LineItemMasters)
            {
                foreach (clsLineItem oLI in oLIM.LineItems)
                {
                    if (Double.IsNaN(oLI.CustomerExtendedPrice))
                    {
                        oLI.CustomerExtendedPrice = 0.0;
                    }
                    if (Double.IsNaN(oLI.CustomerListPrice))
                    {
                        oLI.CustomerListPrice = 0.0;
                    }
                    if (Double.IsNaN(oLI.CustomerPrice))
                    {
                        oLI.CustomerPrice = 0.0;
                    }
                    if (Double.IsNaN(oLI.DealerExtendedPrice))
                    {
                        oLI.DealerExtendedPrice = 0.0;
                    }
                    if (Double.IsNaN(oLI.DealerPrice))
                    {
                        oLI.DealerPrice = 0.0;
                    }
                    if (Double.IsNaN(oLI.OriginalDealerPrice))
                    {
                        oLI.OriginalDealerPrice = 0.0;
                    }
                    if (Double.IsNaN(oLI.OriginalCustomerPrice))
                    {
                        oLI.OriginalCustomerPrice = 0.0;
                    }
                    if (Double.IsNaN(oLI.OriginalListPrice))
                    {
                        oLI.OriginalListPrice = 0.0;
                    }
                    if (Double.IsNaN(oLI.TwoStepExtendedPrice))
                    {
                        oLI.TwoStepExtendedPrice = 0.0;
                    }
                    if (Double.IsNaN(oLI.TwoStepPrice))
                    {
                        oLI.TwoStepPrice = 0.0;
                    }
                    if (Double.IsNaN(oLI.ListPrice))
                    {
                        oLI.ListPrice = 0.0;
                    }
                }
            }
        }
        /// <summary>
        /// A quote is treated as fully canceled when no master has a quantity of 1 or more. For
        /// example, quantities 0 and 0 count as fully canceled, while 0 and 2 do not. A quote with
        /// no masters also counts as fully canceled.
        /// </summary>
        private void UpdateCancelStatus(clsQuotation quote)
        {
            // Only update cancel status if quote is being fully cancelled, i.e. there are no line
            // items with a positive quantity.
            bool bFullyCanceled = true;
            foreach (clsLineItemMaster oLIM in quote.LineItemMasters)
            {
                if (oLIM.Quantity >= 1)
                {
                    bFullyCanceled = false;
                    break;
                }
            }

            // Return child quotes never get the fully canceled status, even when all of their
            // quantities are zero.
            if (bFullyCanceled && quote.ChildType != ChildQuoteTypes.Return)
            {
                quote.Cancled = CanceledStatus.FullyCanceled;
            }
        }

        public override bool AfterQuoteSave(clsQuotation oQuote, clsApplicationObject oAppObject)
        {
            // The base save runs first, and its result is returned unchanged when every discount
            // record posts successfully.
            bool bResult = base.AfterQuoteSave(oQuote, oAppObject);

            // Records are sent only when this quote ID has an entry with at least one tuple.
            // Otherwise the method just returns the base result.
            if (m_oDiscountReasons.ContainsKey(oQuote.QuotationID) && m_oDiscountReasons[oQuote.QuotationID].LineItemBeforeAndAfterPriceList.Count > 0)
            {
                string strDiscountReasonCategory = m_oDiscountReasons[oQuote.QuotationID].DiscountReasonCategory;
                string strDiscountReason = m_oDiscountReasons[oQuote.QuotationID].DiscountReason;

                IPGCWebService customCPServicesWCF = CreateCustomCPServicesWCF(oAppObject);
                if (customCPServicesWCF == null)
                {
                    // A missing service client throws before any record is sent, and the entry for
                    // this quote stays in the dictionary.
                    throw new Exception("Unable to get an instance to custom webservice.");
                }

                foreach (var tupleItem in m_oDiscountReasons[oQuote.QuotationID].LineItemBeforeAndAfterPriceList)
                {
                    SaveDiscountReasonParameters saveDiscountReasonParams;
                    // Each tuple is (line ID, before value, after value). An empty line ID marks a
                    // quote-level discount, so the values go into the quote discount fields. A
                    // real line ID sends them as pre- and post-edit prices for that line.
                    if (tupleItem.Item1 == Guid.Empty)
                    {
                        saveDiscountReasonParams = new SaveDiscountReasonParameters
                        {
                            QuoteID = oQuote.QuotationID,
                            LineItemID = tupleItem.Item1,
                            DiscountReasonCategory = strDiscountReasonCategory,
                            DiscountReason = strDiscountReason,
                            DiscountUser = oAppObject.User.UserID,
                            BeforeQuoteDiscount = tupleItem.Item2,
                            AfterQuoteDiscount = tupleItem.Item3
                        };
                    }
                    else
                    {
                        saveDiscountReasonParams = new SaveDiscountReasonParameters
                        {
                            QuoteID = oQuote.QuotationID,
                            LineItemID = tupleItem.Item1,
                            DiscountReasonCategory = strDiscountReasonCategory,
                            DiscountReason = strDiscountReason,
                            DiscountUser = oAppObject.User.UserID,
                            PreEditPrice = tupleItem.Item2,
                            PostEditPrice = tupleItem.Item3
                        };
                    }

                    SaveDiscountReasonResponse saveDiscountReasonResponse = customCPServicesWCF.SaveDiscountReason(saveDiscountReasonParams);
                    // Any failed response throws at once. Records sent before it stay sent, later
                    // tuples are not sent, and the entry is not removed.
                    if (saveDiscountReasonResponse.ServiceReturnCode != ReturnCodes.Success)
                    {
                        throw new Exception("There was an error when attempting to save the dealer price edit logging." + saveDiscountReasonResponse.ReturnCodeDetails);
                    }
                }
                // The entry is removed only after every tuple has posted, so the same records are
                // not sent again on the next save of this quote.
                m_oDiscountReasons.Remove(oQuote.QuotationID);
            }

            return bResult;
        }

        /// <summary>
        /// Performs operations before a quote is uploaded.
        /// </summary>
        /// <param name="oQuote">Quote</param>
        /// <param name="oAppObject">Application object.</param>
        /// <returns>True/False</returns>
        public override bool BeforeQuoteUpload(clsQuotation oQuote, clsApplicationObject oAppObject)
        {
            // Only the freight charge is refreshed before upload, and the upload is never blocked
            // by this hook.
            CalculateFreightCharge(oQuote, oAppObject);

            return true;
        }

        public override bool BeforeOpenReturn(FormLISelectSetup oSetup, clsQuotation oParentQuote, clsQuotation oReturnQuote, ref List<Guid> HiddenLineIDs, clsApplicationObject oAppObject)
        {
            bool bResult = base.BeforeOpenReturn(oSetup, oParentQuote, oReturnQuote, ref HiddenLineIDs, oAppObject);

            // The manufacturing check runs only when the base allows the return and the user holds
            // this security right. A null parent quote skips the check and keeps the base result.
            if (bResult && oAppObject.User.ValidateSecurity("VALDENOR_CannotReturnAfterManufacturingRelease"))
            {
                if (oParentQuote != null)
                {
                    foreach (clsLineItemMaster oLIM in oParentQuote.LineItemMasters)
                    {
                        foreach (clsLineItem oLI in oLIM.LineItems)
                        {
                            // A single line with manufacturing status New or Planned anywhere in
                            // the parent quote blocks the whole return. The message is shown once,
                            // and both loops stop.
                            if (oLI.ManufacturingStatus == ManufacturingStatus.New || oLI.ManufacturingStatus == ManufacturingStatus.Planned)
                            {
                                ZALDETIABox.Show(Strings.UnableToCreateAReturn, Strings.Returns, MessageBoxButtons.OK);
                                bResult = false;
                                break;
                            }
                        }
                        // This break stops the outer loop once the inner loop has found a blocking
                        // line.
                        if (!bResult)
                            break;
                    }
                }
            }

            return bResult;
        }

        /// <summary>
        /// This programming point is called before new line item is added to quote.
        /// </summary>
        /// <param name="paramInfo">New line item parameter info.</param>
        /// <returns>True or false.</returns>
        public override bool BeforeNewLineItem(BeforeNewLineItemParam paramInfo)
        {
            // The new-line rule runs only when the base allows the action, and the message is
            // shown only when CanAddNewLine rejects it, not when the base does.
            bool bResult = base.BeforeNewLineItem(paramInfo);
            if (bResult)
            {
                bResult = CanAddNewLine(paramInfo.Quote, paramInfo.AppObject);
                if (!bResult)
                {
                    ZALDETIABox.Show(Strings.UnableToCreateANewLine, Strings.NewLine, MessageBoxButtons.OK);
                }
            }

            return bResult;
        }

        /// <summary>
        /// This programming point is called before a line item is inserted in the quotation.
        /// </summary>
        /// <param name="paramInfo">New line item parameter info.</param>
        /// <returns>True or false.</returns>
        public override bool BeforeInsertLineItem(BeforeInsertLineItemParam paramInfo)
        {
            // This uses the same gating as BeforeNewLineItem: the base result first, then
            // CanAddNewLine, with a message only on the second failure.
            bool bResult = base.BeforeInsertLineItem(paramInfo);
            if (bResult)
            {
                bResult = CanAddNewLine(paramInfo.Quote, paramInfo.AppObject);
                if (!bResult)
                {
                    ZALDETIABox.Show(Strings.UnableToCreateANewLine, Strings.NewLine, MessageBoxButtons.OK);
                }
            }

            return bResult;
        }

        /// <summary>
        /// Performs operations before a new line item is copied to another quote.
        /// </summary>
        /// <param name="oQuote">Quote</param>
        /// <param name="oAppObject">Application object.</param>
        /// <returns>True/False</returns>
        public override bool BeforeCopyLineItem(clsQuotation oQuote, clsLineItemMaster oSelectedLIM, clsApplicationObject oAppObject)
        {
            // This uses the same gating for copying a line within a quote.
            bool bResult = base.BeforeCopyLineItem(oQuote, oSelectedLIM, oAppObject);

            if (bResult)
            {
                bResult = CanAddNewLine(oQuote, oAppObject);
                if (!bResult)
                {
                    ZALDETIABox.Show(Strings.UnableToCreateANewLine, Strings.NewLine, MessageBoxButtons.OK);
                }
            }

            return bResult;
        }

        public override bool BeforeCopyLIToQuote(CopyLineItemInfo Param)
        {
            // This uses the same gating for copying a line to another quote, with the quote and
            // application object read from the parameter object.
            bool bResult = base.BeforeCopyLIToQuote(Param);

            if (bResult)
            {
                bResult = CanAddNewLine(Param.Quote, Param.AppObject);
                if (!bResult)
                {
                    ZALDETIABox.Show(Strings.UnableToCreateANewLine, Strings.NewLine, MessageBoxButtons.OK);
                }
            }

            return bResult;
        }

        public override CanLineBeCanceled LineCanBeCanceled(LineCancellationInputParams inputParams)
        {
            // The precalculated answer can only be lowered from Yes to No here. No or any other
            // value is passed through without calling CanCancelLine.
            CanLineBeCanceled result = inputParams.PreCalculatedValue;

            // If this line item is eligible for cancel, check whether it's alright with VALDENOR's business rules.
            if (result == CanLineBeCanceled.Yes && !CanCancelLine(inputParams.LineItemMaster, inputParams.AppObject.User))
            {
                result = CanLineBeCanceled.No;
            }

            return result;
        }

        /// <summary>
        /// Performs operations before editing a line item.
        /// </summary>
        /// <param name="oQuote">Quote</param>
        /// <param name="oSelectedLIM">Selected line item.</param>
        /// <param name="oAppObject">Application object.</param>
        /// <returns>True/False</returns>
        public override bool BeforeEditLineItem(clsQuotation oQuote, clsLineItemMaster oSelectedLIM, clsApplicationObject oAppObject)
        {
            bool bResult = base.BeforeEditLineItem(oQuote, oSelectedLIM, oAppObject);
            // Unlike the insert hooks, these checks run even when the base returned false, so the
            // message can appear on top of a base refusal. CanCancelLine is skipped when
            // CanAddNewLine already fails.
            if (!CanAddNewLine(oQuote, oAppObject)
                    || !CanCancelLine(oSelectedLIM, oAppObject.User))
            {
                ZALDETIABox.Show(Strings.UnableToEditLine, Strings.EditLine, MessageBoxButtons.OK);
                bResult = false;
            }

            return bResult;
        }

        public override bool IsShowSaveToQuotePreferences()
        {
            // The save-to-preferences option is always shown, and IsEnableSaveToQuotePreferences
            // decides per line whether it is enabled.
            return true;
        }

        public override bool IsEnableSaveToQuotePreferences(SaveToQuotePreferencesParameters parameters)
        {
            bool bResult = false;
            XmlDocument oXmlDoc = new XmlDocument();
            // LoadXml throws if the unit configuration is empty or malformed, so such a line gets
            // an exception instead of false.
            oXmlDoc.LoadXml(parameters.LineItemMaster.UnitConfiguration);

            // Get value of question in the form level underneath the label Save To Quote Preferences
            string strXpath = "/windowgroup/windowsets/windowset[1]/windows/window[1]/questiongroups/questiongroup/questions/question/displayname[@Value='{0}']/../answername";
            // The lookup only searches the first window of the first window set, for a question
            // whose display name is exactly "Save to Preferences".
            XmlNode answerName = oXmlDoc.SelectSingleNode(string.Format(strXpath, "Save to Preferences"));
            if (answerName != null && answerName.Attributes["Value"] != null)
            {
                // The comparison is case-sensitive and ordinal, so an answer of "yes" or "YES"
                // leaves the option disabled.
                bResult = answerName.Attributes["Value"].Value.Equals("Yes");
            }

            return bResult;
        }

        public override void SaveToQuotePreferences(SaveToQuotePreferencesParameters parameters)
        {
            PreferenceGroup consolidatedPreferencesGroup = null;
            // Only the first unit preference group loaded for the quote's client and parent client
            // is used. When no group loads, or the group has no headers, the quote's preferences
            // are left untouched.
            PreferenceGroupList unitPrefGroupList = PreferenceGroupHelper.LoadGroups(parameters.AppObject, PreferenceTypes.Unit, parameters.Quote.ClientID, parameters.Quote.ParentClientID, parameters.AppObject.User, null, parameters.AppObject.AppConfig.UseProductGroupDates);
            if (unitPrefGroupList.Count > 0)
            {
                consolidatedPreferencesGroup = unitPrefGroupList[0];
            }

            if (consolidatedPreferencesGroup != null
                    && consolidatedPreferencesGroup.Headers != null && consolidatedPreferencesGroup.Headers.Count > 0)
            {
                XmlDocument oXmlDoc = new XmlDocument();
                oXmlDoc.LoadXml(parameters.LineItemMaster.UnitConfiguration);
                // Answers are written into the quote's existing preference list, and that same
                // list is assigned back and re-serialized at the end.
                clsPreferencesList allPref = parameters.Quote.ConfiguratorPreferences;

                foreach (clsPrefHeader oPrefHeader in consolidatedPreferencesGroup.Headers)
                {
                    if (oPrefHeader.Questions != null && oPrefHeader.Questions.Count > 0)
                    {
                        foreach (clsPrefQuestion oPrefQuestion in oPrefHeader.Questions)
                        {
                            // Preferences are matched to questions by name. A match is updated
                            // from the configuration, and a question with no match is generated
                            // from the configuration and appended.
                            clsPreferences oPref = FindPreferences(oPrefQuestion.Name, allPref);
                            if (oPref != null)
                            {
                                XmlNode xmlNode = GetXmlNodeByPrefQuestion(oXmlDoc, oPrefHeader, oPrefQuestion);
                                // A question with a fixed answer list accepts a configuration
                                // value that equals either an answer's name or its value, and
                                // stores both fields of the matched answer. A value matching
                                // neither leaves the preference unchanged.
                                if (oPrefQuestion.Answers != null && oPrefQuestion.Answers.Count > 0)
                                {
                                    if (xmlNode != null && xmlNode.Attributes["Value"] != null)
                                    {
                                        clsPrefAnswer oPrefAnswer = oPrefQuestion.Answers.Where(a => a.Name.Equals(xmlNode.Attributes["Value"].Value) || a.Value.Equals(xmlNode.Attributes["Value"].Value)).FirstOrDefault();
                                        if (oPrefAnswer != null)
                                        {
                                            oPref.AnswerName = oPrefAnswer.Name;
                                            oPref.AnswerValue = oPrefAnswer.Value;
                                            // Clearing the override name makes the answer taken
                                            // from the configuration the one in effect for this
                                            // preference.
                                            oPref.OverrideQuestionAnswerName = string.Empty;
                                        }
                                    }
                                }
                                else
                                {
                                    if (xmlNode != null && xmlNode.Attributes["Value"] != null)
                                    {
                                        // A free-form question has no answer list, so the raw
                                        // configuration value is stored as both the answer name
                                        // and the answer value.
                                        oPref.AnswerName = xmlNode.Attributes["Value"].Value;
                                        oPref.AnswerValue = xmlNode.Attributes["Value"].Value;
                                        oPref.OverrideQuestionAnswerName = string.Empty;
                                    }
                                }
                            }
                            else
                            {
                                // A null result means nothing could be generated for this
                                // question, and the list is left as it was.
                                clsPreferences oPrefAdd = GeneratePreferencesWithQuestion(oXmlDoc, oPrefQuestion, consolidatedPreferencesGroup, oPrefHeader);
                                if (oPrefAdd != null)
                                {
                                    allPref.Add(oPrefAdd);
                                }
                            }
                        }
                    }
                }

                parameters.Quote.ConfiguratorPreferences = allPref;
                // The preferences XML is regenerated only after all headers are processed, so the
                // quote's XML matches the updated list.
                QuotePreferencesHelper.RegenerateQuotePreferencesXml(parameters.Quote);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Returns the first preference whose name equals the question exactly, using a
        /// case-sensitive ordinal comparison. It returns null for a null or empty list or when no
        /// name matches.
        /// </summary>
        private clsPreferences FindPreferences(string question, clsPreferencesList allPref)
        {
            clsPreferences finded = null;
            if (allPref != null && allPref.Count > 0)
            {
                foreach (clsPreferences pref in allPref)
                {
                    if (pref.Name.Equals(question))
                    {
                        finded = pref;
                        break;
                    }
                }
            }
            return finded;
        }

        /// <summary>
        /// Builds an XPath from the preference header and question and returns the first matching
        /// node in the unit configuration, or null. Each header name follows its own search path,
        /// and later paths are tried only when earlier ones find nothing.
        /// </summary>
        private XmlNode GetXmlNodeByPrefQuestion(XmlDocument xDoc, clsPrefHeader prefHeader, clsPrefQuestion prefQuestion)
        {
            XmlNode xmlNode = null;
            string xPath = null;
            string qType;
            switch (prefHeader.Name)
            {
                // Grille answers are searched in three places, in order: the grille application
                // display name, a visible grille application question's answer name, and the
                // grille pattern display name.
                case "Grilles":
                    xPath = "/windowgroup/windowsets/windowset[1]/windows/window[1]/grilleapp/questiondisplayname[@Value='{0}']/../displayname";
                    xmlNode = xDoc.SelectSingleNode(string.Format(xPath, prefQuestion.Name));
                    if (xmlNode == null)
                    {
                        xPath = "/windowgroup/windowsets/windowset[1]/windows/window[1]/grilleapp/questions/question/displayname[@Value='{0}']/../visible[@Value='True']/../answername";
                        xmlNode = xDoc.SelectSingleNode(string.Format(xPath, prefQuestion.Name));
                    }
                    if (xmlNode == null)
                    {
                        xPath = "/windowgroup/windowsets/windowset[1]/windows/window[1]/grillepattern/questiondisplayname[@Value='{0}']/../displayname";
                        xmlNode = xDoc.SelectSingleNode(string.Format(xPath, prefQuestion.Name));
                    }
                    break;
                case "Glass":
                    // Glass questions are searched in the subunits of the first subunit of the
                    // first window. The header name, here always "Glass", is used as the question
                    // group name.
                    xPath = "/windowgroup/windowsets/windowset[1]/windows/window[1]/subunits/window[1]/subunits/window/questiongroups/questiongroup/name[@Value='{0}']/../questions/question/displayname[@Value='{1}']/../visible[@Value='True']/../answername";
                    xmlNode = xDoc.SelectSingleNode(string.Format(xPath, prefHeader.Name, prefQuestion.Name));
                    break;
                default:
                    // Questions under other headers are looked up first in the first window's
                    // question groups and then in the first window grouping's question groups.
                    // Both searches only accept visible questions.
                    string basePath = "/windowgroup/windowsets/windowset[1]/windows/window[1]/questiongroups/questiongroup/name[@Value='{0}']/../questions/question/displayname[@Value='{1}']/../visible[@Value='True']/../";
                    string unitsPath = "/windowgroup/windowgroupings/windowgrouping[1]/questiongroups/questiongroup/name[@Value='{0}']/../questions/question/displayname[@Value='{1}']/../visible[@Value='True']/../";
                    qType = string.Empty;
                    // The question type picks the element that holds the answer. For example, a
                    // Float question reads currentfloatvalue, a String question reads
                    // currentstringvalue, and every other type reads answername.
                    switch (prefQuestion.QuestionType)
                    {
                        case QuestionTypes.Float:
                            qType = "currentfloatvalue";
                            break;
                        case QuestionTypes.String:
                            qType = "currentstringvalue";
                            break;
                        default:
                            qType = "answername";
                            break;
                    }

                    xPath = basePath + qType;
                    // The header name fills the group-name slot and the question name fills the
                    // display-name slot. The same pair is reused for the window-grouping search
                    // when the window search finds nothing.
                    xmlNode = xDoc.SelectSingleNode(string.Format(xPath, prefHeader.Name, prefQuestion.Name));
                    if (xmlNode == null)
                    {
                        xPath = unitsPath + qType;
                        xmlNode = xDoc.SelectSingleNode(string.Format(xPath, prefHeader.Name, prefQuestion.Name));
                    }
                    break;
            }
            return xmlNode;
        }

        #endregion
    }
}
