using System;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Drawing;
using System.Xml.XPath;
using System.Xml.Serialization;

using TelreRex;
using ZALDETIA.ApplicationObject;
using ZALDETIA.ParadigmPlus.ProgrammingPoints;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.CommonLibrary.Scheduling;
using ZALDETIA.CommonLibrary;
using AlviLin;
using ZALDETIA.CustomUIFramework;
using TelneLia;

namespace PeldaRo
{
    /// <summary>
    /// Implements service specific programming points associated with Paradigm Service Plus
    /// </summary>
    public partial class PeldaRo : AProgrammingPoints
    {
        #region Programming Point Overrides

        /// <summary>
        /// Keeps the sales rep, shipping branch, shipping zone and business segment
        /// selections of the quote header in step and recalculates the dependent
        /// charges and fields when one of them changes.
        /// </summary>
        /// <param name="oParam"></param>
        /// <returns></returns>
        public override bool AfterQuoteHeaderFieldValueChange(AfterQuoteHeaderFieldValueChangeParam oParam)
        {
            // Runs for any user change, and also during load when ExtraField is
            // "CalculateSetupCharge". Every handler below also checks IsLoading, so during load
            // only the PK check and the SKU extra field refresh run.
            if (oParam.IsLoading == false || oParam.ExtraField == "CalculateSetupCharge")
            {
                // Starts false, so only ShouldRunUpdatePKAfterQuoteHeaderChange can set the PK
                // flag.
                bool updatePK = false;
                // Convenient references for changing combo box
                ComboBox oShippingZone = new ComboBox();
                // These empty combo boxes stand in for fields missing from oParam.Fields. A
                // missing field then gives a combo with no selection rather than a null reference.
                ComboBox oBranch = new ComboBox();
                ComboBox oSalesPerson = new ComboBox();
                ComboBox oBusinessSegment = new ComboBox();

                if (oParam.Fields.ContainsKey("comboShippingZone"))
                {
                    // get the Shipping Zone combo box
                    oShippingZone = oParam.Fields["comboShippingZone"] as ComboBox;
                }

                if (oParam.Fields.ContainsKey("comboBusinessSegment"))
                {
                    // get the Business Segment combo box
                    oBusinessSegment = oParam.Fields["comboBusinessSegment"] as ComboBox;
                }

                if (oParam.Fields.ContainsKey("comboSalesPerson"))
                {
                    // get the Sales Rep combo box
                    oSalesPerson = oParam.Fields["comboSalesPerson"] as ComboBox;
                }

                if (oParam.Fields.ContainsKey("comboBranch"))
                {
                    // get the Shipping Branch combo box
                    oBranch = oParam.Fields["comboBranch"] as ComboBox;
                }

                // ** ## Start Combo box update processing ##

                // Not loading, and the Sales Rep combo box has been changed
                if (oParam.IsLoading == false && oParam.FieldChanged.Name == "comboSalesPerson")
                {
                    #region Sales Rep Changed

                    // Guid.Empty means no rep is selected. It is written to the header as an empty
                    // string, not as a zero Guid.
                    Guid salesRepID = Guid.Empty;

                    // get selected sales rep
                    if (oSalesPerson.SelectedItem != null)
                    {
                        salesRepID = ((SalesRep)oSalesPerson.SelectedItem).SalesRepID;
                    }

                    // update SalesRepID
                    AlviLin.VALDENORShared.UpdateQuoteHeaderFieldValue(oParam.Quote, "salespersonID", (salesRepID == Guid.Empty) ? "" : salesRepID.ToString());

                    // clear the shipping branch
                    AlviLin.VALDENORShared.UpdateQuoteHeaderFieldValue(oParam.Quote, "shippingbranch", string.Empty);
                    // The branch and segment are cleared before the controls are rebuilt, so the
                    // rebuilt lists start from nothing. Without this, a branch or segment from the
                    // previous rep could stay on the quote.
                    oParam.Quote.ShippingBranchID = Guid.Empty;
                    oParam.Quote.BusinessSegment = 0;

                    // Update shipping branch choices
                    UpdateShippingBranchControl(oParam.AppObject, oParam.Quote, oBranch, salesRepID);

                    // Update business segment combo
                    UpdateBusinessSegmentControl(oParam.AppObject, oParam.Quote, oBusinessSegment, salesRepID);

                    // update shipping zone choices
                    UpdateShippingZoneControl(oParam.AppObject, oParam.Quote, oBranch, oShippingZone);


                    // set the values in the actual fields from the combobox controls
                    ShippingBranch oShippingBranch = oBranch.SelectedItem as ShippingBranch;

                    // The zone and branch are read back from the rebuilt combos, because the
                    // control updates may have preselected an item. A null or empty selection is
                    // stored as Guid.Empty.
                    ZALDETIA.CommonLibrary.ShippingZone oZone = oShippingZone.SelectedItem as ZALDETIA.CommonLibrary.ShippingZone;

                    // A business segment ID of 0 means no segment.
                    BusinessSegment oBusinessSegmentLocal = oBusinessSegment.SelectedItem as BusinessSegment;
                    oParam.Quote.BusinessSegment = null == oBusinessSegmentLocal ? 0 : oBusinessSegmentLocal.ID;


                    // update quote header values from moved values
                    oParam.Quote.ShippingZoneID = null == oZone || oZone.ShippingZoneID == Guid.Empty ? Guid.Empty : oZone.ShippingZoneID;
                    oParam.Quote.ShippingBranchID = null == oShippingBranch || oShippingBranch.ShippingBranchID == Guid.Empty ? Guid.Empty : oShippingBranch.ShippingBranchID;
                    #endregion Sales Rep Changed
                }
                else if (oParam.IsLoading == false && oParam.FieldChanged.Name == "comboBranch")
                {
                    #region Shipping Branch Changed
                    // get the shipping branch
                    ZALDETIA.ParadigmPlus.baseMainControl.ShippingBranch oShippingBranch = oBranch.SelectedItem as ZALDETIA.ParadigmPlus.baseMainControl.ShippingBranch;

                    // save the shipping branch id
                    AlviLin.VALDENORShared.UpdateQuoteHeaderFieldValue(oParam.Quote, "shippingbranch", (null == oShippingBranch) ? "" : oShippingBranch.ID.ToString());
                    // The header field holds the ID as a string, and ShippingBranchID holds the
                    // same value as a Guid. Both are cleared together when nothing is selected.
                    oParam.Quote.ShippingBranchID = null == oShippingBranch ? Guid.Empty : oShippingBranch.ID;

                    // clear shipping zone
                    AlviLin.VALDENORShared.UpdateQuoteHeaderFieldValue(oParam.Quote, "shippingzone", string.Empty);

                    //Update the shipping Zone combo box
                    UpdateShippingZoneControl(oParam.AppObject, oParam.Quote, oBranch, oShippingZone);

                    //calculate the lockout charge
                    CalculateLockoutCharge(oParam.Quote, oParam.AppObject);
                    #endregion Shipping Branch Changed
                }
                else if (oParam.IsLoading == false && oParam.FieldChanged.Name == "comboShippingZone")
                {
                    #region Shipping Zone Changed
                    // The zone header field stores the zone Name, but ShippingZoneID stores the
                    // Guid. Code that reads "shippingzone" gets a name, not an ID.
                    ZALDETIA.CommonLibrary.ShippingZone oZone = oShippingZone.SelectedItem as ZALDETIA.CommonLibrary.ShippingZone;

                    // save the shipping zone id
                    AlviLin.VALDENORShared.UpdateQuoteHeaderFieldValue(oParam.Quote, "shippingzone", (null == oZone) ? "" : oZone.Name);
                    oParam.Quote.ShippingZoneID = null == oZone ? Guid.Empty : oZone.ShippingZoneID;



                    #endregion Shipping Zone Changed
                }
                else if (oParam.IsLoading == false && oParam.FieldChanged.Name == "comboBusinessSegment")
                {
                    // get the selected business segment
                    BusinessSegment oSelectedItem = oBusinessSegment.SelectedItem as BusinessSegment;

                    // save the business segment id
                    oParam.Quote.BusinessSegment = null == oSelectedItem ? 0 : oSelectedItem.ID;
                }

                // ** ## End Combo box update processing ##


                // Determine if the PK price needs to be updated after the quote header change.
                updatePK = this.ShouldRunUpdatePKAfterQuoteHeaderChange(oParam.AppObject, oParam.Quote, oParam.FieldChanged) || updatePK;

                // The PK request is passed on as the string "true" in special header data rather
                // than run here.
                if (updatePK)
                {
                    oParam.Quote.SetSpecialHeaderData("QuoteHeaderRunUpdatePK", "true");
                }

                // Every line item's SKU extra fields are refreshed after any header change,
                // including during load with "CalculateSetupCharge".
                foreach (clsLineItemMaster oLIM in oParam.Quote)
                {
                    VALDENORShared.SetSKUEntryExtraFields(oLIM);
                }

                // ** ## Update fields after combo box processing ##

                // Shipping zone changed manually
                if (oParam.IsLoading == false && oParam.FieldChanged.Name == "comboShippingZone")
                {
                    // set the lead time field
                    int iClientLeadTime = oParam.Quote.GetLongestLineItemLeadTime();

                    // This assumes the txtLeadTime and dtShipDate fields exist whenever the zone
                    // combo changes. A lead time of -1 is shown as "Not Calculated".
                    TextBox txtLeadTime = oParam.Fields["txtLeadTime"] as TextBox;

                    txtLeadTime.Text = (iClientLeadTime == -1 ? "Not Calculated" : iClientLeadTime.ToString());

                    // A new zone can change the lead time, so the chosen ship date is reset to
                    // DateTime.MinValue on both the quote and the picker. The excluded days are
                    // then rebuilt for the new zone.
                    oParam.Quote.ShipDate = DateTime.MinValue;

                    ZALDETIA.Controls.ZALDETIACalendarControl.DatePicker oDatePicker = oParam.Fields["dtShipDate"] as ZALDETIA.Controls.ZALDETIACalendarControl.DatePicker;
                    oDatePicker.Value = DateTime.MinValue;

                    UpdateShipDateRestrictions(oParam.AppObject, oParam.Quote, oDatePicker.ExcludedDays);

                    // Lockout and freight both depend on the zone, so both are recalculated after
                    // the zone is saved.
                    CalculateLockoutCharge(oParam.Quote, oParam.AppObject);
                    CalculateFreightCharge(oParam.Quote, oParam.AppObject);

                }

                //Lockout indicator checked or unchecked
                if (oParam.IsLoading == false && oParam.FieldChanged.Name == "cbxLockOut")
                {
                    CalculateLockoutCharge(oParam.Quote, oParam.AppObject);
                }

                if (oParam.IsLoading == false && oParam.FieldChanged.Name == "cbxServiceCommunity")
                {
                    // The service community checkbox changes no charges here. It only marks the
                    // quote as dirty so the change is saved.
                    oParam.SetQuoteDirty = true;
                }

                // ** ## End fields after combo box processing
            }

            return true;
        }

