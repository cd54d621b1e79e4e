/*
 * Holds one brand's ID, display name, status, vendor backend name and product tree image location,
 * and converts it to and from an XML element and a versioned binary stream handled through the
 * AWTSBinarySerialization base. The XML writer compares each field with a freshly constructed
 * CPBrand and leaves out fields still at their defaults, except Status, which is always written.
 * The XML loader overwrites only fields whose elements are present, so loading into a new instance
 * restores the omitted defaults. The binary pair writes and reads the fields in one fixed order
 * behind a version number.
 */
namespace ZALDETIA.CommonLibrary.Brands
{
    using System;
    using System.IO;

    using ZALDETIA.ParadigmPlus.WebCommon;
    using System.Xml;
    using System.Text;

    public class CPBrand : AWTSBinarySerialization
    {
        #region Variables

        /// <summary>
        /// Written first in the binary stream and compared on load; a stream carrying any other
        /// version makes LoadBinarySerialization throw before any field is read.
        /// </summary>
        private const short m_iBinarySerializeVersion = 1;

        private const int SerializationVersion = 1;

        private int m_iBrandID;
        private string m_sDisplayName;
        #endregion

        #region Constructors

        /// <summary>
        /// Sets the defaults that GetSerialization compares against: BrandID 0, empty DisplayName
        /// and PKVendorBackendName, and Status Unknown. ProductTreeImageLocation is left null.
        /// </summary>
        public CPBrand()
        {
            m_iBrandID = 0;
            m_sDisplayName = string.Empty;
            Status = BrandStatus.Unknown;
            PKVendorBackendName = string.Empty;
        }

        #endregion

        public override string ToString()
        {
            return m_sDisplayName;
        }

        #region Properties
        public int BrandID { get { return m_iBrandID; } set { m_iBrandID = value; } }
        public string DisplayName { get { return m_sDisplayName; } set { m_sDisplayName = value; } }
        public int BrandPKVersion { get; set; }    
        public string ProductTreeImageLocation { get; set; }
        public BrandStatus Status { get; set; }
        public string PKVendorBackendName { get; set; }
        #endregion

        #region IBMSection Members

        public string GetSerialization()
        {
            // The default instance supplies the baseline values; a field equal to its baseline is
            // left out, so a BrandID of 0 produces no BrandID element.
            CPBrand oDefaultBrand = new CPBrand();

            StringBuilder sb = new StringBuilder();


            XmlWriter oWriter = XmlWriter.Create(sb, XmlSettingHelper.GetSettings());
            oWriter.WriteStartElement("CPBrand");

            if (m_iBrandID != oDefaultBrand.BrandID)
            {
                oWriter.WriteStartElement("BrandID");
                oWriter.WriteString(m_iBrandID.ToString());
                oWriter.WriteEndElement();
            }

            if (m_sDisplayName != oDefaultBrand.DisplayName)
            {
                oWriter.WriteStartElement("DisplayName");
                oWriter.WriteString(m_sDisplayName);
                oWriter.WriteEndElement();
            }

            // Status is written as its integer value even when it is Unknown.
            oWriter.WriteStartElement("Status");
            oWriter.WriteString(Convert.ToInt32(Status).ToString());
            oWriter.WriteEndElement();

            if (PKVendorBackendName != oDefaultBrand.PKVendorBackendName)
            {
                oWriter.WriteStartElement("PKVendorBackendName");
                oWriter.WriteString(PKVendorBackendName);
                oWriter.WriteEndElement();
            }

            // ProductTreeImageLocation defaults to null, so its element appears only once a value
            // has been set.
            if (ProductTreeImageLocation != oDefaultBrand.ProductTreeImageLocation)
            {
                oWriter.WriteStartElement("ProductTreeImageLocation");
                oWriter.WriteString(ProductTreeImageLocation);
                oWriter.WriteEndElement();
            }

            oWriter.WriteEndElement();
            oWriter.Flush();
            oWriter.Close();
            return sb.ToString();
        }

        public void LoadSerialization(string sSerialization)
        {
            XmlDocument oDoc = new XmlDocument();
            oDoc.LoadXml(sSerialization);
            this.LoadSerialization(oDoc.DocumentElement);
        }

        public void LoadSerialization(XmlNode oNode)
        {
            // Only element children are read. Unknown element names fall through the switch and
            // are ignored, and fields with no element keep their current values.
            foreach (XmlNode oNd in oNode.ChildNodes)
            {
                if (oNd.NodeType == XmlNodeType.Element)
                {
                    string sInnerText = oNd.InnerText;


                    switch (oNd.Name)
                    {
                        case "BrandID":
                            // If the text is not an integer, TryParse stores 0 in the field rather
                            // than keeping the previous ID.
                            int.TryParse(sInnerText, out m_iBrandID);
                            break;

                        case "DisplayName":
                            m_sDisplayName = sInnerText;
                            break;

                        case "Status":
                            int iBrandStatus;
                            // Unlike BrandID, a Status that fails to parse leaves the current
                            // Status unchanged. A parsed number is cast to BrandStatus without
                            // checking that it is a defined value.
                            if (int.TryParse(sInnerText, out iBrandStatus))
                            {
                                this.Status = (BrandStatus)iBrandStatus;
                            }
                            break;

                        case "PKVendorBackendName":
                            this.PKVendorBackendName = sInnerText;
                            break;

                        case "ProductTreeImageLocation":
                            this.ProductTreeImageLocation = sInnerText;
                            break;
                    }
                }
            }
        }

        #endregion


        #region AWTSBinarySerialization Members

        protected override byte[] GetBinarySerialization(SerializationWriter writer, bool CalledFromParent)
        {
            // The field order here must match LoadBinarySerialization exactly: version, BrandID,
            // DisplayName, Status as an integer, PKVendorBackendName, then
            // ProductTreeImageLocation. PKVendorBackendName goes through the optimized string
            // writer while the other strings use Write, so each field must be read back with the
            // matching reader call.
            writer.WriteOptimized(m_iBinarySerializeVersion);
            writer.WriteOptimized(this.BrandID);
            writer.Write(this.DisplayName);
            writer.WriteOptimized(Convert.ToInt32(this.Status));
            writer.WriteOptimized(this.PKVendorBackendName);
            writer.Write(this.ProductTreeImageLocation);

            return (SerializationWriter.ReturnData(writer, CalledFromParent));
        }


        protected override void LoadBinarySerialization(SerializationReader reader,
                                                                                bool CalledFromParent)
        {
            Int16 version = reader.ReadOptimizedInt16();
            if (version != m_iBinarySerializeVersion)
                throw (new Exception(SerializationReader.GetVersionMismatchMessage()));

            this.BrandID = reader.ReadOptimizedInt32();
            this.DisplayName = reader.ReadString();
            this.Status = (BrandStatus)reader.ReadOptimizedInt32();
            this.PKVendorBackendName = reader.ReadOptimizedString();
            this.ProductTreeImageLocation = reader.ReadString();

            // The reader is closed only for a top-level load. When a parent object is reading this
            // brand out of its own stream, the reader stays open for the parent's remaining
            // fields.
            if (!CalledFromParent)
            {
                reader.Close();
            }
        }

        #endregion
    }
}
