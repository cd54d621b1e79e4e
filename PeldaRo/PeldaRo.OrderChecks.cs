using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using ZALDETIA.ApplicationConfiguration;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.ParadigmPlus.ProgrammingPoints;
using AlviLin;
using TelreRex;
using System.Xml.Serialization;
using System.ServiceModel;

namespace PeldaRo
{
    public partial class PeldaRo : AProgrammingPoints
    {

        #region Quote and Line

        /// <summary>
        /// This event is called before the order dialog is shown for an order. (After the OnShippingTab event and creation of 
        /// the linerequests and before the call to PlaceOrder). 
        /// </summary>
        /// <param name="param">The quote and application object of the order.</param>
        /// <returns>False to cancel the order, otherwise true.</returns>
        public override Boolean BeforeQuoteOrder(BeforeQuoteOrderParameters param)
        {
            // Runs any pending header-driven product-key update before validation, so the checks
            // below see the recalculated quote; when it ran, the host is asked to reprice.
            if (this.UpdatePKForQuoteHeaderChange(param.Quote, param.AppObject))
            {
                param.RunPriceUpdate = true;
            }

            // The client-state check comes first so that an invalid client cancels the order
            // before any other prompt is shown.
            if (!this.IsValidateClientState(param.Quote, param.AppObject))
            {
                MessageBox.Show(Strings.InvalidClientState, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            clsApplicationObject appObject = param.AppObject;
            clsQuotation Quote = param.Quote;

            // An empty value covers both a missing custom header node and an empty field; either
            // one blocks the order.
            string requestedType = this.GetCustomQuoteHeaderInnerFieldValue(Quote, "RequestedDateType");
            if (String.IsNullOrEmpty(requestedType))
            {
                MessageBox.Show("A customer date type must be entered on the Required Data tab.", "Order Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // The service community is checked here and again after the cash deposit step, so the
            // user can be prompted twice for the same quote.
            if (!this.IsServiceCommunityValid(Quote, appObject))
            {
                return false;
            }

            // A customer date is only mandatory when the custom header field TradeDay is exactly
            // "1"; DateTime.MinValue stands for "no date chosen".
            if (GetCustomQuoteHeaderInnerFieldValue(Quote, "TradeDay") == "1")
            {
                if (Quote.ShipDate == DateTime.MinValue)
                {
                    MessageBox.Show("Customer Date must be selected.", "Order Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }

            // This runs for every quote, not only trade-day quotes, so a stale date set earlier is
            // still rejected.
            if (!ValidateShipDate(param.AppObject, param.Quote))
            {
                MessageBox.Show("The selected customer date is no longer valid. Please select a new customer date.", "Order Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            if (!ValidateShippingBranch(Quote, appObject))
            {
                return false;
            }

            if (!ValidateBusinessSegment(Quote, appObject))
            {
                return false;
            }

            // Manufacturer users read pay terms from the remote SQL source and all others read
            // from local data; the same split is used for business segments and client extra
            // fields.
            PayTerms payTerm = null;
            if (!appObject.User.Manufacturer)
            {
                payTerm = appObject.LocalDataAccess.GetPayTermByCode(Quote.PayTermsCode);
            }
            else
            {
                payTerm = appObject.RemoteDataAccessSQL.GetPayTermByCode(Quote.PayTermsCode);
            }

            // An unknown pay-terms code returns null and skips the cash deposit check entirely, as
            // does missing or unparsable cash deposit configuration.
            if (payTerm != null && GetCashDepositRequiredFlag(appObject, payTerm.PayTermsID))
            {
                CashDepositRules cashDepositRules = null;
                if (appObject != null && appObject.AppConfig != null)
                    cashDepositRules = LoadCashDepositRules(appObject.AppConfig.CustomXML);

                if (cashDepositRules != null)
                {
                    // The required deposit is a percentage of the dealer total, for example a 10
                    // percent tier on a dealer total of 5000 gives 500. An entered deposit total
                    // of 499.99 fails, and 500 passes.
                    double percent = cashDepositRules.GetPercent(Quote.TotalDealerPrice);
                    // The multiplication is done in double and then converted to decimal, so the
                    // threshold can carry binary rounding in its last digits.
                    decimal percentAmt = Convert.ToDecimal(Quote.TotalDealerPrice * (percent / 100));

                    if (Quote.CashDepositsTotal() < percentAmt)
                    {
                        // The percent is shown rounded to a whole number (12.5 displays as "13"),
                        // while the comparison above uses the unrounded value.
                        string message = string.Format(Strings.YouMustEnterACashDeposit, percent.ToString("0"));
                        // A configured text replaces the built-in message and must contain a {0}
                        // placeholder for the percent, or the formatting will throw.
                        if (appObject.AppConfig.CashDepositRequiredText != null)
                            message = string.Format(appObject.AppConfig.CashDepositRequiredText, percent.ToString("0"));

                        // Users with this right may confirm and continue without the deposit;
                        // everyone else only gets an OK box and the order is cancelled.
                        if (appObject.User.ValidateSecurity("VALDENOR_CanOrderWithoutCashDeposit"))
                        {
                            if (appObject.AppConfig.CashDepositRequiredOrderConfirmText != null)
                                message += Environment.NewLine + appObject.AppConfig.CashDepositRequiredOrderConfirmText;
                            else
                                message += Environment.NewLine + Strings.WouldYouLikeToOrderWithoutACashDeposit;

                            // Any answer other than Yes, including closing the box, cancels the
                            // order.
                            if (MessageBox.Show(message, Strings.OrderValidation, MessageBoxButtons.YesNo) != DialogResult.Yes)
                                return false;
                        }
                        else
                        {
                            MessageBox.Show(message, Strings.OrderValidation, MessageBoxButtons.OK);
                            return false;
                        }
                    }
                }
            }


            // This second check repeats the earlier one unchanged, so a manufacturer ordering a
            // service quote with no valid community is asked again.
            if (!this.IsServiceCommunityValid(Quote, appObject))
            {
                return false;
            }

            // Calculate when ordering
            this.CalculateLockoutCharge(Quote, appObject);

            // Validate if Order below cost
            if (appObject.User.ValidateSecurity("VALDENOR_CompareOrderBelowCost") && Quote.TotalCustomerPrice < Quote.TotalDealerPrice)
            {
                #region Order Below Cost Option FENMEROMessageBox CUSTOMIZED
                // The below-cost check only runs for users who hold the compare right and when the
                // customer total is strictly less than the dealer total; equal totals pass.
                FENMEROMessageBox oMessageBox;
                FENMEROMessageBoxButton oButton;
                oMessageBox = new FENMEROMessageBox();

                oMessageBox.FormIcon = appObject.AppConfig.ApplicationIconActual;
                oMessageBox.Icon = StandardMessageBoxIcons.Warning;
                oMessageBox.Caption = "Order Verification";
                oMessageBox.Text = "The total customer price on the quote is less than the total cost.";

                // A non-manufacturer with the CannotOrderBelowCost right gets an OK-only box, and
                // the order is always cancelled.
                if (!(appObject.User.Manufacturer) && appObject.User.ValidateSecurity("VALDENOR_CannotOrderBelowCost"))
                {
                    oButton = new FENMEROMessageBoxButton();
                    oButton.IsCancelButton = false;
                    oButton.Text = "OK";
                    oButton.Value = "OK";
                    oMessageBox.AddButton(oButton);
                    oMessageBox.Show();
                    return false;
                }
                else if ((appObject.User.Manufacturer) || (!(appObject.User.Manufacturer) && !appObject.User.ValidateSecurity("VALDENOR_CannotOrderBelowCost")))
                {
                    FENMEROMessageBoxButton oOrderButton = new FENMEROMessageBoxButton();
                    oOrderButton.IsCancelButton = false;
                    oOrderButton.Text = "Order";
                    oOrderButton.Value = "Order";
                    oMessageBox.AddButton(oOrderButton);

                    FENMEROMessageBoxButton oCancelButton = new FENMEROMessageBoxButton();
                    oCancelButton.IsCancelButton = false;
                    oCancelButton.Text = "Cancel";
                    oCancelButton.Value = "Cancel";
                    oMessageBox.AddButton(oCancelButton);

                    // The result is compared by button value, so only pressing "Order" lets the
                    // process continue; closing the box counts as cancel.
                    if (oMessageBox.Show() != oOrderButton.Value)
                    {
                        return false;
                    }
                }
                #endregion
            }

            // Validate LineItemMaster quantity
            if (!this.ValidateLineItemMasterQuantity(param.Quote, param.AppObject))
            {
                return false;
            }

            // Note warnings are informational only and never stop the order.
            this.DisplayNoteWarningMessage(param.Quote.Notes, param.AppObject);

            #region Enhancements
            // Discount
            if (!CheckDiscount(param.Quote, param.AppObject))
            {
                return false;
            }
            #endregion

            //Update Cancel status from backup
            UpdateCancelStatus(param.Quote);

            // The cancel status is restored only after every validation has passed, so a cancelled
            // order leaves it untouched.
            return true;
        }

        /// <summary>
        /// Warns when a line item master's quantity is not a multiple of its SKU order increment.
        /// Brands listed in BrandsDisableOrderIncrement are exempt from this check.
        /// </summary>
        private bool ValidateLineItemMasterQuantity(clsQuotation quote, clsApplicationObject appObject)
        {
            QuoteHeaderErrorList oMessages = new QuoteHeaderErrorList();

            // Validate LineItemMaster quantity
            foreach (clsLineItemMaster lineItemMaster in quote.LineItemMasters)
            {
                if (!VALDENORCustomConfiguration.BrandsDisableOrderIncrement.Contains(lineItemMaster.BrandID))
                {
                    if (lineItemMaster.LineItems.Count > 0)
                    {
                        // Only the first line item's SKU info is read, and it is taken as the
                        // increment for the whole master.
                        clsLineItem lineItem = lineItemMaster.LineItems[0];
                        if (lineItem.ExtraDataClass.ExtraFields["SKUInfo"] != null)
                        {
                            int orderIncrement = VALDENORShared.RetrieveSKULineExtraField(lineItem.ExtraDataClass.ExtraFields["SKUInfo"].Value).OrderIncrement;
                            // An increment of 0 or less disables the check. For example, with an
                            // increment of 12, a quantity of 24 passes and 25 is flagged.
                            if (orderIncrement > 0 && lineItemMaster.Quantity % orderIncrement != 0)
                            {
                                QuoteHeaderError oError = new QuoteHeaderError();
                                oError.ErrorMessage = string.Format(Strings.LineItemWillNotBeProcessed, lineItemMaster.Number, orderIncrement);
                                oError.ErrorType = ErrorTypes.Warning;
                                // Each mismatch is collected as a warning, so all offending lines
                                // appear together in a single dialog.
                                oMessages.Add(oError);
                            }
                        }
                    }
                }
            }

            // The order continues only when the user chooses Ignore in the errors dialog; any
            // other result cancels it.
            if ((oMessages.Count > 0) && (new FormMTNOrderValidationErrors(oMessages, appObject).ShowDialog() != DialogResult.Ignore))
            {
                return false;
            }

            return true;
        }

        #region Note Warning

        /// <summary>
        /// This event is called after add line item note save.
        /// If the note is configured to be warned user, a warning message will be shown as an reminder.
        /// </summary>
        /// <param name="param"></param>
        public override void AfterLineItemNoteSave(AfterLineItemNoteSaveParameters param)
        {
            // Line notes are only checked when they are non-empty; the runtime note information
            // supplies which line tabs are visible.
            if (!string.IsNullOrEmpty(param.LineItem.LINotes))
            {
                this.DisplayNoteWarningMessage(param.LineItem.LINotes, param.AppObject, param.NoteRuntimeInformations);
            }
        }

        /// <summary>
        /// Paser node from XML by a given number.
        /// </summary>
        /// <param name="noteXMLDoc">XmlDocument</param>
        /// <param name="NoteNumber">Number which need to parse</param>
        /// <param name="appObject">clsApplicationObject</param>
        /// <returns></returns>
        private string ParseNoteFromXML(XmlDocument noteXMLDoc, int NoteNumber, clsApplicationObject appObject)
        {
            // The note text is resolved against both the structure stored in the XML and the
            // configured structure, so notes saved in either layout can be read.
            NoteStructureVersion dataStructure = NotesHelper.GetDataStructure(noteXMLDoc);
            NoteStructureVersion configuredStructure = appObject.AppConfig.NoteStructure;
            string noteText = string.Empty;
            string authorText,
                   dateText,
                   unforcedPreviousUserText;

            // Only the note text is used here; the author, date and previous-user outputs are
            // discarded.
            NotesHelper.DetermineNoteTextFromXML(noteXMLDoc, NoteNumber, dataStructure, configuredStructure, appObject.User.UserName, out noteText, out unforcedPreviousUserText, out authorText, out dateText, false);

            return noteText;
        }

        /// <summary>
        /// Display a warning message based on a note number and a note of xml type.
        /// The message should match both the number and the type of configurated in the database.
        /// and tab number needs to be visible.
        /// </summary>
        /// <param name="messageType"></param>
        /// <param name="noteXML"></param>
        /// <param name="appObject"></param>
        /// <param name="visibleCommentTabNumbers"></param>
        private void DisplayNoteWarningMessage(MessageType messageType, string noteXML, clsApplicationObject appObject, List<int> visibleCommentTabNumbers)
        {
            // Any failure, such as malformed note XML or a missing configuration, is swallowed, so
            // a warning problem can never block saving or ordering.
            try
            {
                // Quote tab number can be 1 - 6, line tab can be 2 - 6. Get the visible tab number list before call this function.
                if (visibleCommentTabNumbers != null && visibleCommentTabNumbers.Count > 0 && !string.IsNullOrEmpty(noteXML))
                {
                    List<string> warningMessages = new List<string>();
                    List<int> noteNumbers = new List<int>();

                    // Parse notes
                    XmlDocument noteXMLDoc = new XmlDocument();
                    noteXMLDoc.LoadXml(noteXML);
                    // A tab is only considered when it is visible and its note has text; empty
                    // notes never trigger a warning.
                    foreach (int visibleTabNumber in visibleCommentTabNumbers)
                    {
                        if (!string.IsNullOrEmpty(this.ParseNoteFromXML(noteXMLDoc, visibleTabNumber, appObject)))
                        {
                            noteNumbers.Add(visibleTabNumber);
                        }
                    }

                    if (noteNumbers.Count > 0)
                    {
                        // Matching depends on the message type (quote or line), the tab numbers
                        // and the current user.
                        warningMessages = VALDENORCustomConfiguration.NoteWarningMessages.FindMatchNoteWarningMessage(messageType, noteNumbers, appObject.User);
                        if (warningMessages.Count > 0)
                        {
                            FENMEROMessageBox oMessageBox = new FENMEROMessageBox();
                            oMessageBox.FormIcon = appObject.AppConfig.ApplicationIconActual;
                            oMessageBox.Icon = StandardMessageBoxIcons.Exclamation;
                            oMessageBox.Caption = "Note Warning Message";
                            // All matching messages are combined into a single box, one per line.
                            oMessageBox.Text = string.Join(Environment.NewLine, warningMessages.ToArray());

                            FENMEROMessageBoxButton oButton;
                            oButton = new FENMEROMessageBoxButton();
                            oButton.IsCancelButton = false;
                            oButton.Text = "OK";
                            oButton.Value = "OK";
                            oMessageBox.AddButton(oButton);
                            oMessageBox.Show();
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Display a warning message based on a note number and a note of xml type.
        /// The message should match both the number and the type of configurated in the database.
        /// and tab number needs to be visible.
        /// </summary>
        /// <param name="noteXML"></param>
        /// <param name="appObject"></param>
        private void DisplayNoteWarningMessage(string noteXML, clsApplicationObject appObject)
        {
            // Check visible tab number
            List<int> visibleCommentTabNumbers = new List<int>();
            // Assumes QuoteNoteConfigs holds at least six entries; fewer would throw here, outside
            // the try block.
            for (int i = 0; i < 6; ++i)
            {
                if (appObject.AppConfig.QuoteNoteConfigs[i].VisibleAtQuoteLevel)
                {
                    // The index in the QuoteNoteConfigs is from 0 and the tab number is from 1.
                    // So the visible tab is integrate of the index of visible tab needs to 1.
                    visibleCommentTabNumbers.Add(i + 1);
                }
            }

            // The converted tab numbers are 1-based; for example, entries at index 0 and 2 give
            // tabs 1 and 3.
            this.DisplayNoteWarningMessage(MessageType.Quote, noteXML, appObject, visibleCommentTabNumbers);
        }

        /// <summary>
        /// Display a warning message based on a note number and a note of xml type.
        /// The message should match both the number and the type of configurated in the database.
        /// and tab number needs to be visible.
        /// </summary>
        /// <param name="noteXML"></param>
        /// <param name="appObject"></param>
        /// <param name="noteConfigrations"></param>
        private void DisplayNoteWarningMessage(string noteXML, clsApplicationObject appObject, List<NoteRuntimeInformation> noteConfigrations)
        {
            // Check visible tab number
            List<int> visibleCommentTabNumbers = new List<int>();
            // Assumes the runtime list holds at least six entries; fewer would throw here, outside
            // the try block.
            for (int i = 0; i < 6; ++i)
            {
                if (noteConfigrations[i].IsVisible)
                {
                    // The index in the QuoteNoteConfigs is from 0 and the tab number is from 1.
                    // So the visible tab is integrate of the index of visible tab needs to 1.
                    visibleCommentTabNumbers.Add(i + 1);
                }
            }

            this.DisplayNoteWarningMessage(MessageType.Line, noteXML, appObject, visibleCommentTabNumbers);
        }

        #endregion

        public override bool UpdateAllLineItemWarranties(UpdateLineItemWarrantiesData Params)
        {
            // The quote error is cleared only when the base update succeeded, in the Custom
            // context, with status setting requested.
            bool resultVal = base.UpdateAllLineItemWarranties(Params);
            // If the custom xml doesn't have the custom warranty section, the default warranty will be loaded.
            // We need to update the quote and item warranties in this case.
            if (resultVal && Params.Context == WarrantyUpdateContext.Custom && Params.SetStatuses)
            {
                Params.Quote.QuoteError = QuoteErrors.NoError;
                Params.Quote.QuoteErrorMessage = string.Empty;
            }

            return resultVal;
        }

        private bool ValidateShippingBranch(clsQuotation oQuote, clsApplicationObject oAppObject)
        {
            // The shipping branch check only applies to non-manufacturer users who hold the
            // view-all right and when the quote has a sales rep.
            string salesPersonID = GetQuoteHeaderFieldValue(oQuote.QuoteHeader.QuoteHeaderXML, "salespersonID");
            if (!string.IsNullOrEmpty(salesPersonID) && !oAppObject.User.Manufacturer && oAppObject.User.ValidateSecurity("VALDENOR_CanViewAllShippingBranches"))
            {
                string shippingBranch = GetQuoteHeaderFieldValue(oQuote.QuoteHeader.QuoteHeaderXML, "shippingbranch");
                if (!string.IsNullOrEmpty(shippingBranch))
                {
                    TelreRex.LocalDataAccess localDataAccess = new TelreRex.LocalDataAccess
                    {
                        StandardLocalDataAccess = oAppObject.LocalDataAccess
                    };
                    // The salesperson ID must be a GUID; any other non-empty text makes the Guid
                    // constructor throw.
                    ShippingBranchList oShippingBranches = localDataAccess.GetShippingBranches(oAppObject.AppConfig, new Guid(salesPersonID));
                    bool isMatch = false;
                    foreach (ShippingBranch oShippingBranch in oShippingBranches)
                    {
                        // The IDs are compared as strings, so the header value must match
                        // Guid.ToString() formatting (lowercase, with hyphens) to count as a
                        // match.
                        if (oShippingBranch.ShippingBranchID.ToString() == shippingBranch)
                        {
                            isMatch = true;
                            break;
                        }
                    }

                    if (!isMatch)
                    {
                        FENMEROMessageBox messageBox = new FENMEROMessageBox();
                        messageBox.FormIcon = oAppObject.AppConfig.ApplicationIconActual;
                        messageBox.Icon = StandardMessageBoxIcons.Warning;
                        messageBox.Caption = Strings.OrderValidation;
                        messageBox.Text = "The assigned shipping branch is not associated to the sales rep on the quote. Do you want to continue?";

                        FENMEROMessageBoxButton buttonYes = new FENMEROMessageBoxButton();
                        buttonYes.IsCancelButton = false;
                        buttonYes.Text = "Yes";
                        buttonYes.Value = "Yes";
                        messageBox.AddButton(buttonYes);

                        FENMEROMessageBoxButton buttonNo = new FENMEROMessageBoxButton();
                        buttonNo.IsCancelButton = true;
                        buttonNo.Text = "No";
                        buttonNo.Value = "No";
                        messageBox.AddButton(buttonNo);
                        // A mismatch is only a warning; the user may continue, and anything but
                        // Yes cancels.
                        if (messageBox.Show() != buttonYes.Value)
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        private bool ValidateBusinessSegment(clsQuotation oQuote, clsApplicationObject oAppObject)
        {
            string salesPersonID = GetQuoteHeaderFieldValue(oQuote.QuoteHeader.QuoteHeaderXML, "salespersonID");
            // A business segment of 0 or less means none is selected and skips the check.
            if (!string.IsNullOrEmpty(salesPersonID) && !oAppObject.User.Manufacturer && oAppObject.User.ValidateSecurity("VALDENOR_CanViewAllBusinessSegments") && oQuote.BusinessSegment > 0)
            {
                TelreRex.LocalDataAccess localDataAccess = new TelreRex.LocalDataAccess
                {
                    StandardLocalDataAccess = oAppObject.LocalDataAccess
                };
                BusinessSegmentList busSeg = localDataAccess.GetBusinessSegments(oAppObject.AppConfig, new Guid(salesPersonID));
                bool isMatch = false;
                foreach (BusinessSegment seg in busSeg)
                {
                    if (seg.ID == oQuote.BusinessSegment)
                    {
                        isMatch = true;
                        break;
                    }
                }

                if (!isMatch)
                {
                    FENMEROMessageBox messageBox = new FENMEROMessageBox();
                    messageBox.FormIcon = oAppObject.AppConfig.ApplicationIconActual;
                    messageBox.Icon = StandardMessageBoxIcons.Warning;
                    messageBox.Caption = Strings.OrderValidation;
                    messageBox.Text = "The selected market is not associated with the sales rep on the quote. Do you want to continue?";

                    FENMEROMessageBoxButton buttonYes = new FENMEROMessageBoxButton();
                    buttonYes.IsCancelButton = false;
                    buttonYes.Text = "Yes";
                    buttonYes.Value = "Yes";
                    messageBox.AddButton(buttonYes);

                    FENMEROMessageBoxButton buttonNo = new FENMEROMessageBoxButton();
                    buttonNo.IsCancelButton = true;
                    buttonNo.Text = "No";
                    buttonNo.Value = "No";
                    messageBox.AddButton(buttonNo);
                    if (messageBox.Show() != buttonYes.Value)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// This event is called after there is any change on quote level in New Quote Dialog.
        /// If the change is update client, set the Busisness Segment combobox to the default value which is retrieved from the client.
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public override bool AfterAChangeInNewQuoteControlRefreshUI(AfterAChangeInNewQuoteControlRefreshUIParam param)
        {
            // Only a client change from either client picker resets the business segment.
            if (param.ChangedControl.Name == "listClients" || param.ChangedControl.Name == "clientSearchControl2")
            {
                if (param.UpdateControls.ContainsKey("comboBusinessSegment"))
                {
                    Control BusinessSegmentControl = param.UpdateControls["comboBusinessSegment"] as Control;
                    // When the client is cleared (an empty GUID), the combo box is left as it is.
                    if (param.ClientID != Guid.Empty)
                    {
                        // Get buisness segment code from client's extra field
                        string busSegCode = this.GetClientExtraField(param.AppObject, (int)enumClientExtraFields.BusinessSegment, param.ClientID);
                        ComboBox s = (ComboBox)BusinessSegmentControl;
                        if (s.Items.Count > 0)
                        {
                            if (!string.IsNullOrEmpty(busSegCode))
                            {
                                // An unknown code gives 0, and then no item is selected; the
                                // current selection stays as it was.
                                int busggId = this.GetBusinessSegment(param.AppObject, busSegCode);
                                foreach (BusinessSegment segment in s.Items)
                                {
                                    if (busggId == segment.ID)
                                    {
                                        s.SelectedItem = segment;
                                        break;
                                    }
                                }
                            }
                            // Set ComboBox back to default/empty
                            else
                            {
                                // Index 0 is assumed to be the default or empty entry.
                                s.SelectedIndex = 0;
                            }
                        }
                    }
                }
            }

            return base.AfterAChangeInNewQuoteControlRefreshUI(param);
        }

        /// <summary>
        /// Validate service community. Passes if the user is manufacturer and service community is not matched with service community data in sql, the user will be prompted to select or give up submission
        /// 
        /// </summary>
        /// <param name="oQuote">ZALDETIA.CommonLibrary.Quotation.clsQuotation</param>
        /// <param name="oAppObject">ZALDETIA.ApplicationObject.clsApplicationObject</param>
        /// <returns></returns>
        private bool IsServiceCommunityValid(clsQuotation oQuote, clsApplicationObject oAppObject)
        {
            // Only manufacturer users placing service child quotes are checked.
            if (oQuote.ExtraFields != null && oAppObject.User.Manufacturer && oQuote.ChildType == ChildQuoteTypes.Service)
            {
                // Extra field 3 holds the service community ID; "0" and empty both count as none
                // selected.
                string serviceCommunityID = oQuote.ExtraFields[3].ToString();
                TelreRex.RemoteDataAccess dbAPI = new RemoteDataAccess();
                if (string.IsNullOrEmpty(serviceCommunityID) || serviceCommunityID == "0" || !dbAPI.IsServiceCommunityValid(oAppObject.AppConfig.SQLServerConnectionString, serviceCommunityID))
                {
                    // Only an explicit No cancels; the user may proceed with an invalid community.
                    if (MessageBox.Show("A valid Service Community has not been selected. Do you wish to continue?", "Order Error", MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.No)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        private string GetCustomQuoteHeaderInnerFieldValue(clsQuotation oQuote, string field)
        {
            string fieldVal = string.Empty;
            // Get the custom quote header xml
            if (!string.IsNullOrEmpty(oQuote.QuoteHeader.QuoteHeaderXML))
            {
                XmlDocument xDocHeader = new XmlDocument();
                xDocHeader.LoadXml(oQuote.QuoteHeader.QuoteHeaderXML);
                // Returns the inner text of the first element child with the given name under
                // CustomQuoteHeader, or empty when the XML, the node or the field is missing.
                XmlNode customQuoteNode = xDocHeader.SelectSingleNode("QuoteHeaderXML/QuoteHeaderData/QuoteHeader/customcontrol/CustomQuoteHeader");
                if (customQuoteNode != null)
                {
                    foreach (XmlNode customField in customQuoteNode.ChildNodes)
                    {
                        if (customField.NodeType == XmlNodeType.Element && field == customField.Name)
                        {
                            fieldVal = customField.InnerText;
                            break;
                        }
                    }
                }
            }

            return fieldVal;
        }

        /// <summary>
        /// Gets the ID of the first business segment found for the code
        /// </summary>
        /// <param name="appObject">ApplicationObject to to get data</param>
        /// <param name="BusSegmentCode">Business Segment Code for row to search on</param>
        /// <returns>Either business segment ID or 0</returns>
        private int GetBusinessSegment(clsApplicationObject appObject, string BusSegmentCode)
        {
            int busSegID = 0;
            BusinessSegmentList businessSegmentDataSet = null;
            if (!appObject.User.Manufacturer)
            {
                businessSegmentDataSet = appObject.LocalDataAccess.GetBusinessSegments(BusSegmentCode);
            }
            else
            {
                businessSegmentDataSet = appObject.RemoteDataAccessSQL.GetBusinessSegments(BusSegmentCode);
            }

            if (businessSegmentDataSet != null && businessSegmentDataSet.Count > 0)
            {
                // When several segments share a code, the first row wins; no match gives 0.
                busSegID = businessSegmentDataSet[0].ID;
            }
            return busSegID;
        }

        private string GetClientExtraField(clsApplicationObject appObject, int ExtraField, Guid clientID)
        {
            string extraFieldValue = string.Empty;
            if (!appObject.User.Manufacturer)
            {
                extraFieldValue = appObject.LocalDataAccess.GetClientExtraField(clientID, ExtraField);
            }
            else
            {
                extraFieldValue = appObject.RemoteDataAccessSQL.GetClientExtraField(clientID, ExtraField);
            }
            return extraFieldValue;
        }

        #endregion

        #region Tab Handling

        /// <summary>
        /// This event is fired before the Quote moves from tab to tab on the QuoteMasterControl.  Operations that can be used for error checking or passing information.
        /// You return an Enumeration value that will be followed by the QuoteMasterControl.
        /// 
        /// This is a synchronous programming point.
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public override MasterControlTabIndexChangedResults MasterControlTabIndexChanged(MasterControlTabIndexChangedParam param)
        {
            MasterControlTabIndexChangedResults results = new MasterControlTabIndexChangedResults();

            // Refresh lines if Update All from the Pricing Tab
            if (param.DestinationTab == QuoteTabs.SingleLine)
            {
                results.RefreshLines = true;
            }

            if (param.StartingTab == QuoteTabs.Header && UpdatePKForQuoteHeaderChange(param.Quote, param.AppObject))
            {
                results.RefreshLines = true;
            }

            #region Inability To Access Film Characteristics
            //Inform the users that lead time is not updated when app object's web service is not available
            if (!param.AppObject.NetworkIsAvailable && param.Quote.LineItemMasters.Count > 0 && param.DestinationTab == QuoteTabs.Header && param.Quote.GetSpecialHeaderData("LeadTimeWarning") == "yes")
            {
                MessageBox.Show(Strings.LeadTimeWebAPIUnavailable);
                param.Quote.SetSpecialHeaderData("LeadTimeWarning", "no");
            }
            #endregion
            return results;
        }

        /// <summary>
        /// Marks the quote dirty and updates the lead time after the update button action.
        /// </summary>
        /// <param name="param"></param>
        public override void AfterUpdateBtnAction(AfterUpdateBtnActionParam param)
        {
            // The quote is marked dirty before the lead time call, so the update is saved even
            // when the call is skipped.
            param.Quote.OnSetQuoteDirty(true, param.Quote);

            #region Inability To Access Film Characteristics
            //Call web API to calculate lead time

            if (param.AppObject.NetworkIsAvailable)
            {
                if (AlviLin.VALDENORCustomConfiguration.VALDENOR_UseAPILeadTime)
                {
                    CallWebAPIForLeadTime(param.Quote, param.AppObject);
                }
            }
            else
            {
                // When offline, a flag is set so the user is told on the next visit to the header
                // tab.
                param.Quote.SetSpecialHeaderData("LeadTimeWarning", "yes");
            }
            #endregion

            this.RefreshQuote = true;
        }

        /// <summary>
        /// This event is called after a new quote that is called via the Create Quote From Template was created and
        /// the Header Has been updated, The Header will be saved after this event is called and all changes made in this event
        /// Are saved as well.  If you need to alter Q# or check in Create Quote From Template this is the event to do so.
        /// </summary>
        /// <param name="param"></param>
        public override AfterCreateQuoteFromTemplateResults AfterCreateQuoteFromTemplate(AfterCreateQuoteFromTemplateParam param)
        {
            AfterCreateQuoteFromTemplateResults results = base.AfterCreateQuoteFromTemplate(param);
            // Update incomplete custom info after create new quote from template which called from lot size prompt window
            results.SkipUpdatePK = false;

            return results;
        }

        /// <summary>
        /// This event is fired before the warning is shown to the user about printing  a quote that is not in booked status
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public override BeforePrintQuoteWarningResults BeforePrintQuoteWarning(BeforePrintQuoteWarningParam param)
        {
            BeforePrintQuoteWarningResults results = base.BeforePrintQuoteWarning(param);
            // When a pending header update ran, the freight charges are flagged for the print
            // step, and the host's own product-key update is skipped because one has just run.
            if (this.UpdatePKForQuoteHeaderChange(param.Quote, param.AppObject))
            {
                param.Quote.SetSpecialHeaderData("CalculateFreightCharges", "true");
                results.SkipUpdatePK = true;
            }

            return results;
        }

        /// <summary>
        /// This event is called right before g1_printing is called.  This allows the user to save or do any last minute calculations or data population before the quote is printed.  This is not the time to do validation.
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public override bool BeforeQuotePrint(BeforeQuotePrintParameters param)
        {
            // Charges are recalculated only once per flag, and the flag is reset so that later
            // prints do not repeat the work.
            if (param.Quote.GetSpecialHeaderData("CalculateFreightCharges") == "true")
            {
                this.CalculateAdditionalLineSetupCharges(param.AppObject, param.Quote, null, null, null);
                this.CalculateFITripSetupCharges(param.AppObject, param.Quote, null, null);
                this.CalculateMinimumServiceCharge(param.Quote, param.AppObject);
                param.Quote.SetSpecialHeaderData("CalculateFreightCharges", "false");
                param.RefreshLinesAndMarkQuoteDirty = true;
            }

            return base.BeforeQuotePrint(param);
        }

        /// <summary>
        /// Runs the product-key update only when the header flagged it with "true", then clears the
        /// flag so it runs only once; returns whether it ran.
        /// </summary>
        private bool UpdatePKForQuoteHeaderChange(clsQuotation quote, clsApplicationObject appObject)
        {
            bool refreshUI = false;
            if (quote != null && quote.GetSpecialHeaderData("QuoteHeaderRunUpdatePK") == "true")
            {
                this.UpdatePKandRecalculateSetupCharges(appObject, quote);
                quote.SetSpecialHeaderData("QuoteHeaderRunUpdatePK", "false");
                refreshUI = true;
            }

            return refreshUI;
        }

        #endregion

    }
}