        /// <summary>
        /// Reads the Value attribute of a standard header field. It returns an empty string if the
        /// field is missing.
        /// </summary>
        private string GetQuoteHeaderFieldValue(
            string quoteHeaderXML, string fieldName)
        {
            return GetXMLFieldValue(
                quoteHeaderXML,
                "QuoteHeaderXML/QuoteHeaderData/QuoteHeader/" + fieldName,
                "Value");
        }

        /// <summary>
        /// Returns string.Empty in four cases: the XML is empty, the node is missing, the attribute
        /// is missing, or its value is empty. Callers cannot tell these apart. An empty or null
        /// attribute name returns the node's inner text instead.
        /// </summary>
        public static string GetXMLFieldValue(
            string XML, string fieldLocation, string namedAttribute)
        {
            var document = new XmlDocument();
            // With a null resolver, external DTDs and entities referenced by the XML are not
            // fetched while loading.
            document.XmlResolver = null;
            if (!string.IsNullOrEmpty(XML))
            {
                // LoadXml throws on malformed, non-empty XML. The exception is not caught here.
                document.LoadXml(XML);
                var node = document.SelectSingleNode(fieldLocation);

                if (null != node)
                {
                    if (!string.IsNullOrEmpty(namedAttribute))
                    {
                        if (null != node.Attributes.GetNamedItem(namedAttribute))
                        {
                            return node.Attributes.GetNamedItem(namedAttribute).Value;
                        }
                    }
                    else
                    {
                        return node.InnerText;
                    }
                }
            }
            return string.Empty;
        }

