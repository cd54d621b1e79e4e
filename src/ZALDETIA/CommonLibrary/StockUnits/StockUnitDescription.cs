/*
 * Holds stock-unit (SKU) data. StockUnitDescription is a short SKU record that converts to and
 * from XML: GetSerialization calls WriteSerialization, which writes attributes, and
 * LoadSerialization reads them back. It also converts to and from a versioned binary form through
 * the AWTSBinarySerialization overrides. StockUnit is the full record and keeps its configuration
 * text zip-compressed. StockUnitPriceList selects prices by child client or by end date.
 * StockUnitPriceModAction adjusts a value by setting it, adding to it or multiplying it.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Collections.Generic;
using ZALDETIA.ParadigmPlus.WebCommon;

namespace ZALDETIA.CommonLibrary.StockUnits
{
    public class StockUnitDescription : AWTSBinarySerialization
    {
        /// <summary>
        /// Written first by GetBinarySerialization and compared first by LoadBinarySerialization,
        /// which throws when the values differ. Change this value together with the field list in
        /// those two methods so a mismatched reader fails instead of misreading.
        /// </summary>
        private const short m_iBinarySerializeVersion = 1;

        public int SKUID { get; set; }
        public string SKUNumber { get; set; }
        public string OverrideDescription { get; set; }
        public int Version { get; set; }
        public int BrandID { get; set; }
        public int LineNumber { get; set; }
        public string BrandName { get; set; }
        public string IntegrationID { get; set; }

        /// <summary>
        /// These defaults match the fallbacks LoadSerialization uses for missing attributes: 0,
        /// empty strings, -1 for BrandID and LineNumber, and a null OverrideDescription.
        /// </summary>
        public StockUnitDescription()
        {
            SKUID = 0;
            SKUNumber = String.Empty;
            Version = 0;
            OverrideDescription = null;
            BrandID = -1;
            LineNumber = -1;
            BrandName = string.Empty;
            IntegrationID = string.Empty;
        }

        /// <summary>
        /// Chains to this() first, so every field other than the two given ones keeps its default.
        /// </summary>
        public StockUnitDescription(int SKUID, string SKUNumber)
            : this()
        {
            this.SKUID = SKUID;
            this.SKUNumber = SKUNumber;
        }

        /// <summary>
        /// Wraps WriteSerialization with a root element named "StockUnit". The writer is flushed
        /// and closed before sb is read, so no buffered output is left out of the returned string.
        /// </summary>
        public virtual string GetSerialization()
        {
            StringBuilder sb = new StringBuilder();
            XmlWriter writer = XmlWriter.Create(sb, XmlSettingHelper.GetSettings());
            WriteSerialization("StockUnit", writer);
            writer.Flush();
            writer.Close();

            return sb.ToString();
        }

        /// <summary>
        /// Writes one element with every field as an attribute. Callers can pass their own element
        /// name to nest this record inside a larger document. The attribute names must stay
        /// identical to the ones LoadSerialization looks up.
        /// </summary>
        public virtual void WriteSerialization(string ElementName, XmlWriter myXmlTextWriter)
        {
            myXmlTextWriter.WriteStartElement(ElementName);
            XmlUtilities.WriteNodeValueAttr(myXmlTextWriter, "SKUID", SKUID, false);
            XmlUtilities.WriteNodeValueAttr(myXmlTextWriter, "Version", Version, false);
            XmlUtilities.WriteNodeValueAttr(myXmlTextWriter, "SKUNumber", SKUNumber, false);
            XmlUtilities.WriteNodeValueAttr(myXmlTextWriter, "OverrideDescription", OverrideDescription, true);
            XmlUtilities.WriteNodeValueAttr(myXmlTextWriter, "BrandID", BrandID, false);
            XmlUtilities.WriteNodeValueAttr(myXmlTextWriter, "LineNumber", LineNumber, false);
            XmlUtilities.WriteNodeValueAttr(myXmlTextWriter, "BrandName", BrandName, true);
            XmlUtilities.WriteNodeValueAttr(myXmlTextWriter, "IntegrationID", IntegrationID, false);

            myXmlTextWriter.WriteEndElement();
        }

        /// <summary>
        /// Each attribute missing from rootNode falls back to the same default the parameterless
        /// constructor sets. SKUID and Version go through Convert.ToInt32.
        /// </summary>
        public virtual void LoadSerialization(XmlNode rootNode)
        {
            SKUID = Convert.ToInt32(XmlUtilities.GetValueAttrValue(rootNode, "SKUID", 0));
            Version = Convert.ToInt32(XmlUtilities.GetValueAttrValue(rootNode, "Version", 0));
            SKUNumber = XmlUtilities.GetValueAttrValue(rootNode, "SKUNumber", string.Empty);
            OverrideDescription = XmlUtilities.GetValueAttrValue(rootNode, "OverrideDescription", (string)null);
            BrandID = XmlUtilities.GetValueAttrValue(rootNode, "BrandID", -1);
            LineNumber = XmlUtilities.GetValueAttrValue(rootNode, "LineNumber", -1);
            BrandName = XmlUtilities.GetValueAttrValue(rootNode, "BrandName", string.Empty);
            IntegrationID = XmlUtilities.GetValueAttrValue(rootNode, "IntegrationID", string.Empty);
        }

        /// <summary>
        /// Writes the format version, then the fields in a fixed order. LoadBinarySerialization
        /// reads them in exactly this order, so adding, removing or reordering a field must be done
        /// in both methods.
        /// </summary>
        protected override byte[] GetBinarySerialization(SerializationWriter writer, bool CalledFromParent)
        {
            writer.WriteOptimized(m_iBinarySerializeVersion);
            writer.Write(SKUID);
            writer.Write(Version);
            writer.Write(SKUNumber);
            writer.Write(OverrideDescription);
            writer.Write(BrandID);
            writer.Write(LineNumber);
            writer.Write(BrandName);
            writer.Write(IntegrationID);
            return SerializationWriter.ReturnData(writer, CalledFromParent);
        }

        protected override void LoadBinarySerialization(SerializationReader reader, bool CalledFromParent)
        {
            // The version is checked before any field is read, so data written with a different
            // version throws instead of being read into the wrong fields.
            if (reader.ReadOptimizedInt16() != m_iBinarySerializeVersion)
                throw new Exception("Version mismatch - verify that client & server have same DLL versions");
            SKUID = reader.ReadInt32();
            Version = reader.ReadInt32();
            SKUNumber = reader.ReadString();
            // Strings go through SerializationWriter/Reader's string overrides, which carry a
            // null flag, so a null OverrideDescription round-trips here as it does through XML.
            OverrideDescription = reader.ReadString();
            BrandID = reader.ReadInt32();
            LineNumber = reader.ReadInt32();
            BrandName = reader.ReadString();
            IntegrationID = reader.ReadString();
            // The reader is closed only when this object was loaded on its own. When a parent
            // object is loading it, the reader stays open so the parent can keep reading from it.
            if (!CalledFromParent)
                reader.Close();
        }
        /// <summary>
        /// A null SKUNumber gives "" rather than null.
        /// </summary>
        public override string ToString()
        {
            if (this.SKUNumber == null)
            {
                return "";
            }
            else
            {
                return this.SKUNumber;
            }
        }
    }

    public class StockUnitDescriptionList : List<StockUnitDescription>
    {
        public StockUnitDescriptionList()
            : base()
        {
        }

        public StockUnitDescriptionList(int capacity)
            : base(capacity)
        {
        }

        public StockUnitDescriptionList(IEnumerable<StockUnitDescription> collection)
            : base(collection)
        {
        }
        /// <summary>
        /// Scans in list order and returns the first entry with a matching LineNumber, or null if
        /// none matches. Since -1 is the default LineNumber, passing -1 finds the first description
        /// whose line number was never set.
        /// </summary>
        public StockUnitDescription GetByLineNumber(int LineNumber)
        {
            StockUnitDescription objSUD;
            foreach (StockUnitDescription xobjSUD in this)
            {
                objSUD = xobjSUD;
                if (objSUD.LineNumber == LineNumber)
                    return objSUD;
            }
            return null; // not found
        }
    }

    public class StockUnit
    {
        #region Constants - maximum string lengths

        /// <summary>
        /// Declared only as a limit; nothing in this class checks it.
        /// </summary>
        public const int DESCRIPTION_MAX_LENGTH = 512;

        #endregion

        public int SKUID { get; set; }
        public Guid MigrationID { get; set; }
        public string SKUNumber { get; set; }
        public Guid ClientID { get; set; }
        public int StockUnitLevel { get; set; }
        public int ConfiguratorType { get; set; }
        public int BrandID { get; set; }
        public string Token { get; set; }
        public string OriginalDescription { get; set; }
        public string OverrideDescription { get; set; }
        public byte[] UnitConfigurationComp { get; set; }
        /// <summary>
        /// The text is stored only as compressed bytes in UnitConfigurationComp, and the getter
        /// unzips them on every read. The getter returns "" when no bytes are held. The setter
        /// ignores null, empty and whitespace-only values, so assigning "" leaves the previous
        /// configuration in place.
        /// </summary>
        public string UnitConfiguration
        {
            get
            {
                var strXML = "";
                var bb = UnitConfigurationComp;
                if (bb != null)
                {
                    strXML = Zip.UnZipData(bb);
                }
                return strXML;
            }
            set
            {
                if ((value != null) && (value.Trim().Length > 0))
                {
                    UnitConfigurationComp = Zip.ZipData(value);
                }
            }
        }
        public string UnitConfigHashCode { get; set; }
        public int UnitConfigHashCodeCheckDigit { get; set; }
        public string Notes { get; set; }
        public string ReferenceDrawing { get; set; }
        public DateTime LastModified { get; set; }
        public DateTime EffectiveFrom { get; set; }
        public DateTime EffectiveTo { get; set; }
        public int LineNumber { get; set; }
        public int Version { get; set; }
        public StockUnitStatuses Status { get; set; }
        public string IntegrationID { get; set; }
        public Boolean HideInSKUManagement { get; set; }
        public Boolean HideInSKUConfigurator { get; set; }

        /// <summary>
        /// Only Status and the two Hide flags are set. Other fields keep their type defaults, such
        /// as Guid.Empty, DateTime.MinValue and null.
        /// </summary>
        public StockUnit()
        {
            Status = StockUnitStatuses.Active;
            HideInSKUManagement = false;
            HideInSKUConfigurator = false;
        }

        /// <summary>
        /// Makes a shallow copy: UnitConfigurationComp is the same array in both objects, so
        /// changing its bytes in place affects the original too. The return type is object, so
        /// callers must cast it.
        /// </summary>
        public object Clone()
        {
            return new StockUnit
            {
                SKUID = this.SKUID,
                MigrationID = this.MigrationID,
                SKUNumber = this.SKUNumber,
                ClientID = this.ClientID,
                StockUnitLevel = this.StockUnitLevel,
                ConfiguratorType = this.ConfiguratorType,
                BrandID = this.BrandID,
                Token = this.Token,
                OriginalDescription = this.OriginalDescription,
                OverrideDescription = this.OverrideDescription,
                UnitConfigurationComp = this.UnitConfigurationComp,
                UnitConfigHashCode = this.UnitConfigHashCode,
                UnitConfigHashCodeCheckDigit = this.UnitConfigHashCodeCheckDigit,
                Notes = this.Notes,
                ReferenceDrawing = this.ReferenceDrawing,
                LastModified = this.LastModified,
                EffectiveFrom = this.EffectiveFrom,
                EffectiveTo = this.EffectiveTo,
                LineNumber = this.LineNumber,
                Version = this.Version,
                Status = this.Status,
                IntegrationID = this.IntegrationID,
                HideInSKUManagement = this.HideInSKUManagement,
                HideInSKUConfigurator = this.HideInSKUConfigurator
            };
        }

        /// <summary>
        /// Unlike StockUnitDescription.ToString, this returns SKUNumber as is, including null.
        /// </summary>
        public override string ToString()
        {
            return this.SKUNumber;
        }
    }

    public class StockUnitPrice
    {
        public int ID { get; set; }
        public int SKUID { get; set; }
        public Guid ChildClientID { get; set; }
        public DateTime EffectiveFrom { get; set; }
        public DateTime EffectiveTo { get; set; }
        public float OverrideDealerPrice { get; set; }
        public bool Dirty { get; set; }
        /// <summary>
        /// Only a negative price means there is no override, so 0 counts as an override. For
        /// example, -1 gives false and 0 gives true. A newly constructed instance holds 0 and
        /// therefore reports an override.
        /// </summary>
        public bool HasOverrideDealerPrice
        {
            get
            {
                return this.OverrideDealerPrice >= 0;
            }
        }
        public StockUnitPriceModActionList PriceModActions { get; set; }

        /// <summary>
        /// ID starts at -1 and PriceModActions starts as an empty list, so callers can add actions
        /// without a null check.
        /// </summary>
        public StockUnitPrice()
        {
            ID = -1;
            PriceModActions = new StockUnitPriceModActionList();
        }
    }
    public class StockUnitPriceList : List<StockUnitPrice>
    {
        public StockUnitPriceList()
            : base()
        {
        }

        public StockUnitPriceList(int capacity)
            : base(capacity)
        {
        }

        public StockUnitPriceList(IEnumerable<StockUnitPrice> collection)
            : base(collection)
        {
        }

        /// <summary>
        /// Returns a new list holding references to the same price objects, matched on exact
        /// ChildClientID. Passing Guid.Empty returns the prices that have no child client. Capacity
        /// is preset to Count so the list never grows while filling.
        /// </summary>
        public StockUnitPriceList GetByChildClient(Guid ChildClientID)
        {
            StockUnitPriceList loResult = new StockUnitPriceList(Count);

            foreach (StockUnitPrice o in this)
            {
                if (o.ChildClientID == ChildClientID)
                {
                    loResult.Add(o);
                }
            }

            return loResult;
        }

        /// <summary>
        /// Keeps only the prices that have a child client, which is the opposite of
        /// GetByChildClient(Guid.Empty).
        /// </summary>
        public StockUnitPriceList GetWhereChildClientIsSet()
        {
            StockUnitPriceList loResult = new StockUnitPriceList(Count);

            foreach (StockUnitPrice o in this)
            {
                if (o.ChildClientID != Guid.Empty)
                {
                    loResult.Add(o);
                }
            }

            return loResult;
        }

        /// <summary>
        /// Treats an EffectiveTo of DateTime.MinValue as open-ended, later than any real date.
        /// Example: end dates 10, MinValue, 20 give the MinValue entry, because once it is picked
        /// no real date can replace it. End dates 10, 20 give 20. With equal dates or several
        /// MinValue entries, the earliest in the list wins because the comparison is strict.
        /// </summary>
        public StockUnitPrice FindMaxEffectiveTo()
        {
            if (Count == 0)
            {
                return null;
            }

            StockUnitPrice loResult = this[0];

            for (int i = 1; i < Count; i++)
            {
                if (this[i].EffectiveTo == DateTime.MinValue)
                {
                    if (loResult.EffectiveTo != DateTime.MinValue)
                    {
                        loResult = this[i];
                    }
                }
                else
                {
                    if (loResult.EffectiveTo != DateTime.MinValue && loResult.EffectiveTo < this[i].EffectiveTo)
                    {
                        loResult = this[i];
                    }
                }
            }

            return loResult;
        }

        /// <summary>
        /// Returns the first price with this ID, or null if none matches.
        /// </summary>
        public StockUnitPrice FindByID(int ID)
        {
            foreach (StockUnitPrice o in this)
            {
                if (o.ID == ID)
                {
                    return o;
                }
            }
            return null;
        }
    }
    public class StockUnitPriceModAction
    {
        public int ID { get; set; }
        public string ModName { get; set; }
        public int ModOrder { get; set; }
        public StockUnitPriceModActions Action { get; set; }
        public float ActionAmount { get; set; }
        public bool Dirty { get; set; }

        /// <summary>
        /// Runs the double overload on Mod.ValueD. ValueD and OriginalValue are written back only
        /// when the result differs from the current value beyond five decimals. This way a no-op
        /// action, or float rounding noise, leaves Mod unchanged.
        /// </summary>
        public void ApplyAction(CommonLibrary.NameValue.clsNameValueVisible Mod)
        {
            double originalValue = ApplyAction(Mod.ValueD);
            //OriginalValue can be changed refreshed or not,so we use the GeneralMath to identify the original value whether is changed or not by action
            if (!GeneralMath.EqualWithinFiveDecimals(originalValue, Mod.ValueD))
            {
                Mod.ValueD = originalValue;
                Mod.OriginalValue = originalValue.ToString();
            }
        }

        /// <summary>
        /// An Action value not handled here returns CurrentValue unchanged. Example with
        /// CurrentValue 10: IncreaseBy 2.5 gives 12.5, MultiplyBy 1.5 gives 15, and SetTo 4 gives 4
        /// whatever the input.
        /// </summary>
        public float ApplyAction(float CurrentValue)
        {
            switch (this.Action)
            {
                case StockUnitPriceModActions.SetTo:
                    CurrentValue = ActionAmount;
                    break;
                case StockUnitPriceModActions.IncreaseBy:
                    CurrentValue += ActionAmount;
                    break;
                case StockUnitPriceModActions.MultiplyBy:
                    CurrentValue *= ActionAmount;
                    break;
            }

            return CurrentValue;
        }
        /// <summary>
        /// Works like the float overload, but ActionAmount is a float widened to double. For
        /// example, MultiplyBy 1.1 on 10 gives about 11.0000002384, not exactly 11.
        /// </summary>
        public double ApplyAction(double CurrentValue)
        {
            switch (this.Action)
            {
                case StockUnitPriceModActions.SetTo:
                    CurrentValue = ActionAmount;
                    break;
                case StockUnitPriceModActions.IncreaseBy:
                    CurrentValue += ActionAmount;
                    break;
                case StockUnitPriceModActions.MultiplyBy:
                    CurrentValue *= ActionAmount;
                    break;
            }

            return CurrentValue;
        }
    }
}
