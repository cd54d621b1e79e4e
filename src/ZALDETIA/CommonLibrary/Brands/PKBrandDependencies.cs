using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace ZALDETIA.CommonLibrary.Brands
{
	/// <summary>
	/// PK version and the brands that depend on it
	/// </summary>
	public class PKBrandDependencies
	{
		#region Construction

		public PKBrandDependencies(int PKVersion)
		{
			Brands = new List<int>();
			this.PKVersion = PKVersion;
		}

        /// <summary>
        /// Deep copy of PKVersion and Brands. PKVersionID is not copied and is left as Guid.Empty.
        /// </summary>
        public PKBrandDependencies(PKBrandDependencies Copied)
        {
            PKVersion = Copied.PKVersion;
            Brands = new List<int>();
            foreach (int Brand in Copied.Brands)
            {
                Brands.Add(Brand);
            }
        }

		#endregion

        #region Properties
        /// <summary>
        /// Paradigm+ Version ID (1050, 1060, 11.0) 
        /// </summary>
		public int PKVersion { get; private set; }
        /// <summary>
        /// The PK Version GUID within the Central Core
        /// </summary>
		public Guid PKVersionID { get; set; }
        /// <summary>
        /// Brand IDs 
        /// </summary>
		public List<int> Brands { get; private set; }
        
        #endregion

		#region Serialization

		/// <summary>
		/// This function provides an XML-serialized string representation of the 
		/// information held in the object.
		/// </summary>
		/// <returns>The serialized XML string.</returns>
		public string GetSerialization()
		{
			StringBuilder sb = new StringBuilder();
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = true;
			settings.OmitXmlDeclaration = true;
			XmlWriter writer = XmlWriter.Create(sb, settings);

			//open
			writer.WriteStartElement("PKBrandDependencies");

			//PKVersion
			writer.WriteStartElement("PKVersion");
			// PKVersion and each brand are written with ToString() in the current culture, and
			// read back with int.TryParse, which also uses the current culture.
			writer.WriteString(PKVersion.ToString());
			writer.WriteEndElement();

			//PKVersionID
			writer.WriteStartElement("PKVersionID");
			// Guid.ToString() gives the default hyphenated form, which the Guid(string)
			// constructor reads back.
			writer.WriteString(PKVersionID.ToString());
			writer.WriteEndElement();

			//Brands
			writer.WriteStartElement("Brands");
			foreach (int iBrand in Brands)
			{
				writer.WriteStartElement("Brand");
				writer.WriteString(iBrand.ToString());
				writer.WriteEndElement();
			}
			writer.WriteEndElement();

			writer.WriteEndElement();
			writer.Flush();
			writer.Close();

			return sb.ToString();
		}

		/// <summary>
		/// This function loads the content held in an XML-serialized string 
		/// into the object.
		/// </summary>
		/// <param name="sSerialization">The serialized XML string.</param>
		public void LoadSerialization(string sSerialization)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(sSerialization);

            LoadSerialization(doc.DocumentElement);
		}

        public void LoadSerialization(XmlNode oNode)
        {
            XmlNode xnPKVersion = oNode.SelectSingleNode("PKVersion");
			int i;
			// An empty or non-numeric PKVersion silently becomes 0. A missing PKVersion,
			// PKVersionID or Brands element throws NullReferenceException.
			int.TryParse(xnPKVersion.InnerText, out i);
			PKVersion = i;

			XmlNode xnPKVersionID = oNode.SelectSingleNode("PKVersionID");
			// Unlike the integer fields, a malformed or empty PKVersionID throws FormatException
			// here.
			PKVersionID = new Guid(xnPKVersionID.InnerText);

			XmlNode xnBrands = oNode.SelectSingleNode("Brands");
			XmlNodeList xnlBrands = xnBrands.SelectNodes("Brand");

			foreach (XmlNode xnBrand in xnlBrands)
			{
				// A Brand entry that does not parse is added as 0, not skipped. Brands are
				// appended to the existing list, so loading twice into one object doubles them.
				int.TryParse(xnBrand.InnerText, out i);
				Brands.Add(i);
			}
        }

		#endregion


	}
}