        public static string GetCustomQuoteHeaderFieldValue(string quoteHeaderXML, string fieldName)
        {
            // Custom header fields keep their value as element text, so no attribute name is
            // passed.
            return GetXMLFieldValue(
                quoteHeaderXML,
                "QuoteHeaderXML/QuoteHeaderData/QuoteHeader/customcontrol/CustomQuoteHeader/" + fieldName,
                string.Empty);
        }

        public static string GetShippingAddressQuoteHeaderFieldValue(string quoteHeaderXML, string fieldName)
        {
            return GetXMLFieldValue(
                quoteHeaderXML,
                "QuoteHeaderXML/Shipping/ShippingAddress/" + fieldName,
                "Value");
        }

        public override bool AfterCopyLineItem(clsQuotation oQuote, clsLineItemMaster oSelectedLIM, clsLineItemMaster oNewLIM, clsApplicationObject oAppObject)
        {
            // call ApplicationObject's default functionality
            bool bResult = base.AfterCopyLineItem(oQuote, oSelectedLIM, oNewLIM, oAppObject);

            CalculateAdditionalLineSetupCharges(oAppObject, oQuote, oNewLIM);

            //Save 2.0 function to calc minimum charge
            CalculateMinimumServiceCharge(oQuote, oAppObject, oNewLIM);

            //Update Quote Delayed Release Extra field
            UpdateQuoteDelayedReleaseFlag(oQuote, oNewLIM);

            #region Set SKU ExtraFields for report tags

            AlviLin.VALDENORShared.SetSKUEntryExtraFields(oNewLIM);

            #endregion

            return bResult;
        }

