/*
 * Adds extra quote-header fields to a parent quote header and keeps them in step with the quote's
 * stored header XML: tax exempt number, requested date type, trade day, lockout status, service
 * community, ship to jobsite, and non-standard shipping zone and freight charge. The host must
 * first set appObject, which builds the field configuration, and Quote. It then calls
 * UpdateQuoteHeader, which applies defaults and loads saved values; the QuoteHeaderXML getter
 * turns the current control values back into XML. The shared flag m_bUserChangeField blocks event
 * handlers, XML rewrites and repricing while code is filling the controls. Changes to shipping
 * zone, business segment or branch in the parent header reload the lockout choices. The ship to
 * jobsite choice adds or removes a "freight charge" setup charge on the quote.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Reflection;

using ZALDETIA.ParadigmPlus.ProgrammingPoints;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.CommonLibrary.Scheduling;
using ZALDETIA.ApplicationConfiguration;
using ZALDETIA.ApplicationObject;
using ZALDETIA.IASIQuoteHeader;
using ZALDETIA.BaseQuoteHeaderCustomControl.Resources;

using TelreRex;
using SollaLio;
using AlviLin;

namespace ZALDETIA.BaseQuoteHeaderCustomControl
{
    /// <summary>
    /// appObject must be assigned before UpdateQuoteHeader or the change callbacks run, because
    /// those paths use m_oCustomHeaderConfiguration and m_oAppObject without null checks.
    /// </summary>
    public class GalnoFenControl : ABaseQuoteHeaderCustomControl
    {
        /// <summary>
        /// Built once in the appObject setter from AppConfig.CustomXML. It stays null until an app
        /// object with a non-null AppConfig is assigned.
        /// </summary>
        private VALDENORCustomParadigmConfig m_oCustomHeaderConfiguration = null;

        /// <summary>
        /// True when a change comes from the user. SetControlDefaults and LoadXML set it to false
        /// while they fill the controls, so SelectedIndexChanged handlers, UpdateCustomXMLNode and
        /// the repricing step in CalculateFreightCharge all stand down until it is restored.
        /// </summary>
        private bool m_bUserChangeField = true;

        /// <summary>
        /// Created lazily in UpdateQuoteHeader once an app object exists. It supplies the data
        /// source for the non-standard shipping zone combo.
        /// </summary>
        private FreightCharge m_FreightCharge = null;
        /// <summary>
        /// Compared with the lowercased shipping zone name, so a zone named "Non-Standard" or
        /// "NON-STANDARD" also matches.
        /// </summary>
        const string m_sNonStandard = "non-standard";
        /// <summary>
        /// Last shipping zone seen by UpdateLockoutValue. It starts as Guid.Empty, so the first
        /// call that has a real zone counts as a change and reloads the lockout options.
        /// </summary>
        private Guid m_gShippingZoneID_Previous;
        /// <summary>
        /// Last business segment seen by UpdateLockoutValue. It starts at 0, so the first call with
        /// a positive segment counts as a change.
        /// </summary>
        private int m_oBusinessSegmentID_Previous;
        /// <summary>
        /// One list is shared by both validations: each validation clears it first,
        /// ValidateRequiredOnSave fills it, and the Errors property returns the same instance.
        /// </summary>
        QuoteHeaderErrorList m_oErrors = new QuoteHeaderErrorList();

        public GalnoFenControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Service community visibility depends only on the user type and the quote's child type,
        /// so every line item event simply applies the rule again.
        /// </summary>
        public override void LineItemAdded(Guid LineItemMasterID)
        {
            SetServiceCommunityVisibility();
        }

        /// <summary>
        /// Same visibility refresh as for an added line item.
        /// </summary>
        public override void LineItemDeleted(Guid LineItemMasterID)
        {
            SetServiceCommunityVisibility();
        }

        public override void LineItemEdited(Guid LineItemMasterID)
        {
            //must be editable because that's how setup chare items are added to an unsubmitted quote
            SetServiceCommunityVisibility();
        }

        /// <summary>
        /// Only stores the quote. Nothing on screen changes until UpdateQuoteHeader or
        /// ReFreshQuoteHeader runs.
        /// </summary>
        public override clsQuotation Quote
        {
            set
            {
                m_oQuote = value;
            }
        }

        public override clsApplicationObject appObject
        {
            set
            {
                m_oAppObject = value;
                // Only the first assignment that has an AppConfig parses the configuration. Later
                // assignments replace m_oAppObject but keep the configuration built from that
                // first AppConfig.
                if (m_oCustomHeaderConfiguration == null)
                {
                    XmlElement CustomQuoteHeaderXmlTemp = null;
                    if ((value != null) && (value.AppConfig != null))
                    {
                        CustomQuoteHeaderXmlTemp = value.AppConfig.CustomXML;
                        m_oCustomHeaderConfiguration = new VALDENORCustomParadigmConfig(CustomQuoteHeaderXmlTemp);
                    }
                }
            }
        }

        /// <summary>
        /// Disables the lockout selection while no shipping zone is selected
        /// </summary>
        public override void ValidateControl()
        {
            // Searches the whole parent header tree for the shipping zone combo. Only disabling
            // happens here; the combo is enabled again when SetControlDefaults applies
            // m_bLockoutValueIsEnabled.
            Control ctrlShipZone = GetControlFromContainerByName((Control)m_ParentQuoteHeader, "comboShippingZone");
            if (ctrlShipZone != null)
            {
                if (((ComboBox)ctrlShipZone).SelectedItem == null)
                    cbxLockOut.Enabled = false;

            }
        }

        /// <summary>
        /// Generated from the current control values on every read; no copy is kept.
        /// </summary>
        public override string QuoteHeaderXML
        {
            get
            {
                return GenerateQuoteHeaderXML();
            }
        }

        /// <summary>
        /// Applied to cbxLockOut.Enabled in SetControlDefaults. It is cleared when no lockout
        /// options apply or the salesperson changes, and set again when UpdateLockoutValue finds
        /// matching options.
        /// </summary>
        bool m_bLockoutValueIsEnabled = true;
        /// <summary>
        /// Stays true until UpdateLockoutValue first runs to its end. While true, that method may
        /// restore m_sLockoutValue and does not rewrite the stored XML after rebuilding the list.
        /// </summary>
        bool m_bFirstTimeLoadLockout = true;
        /// <summary>
        /// LockoutStatus read from the stored header XML of a submitted quote during the first
        /// load. UpdateLockoutValue applies it once.
        /// </summary>
        string m_sLockoutValue = string.Empty;

        /// <summary>
        /// Runs in this order: capture the saved lockout value, make sure FreightCharge exists,
        /// apply defaults, then load saved values. Defaults must come before LoadXML so that saved
        /// values overwrite the defaulted selections and not the other way round.
        /// </summary>
        public override void UpdateQuoteHeader(IBaseQuoteHeaderCustomControlParams param)
        {
            //Load value from QuoteHeaderXML
            //to capture "Locked-Out","Quoted" and "Submitted" values. Needed to overwrite all extra validation logic
            //this logic doesn't replace the other logic but add some extra validation.
            if (!string.IsNullOrEmpty(m_oQuote.QuoteHeader.QuoteHeaderXML) && m_bFirstTimeLoadLockout && param.QuoteStatus == QuoteStatus.Submitted)
            {
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.LoadXml(m_oQuote.QuoteHeader.QuoteHeaderXML);
                var xnlLockoutstatus = xmldoc.SelectSingleNode("QuoteHeaderXML/QuoteHeaderData/QuoteHeader/customcontrol/CustomQuoteHeader/LockoutStatus");
                if (xnlLockoutstatus != null)
                {
                    m_sLockoutValue = xnlLockoutstatus.InnerText;
                }
            }
            else
                m_sLockoutValue = string.Empty;

            if (m_oAppObject != null)
            {
                if(m_FreightCharge == null)
                    m_FreightCharge = new FreightCharge(m_oAppObject);
            }

            // Runs with m_bUserChangeField false, so the combo selections it makes neither rewrite
            // the stored XML nor trigger repricing.
            SetControlDefaults();

            // param.CustomXML takes precedence. When it is empty, the quote's stored full header
            // XML is used instead; LoadXML accepts both the bare CustomQuoteHeader form and the
            // full-path form.
            String sQuoteHeaderXml = param.CustomXML;
            if (string.IsNullOrEmpty(sQuoteHeaderXml))
                sQuoteHeaderXml = m_oQuote.QuoteHeader.QuoteHeaderXML;

            LoadXML(sQuoteHeaderXml);
        }

        /// <summary>
        /// Rebuilds the lockout choices only when the business segment or shipping zone differs
        /// from the last call. It returns true when a stored LockoutStatus was blanked because it
        /// no longer matches any choice; AfterQuoteHeaderFieldValueChange turns that into a
        /// "CalculateSetupCharge" request.
        /// </summary>
        private bool UpdateLockoutValue()
        {
            bool bChangeHandled = false;

            bool bUpdateLockoutValues = false;
            // The new values are stored before any early return. A later call with the same
            // segment and zone therefore does not reload, even if this call exited at the
            // missing-value check.
            if (m_oQuote.BusinessSegment != m_oBusinessSegmentID_Previous)
            {
                m_oBusinessSegmentID_Previous = m_oQuote.BusinessSegment;
                bUpdateLockoutValues = true;
            }

            if (m_oQuote.ShippingZoneID != m_gShippingZoneID_Previous)
            {
                m_gShippingZoneID_Previous = m_oQuote.ShippingZoneID;
                bUpdateLockoutValues = true;
            }

            // Both a positive segment and a chosen zone are needed to look up options. Without
            // them the current items stay in place, index 0 is selected, the XML is updated if the
            // user flag allows it, and the combo is marked disabled.
            if (m_oQuote.BusinessSegment <= 0 || m_oQuote.ShippingZoneID == Guid.Empty)
            {
                if (cbxLockOut.Items != null && cbxLockOut.Items.Count > 0)
                {
                    cbxLockOut.SelectedIndex = 0; // clear Locaout
                    UpdateCustomXMLNode();
                    m_bLockoutValueIsEnabled = false;
                }

                return bChangeHandled;
            }


            if (bUpdateLockoutValues)
            {
                List<string> lLockoutValues;
                // Manufacturer users query the SQL server through its connection string, and other
                // users query local data through AppConfig; both lookups are keyed by segment and
                // zone.
                if (m_oAppObject.User.Manufacturer)
                    lLockoutValues = new TelreRex.RemoteDataAccess().GetLockoutValue(m_oAppObject.AppConfig.SQLServerConnectionString, m_oQuote.BusinessSegment, m_oQuote.ShippingZoneID);
                else
                    lLockoutValues = new TelreRex.LocalDataAccess().GetLockoutValue(m_oAppObject.AppConfig, m_oQuote.BusinessSegment, m_oQuote.ShippingZoneID);

                List<string> lLockoutQueryValues = null;
                // Keeps only returned values that match a configured option name, ignoring case.
                // Example: returned ["LOCKED", "Quoted"] with only "Locked" configured gives
                // ["LOCKED"]. With no configured options the list stays null and the else-if
                // branch below handles it.
                if (m_oCustomHeaderConfiguration.LockoutOptions != null)
                    lLockoutQueryValues = lLockoutValues.Where(item =>
                        m_oCustomHeaderConfiguration.LockoutOptions.Exists(n => n.Name.ToLower() == item.ToLower())).ToList();

                if (lLockoutQueryValues != null && lLockoutQueryValues.Count() > 0)
                {
                    m_bLockoutValueIsEnabled = true;
                    // The list is cleared before refilling, so options from the previous segment
                    // or zone never carry over.
                    cbxLockOut.Items.Clear();

                    // With a single match, that value is applied through SetComboBoxOption on the
                    // emptied combo, and a blank is then inserted ahead of it.
                    if (lLockoutQueryValues.Count() == 1)
                    {
                        m_oCustomHeaderConfiguration.LockoutOptions.SetComboBoxOption(cbxLockOut, lLockoutQueryValues[0]);

                        // We need to add a blank entry as a FIRST OPTION
                        ComboBoxOption optionBlank = new ComboBoxOption(null);
                        // The blank at index 0 stands for no lockout. Later checks use
                        // FindString(...) > 0 so that a match on this blank is never treated as a
                        // real value.
                        optionBlank.IsBlankOption = true;
                        optionBlank.Name = "";
                        cbxLockOut.Items.Insert(0, optionBlank);

                    }
                    else
                    {
                        // Each match goes through SetComboBoxOption on the emptied combo, and a
                        // blank is then inserted at index 0.
                        foreach (string sLockOutValue in lLockoutQueryValues)
                        {
                            m_oCustomHeaderConfiguration.LockoutOptions.SetComboBoxOption(cbxLockOut, sLockOutValue);
                        }

                        ComboBoxOption optionBlank = new ComboBoxOption(null);
                        optionBlank.IsBlankOption = true;
                        optionBlank.Name = "";
                        cbxLockOut.Items.Insert(0, optionBlank);

                        // Reads the saved LockoutStatus. Any parse failure is swallowed and leaves
                        // the value empty, which skips the restore below.
                        string sLockoutStatus = string.Empty;
                        try
                        {
                            XmlDocument xmldoc = new XmlDocument();
                            xmldoc.LoadXml(m_oQuote.QuoteHeader.QuoteHeaderXML);
                            var xnlLockoutstatus = xmldoc.SelectSingleNode("QuoteHeaderXML/QuoteHeaderData/QuoteHeader/customcontrol/CustomQuoteHeader/LockoutStatus");
                            if (xnlLockoutstatus != null && !string.IsNullOrEmpty(xnlLockoutstatus.InnerText))
                                sLockoutStatus =  xnlLockoutstatus.InnerText;
                        }
                        catch { }

                        // Starts from the blank, so any of the following steps that fails to match
                        // leaves no lockout selected.
                        cbxLockOut.SelectedIndex = 0;

                        if (!string.IsNullOrEmpty(sLockoutStatus))
                        {
                            // WinForms FindString does a case-insensitive prefix match. Requiring
                            // a result above 0 skips the blank entry.
                            if(cbxLockOut.FindString(sLockoutStatus) > 0)
                                m_oCustomHeaderConfiguration.LockoutOptions.SetComboBoxOption(cbxLockOut, sLockoutStatus);
                        }

                        // Used only when nothing real was selected yet. Emptiness is tested on the
                        // value fetched through GetClientExtraField(9), while the option applied
                        // is m_oQuote.clientinfo.ExtraDataField9.
                        if (cbxLockOut.SelectedIndex <= 0 && 
                            !string.IsNullOrEmpty(GetClientExtraField(9)) && 
                            cbxLockOut.FindString(m_oQuote.clientinfo.ExtraDataField9) > 0)
                        m_oCustomHeaderConfiguration.LockoutOptions.SetComboBoxOption(cbxLockOut, m_oQuote.clientinfo.ExtraDataField9);

                        // Should this dealer have the option defaulted on new quotes?
                        if (m_oQuote.IsNewQuote)
                        {
                            // For new quotes the client's extra field 9 overrides any earlier
                            // selection when it prefix-matches an item; a FindString result of -1
                            // leaves the current selection.
                            string sLockoutStatusNew = GetClientExtraField(9);
                            if (!string.IsNullOrEmpty(sLockoutStatusNew))
                            {
                                int iIndex = cbxLockOut.FindString(sLockoutStatusNew);
                                if (iIndex != -1)
                                {
                                    cbxLockOut.SelectedIndex = iIndex;
                                }
                            }

                        }
                    }   //else for lLockoutValues> Count

                    // check the value with new lockout status
                    bChangeHandled = IsLockoutStatusValidOrChanged();

                    //Clean the currect selected lockout on second time
                    if (!m_bFirstTimeLoadLockout)
                    {
                        // After the first load, the rebuilt selection is written into the stored
                        // header XML. On the first load the stored XML is left as it was read.
                        UpdateCustomXMLNode();
                    }

                }
                else if (cbxLockOut.Items != null && cbxLockOut.Items.Count > 0)
                {
                    // No configured option matches the lookup. The emptied combo cannot hold the
                    // stored status, so any non-empty stored LockoutStatus gets blanked and
                    // reported as changed.
                    cbxLockOut.Items.Clear();
                    bChangeHandled = IsLockoutStatusValidOrChanged();
                    UpdateCustomXMLNode();
                    m_bLockoutValueIsEnabled = false;
                }
            }

            // Load the Lockout value from [clsQuotation].QuoteHeader to lockout combobox
            // at the First time load and when current quote status is submitted.
            if (m_bFirstTimeLoadLockout && m_oQuote.Status == QuoteStatus.Submitted && !string.IsNullOrEmpty(m_sLockoutValue))
            {
                // On the first load of a submitted quote, the saved value overrides whatever the
                // lookup selected. The change flag is reset so that this restore does not request
                // a setup-charge recalculation.
                m_oCustomHeaderConfiguration.LockoutOptions.SetComboBoxOption(cbxLockOut, m_sLockoutValue);
                bChangeHandled = false;
            }
            // From here on, later calls neither restore the saved value nor skip the XML rewrite.
            m_bFirstTimeLoadLockout = false;

            return bChangeHandled;
        }

        /// <summary>
        /// For saved quotes with stored header XML, this checks whether the stored LockoutStatus
        /// still equals the ToString of some combo item, compared exactly and case-sensitively. If
        /// none matches, the status is blanked in the stored XML and true is returned. Example:
        /// stored "Locked" with items ["", "Quoted"] gives a blank status and true. New quotes, an
        /// empty status, a match, or a parse error give false.
        /// </summary>
        private bool IsLockoutStatusValidOrChanged()
        {
            bool bChanged = false;

            if (m_oQuote.IsNewQuote == false && m_oQuote.QuoteHeader != null && !string.IsNullOrEmpty(m_oQuote.QuoteHeader.QuoteHeaderXML))
            {
                try
                {
                    XmlDocument xmldoc = new XmlDocument();
                    xmldoc.LoadXml(m_oQuote.QuoteHeader.QuoteHeaderXML);

                    var xnlLockoutstatus = xmldoc.SelectSingleNode("QuoteHeaderXML/QuoteHeaderData/QuoteHeader/customcontrol/CustomQuoteHeader/LockoutStatus");
                    if (xnlLockoutstatus != null && !string.IsNullOrEmpty(xnlLockoutstatus.InnerText))
                    {
                        if (cbxLockOut.Items != null)
                        {
                            foreach (var item in cbxLockOut.Items)
                            {
                                if (item.ToString() == xnlLockoutstatus.InnerText)
                                    return bChanged;
                            }
                        }

                        // The blanked value is written straight into the quote's stored header
                        // XML, not into the combo.
                        xnlLockoutstatus.InnerText = string.Empty;
                        m_oQuote.QuoteHeader.QuoteHeaderXML = xmldoc.InnerXml;
                        bChanged = true;
                    }
                }
                catch { }
            }

            return bChanged;
        }

        public override void ReFreshQuoteHeader(IBaseQuoteHeaderCustomControlParams param)
        {
            // A refresh runs the whole update again, including defaults, so the defaulted
            // selections are reapplied before saved values load.
            UpdateQuoteHeader(param);
        }

        public override bool ValidateSave(ArrayList LineItemMaster)
        {
            // Cleared first so errors from an earlier attempt do not build up. The line item list
            // is not consulted.
            m_oErrors.Clear();

            return ValidateRequiredOnSave();
        }

        public override bool ValidateSubmit(ArrayList LineItemMaster)
        {
            // Submit uses exactly the same required-field check as save.
            m_oErrors.Clear();

            return ValidateRequiredOnSave();
        }

        public override QuoteHeaderErrorList Errors
        {
            get
            {
                return m_oErrors;
            }
        }

        /// <summary>
        /// Shipping zone, business segment and branch changes all go through UpdateLockoutValue. A
        /// salesperson change on a saved quote blanks the stored LockoutStatus. ExtraField asks the
        /// host to recalculate setup charges only when a stored lockout value was cleared, and the
        /// method always returns true.
        /// </summary>
        public override bool AfterQuoteHeaderFieldValueChange(AfterQuoteHeaderFieldValueChangeParam oParam)
        {
            // below code try to reload Lockoutstatus beacuse other combobox value change
            bool bQuoteValueChanged = false;
            if (oParam.FieldChanged.Name == "comboShippingZone")
            {
                bQuoteValueChanged = UpdateLockoutValue();
            }
            else if (oParam.FieldChanged.Name == "comboBusinessSegment")
            {
                bQuoteValueChanged = UpdateLockoutValue();
            }
            else if (oParam.FieldChanged.Name == "comboBranch")
            {
                // The lockout choices only reload if the segment or zone also differs from the
                // last call, because those are the values UpdateLockoutValue compares.
                bQuoteValueChanged = UpdateLockoutValue();
            }
            else if (oParam.FieldChanged.Name == "comboSalesPerson")
            {
                if (m_oQuote.IsNewQuote == false && m_oQuote.QuoteHeader != null && !string.IsNullOrEmpty(m_oQuote.QuoteHeader.QuoteHeaderXML))
                {
                    try
                    {
                        XmlDocument xmldoc = new XmlDocument();
                        xmldoc.LoadXml(m_oQuote.QuoteHeader.QuoteHeaderXML);

                        var xnlLockoutstatus = xmldoc.SelectSingleNode("QuoteHeaderXML/QuoteHeaderData/QuoteHeader/customcontrol/CustomQuoteHeader/LockoutStatus");
                        if (xnlLockoutstatus != null)
                        {
                            xnlLockoutstatus.InnerText = string.Empty;
                            m_oQuote.QuoteHeader.QuoteHeaderXML = xmldoc.InnerXml;
                            
                        }
                    }
                    catch { }
                }

                // Takes effect only when SetControlDefaults next runs and copies this flag into
                // cbxLockOut.Enabled.
                m_bLockoutValueIsEnabled = false;

            }

            if (bQuoteValueChanged)
                oParam.ExtraField = "CalculateSetupCharge";
            else
                oParam.ExtraField = string.Empty;
            return true;
        }

        /// <summary>
        /// Depth-first search that returns the first control with that name in Controls order, or
        /// null when there is none.
        /// </summary>
        private Control GetControlFromContainerByName(Control container, String controlName)
        {
            foreach(Control c in container.Controls)
            {
                if (c.Name == controlName)
                    return c;

                if (c.Controls.Count > 0)
                {
                    Control ctrlChild = GetControlFromContainerByName(c, controlName);
                    if (ctrlChild != null)
                        return ctrlChild;
                }
            }

            return null;
        }

        /// <summary>
        /// Every public property of the configuration object that is a
        /// VALDENORCustomQuoteHeaderField gets checked, so a new field property is validated
        /// without changes here. All failing fields are reported, not just the first.
        /// </summary>
        private bool ValidateRequiredOnSave()
        {
            string sErrorMessage = string.Empty;

            bool bValidation = true;
            // Returns the public instance properties. A property whose value is not that field
            // type, or is null, fails the as-cast and is skipped.
            PropertyInfo[] propertyInfos = m_oCustomHeaderConfiguration.GetType().GetProperties();
            foreach (PropertyInfo propertyInfo in propertyInfos)
            {
                VALDENORCustomQuoteHeaderField field = propertyInfo.GetValue(m_oCustomHeaderConfiguration, null) as VALDENORCustomQuoteHeaderField;
                if (field != null)
                {
                    if (!ValidateRequiredFieldOnSave(field, out sErrorMessage))
                    {
                        // Each failing field adds its own Error entry, and the overall result is
                        // false if any field fails.
                        bValidation = false;
                        QuoteHeaderError oError = new QuoteHeaderError();
                        oError.ErrorMessage = sErrorMessage;
                        oError.ErrorType = ErrorTypes.Error;
                        m_oErrors.Add(oError);
                    }
                }
            }

            return bValidation;
        }

        /// <summary>
        /// Only fields that are both required on save and visible are checked. The four named
        /// fields also need their panel visible and their input enabled; any other name counts as
        /// enabled. A non-empty RequiredOnSaveSecurity must be granted to the user before the field
        /// is enforced.
        /// </summary>
        private bool ValidateRequiredFieldOnSave(VALDENORCustomQuoteHeaderField field, out string errorMsg)
        {
            errorMsg = string.Empty;

            if (field.RequiredOnSave && field.Visible)
            {
                bool bEnabled = true;
                switch (field.InternalName)
                {
                    case "NonStandardFreightCharge":
                        bEnabled = pnlNonStandardFreightCharge.Visible ? txtNonStandardFreightCharge.Enabled : false;
                        break;
                    case "ServiceCommunity":
                        bEnabled = pnlServiceCommunity.Visible ? cbxServiceCommunity.Enabled : false;
                        break;
                    case "TaxExemptNumber":
                        bEnabled = pnlTaxExemptNumber.Visible ? txtTaxExemptNumber.Enabled : false;
                        break;
                    case "NonStandardShippingZone":
                        bEnabled = pnlNonStandardShippingZone.Visible ? cbxNonStandardShippingZone.Enabled : false;
                        break;
                    default:
                        break;
                }

                if (bEnabled)
                {
                    if (string.IsNullOrEmpty(field.RequiredOnSaveSecurity) || m_oAppObject.User.ValidateSecurity(field.RequiredOnSaveSecurity))
                    {
                        // The value is read back from freshly generated XML, so what is checked is
                        // the current control state and not the stored quote XML.
                        string sXml = GenerateQuoteHeaderXML();
                        string sValue = LoadFieldValueFromXML(sXml, field.InternalName);
                        // A value made only of whitespace counts as missing.
                        if (string.IsNullOrEmpty(sValue.Trim()))
                        {
                            // Colons are stripped from the field's display name, for example
                            // "Lockout Status:" becomes "Lockout Status" inside the IsRequired
                            // text.
                            errorMsg = string.Format(Strings.IsRequired, field.Name.Replace(":", string.Empty));
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Tries the bare CustomQuoteHeader path first, which is what GenerateQuoteHeaderXML
        /// produces, and then the full header path. Returns an empty string when neither has a
        /// value.
        /// </summary>
        private string LoadFieldValueFromXML(string xml, string fieldName)
        {
            string value = VALDENORShared.GetXMLFieldValue(xml, "CustomQuoteHeader/" + fieldName, string.Empty);
            if (string.IsNullOrEmpty(value))
            {
                value = VALDENORShared.GetXMLFieldValue(xml, "QuoteHeaderXML/QuoteHeaderData/QuoteHeader/customcontrol/CustomQuoteHeader/"+fieldName, string.Empty);
            }
            return value;
        }

        /// <summary>
        /// With "no", every setup charge named "freight charge" is removed, ignoring case. With
        /// "yes", a quote that is neither a companion nor an advanced child gets one freight charge
        /// priced from client extra field 11. Any other text leaves the charges as they are.
        /// </summary>
        private void CalculateFreightCharge()
        {       
            string sShipToJobsiteValue = cbxShipToJobSite.Text;
            if (sShipToJobsiteValue.ToLower() == "no")
            {
                for (int x = 0; x < m_oQuote.SetupCharges.Count; x++)
                {
                    SetupCharge setupChargeDelete = m_oQuote.SetupCharges[x];
                    if (setupChargeDelete.Name.ToLower() == "freight charge")
                    {
                        // setup charge exists on quote
                        m_oQuote.SetupCharges.RemoveAt(x);
                        // Steps back after RemoveAt so the next item is not skipped. Example: with
                        // [A, Freight, Freight], x=1 removes the first Freight, x drops to 0, the
                        // loop moves to 1, and the second Freight is found there.
                        x--;
                    }
                }
            }
            else if (sShipToJobsiteValue.ToLower() == "yes")
            {
                if (m_oQuote.ChildType != ChildQuoteTypes.CompanionQuote && m_oQuote.ChildType != ChildQuoteTypes.Advanced)
                {
                    double iFreightCharge = 0;
                    // If client extra field 11 is empty or not a number, TryParse leaves 0, so the
                    // charge is added at a price of 0.
                    double.TryParse(GetClientExtraField(11), out iFreightCharge);

                    List<CustomSetupChargeType> lCustomSetupChargeTypes = new List<CustomSetupChargeType>(2);
                    lCustomSetupChargeTypes.Add(CustomSetupChargeType.Standard);
                    lCustomSetupChargeTypes.Add(CustomSetupChargeType.Stock);

                    // Only active Standard and Stock custom setup charges named "freight charge"
                    // (any case) qualify. The first of them serves as the template.
                    List<CustomSetupCharge> lCustomSetupCharges = m_oAppObject.DataAccess.GetCustomSetupCharges(false, false, lCustomSetupChargeTypes).Where(
                        x => x.Name.ToLower() == "freight charge" && x.Active).ToList();

                    if (lCustomSetupCharges != null && lCustomSetupCharges.Count > 0)
                    {
                        bool bFreightChargFound = false;
                        // The prices are set on the fetched template before it is copied into a
                        // new SetupCharge, so the copy carries the client price.
                        lCustomSetupCharges[0].ListPrice = iFreightCharge;
                        lCustomSetupCharges[0].DealerPrice = iFreightCharge;

                        SetupCharge oSetupCharge = new SetupCharge(lCustomSetupCharges[0]);
                        /* now add the setup charge to the temp quote object and update pricing */

                        oSetupCharge.CustomerPrice = iFreightCharge;
                        oSetupCharge.Custom = true;
                        // Marked custom with no custom type, so it is a one-off charge on this
                        // quote and not one of the catalogue types requested above.
                        oSetupCharge.CustomSetupChargeType = CustomSetupChargeType.None;

                        // The tax price is computed before the charge joins the quote.
                        VALDENORShared.UpdateSetupChargeTaxPrice(m_oQuote, oSetupCharge, m_oAppObject);

                        // If a freight charge already exists, the new one is dropped and the
                        // existing charge keeps its old price even when field 11 has changed.
                        for (int i = 0; i < m_oQuote.SetupCharges.Count; i++)
                        {
                            SetupCharge oSetupChg = m_oQuote.SetupCharges[i];
                            if (oSetupChg.Name.ToLower() == "freight charge")
                            {
                                bFreightChargFound = true;
                                break;
                            }

                        }

                        if (!bFreightChargFound)
                        {
                            m_oQuote.SetupCharges.Add(oSetupCharge);
                        }
                    }
                }
            }

            // Repricing, dirty marking and line refresh happen only for user-driven changes.
            // During defaults and XML loading the charge list changes without repricing.
            if (m_bUserChangeField)
            {
                OnQuoteUpdatePricing(true);
                OnQuoteSetDirty();
                OnRefreshLineItems(m_oQuote, false);
            }
        }

        private void SetControlDefaults()
        {
            // Guarded in a pair with the reset at the end, so the selection events fired while
            // filling controls do not write XML or reprice.
            m_bUserChangeField = false;

            m_oCustomHeaderConfiguration.RequestedDateTypeOptions.PopulateComboBox(cbxRequestedDateType, m_oAppObject.User, true);
            SetFieldBaseQuoteHeaderConfiguration(m_oCustomHeaderConfiguration.RequestedDateTypeField, pnlRequiredDateType, lbRequestedDateType, cbxRequestedDateType);

            SetFieldBaseQuoteHeaderConfiguration(m_oCustomHeaderConfiguration.TradeDayField, pnlTradeDay, lbTradeDay, chbTradeDay);
            // Non-manufacturer users never see trade day. Manufacturer users see the panel only on
            // Advanced child quotes, whatever the configuration says.
            if (!m_oAppObject.User.Manufacturer)
            {
                pnlTradeDay.Visible = false;
                lbTradeDay.Visible = false;
                chbTradeDay.Visible = false;
            }
            else if (m_oQuote.ChildType != ChildQuoteTypes.Advanced)
                pnlTradeDay.Visible = false;

            SetFieldBaseQuoteHeaderConfiguration(m_oCustomHeaderConfiguration.TaxExemptNumberField, pnlTaxExemptNumber, lbTaxExemptNumber, txtTaxExemptNumber);

            // The configured lockout options are loaded only into an empty combo, so a list built
            // by UpdateLockoutValue survives later calls.
            if (cbxLockOut.Items == null || cbxLockOut.Items.Count == 0)
                m_oCustomHeaderConfiguration.LockoutOptions.PopulateComboBox(cbxLockOut, m_oAppObject.User, true);
            SetFieldBaseQuoteHeaderConfiguration(m_oCustomHeaderConfiguration.LockoutField, pnlLockOut, lbLockOut, cbxLockOut);
            cbxLockOut.Enabled = m_bLockoutValueIsEnabled;

            SetFieldBaseQuoteHeaderConfiguration(m_oCustomHeaderConfiguration.ServiceCommunityField, pnlServiceCommunity, lbServiceCommunity, cbxServiceCommunity);
            // Loads the service community list for the quote's current shipping zone.
            SetServiceCommunityOptions(m_oQuote.ShippingZoneID);

            m_oCustomHeaderConfiguration.ShipToJobsiteOptions.PopulateComboBox(cbxShipToJobSite, m_oAppObject.User, false);
            if (cbxShipToJobSite.Items != null && cbxShipToJobSite.Items.Count > 0)
            {
                // Defaults to the first option, then to the client's extra field 13 by a
                // case-insensitive name match on non-Advanced quotes. These selections fire the
                // change handler, which recalculates freight without repricing.
                cbxShipToJobSite.SelectedIndex = 0;
                if (m_oQuote.ChildType != ChildQuoteTypes.Advanced)
                {
                    string sShipToJobsite = GetClientExtraField(13);
                    if (!string.IsNullOrEmpty(sShipToJobsite))
                    {
                        foreach (ComboBoxOption option in cbxShipToJobSite.Items)
                        {
                            if (string.Compare(option.Name, sShipToJobsite, true) == 0)
                            {
                                cbxShipToJobSite.SelectedItem = option;
                                break;
                            }
                        }
                    }
                }
            }

            SetFieldBaseQuoteHeaderConfiguration(m_oCustomHeaderConfiguration.ShipToJobsiteField, pnlShipToJobsite, lbShipToJobSite, cbxShipToJobSite);

            SetFieldBaseQuoteHeaderConfiguration(m_oCustomHeaderConfiguration.NonStandardFrightChargeField, pnlNonStandardFreightCharge, lbNonStandardFrightCharge, txtNonStandardFreightCharge);

            SetFieldBaseQuoteHeaderConfiguration(m_oCustomHeaderConfiguration.NonStandardShippingZoneField, pnlNonStandardShippingZone, lbNonStandardShippingZone, cbxNonStandardShippingZone);

            // The non-standard zone combo is rebound on every defaults pass.
            SetNonStandardShippingZone();


            string sTaxCode = GetClientExtraField(7);
            string sValue = GetClientExtraField(10);
            // When the quote's tax code is exempt, ExtraFields[1] and [2] take client extra fields
            // 7 and 10, and the text box shows them joined. Example: "A1" and "B2" give "A1,B2";
            // "" and "B2" give "B2"; "A1" and "" give "A1". Otherwise both extra fields and the
            // text are cleared.
            if (m_oQuote.ExtraFields != null && IsExemptTaxCode())
            {
                m_oQuote.ExtraFields[1] = sTaxCode; //[1] = client tax code (ie ordertaker code        
                m_oQuote.ExtraFields[2] = sValue;   // [2] = extra data field 10  
                if (!string.IsNullOrEmpty(sTaxCode) && !string.IsNullOrEmpty(sValue))//both are not empty
                {
                    sTaxCode = sTaxCode + "," + sValue;
                }
                else//one of then is empty
                    if (string.IsNullOrEmpty(sTaxCode))
                        sTaxCode = sValue;
            }
            else
            {
                if (m_oQuote.ExtraFields != null)
                {
                    m_oQuote.ExtraFields[1] = string.Empty; //[1] = client tax code (ie ordertaker code)
                    m_oQuote.ExtraFields[2] = string.Empty;  // [2] = extra data field 10  
                }
                sTaxCode = string.Empty;
            }

            txtTaxExemptNumber.Text = sTaxCode;


            #region "Option defaulting related to quote extra fields"

            //Make the requested date type configurable per client
            string sRequestedDateFromDealer = GetClientExtraField(8);
            // FindString returns -1 when nothing matches, and setting that index clears the
            // requested date type selection.
            if (!string.IsNullOrEmpty(sRequestedDateFromDealer))
            {
                int iIndex = cbxRequestedDateType.FindString(sRequestedDateFromDealer);
                cbxRequestedDateType.SelectedIndex = iIndex;
            }

            //Should this dealer have the option defaulted on new quotes?
            string sLockoutStatus = GetClientExtraField(9);
            // Runs on every defaults pass and replaces the lockout selection with client extra
            // field 9 or the first item. LoadXML, which runs after this in UpdateQuoteHeader, then
            // applies the saved value.
            if (!string.IsNullOrEmpty(sLockoutStatus))
            {
                int iIndex = cbxLockOut.FindString(sLockoutStatus);
                if (iIndex != -1)
                {
                    cbxLockOut.SelectedIndex = iIndex;
                }
                else if (cbxLockOut.Items.Count > 0)
                {
                    cbxLockOut.SelectedIndex = 0;
                }
            }
            else if (cbxLockOut.Items.Count > 0)
            {
                cbxLockOut.SelectedIndex = 0;
            }
            #endregion
            // Applies the freight charge for the defaulted ship to jobsite choice; repricing is
            // skipped because the user flag is still false.
            CalculateFreightCharge();

            m_bUserChangeField = true;
        }

        /// <summary>
        /// Manufacturer users read the client's extra field from the remote SQL store and other
        /// users read it from local data; both are keyed by the quote's ClientID.
        /// </summary>
        private string GetClientExtraField(int ExtraField)
        {
            string sField = string.Empty;

            if (!m_oAppObject.User.Manufacturer)
            {
                sField = m_oAppObject.LocalDataAccess.GetClientExtraField(m_oQuote.ClientID, ExtraField);
            }
            else
                sField = m_oAppObject.RemoteDataAccessSQL.GetClientExtraField(m_oQuote.ClientID, ExtraField);

            return sField;
        }

        private void SetNonStandardShippingZone()
        {
            // Items show DisplayName, and SelectedValue is ZoneCode; that code is what
            // GenerateQuoteHeaderXML writes and LoadXML matches.
            cbxNonStandardShippingZone.DataSource = m_FreightCharge.NonStandardShippingZones;
            cbxNonStandardShippingZone.DisplayMember = "DisplayName";
            cbxNonStandardShippingZone.ValueMember = "ZoneCode";
        }

        /// <summary>
        /// Loads only for manufacturer users on Advanced child quotes; in every other case the
        /// combo keeps whatever data source it already had.
        /// </summary>
        private void SetServiceCommunityOptions(Guid ShippingZoneID)
        {
            if (m_oAppObject.User.Manufacturer && m_oQuote.ChildType == ChildQuoteTypes.Advanced)
            {
                DataTable dt = new DataTable();

                string strSQLChosenItem = "SELECT ServiceComID, Name " +
                                            "FROM VALDENOR_ServiceCommunity " +
                                            "WHERE ShippingZoneID = @ShippingZoneID";

                using (SqlConnection oConnection = new SqlConnection(m_oAppObject.AppConfig.SQLServerConnectionString))
                {
                    oConnection.Open();

                    SqlCommand oSqlCmd = 
                        new SqlCommand(strSQLChosenItem, oConnection)
                        {
                            CommandType = CommandType.Text
                        };
                    
                    // The zone ID is passed as a command parameter in its string form, not joined
                    // into the SQL text.
                    oSqlCmd.Parameters.AddWithValue("@ShippingZoneID", ShippingZoneID.ToString());

                    using (SqlDataAdapter adp = new SqlDataAdapter(oSqlCmd))
                    {
                        adp.Fill(dt);
                    }
                }

                // The inserted blank row carries ID 0. GenerateQuoteHeaderXML writes that as an
                // empty value, so picking it means no service community.
                DataRow newRow = dt.NewRow();
                newRow["Name"] = string.Empty;
                newRow["ServiceComID"] = 0;
                dt.Rows.InsertAt(newRow, 0);

                // Setting the data source can change the selection and fire the handler; its
                // user-flag guard keeps that from writing XML while defaults are applied.
                cbxServiceCommunity.DataSource = dt;
                cbxServiceCommunity.DisplayMember = "Name";
                cbxServiceCommunity.ValueMember = "ServiceComID";
            }
        }

        private void SetServiceCommunityVisibility()
        {
            if (m_oAppObject.User.Manufacturer && m_oQuote.ChildType == ChildQuoteTypes.Advanced)
            {
                pnlServiceCommunity.Visible = true;
            }
            else
            {
                pnlServiceCommunity.Visible = false;
            }

        }
                
        private void SetFieldBaseQuoteHeaderConfiguration(BaseQuoteHeaderField Field, Panel Panel, Label Label, Control Control)
        {
            // Visibility comes from QuoteHeaderStatic with the MustBeVisibleVALDENOR option; when
            // no quote is set, DuplicateQuote stands in as the child type.
            Panel.Visible = ZALDETIA.IASIQuoteHeader.QuoteHeaderStatic.GetControlVisibility(Field, ZALDETIA.CommonLibrary.DealerClientType.All, ZALDETIA.IASIQuoteHeader.StandardQuoteHeaderFieldVisibilityOptions.MustBeVisibleVALDENOR, m_oAppObject.User, m_oQuote != null ? m_oQuote.ChildType : ChildQuoteTypes.DuplicateQuote);
            ZALDETIA.IASIQuoteHeader.QuoteHeaderStatic.SetFieldEnabled(Field, null, null, false, m_oAppObject.User.Manufacturer, null, null, Control, null, m_oAppObject.User);
            ZALDETIA.IASIQuoteHeader.QuoteHeaderStatic.SetFieldDisplay(Field, Label, Control, null);
        }


        private void SetNonStandardShippingZoneVisibility()
        {
            // Both non-standard panels share this one condition, so they always appear and
            // disappear together.
            bool bIsNonStandartZone = VerifyNonStandardShippingZone();
            pnlNonStandardFreightCharge.Visible = bIsNonStandartZone;
            pnlNonStandardShippingZone.Visible = bIsNonStandartZone;           
        }

        /// <summary>
        /// True only when the quote's shipping zone is named "non-standard" (any case) and the user
        /// holds the VALDENOR_CanEnterNonStandardShipZone right.
        /// </summary>
        private bool VerifyNonStandardShippingZone()
        {
            bool result = false;

            if (m_oAppObject != null && m_oQuote != null && m_oQuote.ShippingZoneID != Guid.Empty)
            {
                ShippingZone oShippingZone;
                // Manufacturer users fetch the zone by ID from the remote store; other users
                // search the local zone list, which yields null when the ID is absent.
                if (m_oAppObject.User.Manufacturer)
                {
                    oShippingZone = m_oAppObject.RemoteDataAccessSQL.GetShippingZone(m_oQuote.ShippingZoneID);
                }
                else
                    oShippingZone = m_oAppObject.LocalDataAccess.GetShippingZoneList().FirstOrDefault(
                        x => x.ShippingZoneID == m_oQuote.ShippingZoneID);

                if (oShippingZone != null && oShippingZone.Name != null && oShippingZone.Name.ToLower() == m_sNonStandard &&
                    m_oAppObject.User.ValidateSecurity("VALDENOR_CanEnterNonStandardShipZone"))
                {
                    result = true;
                }
            }
            return result;
        }

        private void SetTaxExemptNumberVisibility()
        {
            pnlTaxExemptNumber.Visible = IsExemptTaxCode();
        }

        /// <summary>
        /// True only when the quote's client tax code exists and its name lowercased is "exempt". A
        /// null quote, a missing code or an empty name gives false.
        /// </summary>
        private bool IsExemptTaxCode()
        {
            bool result = false;
            if (m_oQuote != null)
            {
                ClientTaxCode oClientTaxCode = null;
                if (!m_oAppObject.User.Manufacturer)
                {
                    oClientTaxCode = m_oAppObject.LocalDataAccess.GetClientTaxCode(m_oQuote.ClientTaxCodeID);
                }
                else
                {
                    oClientTaxCode = m_oAppObject.RemoteDataAccessSQL.GetClientTaxCode(m_oQuote.ClientTaxCodeID);
                }
                if (oClientTaxCode != null && !string.IsNullOrEmpty(oClientTaxCode.Name))
                {
                    if (oClientTaxCode.Name.ToLower() == "exempt")
                    {
                        result = true;
                    }
                    else
                    {
                        result = false;
                    }
                }
                else
                {
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Recomputes three panel visibilities from the current quote, overriding what the
        /// configuration set during defaults; it runs after LoadXML and after user ship to jobsite
        /// changes.
        /// </summary>
        private void RefreshUI()
        {
            SetTaxExemptNumberVisibility();
            SetServiceCommunityVisibility();
            SetNonStandardShippingZoneVisibility();
        }

        /// <summary>
        /// Writes a CustomQuoteHeader root with one child per field in a fixed order. Combos are
        /// written by SelectedItem text, the service community by SelectedValue (with "0" written
        /// as empty), the non-standard zone by its ZoneCode, and trade day as "1" or "0". The
        /// element names match the cases in LoadXML, so values round-trip.
        /// </summary>
        private string GenerateQuoteHeaderXML()
        {
            StringBuilder sbXmlElement = new StringBuilder();
            using (System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(sbXmlElement, XmlSettingHelper.GetSettings()))
            {
                writer.WriteStartElement("CustomQuoteHeader");

                writer.WriteStartElement("TaxExemptNumber");
                writer.WriteString(txtTaxExemptNumber.Text);
                writer.WriteEndElement();

                writer.WriteStartElement("RequestedDateType");
                writer.WriteString(cbxRequestedDateType.SelectedItem == null ? "" : cbxRequestedDateType.SelectedItem.ToString());
                writer.WriteEndElement();

                writer.WriteStartElement("TradeDay");
                writer.WriteString(chbTradeDay.Checked ? "1" : "0");
                writer.WriteEndElement();

                writer.WriteStartElement("LockoutStatus");
                writer.WriteString(cbxLockOut.SelectedItem == null ? "" : cbxLockOut.SelectedItem.ToString());
                writer.WriteEndElement();

                writer.WriteStartElement("ServiceCommunity");
                // The blank row's ID 0 is written as empty, so the required-on-save check treats
                // it as no selection.
                writer.WriteString(cbxServiceCommunity.SelectedValue == null || cbxServiceCommunity.SelectedValue.ToString() == "0" ? "" : cbxServiceCommunity.SelectedValue.ToString());
                writer.WriteEndElement();

                writer.WriteStartElement("ShipToJobsite");
                writer.WriteString(cbxShipToJobSite.SelectedItem == null ? "" : cbxShipToJobSite.SelectedItem.ToString());
                writer.WriteEndElement();

                writer.WriteStartElement("NonStandardShippingZone");
                // Tests SelectedItem for null but writes SelectedValue, which is the bound
                // ZoneCode.
                writer.WriteString(cbxNonStandardShippingZone.SelectedItem == null ? "" : cbxNonStandardShippingZone.SelectedValue.ToString());
                writer.WriteEndElement();

                writer.WriteStartElement("NonStandardFreightCharge");
                writer.WriteString(txtNonStandardFreightCharge.Text);
                writer.WriteEndElement();

                writer.WriteEndElement();

                writer.Flush();
            }
            return sbXmlElement.ToString();
        }

        /// <summary>
        /// Accepts the bare CustomQuoteHeader form or the full header path and ignores unknown
        /// elements. An empty input skips straight to the visibility refresh.
        /// </summary>
        private void LoadXML(String xml)
        {
            m_bUserChangeField = false;
            if (!string.IsNullOrEmpty(xml))
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(xml);

                XmlNode node = doc.SelectSingleNode("CustomQuoteHeader");
                if (node == null)
                    node = doc.SelectSingleNode("QuoteHeaderXML/QuoteHeaderData/QuoteHeader/customcontrol/CustomQuoteHeader");
                if (node != null)
                {
                    foreach (XmlNode child in node.ChildNodes)
                    {
                        if (child.NodeType == XmlNodeType.Element)
                        {
                            switch (child.Name)
                            {
                                case "TaxExemptNumber":
                                    txtTaxExemptNumber.Text = child.InnerText;
                                    break;
                                case "RequestedDateType":
                                    m_oCustomHeaderConfiguration.RequestedDateTypeOptions.SetComboBoxOption(cbxRequestedDateType, child.InnerText);
                                    break;
                                case "TradeDay":
                                    chbTradeDay.Checked = (child.InnerText == "1");
                                    break;
                                case "LockoutStatus":
                                    // The saved status is applied only if it prefix-matches a real
                                    // item after the blank; otherwise the blank is selected.
                                    if (cbxLockOut.FindString(child.InnerText) > 0)
                                        m_oCustomHeaderConfiguration.LockoutOptions.SetComboBoxOption(cbxLockOut, child.InnerText);
                                    else
                                        cbxLockOut.SelectedIndex = 0;
                                    break;
                                case "ServiceCommunity":
                                    int iServiceCommunityID = 0;
                                    // Text that is empty or not a number leaves the current
                                    // service community selection unchanged.
                                    if (!string.IsNullOrEmpty(child.InnerText) && int.TryParse(child.InnerText, out iServiceCommunityID))
                                    {
                                        cbxServiceCommunity.SelectedValue = iServiceCommunityID;
                                    }
                                    break;
                                case "ShipToJobsite":
                                    m_oCustomHeaderConfiguration.ShipToJobsiteOptions.SetComboBoxOption(cbxShipToJobSite, child.InnerText);
                                    // These two PONumber values lock the ship to jobsite choice
                                    // after it is loaded.
                                    if (m_oQuote.PONumber == "LO" || m_oQuote.PONumber == "FI")
                                        cbxShipToJobSite.Enabled = false;
                                    break;
                                case "NonStandardShippingZone":
                                    // Matched against the ZoneCode value member of the bound
                                    // non-standard zone list.
                                    cbxNonStandardShippingZone.SelectedValue = child.InnerText;
                                    break;
                                case "NonStandardFreightCharge":
                                    txtNonStandardFreightCharge.Text = child.InnerText;
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }
            }

            // Runs even when no XML was given, so panel visibility always reflects the current
            // quote.
            RefreshUI();

            m_bUserChangeField = true;
        }

        /// <summary>
        /// Replaces the inner content of the customcontrol node in the quote's stored header XML
        /// with freshly generated field XML. It does nothing while the user flag is false, when the
        /// stored XML is empty, or when that node is missing.
        /// </summary>
        private void UpdateCustomXMLNode()
        {
            if (!m_bUserChangeField)
                return;

            if (!string.IsNullOrEmpty(m_oQuote.QuoteHeader.QuoteHeaderXML))
            {
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.LoadXml(m_oQuote.QuoteHeader.QuoteHeaderXML);
                XmlNode xQuote = xmldoc.SelectSingleNode("QuoteHeaderXML/QuoteHeaderData/QuoteHeader/customcontrol");

                if (xQuote != null)
                {
                    string sCustomQuoteHeader = GenerateQuoteHeaderXML();
                    xQuote.InnerXml = sCustomQuoteHeader;

                    // The whole document is written back, so the other header data in the stored
                    // XML is kept.
                    m_oQuote.QuoteHeader.QuoteHeaderXML = xmldoc.OuterXml;
                }
            }
        }

        private void cbxRequestedDateType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Programmatic selections made during defaults or loading are ignored; user picks
            // update the stored XML and notify the parent header.
            if (m_bUserChangeField)
            {
                UpdateCustomXMLNode();
                OnFieldValueChanged(sender as Control);
            }
        }

        /// <summary>
        /// SelectionChangeCommitted fires only for user picks in WinForms, so no flag check is
        /// needed here; programmatic lockout changes never reach this handler.
        /// </summary>
        private void cbxLockOut_SelectionChangeCommitted(object sender, EventArgs e)
        {
            UpdateCustomXMLNode();
            OnFieldValueChanged(sender as Control);
        }

        private void chbTradeDay_CheckedChanged(object sender, EventArgs e)
        {
            if (m_bUserChangeField)
            {
                //0 = Not a Trade Day
                //1 = Trade Day
                if (m_oQuote.ExtraFields != null)
                    m_oQuote.ExtraFields[6] = chbTradeDay.Checked?"1":"0";
                UpdateCustomXMLNode();
                OnFieldValueChanged(sender as Control);
            }
        }

        private void cbxServiceCommunity_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_bUserChangeField)
            {
                UpdateCustomXMLNode();
                // ExtraFields[3] holds the selected service community ID, and an empty display
                // text clears it.
                if (m_oQuote.ExtraFields != null && !string.IsNullOrEmpty(cbxServiceCommunity.Text))
                    m_oQuote.ExtraFields[3] = cbxServiceCommunity.SelectedValue.ToString();
                else if (m_oQuote.ExtraFields != null)
                    m_oQuote.ExtraFields[3] = string.Empty;
                OnFieldValueChanged(sender as Control);
            }
        }

        private void cbxShipToJobSite_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_bUserChangeField)
            {
                UpdateCustomXMLNode();
                RefreshUI();
                OnFieldValueChanged(sender as Control);
            }
            // Recalculated even for programmatic selections, so defaults and loading still add or
            // remove the freight charge; repricing inside is still skipped for those.
            CalculateFreightCharge();
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container only when called from Dispose, not from
            // finalization.
            if (disposing && this.components != null)
                this.components.Dispose();
            
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Each field is a label and input inside a top-docked panel, so hiding the panel hides
        /// both. The panels are added in reverse display order because WinForms docks the
        /// last-added control first, which puts the tax exempt panel on top. The tax exempt text
        /// box is read-only and filled by SetControlDefaults.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlTaxExemptNumber = new System.Windows.Forms.Panel();
            this.txtTaxExemptNumber = new System.Windows.Forms.TextBox();
            this.lbTaxExemptNumber = new System.Windows.Forms.Label();
            this.pnlRequiredDateType = new System.Windows.Forms.Panel();
            this.cbxRequestedDateType = new System.Windows.Forms.ComboBox();
            this.lbRequestedDateType = new System.Windows.Forms.Label();
            this.pnlTradeDay = new System.Windows.Forms.Panel();
            this.chbTradeDay = new System.Windows.Forms.CheckBox();
            this.lbTradeDay = new System.Windows.Forms.Label();
            this.pnlLockOut = new System.Windows.Forms.Panel();
            this.cbxLockOut = new System.Windows.Forms.ComboBox();
            this.lbLockOut = new System.Windows.Forms.Label();
            this.lbServiceCommunity = new System.Windows.Forms.Label();
            this.pnlServiceCommunity = new System.Windows.Forms.Panel();
            this.cbxServiceCommunity = new System.Windows.Forms.ComboBox();
            this.pnlShipToJobsite = new System.Windows.Forms.Panel();
            this.cbxShipToJobSite = new System.Windows.Forms.ComboBox();
            this.lbShipToJobSite = new System.Windows.Forms.Label();
            this.pnlNonStandardFreightCharge = new System.Windows.Forms.Panel();
            this.txtNonStandardFreightCharge = new System.Windows.Forms.TextBox();
            this.lbNonStandardFrightCharge = new System.Windows.Forms.Label();
            this.pnlNonStandardShippingZone = new System.Windows.Forms.Panel();
            this.cbxNonStandardShippingZone = new System.Windows.Forms.ComboBox();
            this.lbNonStandardShippingZone = new System.Windows.Forms.Label();
            this.pnlTaxExemptNumber.SuspendLayout();
            this.pnlRequiredDateType.SuspendLayout();
            this.pnlTradeDay.SuspendLayout();
            this.pnlLockOut.SuspendLayout();
            this.pnlServiceCommunity.SuspendLayout();
            this.pnlShipToJobsite.SuspendLayout();
            this.pnlNonStandardFreightCharge.SuspendLayout();
            this.pnlNonStandardShippingZone.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlTaxExemptNumber
            // 
            this.pnlTaxExemptNumber.AutoSize = true;
            this.pnlTaxExemptNumber.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnlTaxExemptNumber.Controls.Add(this.txtTaxExemptNumber);
            this.pnlTaxExemptNumber.Controls.Add(this.lbTaxExemptNumber);
            this.pnlTaxExemptNumber.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTaxExemptNumber.Location = new System.Drawing.Point(0, 0);
            this.pnlTaxExemptNumber.Name = "pnlTaxExemptNumber";
            this.pnlTaxExemptNumber.Size = new System.Drawing.Size(333, 26);
            this.pnlTaxExemptNumber.TabIndex = 8;

            // 
            // txtTaxExemptNumber
            // 
            this.txtTaxExemptNumber.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTaxExemptNumber.Location = new System.Drawing.Point(128, 3);
            this.txtTaxExemptNumber.Name = "txtTaxExemptNumber";
            this.txtTaxExemptNumber.ReadOnly = true;
            this.txtTaxExemptNumber.Size = new System.Drawing.Size(197, 20);
            this.txtTaxExemptNumber.TabIndex = 9;
            // 
            // lbTaxExemptNumber
            // 
            this.lbTaxExemptNumber.AutoSize = true;
            this.lbTaxExemptNumber.Location = new System.Drawing.Point(9, 6);
            this.lbTaxExemptNumber.Name = "lbTaxExemptNumber";
            this.lbTaxExemptNumber.Size = new System.Drawing.Size(103, 13);
            this.lbTaxExemptNumber.TabIndex = 7;
            this.lbTaxExemptNumber.Text = "Tax Exempt Number";

            // 
            // pnlRequiredDateType
            // 
            this.pnlRequiredDateType.AutoSize = true;
            this.pnlRequiredDateType.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnlRequiredDateType.Controls.Add(this.cbxRequestedDateType);
            this.pnlRequiredDateType.Controls.Add(this.lbRequestedDateType);
            this.pnlRequiredDateType.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlRequiredDateType.Location = new System.Drawing.Point(0, 26);
            this.pnlRequiredDateType.Name = "pnlRequiredDateType";
            this.pnlRequiredDateType.Size = new System.Drawing.Size(333, 30);
            this.pnlRequiredDateType.TabIndex = 9;
            // 
            // cbxRequestedDateType
            // 
            this.cbxRequestedDateType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbxRequestedDateType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxRequestedDateType.FormattingEnabled = true;
            this.cbxRequestedDateType.Location = new System.Drawing.Point(128, 6);
            this.cbxRequestedDateType.Name = "cbxRequestedDateType";
            this.cbxRequestedDateType.Size = new System.Drawing.Size(197, 21);
            this.cbxRequestedDateType.TabIndex = 8;
            this.cbxRequestedDateType.SelectedIndexChanged += new System.EventHandler(this.cbxRequestedDateType_SelectedIndexChanged);
            // 
            // lbRequestedDateType
            // 
            this.lbRequestedDateType.AutoSize = true;
            this.lbRequestedDateType.Location = new System.Drawing.Point(9, 6);
            this.lbRequestedDateType.Name = "lbRequestedDateType";
            this.lbRequestedDateType.Size = new System.Drawing.Size(112, 13);
            this.lbRequestedDateType.TabIndex = 7;
            this.lbRequestedDateType.Text = "Requested Date Type";

            // 
            // pnlTradeDay
            // 
            this.pnlTradeDay.AutoSize = true;
            this.pnlTradeDay.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnlTradeDay.Controls.Add(this.chbTradeDay);
            this.pnlTradeDay.Controls.Add(this.lbTradeDay);
            this.pnlTradeDay.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTradeDay.Location = new System.Drawing.Point(0, 56);
            this.pnlTradeDay.Name = "pnlTradeDay";
            this.pnlTradeDay.Size = new System.Drawing.Size(333, 22);
            this.pnlTradeDay.TabIndex = 10;
            // 
            // chbTradeDay
            // 
            this.chbTradeDay.AutoSize = true;
            this.chbTradeDay.Location = new System.Drawing.Point(128, 5);
            this.chbTradeDay.Name = "chbTradeDay";
            this.chbTradeDay.Size = new System.Drawing.Size(15, 14);
            this.chbTradeDay.TabIndex = 8;
            this.chbTradeDay.UseVisualStyleBackColor = true;
            this.chbTradeDay.CheckedChanged += new System.EventHandler(this.chbTradeDay_CheckedChanged);
            // 
            // lbTradeDay
            // 
            this.lbTradeDay.AutoSize = true;
            this.lbTradeDay.Location = new System.Drawing.Point(9, 6);
            this.lbTradeDay.Name = "lbTradeDay";
            this.lbTradeDay.Size = new System.Drawing.Size(57, 13);
            this.lbTradeDay.TabIndex = 7;
            this.lbTradeDay.Text = "Trade Day";

            // 
            // pnlLockOut
            // 
            this.pnlLockOut.AutoSize = true;
            this.pnlLockOut.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnlLockOut.Controls.Add(this.cbxLockOut);
            this.pnlLockOut.Controls.Add(this.lbLockOut);
            this.pnlLockOut.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlLockOut.Location = new System.Drawing.Point(0, 78);
            this.pnlLockOut.Name = "pnlLockOut";
            this.pnlLockOut.Size = new System.Drawing.Size(333, 30);
            this.pnlLockOut.TabIndex = 11;
            // 
            // cbxLockOut
            // 
            this.cbxLockOut.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbxLockOut.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxLockOut.FormattingEnabled = true;
            this.cbxLockOut.Location = new System.Drawing.Point(128, 6);
            this.cbxLockOut.Name = "cbxLockOut";
            this.cbxLockOut.Size = new System.Drawing.Size(197, 21);
            this.cbxLockOut.TabIndex = 8;
            this.cbxLockOut.SelectionChangeCommitted += new System.EventHandler(this.cbxLockOut_SelectionChangeCommitted);
            // 
            // lbLockOut
            // 
            this.lbLockOut.AutoSize = true;
            this.lbLockOut.Location = new System.Drawing.Point(9, 6);
            this.lbLockOut.Name = "lbLockOut";
            this.lbLockOut.Size = new System.Drawing.Size(79, 13);
            this.lbLockOut.TabIndex = 7;
            this.lbLockOut.Text = "Lockout Status";
            // 
            // lbServiceCommunity
            // 
            this.lbServiceCommunity.AutoSize = true;
            this.lbServiceCommunity.Location = new System.Drawing.Point(9, 6);
            this.lbServiceCommunity.Name = "lbServiceCommunity";
            this.lbServiceCommunity.Size = new System.Drawing.Size(97, 13);
            this.lbServiceCommunity.TabIndex = 7;
            this.lbServiceCommunity.Text = "Service Community";

            // 
            // pnlServiceCommunity
            // 
            this.pnlServiceCommunity.AutoSize = true;
            this.pnlServiceCommunity.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnlServiceCommunity.Controls.Add(this.cbxServiceCommunity);
            this.pnlServiceCommunity.Controls.Add(this.lbServiceCommunity);
            this.pnlServiceCommunity.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlServiceCommunity.Location = new System.Drawing.Point(0, 108);
            this.pnlServiceCommunity.Name = "pnlServiceCommunity";
            this.pnlServiceCommunity.Size = new System.Drawing.Size(333, 30);
            this.pnlServiceCommunity.TabIndex = 12;
            // 
            // cbxServiceCommunity
            // 
            this.cbxServiceCommunity.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbxServiceCommunity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxServiceCommunity.FormattingEnabled = true;
            this.cbxServiceCommunity.Location = new System.Drawing.Point(128, 6);
            this.cbxServiceCommunity.Name = "cbxServiceCommunity";
            this.cbxServiceCommunity.Size = new System.Drawing.Size(197, 21);
            this.cbxServiceCommunity.TabIndex = 8;
            this.cbxServiceCommunity.SelectedIndexChanged += new System.EventHandler(this.cbxServiceCommunity_SelectedIndexChanged);

            // 
            // pnlShipToJobsite
            // 
            this.pnlShipToJobsite.AutoSize = true;
            this.pnlShipToJobsite.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnlShipToJobsite.Controls.Add(this.cbxShipToJobSite);
            this.pnlShipToJobsite.Controls.Add(this.lbShipToJobSite);
            this.pnlShipToJobsite.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlShipToJobsite.Location = new System.Drawing.Point(0, 138);
            this.pnlShipToJobsite.Name = "pnlShipToJobsite";
            this.pnlShipToJobsite.Size = new System.Drawing.Size(333, 30);
            this.pnlShipToJobsite.TabIndex = 17;
            // 
            // cbxShipToJobSite
            // 
            this.cbxShipToJobSite.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbxShipToJobSite.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxShipToJobSite.FormattingEnabled = true;
            this.cbxShipToJobSite.Location = new System.Drawing.Point(128, 6);
            this.cbxShipToJobSite.Name = "cbxShipToJobSite";
            this.cbxShipToJobSite.Size = new System.Drawing.Size(197, 21);
            this.cbxShipToJobSite.TabIndex = 8;
            this.cbxShipToJobSite.SelectedIndexChanged += new System.EventHandler(this.cbxShipToJobSite_SelectedIndexChanged);
            // 
            // lbShipToJobSite
            // 
            this.lbShipToJobSite.AutoSize = true;
            this.lbShipToJobSite.Location = new System.Drawing.Point(9, 6);
            this.lbShipToJobSite.Name = "lbShipToJobSite";
            this.lbShipToJobSite.Size = new System.Drawing.Size(80, 13);
            this.lbShipToJobSite.TabIndex = 7;
            this.lbShipToJobSite.Text = "Ship To Jobsite";

            // 
            // pnlNonStandardFreightCharge
            // 
            this.pnlNonStandardFreightCharge.AutoSize = true;
            this.pnlNonStandardFreightCharge.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnlNonStandardFreightCharge.Controls.Add(this.txtNonStandardFreightCharge);
            this.pnlNonStandardFreightCharge.Controls.Add(this.lbNonStandardFrightCharge);
            this.pnlNonStandardFreightCharge.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlNonStandardFreightCharge.Location = new System.Drawing.Point(0, 204);
            this.pnlNonStandardFreightCharge.Name = "pnlNonStandardFreightCharge";
            this.pnlNonStandardFreightCharge.Size = new System.Drawing.Size(333, 36);
            this.pnlNonStandardFreightCharge.TabIndex = 19;
            // 
            // txtNonStandardFreightCharge
            // 
            this.txtNonStandardFreightCharge.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtNonStandardFreightCharge.Location = new System.Drawing.Point(128, 6);
            this.txtNonStandardFreightCharge.MaxLength = 50;
            this.txtNonStandardFreightCharge.Name = "txtNonStandardFreightCharge";
            this.txtNonStandardFreightCharge.Size = new System.Drawing.Size(197, 20);
            this.txtNonStandardFreightCharge.TabIndex = 10;
            // 
            // lbNonStandardFrightCharge
            // 
            this.lbNonStandardFrightCharge.Location = new System.Drawing.Point(9, 6);
            this.lbNonStandardFrightCharge.Name = "lbNonStandardFrightCharge";
            this.lbNonStandardFrightCharge.Size = new System.Drawing.Size(112, 30);
            this.lbNonStandardFrightCharge.TabIndex = 7;
            this.lbNonStandardFrightCharge.Text = "Non-Standard Freight Charge";
            // 
            // pnlNonStandardShippingZone
            // 
            this.pnlNonStandardShippingZone.AutoSize = true;
            this.pnlNonStandardShippingZone.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnlNonStandardShippingZone.Controls.Add(this.cbxNonStandardShippingZone);
            this.pnlNonStandardShippingZone.Controls.Add(this.lbNonStandardShippingZone);
            this.pnlNonStandardShippingZone.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlNonStandardShippingZone.Location = new System.Drawing.Point(0, 168);
            this.pnlNonStandardShippingZone.Name = "pnlNonStandardShippingZone";
            this.pnlNonStandardShippingZone.Size = new System.Drawing.Size(333, 36);
            this.pnlNonStandardShippingZone.TabIndex = 20;
            // 
            // cbxNonStandardShippingZone
            // 
            this.cbxNonStandardShippingZone.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbxNonStandardShippingZone.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxNonStandardShippingZone.FormattingEnabled = true;
            this.cbxNonStandardShippingZone.Location = new System.Drawing.Point(128, 6);
            this.cbxNonStandardShippingZone.Name = "cbxNonStandardShippingZone";
            this.cbxNonStandardShippingZone.Size = new System.Drawing.Size(197, 21);
            this.cbxNonStandardShippingZone.TabIndex = 8;
            // 
            // lbNonStandardShippingZone
            // 
            this.lbNonStandardShippingZone.Location = new System.Drawing.Point(9, 6);
            this.lbNonStandardShippingZone.Name = "lbNonStandardShippingZone";
            this.lbNonStandardShippingZone.Size = new System.Drawing.Size(112, 30);
            this.lbNonStandardShippingZone.TabIndex = 7;
            this.lbNonStandardShippingZone.Text = "Non Standard Shipping Zone";
            // 
            // GalnoFenControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this.pnlNonStandardFreightCharge);
            this.Controls.Add(this.pnlNonStandardShippingZone);
            this.Controls.Add(this.pnlShipToJobsite);
            this.Controls.Add(this.pnlServiceCommunity);
            this.Controls.Add(this.pnlLockOut);
            this.Controls.Add(this.pnlTradeDay);
            this.Controls.Add(this.pnlRequiredDateType);
            this.Controls.Add(this.pnlTaxExemptNumber);
            this.Name = "GalnoFenControl";
            this.Size = new System.Drawing.Size(333, 251);
            this.pnlTaxExemptNumber.ResumeLayout(false);
            this.pnlTaxExemptNumber.PerformLayout();
            this.pnlRequiredDateType.ResumeLayout(false);
            this.pnlRequiredDateType.PerformLayout();
            this.pnlTradeDay.ResumeLayout(false);
            this.pnlTradeDay.PerformLayout();
            this.pnlLockOut.ResumeLayout(false);
            this.pnlLockOut.PerformLayout();
            this.pnlServiceCommunity.ResumeLayout(false);
            this.pnlServiceCommunity.PerformLayout();
            this.pnlShipToJobsite.ResumeLayout(false);
            this.pnlShipToJobsite.PerformLayout();
            this.pnlNonStandardFreightCharge.ResumeLayout(false);
            this.pnlNonStandardFreightCharge.PerformLayout();
            this.pnlNonStandardShippingZone.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// Created in InitializeComponent. Code toggles the pnl panels for visibility and reads or
        /// writes the inputs.
        /// </summary>
        private Panel pnlTaxExemptNumber;
        private TextBox txtTaxExemptNumber;
        private Label lbTaxExemptNumber;
        private Panel pnlRequiredDateType;
        private Label lbRequestedDateType;
        private ComboBox cbxRequestedDateType;
        private Panel pnlTradeDay;
        private Label lbTradeDay;
        private CheckBox chbTradeDay;
        private Panel pnlLockOut;
        private ComboBox cbxLockOut;
        private Label lbLockOut;
        private Label lbServiceCommunity;
        private Panel pnlServiceCommunity;
        private ComboBox cbxServiceCommunity;
        private Panel pnlShipToJobsite;
        private ComboBox cbxShipToJobSite;
        private Label lbShipToJobSite;
        private Panel pnlNonStandardFreightCharge;
        private TextBox txtNonStandardFreightCharge;
        private Label lbNonStandardFrightCharge;
        private Panel pnlNonStandardShippingZone;
        private ComboBox cbxNonStandardShippingZone;
        private Label lbNonStandardShippingZone;
        #endregion
    }
}
