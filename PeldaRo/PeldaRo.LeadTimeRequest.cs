/*
 * Adds order and quote behaviour to the PeldaRo programming point: discount checks on line items,
 * hiding of dealer price fields, and a background lead time calculation. CheckDiscount looks up
 * every line item's price group discount, either through the web service or a local database. It
 * stops the order with a message when any discount is missing, and otherwise passes the affected
 * line item masters to RunUpdatePK. CallWebAPIForLeadTime starts a BackgroundWorker that gathers
 * line item data, calculates lead times, writes them back to the line items and the database, and
 * shows the longest one. CashDepositRules holds non-overlapping amount ranges read from XML and
 * returns the deposit percent for an amount.
 */
namespace PeldaRo
{
    using ZALDETIA.ApplicationObject;
    using ZALDETIA.CommonLibrary;
    using ZALDETIA.CommonLibrary.Quotation;
    using ZALDETIA.CommonLibrary.Quotation.Tax;
    using ZALDETIA.ParadigmPlus.ProgrammingPoints;
    using ZALDETIA.ParadigmPlus.WebCommon;
    using AlviLin;
    using TelreRex;
    using PelriTix;
    using System;
    using System.Collections.Generic;
    using System.Data.SqlClient;
    using System.Linq;
    using System.Windows.Forms;
    using System.ComponentModel;
    using System.Threading;

    using System.Drawing;
    using System.Xml;


    public partial class PeldaRo : ZALDETIA.ParadigmPlus.ProgrammingPoints.AProgrammingPoints
    {
        /// <summary>
        /// Static, so one dictionary is shared by every PeldaRo instance in the process rather than
        /// kept per quote.
        /// </summary>
        private static Dictionary<Guid, DiscountReasonVars> m_oDiscountReasons = new Dictionary<Guid, DiscountReasonVars>();
        private static Dictionary<Guid, QuoteExpirationFlag> m_dctQuotesToExpiration = new Dictionary<Guid, QuoteExpirationFlag>();


        /// <summary>
        /// Returns false when the order must not go ahead, which happens when a price group has no
        /// matching discount or when RunUpdatePK returns anything but OK. A quote with no price
        /// groups returns true without calling the update.
        /// </summary>
        private bool CheckDiscount(clsQuotation quote, clsApplicationObject appObject)
        {
            string orderValidation = string.Empty;

            List<Guid> lineItems = new List<Guid>();

            string integrationID = string.Empty;


            // Stays true when no master needs checking or every discount exists and no update was
            // needed.
            bool bReturn = true;

            foreach (clsLineItemMaster itemMst in quote.LineItemMasters)
            {
                // Masters with no "Price Group" field on any item are skipped entirely, so the
                // integration ID is never fetched for them.
                if (this.IsNeedToCheckDiscount(itemMst))
                {
                    if (string.IsNullOrEmpty(integrationID))
                    {
                        // Fetched at most once per call, on the first master that needs a check,
                        // and reused for every later lookup.
                        integrationID = appObject.DataAccess.GetClientIntegrationID(quote.ClientID);
                    }

                    foreach (clsLineItem item in itemMst.LineItems)
                    {
                        var priceGroup = GetDiscountName(item);

                        // An item whose field is missing or has an empty value yields an empty
                        // name and is neither checked nor reported.
                        if (!string.IsNullOrEmpty(priceGroup))
                        {                            
                            if (this.IsExistingDiscount(appObject, integrationID, priceGroup))
                            {
                                // The master ID is added once per found item, so a master with
                                // three priced items appears three times in the list passed to
                                // RunUpdatePK.
                                lineItems.Add(itemMst.LineItemMasterID);
                            }
                            else
                            {
                                // Every missing discount is collected, so the user sees all
                                // failing line numbers in one message instead of stopping at the
                                // first.
                                orderValidation = orderValidation + Strings.ADiscountWasNotFoundForLineItem + GetLineItemNumber(itemMst, item) + Environment.NewLine;
                            }
                        }
                    }
                }
            }

            // Any missing discount blocks the update step completely; RunUpdatePK only runs when
            // every price group was found.
            if (string.IsNullOrEmpty(orderValidation))
            {
                if (lineItems.Count > 0)
                {
                    bool bHasFatalErrors = false;


                    System.Windows.Forms.DialogResult result = this.RunUpdatePK(appObject, quote, lineItems,
                                                                                                        true, true, false, true, false, false, true, false, false, System.Globalization.CultureInfo.InvariantCulture.LCID, UpdateLocations.None, LineItemsOutOfDateReason.GenericUpdate, false, out bHasFatalErrors, true,
                                                                                                        false, false, 0, null);

                    // If equal to OK, then order can continue, otherwise let the user change things.
                    if (result != System.Windows.Forms.DialogResult.OK)
                    {
                        bReturn = false;
                    }
                }
            }
            else
            {
                MessageBox.Show(orderValidation, Strings.OrderValidation, MessageBoxButtons.OK);

                bReturn = false;
            }

            return bReturn;
        }



