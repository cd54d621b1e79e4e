using System;
using ZALDETIA.ParadigmPlus.WebCommon;

namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// One priced line of a quote. Prices are per unit; the extended prices multiply by
    /// Quantity. Value-add sub line items carry a quantity per unit of their parent, and the
    /// "IncludingValueAdds" prices add them in.
    /// </summary>
    public class clsLineItem : AWTSBinarySerialization, IPriceFields
    {
        public clsLineItem()
        {
            LineItemID = Guid.NewGuid();
            Quantity = 1;
            Canceled = CanceledStatus.False;
            LineItems = new LineItemList();
            InstallationCharges = new ChargeList();
            Retentions = new LineItemRetentionList();
        }

        #region Identity and state
        public Guid LineItemID { get; set; }
        public int Number { get; set; }
        public float Quantity { get; set; }
        public CanceledStatus Canceled { get; set; }
        public bool Deleted { get; set; }
        public ConfiguratorTypes ConfiguratorType { get; set; }
        public bool SpecialOrderUnit { get; set; }
        public bool SpecialUnitPricingSet { get; set; }
        public string LINotes { get; set; }
        public string Description { get; set; }
        /// <summary>The room the line's unit goes to; empty when none was answered.</summary>
        public string Room { get; set; } = string.Empty;
        public float LineItemQuantity { get; set; }
        public string ProductCode { get; set; }
        public DateTime ShipDate { get; set; }
        #endregion

        #region Children
        public LineItemList LineItems { get; set; }
        public ChargeList InstallationCharges { get; set; }
        public LineItemRetentionList Retentions { get; set; }
        #endregion

        #region Unit prices
        public double CustomerPrice { get; set; }
        public double DealerPrice { get; set; }
        public double TwoStepPrice { get; set; }
        public double ListPrice { get; set; }
        public double CustomerListPrice { get; set; }
        public double ManufacturerPrice { get; set; }
        #endregion

        #region Taxes and charges
        public bool CustomerIsTaxable { get; set; }
        public double Tax1 { get; set; }
        public double Tax2 { get; set; }
        public double DealerTax1 { get; set; }
        public double DealerTax2 { get; set; }
        public double FreightPct { get; set; }
        public double FreightCharge { get; set; }
        public bool FreightTaxable { get; set; }
        public double LaborBucketPct { get; set; }
        public double LaborBucketAmt { get; set; }
        public bool LaborTaxable { get; set; }
        public double DealerFreight { get; set; }
        public double DealerHandling { get; set; }
        public double DealerMisc { get; set; }
        public double PackingCharge { get; set; }
        public decimal TotalSurtaxAmt { get; set; }
        #endregion

        #region Extended prices
        public double CustomerExtendedPrice
        {
            get { return Pricing.ComputeExtendedPrice(Quantity, CustomerPrice); }
            // an extended price set gives the unit price that extends to it
            set { CustomerPrice = Quantity == 0 ? value : value / Quantity; }
        }

        public double DealerExtendedPrice
        {
            get { return Pricing.ComputeExtendedPrice(Quantity, DealerPrice); }
            // an extended price set gives the unit price that extends to it
            set { DealerPrice = Quantity == 0 ? value : value / Quantity; }
        }

        public double ManufacturerExtendedPrice
        {
            get { return Pricing.ComputeExtendedPrice(Quantity, ManufacturerPrice); }
            // an extended price set gives the unit price that extends to it
            set { ManufacturerPrice = Quantity == 0 ? value : value / Quantity; }
        }

        public double CustomerPriceIncludingValueAdds()
        {
            return CustomerPrice + ValueAddTotal(li => li.CustomerPrice);
        }

        public double DealerPriceIncludingValueAdds()
        {
            return DealerPrice + ValueAddTotal(li => li.DealerPrice);
        }

        public double TwoStepPriceIncludingValueAdds()
        {
            return TwoStepPrice + ValueAddTotal(li => li.TwoStepPrice);
        }

        public double ListPriceIncludingValueAdds()
        {
            return ListPrice + ValueAddTotal(li => li.ListPrice);
        }

        public double CustomerExtendedPriceIncludingValueAdds()
        {
            return Pricing.ComputeExtendedPrice(Quantity, CustomerPriceIncludingValueAdds());
        }

        public double DealerExtendedPriceIncludingValueAdds()
        {
            return Pricing.ComputeExtendedPrice(Quantity, DealerPriceIncludingValueAdds());
        }

        public double TwoStepExtendedPriceIncludingValueAdds()
        {
            return Pricing.ComputeExtendedPrice(Quantity, TwoStepPriceIncludingValueAdds());
        }

        /// <summary>
        /// Per-unit amount of the value-add sub line items: each one's price times its quantity
        /// per parent unit.
        /// </summary>
        private double ValueAddTotal(Func<clsLineItem, double> price)
        {
            double total = 0;
            foreach (clsLineItem sub in LineItems)
            {
                if (sub.ConfiguratorType == ConfiguratorTypes.ValueAdd)
                    total += sub.Quantity * price(sub);
            }
            return total;
        }
        #endregion

        #region Used by the server data layer (part 048)
        public bool DealerFreightTaxable { get; set; }
        public bool DealerHandlingTaxable { get; set; }
        public bool DealerMiscTaxable { get; set; }

        /// <summary>Whether the line has dealer tax flags to store.</summary>
        public bool HasLineItemsTaxesData()
        {
            return DealerFreightTaxable || DealerHandlingTaxable || DealerMiscTaxable;
        }

        /// <summary>The line's picture (null when it has none).</summary>
        public System.Drawing.Image Image { get; set; }

        public System.Drawing.Image GetImage()
        {
            return Image;
        }

        // Special order (engineered) unit data
        public string SpecialOrderChangesDocument { get; set; }
        public string SpecialOrderChangesInternalNotes { get; set; }
        public string SpecialOrderChangesNotApproved { get; set; }
        public string SpecialOrderIntegrationData { get; set; }
        public string SpecialOrderBOM { get; set; }
        public string SpecialOrderRouting { get; set; }
        public string SpecialOrderExtraFieldsXml { get; set; }
        public string SpecialOrderAttachementFileName { get; set; }
        public byte[] SpecialOrderAttachmentData { get; set; }
        public byte[] SpecialUnitDrawingNative { get; set; }
        /// <summary>The special unit's drawing: serialized prime containers (RenderControl's PrimeConverter).</summary>
        public System.IO.Stream SpecialUnitDrawing { get; set; }
        public string SpecialOrderCustomField1 { get; set; }
        public string SpecialOrderCustomField2 { get; set; }
        public bool SpecialOrderApproval { get; set; }
        public bool OnceSpecialOrderApproved { get; set; }
        public bool SpecialOrderCanCopy { get; set; }
        public bool SpecialOrderOpened { get; set; }
        public bool SpecialOrderProcessComplete { get; set; }
        public bool SpecialOrderQuantityReapproval { get; set; }
        public bool SpecialUnitDrawingSet { get; set; }
        public DateTime SpecialOrderDate { get; set; }
        public DateTime SpecialOrderApprovalDate { get; set; }
        public DateTime SpecialOrderExpireDate { get; set; }
        public DateTime SpecialOrderEmailSent { get; set; }
        public int SpecialOrderStatusID { get; set; }
        public int SpecialOrderStatusIDOriginal { get; set; }
        public int SpecialOrderSchedulingType { get; set; }
        public SpecialOrderWorkStatuses SpecialOrderWorkStatus { get; set; }
        public int? SpecialOrderLeadTime { get; set; }
        public bool SpecialOrderGlass { get; set; }
        public bool SpecialOrderGrilles { get; set; }
        public bool SpecialOrderAccessory { get; set; }
        public bool SpecialOrderOther { get; set; }
        public bool SpecialOrderSize { get; set; }
        public bool SpecialOrderWoodType { get; set; }
        #endregion
    

        #region Used by the quote helpers (part 022)
        public int PartNumber { get; set; }

        /// <summary>The line this one was copied from (ID of the line on the source quote).</summary>
        public Guid SourceLineItem { get; set; }

        /// <summary>The ID the line had before it was cloned.</summary>
        public Guid OriginalLineItemID { get; set; }

        public SpecialOrderStatus specialOrderStatus { get; set; }

        public ProductionStatus productionStatus { get; set; }

        public AppliedCustomerPromotionList AppliedCustomerPromotions { get; set; } = new AppliedCustomerPromotionList();

        /// <summary>The line's drawing as stored (serialized drawing primes).</summary>
        public byte[] SerializedDrawingPrimesNative { get; set; }

        /// <summary>The line's drawing to read; null when it has none.</summary>
        public System.IO.Stream SerializedDrawingPrimes
        {
            get { return SerializedDrawingPrimesNative == null ? null : new System.IO.MemoryStream(SerializedDrawingPrimesNative, false); }
        }

        public LineItemDrawingList AdditionalDrawings { get; set; } = new LineItemDrawingList();

        public float DealerMarkupAmt { get; set; }

        public float DealerMarkupPct { get; set; }

        public bool OverrideDealerDiscount { get; set; }

        /// <summary>The dealer price was entered by hand (the quote screen, 009, looks for it on a line and its options).</summary>
        public bool OverrideDealerPrice { get; set; }

        /// <summary>The discounts on the line's list price that give its dealer price; one entered by hand is flagged Overridden.</summary>
        public System.Collections.Generic.List<LineItemDiscount> Discounts { get; set; } = new System.Collections.Generic.List<LineItemDiscount>();

        /// <summary>The customer markup of the line over its cost (amount per unit and fraction), set from the margin preferences.</summary>
        public double MarkupAmt { get; set; }

        public double MarkupPct { get; set; }

        /// <summary>The line's warranties; the customer hooks fill and date them.</summary>
        public System.Collections.Generic.List<string> Warranties { get; set; } = new System.Collections.Generic.List<string>();

        /// <summary>The line's labour (touch time) entries; the service order lines get theirs from the delayed-release wizard (038).</summary>
        public System.Collections.Generic.List<LineItemTouchTime> TouchTimes { get; set; } = new System.Collections.Generic.List<LineItemTouchTime>();

        public bool IsLocked { get; set; }

        public bool CustomerPriceLocked { get; set; }

        public bool DealerPriceLocked { get; set; }

        public bool ManufacturerPricingLocked { get; set; }

        public bool MarginPreferencesSet { get; set; }

        public bool IsManagedAccessory { get; set; }

        public bool IsScreen { get; set; }

        public Guid ManufacturingBranchID { get; set; }

        public UserContexts UserContext { get; set; }

        /// <summary>The purchase order side of the line (quantities ordered from the vendor).</summary>
        public POLineItem POLineItem { get; set; }

        /// <summary>The production work order the line was scheduled on.</summary>
        public string WorkOrderNumber { get; set; }

        public void ResetWorkOrderNumber()
        {
            WorkOrderNumber = string.Empty;
        }

        /// <summary>What a dealer integration recorded for the line.</summary>
        public string IntegrationData { get; set; }

        /// <summary>Clears what a copied line must not take from its source: the ship date, the cancelled state and the special order approval (as asked).</summary>
        public void ResetFieldsForCopy(bool ResetShipDate, bool ResetCanceled, bool ResetSpecialOrderApproval)
        {
            if (ResetShipDate)
                ShipDate = DateTime.MinValue;
            if (ResetCanceled)
                Canceled = CanceledStatus.False;
            if (ResetSpecialOrderApproval && SpecialOrderUnit)
            {
                SpecialOrderApproval = false;
                SpecialOrderProcessComplete = false;
            }
        }

        public double TwoStepExtendedPrice { get; set; }

        /// <summary>Whether the line (or, when asked, one of its child lines) is a special order unit.</summary>
        public bool IsSpecialOrderUnit(bool CheckChildLines)
        {
            if (SpecialOrderUnit)
                return true;
            if (CheckChildLines)
            {
                foreach (clsLineItem child in LineItems)
                {
                    if (child.IsSpecialOrderUnit(true))
                        return true;
                }
            }
            return false;
        }

        /// <summary>Whether every special order unit of the line (and, when asked, of its child lines) is approved.</summary>
        public bool IsSpecialOrderApproved(bool CheckChildLines)
        {
            if (SpecialOrderUnit && !SpecialOrderApproval)
                return false;
            if (CheckChildLines)
            {
                foreach (clsLineItem child in LineItems)
                {
                    if (!child.IsSpecialOrderApproved(true))
                        return false;
                }
            }
            return true;
        }

        /// <summary>Whether the special order process of the line (and, when asked, of its child lines) is complete.</summary>
        public bool IsSpecialOrderProcessComplete(bool CheckChildLines)
        {
            if (SpecialOrderUnit && !SpecialOrderProcessComplete)
                return false;
            if (CheckChildLines)
            {
                foreach (clsLineItem child in LineItems)
                {
                    if (!child.IsSpecialOrderProcessComplete(true))
                        return false;
                }
            }
            return true;
        }
        #endregion
    

        #region Used by the quote helpers (part 022), copies
        /// <summary>
        /// A copy of the line and its sub line items. With KeepIDs false the copies get new IDs
        /// and remember the old ones.
        /// </summary>
        public clsLineItem SmartClone(bool KeepIDs)
        {
            clsLineItem copy = (clsLineItem)MemberwiseClone();
            copy.LineItems = new LineItemList();
            copy.InstallationCharges = new ChargeList();
            copy.InstallationCharges.AddRange(InstallationCharges);
            copy.Retentions = new LineItemRetentionList();
            copy.Retentions.AddRange(Retentions);
            copy.AppliedCustomerPromotions = new AppliedCustomerPromotionList();
            copy.AppliedCustomerPromotions.AddRange(AppliedCustomerPromotions);
            copy.AdditionalDrawings = new LineItemDrawingList();
            copy.AdditionalDrawings.AddRange(AdditionalDrawings);
            copy.Discounts = new System.Collections.Generic.List<LineItemDiscount>(Discounts);
            copy.Warranties = new System.Collections.Generic.List<string>(Warranties);
            copy.ExtraFields = new System.Collections.ArrayList(ExtraFields);
            if (!KeepIDs)
            {
                copy.OriginalLineItemID = LineItemID;
                copy.LineItemID = Guid.NewGuid();
            }
            foreach (clsLineItem sub in LineItems)
            {
                copy.LineItems.Add(sub.SmartClone(KeepIDs));
            }
            return copy;
        }
        #endregion
    

        #region Used by the quote helpers (part 022), extra fields
        public LineItemExtraData ExtraDataClass { get; set; } = new LineItemExtraData();
        /// <summary>Number of the line's extra fields (the add-ons read and write them by index, e.g. [10] the SKU number).</summary>
        public const int EXTRA_FIELD_COUNT = 20;
        /// <summary>The line's extra fields by index, each an empty string until set.</summary>
        public System.Collections.ArrayList ExtraFields { get; set; } = new System.Collections.ArrayList(System.Collections.ArrayList.Repeat(string.Empty, EXTRA_FIELD_COUNT));
        /// <summary>The line's extra data as the configurator wrote it (XML: roheight, rowidth, longconfigdesc, ...).</summary>
        public string ExtraData { get; set; }
        #endregion

        /// <summary>The limitations the configurator reported for the line (serialized); empty when none.</summary>
        public string Limitations { get; set; }

        #region Used by the line-item list (026)
        public LineItemSourceType LineItemSourceType { get; set; }
        /// <summary>The line this back-order line was carried over from.</summary>
        public Guid BackorderSource { get; set; }
        public bool Backordered { get; set; }
        public AssemblyTypes AssemblyType { get; set; }
        public Installable Installable { get; set; }
        public HeldItemList HeldItems { get; set; } = new HeldItemList();
        public bool CreatedByInternalUser { get; set; }
        public bool ExtendedInstallWarranty { get; set; }
        public bool IsRemake { get; set; }
        /// <summary>The order a remake line remakes.</summary>
        public string OriginalOrderNumber { get; set; }
        /// <summary>The lead time shown, in days; -1 when none is known.</summary>
        public int LeadTimeDisplay { get; set; } = -1;
        /// <summary>The problem the configurator reported for the line, shown in the list's message column.</summary>
        public string LineItemControlErrorMessage { get; set; }
        /// <summary>The manufacturing state by number (ZALDETIA.CommonLibrary.Scheduling.ScheduledStatus).</summary>
        public int ManufacturingStatus { get; set; }
        public string PKNotes { get; set; } = string.Empty;
        public bool PreFinished { get; set; }
        public bool PKPreFinished { get; set; }
        public bool QuantityCanHaveDecimal { get; set; }
        public bool SentToBackendSystem { get; set; }
        public StopTypeEnum StopType { get; set; } = StopTypeEnum.None;
        #endregion

        #region Binary Serialization
        private const short m_iBinarySerializeVersion = 1; // If you change the serialization methods, INCREMENT THIS!

        /// <summary>
        /// The line's identity, state, description and prices, then its sub line items; the field
        /// order here must match LoadBinarySerialization exactly.
        /// </summary>
        protected override byte[] GetBinarySerialization(SerializationWriter writer, bool CalledFromParent)
        {
            writer.WriteOptimized(m_iBinarySerializeVersion);
            writer.Write(LineItemID);
            writer.WriteOptimized(Number);
            writer.Write(Quantity);
            writer.WriteOptimized((int)Canceled);
            writer.Write(Deleted);
            writer.WriteOptimized((int)ConfiguratorType);
            writer.Write(SpecialOrderUnit);
            writer.WriteOptimized(Description);
            writer.WriteOptimized(LINotes);
            writer.WriteOptimized(Room);
            writer.WriteOptimized(ProductCode);
            writer.Write(LineItemQuantity);
            writer.Write(ShipDate);
            writer.Write(CustomerPrice);
            writer.Write(DealerPrice);
            writer.Write(TwoStepPrice);
            writer.Write(ListPrice);
            writer.Write(CustomerListPrice);
            writer.Write(ManufacturerPrice);
            writer.WriteOptimized(LineItems.Count);
            foreach (clsLineItem li in LineItems)
                li.GetBinarySerialization(writer);
            return SerializationWriter.ReturnData(writer, CalledFromParent);
        }

        protected override void LoadBinarySerialization(SerializationReader reader, bool CalledFromParent)
        {
            if (reader.ReadOptimizedInt16() != m_iBinarySerializeVersion)
                throw new Exception(SerializationReader.GetVersionMismatchMessage());
            LineItemID = reader.ReadGuid();
            Number = reader.ReadOptimizedInt32();
            Quantity = reader.ReadSingle();
            Canceled = (CanceledStatus)reader.ReadOptimizedInt32();
            Deleted = reader.ReadBoolean();
            ConfiguratorType = (ConfiguratorTypes)reader.ReadOptimizedInt32();
            SpecialOrderUnit = reader.ReadBoolean();
            Description = reader.ReadOptimizedString();
            LINotes = reader.ReadOptimizedString();
            Room = reader.ReadOptimizedString();
            ProductCode = reader.ReadOptimizedString();
            LineItemQuantity = reader.ReadSingle();
            ShipDate = reader.ReadDateTime();
            CustomerPrice = reader.ReadDouble();
            DealerPrice = reader.ReadDouble();
            TwoStepPrice = reader.ReadDouble();
            ListPrice = reader.ReadDouble();
            CustomerListPrice = reader.ReadDouble();
            ManufacturerPrice = reader.ReadDouble();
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
        public DateTime ExpectedReleaseToManufacturingDate { get; set; }
        /// <summary>The line was generated by the product knowledge (not added by the user).</summary>
        public bool IsPKGenerated { get; set; }
        /// <summary>The prices the line had before it was edited.</summary>
        public double OriginalDealerPrice { get; set; }
        public double OriginalCustomerPrice { get; set; }
        public double OriginalListPrice { get; set; }
        /// <summary>The line's lead time in days.</summary>
        public int LeadTime { get; set; }
        /// <summary>The client's own item number of the line.</summary>
        public string ClientSKUID { get; set; }

        /// <summary>Whether the dealer price was overridden by hand.</summary>
        public bool HasDealerPriceOverride()
        {
            return OverrideDealerPrice;
        }

        /// <summary>Whether a discount of the line was overridden by hand.</summary>
        public bool HaveModifedDiscounts()
        {
            return OverrideDealerDiscount || Discounts.Exists(d => d.Overridden);
        }
        #endregion
}
}