        public override bool AfterCopyLineItemForReal(CopyLineItemInfo param)
        {
            // Field-install trip charges are recalculated before lead time and markup, so the
            // markup loop below also covers any trip charges added here.
            CalculateFITripSetupCharges(param.AppObject, param.Quote);

            if (param.AppObject.NetworkIsAvailable)
            {
                // Use new API for determining and returning the Lead Time
                if (VALDENORCustomConfiguration.VALDENOR_UseAPILeadTime)
                {
                    CallWebAPIForLeadTime(param.Quote, param.AppObject);
                }
            }
            else
            {
                // When offline, the lead time cannot be refreshed, so the quote is flagged with a
                // warning instead.
                param.Quote.SetSpecialHeaderData("LeadTimeWarning", "yes");
            }

            #region Set default markup values to setup charges.

            // custom markup code start
            foreach (SetupCharge sc in param.Quote.SetupCharges)
            {
                // Cost Plus charges are repriced from dealer price using MarkupPct as a fraction.
                // For example, a DealerPrice of 100 with a MarkupPct of 0.25 gives a CustomerPrice
                // of 125. Charges of other markup types keep their current price.
                MarkupTypes mt = param.AppObject.DataAccess.GetClientMarkupType(param.Quote.ClientID);

                // Cost Plus (only set value when cost plus)
                if (mt == MarkupTypes.CostPlus)
                {
                    sc.CustomerPrice = sc.DealerPrice * (1 + sc.MarkupPct);
                }
            }

            #endregion

            // tell engpm to refresh the quote's global view.
            base.RefreshQuote = true;

            return true;
        }

        public override bool AfterClientChange(ClientChangeInfo Param)
        {

            // call ApplicationObject's default functionality
            bool result = base.AfterClientChange(Param);

            CalculateAdditionalLineSetupCharges(Param.AppObject, Param.Quote);

            return result;
        }

        public override bool BeforeClientChange(ClientChangeInfo Param)
        {
            bool canChangeMarkups = base.BeforeClientChange(Param);

            // Marks the quote as new the first time its client changes. Later changes do not add
            // the key again.
            if (!this.m_dNewQuoteFlag.ContainsKey(Param.Quote.QuotationID))
            {
                this.m_dNewQuoteFlag.Add(Param.Quote.QuotationID, true);
            }

            return canChangeMarkups;
        }

