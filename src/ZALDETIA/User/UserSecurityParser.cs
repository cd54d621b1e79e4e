/*
 * Answers whether a rights document grants a setting. It parses the XML and checks every element
 * named after the setting, at any depth; the first one whose trimmed text is 1 or true, in any
 * case, grants it. Null or empty input and XML that will not parse deny instead of throwing.
 */
using System;
using System.Xml;

namespace ZALDETIA.User
{
    /// <summary>
    /// Reads rights XML: each right is an element named after the setting whose text is True or 1
    /// (e.g. &lt;Security&gt;&lt;WorkflowAdmin&gt;True&lt;/WorkflowAdmin&gt;&lt;/Security&gt;).
    /// </summary>
    public static class UserSecurityParser
    {
        public static bool ValidateSecurity(string SecurityXML, string Setting)
        {
            if (string.IsNullOrEmpty(SecurityXML) || string.IsNullOrEmpty(Setting))
            {
                return false;
            }
            XmlDocument oDoc = new XmlDocument();
            try
            {
                oDoc.LoadXml(SecurityXML);
            }
            catch (XmlException)
            {
                return false;
            }
            foreach (XmlNode oNode in oDoc.GetElementsByTagName(Setting))
            {
                string sValue = oNode.InnerText.Trim();
                // For example, " TRUE " trims to "TRUE" and grants the setting, while "yes" or "2"
                // does not.
                if (sValue == "1" || string.Equals(sValue, "true", StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
