/*
 * Holds one line item master: its identity, quantity, price totals, brand, compressed drawing and
 * unit-configuration bytes, extra fields and child line items. It writes all of this as a
 * StandardLIM element and reads it back. GetSerialization writes the scalar values through
 * CommonFunctions.WriteElement, formatting numbers in the invariant culture, then optionally
 * writes the raw compressed bytes as base64, then hands off to AdditionalFieldList and
 * StandardLineItemList. LoadSerialization looks up the same element names and fills the
 * properties. StandardLineItemMasterList writes every master under LineItemMasters and rebuilds
 * one master per child node. The compressed bytes are decompressed only on demand, by the
 * SerializedDrawingPrimes and UnitConfigXML getters, through CompressionLibrary.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Globalization;

namespace ZALDETIA.DealerIntegration.Framework
{
    public class StandardLineItemMaster
    {
        /// <summary>
        /// This text goes to WriteElement as the last argument for the numeric and boolean fields.
        /// ZERO matches how 0 formats, and FALSE matches what false.ToString() returns.
        /// </summary>
        private const string ZERO = "0";
        private const string MIN_DATE = "0001-01-01";
        private const string FALSE = "False";

        private AdditionalFieldList m_lstAdditionalFields;
        private StandardLineItemList m_lstLineItems;
        /// <summary>
        /// Cache for UnitConfigXML. It starts empty, so the first read with bytes present triggers
        /// decompression.
        /// </summary>
        private string m_sUnitConfigXML = "";

        /// <summary>
        /// Both lists are created here so that LoadSerialization can append into them without null
        /// checks. The setters can still replace them, including with null.
        /// </summary>
        public StandardLineItemMaster()
        {
            m_lstAdditionalFields = new AdditionalFieldList();
            m_lstLineItems = new StandardLineItemList();
        }

        public Guid LineItemMasterID { get; set; }
        public int LineNumber { get; set; }
        public int ItemID { get; set; }
        public bool Canceled { get; set; }
        public bool Deleted { get; set; }
        public double Quantity { get; set; }
        public byte[] SerializedDrawingPrimesNative { get; set; }
        public byte[] UnitConfigurationNative { get; set; }
        public StandardLineItemList LineItems { get { return m_lstLineItems; } set { m_lstLineItems = value; } }
        public AdditionalFieldList AdditionalFields { get { return m_lstAdditionalFields; } set { m_lstAdditionalFields = value; } }
        public double TotalDealerPrice { get; set; }
        public double TotalExtendedDealerPrice { get; set; }
        public double TotalCustomerPrice { get; set; }
        public double TotalExtendedCustomerPrice { get; set; }
        public double TotalListPrice { get; set; }
        public decimal InstallationChargeDealerTotal { get; set; }
        public decimal InstallationChargeCustomerTotal { get; set; }
        public int BrandID { get; set; }
        public string BrandDisplayName { get; set; }
        public string BrandBackendName { get; set; }
        [Obsolete()]
        public double DealerExtendedPrice
        {
            get
            {
                // Sums DealerExtendedPrice over every line item and does not use the stored
                // TotalExtendedDealerPrice. Items of 10.5 and 4.5 give 15.0, and no items give
                // 0.0.
                double m_ExtendedPrice = 0.0;
                foreach (StandardLineItem SLI in LineItems)
                {
                    m_ExtendedPrice = m_ExtendedPrice + SLI.DealerExtendedPrice;
                }
                return m_ExtendedPrice;
            }
        }


        /// <summary>
        /// Returns null when there is no compressed data. When data is present it returns a new
        /// stream on every read, positioned at its start. If decompression gives nothing, the
        /// stream is empty.
        /// </summary>
        public Stream SerializedDrawingPrimes
        {
            get
            {
                MemoryStream m_MemoryStream = null;

                if (SerializedDrawingPrimesNative != null)
                {
                    m_MemoryStream = new MemoryStream();

                    // Decompression runs again on every read. UnitConfigXML, by contrast, keeps
                    // its result.
                    byte[] Decompressed = CompressionLibrary.UnZipDataByte(SerializedDrawingPrimesNative);
                    if (Decompressed != null && Decompressed.Length > 0)
                    {
                        m_MemoryStream.Write(Decompressed, 0, Decompressed.Length);
                        m_MemoryStream.Position = 0;
                    }
                }
                return m_MemoryStream;
            }
        }

        public string UnitConfigXML
        {
            get
            {
                // Once the cached text is non-empty it is reused, so assigning new
                // UnitConfigurationNative bytes later does not change what this returns. An empty
                // decompression result is retried on the next read. With no bytes, the empty
                // initial value is returned.
                if (string.IsNullOrEmpty(m_sUnitConfigXML) && UnitConfigurationNative != null)
                {
                    m_sUnitConfigXML = CompressionLibrary.UnZipData(UnitConfigurationNative);
                }

                return m_sUnitConfigXML;
            }
        }

        public void GetSerialization(XmlWriter oWriter, bool includeCompressedData)
        {
            // The invariant culture keeps the decimal point as '.', whatever the machine locale,
            // so 1234.5 is written as 1234.5 and the invariant parse in LoadSerialization reads it
            // back the same.
            System.IFormatProvider format = CultureInfo.InvariantCulture;
            bool suppressCData = false;

            // The list loader reads each child by its inner element names and does not check that
            // the tag is StandardLIM.
            oWriter.WriteStartElement("StandardLIM");

            CommonFunctions.WriteElement(oWriter,"LineItemMasterID", this.LineItemMasterID.ToString(),suppressCData);
            CommonFunctions.WriteElement(oWriter,"LineNumber", this.LineNumber.ToString(),suppressCData);
            // ItemID, the flags, the quantity and the totals pass default text as the last
            // argument. LineItemMasterID, LineNumber and the brand names do not.
            CommonFunctions.WriteElement(oWriter,"ItemID", this.ItemID.ToString(),suppressCData, StandardLineItemMaster.ZERO);
            CommonFunctions.WriteElement(oWriter, "Canceled", this.Canceled.ToString(),suppressCData,FALSE);
            CommonFunctions.WriteElement(oWriter, "Deleted", this.Deleted.ToString(),suppressCData,FALSE);
            CommonFunctions.WriteElement(oWriter, "Quantity", this.Quantity.ToString(format),suppressCData,ZERO);
            CommonFunctions.WriteElement(oWriter,"TotalDealerPrice", this.TotalDealerPrice.ToString(format),suppressCData, ZERO);
            CommonFunctions.WriteElement(oWriter,"TotalExtendedDealerPrice", this.TotalExtendedDealerPrice.ToString(format),suppressCData, ZERO);
            CommonFunctions.WriteElement(oWriter,"TotalCustomerPrice", this.TotalCustomerPrice.ToString(format),suppressCData, ZERO);
            CommonFunctions.WriteElement(oWriter,"TotalExtendedCustomerPrice", this.TotalExtendedCustomerPrice.ToString(format),suppressCData, ZERO);
            CommonFunctions.WriteElement(oWriter,"TotalListPrice", this.TotalListPrice.ToString(format),suppressCData, ZERO);
            CommonFunctions.WriteElement(oWriter,"BrandID", this.BrandID.ToString(),suppressCData, ZERO);
            CommonFunctions.WriteElement(oWriter,"BrandDisplayName", this.BrandDisplayName,suppressCData);
            CommonFunctions.WriteElement(oWriter,"BrandBackendName", this.BrandBackendName,suppressCData);
            CommonFunctions.WriteElement(oWriter,"InstallationChargeDealerTotal", this.InstallationChargeDealerTotal.ToString(format),suppressCData, ZERO);
            CommonFunctions.WriteElement(oWriter, "InstallationChargeCustomerTotal", this.InstallationChargeCustomerTotal.ToString(format), suppressCData, ZERO);

            // The native byte arrays are written still compressed, as base64, and only when the
            // caller asks. A null array writes no element at all.
            if (includeCompressedData)
            {
                if (this.SerializedDrawingPrimesNative != null)
                {
                    oWriter.WriteStartElement("SerializedDrawingPrimesNative");
                    oWriter.WriteBase64(this.SerializedDrawingPrimesNative, 0, this.SerializedDrawingPrimesNative.Length);
                    oWriter.WriteEndElement();
                }

                if (this.UnitConfigurationNative != null)
                {
                    oWriter.WriteStartElement("UnitConfigurationNative");
                    oWriter.WriteBase64(this.UnitConfigurationNative, 0, this.UnitConfigurationNative.Length);
                    oWriter.WriteEndElement();
                }
            }

            // A null or empty child list writes nothing. LoadSerialization then finds no element
            // and leaves that list empty.
            if (this.AdditionalFields != null && this.AdditionalFields.Count > 0)
            {
                this.AdditionalFields.GetSerialization(oWriter, AdditionalFieldType.AdditionalFields);
            }

            if (this.LineItems != null && this.LineItems.Count > 0)
            {
                this.LineItems.GetSerialization(oWriter, includeCompressedData);
            }

            oWriter.WriteEndElement();
        }

        public void LoadSerialization(string serialization)
        {
            XmlDocument oDoc = new XmlDocument();
            // Clearing XmlResolver stops LoadXml from resolving external resources while it
            // parses.
            oDoc.XmlResolver = null;
            oDoc.LoadXml(serialization);
            LoadSerialization(oDoc.DocumentElement);
        }

        public void LoadSerialization(XmlNode node)
        {
            XmlNode oNode;
            Int32 intTemp;
            double dblTemp;
            decimal dcmTemp;
            System.IFormatProvider format = CultureInfo.InvariantCulture;

            oNode = node.SelectSingleNode("LineItemMasterID");
            if (oNode != null)
            {
                // new Guid throws FormatException on malformed text. That stops the load, and
                // fields read earlier stay set.
                this.LineItemMasterID = new Guid(oNode.InnerText);
            }
            oNode = node.SelectSingleNode("LineNumber");
            // Each failed TryParse leaves the property at its current value instead of throwing.
            // Int32.TryParse here uses the current culture, while the double and decimal fields
            // use the invariant culture.
            if(oNode != null && Int32.TryParse(oNode.InnerText, out intTemp))
            {
                this.LineNumber = intTemp;
            }
            oNode = node.SelectSingleNode("ItemID");
            if (oNode != null && Int32.TryParse(oNode.InnerText, out intTemp))
            {
                this.ItemID = intTemp;
            }
            oNode = node.SelectSingleNode("Quantity");
            // Quantity is read with NumberStyles.Float, but the totals below use
            // NumberStyles.Currency, which also accepts thousands separators. So "1,234.5" parses
            // to 1234.5 for a total, but fails for Quantity and leaves it unchanged.
            if (oNode != null && Double.TryParse(oNode.InnerText, NumberStyles.Float, format, out dblTemp))
            {
                this.Quantity = dblTemp;
            }

            oNode = node.SelectSingleNode("Canceled");
            bool blTemp;
            // Boolean.TryParse accepts True or False in any case. Other text keeps the current
            // flag.
            if (oNode != null && Boolean.TryParse(oNode.InnerText,out blTemp))
            {
                this.Canceled = blTemp;
            }



            oNode = node.SelectSingleNode("Deleted");
            if (oNode != null && Boolean.TryParse(oNode.InnerText, out blTemp))
            {
                this.Deleted = blTemp;
            }

            oNode = node.SelectSingleNode("TotalDealerPrice");
            if (oNode != null && Double.TryParse(oNode.InnerText,NumberStyles.Currency, format, out dblTemp))
            {
                this.TotalDealerPrice = dblTemp;
            }
            oNode = node.SelectSingleNode("TotalExtendedDealerPrice");
            if (oNode != null && Double.TryParse(oNode.InnerText, NumberStyles.Currency, format, out dblTemp ))
            {
                this.TotalExtendedDealerPrice = dblTemp;
            }
            oNode = node.SelectSingleNode("TotalCustomerPrice");
            if (oNode != null && Double.TryParse(oNode.InnerText, NumberStyles.Currency, format, out dblTemp))
            {
                this.TotalCustomerPrice = dblTemp;
            }
            oNode = node.SelectSingleNode("TotalExtendedCustomerPrice");
            if (oNode != null && Double.TryParse(oNode.InnerText, NumberStyles.Currency, format, out dblTemp))
            {
                this.TotalExtendedCustomerPrice = dblTemp;
            }
            oNode = node.SelectSingleNode("TotalListPrice");
            if (oNode != null && Double.TryParse(oNode.InnerText, NumberStyles.Currency, format, out dblTemp))
            {
                this.TotalListPrice = dblTemp;
            }
            oNode = node.SelectSingleNode("BrandID");
            if (oNode != null && Int32.TryParse(oNode.InnerText, out intTemp))
            {
                this.BrandID = intTemp;
            }
            oNode = node.SelectSingleNode("BrandDisplayName");
            if (oNode != null)
            {
                this.BrandDisplayName = oNode.InnerText;
            }
            oNode = node.SelectSingleNode("BrandBackendName");
            if (oNode != null)
            {
                this.BrandBackendName = oNode.InnerText;
            }

            // The installation totals are decimal and are parsed under the same Currency rules, so
            // values written from decimal keep their exact digits.
            oNode = node.SelectSingleNode("InstallationChargeDealerTotal");
            if (oNode != null && decimal.TryParse(oNode.InnerText, NumberStyles.Currency, format, out dcmTemp))
            {
                this.InstallationChargeDealerTotal = dcmTemp;
            }

            oNode = node.SelectSingleNode("InstallationChargeCustomerTotal");
            if (oNode != null && decimal.TryParse(oNode.InnerText, NumberStyles.Currency, format, out dcmTemp))
            {
                this.InstallationChargeCustomerTotal = dcmTemp;
            }

            oNode = node.SelectSingleNode("SerializedDrawingPrimesNative");
            if (oNode != null)
            {
                string sBase64Value = oNode.InnerText;

                // An empty element is skipped, which leaves the array as it was (null on a new
                // object). Text that is not valid base64 makes Convert.FromBase64String throw
                // FormatException.
                if (!string.IsNullOrEmpty(sBase64Value))
                {
                    this.SerializedDrawingPrimesNative =
                        Convert.FromBase64String(sBase64Value);
                }
            }

            oNode = node.SelectSingleNode("UnitConfigurationNative");
            if (oNode != null && !string.IsNullOrEmpty(oNode.InnerText))
            {
                this.UnitConfigurationNative =
                    Convert.FromBase64String(oNode.InnerText);
            }

            // Entries are appended to the existing lists, so loading into an object that already
            // holds entries keeps those entries and adds the new ones after them.
            oNode = node.SelectSingleNode("AdditionalFields");
            if (oNode != null)
            {
                this.AdditionalFields.LoadSerialization(oNode);
            }

            oNode = node.SelectSingleNode("LineItems");
            if (oNode != null)
            {
                // Each section is found by name with SelectSingleNode, so the order of elements in
                // the input does not matter.
                this.LineItems.LoadSerialization(oNode);
            }



        }
    }

    public class StandardLineItemMasterList : List<StandardLineItemMaster>
    {
        
        public void GetSerialization(XmlWriter oWriter, bool includeCompressedData)
        {
            // Called with an empty list, this still writes an empty LineItemMasters element.
            oWriter.WriteStartElement("LineItemMasters");

            foreach (StandardLineItemMaster oItem in this)
            {
                oItem.GetSerialization(oWriter, includeCompressedData);
            }

            oWriter.WriteEndElement();
        }

        public void LoadSerialization(string serialization)
        {
            XmlDocument oDoc = new XmlDocument();
            oDoc.XmlResolver = null;
            oDoc.LoadXml(serialization);
            LoadSerialization(oDoc.DocumentElement);
        }

        public void LoadSerialization(XmlNode node)
        {
            if (node != null)
            {
                // Each child node becomes one master and is appended after any existing ones, so
                // the element should hold only StandardLIM children. A null node leaves the list
                // unchanged.
                foreach (XmlNode oNode in node.ChildNodes)
                {
                    StandardLineItemMaster oItem = new StandardLineItemMaster();
                    oItem.LoadSerialization(oNode);
                    this.Add(oItem);
                }
            }
        }     
    }
}