        /// <summary>
        /// Manufacturer users check through the service returned by CreateCustomCPServicesWCF;
        /// everyone else checks through LocalDataAccess using the application config.
        /// </summary>
        private bool IsExistingDiscount(clsApplicationObject appObject, string integrationID, string priceGroup)
        {
            bool result = false;

            if (appObject.User.Manufacturer)
            {
                PelriTix.IPGCWebService wsVALDENOR = CreateCustomCPServicesWCF(appObject);
                
                var parameter = new IsExistingDiscountParameters();
                parameter.IntegrationID = integrationID;
                parameter.DiscountName = priceGroup;

                var response = wsVALDENOR.IsExistingDiscount(parameter);

                if(response.ServiceReturnCode == ReturnCodes.Success)
                {
                    result = response.IsExisting;
                }
                else
                {
                    // A non-success return code throws instead of returning false, so
                    // CheckDiscount does not treat a service failure as a missing discount and the
                    // exception leaves that method.
                    throw new Exception("Could not check if the discount exists." + response.ReturnCodeDetails);
                }
            }
            else
            {
                LocalDataAccess localDataAccess = new LocalDataAccess();
                result = localDataAccess.IsExistingDiscount(appObject.AppConfig, integrationID, priceGroup);
            }

            return result;
        }



        /// <summary>
        /// Returns the "Price Group" extra field value, or an empty string when the field is
        /// absent.
        /// </summary>
        private string GetDiscountName(clsLineItem item)
        {
            string priceGroup = string.Empty;

            if (item.ExtraDataClass.ExtraFields["Price Group"] != null)
            {
                priceGroup = item.ExtraDataClass.ExtraFields["Price Group"].Value;
            }

            return priceGroup;
        }