        public override bool AfterCopyLIToQuote(CopyLineItemInfo Param)
        {
            // call ApplicationObject's default functionality
            bool result = base.AfterCopyLIToQuote(Param);

            // Set the flag to refresh the quote after this programming point completes.
            base.RefreshQuote = true;

            CalculateAdditionalLineSetupCharges(Param.AppObject, Param.Quote, Param.LIMClone);

            CalculateFITripSetupCharges(Param.AppObject, Param.Quote);

            CalculateMinimumServiceCharge(Param.Quote, Param.AppObject);

            //Update Quote Delayed Release Extra field
            UpdateQuoteDelayedReleaseFlag(Param.Quote, Param.LIMClone);

            #region Set SKU ExtraFields for report tags
            AlviLin.VALDENORShared.SetSKUEntryExtraFields(Param.LIMClone);
            #endregion

            return result;
        }

        public override bool BeforeDeleteLineItem(clsQuotation quote, clsLineItemMaster deletedLIM, clsApplicationObject appObject)
        {
            // call ApplicationObject's default functionality
            bool bResult = base.BeforeDeleteLineItem(quote, deletedLIM, appObject);

            // This runs before deletion, so the deleted line is passed explicitly while it is
            // still in the quote and can be left out of the calculation.
            CalculateAdditionalLineSetupCharges(appObject, quote, null, deletedLIM);

            return bResult;
        }

        public override bool AfterDeleteLineItem(
            clsQuotation oQuote,
            clsApplicationObject oAppObject)
        {
            // Trip and minimum charges are recalculated after the line is gone, so they reflect
            // only the remaining lines.
            CalculateFITripSetupCharges(oAppObject, oQuote);

            CalculateMinimumServiceCharge(oQuote, oAppObject);

            if (oAppObject.NetworkIsAvailable)
            {
                // Use new API for determining and returning the Lead Time
                if (VALDENORCustomConfiguration.VALDENOR_UseAPILeadTime)
                {
                    CallWebAPIForLeadTime(oQuote, oAppObject);
                }
            }
            else
            {
                oQuote.SetSpecialHeaderData("LeadTimeWarning", "yes");
            }

            // Set the flag to refresh the quote after this programming point completes.
            base.RefreshQuote = true;

            // The base handler runs last here, after the custom recalculation.
            return base.AfterDeleteLineItem(oQuote, oAppObject);
        }

        public override bool AfterLineItemCancel(AfterLineItemCancelParameters afterCancelParams)
        {
            bool bResult = base.AfterLineItemCancel(afterCancelParams);

            var oAppObject = afterCancelParams.AppObject;
            var oQuote = afterCancelParams.Quote;
            var cancelledLIM = afterCancelParams.SelectedLIM;

            CalculateAdditionalLineSetupCharges(oAppObject, oQuote, null, cancelledLIM);

            // The cancelled line is passed because it remains in the quote while being cancelled.
            CalculateFITripSetupCharges(oAppObject, oQuote, cancelledLIM);

            CalculateMinimumServiceCharge(oQuote, oAppObject);

            if (oAppObject.NetworkIsAvailable)
            {
                // Use new API for determining and returning the Lead Time
                if (VALDENORCustomConfiguration.VALDENOR_UseAPILeadTime)
                {
                    CallWebAPIForLeadTime(oQuote, oAppObject);
                }
            }
            else
            {
                oQuote.SetSpecialHeaderData("LeadTimeWarning", "yes");
            }

            // Set the flag to refresh the quote after this programming point completes.
            base.RefreshQuote = true;

            return bResult;
        }

