using System;
using System.Collections.Generic;

namespace ZALDETIA.User
{
    /// <summary>
    /// The signed-in user: credentials as typed, who the user is once checked, and the user's rights.
    /// </summary>
    public class clsUser
    {
        public clsUser()
        {
            Reset(false);
        }

        public Guid UserID { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public byte[] Salt { get; set; }
        public byte[] HashedPassword { get; set; }
        public bool LocalMode { get; set; }
        public bool Manufacturer { get; set; }
        public bool ImpersonatedSession { get; set; }
        public string SupportUserName { get; set; }
        public string SupportUserPassword { get; set; }
        public byte[] SupportUserSalt { get; set; }
        public byte[] SupportUserHashedPassword { get; set; }
        public DateTime PasswordExpirationDate { get; set; }
        public ZALDETIA.CommonLibrary.clsProxySettings ProxySettings { get; set; }
        /// <summary>The user's rights (see ValidateSecurity).</summary>
        public string SecurityXML { get; set; }
        /// <summary>The rights of the quote's client, set while a quote opens.</summary>
        public string ConfiguratorSecurityXML { get; set; }
        public Guid MachineID { get; set; }
        public clsSessionCookie SessionCookie { get; set; } = new clsSessionCookie();
        public List<int> BrandIDs { get; set; }
        public ApplicationPreferences ApplicationPreferences { get; set; } = new ApplicationPreferences();

        /// <summary>
        /// Clears what a previous login attempt found out about the user; the credentials are kept
        /// unless ClearCredentials is set.
        /// </summary>
        public void Reset(bool ClearCredentials)
        {
            UserID = Guid.Empty;
            Manufacturer = false;
            PasswordExpirationDate = DateTime.MaxValue;
            SecurityXML = string.Empty;
            ConfiguratorSecurityXML = string.Empty;
            BrandIDs = new List<int>();
            if (ClearCredentials)
            {
                UserName = null;
                Password = null;
                Salt = null;
                HashedPassword = null;
            }
        }

        /// <summary>True when the user's rights grant the setting.</summary>
        public bool ValidateSecurity(string Setting)
        {
            return UserSecurityParser.ValidateSecurity(this.SecurityXML, Setting);
        }

        /// <summary>
        /// True when the user's rights grant the setting for the vendor: a right element with no
        /// VendorID attribute grants it for every vendor.
        /// </summary>
        public bool ValidateSecurity(string Setting, int VendorID)
        {
            if (string.IsNullOrEmpty(SecurityXML) || string.IsNullOrEmpty(Setting))
                return false;
            System.Xml.XmlDocument oDoc = new System.Xml.XmlDocument();
            try
            {
                oDoc.LoadXml(SecurityXML);
            }
            catch (System.Xml.XmlException)
            {
                return false;
            }
            foreach (System.Xml.XmlElement oNode in oDoc.GetElementsByTagName(Setting))
            {
                string sVendor = oNode.GetAttribute("VendorID");
                string sValue = oNode.InnerText.Trim();
                if ((sVendor.Length == 0 || sVendor == VendorID.ToString(System.Globalization.CultureInfo.InvariantCulture))
                    && (sValue == "1" || string.Equals(sValue, "true", StringComparison.OrdinalIgnoreCase)))
                    return true;
            }
            return false;
        }
    

        #region Used by the quote helpers (part 022)
        /// <summary>Where the user works (client application or business layer).</summary>
        public ZALDETIA.CommonLibrary.UserContexts UserContext { get; set; }

        /// <summary>The user may keep lines that date range filtering would remove.</summary>
        public bool OverrideDateRangeFiltering { get; set; }
        #endregion
    

        #region Used by the workflow engine (part 022)
        /// <summary>The user's licence IDs by licensed module (attributes of the licence element).</summary>
        public System.Xml.XmlAttributeCollection LicenseIDs { get; set; } = new System.Xml.XmlDocument().CreateElement("Licenses").Attributes;
        #endregion
    }
}
