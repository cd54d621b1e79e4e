/*
 * Holds one order line item, with its prices, dates, flags, compressed binary data and nested
 * collections, and converts it to and from an XML element named StandardLineItem. GetSerialization
 * writes the scalar values in a fixed order through CommonFunctions.WriteElement, then the
 * compressed blobs as base64 if asked, then each non-empty nested list, and recurses into child
 * lines through StandardLineItemList. LoadSerialization looks up the same element names among the
 * node's children, so element order does not matter on load, and an absent element leaves the
 * current value in place. StandardLineItemList wraps items in a LineItems element and, when
 * loading, builds one new item per child node, which closes the recursion for child lines.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Globalization;

namespace ZALDETIA.DealerIntegration.Framework
{
    /// <summary>
    /// Apart from the constructor, properties hold values with no validation or cross-field checks.
    /// The only derived values are the two read-only properties that decompress the stored byte
    /// arrays on each read.
    /// </summary>
    public class StandardLineItem
    {
        #region Private Member Variables
        /// <summary>
        /// Text an invariant-culture double produces for zero, e.g. 0.0.ToString(InvariantCulture)
        /// gives "0". It is handed to WriteElement beside each numeric value.
        /// </summary>
        private const String ZERO = "0";
        /// <summary>
        /// Text that bool.ToString() produces for false. It is handed to WriteElement beside each
        /// of the three flags.
        /// </summary>
        private const string FALSE = "False";

        /// <summary>
        /// Backing field for AdditionalFields. The public setter can replace it, including with
        /// null.
        /// </summary>
        private AdditionalFieldList m_lstAdditionalFields;
        /// <summary>
        /// Backing field for ChildLineItems. It can be replaced or nulled through the setter, which
        /// GetSerialization tolerates by its null check.
        /// </summary>
        private StandardLineItemList m_lstChildLineItems;

        /// <summary>
        /// Date texts handed to WriteElement with each date. The first entry is what
        /// default(DateTime) renders as with the yyyy-MM-dd format, so an unset date's text matches
        /// it.
        /// </summary>
        private List<string> m_lstMinDates;
        #endregion

        /// <summary>
        /// constructor
        /// </summary>
        public StandardLineItem()
        {
            // Every collection starts empty rather than null, because LoadSerialization calls into
            // these lists without null checks whenever a matching element is present.
            this.m_lstAdditionalFields = new AdditionalFieldList();
            this.LineItemExtraDataFields = new AdditionalFieldList();
            this.LineItemCustomFields = new AdditionalFieldList();
            this.InstallationCharges = new List<StandardInstallationCharge>();
            this.LineItemOptions = new List<LineItemOptionsDatum>();
            this.m_lstChildLineItems = new StandardLineItemList();

            // Each instance builds its own copy of the list, so changing one item's list does not
            // affect others.
            this.m_lstMinDates = new List<string>();
            this.m_lstMinDates.Add("0001-01-01");
            this.m_lstMinDates.Add("1753-01-01");
        } //constructor

        #region public properties
        /// <summary>
        /// Written with Guid.ToString() in its default hyphenated form and read back with new Guid,
        /// which throws FormatException on text it cannot parse instead of skipping it like the
        /// numeric fields.
        /// </summary>
        public Guid LineItemID
        {
            get;
            set;
        }
        public int LineNumber
        {
            get;
            set;
        }
        public int LineItemOrder
        {
            get;
            set;
        }
        public int SeqID
        {
            get;
            set;
        }
        public int ConfiguratorType
        {
            get;
            set;
        }
        public string Description
        {
            get;
            set;
        }
        public string IntegrationID
        {
            get;
            set;
        }
        public string Room
        {
            get;
            set;
        }
        public string ProductCode
        {
            get;
            set;
        }
        public bool Canceled
        {
            get;
            set;
        }
        public bool Deleted
        {
            get;
            set;
        }
        public bool SpecialOrderUnit
        {
            get;
            set;
        }
        /// <summary>
        /// Like DateShipped and ShipDate, this keeps only day precision in the XML. The time of day
        /// is dropped on write, and a loaded value is midnight, e.g. a value at 14:30 comes back as
        /// 00:00 of the same day.
        /// </summary>
        public DateTime DateInvoiced
        {
            get;
            set;
        }
        public DateTime DateShipped
        {
            get;
            set;
        }
        public DateTime ShipDate
        {
            get;
            set;
        }
        /// <summary>
        /// Parsed on load with NumberStyles.Float, like MarkupPct. The other doubles use
        /// NumberStyles.Currency.
        /// </summary>
        public double Quantity
        {
            get;
            set;
        }
        public double DealerPrice
        { 
            get;
            set;
        }
        public double DealerExtendedPrice
        {
            get;
            set;
        }
        public double DealerQuotePrice
        {
            get;
            set;
        }
        public double CustomerPrice
        {
            get;
            set;
        }
        public double CustomerExtendedPrice
        {
            get;
            set;
        }
        public double CustomerListPrice
        {
            get;
            set;
        }
        public double CustomerDiscountableAmount
        {
            get;
            set;
        }
        /// <summary>
        /// DealerCost
        /// </summary>
        public double ManufacturerPrice
        {
            get;
            set;
        }
        public double ManufacturerExtendedPrice
        {
            get;
            set;
        }
        public double ManufacturerCost
        {
            get;
            set;
        }
        public double ManufacturerExtendedCost
        {
            get;
            set;
        }
        public double ListPrice
        {
            get;
            set;
        }
        public double OriginalDealerPrice
        {
            get;
            set;
        }
        public double OriginalListPrice
        {
            get;
            set;
        }
        public double OriginalManufacturerPrice
        {
            get;
            set;
        }
        public double MarkupPct
        {
            get;
            set;
        }
        public double MarkupAmt
        {
            get;
            set;
        }
        public double DealerHandling
        {
            get;
            set;
        }
        public double DealerMisc
        {
            get;
            set;
        }
        public double FreightCharge
        {
            get;
            set;
        }
        public double Tax1
        {
            get;
            set;
        }
        public double Tax2
        {
            get;
            set;
        }
        public double Tax3
        {
            get;
            set;
        }
        public double Tax4
        {
            get;
            set;
        }
        public double ManufacturerFreight
        {
            get;
            set;
        }
        /// <summary>
        /// Compressed bytes as stored. SerializedDrawingPrimes unpacks them on every read, and
        /// GetSerialization writes them as base64 only when includeCompressedData is true.
        /// </summary>
        public Byte[] SerializedDrawingPrimesNative
        {
            set;
            get;
        }
        /// <summary>
        /// Compressed bytes behind ExtraDataXML, which decompresses them to a string on each read.
        /// They are serialized as base64 under the same condition as the drawing data.
        /// </summary>
        public Byte[] ExtraDataNative
        {
            set;
            get;
        }

        /// <summary>
        /// A null assigned here is skipped by GetSerialization. LoadSerialization, however, needs a
        /// list here whenever the AdditionalFields element exists in the input.
        /// </summary>
        public AdditionalFieldList AdditionalFields
        {
            get
            {
                return this.m_lstAdditionalFields;
            }
            set
            {
                this.m_lstAdditionalFields = value;
            }
        }
        /// <summary>
        /// Written with AdditionalFieldType.LineItemExtraDataFields and read back from a child
        /// element named LineItemExtraDataFields.
        /// </summary>
        public AdditionalFieldList LineItemExtraDataFields
        {
            set;
            get;
        }
        /// <summary>
        /// Written with AdditionalFieldType.CustomFields and read back from a child element named
        /// CustomFields, not from one named after this property.
        /// </summary>
        public AdditionalFieldList LineItemCustomFields
        {
            set;
            get;
        }
        
        /// <summary>
        /// The setter is private, so callers can add or remove charges but cannot swap the list.
        /// LoadListSerialization fills this same instance on load.
        /// </summary>
        public List<StandardInstallationCharge> InstallationCharges
        {
            get;
            private set;
        }
        /// <summary>
        /// Same arrangement as InstallationCharges: a fixed list instance that
        /// LoadListSerialization fills in place.
        /// </summary>
        public List<LineItemOptionsDatum> LineItemOptions
        {
            get;
            private set;
        }

        /// <summary>
        /// Nested line items of the same type. Both serialization methods recurse through this
        /// list, so a tree of any depth is written and read back level by level.
        /// </summary>
        public StandardLineItemList ChildLineItems
        {
            get
            {
                return this.m_lstChildLineItems;
            }
            set
            {
                this.m_lstChildLineItems = value;
            }
        }

        #region readonly Data properties
        /// <summary>
        /// Each get unpacks the stored bytes into a new MemoryStream. When there is no data, or it
        /// unpacks to nothing, the stream is empty. When data is written, the position is set back
        /// to its start.
        /// </summary>
        public Stream SerializedDrawingPrimes
        {
            get
            {
                // A new stream is built on each get and belongs to the caller. Write copies the
                // bytes into it, so disposing or changing the stream leaves
                // SerializedDrawingPrimesNative as it was.
                MemoryStream retVal = new MemoryStream();
                if (this.SerializedDrawingPrimesNative != null)
                {

                    byte[] byteTemp = CompressionLibrary.UnZipDataByte(this.SerializedDrawingPrimesNative);
                    if (byteTemp != null && byteTemp.Length != 0)
                    {
                        retVal.Write(byteTemp, 0, byteTemp.Length);
                        // Write leaves the position at the end. Without this reset, a reader would
                        // start there and see zero bytes.
                        retVal.Position = 0;
                    }
                }
                return retVal;
            }
        }
        public string ExtraDataXML
        {
            get
            {
                // Stays null when no compressed bytes are stored. Otherwise the result is whatever
                // UnZipData returns, decompressed again on every read.
                string retVal = null;
                if (this.ExtraDataNative != null)
                {
                    retVal = CompressionLibrary.UnZipData(this.ExtraDataNative);
                }
                return retVal;
            }
        }
        #endregion readonly Data properties
        #endregion public properties

        /// <summary>
        /// GetSerialization
        /// </summary>
        /// <param name="oWriter"></param>
        /// <param name="includeCompressedData"></param>
        public void GetSerialization(XmlWriter oWriter, bool includeCompressedData)
        {
            // Writes one StandardLineItem element into a writer the caller owns and has already
            // positioned. Scalar values come first in fixed order, then the optional base64 blobs,
            // then each non-empty nested list, with child lines nested inside this element.
            IFormatProvider formatProvider;
            // Stays false for every call below and is passed through unchanged. Its effect is
            // decided inside CommonFunctions.WriteElement.
            bool includeIfNumericZeroOnly = false;

            //Use same specific format as ADO stream
            formatProvider = System.Globalization.CultureInfo.InvariantCulture;

            oWriter.WriteStartElement("StandardLineItem");
            // The ID, the four integers and the four strings are passed without a default text,
            // unlike the flags, dates and doubles that follow.
            CommonFunctions.WriteElement(oWriter, "LineItemID", this.LineItemID.ToString(), includeIfNumericZeroOnly);
            CommonFunctions.WriteElement(oWriter, "LineNumber", this.LineNumber.ToString(), includeIfNumericZeroOnly);
            CommonFunctions.WriteElement(oWriter, "LineItemOrder", this.LineItemOrder.ToString(), includeIfNumericZeroOnly);
            CommonFunctions.WriteElement(oWriter, "SeqID", this.SeqID.ToString(), includeIfNumericZeroOnly);
            CommonFunctions.WriteElement(oWriter, "ConfiguratorType", this.ConfiguratorType.ToString(), includeIfNumericZeroOnly);
            CommonFunctions.WriteElement(oWriter, "Description", this.Description, includeIfNumericZeroOnly);
            CommonFunctions.WriteElement(oWriter, "IntegrationID", this.IntegrationID, includeIfNumericZeroOnly);
            CommonFunctions.WriteElement(oWriter, "Room", this.Room, includeIfNumericZeroOnly);
            CommonFunctions.WriteElement(oWriter, "ProductCode", this.ProductCode, includeIfNumericZeroOnly);
            // Each flag is sent as bool.ToString() output, "True" or "False", along with the FALSE
            // text. LoadSerialization parses that output back with Boolean.TryParse.
            CommonFunctions.WriteElement(oWriter, "Canceled", this.Canceled.ToString(), includeIfNumericZeroOnly, StandardLineItem.FALSE);
            CommonFunctions.WriteElement(oWriter, "Deleted", this.Deleted.ToString(), includeIfNumericZeroOnly, StandardLineItem.FALSE);
            CommonFunctions.WriteElement(oWriter, "SpecialOrderUnit", this.SpecialOrderUnit.ToString(), includeIfNumericZeroOnly, StandardLineItem.FALSE);
            // Dates use the fixed yyyy-MM-dd pattern, which LoadSerialization parses with the
            // exact same pattern. Any time of day is not written.
            CommonFunctions.WriteElement(oWriter, "DateInvoiced", this.DateInvoiced.ToString("yyyy-MM-dd", formatProvider), includeIfNumericZeroOnly, this.m_lstMinDates);
            CommonFunctions.WriteElement(oWriter, "DateShipped", this.DateShipped.ToString("yyyy-MM-dd", formatProvider), includeIfNumericZeroOnly, this.m_lstMinDates);
            CommonFunctions.WriteElement(oWriter, "ShipDate", this.ShipDate.ToString("yyyy-MM-dd", formatProvider), includeIfNumericZeroOnly, this.m_lstMinDates);
            // Invariant formatting keeps '.' as the decimal separator, e.g. 1234.5 is written as
            // "1234.5" even when the current culture uses a comma. This matches the invariant
            // parse in LoadSerialization.
            CommonFunctions.WriteElement(oWriter, "Quantity", this.Quantity.ToString(formatProvider), includeIfNumericZeroOnly, StandardLineItem.ZERO);
            CommonFunctions.WriteElement(oWriter, "DealerPrice", this.DealerPrice.ToString(formatProvider), includeIfNumericZeroOnly, StandardLineItem.ZERO);
            CommonFunctions.WriteElement(oWriter, "DealerExtendedPrice", this.DealerExtendedPrice.ToString(formatProvider), includeIfNumericZeroOnly, StandardLineItem.ZERO);
            CommonFunctions.WriteElement(oWriter, "DealerQuotePrice", this.DealerQuotePrice.ToString(formatProvider), includeIfNumericZeroOnly, StandardLineItem.ZERO);
            CommonFunctions.WriteElement(oWriter, "CustomerPrice", this.CustomerPrice.ToString(formatProvider), includeIfNumericZeroOnly, StandardLineItem.ZERO);
            CommonFunctions.WriteElement(oWriter, "CustomerExtendedPrice", this.CustomerExtendedPrice.ToString(formatProvider), includeIfNumericZeroOnly, StandardLineItem.ZERO);
            CommonFunctions.WriteElement(oWriter, "CustomerListPrice", this.CustomerListPrice.ToString(formatProvider), includeIfNumericZeroOnly, StandardLineItem.ZERO);
            CommonFunctions.WriteElement(oWriter, "CustomerDiscountableAmount", this.CustomerDiscountableAmount.ToString(formatProvider), includeIfNumericZeroOnly, StandardLineItem.ZERO);
            CommonFunctions.WriteElement(oWriter, "ManufacturerPrice", this.ManufacturerPrice.ToString(formatProvider), includeIfNumericZeroOnly, StandardLineItem.ZERO);
            CommonFunctions.WriteElement(oWriter, "ManufacturerExtendedPrice", this.ManufacturerExtendedPrice.ToString(formatProvider), includeIfNumericZeroOnly, StandardLineItem.ZERO);
            CommonFunctions.WriteElement(oWriter, "ManufacturerCost", this.ManufacturerCost.ToString(formatProvider), includeIfNumericZeroOnly, StandardLineItem.ZERO);
            CommonFunctions.WriteElement(oWriter, "ManufacturerExtendedCost", this.ManufacturerExtendedCost.ToString(formatProvider), includeIfNumericZeroOnly, StandardLineItem.ZERO);
            CommonFunctions.WriteElement(oWriter, "ListPrice", this.ListPrice.ToString(formatProvider), includeIfNumericZeroOnly, StandardLineItem.ZERO);
            CommonFunctions.WriteElement(oWriter, "OriginalDealerPrice", this.OriginalDealerPrice.ToString(formatProvider), includeIfNumericZeroOnly, StandardLineItem.ZERO);
            CommonFunctions.WriteElement(oWriter, "OriginalListPrice", this.OriginalListPrice.ToString(formatProvider), includeIfNumericZeroOnly, StandardLineItem.ZERO);
            CommonFunctions.WriteElement(oWriter, "OriginalManufacturerPrice", this.OriginalManufacturerPrice.ToString(formatProvider), includeIfNumericZeroOnly, StandardLineItem.ZERO);
            CommonFunctions.WriteElement(oWriter, "MarkupPct", this.MarkupPct.ToString(formatProvider), includeIfNumericZeroOnly, StandardLineItem.ZERO);
            CommonFunctions.WriteElement(oWriter, "MarkupAmt", this.MarkupAmt.ToString(formatProvider), includeIfNumericZeroOnly, StandardLineItem.ZERO);
            CommonFunctions.WriteElement(oWriter, "DealerHandling", this.DealerHandling.ToString(formatProvider), includeIfNumericZeroOnly, StandardLineItem.ZERO);
            CommonFunctions.WriteElement(oWriter, "DealerMisc", this.DealerMisc.ToString(formatProvider), includeIfNumericZeroOnly, StandardLineItem.ZERO);
            CommonFunctions.WriteElement(oWriter, "FreightCharge", this.FreightCharge.ToString(formatProvider), includeIfNumericZeroOnly, StandardLineItem.ZERO);
            CommonFunctions.WriteElement(oWriter, "Tax1", this.Tax1.ToString(formatProvider), includeIfNumericZeroOnly, StandardLineItem.ZERO);
            CommonFunctions.WriteElement(oWriter, "Tax2", this.Tax2.ToString(formatProvider), includeIfNumericZeroOnly, StandardLineItem.ZERO);
            CommonFunctions.WriteElement(oWriter, "Tax3", this.Tax3.ToString(formatProvider), includeIfNumericZeroOnly, StandardLineItem.ZERO);
            CommonFunctions.WriteElement(oWriter, "Tax4", this.Tax4.ToString(formatProvider), includeIfNumericZeroOnly , StandardLineItem.ZERO);
            CommonFunctions.WriteElement(oWriter, "ManufacturerFreight", this.ManufacturerFreight.ToString(formatProvider), includeIfNumericZeroOnly, StandardLineItem.ZERO);
            // intentional duplicate!
            CommonFunctions.WriteElement(oWriter, "DealerExtendedPrice", this.DealerExtendedPrice.ToString(formatProvider), includeIfNumericZeroOnly, StandardLineItem.ZERO);

            // When this is false both blobs are left out. A later load of that XML then keeps
            // whatever the target object already holds in the two byte-array properties.
            if (includeCompressedData == true)
            {
                // send the compressed data primes if there is data
                if (this.SerializedDrawingPrimesNative != null)
                {
                    oWriter.WriteStartElement("SerializedDrawingPrimesNative");
                    // The whole array is encoded. An empty array gives an empty element, which
                    // LoadSerialization skips because of its IsNullOrEmpty check, so the property
                    // stays null on a fresh object.
                    oWriter.WriteBase64(this.SerializedDrawingPrimesNative, 0, this.SerializedDrawingPrimesNative.Length);
                    oWriter.WriteEndElement();
                }
                if (this.ExtraDataNative != null)
                {
                    oWriter.WriteStartElement("ExtraDataNative");
                    oWriter.WriteBase64(this.ExtraDataNative, 0, this.ExtraDataNative.Length);
                    oWriter.WriteEndElement();
                }
            }

            // Each nested list is written only when it is non-null and non-empty. An empty list
            // therefore produces no element, and a load leaves the target's list untouched.
            if (this.AdditionalFields != null && this.AdditionalFields.Count > 0)
            {
                this.AdditionalFields.GetSerialization(oWriter, AdditionalFieldType.AdditionalFields);
            }
            if (this.LineItemExtraDataFields != null && this.LineItemExtraDataFields.Count > 0)
            {
                this.LineItemExtraDataFields.GetSerialization(oWriter, AdditionalFieldType.LineItemExtraDataFields);
            }
            if (this.LineItemCustomFields != null && this.LineItemCustomFields.Count > 0)
            {
                this.LineItemCustomFields.GetSerialization(oWriter, AdditionalFieldType.CustomFields);
            }
            if (this.InstallationCharges != null && this.InstallationCharges.Count > 0)
            {
                StandardInstallationCharge.GetSerialization(oWriter, this.InstallationCharges);
            }
            if (this.LineItemOptions != null && this.LineItemOptions.Count > 0)
            {
                LineItemOptionsDatum.GetSerialization(oWriter, this.LineItemOptions);
            }
            if (this.ChildLineItems != null && this.ChildLineItems.Count > 0)
            {
                // Child lines are written with the same includeCompressedData value this call
                // received.
                this.ChildLineItems.GetSerialization(oWriter, includeCompressedData);
            }

            // Closes the StandardLineItem element. It must pair with the start element written
            // above, since child lines are nested between them.
            oWriter.WriteEndElement();
        } //GetSerialization

        /// <summary>
        /// Parses the whole text and treats its root element as the line item element. Malformed
        /// XML throws XmlException from LoadXml before any property changes.
        /// </summary>
        public void LoadSerialization(string serialization)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, LoadXml does not fetch external resources, such as DTDs or
            // entities, that the text refers to.
            doc.XmlResolver = null;
            doc.LoadXml(serialization);
            LoadSerialization(doc.DocumentElement);
        } //LoadSerialization

        /// <summary>
        /// Looks up each value by a bare element name, which SelectSingleNode treats as a search of
        /// direct children that uses the first match. A property whose element is absent keeps its
        /// current value, so loading into a used object merges rather than resets.
        /// </summary>
        public void LoadSerialization(XmlNode node)
        {
            XmlNode oTemp;
            int tmpInt;
            double tmpDouble;
            bool tmpBool;
            IFormatProvider formatProvider = System.Globalization.CultureInfo.InvariantCulture;

            // new Guid throws on malformed text, so a bad ID stops the whole load at this point.
            // Later properties keep their earlier values.
            if ((oTemp = node.SelectSingleNode("LineItemID")) != null)
            {
                this.LineItemID = new Guid(oTemp.InnerText);
            }
            if ((oTemp = node.SelectSingleNode("LineNumber")) != null)
            {
                // A failed TryParse leaves the property as it was, e.g. the text "12a" keeps the
                // previous LineNumber and raises no error.
                if (Int32.TryParse(oTemp.InnerText, out tmpInt) == true)
                {
                    this.LineNumber = tmpInt;
                }
            }
            if ((oTemp = node.SelectSingleNode("LineItemOrder")) != null)
            {
                if (Int32.TryParse(oTemp.InnerText, out tmpInt) == true)
                {
                    this.LineItemOrder = tmpInt;
                }
            }
            if ((oTemp = node.SelectSingleNode("SeqID")) != null)
            {
                if (Int32.TryParse(oTemp.InnerText, out tmpInt) == true)
                {
                    this.SeqID = tmpInt;
                }
            }
            if ((oTemp = node.SelectSingleNode("ConfiguratorType")) != null)
            {
                if (Int32.TryParse(oTemp.InnerText, out tmpInt) == true)
                {
                    this.ConfiguratorType = tmpInt;
                }
            }
            // Strings take InnerText as is, so an empty element sets an empty string, not null.
            if ((oTemp = node.SelectSingleNode("Description")) != null)
            {
                this.Description = oTemp.InnerText;
            }
            if ((oTemp = node.SelectSingleNode("IntegrationID")) != null)
            {
                this.IntegrationID = oTemp.InnerText;
            }
            if ((oTemp = node.SelectSingleNode("Room")) != null)
            {
                this.Room = oTemp.InnerText;
            }
            if ((oTemp = node.SelectSingleNode("ProductCode")) != null)
            {
                this.ProductCode = oTemp.InnerText;
            }
            if ((oTemp = node.SelectSingleNode("Canceled")) != null)
            {
                // Boolean.TryParse accepts "True" or "false" in any letter case and ignores
                // surrounding whitespace. Other text such as "1" fails and keeps the old value.
                if (Boolean.TryParse(oTemp.InnerText, out tmpBool) == true)
                {
                    this.Canceled = tmpBool;
                }
            }
            if ((oTemp = node.SelectSingleNode("Deleted")) != null)
            {
                if (Boolean.TryParse(oTemp.InnerText, out tmpBool) == true)
                {
                    this.Deleted = tmpBool;
                }
            }
            if ((oTemp = node.SelectSingleNode("SpecialOrderUnit")) != null)
            {
                if (Boolean.TryParse(oTemp.InnerText, out tmpBool) == true)
                {
                    this.SpecialOrderUnit = tmpBool;
                }
            }
            if ((oTemp = node.SelectSingleNode("DateInvoiced")) != null)
            {
                // ParseExact throws FormatException on anything other than an exact yyyy-MM-dd
                // text, so unlike the numeric fields a bad date ends the load. "0001-01-01" parses
                // to DateTime.MinValue.
                this.DateInvoiced = DateTime.ParseExact(oTemp.InnerText, "yyyy-MM-dd", formatProvider);
            }
            if ((oTemp = node.SelectSingleNode("DateShipped")) != null)
            {
                this.DateShipped = DateTime.ParseExact(oTemp.InnerText, "yyyy-MM-dd", formatProvider);
            }
            if ((oTemp = node.SelectSingleNode("ShipDate")) != null)
            {
                this.ShipDate = DateTime.ParseExact(oTemp.InnerText, "yyyy-MM-dd", formatProvider);
            }
            if ((oTemp = node.SelectSingleNode("Quantity")) != null)
            {
                // NumberStyles.Float accepts a sign, a decimal point and an exponent such as
                // "1.5E+3", but not thousands separators.
                if (Double.TryParse(oTemp.InnerText, NumberStyles.Float, formatProvider, out tmpDouble) == true)
                {
                    this.Quantity = tmpDouble;
                }
            }
            if ((oTemp = node.SelectSingleNode("DealerPrice")) != null)
            {
                // NumberStyles.Currency accepts thousands separators, parentheses for negatives
                // and the invariant currency symbol, but not an exponent. Text such as "1E-05"
                // fails to parse and leaves the value unchanged.
                if (Double.TryParse(oTemp.InnerText, NumberStyles.Currency, formatProvider, out tmpDouble) == true)
                {
                    this.DealerPrice = tmpDouble;
                }
            }
            if ((oTemp = node.SelectSingleNode("DealerExtendedPrice")) != null)
            {
                if (Double.TryParse(oTemp.InnerText, NumberStyles.Currency, formatProvider, out tmpDouble) == true)
                {
                    this.DealerExtendedPrice = tmpDouble;
                }
            }
            if ((oTemp = node.SelectSingleNode("DealerQuotePrice")) != null)
            {
                if (Double.TryParse(oTemp.InnerText, NumberStyles.Currency, formatProvider, out tmpDouble) == true)
                {
                    this.DealerQuotePrice = tmpDouble;
                }
            }
            if ((oTemp = node.SelectSingleNode("CustomerPrice")) != null)
            {
                if (Double.TryParse(oTemp.InnerText, NumberStyles.Currency, formatProvider, out tmpDouble) == true)
                {
                    this.CustomerPrice = tmpDouble;
                }
            }
            if ((oTemp = node.SelectSingleNode("CustomerExtendedPrice")) != null)
            {
                if (Double.TryParse(oTemp.InnerText, NumberStyles.Currency, formatProvider, out tmpDouble) == true)
                {
                    this.CustomerExtendedPrice = tmpDouble;
                }
            }
            if ((oTemp = node.SelectSingleNode("CustomerListPrice")) != null)
            {
                if (Double.TryParse(oTemp.InnerText, NumberStyles.Currency, formatProvider, out tmpDouble) == true)
                {
                    this.CustomerListPrice = tmpDouble;
                }
            }
            if ((oTemp = node.SelectSingleNode("CustomerDiscountableAmount")) != null)
            {
                if (Double.TryParse(oTemp.InnerText, NumberStyles.Currency, formatProvider, out tmpDouble) == true)
                {
                    this.CustomerDiscountableAmount = tmpDouble;
                }
            }
            if ((oTemp = node.SelectSingleNode("ManufacturerPrice")) != null)
            {
                if (Double.TryParse(oTemp.InnerText, NumberStyles.Currency, formatProvider, out tmpDouble) == true)
                {
                    this.ManufacturerPrice = tmpDouble;
                }
            }
            if ((oTemp = node.SelectSingleNode("ManufacturerExtendedPrice")) != null)
            {
                if (Double.TryParse(oTemp.InnerText, NumberStyles.Currency, formatProvider, out tmpDouble) == true)
                {
                    this.ManufacturerExtendedPrice = tmpDouble;
                }
            }
            if ((oTemp = node.SelectSingleNode("ManufacturerCost")) != null)
            {
                if (Double.TryParse(oTemp.InnerText, NumberStyles.Currency, formatProvider, out tmpDouble) == true)
                {
                    this.ManufacturerCost = tmpDouble;
                }
            }
            if ((oTemp = node.SelectSingleNode("ManufacturerExtendedCost")) != null)
            {
                if (Double.TryParse(oTemp.InnerText, NumberStyles.Currency, formatProvider, out tmpDouble) == true)
                {
                    this.ManufacturerExtendedCost = tmpDouble;
                }
            }
            if ((oTemp = node.SelectSingleNode("ListPrice")) != null)
            {
                if (Double.TryParse(oTemp.InnerText, NumberStyles.Currency, formatProvider, out tmpDouble) == true)
                {
                    this.ListPrice = tmpDouble;
                }
            }
            if ((oTemp = node.SelectSingleNode("OriginalDealerPrice")) != null)
            {
                if (Double.TryParse(oTemp.InnerText, NumberStyles.Currency, formatProvider, out tmpDouble) == true)
                {
                    this.OriginalDealerPrice = tmpDouble;
                }
            }
            if ((oTemp = node.SelectSingleNode("OriginalListPrice")) != null)
            {
                if (Double.TryParse(oTemp.InnerText, NumberStyles.Currency, formatProvider, out tmpDouble) == true)
                {
                    this.OriginalListPrice = tmpDouble;
                }
            }
            if ((oTemp = node.SelectSingleNode("OriginalManufacturerPrice")) != null)
            {
                if (Double.TryParse(oTemp.InnerText, NumberStyles.Currency, formatProvider, out tmpDouble) == true)
                {
                    this.OriginalManufacturerPrice = tmpDouble;
                }
            }
            if ((oTemp = node.SelectSingleNode("MarkupPct")) != null)
            {
                // Uses Float like Quantity, so unlike the Currency fields it accepts an exponent.
                if (Double.TryParse(oTemp.InnerText, NumberStyles.Float, formatProvider, out tmpDouble) == true)
                {
                    this.MarkupPct = tmpDouble;
                }
            }
            if ((oTemp = node.SelectSingleNode("MarkupAmt")) != null)
            {
                if (Double.TryParse(oTemp.InnerText, NumberStyles.Currency, formatProvider, out tmpDouble) == true)
                {
                    this.MarkupAmt = tmpDouble;
                }
            }
            if ((oTemp = node.SelectSingleNode("DealerHandling")) != null)
            {
                if (Double.TryParse(oTemp.InnerText, NumberStyles.Currency, formatProvider, out tmpDouble) == true)
                {
                    this.DealerHandling = tmpDouble;
                }
            }
            if ((oTemp = node.SelectSingleNode("DealerMisc")) != null)
            {
                if (Double.TryParse(oTemp.InnerText, NumberStyles.Currency, formatProvider, out tmpDouble) == true)
                {
                    this.DealerMisc = tmpDouble;
                }
            }
            if ((oTemp = node.SelectSingleNode("FreightCharge")) != null)
            {
                if (Double.TryParse(oTemp.InnerText, NumberStyles.Currency, formatProvider, out tmpDouble) == true)
                {
                    this.FreightCharge = tmpDouble;
                }
            }
            if ((oTemp = node.SelectSingleNode("Tax1")) != null)
            {
                if (Double.TryParse(oTemp.InnerText, NumberStyles.Currency, formatProvider, out tmpDouble) == true)
                {
                    this.Tax1 = tmpDouble;
                }
            }
            if ((oTemp = node.SelectSingleNode("Tax2")) != null)
            {
                if (Double.TryParse(oTemp.InnerText, NumberStyles.Currency, formatProvider, out tmpDouble) == true)
                {
                    this.Tax2 = tmpDouble;
                }
            }
            if ((oTemp = node.SelectSingleNode("Tax3")) != null)
            {
                if (Double.TryParse(oTemp.InnerText, NumberStyles.Currency, formatProvider, out tmpDouble) == true)
                {
                    this.Tax3 = tmpDouble;
                }
            }
            if ((oTemp = node.SelectSingleNode("Tax4")) != null)
            {
                if (Double.TryParse(oTemp.InnerText, NumberStyles.Currency, formatProvider, out tmpDouble) == true)
                {
                    this.Tax4 = tmpDouble;
                }
            }
            if ((oTemp = node.SelectSingleNode("ManufacturerFreight")) != null)
            {
                if (Double.TryParse(oTemp.InnerText, NumberStyles.Currency, formatProvider, out tmpDouble) == true)
                {
                    this.ManufacturerFreight = tmpDouble;
                }
            }
            // SelectSingleNode returns the first DealerExtendedPrice child. That is the node
            // already read above, so this assigns the same value again.
            if ((oTemp = node.SelectSingleNode("DealerExtendedPrice")) != null)
            {
                if (Double.TryParse(oTemp.InnerText, NumberStyles.Currency, formatProvider, out tmpDouble) == true)
                {
                    this.DealerExtendedPrice = tmpDouble;
                }
            }
            // Empty text is skipped and leaves the property unchanged. Non-empty text that is not
            // valid base64 throws FormatException from Convert.FromBase64String.
            if ((oTemp = node.SelectSingleNode("SerializedDrawingPrimesNative")) != null)
            {
                string sTemp = oTemp.InnerText;
                if (!String.IsNullOrEmpty(sTemp))
                {
                    this.SerializedDrawingPrimesNative = Convert.FromBase64String(sTemp);
                }

            }
            if ((oTemp = node.SelectSingleNode("ExtraDataNative")) != null)
            {
                if (!String.IsNullOrEmpty(oTemp.InnerText))
                {
                    this.ExtraDataNative = Convert.FromBase64String(oTemp.InnerText);
                }
            }
            // The nested lists below are loaded into the instances this object already holds, not
            // into new lists.
            if ((oTemp = node.SelectSingleNode("AdditionalFields")) != null)
            {
                this.AdditionalFields.LoadSerialization(oTemp);
            }
            // The CustomFields element feeds LineItemCustomFields, mirroring the
            // AdditionalFieldType.CustomFields used when writing.
            if ((oTemp = node.SelectSingleNode("CustomFields")) != null)
            {
                this.LineItemCustomFields.LoadSerialization(oTemp);
            }
            if ((oTemp = node.SelectSingleNode("LineItemExtraDataFields")) != null)
            {
                this.LineItemExtraDataFields.LoadSerialization(oTemp);
            }
            // LineItems is the wrapper that StandardLineItemList.GetSerialization writes. Its
            // LoadSerialization appends new items after any child lines already present.
            if ((oTemp = node.SelectSingleNode("LineItems")) != null)
            {
                this.ChildLineItems.LoadSerialization(oTemp);
            }
            if ((oTemp = node.SelectSingleNode("InstallationCharges")) != null)
            {
                StandardInstallationCharge.LoadListSerialization(oTemp, this.InstallationCharges);
            }
            if ((oTemp = node.SelectSingleNode("LineItemOptions")) != null)
            {
                LineItemOptionsDatum.LoadListSerialization(oTemp, this.LineItemOptions);
            }

        } //LoadSerialization
    }

    /// <summary>
    /// A list of line items with XML read and write helpers. StandardLineItem uses it for its child
    /// lines, and it can also serve as a top-level collection.
    /// </summary>
    public class StandardLineItemList : List<StandardLineItem>
    {
        /// <summary>
        /// Always writes the LineItems wrapper, even for an empty list. StandardLineItem only calls
        /// this when it has child lines, but other callers get an empty element.
        /// </summary>
        public void GetSerialization(XmlWriter oWriter, bool includeCompressedData)
        {
            oWriter.WriteStartElement("LineItems");

            foreach (StandardLineItem li in this)
            {
                li.GetSerialization(oWriter, includeCompressedData);
            }

            oWriter.WriteEndElement();
        } //GetSerialization

        /// <summary>
        /// Parses the full text and reads the root element's children as items. Malformed XML
        /// throws XmlException from LoadXml.
        /// </summary>
        public void LoadSerialization(string serialization)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(serialization);
            LoadSerialization(doc.DocumentElement);
        } //LoadSerialization
        /// <summary>
        /// A null node adds nothing. Otherwise every child node, whatever its name, becomes one new
        /// item appended after the existing entries, so loading the same XML twice doubles the
        /// list.
        /// </summary>
        public void LoadSerialization(XmlNode node)
        {
            if (node != null)
            {
                foreach (XmlNode oTemp in node.ChildNodes)
                {
                    // Each child gets a fresh item, because LoadSerialization keeps prior values
                    // for absent elements and a reused item would carry data over from the
                    // previous child.
                    StandardLineItem li = new StandardLineItem();
                    li.LoadSerialization(oTemp);
                    this.Add(li);
                }
            }
        } //LoadSerialization
    }
}
