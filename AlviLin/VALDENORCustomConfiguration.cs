/*
 * Copies settings from a custom configuration XML element into static properties that the rest of
 * the program reads, and answers per-service-code key lookups from a DefaultTouchTimes section of
 * the same kind of XML. LoadConfiguration walks the element's children once and matches each child
 * name without regard to case. It parses numbers and booleans with TryParse, so bad text keeps the
 * earlier value, and hands compound sections to private helpers that fill the shared lists. All
 * state is static and shared process-wide: ServiceTypeSettings and DiscountReasonCategories are
 * appended to by every load, while NoteWarningMessages and BrandsDisableOrderIncrement are
 * recreated at each load. GetCustomKeyValueConfigSetting builds its touch-time dictionary on its
 * first call and keeps that result for every later call.
 */
namespace AlviLin
{
    using ZALDETIA.ApplicationObject;
    using ZALDETIA.ParadigmPlus;
    using AlviLin.Resources;
    using System;
    using System.Collections.Generic;
    using System.Xml;

    public class VALDENORCustomConfiguration
    {
        /// <summary>
        /// Outer key is the value of a service entry's "name" child. Inner key is a child element
        /// name in lower case, mapped to that child's text. Stays null until the first
        /// GetCustomKeyValueConfigSetting call and is never rebuilt after it is set.
        /// </summary>
        private static Dictionary<string, Dictionary<string, string>> m_dictDefaultTouchTimes;

        /// <value>Returns or sets PartProductionLeadTime setting as an Integer.</value>
        public static int PartProductionLeadTime { get; set; }

        /// <value>Returns or sets ReleaseQty setting as a String.</value>
        public static string ReleaseQty { get; set; }

        /// <value>Returns or sets AvailableQty setting as a String.</value>
        public static string AvailableQty { get; set; }

        /// <value>Returns or sets UnitsToActivate setting as a String.</value>
        public static string UnitsToActivate { get; set; }

        /// <summary>Returns or sets NoteWarningMessage Collection.</summary>
        public static NoteWarningMessageList NoteWarningMessages { get; set; }

        /// <summary>List for Reason Category.</summary>
        public static List<string> DiscountReasonCategories { get; private set; }

		/// <summary>List for Service Type Settings.</summary>
		public static List<ServiceTypeSetting> ServiceTypeSettings { get; set; } = new List<ServiceTypeSetting>();

        /// <summary>
        /// Filled from a comma-separated list of brand IDs. It is recreated empty on each
        /// LoadConfiguration call and is null before the first call.
        /// </summary>
        public static List<int> BrandsDisableOrderIncrement { get; set; }
        public static string SKUButtonLabel { get; set; }
        /// <summary>
        /// Reset to -1 at every load, so -1 means the tag was missing or not an integer.
        /// </summary>
        public static int MittenBrandID { get; set; }
        /// <summary>
        /// Stays null unless the XML gives a non-negative integer. It is not reset at load, so an
        /// earlier value survives a later load that omits the tag.
        /// </summary>
        public static int? QuoteExpiration { get; set; }
        public static bool EnableMinimumServiceCharge { get; set; }

        public static string WebAPIURLForLeadTime { get; set; }

        public static bool VALDENOR_UseAPILeadTime { get; set; }

        /// <summary>
        /// Read as milliseconds by WebServicePostRequest, where it becomes the HttpClient timeout.
        /// Only non-negative integers are accepted, and it is 0 until set.
        /// </summary>
        public static int LeadTimeWebServiceTimout { get; set; }

        /// <summary>
        /// Only non-negative integers from the XML are accepted; anything else leaves the current
        /// value.
        /// </summary>
        public static int LeadTimeMaxRetries
        {
            get; set;
        }