        /// <summary>
        /// True as soon as any item of the master carries a "Price Group" field, even if its value
        /// is empty.
        /// </summary>
        private bool IsNeedToCheckDiscount(clsLineItemMaster oMaster)
        {
            foreach (clsLineItem oItem in oMaster)
            {
                if (oItem.ExtraDataClass.ExtraFields["Price Group"] != null)
                {
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Only users granted the VALDENOR_HideDealerPriceOnManualLineForm security right lose the
        /// dealer price label and textbox.
        /// </summary>
        public override void CustomizeManualLineForm(CustomizeManualLineFormParameters parammeter)
        {
            base.CustomizeManualLineForm(parammeter);

            if (parammeter.User.ValidateSecurity("VALDENOR_HideDealerPriceOnManualLineForm"))
            {
                // Fields must contain an entry keyed "lblPrice", because First throws when no
                // entry matches.
                KeyValuePair<string, Control> priceLabel = parammeter.Fields.First(c => c.Key == "lblPrice");
                if (priceLabel.Key != null && priceLabel.Value != null)
                {
                    priceLabel.Value.Visible = false;
                }

                KeyValuePair<string, Control> priceTextBox = parammeter.Fields.First(c => c.Key == "txtDealerPrice");
                if (priceTextBox.Key != null && priceTextBox.Value != null)
                {
                    priceTextBox.Value.Visible = false;
                }
            }
        }

        #region Lead Time Methods

        /// <summary>
        /// The progress bar value acts as the busy marker: 0 means no request is running, so a
        /// second call while a request runs only shows the progress form again instead of starting
        /// another worker.
        /// </summary>
        private void CallWebAPIForLeadTime(clsQuotation oQuote, clsApplicationObject oAppObject)
        {
            // Only the quote and the connection string go to the worker, so the background code
            // does not reach into the application object.
            CalculateLeadTimeParameter param = new CalculateLeadTimeParameter(oQuote, oAppObject.AppConfig.SQLServerConnectionString);

            // Set up progress bar color, style and message
            SetProgressBarForm(System.Drawing.Color.ForestGreen,
                                System.Windows.Forms.ProgressBarStyle.Continuous,
                                "Lead Time Web Call Progress",
                                "Lead Time Web Call Is Not Complete"
                               );


            // Allow the background web call to be cancelled
            m_oBackgroundWorker.WorkerSupportsCancellation = true;

            // If no request has been made for lead time, execute webcall
            if (m_ProgressBarForm.progressBar.Value == 0)
            {
                m_oBackgroundWorker.RunWorkerAsync(param);
            }
            else
            {
                //If Request is in progress then we want to show the form again.
                m_ProgressBarForm.Show();
            }

        }

        // Can use simple method like this to set progress bar to certain characteristics
        private void SetProgressBarForm(Color color,
                                        ProgressBarStyle style,
                                        string sHeader,
                                        string sMessage)
        {
            // Changes only the look and text of the shared progress form; it does not touch the
            // bar's value, which the lead time code uses as its busy marker.
            m_ProgressBarForm.progressBar.ForeColor = color;
            m_ProgressBarForm.progressBar.Style = style;
            m_ProgressBarForm.Text = sHeader;
            m_ProgressBarForm.Message.Text = sMessage;
        }

        // Runs the action on the thread that owns the control.
        private void RunOnControlThread(Control control, MethodInvoker action)
        {
            if (control.InvokeRequired)
            {
                control.Invoke(action);
            }
            else
            {
                action();
            }
        }

        /// <summary>
        /// The form is hidden only when exactly one VALDENORProgressBar is open. The value is reset
        /// to 0 whether or not the form was hidden, so the next call starts a new request.
        /// </summary>
        private void RefreshProgressBarAfterLeadTimeRequest(object sender, RunWorkerCompletedEventArgs e)
        {
            // Because the value is written back to 0 at the end, CallWebAPIForLeadTime will start
            // a new request on its next call.
            if (Application.OpenForms.OfType<AlviLin.VALDENORProgressBar>().Count() == 1)
            {
                m_ProgressBarForm.progressBar.Value = 100;
                m_ProgressBarForm.Hide();
            }

            if (e.Error != null)
            {
                // A failure in the background work shows here with the exception message, and
                // RefreshQuote is left unchanged.
                MessageBox.Show("Lead Time Web Call Is Not Complete" + Environment.NewLine + e.Error.Message, "Lead Time Web Call Progress", MessageBoxButtons.OK);
            }
            else
            {
                // Only a successful run marks the quote for refresh, so the lead times written by
                // the worker get reloaded.
                this.RefreshQuote = true;
            }
            m_ProgressBarForm.progressBar.Value = 0;
        }

        /// <summary>
        /// Does the lead time work that RunWorkerAsync starts, and may run off the UI thread, so
        /// every touch of the progress bar or text box goes through RunOnControlThread. The bar
        /// steps through 5, 50, 70 and 90 as the stages finish.
        /// </summary>
        private void CallWebAPIForLeadTime(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            RunOnControlThread(m_ProgressBarForm.progressBar, delegate { m_ProgressBarForm.progressBar.Value = 5; });

            // With no argument, only the 5 percent step runs and nothing is calculated or written.
            if (e.Argument != null)
            {
                int iLongestLeadTime = 0;
                CalculateLeadTimeParameter param = (CalculateLeadTimeParameter)e.Argument;

                // Builds one LineItemData per line item of every master before the calculation.
                List<LineItemData> oLineItemData = FillCalculateLeadTimeParameter(param.Quote,param.SQLConnectionString);

                RunOnControlThread(m_ProgressBarForm.progressBar, delegate { m_ProgressBarForm.progressBar.Value = 50; });


                List<LineItemLeadTimeInfo> oLineItemLeadTime = AlviLin.VALDENORShared.CalculateLeadTime(oLineItemData);

                RunOnControlThread(m_ProgressBarForm.progressBar, delegate { m_ProgressBarForm.progressBar.Value = 70; });

                foreach (clsLineItemMaster clm in param.Quote.LineItemMasters)
                {
                    foreach (clsLineItem LI in clm.LineItems)
                    {
                        // Results are matched to line items by LineItemID; a line item with no
                        // result keeps its old lead time and is left out of the maximum.
                        LineItemLeadTimeInfo oLIInfo = oLineItemLeadTime.FirstOrDefault(x => x.LineItemID.Equals(LI.LineItemID));
                        if (oLIInfo != null)
                        {
                            LI.LeadTime = oLIInfo.LeadTime;
                            // Each found lead time is written to the database immediately, one
                            // call per line item, as well as onto the in-memory line item.
                            RemoteDataAccess.SetLineItemLeadTime(oLIInfo.LineItemID, oLIInfo.LeadTime, param.SQLConnectionString);
                            // Canceled items still get their lead time stored but never set the
                            // maximum. Example: lead times 10 (canceled), 7 and 4 give a longest
                            // lead time of 7.
                            if (iLongestLeadTime < oLIInfo.LeadTime && LI.Canceled == CanceledStatus.NotCanceled)
                            {
                                iLongestLeadTime = oLIInfo.LeadTime;
                            }
                        }
                    }
                }

                RunOnControlThread(m_ProgressBarForm.progressBar, delegate { m_ProgressBarForm.progressBar.Value = 90; });

                // Holds the bar at 90 for one second before the text box is written.
                System.Threading.Thread.Sleep(1000);

                // Shows "0" when no line item received a lead time or all of them are canceled.
                RunOnControlThread(m_LeadTimeTextBox, delegate { m_LeadTimeTextBox.Text = iLongestLeadTime.ToString(); });
                
            }
        }

        /// <summary>
        /// Produces one entry per line item, copying quote-level values such as client, alternate
        /// quote flag, customer date and shipping data into each entry, and using the master's
        /// quantity for every item in that master.
        /// </summary>
        private List<LineItemData> FillCalculateLeadTimeParameter(clsQuotation oQuote, string sqlConnectionString)
        {
            List<LineItemData> oLineItems = new List<LineItemData>();



            // Get the necessary data for the dll to make it the productCollection needed for CalcLeadTime
            foreach (clsLineItemMaster oMaster in oQuote.LineItemMasters)
            {
                foreach (clsLineItem oItem in oMaster.LineItems)
                {
                    LineItemData oLIData = new LineItemData();
                    oLIData.LineItemID = oItem.LineItemID;
                    oLIData.ClientID = oQuote.ClientID;
                    oLIData.Quantity = oMaster.Quantity;
                    oLIData.SKU = oItem.ClientSKUID;
                    oLIData.IsAlternateQuote = oQuote.IsAlternateQuote;
                    oLIData.IsServiceOrder = oQuote.ChildType == ChildQuoteTypes.ServiceOrder;
                    oLIData.CustomerDate = oQuote.CustomerDeliveryDate;
                    oLIData.LeadTime = oItem.LeadTime;
					oLIData.BrandID = oMaster.BrandID;

                    // Read from the custom quote header and passed along with the customer date.
                    oLIData.CustomerDateType = GetCustomQuoteHeaderInnerFieldValue(oQuote, "RequestedDateType"); // need this, otherwise will always use job required date

                    // Will contain all attribute question group, questions, and answers pairs
                    if (oItem.ExtraDataClass.ExtraFields["LeadTimeQuestions"] != null)
                    {
                        oLIData.Questions = ParseQuestionAnswerExtraData(oItem.ExtraDataClass.ExtraFields["LeadTimeQuestions"].Value);
                    }

                    // Shipping method and zone are looked up again for each line item, with a
                    // database call each time, though the quote IDs stay the same.
                    oLIData.ShippingMethod = RemoteDataAccess.GetShippingMethod(oQuote.ShippingMethodID,sqlConnectionString); ;
                    oLIData.ShippingZone = RemoteDataAccess.GetShippingZone(oQuote.ShippingZoneID, sqlConnectionString);

                    // Only the header value "Yes", in any letter case, sets ShipToJobsite; any
                    // other value gives false.
                    if (VALDENORShared.GetCustomQuoteHeaderFieldValue(oQuote.QuoteHeader.QuoteHeaderXML, "ShipToJobsite").Equals("Yes", StringComparison.InvariantCultureIgnoreCase))
                    {
                        oLIData.ShipToJobsite = true;
                    }
                    else
                    {
                        oLIData.ShipToJobsite = false;
                    }

                    // Only generic part configurator items send the master's unit of measure;
                    // every other item sends an empty string.
                    if (oItem.ConfiguratorType == ConfiguratorTypes.GenericPartConfigurator)
                    {
                        oLIData.UnitOfMeasure = oMaster.PartUnitOfMeasureSource.ToString();
                    }
                    else
                    {
                        oLIData.UnitOfMeasure = string.Empty;
                    }



                    oLineItems.Add(oLIData);
                }

            }

            return oLineItems;
        }

        /// <summary>
        /// Each "|" separated element must have at least three "~" parts, or indexing throws
        /// IndexOutOfRangeException; parts past the third are ignored. Example:
        /// "Frame~Color~White|Glass~Type~Clear" gives two entries.
        /// </summary>
        private List<QuestionData> ParseQuestionAnswerExtraData(string sStringToParse)
        {
            List<QuestionData> oQuestionAnswers = new List<QuestionData>();

            // QuestionGroup~Question~Answer|etc

            string[] sElements = sStringToParse.Split('|');

            foreach (string sq in sElements)
            {
                string[] sQuestionParse = sq.Split('~');

                QuestionData oQ = new QuestionData();

                oQ.QuestionGroup = sQuestionParse[0];
                oQ.Question = sQuestionParse[1];
                oQ.Answer = sQuestionParse[2];

                oQuestionAnswers.Add(oQ);
            }

            return oQuestionAnswers;
        }


        #endregion
    }

    #region Deposit Rules Related Classes
    /// <summary>
    /// One amount band of a cash deposit rule with the percent that applies inside it.
    /// </summary>
    public class CashDepositRuleRange
    {
        public double MinValue { get; set; }
        public double MaxValue { get; set; }
        public double Percent { get; set; }

        public CashDepositRuleRange(double min, double max, double pct)
        {
            MinValue = min;
            // One cent is taken off the upper bound so that adjacent bands do not overlap.
            // Example: (0, 1000, 10) covers 0 to 999.99, so a band starting at 1000 is accepted
            // next to it.
            MaxValue = max - 0.01;

            Percent = pct;
        }

        /// <summary>
        /// Requires a non-negative minimum strictly below the adjusted maximum and a percent from 0
        /// to 100. The -1 defaults used by the XML loader for a missing value therefore always
        /// fail.
        /// </summary>
        public bool IsValid()
        {
            bool result = false;
            if (MinValue >= 0 &&
                MinValue < MaxValue &&
                Percent >= 0 &&
                Percent <= 100)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Two bands are separate only when this one ends at or before the other's start, or starts
        /// strictly after the other's end. Example: an existing band 0 to 999.99 and a new band
        /// (999.99, 2000) count as overlapping, because the new minimum is not greater than 999.99.
        /// </summary>
        public bool HasRangeOverlap(CashDepositRuleRange rangeToCompare)
        {
            bool result = true;
            if (MaxValue <= rangeToCompare.MinValue)
            {
                result = false;
            }
            else if (MinValue > rangeToCompare.MaxValue)
            {
                result = false;
            }
            else
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Both bounds are inclusive. With the one cent adjustment, a value such as 999.995 lies
        /// between bands 0 to 999.99 and 1000 upward and is contained in neither.
        /// </summary>
        public bool Contains(double value)
        {
            bool result = false;
            if (value >= MinValue && value <= MaxValue)
            {
                result = true;
            }

            return result;
        }
    }

    /// <summary>
    /// Holds a list of bands that never overlap, because AddRange rejects invalid or overlapping
    /// bands.
    /// </summary>
    public class CashDepositRules
    {
        private List<CashDepositRuleRange> Ranges { get; set; }

        public CashDepositRules()
        {
            Ranges = new List<CashDepositRuleRange>();
        }

        /// <summary>
        /// Elements must be named Range1, Range2 and so on, matching their position among the
        /// element children. The index advances for every element, so a misnamed or out of order
        /// element is skipped and also shifts the expected names of the ones after it.
        /// </summary>
        public void LoadSerialization(XmlElement element)
        {
            int index = 1;

            foreach (XmlNode childNode in element.ChildNodes)
            {
                XmlElement curEle = childNode as XmlElement;
                if (curEle != null)
                {
                    if (curEle.Name.Equals("Range" + index.ToString()))
                    {
                        bool bIsValid = true;

                        double minRange = -1;
                        double maxRange = -1;
                        double percent = -1;

                        // Read the range data here.
                        foreach (XmlNode rangeValue in childNode.ChildNodes)
                        {
                            // Unknown child names are ignored, and the first value that fails to
                            // parse stops reading this range.
                            switch (rangeValue.Name)
                            {
                                case "Min":
                                    if (!Double.TryParse(rangeValue.InnerText, out minRange))
                                    {
                                        bIsValid = false;
                                    }

                                    break;

                                case "Max":
                                    if (!Double.TryParse(rangeValue.InnerText, out maxRange))
                                    {
                                        bIsValid = false;
                                    }

                                    break;

                                case "Percent":
                                    if (!Double.TryParse(rangeValue.InnerText, out percent))
                                    {
                                        bIsValid = false;
                                    }

                                    break;
                                default:
                                    break;
                            }

                            if (!bIsValid)
                            {
                                break;
                            }
                        }

                        // A range with a missing or unparsable value still reaches AddRange, which
                        // rejects it through IsValid, so bad ranges are dropped without any error.
                        bIsValid = AddRange(new CashDepositRuleRange(minRange, maxRange, percent));
                    }

                    index++;
                }
            }
        }

        /// <summary>
        /// Returns false and leaves Ranges unchanged when the band is invalid or overlaps any band
        /// already added, so the first of two overlapping bands in the XML wins.
        /// </summary>
        private bool AddRange(CashDepositRuleRange rangeToAdd)
        {
            bool result = true;
            if (rangeToAdd.IsValid())
            {
                foreach (CashDepositRuleRange range in Ranges)
                {
                    if (rangeToAdd.HasRangeOverlap(range))
                    {
                        result = false;
                        break;
                    }
                }
            }
            else
            {
                result = false;
            }

            if (result)
            {
                Ranges.Add(rangeToAdd);
            }

            return result;
        }

        /// <summary>
        /// Returns the percent of the first band containing the amount, or 0 when no band contains
        /// it or no bands were loaded.
        /// </summary>
        public double GetPercent(double value)
        {
            double percent = 0;
            foreach (CashDepositRuleRange range in Ranges)
            {
                if (range.Contains(value))
                {
                    percent = range.Percent;
                    break;
                }
            }

            return percent;
        }
    }
    #endregion

    /// <summary>
    /// Makes the protected Channel of ClientBase public, so callers can create a client from any
    /// binding and address and call the service contract T through it.
    /// </summary>
    internal class WcfClient<T> : System.ServiceModel.ClientBase<T> where T : class
    {

        /// <summary>
        /// WCF Client that uses the passed in binding and endpointAddress
        /// </summary>
        /// <param name="binding"></param>
        /// <param name="endpointAddress"></param>
        public WcfClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress endpointAddress) : base(binding, endpointAddress)
        {
        }

        /// <summary>
        /// Get the wcf client channel
        /// </summary>
        public T Channel
        {
            get { return base.Channel; }
        }
    }

    
}