        public override bool AfterLineItemUncancel(AfterLineItemCancelParameters afterUncancelParams)
        {
            bool bResult = base.AfterLineItemUncancel(afterUncancelParams);

            var oAppObject = afterUncancelParams.AppObject;
            var oQuote = afterUncancelParams.Quote;
            var uncancelledLIM = afterUncancelParams.SelectedLIM;

            CalculateAdditionalLineSetupCharges(oAppObject, oQuote);

            // Recalculate ship / install since line item is being added.
            CalculateFITripSetupCharges(oAppObject, oQuote, uncancelledLIM);

            CalculateMinimumServiceCharge(oQuote, oAppObject);

            if (oAppObject.NetworkIsAvailable)
            {
                // Use new API for determining and returning the Lead Time
                if (VALDENORCustomConfiguration.VALDENOR_UseAPILeadTime)
                {
                    CallWebAPIForLeadTime(oQuote, oAppObject);
                }
            }
            else
            {
                oQuote.SetSpecialHeaderData("LeadTimeWarning", "yes");
            }

            // Set the flag to refresh the quote after this programming point completes.
            base.RefreshQuote = true;

            return bResult;
        }

        public override bool AfterInsertLineItem(
            clsQuotation oQuote,
            clsLineItemMaster oSelectedLIM,
            clsLineItemMaster oInsertedLIM,
            clsApplicationObject oAppObject)
        {
            // call ApplicationObject's default functionality
            bool bResult = base.AfterInsertLineItem(
                oQuote,
                oSelectedLIM,
                oInsertedLIM,
                oAppObject);

            CalculateAdditionalLineSetupCharges(
                oAppObject,
                oQuote,
                oInsertedLIM);

            #region Set SKU ExtraFields for report tags

            AlviLin.VALDENORShared.SetSKUEntryExtraFields(oInsertedLIM);

            #endregion

            //Save 2.0 function to calc minimum charge
            CalculateMinimumServiceCharge(oQuote, oAppObject, oInsertedLIM);

            // Set the flag to refresh the quote after this programming point completes.
            base.RefreshQuote = true;

            return bResult;
        }

        public override bool AfterNewLineItem(
            clsQuotation oQuote,
            clsLineItemMaster oNewLIM,
            clsApplicationObject oAppObject)
        {
            // call ApplicationObject's default functionality
            bool result = base.AfterNewLineItem(oQuote, oNewLIM, oAppObject);

            CalculateAdditionalLineSetupCharges(oAppObject, oQuote, oNewLIM);

            //Save 2.0 function to calc minimum charge
            CalculateMinimumServiceCharge(oQuote, oAppObject, oNewLIM);

            //Update Quote Delayed Release Extra field
            UpdateQuoteDelayedReleaseFlag(oQuote, oNewLIM);

            #region Set SKU ExtraFields for report tags

            VALDENORShared.SetSKUEntryExtraFields(oNewLIM);

            #endregion

            // Set the flag to refresh the quote after this programming point completes.
            base.RefreshQuote = true;

            return result;
        }

        public override bool AfterNewLineItemForReal(NewLineItemInfo param)
        {
            if (param.AppObject.NetworkIsAvailable)
            {
                // Use new API for determining and returning the Lead Time
                if (VALDENORCustomConfiguration.VALDENOR_UseAPILeadTime)
                {
                    CallWebAPIForLeadTime(param.Quote, param.AppObject);
                }
            }
            else
            {
                param.Quote.SetSpecialHeaderData("LeadTimeWarning", "yes");
            }

            CalculateFITripSetupCharges(param.AppObject, param.Quote);

            #region Set default markup values to setup charges.

            // custom markup code start
            foreach (SetupCharge sc in param.Quote.SetupCharges)
            {
                MarkupTypes mt = param.AppObject.DataAccess.GetClientMarkupType(param.Quote.ClientID);

                // Cost Plus (only set value when cost plus)
                if (mt == MarkupTypes.CostPlus)
                {
                    sc.CustomerPrice = sc.DealerPrice * (1 + sc.MarkupPct);
                }
            }

            #endregion

            return true;
        }