        /// <value>Returns or sets Warning message to the user telling them they are not authorized to view Lead Time information</value>
        public static string WithLeadTimeSecurityFailMessage { get; set; }
        public static string WithoutLeadTimeSecurityFailMessage { get; set; }
        public static string LeadTimeWebAPIUsername { get; set; }
        /// <summary>
        /// Read as plain text from the configuration and serialized into the credentials body that
        /// CalculateLeadTime posts to the authentication address.
        /// </summary>
        public static string LeadTimeWebAPIPassword { get; set; }
        /// <summary>
        /// Filled from the LEADTIMEAUTHENTICATIONADDRESS element. While it is empty,
        /// GetAuthentication returns an empty token without sending a request.
        /// </summary>
        public static string LeadTimeAuthenticatioWebAddress { get; set; }

		/// <value>Load Paradigm PLUS product custom configuration.</value>
        /// <param name="customXML">An XML element containing custom configuration.</param>
        public static void LoadConfiguration(XmlElement customXML)
        {
            // Recreated on each load, so note warnings from an earlier load are dropped before the
            // helper appends the new ones.
            NoteWarningMessages = new NoteWarningMessageList();
            BrandsDisableOrderIncrement = new List<int>();
            MittenBrandID = -1;
            // Starts from the resource default so that a configuration without SKUBUTTONLABEL
            // still has a label.
            SKUButtonLabel = Strings.SKUEntry;
            // With a null element only the four resets above happen, and every other property
            // keeps the value from any earlier load.
            if (customXML != null)
            {
                int value;
                bool booleanValue;
                foreach (XmlNode node in customXML.ChildNodes)
                {
                    if (node != null)
                    {
                        // Upper-casing makes tag names case-insensitive, and unknown tags are
                        // ignored. When a scalar tag appears twice the last one wins, and list
                        // tags append.
                        switch (node.Name.ToUpper())
                        {
                            case "PARTPRODUCTIONLEADTIME":
                                if (int.TryParse(node.InnerText, out value))
                                {
                                    PartProductionLeadTime = value;
                                }
                                break;
                            case "DELAYEDRELEASECOLUMNNAMES":
                                DelayedReleaseColumnNameNode(node);
                                break;
                            case "NOTEWARNINGMESSAGES":
                                LoadNoteWarningMessageConfiguration(node);
                                break;
                            case "DEALERPRICECHANGECATEGORIES":
                                ProcessReasonCategoryNode(node);
                                break;
                            case "BRANDSDISABLEORDERINCREMENT":
                                // Each comma-separated piece that parses is added. For example,
                                // "12, 7,x" yields 12 and 7, because int.TryParse allows
                                // surrounding whitespace, and "x" is skipped. Repeating the tag
                                // within one load appends to the same list.
                                Array.ForEach(node.InnerText.Split(','), sBrandID =>
                                {
                                    int tmp;
                                    if (int.TryParse(sBrandID, out tmp))
                                    {
                                        BrandsDisableOrderIncrement.Add(tmp);
                                    }
                                });
                                break;
                            case "SKUBUTTONLABEL":
                                SKUButtonLabel = node.InnerText;
                                break;
                            case "MITTENBRANDID":
                                if (int.TryParse(node.InnerText, out value))
                                {
                                    MittenBrandID = value;
                                }
                                break;
                            case "QUOTEEXPIRATION":
                                if (int.TryParse(node.InnerText, out value))
                                {
                                    // Negative values are ignored, so 0 is the smallest expiration
                                    // that can be stored.
                                    if (value > -1)
                                    {
                                        QuoteExpiration = value;
                                    }
                                }
                                break;
                            case "ENABLEMINIMUMSERVICECHARGE":
                                // bool.TryParse accepts only "true" or "false" in any case, so
                                // text such as "1" or "yes" leaves the earlier value.
                                if (bool.TryParse(node.InnerText, out booleanValue))
                                {
                                    EnableMinimumServiceCharge = booleanValue;
                                }
                                break;
                            case "SERVICETYPES":
                                ProcessReasonServiceTypesNode(node);
                                break;
                            case "WEBAPIURLFORLEADTIME":
                                // Empty text keeps the earlier URL. The same rule applies to the
                                // message, username, password and address tags below.
                                if (!string.IsNullOrEmpty(node.InnerText))
                                {
                                    WebAPIURLForLeadTime = node.InnerText;
                                }
                                break;
                            case "VALDENOR_USEAPILEADTIME":
                                if (bool.TryParse(node.InnerText, out booleanValue))
                                {
                                    VALDENOR_UseAPILeadTime = booleanValue;
                                }
                                break;
                            case "LEADTIMEWEBSERVICETIMEOUT":
                                if (int.TryParse(node.InnerText, out value))
                                {
                                    if (value > -1)
                                    {
                                        LeadTimeWebServiceTimout = value;
                                    }
                                }
                                break;
                            case "LEADTIMEMAXRETRIES":
                                if (int.TryParse(node.InnerText, out value))
                                {
                                    if (value > -1)
                                    {
                                        LeadTimeMaxRetries = value;
                                    }
                                }
                                break;
                            case "WITHLEADTIMESECURITYFAILMESSAGE":
                                if (!string.IsNullOrEmpty(node.InnerText))
                                {
                                    WithLeadTimeSecurityFailMessage = node.InnerText;
                                }
                                break;
                            case "WITHOUTLEADTIMESECURITYFAILMESSAGE":
                                if (!string.IsNullOrEmpty(node.InnerText))
                                {
                                    WithoutLeadTimeSecurityFailMessage = node.InnerText;
                                }
                                break;
                            case "LEADTIMEWEBAPIUSERNAME":
                                if (!string.IsNullOrEmpty(node.InnerText))
                                {
                                    LeadTimeWebAPIUsername = node.InnerText;
                                }
                                break;
                            case "LEADTIMEWEBAPIPASSWORD":
                                if (!string.IsNullOrEmpty(node.InnerText))
                                {
                                    LeadTimeWebAPIPassword = node.InnerText;
                                }
                                break;
                            // The tag name differs from the property name it fills.
                            case "LEADTIMEAUTHENTICATIONADDRESS":
                                if (!string.IsNullOrEmpty(node.InnerText))
                                {
                                    LeadTimeAuthenticatioWebAddress = node.InnerText;
                                }
                                break;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Each child of the SERVICETYPES node becomes one ServiceTypeSetting, whatever that child
        /// is named. The child's own children fill the fields, and the whole list is then sorted by
        /// Name. Results are added to the existing static list, so loading the same XML twice
        /// leaves duplicates.
        /// </summary>
        private static void ProcessReasonServiceTypesNode(XmlNode xmlServiceTypes)
        {
            if (xmlServiceTypes != null)
            {
                foreach (XmlNode reasonNode in xmlServiceTypes.ChildNodes)
                {
                    var reason = new ServiceTypeSetting();
                    foreach (XmlNode node in reasonNode.ChildNodes)
                    {
                        if (node != null)
                        {
                            switch (node.Name.ToUpper())
                            {
                                case "ID":
                                    int iValue = 0;
                                    // When the text is not an integer, TryParse sets iValue to 0,
                                    // so the ID becomes 0 rather than keeping an earlier value.
                                    int.TryParse(node.InnerText, out iValue);
                                    reason.ID = iValue;
                                    break;
                                case "NAME":
                                    reason.Name = node.InnerText;
                                    break;
                                case "CODE":
                                    reason.Code = node.InnerText;
                                    break;
                                case "ISLOCKOUT":
                                    bool lValue;
                                    if (bool.TryParse(node.InnerText, out lValue))
                                    {
                                        reason.IsLockout = lValue;
                                    }
                                    break;
                                case "ISACTIVE":
                                    bool aValue;
                                    if (bool.TryParse(node.InnerText, out aValue))
                                    {
                                        reason.IsActive = aValue;
                                    }
                                    break;
                                case "DISPLAYINDELAYEDRELEASEFORM":
                                    bool dValue;
                                    if (bool.TryParse(node.InnerText, out dValue))
                                    {
                                        reason.DisplayInDelayedReleaseForm = dValue;
                                    }
                                    break;
                                case "SETUPCHARGE":
                                    reason.SetupChargeName = node.InnerText;
                                    break;
                                case "ISTRIPCHARGE":
                                    bool sValue;
                                    if (bool.TryParse(node.InnerText, out sValue))
                                    {
                                        reason.IsTripCharge = sValue;
                                    }
                                    break;
                            }
                        }
                    }
                    // The setting is added even when none of its children were recognised, leaving
                    // it with default field values.
                    ServiceTypeSettings.Add(reason);
                }
                // A service type with no Name node has a null name, which sorts before named ones.
                ServiceTypeSettings.Sort((s1, s2) => string.Compare(s1.Name, s2.Name));
            }
        }

        /// <summary>
        /// Appends the text of every REASONCATEGORY child, matched in any case. The list is created
        /// only on first use, so it stays null until a DEALERPRICECHANGECATEGORIES tag is seen, and
        /// repeated loads accumulate entries.
        /// </summary>
        private static void ProcessReasonCategoryNode(XmlNode oReasonCategoryNode)
        {
            if (DiscountReasonCategories == null)
            {
                DiscountReasonCategories = new List<string>();
            }
            foreach (XmlNode node in oReasonCategoryNode.ChildNodes)
            {
                if (node.Name.ToUpper().Equals("REASONCATEGORY"))
                {
                    DiscountReasonCategories.Add(node.InnerText);
                }
            }
        }

        /// <summary>
        /// Reads the ReleaseQty, AvailableQty and UnitsToActivate column names, matched without
        /// regard to case.
        /// </summary>
        private static void DelayedReleaseColumnNameNode(XmlNode columnNode)
        {
            // When a column tag repeats, the last one wins. A missing tag leaves the property as
            // it was, including a value from an earlier load.
            foreach (XmlNode node in columnNode.ChildNodes)
            {
                if (node != null)
                {
                    if (node.Name.ToUpper().Equals("RELEASEQTY"))
                    {
                        ReleaseQty = node.InnerText;
                    }
                    if (node.Name.ToUpper().Equals("AVAILABLEQTY"))
                    {
                        AvailableQty = node.InnerText;
                    }
                    if (node.Name.ToUpper().Equals("UNITSTOACTIVATE"))
                    {
                        UnitsToActivate = node.InnerText;
                    }
                }
            }
        }

        /// <summary>
        /// Reads children named CommentTabN, matched with case. For CommentTab3, CommentTabNumber
        /// becomes 3 and the method looks for CommentTab3Message, CommentTab3MessageType and
        /// CommentTab3MessageViewSecurity. A warning is added only when all three are present.
        /// </summary>
        private static void LoadNoteWarningMessageConfiguration(XmlNode noteWarningNode)
        {
            foreach (XmlNode node in noteWarningNode.ChildNodes)
            {
                if (node != null)
                {
                    string name = node.Name;
                    // Making sure we have the proper name
                    if (name.Length > 10 && name.Substring(0, 10) == "CommentTab")
                    {
                        NoteWarningMessage noteWarning = new NoteWarningMessage();
                        int commentTabNum = 0;
                        // A suffix that is not an integer, as in "CommentTabX", makes TryParse
                        // fail, and the node is skipped.
                        if (int.TryParse(name.Substring(10), out commentTabNum))
                        {
                            noteWarning.CommentTabNumber = commentTabNum;
                            // Time to child nodes to this node to get the values
                            XmlNode childNode = node.SelectSingleNode(name + "Message");
                            if (childNode != null)
                            {
                                noteWarning.Message = childNode.InnerText;
                                // Check MessageType
                                childNode = node.SelectSingleNode(name + "MessageType");
                                if (childNode != null)
                                {
                                    // Enum.Parse ignores case here. Text that names no MessageType
                                    // value throws ArgumentException, which propagates out of
                                    // LoadConfiguration.
                                    noteWarning.MessageType = (MessageType)Enum.Parse(typeof(MessageType), childNode.InnerText, true);
                                    // Check MessageViewSecurity
                                    childNode = node.SelectSingleNode(name + "MessageViewSecurity");
                                    if (childNode != null)
                                    {
                                        noteWarning.ViewSecurity = childNode.InnerText;
                                        // We know we have valid settings to add it to the collection
                                        NoteWarningMessages.Add(noteWarning);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs its build only while the cache is null, so customXML is ignored on every later
        /// call. SelectSingleNode is called on customXML without a null check, so a null element on
        /// the first call throws NullReferenceException.
        /// </summary>
        private static void InitializeCustomConfigurationSettings(XmlElement customXML)
        {
            if (m_dictDefaultTouchTimes != null)
            {
                return;
            }
            Dictionary<string, Dictionary<string, string>> dictDefaultTouchTimes = new Dictionary<string, Dictionary<string, string>>();

            // Retrieve DefaultTouchTimes node from custom configuration xml
            XmlNode oDefaultTouchTimesXML = customXML.SelectSingleNode("DefaultTouchTimes");
            // load default touch time settings
            if (oDefaultTouchTimesXML != null)
            {
                // An entry without a non-empty name child is dropped. Two entries with the same
                // name make Dictionary.Add throw ArgumentException, and the cache then stays null.
                foreach (XmlNode oNode in oDefaultTouchTimesXML.ChildNodes)
                {
                    string sTouchTimeServiceCodeName = string.Empty;
                    Dictionary<string, string> dictCustomSettings = new Dictionary<string, string>();
                    foreach (XmlNode oCustomSettingsNode in oNode.ChildNodes)
                    {
                        // Lower-casing the keys here matches the lower-casing of keyInput in
                        // GetCustomKeyValueConfigSetting, which makes key lookups
                        // case-insensitive.
                        string key = oCustomSettingsNode.Name.ToLower();
                        string value = oCustomSettingsNode.InnerText;
                        // Add to dictionary if key doesn't already exist
                        // Note: the xml in CustomConfiguration is used, don't care about setting in app config since we don't have dual settings
                        if (!dictCustomSettings.ContainsKey(key))
                        { dictCustomSettings.Add(key, value); }
                        // The name child is also kept in the inner dictionary under "name". For a
                        // repeated key the inner dictionary keeps the first value, but the outer
                        // key takes the last name seen.
                        if (key == "name")
                        { sTouchTimeServiceCodeName = value; }
                    }

                    // add to dictionary
                    if (!string.IsNullOrEmpty(sTouchTimeServiceCodeName))
                    { dictDefaultTouchTimes.Add(sTouchTimeServiceCodeName, dictCustomSettings); }
                }
            }
            // The field is assigned only after the whole build succeeds, so a build that throws
            // leaves the cache null and the next call tries again.
            m_dictDefaultTouchTimes = dictDefaultTouchTimes;
        }

        /// <summary>
        /// Matches the service code with case and the key without case. For example, code "ABC"
        /// with key "Minutes" looks up ["ABC"]["minutes"]. It returns false with an empty string
        /// when either level is missing.
        /// </summary>
        public static bool GetCustomKeyValueConfigSetting(string touchTimeServicesCode, string keyInput, out string valueOutput, XmlElement customXMLConfig)
        {
            bool isKeyFound = false;
            string key = keyInput.ToLower();
            valueOutput = string.Empty;

            InitializeCustomConfigurationSettings(customXMLConfig);

            if (m_dictDefaultTouchTimes != null && m_dictDefaultTouchTimes.ContainsKey(touchTimeServicesCode))
            {
                if (m_dictDefaultTouchTimes[touchTimeServicesCode].ContainsKey(key))
                {
                    valueOutput = m_dictDefaultTouchTimes[touchTimeServicesCode][key];
                    isKeyFound = true;
                }
            }

            return isKeyFound;
        }
    }
}
