/*
 * Provides shared helpers for the quoting customizations. They read and write values in quote
 * header XML, inspect line-item extra data for field-install charges, service types, touch-time
 * flags and SKU details, price a setup charge, and call a lead-time web API. The service-type and
 * lead-time helpers read VALDENORCustomConfiguration, so LoadConfiguration must have run before
 * they give meaningful results. CalculateLeadTime first calls GetAuthentication to get a token,
 * then posts the serialized line items with that token through WebServicePostRequest and
 * deserializes the reply. The header update methods reparse the stored XML string, change one node
 * and write the whole document back to the quote.
 */
namespace AlviLin
{
    using System;
    using System.Collections.Generic;
	using System.Linq;
	using ZALDETIA.ApplicationObject;
    using ZALDETIA.CommonLibrary;
    using ZALDETIA.CommonLibrary.NameValue;
    using ZALDETIA.CommonLibrary.Preferences;
    using ZALDETIA.CommonLibrary.Quotation;
    using ZALDETIA.ParadigmPlus;
    using System.Xml;
    using System.Xml.Linq;
    using System.Net.Http;
    using System.Text;
    using System.Web.Script.Serialization;
    using System.Net;
    using System.Net.Http.Headers;


    public static class VALDENORShared
    {
        public const string VALDENOR_TRADE_DAY_COLUMN = "TradeDay";
        public const string VALDENOR_TRADE_DAY_COLUMN_DISPLAY_NAME = "Trade Day";
        public const string VALDENOR_SERVICE_COMMUNITY_COLUMN = "ServiceCommunity";
        public const string VALDENOR_SERVICE_COMMUNITY_COLUMN_DISPLAY_NAME = "Service Community";
        public const string VALDENOR_SERVICE_COMMUNITYIDS = "ServiceCommunityIDs";
        public const string VALDENOR_SERVICE_TYPE = "ServiceType";
        public const string VALDENOR_FROM_DATE = "FromDate";
        public const string VALDENOR_TO_DATE = "ToDate";
        public const string VALDENOR_DATE_TYPE = "DateType";
        public const string SERVICE_COMMUNITY_PREFIX = "SM";
        public const string VALDENOR_FREIGHT_CHARGE = "freight charge";
        /// <summary>
        /// HasFieldInstallCost and SetSKUEntryExtraFields compare these lower-case names against
        /// lower-cased extra field names. HasTouchTimeFlag compares TOUCH_TIME_FLAG_NAME exactly,
        /// without changing case.
        /// </summary>
        public const string FIELD_INSTALL_FLAG_NAME = "fieldinstallflag";
        public const string FIELD_INSTALL_PARENT_FLAG_NAME = "hasfieldinstalladditionalline";
        public const string FIELD_INSTALL_CHARGE_NAME = "fieldinstallcharge";
        public const string LOCKOUT_FLAG_NAME = "lockoutflag";
        public const string LOCKOUT_PARENT_FLAG_NAME = "hasenhancedlockoutadditionalline";
        public const string FIELD_INSTALL_AND_LOCKOUT_LINE_PARENT_ID = "fieldinstallandlockoutlineparentid";
        public const string TOUCH_TIME_FLAG_NAME = "touchtimeservicecode";
        public const string CALCULATE_SETUP_CHARGE = "CalculateSetupCharge";
        /// <summary>
        /// GetLineItemMasterRoom returns this value when no line has a usable room.
        /// </summary>
        public const string DEFAULT_ROOM_VALUE = "None Assigned";
        public const string SKU_NUMBER = "skunumber";

