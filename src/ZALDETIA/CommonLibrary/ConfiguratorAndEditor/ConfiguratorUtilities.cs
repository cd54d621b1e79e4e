using System.Xml;

namespace ZALDETIA.CommonLibrary.ConfiguratorAndEditor
{
    /// <summary>
    /// The message XML of a catalogue (PK) update: a "messages" element with one "message" child a message,
    /// its level in ErrorLevel and its text in Value.
    /// </summary>
    public static class ConfiguratorUtilities
    {
        /// <summary>Message XML holding one message of the given level (Detail is kept when given).</summary>
        public static string GenerateErrorXml(string Message, PKConversionErrorLevelsCommonLibrary ErrorLevel, string Detail)
        {
            XmlDocument oDoc = new XmlDocument();
            XmlElement oRoot = oDoc.CreateElement("messages");
            oDoc.AppendChild(oRoot);
            XmlElement oMessage = oDoc.CreateElement("message");
            oMessage.SetAttribute("ErrorLevel", ((int)ErrorLevel).ToString());
            oMessage.SetAttribute("Value", Message ?? string.Empty);
            if (!string.IsNullOrEmpty(Detail))
                oMessage.SetAttribute("Detail", Detail);
            oRoot.AppendChild(oMessage);
            return oDoc.OuterXml;
        }

        /// <summary>Whether the text is message XML that holds at least one message.</summary>
        public static bool HasMessage(string MessagesXml)
        {
            if (string.IsNullOrEmpty(MessagesXml))
                return false;
            try
            {
                XmlDocument oDoc = new XmlDocument();
                oDoc.LoadXml(MessagesXml);
                foreach (XmlNode oNode in oDoc.DocumentElement.ChildNodes)
                {
                    if (oNode.Attributes != null && oNode.Attributes["ErrorLevel"] != null)
                        return true;
                }
            }
            catch (XmlException)
            {
            }
            return false;
        }
    }
}
