/*
 * Holds one user's login name, full name, email and phone numbers as strings, and moves them
 * through two formats. The binary path writes a version number and then the six strings in a fixed
 * order through SerializationWriter. The binary load reads them back in that same order and
 * refuses any other version. The XML path writes a whole list as sibling elements and parses such
 * a fragment back into new instances.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using ZALDETIA.CommonLibrary;

namespace ZALDETIA.ParadigmPlus.WebCommon
{
    /// <summary>
    /// Basic information about one user: login name, full name and contact numbers. Blank
    /// (empty strings) when new. Serialized in binary (one record) and in XML (a whole list,
    /// through UserDataMgtList).
    /// </summary>
    public class UserDataMgt : AWTSBinarySerialization
    {
        /// <summary>
        /// Written first by GetBinarySerialization and compared on load, so changing it makes data
        /// written with the old value fail with the version-mismatch message.
        /// </summary>
        private const short m_iBinarySerializeVersion = 1;

        public UserDataMgt()
        {
            // Fields start empty, so an element missing from the XML leaves an empty string rather
            // than null; a binary load can still set null when null was written.
            UserName = string.Empty;
            FullName = string.Empty;
            Email = string.Empty;
            Phone = string.Empty;
            CellPhoneNumber = string.Empty;
            Fax = string.Empty;
        }

        public string UserName { get; set; }
        public string FullName { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string CellPhoneNumber { get; set; }
        public string Fax { get; set; }

        #region XML Serialization
        /// <summary>
        /// The UserDataMgt elements of every user in the list, as sibling elements without a root;
        /// UserDataMgtList wraps them in its own element.
        /// </summary>
        public string GetSerialization(UserDataMgtList list)
        {
            StringBuilder sb = new StringBuilder();
            XmlWriterSettings settings = new XmlWriterSettings();
            // No declaration and fragment conformance let several top-level UserDataMgt elements
            // be written with no enclosing root, ready to be placed inside UserDataMgtList's
            // element.
            settings.OmitXmlDeclaration = true;
            settings.ConformanceLevel = ConformanceLevel.Fragment;

            using (XmlWriter xw = XmlWriter.Create(sb, settings))
            {
                // Reads only the list argument, not this instance's fields; an empty list gives an
                // empty string.
                foreach (UserDataMgt user in list)
                {
                    xw.WriteStartElement("UserDataMgt");
                    xw.WriteElementString("UserName", user.UserName);
                    xw.WriteElementString("FullName", user.FullName);
                    xw.WriteElementString("Email", user.Email);
                    xw.WriteElementString("Phone", user.Phone);
                    xw.WriteElementString("CellPhoneNumber", user.CellPhoneNumber);
                    xw.WriteElementString("Fax", user.Fax);
                    xw.WriteEndElement();
                }
            }
            // Disposing the XmlWriter at the end of the using block flushes its pending output
            // into the StringBuilder before this read.
            return sb.ToString();
        }

        /// <summary>
        /// Reads the UserDataMgt elements that GetSerialization wrote; an element that is
        /// missing leaves that field blank.
        /// </summary>
        public List<UserDataMgt> LoadSerialization(string sXML)
        {
            List<UserDataMgt> result = new List<UserDataMgt>();
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("UserDataMgtList");
            // The fragment holds several sibling elements, so it is parsed as the inner XML of a
            // throwaway root element; malformed text throws XmlException here.
            root.InnerXml = sXML;

            foreach (XmlNode userNode in root.ChildNodes)
            {
                // Whitespace, comments and elements with any other name are skipped.
                if (userNode.NodeType != XmlNodeType.Element || userNode.Name != "UserDataMgt")
                    continue;

                UserDataMgt user = new UserDataMgt();
                foreach (XmlNode field in userNode.ChildNodes)
                {
                    // Unknown child names are ignored, and a field element that appears twice
                    // keeps the later value.
                    switch (field.Name)
                    {
                        case "UserName": user.UserName = field.InnerText; break;
                        case "FullName": user.FullName = field.InnerText; break;
                        case "Email": user.Email = field.InnerText; break;
                        case "Phone": user.Phone = field.InnerText; break;
                        case "CellPhoneNumber": user.CellPhoneNumber = field.InnerText; break;
                        case "Fax": user.Fax = field.InnerText; break;
                    }
                }
                result.Add(user);
            }
            return result;
        }
        #endregion

        #region Binary Serialization
        protected override byte[] GetBinarySerialization(SerializationWriter writer, bool CalledFromParent)
        {
            // The version goes first, one byte for 1; the field order below must match
            // LoadBinarySerialization exactly, since the stream carries no names, and "Bob" is
            // written as 4 followed by three bytes.
            writer.WriteOptimized(m_iBinarySerializeVersion);
            writer.WriteOptimized(UserName);
            writer.WriteOptimized(FullName);
            writer.WriteOptimized(Email);
            writer.WriteOptimized(Phone);
            writer.WriteOptimized(CellPhoneNumber);
            writer.WriteOptimized(Fax);
            // A top-level call gets the bytes and the writer is closed; a call from a parent gets
            // null and leaves the shared writer open for the parent's next values.
            return SerializationWriter.ReturnData(writer, CalledFromParent);
        }

        protected override void LoadBinarySerialization(SerializationReader reader, bool CalledFromParent)
        {
            // Checked before any field is read, so a mismatch leaves the instance unchanged.
            if (reader.ReadOptimizedInt16() != m_iBinarySerializeVersion)
                throw new Exception(SerializationReader.GetVersionMismatchMessage());

            // A null that the writer stored comes back as null, not as the constructor's empty
            // string.
            UserName = reader.ReadOptimizedString();
            FullName = reader.ReadOptimizedString();
            Email = reader.ReadOptimizedString();
            Phone = reader.ReadOptimizedString();
            CellPhoneNumber = reader.ReadOptimizedString();
            Fax = reader.ReadOptimizedString();

            // Only a top-level load closes the reader; a parent keeps reading its own following
            // values from the same stream.
            if (!CalledFromParent)
                reader.Close();
        }
        #endregion
    }
}