        /// <summary>
        /// Parses the given XML and returns a single element.
        /// </summary>
        /// <param name="XML">XML String.</param>
        /// <param name="fieldLocation">Location for the desired node.</param>
        /// <returns>The single element.</returns>
        public static string GetXMLFieldValue(string XML, string fieldLocation, string namedAttribute)
        {
            // Null or empty XML gives an empty string, and malformed XML makes LoadXml throw
            // XmlException. With namedAttribute set, the method returns that attribute's value or
            // an empty string if it is absent; otherwise it returns the node's text. A missing
            // node and an empty value both come back as an empty string.
            XmlDocument doc = new XmlDocument();
            if (!string.IsNullOrEmpty(XML))
            {
                doc.LoadXml(XML);
                XmlNode node = doc.SelectSingleNode(fieldLocation);
                if (node != null)
                {
                    if (!string.IsNullOrEmpty(namedAttribute))
                    {
                        if (node.Attributes.GetNamedItem(namedAttribute) != null)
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

        /// <summary>
        /// Gets the Quote Header custom field value given the field Name
        /// </summary>
        public static string GetCustomQuoteHeaderFieldValue(string quoteHeaderXML, string fieldName)
        {
            // Reads the text of an element under the custom header section.
            return GetXMLFieldValue(quoteHeaderXML, string.Concat("QuoteHeaderXML/QuoteHeaderData/QuoteHeader/customcontrol/CustomQuoteHeader/", fieldName), string.Empty);
        }

        /// <summary>
        /// Gets the Quote Header's Shipping field value given the field Name
        /// </summary>
        public static string GetShippingAddressQuoteHeaderFieldValue(string quoteHeaderXML, string fieldName)
        {
            // Shipping fields keep their data in a Value attribute, not in element text.
            return GetXMLFieldValue(quoteHeaderXML, string.Concat("QuoteHeaderXML/Shipping/ShippingAddress/", fieldName), "Value");
        }

        /// <summary>
        /// Returns boolean indicating if the line item has a field install charge, and its cost
        /// </summary>
        public static bool HasFieldInstallCost(clsLineItem lineItem, out double dChargeCost)
        {
            // The fieldinstallcharge extra field, matched in any case, holds "flag|cost". For
            // example, "1|125.50" returns true with a cost of 125.5, "0|125.50" returns false with
            // 0, and "1|abc" returns false because TryParse resets the cost to 0. The loop does
            // not stop at a match, so the last matching field wins.
            bool hasFieldInstall = false;
            dChargeCost = 0;
            string ExtraDataString = string.Empty;
            if (lineItem.ExtraDataClass != null && lineItem.ExtraDataClass.ExtraFields != null && ((System.Collections.ArrayList)lineItem.ExtraDataClass.ExtraFields).Count > 0)
            {
                foreach (ZALDETIA.CommonLibrary.NameValue.clsNameValue extraField in lineItem.ExtraDataClass.ExtraFields)
                {
                    String curName = extraField.Name.ToLower();
                    if (curName == FIELD_INSTALL_CHARGE_NAME)
                        ExtraDataString = extraField.Value;
                }
            }
            if (!string.IsNullOrEmpty(ExtraDataString))
            {
                string[] ExtraDataStrings = ExtraDataString.Split('|');
                // The value needs at least one '|' to be considered, and segments after the second
                // are ignored.
                if (ExtraDataStrings.Length > 1)
                {
                    if (ExtraDataStrings[0] == "1") //flag saying its a Field Install Line
                    {
                        if (double.TryParse(ExtraDataStrings[1], out dChargeCost))
                            hasFieldInstall = true;
                    }
                }
            }
            return hasFieldInstall;
        }

        /// <summary>
        /// Returns boolean indicating if hasServiceType
        /// </summary>
        public static bool HasServiceType(clsLineItem lineItem, ServiceTypeSetting serviceType)
        {
            // Lockout service types match by prefix and all others match exactly. For example, a
            // setting with Code "LO" matches a line code "LO2" only when IsLockout is true. Both
            // compared entries, at indexes 2 and 4, must be non-null for ToString to succeed.
            bool hasServiceType = false;
            string serviceCode1 = lineItem.ExtraFields[2].ToString();
            string serviceCode2 = lineItem.ExtraFields[4].ToString();

            if (serviceType.IsLockout)
            {
                if (serviceCode1.StartsWith(serviceType.Code) || serviceCode2.StartsWith(serviceType.Code))
                    hasServiceType = true;
            }
            else
            {
                if (serviceCode1 == serviceType.Code || serviceCode2 == serviceType.Code)
                    hasServiceType = true;
            }
            return hasServiceType;
        }

        /// <summary>
        /// Check whether the delay release service type exists in any line items in the current quote
        /// </summary>
        public static List<ServiceTypeSetting> GetAllActiveServiceTypes(clsQuotation quote, clsLineItemMaster newLIM)
        {
            // Returns each active configured service type whose Code exactly equals entry 2 or 4
            // of some line, in the order first found, with no duplicates. Here lockout types also
            // need an exact match, unlike HasServiceType. In each master, scanning stops at the
            // first line whose Canceled status is Activated.
            List<ServiceTypeSetting> activeServiceTypes = new List<ServiceTypeSetting>();

            foreach (clsLineItemMaster lim in quote.LineItemMasters)
            {
                // The saved copy of the master being edited is skipped, and newLIM is scanned in
                // its place so that unsaved lines count. A null newLIM means every master is
                // scanned.
                if (newLIM == null || lim.LineItemMasterID != newLIM.LineItemMasterID)
                {
                    foreach (clsLineItem li in lim.LineItems)
                    {
                        // break if the loop reaches any part line
                        if (li.Canceled == CanceledStatus.Activated)
                        {
                            break;
                        }

                        string serviceCode1 = li.ExtraFields[2].ToString();
                        string serviceCode2 = li.ExtraFields[4].ToString();
                        foreach (ServiceTypeSetting serviceType in VALDENORCustomConfiguration.ServiceTypeSettings.Where(s => s.IsActive))
                        {
                            //Check if service code is found in service codes
                            if (serviceCode1 == serviceType.Code || serviceCode2 == serviceType.Code)
                            {
                                if (!(activeServiceTypes.Contains(serviceType)))
                                {
                                    activeServiceTypes.Add(serviceType);
                                }
                            }
                        }
                    }
                }
            }

            // Include any new unsaved line items
            if (newLIM != null)
            {
                // This runs the same scan as the loop above, but over the unsaved master's lines.
                foreach (clsLineItem li in newLIM.LineItems)
                {
                    // break if the loop reaches any part line
                    if (li.Canceled == CanceledStatus.Activated)
                    {
                        break;
                    }

                    string serviceCode1 = li.ExtraFields[2].ToString();
                    string serviceCode2 = li.ExtraFields[4].ToString();
                    foreach (ServiceTypeSetting serviceType in VALDENORCustomConfiguration.ServiceTypeSettings.Where(s => s.IsActive))
                    {
                        //Check if service code is found in service codes
                        if (serviceCode1 == serviceType.Code || serviceCode2 == serviceType.Code)
                        {
                            if (!(activeServiceTypes.Contains(serviceType)))
                            {
                                activeServiceTypes.Add(serviceType);
                            }
                        }
                    }
                }
            }

            return activeServiceTypes;
        }

        /// <summary>
        /// Checks whether a touch time flag exists in the Extra XML Data
        /// and if so, retrieves and returns the string.
        /// </summary>
        public static bool HasTouchTimeFlag(clsLineItem lineItem, out string touchTimeFlagData)
        {
            // Returns the first touchtimeservicecode field, matched with case, whose value is not
            // empty, and skips empty ones. ExtraDataClass is used without a null check.
            bool hasTouchTimeFlag = false;
            touchTimeFlagData = string.Empty;

            foreach (clsNameValue extraField in lineItem.ExtraDataClass.ExtraFields)
            {
                if (extraField.Name == TOUCH_TIME_FLAG_NAME)
                {
                    string data = extraField.Value.ToString();
                    if (!string.IsNullOrEmpty(data))
                    {
                        hasTouchTimeFlag = true;
                        touchTimeFlagData = data;
                        break;
                    }
                }
            }
            return hasTouchTimeFlag;
        }

        /// <value>Calculates Price and Cost for the Setup Charge.</value>
        /// <param name="oQuote">The Quote object.</param>
        /// <param name="oSetupCharge">The SetupCharge object.</param>
        /// <param name="oAppObject">The ApplicationObject object.</param>
        public static void UpdateSetupChargeTaxPrice(clsQuotation oQuote, SetupCharge oSetupCharge, clsApplicationObject oAppObject)
        {
            ////Set Setup Charge Markup Preferences
            SetMarginPreferences(oQuote, oSetupCharge, oAppObject);

            // Margin preferences are set first. Dealer tax 1 and tax 2 are then taken from the
            // quote's Tax3 and Tax4 according to the charge's taxable type. Any other type value
            // leaves both taxes as they were.
            switch (oSetupCharge.DealerTaxable)
            {
                case TaxCalculationTypes.NoTax:
                    oSetupCharge.SetDealerTax1(0);
                    oSetupCharge.SetDealerTax2(0);
                    break;

                case TaxCalculationTypes.BothTaxes:
                    oSetupCharge.SetDealerTax1(oQuote.Tax3);
                    oSetupCharge.SetDealerTax2(oQuote.Tax4);
                    break;

                case TaxCalculationTypes.Tax1:
                    oSetupCharge.SetDealerTax1(oQuote.Tax3);
                    oSetupCharge.SetDealerTax2(0);
                    break;

                case TaxCalculationTypes.Tax2:
                    oSetupCharge.SetDealerTax1(0);
                    oSetupCharge.SetDealerTax2(oQuote.Tax4);
                    break;
            }

            oSetupCharge.SetDealerPricingInfoFromTaxCode(oAppObject.DataAccess.GetClientTaxCode(oQuote.ClientTaxCodeID));
            //' Get info for margin markup customer setup charge (Cost, Price, Tax1, Tax2)
            bool hasAdminMarginPermission = oAppObject.User.ValidateSecurity("TwoStepUser") || oAppObject.User.ValidateSecurity("TwoStep");

            // Pricing is applied before margin, and holding either security right passes true for
            // both permission arguments of UpdateMargin.
            Pricing.UpdatePricing(oSetupCharge, 0, oAppObject.AppConfig.DiscountUserEnteredParts);
            Pricing.UpdateMargin(oSetupCharge, oQuote.CustomerPriceItems, hasAdminMarginPermission, hasAdminMarginPermission, oQuote.MarkupType, oQuote.QuoteType, oAppObject.AppConfig.UseCustomerListPrice, true, false, false, null, null, false, UserContexts.DEFAULT, -1, oAppObject.AppConfig.CopyDealerPriceToCustomerPriceForManualLines, oQuote.TwoStepCompanyMarkupPriceType, oQuote.TwoStepCompanyDiscounts, null);
        }

        public static string GetLineItemMasterRoom(clsLineItemMaster lineItemMaster)
        {
            // We will use the first available room that is not "None Assigned", if one does not exist, it will be "None Assigned"
            string roomValue = DEFAULT_ROOM_VALUE;
            // Empty rooms, "None Assigned" matched with case, and "unanswered" in any case are
            // skipped. A null master also gives the default value.
            if (lineItemMaster != null)
            {
                foreach (clsLineItem lineItem in lineItemMaster)
                {
                    if (lineItem.Room != string.Empty
                        && lineItem.Room != DEFAULT_ROOM_VALUE
                        && lineItem.Room.ToLower() != "unanswered")
                    {
                        roomValue = lineItem.Room;
                        break;
                    }
                }
            }

            return roomValue;
        }

        /// <value>Sets Margin info for the Setup Charge.</value>
        /// <param name="oQuote">The Quote object.</param>
        /// <param name="sc">The SetupCharge object.</param>
        /// <param name="appObject">The Application object.</param>
        private static void SetMarginPreferences(clsQuotation oQuote, SetupCharge sc, clsApplicationObject appObject)
        {
            //*** set Markup Preference fields in Setup Charge
            //need to override with margin amt and pct limits
            float marginLow = 0F;
            float marginAmtHigh = 0f;
            float marginPctLow = 0F;
            float marginPctHigh = 0F;
            bool isMarginPctInRange = true;
            bool isMarginAmtInRange = true;

            //Create Collection of Preferences settings for the quote
            clsPreferencesList qp = appObject.DataAccess.GetQuotePreferences(oQuote.QuotationID, true);

            // Both range checks fill low and high bounds through their out parameters, and those
            // bounds go with the quote preferences into Pricing.SetMarginPreferences.
            isMarginAmtInRange = PricingShared.CheckMarginAmtRange(oQuote.ClientID, oQuote.TwoStepCompanyID, Convert.ToSingle(sc.MarkupAmt),out marginLow, out marginAmtHigh, appObject.DataAccess);
            isMarginPctInRange = PricingShared.CheckMarginPctRange(oQuote.ClientID, oQuote.TwoStepCompanyID, Convert.ToSingle(sc.MarkupPct), out marginPctLow, out marginPctHigh, appObject.DataAccess);

            //set Preferences defaults for this Setup Charge based on quote preferences.
            Pricing.SetMarginPreferences(oQuote, sc, marginLow, marginAmtHigh, marginPctLow, marginPctHigh, isMarginPctInRange, isMarginAmtInRange, qp);
        }

        /// <summary>
        /// Sets the SKU number from the extra data class into the SKU_Number ExtraField field
        /// </summary>
        public static void SetSKUEntryExtraFields(clsLineItemMaster lim)
        {
            // reinitialize strings
            if (lim != null)
            {
                if (lim.LineItems != null && lim.LineItems.Count > 0)
                {
                    foreach (clsLineItem li in lim.LineItems)
                    {
                        // Entry 10 is cleared first, so a line without a skunumber field ends
                        // empty. When several fields match, the last one wins.
                        li.ExtraFields[10] = string.Empty;
                        if (li.ExtraDataClass != null && li.ExtraDataClass.ExtraFields != null && ((System.Collections.ArrayList)li.ExtraDataClass.ExtraFields).Count > 0)
                        {
                            foreach (ZALDETIA.CommonLibrary.NameValue.clsNameValue extraField in li.ExtraDataClass.ExtraFields)
                            {
                                String curName = extraField.Name.ToLower();
                                if (curName == SKU_NUMBER)
                                    li.ExtraFields[10] = extraField.Value;

                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Parses the SKU extra field XML into a SKULineExtraField object
        /// </summary>
        public static SKULineExtraField RetrieveSKULineExtraField(string extraFieldInfo)
        {
            // XElement.Parse throws on null or malformed text. Element names are matched with
            // case. A skustatus of "valid" also reads a Description element directly under the
            // root, which must then exist.
            SKULineExtraField skunumberInfo = new SKULineExtraField();
            XElement root = XElement.Parse(extraFieldInfo);
            foreach (XElement e in root.Elements())
            {
                string name = e.Name.ToString();
                switch (name)
                {
                    case "skustatus":
                        if (e.Value == "valid")
                        {
                            skunumberInfo.IsValidSKU = true;
                            skunumberInfo.Description = root.Element("Description").Value;
                           
                        }; break;
                    case "UOMQuestionName":
                        skunumberInfo.UOMQuestionName = e.Value; break;
                    case "DefaultUOM":
                        skunumberInfo.DefaultUOM = e.Value; break;
                    case "AvailableUOM":
                        foreach (XElement e1 in e.Elements("UOM"))
                        {
                            if (e1.Element("BackendName") != null && e1.Element("DisplayName") != null )
                            skunumberInfo.AvailableUOM.Add(e1.Element("BackendName").Value, e1.Element("DisplayName").Value);
                        }
                        break;
                    case "CurrentUOM":
                        skunumberInfo.CurrentUOM = e.Value; break;
                    case "OrderIncrement":
                        int orderIncrementValue = -1;
                        // On failure TryParse sets the value to 0, so an increment that is not an
                        // integer becomes 0, not the -1 assigned above.
                        int.TryParse(e.Value, out orderIncrementValue);
                        skunumberInfo.OrderIncrement = orderIncrementValue;                       
                        break;
                    case "Preferences":
                        // Each Preference must contain Question, PreferenceAnswer and
                        // CurrentAnswer children, because their Value is read without a null
                        // check.
                        foreach (XElement e1 in e.Elements("Preference"))
                        {
                            SKUPreferences skuPreferences  =new SKUPreferences();                          
                            skuPreferences.QuestionName = e1.Element("Question").Value;
                            skuPreferences.PreferenceAnswer = e1.Element("PreferenceAnswer").Value;
                            skuPreferences.CurrentAnswer = e1.Element("CurrentAnswer").Value;
                            skunumberInfo.SKUPreferences.Add(skuPreferences);
                        }
                        break;
                    default:
                        break;
                 
                }
            }

            return skunumberInfo;
        }

        /// <summary>
        /// Parses the given XML and sets the value to the specified node.
        /// </summary>
        /// <param name="oQuote">The Quote object.</param>
        /// <param name="fieldName">The field name in the QuoteHeader Section.</param>
        /// <param name="newValue">The new value to be set on the field.</param>
        public static void UpdateQuoteHeaderFieldValue(clsQuotation oQuote, string fieldName, string newValue)
        {
            // Sets the Value attribute of a standard header field, creating the attribute when it
            // is absent. A missing node or empty XML leaves the quote unchanged, and this path has
            // no customcontrol segment, unlike the custom variant.
            XmlDocument doc = new XmlDocument();
            if (!string.IsNullOrEmpty(oQuote.QuoteHeader.QuoteHeaderXML))
            {
                doc.LoadXml(oQuote.QuoteHeader.QuoteHeaderXML);
                XmlNode node = doc.SelectSingleNode(string.Concat("QuoteHeaderXML/QuoteHeaderData/QuoteHeader/", fieldName));
                if (node != null)
                {
                    if (node.Attributes.GetNamedItem("Value") != null)
                    {
                        node.Attributes.GetNamedItem("Value").Value = newValue;
                    }
                    else
                    {
                        XmlAttribute addedAttribute = doc.CreateAttribute("Value");
                        addedAttribute.Value = newValue;
                        node.Attributes.Append(addedAttribute);
                    }

                    oQuote.QuoteHeader.QuoteHeaderXML = doc.OuterXml;
                }
            }
        }

        /// <summary>
        /// Parses the given XML and sets the text of the specified custom node.
        /// </summary>
        /// <param name="oQuote">The Quote object.</param>
        /// <param name="fieldName">The field name in the QuoteHeader Section.</param>
        /// <param name="newValue">The new value to be set on the field.</param>
        public static void UpdateCustomQuoteHeaderFieldValue(clsQuotation oQuote, string fieldName, string newValue)
        {
            // Replaces the element text of a custom header field and writes the document back only
            // when the node exists.
            XmlDocument doc = new XmlDocument();
            if (!string.IsNullOrEmpty(oQuote.QuoteHeader.QuoteHeaderXML))
            {
                doc.LoadXml(oQuote.QuoteHeader.QuoteHeaderXML);
                XmlNode node = doc.SelectSingleNode(string.Concat("QuoteHeaderXML/QuoteHeaderData/QuoteHeader/customcontrol/CustomQuoteHeader/", fieldName));
                if (node != null)
                {
                    node.InnerText = newValue;

                    oQuote.QuoteHeader.QuoteHeaderXML = doc.InnerXml;
                }
            }
        }

        /// <summary>
        /// Calculates lead time for a collection of line items.
        /// </summary>
        public static List<LineItemLeadTimeInfo> CalculateLeadTime(List<LineItemData> param)
        {
            // SecurityProtocol is process-wide, so this setting also applies to later connections
            // made elsewhere through ServicePointManager.
            JavaScriptSerializer serializer = new JavaScriptSerializer();

            // Use TLS 1.2 for outgoing web service calls
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            // The token is the raw authentication response body, or empty when authentication is
            // skipped or fails, and the lead-time post is still sent in that case. The timeout
            // flag is not inspected afterwards, and the response text, including error text
            // returned on failure, goes to Deserialize unchanged.
            string accessToken = VALDENORShared.GetAuthentication(serializer.Serialize(new ApiCredentialsModel(VALDENORCustomConfiguration.LeadTimeWebAPIUsername, VALDENORCustomConfiguration.LeadTimeWebAPIPassword)));
            bool isTimeoutException = false;
            string json = VALDENORShared.WebServicePostRequest(serializer.Serialize(param), accessToken, out isTimeoutException);

            return serializer.Deserialize<List<LineItemLeadTimeInfo>>(json);

        }

        public static string GetAuthentication(string sJsonCredentials)
        {
            string accessToken = string.Empty;          

            // With no address or no credentials, the method returns an empty token without making
            // a request.
            if(string.IsNullOrEmpty(VALDENORCustomConfiguration.LeadTimeAuthenticatioWebAddress) || string.IsNullOrEmpty(sJsonCredentials))
            {
                return accessToken;
            }            

            using (var httpClient = new HttpClient())
            {
                var content = new StringContent(sJsonCredentials, Encoding.UTF8, "application/json");
                // Blocks on Result. A non-success status yields an empty token, and the body is
                // used unparsed as the token.
                var response = httpClient.PostAsync(VALDENORCustomConfiguration.LeadTimeAuthenticatioWebAddress, content).Result;
                accessToken = response.IsSuccessStatusCode ? response.Content.ReadAsStringAsync().Result : string.Empty;
            }
            return accessToken;
        }
        
        /// <summary>
        /// Failures are returned as the exception message text instead of being thrown.
        /// isTimeoutException is set only for a WebException whose status is Timeout.
        /// </summary>
        private static string WebServicePostRequest(string sJsonRequest, string sToken, out bool isTimeoutException)
        {
            HttpClient oHttpClient = new HttpClient();
            string sJsonResponse = string.Empty;
            isTimeoutException = false;

            try
            {
                //set credentials
                oHttpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("BEARER", sToken);                
                var content = new StringContent(sJsonRequest, Encoding.UTF8, "application/json");
                
                //Set the Timeout
                oHttpClient.Timeout = new TimeSpan(0, 0, 0, 0, VALDENORCustomConfiguration.LeadTimeWebServiceTimout);
                var response = oHttpClient.PostAsync(VALDENORCustomConfiguration.WebAPIURLForLeadTime, content).Result;
                // A non-success status code gives an empty string rather than an exception.
                sJsonResponse = response.IsSuccessStatusCode ? response.Content.ReadAsStringAsync().Result : string.Empty;
            }
            catch (WebException exWeb)
            {
                if (exWeb.Status == WebExceptionStatus.Timeout)
                {
                    isTimeoutException = true;
                }
                sJsonResponse = exWeb.Message;
            }  
            catch (Exception ex)
            {
                sJsonResponse = ex.Message;
            }

            return sJsonResponse;
        }
    }
}