        /// <summary>
        /// Update Quote Delayed Release, Roll Service Flag
        /// </summary>
        /// <param name="oQuote"></param>
        /// <param name="lim"></param>
        private void UpdateQuoteDelayedReleaseFlag(clsQuotation oQuote, clsLineItemMaster lim)
        {
            int nQuoteDelay = 0;

            // ExtraFields[5] holds the delayed-release flags as an integer bitmask, with one bit
            // per service type ID. A non-numeric value makes Convert.ToInt32 throw.
            if (!string.IsNullOrEmpty(oQuote.ExtraFields[5].ToString()))
            {
                nQuoteDelay = Convert.ToInt32(oQuote.ExtraFields[5].ToString());
            }

            if (null != lim && lim.LineItems != null && lim.LineItems.Count > 0)
            {
                foreach (clsLineItem oLI in lim.LineItems)
                {
                    foreach (ServiceTypeSetting st in VALDENORCustomConfiguration.ServiceTypeSettings)
                    {
                        if (st.IsActive && AlviLin.VALDENORShared.HasServiceType(oLI, st))
                        {
                            // A set bit is cleared with XOR. For example, a mask of 6 and a
                            // service type ID of 2 leave 4. The break stops after the first
                            // matching active setting for each line item.
                            if ((nQuoteDelay & st.ID) == st.ID)
                            {
                                //clean
                                nQuoteDelay = nQuoteDelay ^ st.ID;
                                break;
                            }
                        }
                    }
                }
            }

            // The mask is always written back, so an empty field becomes "0".
            oQuote.ExtraFields[5] = nQuoteDelay.ToString();
        }

        public override bool AfterEditLineItem(
            clsQuotation oQuote,
            clsLineItemMaster oSelectedLIM,
            clsApplicationObject oAppObject)
        {
            // call ApplicationObject's default functionality
            bool bResult = base.AfterEditLineItem(
                oQuote,
                oSelectedLIM,
                oAppObject);

            CalculateAdditionalLineSetupCharges(oAppObject, oQuote, oSelectedLIM);

            CalculateFITripSetupCharges(oAppObject, oQuote, oSelectedLIM);

            //Update Quote Delayed Release Extra field
            UpdateQuoteDelayedReleaseFlag(oQuote, oSelectedLIM);

            #region Set SKU ExtraFields for report tags

            AlviLin.VALDENORShared.SetSKUEntryExtraFields(oSelectedLIM);

            #endregion

            //Save 2.0 function to calc minimum charge
            CalculateMinimumServiceCharge(oQuote, oAppObject, oSelectedLIM);

            if (oAppObject.NetworkIsAvailable)
            {
                // Use new API for determining and returning the Lead Time
                if (VALDENORCustomConfiguration.VALDENOR_UseAPILeadTime)
                {
                    CallWebAPIForLeadTime(oQuote, oAppObject);
                }
            }
            else
            {
                oQuote.SetSpecialHeaderData("LeadTimeWarning", "yes");
            }

            // Set the flag to refresh the quote after this programming point completes.
            base.RefreshQuote = true;

            return bResult;
        }

        public override bool AfterEditServiceLine(EditServiceLineInfo Param)
        {
            //Save 2.0 function to calc minimum charge
            CalculateMinimumServiceCharge(Param.Quote, Param.AppObject);

            return base.AfterEditServiceLine(Param);
        }

        public override bool AfterUpdateMargin(AfterUpdateMarginParameters Param)
        {
            // call ApplicationObject's default functionality
            bool bResult = base.AfterUpdateMargin(Param);

            CalculateAdditionalLineSetupCharges(Param.AppObject, Param.Quote);

            return bResult;
        }

        public override bool EnableSetupChargeModification(
            EnableSetupChargeModificationParameters parameters)
        {
            // The non-short-circuit & is applied after ==, so this reads Custom & (ID == 1).
            // Custom charge 1 is guarded by the lockout permission and custom charge 2 by the
            // field-install permission. All other charges use the base rule.
            if (parameters.SetupCharge.Custom & parameters.SetupCharge.CustomSetupChargeID == 1)
            {
                return parameters.AppObject.User.ValidateSecurity("VALDENOR_CanModifyLockoutCharge");
            }
            else if (parameters.SetupCharge.Custom & parameters.SetupCharge.CustomSetupChargeID == 2)
            {
                return parameters.AppObject.User.ValidateSecurity("VALDENOR_CanModifyFieldInstallCharge");
            }
            else
            {
                return base.EnableSetupChargeModification(parameters);
            }
        }

