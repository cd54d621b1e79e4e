using System;
using System.Text;
using System.Xml;
using ZALDETIA.CommonLibrary;

namespace ZALDETIA.ParadigmPlus.WebCommon
{
	/// <summary>
	/// A collection of objects grouped together into one list
	/// </summary>
	public class UserDataMgtList : AWTSBinarySerializationList<UserDataMgt>
	{
		#region Constants
		/// <summary>
		/// The version of the serialization
		/// </summary>
		private const short m_iBinarySerializeVersion = 1;            //initial version - new constant to handle future changes
		#endregion

		/// <summary>
		/// Method to serialize list to XMLString
		/// </summary>
		/// <returns>String of XML that represents serialized object</returns>
		public string GetSerialization()
		{
			StringBuilder sXmlString = new StringBuilder();

			System.Xml.XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = true;
			settings.OmitXmlDeclaration = true;
			System.Xml.XmlWriter xw = System.Xml.XmlWriter.Create(sXmlString, settings);
			xw.WriteStartElement("UserDataMgtList");
			// A throwaway instance serves only to serialize this whole list; it is never added to
			// the list.
			UserDataMgt o = new UserDataMgt();
			// WriteRaw inserts the item XML unescaped and unchecked, so the element text must
			// already be well-formed XML, or the output becomes invalid.
			xw.WriteRaw(o.GetSerialization(this));
			xw.WriteEndElement();

			// send it to the string builder
			xw.Flush();
			// Close finishes the writer so every element reaches the StringBuilder before it is
			// read below.
			xw.Close();

			return sXmlString.ToString();
		}
		/// <summary>
		/// Method to de-serialize Xmlstring and populate list
		/// </summary>
		/// <param name="sXML">String of XML that represents serialized object</param>
		public void LoadSerialization(string sXML)
		{
			XmlDocument objSerialization = new XmlDocument();
			objSerialization.LoadXml(sXML);

			XmlNode objListNode = objSerialization.DocumentElement;
			UserDataMgt oT = new UserDataMgt();

			// Only the root element's inner XML is passed on, so the root's name is never checked
			// here.
			foreach (UserDataMgt objLoopItem in oT.LoadSerialization(
				objListNode.InnerXml))
			{
				// Loaded items are appended, not substituted; calling this twice keeps earlier
				// items and can duplicate them.
				this.Add(objLoopItem);
			}
		}

		#region Overrides
		/// <summary>
		/// Gets the serialization version
		/// </summary>
		/// <value>The serialization version</value>
		protected override short BinarySerializeVersion
		{
			get
			{
				// Change this only together with the binary format, since it marks which layout
				// was written.
				return m_iBinarySerializeVersion;
			}
		} // protected override short BinarySerializeVersion

		/// <summary>
		/// Gets the type of the child objects held by this list
		/// </summary>
		/// <value>The child object type</value>
		protected override Type ChildObjectType
		{
			get
			{
				return typeof(UserDataMgt);
			}
		} // protected override Type ChildObjectType
		#endregion // Overrides
	}
}
