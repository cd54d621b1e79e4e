using System;
using System.Globalization;
using System.Xml;
using ZALDETIA.ApplicationConfiguration;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.LocalDataAccess;
using ZALDETIA.User;

namespace ZALDETIA.ParadigmPlus.ZALDETIAMessageDataAccess
{
    /// <summary>
    /// The program's messaging with the server: the server answers a save or an order with a
    /// message, an XML document whose Display elements are the text for the user, whose Error
    /// elements tell what failed and whose Quote element (attributes UserQuoteNumber and
    /// LastServerUpdate) tells how the server stored the quote.
    /// </summary>
    public class Messages : IDisposable
    {
        private clsDataAccess m_oLocalDataAccess;
        private clsDataAccess m_oThreadDataAccess;
        private clsQuotation m_oQuote;
        private readonly clsApplicationConfiguration m_oAppConfig;
        private readonly clsUser m_oUser;

        public Messages(clsDataAccess LocalDataAccess, clsDataAccess ThreadDataAccess, clsQuotation Quote, clsApplicationConfiguration AppConfig, clsUser User)
        {
            m_oLocalDataAccess = LocalDataAccess;
            m_oThreadDataAccess = ThreadDataAccess;
            m_oQuote = Quote;
            m_oAppConfig = AppConfig;
            m_oUser = User;
        }

        /// <summary>
        /// Applies a message to the quote: false when it holds errors. The quote data it carries
        /// is set on the quote, which is stored again locally (through the thread's connection).
        /// SaveMessageForOtherPeers: whether other machines of the user need the message too (a
        /// message about the quote is for this machine only).
        /// </summary>
        public bool ProcessMessage(Message Message, ref bool SaveMessageForOtherPeers)
        {
            SaveMessageForOtherPeers = false;
            XmlDocument oDoc = Load(Message.MessageText);
            if (oDoc == null || oDoc.SelectSingleNode("//Error") != null)
                return false;
            if (oDoc.SelectSingleNode("//Quote") != null && m_oQuote != null)
            {
                QuoteData oData = FillQuoteData(Message.MessageText);
                m_oQuote.UserQuoteNumber = oData.UserQuoteNumber;
                m_oQuote.LastServerUpdate = oData.LastServerUpdate;
                (m_oThreadDataAccess ?? m_oLocalDataAccess).SaveQuote(m_oQuote);
            }
            return true;
        }

        /// <summary>The text of the message for the user (its Display and Error elements, a line each); empty when there is none.</summary>
        public static string ProcessMessageDisplay(string MessageXML)
        {
            XmlDocument oDoc = Load(MessageXML);
            if (oDoc == null)
                return string.Empty;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (XmlNode oNode in oDoc.SelectNodes("//Display | //Error"))
            {
                if (sb.Length > 0)
                    sb.AppendLine();
                sb.Append(oNode.InnerText);
            }
            return sb.ToString();
        }

        /// <summary>The quote data of the message (empty values when it has none).</summary>
        public static QuoteData FillQuoteData(string MessageXML)
        {
            QuoteData oData = new QuoteData { UserQuoteNumber = string.Empty };
            XmlDocument oDoc = Load(MessageXML);
            XmlElement oQuote = oDoc == null ? null : oDoc.SelectSingleNode("//Quote") as XmlElement;
            if (oQuote != null)
            {
                oData.UserQuoteNumber = oQuote.GetAttribute("UserQuoteNumber");
                DateTime dtUpdate;
                if (DateTime.TryParse(oQuote.GetAttribute("LastServerUpdate"), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out dtUpdate))
                    oData.LastServerUpdate = dtUpdate;
            }
            return oData;
        }

        private static XmlDocument Load(string MessageXML)
        {
            if (string.IsNullOrEmpty(MessageXML))
                return null;
            XmlDocument oDoc = new XmlDocument();
            try
            {
                oDoc.LoadXml(MessageXML);
            }
            catch (XmlException)
            {
                return null;
            }
            return oDoc;
        }

        public void Dispose()
        {
            m_oLocalDataAccess = null;
            m_oThreadDataAccess = null;
            m_oQuote = null;
        }
    }
}
