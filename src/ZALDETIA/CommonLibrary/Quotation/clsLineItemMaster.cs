using System;
using System.Collections;
using System.Collections.Generic;
using ZALDETIA.ParadigmPlus.WebCommon;

namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// A numbered group of line items on a quote. Enumerating a master walks its line items.
    /// </summary>
    public class clsLineItemMaster : AWTSBinarySerialization, IEnumerable
    {
        public clsLineItemMaster()
        {
            LineItemMasterID = Guid.NewGuid();
            LineItems = new LineItemList();
        }

        /// <summary>
        /// A master with the given number.
        /// </summary>
        public clsLineItemMaster(int Number) : this()
        {
            this.Number = Number;
        }

        public int Number { get; set; }
        public string UnitConfiguration { get; set; }
        public string Description { get; set; }
        public string LineItemMasterName { get; set; }
        public float Quantity { get; set; }
        public Guid ConfiguratorID { get; set; }
        public Guid ConfiguratorVersion { get; set; }
        public int ProductKnowledgeVer { get; set; }
        /// <summary>The room the master's units go to (customer add-ons read it for invoices).</summary>
        public string Room { get; set; }

        public void AddLineItem(clsLineItem oLineItem)
        {
            LineItems.Add(oLineItem);
        }

        public Guid LineItemMasterID { get; set; }

        /// <summary>
        /// The master's number as shown to the user.
        /// </summary>
        public int NumberForDisplay { get; set; }

        public LineItemList LineItems { get; set; }

        /// <summary>How many line items the master holds.</summary>
        public int LineItemCount()
        {
            return LineItems.Count;
        }

        public IEnumerator GetEnumerator()
        {
            return LineItems.GetEnumerator();
        }

        #region Used by the server data layer (part 048)
        public string UnitConfigurationHashCode { get; set; }

        /// <summary>The hash codes of the line item master this one was copied from (a service order keeps its source's).</summary>
        public string OriginalHashCode { get; set; }

        public string OriginalUnitConfigurationHashCode { get; set; }
        public int UnitConfigurationHashCheckDigit { get; set; }

        /// <summary>Whether the unit configuration is held in memory.</summary>
        public bool IsUnitConfigurationLoaded
        {
            get { return !string.IsNullOrEmpty(UnitConfiguration); }
        }

        /// <summary>The unit configuration as stored: zipped.</summary>
        public byte[] UnitConfigurationNative
        {
            get { return UnitConfiguration == null ? null : Zip.ZipData(UnitConfiguration); }
            set { UnitConfiguration = value == null ? null : Zip.UnZipData(value); }
        }

        /// <summary>How many of the master's lines come from the given kind of configurator.</summary>
        public int ConfiguratorTypeCount(ConfiguratorTypes ConfiguratorType)
        {
            int count = 0;
            foreach (clsLineItem oLineItem in LineItems)
            {
                if (oLineItem.ConfiguratorType == ConfiguratorType)
                    count++;
            }
            return count;
        }

        /// <summary>The master's configurator when one of its lines comes from that kind of configurator, else Guid.Empty.</summary>
        public Guid GetConfiguratorID(ConfiguratorTypes ConfiguratorType)
        {
            return ConfiguratorTypeCount(ConfiguratorType) > 0 ? ConfiguratorID : Guid.Empty;
        }
        #endregion
    

        #region Used by the quote helpers (part 022)
        public int BrandID { get; set; }

        public int ItemID { get; set; }

        public bool Deleted { get; set; }

        public bool ContractAdjustment { get; set; }

        public bool DMSServicePlaceholder { get; set; }

        public bool isFromQuoteTemplate { get; set; }

        public bool VendorIndependentPricing { get; set; }

        public DateTime LastEngineeringTime { get; set; }

        /// <summary>Why the line stops for review (service orders set stSubstitution on a substituted line).</summary>
        public StopTypeEnum StopType { get; set; } = StopTypeEnum.None;

        /// <summary>The master this one was copied from (ID of the master on the source quote).</summary>
        public Guid SourceLineItemMaster { get; set; }

        /// <summary>The ID the master had before it was cloned.</summary>
        public Guid OriginalLineItemMasterID { get; set; }

        public ReturnLIMTypes ReturnLIM { get; set; }

        public UseablePermissions UseablePermission { get; set; }

        public ZALDETIA.CommonLibrary.DealerVendor.DealerVendorInfo DealerVendor { get; set; } = new ZALDETIA.CommonLibrary.DealerVendor.DealerVendorInfo();

        /// <summary>Whether the master is bought from one of the dealer's own vendors.</summary>
        public bool IsDealerVendorLine
        {
            get { return DealerVendor != null && DealerVendor.VendorID > 0; }
        }

        /// <summary>The assessment data of the master; null when it has none.</summary>
        public TouchQuote TouchQuote { get; set; }

        /// <summary>The limitations the configurator reported for the master.</summary>
        public System.Collections.Generic.List<string> Limitations { get; set; } = new System.Collections.Generic.List<string>();

        /// <summary>The master's drawing as stored (serialized drawing primes).</summary>
        public byte[] SerializedDrawingPrimesNative { get; set; }

        /// <summary>The master's drawing to read; null when it has none.</summary>
        public System.IO.Stream SerializedDrawingPrimes
        {
            get { return SerializedDrawingPrimesNative == null ? null : new System.IO.MemoryStream(SerializedDrawingPrimesNative, false); }
        }

        public LineItemDrawingList AdditionalDrawings { get; set; } = new LineItemDrawingList();

        /// <summary>The highest number of the master's line items.</summary>
        public int GreatestMinorNumber
        {
            get
            {
                int greatest = 0;
                foreach (clsLineItem li in LineItems)
                {
                    if (li.Number > greatest)
                        greatest = li.Number;
                }
                return greatest;
            }
        }

        /// <summary>The limitations, one a line.</summary>
        public string GetAllLimitations()
        {
            return string.Join(Environment.NewLine, Limitations);
        }

        /// <summary>The line item (or sub line item) with the given ID; null when there is none.</summary>
        public clsLineItem GetLineItem(Guid LineItemID)
        {
            return FindLineItem(LineItems, LineItemID);
        }

        private static clsLineItem FindLineItem(LineItemList Lines, Guid LineItemID)
        {
            foreach (clsLineItem li in Lines)
            {
                if (li.LineItemID == LineItemID)
                    return li;
                clsLineItem sub = FindLineItem(li.LineItems, LineItemID);
                if (sub != null)
                    return sub;
            }
            return null;
        }

        /// <summary>The configurator that updates the master: the one it was configured with.</summary>
        public Guid GetConfiguratorIDForUpdates()
        {
            return ConfiguratorID;
        }

        /// <summary>Whether the master holds an assessment that was not configured yet.</summary>
        public bool HasAssessmentWithoutConfiguration()
        {
            return TouchQuote != null && TouchQuote.HasAssessmentUnitConfiguration() && string.IsNullOrEmpty(UnitConfiguration);
        }

        public bool HasManufacturerPriceLock()
        {
            foreach (clsLineItem li in LineItems)
            {
                if (li.ManufacturerPricingLocked)
                    return true;
            }
            return false;
        }

        public bool HasSpecialOrderUnit()
        {
            foreach (clsLineItem li in LineItems)
            {
                if (li.IsSpecialOrderUnit(true))
                    return true;
            }
            return false;
        }

        /// <summary>The master's lines with all their sub-lines, each before its sub-lines.</summary>
        public List<clsLineItem> GetAllLineItems()
        {
            List<clsLineItem> lstAll = new List<clsLineItem>();
            AddWithSubLines(LineItems, lstAll);
            return lstAll;
        }

        private static void AddWithSubLines(LineItemList Lines, List<clsLineItem> All)
        {
            foreach (clsLineItem li in Lines)
            {
                All.Add(li);
                AddWithSubLines(li.LineItems, All);
            }
        }

        /// <summary>Where the lines' unit configurations are stored (the local or the server database).</summary>
        public static UnitConfigurationDataAccess UnitConfigurationDataAccess { get; set; }

        public void RemoveZeroQuantityLineItems()
        {
            LineItems.RemoveAll(li => li.Quantity == 0);
        }

        /// <summary>
        /// Sets the master's quantity and, when asked, the quantity of its line items; the
        /// extended prices follow the quantities.
        /// </summary>
        public void SetPricesQuantity(float Quantity, bool SetLineItems, bool SetSubLineItems)
        {
            this.Quantity = Quantity;
            if (!SetLineItems)
                return;
            foreach (clsLineItem li in LineItems)
            {
                li.Quantity = Quantity;
            }
        }

        /// <summary>
        /// Marks a dealer vendor master for independent pricing as the setting allows; true when
        /// that changed.
        /// </summary>
        public bool SetVendorIndependentPricing(AllowVendorIndependentPricingChanges Setting)
        {
            bool bNew = IsDealerVendorLine && Setting != AllowVendorIndependentPricingChanges.No;
            bool bChanged = bNew != VendorIndependentPricing;
            VendorIndependentPricing = bNew;
            return bChanged;
        }

        /// <summary>
        /// A copy of the master with the given number; its line items are copied too. The copy
        /// and its lines get new IDs and remember the old ones.
        /// </summary>
        public clsLineItemMaster SmartClone(int Number)
        {
            return SmartClone(Number, false);
        }

        /// <summary>As SmartClone(Number): with KeepIDs the copy keeps the IDs.</summary>
        public clsLineItemMaster SmartClone(int Number, bool KeepIDs)
        {
            clsLineItemMaster copy = (clsLineItemMaster)MemberwiseClone();
            copy.Number = Number;
            copy.LineItems = new LineItemList();
            copy.Limitations = new System.Collections.Generic.List<string>(Limitations);
            copy.AdditionalDrawings = new LineItemDrawingList();
            copy.AdditionalDrawings.AddRange(AdditionalDrawings);
            copy.DealerVendor = new ZALDETIA.CommonLibrary.DealerVendor.DealerVendorInfo { VendorID = DealerVendor == null ? 0 : DealerVendor.VendorID };
            if (!KeepIDs)
            {
                copy.OriginalLineItemMasterID = LineItemMasterID;
                copy.LineItemMasterID = Guid.NewGuid();
            }
            foreach (clsLineItem li in LineItems)
            {
                copy.LineItems.Add(li.SmartClone(KeepIDs));
            }
            return copy;
        }
        #endregion

        #region Used by the line-item list (026)
        public LineItemSourceType LineItemSourceType { get; set; }
        public bool IsLocked { get; set; }
        /// <summary>The PK version the master was configured with is not on this machine.</summary>
        public bool MissingPK { get; set; }
        public bool PreventPricingChanges { get; set; }
        public bool Rejected { get; set; }
        public string SKUIdentifier { get; set; }
        /// <summary>The lead time shown, in days; -1 when none is known.</summary>
        public int LeadTimeDisplay { get; set; } = -1;
        /// <summary>The problem the configurator reported for the master, shown in the list's message column.</summary>
        public string LineItemControlErrorMessage { get; set; }
        /// <summary>The catalogue PK version number the master was priced with.</summary>
        public int PKVersionNumber { get; set; }
        /// <summary>How many of the master's lines the PK generated (not added by the user).</summary>
        public int IsPKGeneratedLineCount { get; set; }
        /// <summary>How many of the master's lines show as child rows in the line-item list; 0 while collapsed.</summary>
        public int ChildLineVisibleCount { get; set; }

        /// <summary>The master's picture when one was imported; null when it is drawn from its primes.</summary>
        public System.Drawing.Image Image { get; set; }

        public System.Drawing.Image GetImage()
        {
            return Image;
        }

        /// <summary>A special-order drawing that replaces the master's own drawing, as stored.</summary>
        public byte[] SpecialUnitDrawingNative { get; set; }

        /// <summary>The special-order drawing to read; null when there is none.</summary>
        public System.IO.Stream SpecialUnitDrawing
        {
            get { return SpecialUnitDrawingNative == null ? null : new System.IO.MemoryStream(SpecialUnitDrawingNative, false); }
        }

        /// <summary>Whether a line of the master has its special-order drawing set.</summary>
        public bool HasSpecialOrderDrawing()
        {
            foreach (clsLineItem li in LineItems)
            {
                if (li.SpecialUnitDrawingSet)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Whether no other line of the master has a higher number than the given one (with
        /// ExcludeDeleted, deleted lines are not counted).
        /// </summary>
        public bool IsHighestVisibleLineNumber(int LineNumber, bool ExcludeDeleted)
        {
            foreach (clsLineItem li in LineItems)
            {
                if (ExcludeDeleted && li.Deleted)
                    continue;
                if (li.Number > LineNumber)
                    return false;
            }
            return true;
        }
        #endregion

        #region XML Serialization
        /// <summary>
        /// The line as it passes to the configurator and back: its identity, unit configuration, brand,
        /// quantity and description.
        /// </summary>
        public string GetSerialization()
        {
            System.Globalization.CultureInfo ci = System.Globalization.CultureInfo.InvariantCulture;
            System.Xml.Linq.XElement oNode = new System.Xml.Linq.XElement("LineItemMaster",
                new System.Xml.Linq.XElement("LineItemMasterID", LineItemMasterID),
                new System.Xml.Linq.XElement("Number", Number),
                new System.Xml.Linq.XElement("ConfiguratorID", ConfiguratorID),
                new System.Xml.Linq.XElement("ConfiguratorVersion", ConfiguratorVersion),
                new System.Xml.Linq.XElement("ProductKnowledgeVer", ProductKnowledgeVer),
                new System.Xml.Linq.XElement("BrandID", BrandID),
                new System.Xml.Linq.XElement("ItemID", ItemID),
                new System.Xml.Linq.XElement("Quantity", Quantity.ToString(ci)),
                new System.Xml.Linq.XElement("Room", Room ?? string.Empty),
                new System.Xml.Linq.XElement("LineItemMasterName", LineItemMasterName ?? string.Empty),
                new System.Xml.Linq.XElement("Description", Description ?? string.Empty),
                new System.Xml.Linq.XElement("UnitConfiguration", UnitConfiguration ?? string.Empty));
            return oNode.ToString(System.Xml.Linq.SaveOptions.DisableFormatting);
        }

        /// <summary>Reads what GetSerialization writes; a missing element leaves the value unchanged.</summary>
        public void LoadSerialization(string Serialization)
        {
            System.Globalization.CultureInfo ci = System.Globalization.CultureInfo.InvariantCulture;
            System.Xml.Linq.XElement oNode = System.Xml.Linq.XElement.Parse(Serialization);
            Func<string, string> value = name => oNode.Element(name) == null ? null : oNode.Element(name).Value;
            if (value("LineItemMasterID") != null) LineItemMasterID = Guid.Parse(value("LineItemMasterID"));
            if (value("Number") != null) Number = int.Parse(value("Number"), ci);
            if (value("ConfiguratorID") != null) ConfiguratorID = Guid.Parse(value("ConfiguratorID"));
            if (value("ConfiguratorVersion") != null) ConfiguratorVersion = Guid.Parse(value("ConfiguratorVersion"));
            if (value("ProductKnowledgeVer") != null) ProductKnowledgeVer = int.Parse(value("ProductKnowledgeVer"), ci);
            if (value("BrandID") != null) BrandID = int.Parse(value("BrandID"), ci);
            if (value("ItemID") != null) ItemID = int.Parse(value("ItemID"), ci);
            if (value("Quantity") != null) Quantity = float.Parse(value("Quantity"), ci);
            Room = value("Room") ?? Room;
            LineItemMasterName = value("LineItemMasterName") ?? LineItemMasterName;
            Description = value("Description") ?? Description;
            UnitConfiguration = value("UnitConfiguration") ?? UnitConfiguration;
        }
        #endregion

        #region Binary Serialization
        private const short m_iBinarySerializeVersion = 1; // If you change the serialization methods, INCREMENT THIS!

        /// <summary>
        /// The master's identity, unit configuration, brand, quantity and description, then its
        /// line items; the field order here must match LoadBinarySerialization exactly.
        /// </summary>
        protected override byte[] GetBinarySerialization(SerializationWriter writer, bool CalledFromParent)
        {
            writer.WriteOptimized(m_iBinarySerializeVersion);
            writer.Write(LineItemMasterID);
            writer.WriteOptimized(Number);
            writer.WriteOptimized(NumberForDisplay);
            writer.Write(ConfiguratorID);
            writer.Write(ConfiguratorVersion);
            writer.WriteOptimized(ProductKnowledgeVer);
            writer.WriteOptimized(BrandID);
            writer.WriteOptimized(ItemID);
            writer.Write(Quantity);
            writer.Write(Deleted);
            writer.WriteOptimized(Room);
            writer.WriteOptimized(LineItemMasterName);
            writer.WriteOptimized(Description);
            writer.WriteOptimized(UnitConfiguration);
            writer.WriteOptimized(UnitConfigurationHashCode);
            writer.WriteOptimized(UnitConfigurationHashCheckDigit);
            writer.WriteOptimized(LineItems.Count);
            foreach (clsLineItem li in LineItems)
                li.GetBinarySerialization(writer);
            return SerializationWriter.ReturnData(writer, CalledFromParent);
        }

        protected override void LoadBinarySerialization(SerializationReader reader, bool CalledFromParent)
        {
            if (reader.ReadOptimizedInt16() != m_iBinarySerializeVersion)
                throw new Exception(SerializationReader.GetVersionMismatchMessage());
            LineItemMasterID = reader.ReadGuid();
            Number = reader.ReadOptimizedInt32();
            NumberForDisplay = reader.ReadOptimizedInt32();
            ConfiguratorID = reader.ReadGuid();
            ConfiguratorVersion = reader.ReadGuid();
            ProductKnowledgeVer = reader.ReadOptimizedInt32();
            BrandID = reader.ReadOptimizedInt32();
            ItemID = reader.ReadOptimizedInt32();
            Quantity = reader.ReadSingle();
            Deleted = reader.ReadBoolean();
            Room = reader.ReadOptimizedString();
            LineItemMasterName = reader.ReadOptimizedString();
            Description = reader.ReadOptimizedString();
            UnitConfiguration = reader.ReadOptimizedString();
            UnitConfigurationHashCode = reader.ReadOptimizedString();
            UnitConfigurationHashCheckDigit = reader.ReadOptimizedInt32();
            LineItems = new LineItemList();
            int iCount = reader.ReadOptimizedInt32();
            for (int i = 0; i < iCount; i++)
            {
                clsLineItem li = new clsLineItem();
                li.LoadBinarySerialization(reader);
                LineItems.Add(li);
            }
            if (!CalledFromParent)
                reader.Close();
        }
        #endregion
    
        #region Read by the customer programming points (PeldaRo, part 041)
        /// <summary>The master's lead time in days.</summary>
        public int LeadTime { get; set; }
        /// <summary>Where a part line's unit of measure comes from.</summary>
        public string PartUnitOfMeasureSource { get; set; }
        /// <summary>Whether a quantity change runs the configurator again.</summary>
        public bool CallConfiguratorOnQtyChange { get; set; }
        /// <summary>Whether the master keeps its number when the quote's masters are renumbered.</summary>
        public bool NumberLocked { get; set; }

        /// <summary>
        /// A copy with the given number (see SmartClone(int, bool)); KeepIDs keeps the IDs, so the
        /// copy can later replace the master it was made from. The first two flags are not used by
        /// this copy.
        /// </summary>
        public clsLineItemMaster SmartClone(int Number, bool Reserved1, bool Reserved2, bool KeepIDs)
        {
            return SmartClone(Number, KeepIDs);
        }
        #endregion
}
}