        public override bool BeforeEngineering(BeforeEngineeringParameters param)
        {
            // The checks run in order, and the first failure blocks engineering. Later checks do
            // not run, so at most one problem is reported at a time.
            var validate = this.IsValidateClientState(param.Quote, param.AppObject);

            if (!validate)
            {
                MessageBox.Show(Strings.InvalidClientState, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // validate extra fields
            if (!this.ValidateExtraFields(param.Quote))
            {
                return false;
            }

            // validate service community
            if (!this.IsServiceCommunityValid(param.Quote, param.AppObject))
            {
                return false;
            }

            if (!this.ValidateFreightCharge(param.Quote, param.AppObject))
            {
                return false;
            }

            return true;

        }

        /// <summary>
        /// Query database to determine if chosen payment terms require cash deposit before sale
        /// </summary>
        /// <param name="appObject"></param>
        /// <param name="payTermsID"></param>
        /// <returns></returns>
        private bool GetCashDepositRequiredFlag(clsApplicationObject appObject, Guid payTermsID)
        {
            bool bRequired = false;

            // Manufacturer users read the cash-required flag from the SQL Server database. All
            // other users read it from the local data store.
            if (appObject.User.Manufacturer)
            {
                RemoteDataAccess da = new RemoteDataAccess();

                // get payment term cash required flag
                bRequired = da.GetCashRequiredFlag(appObject.AppConfig.SQLServerConnectionString, payTermsID);
            }
            else
            {
                LocalDataAccess da = new LocalDataAccess();

                // get payment term cash required flag
                bRequired = da.GetCashRequiredFlag(appObject.AppConfig, payTermsID);
            }

            return bRequired;
        }

        /// <summary>
        /// Return an ZALDETIA.CustomUIFramework.ABootstrapper instance to be used for adding
        /// custom elements to the Paradigm UI. This can be considered the entry point
        /// to the custom UI.
        /// </summary>
        /// <returns>An ABootstrapper instance.</returns>
        public override ABootstrapper GetCustomUIFrameworkInstance()
        {
            // The bootstrapper is created and initialized once, then reused on later calls.
            if (this.m_oUIBootstrapperInstance == null)
            {
                this.m_oUIBootstrapperInstance = new CustomBootstrapper();
                this.m_oUIBootstrapperInstance.Initialize();
            }

            return this.m_oUIBootstrapperInstance;
        }

        public override ShippingBranchList GetShippingBranches(GetShippingBranchesParameters param)
        {
            var remoteDataAccess = new RemoteDataAccess();

            return remoteDataAccess.GetAssignedShippingBranchList(
                param.AppObject.AppConfig.SQLServerConnectionString, param.UserIdList);
        }

        public override ShippingZoneList GetShippingZones(GetShippingZonesParameters param)
        {
            // With no branch selected, an empty zone list is returned without querying the
            // database.
            if (param.ShippingBranchID == Guid.Empty)
            {
                return new ShippingZoneList();
            }

            var remoteDataAccess = new RemoteDataAccess();

            return remoteDataAccess.GetShippingZoneList(
                param.AppObject.AppConfig.SQLServerConnectionString, param.ShippingBranchID, param.UserIdList);
        }

        public override bool AfterDeleteShippingBranch(AfterDeleteShippingBranchParam param)
        {
            var remoteDataAccess = new RemoteDataAccess();

            // The user-to-branch links are removed after the branch is deleted, so no user keeps
            // an assignment to it.
            remoteDataAccess.DeleteAllUserAssociationsToShippingBranch(
                param.AppObject.AppConfig.SQLServerConnectionString, param.ShippingBranchID);

            return true;
        }

        public override bool AfterDeleteShippingZone(AfterDeleteShippingZoneParam param)
        {
            var remoteDataAccess = new RemoteDataAccess();

            // The service communities for the deleted zone are removed along with it.
            remoteDataAccess.DeleteServiceCommunitiesForShippingZone(
                param.AppObject.AppConfig.SQLServerConnectionString, param.ShippingZoneID);

            return true;
        }
        #endregion Programming Point Overrides
    }
}
