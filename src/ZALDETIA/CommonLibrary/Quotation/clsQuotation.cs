using System;
using System.Collections;
using System.Collections.Generic;
using ZALDETIA.ParadigmPlus.WebCommon;

namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// A quote: its line item masters, quote discounts, setup and insurance charges, payments and
    /// the totals that pricing writes back. Enumerating a quote walks its line item masters.
    /// </summary>
    public class clsQuotation : AWTSBinarySerialization, IEnumerable
    {
        /// <summary>The business segment (ID) the quote is priced for; 0 when none.</summary>
        public int BusinessSegment { get; set; }
        /// <summary>The shipping zone the quote ships to (Guid.Empty when none is chosen).</summary>
        public Guid ShippingZoneID { get; set; }

        public clsQuotation()
        {
            LineItemMasters = new LineItemMasterList();
            QuoteDiscounts = new QuoteDiscountList();
            SetupCharges = new SetupChargeList();
            InsuranceCharges = new InsuranceChargeList();
            CashDeposits = new CashDepositList();
            TemplateInfo = new TemplateInfo();
        }

        /// <summary>
        /// An empty quote made by the user and machine the tag names.
        /// </summary>
        public clsQuotation(PersonalInfoTag PIT) : this()
        {
            this.PIT = PIT;
            // A new quote gets its own ID (callers that need another ID set it afterwards).
            this.QuotationID = Guid.NewGuid();
        }

        public Guid QuotationID { get; set; }
        public PersonalInfoTag PIT { get; set; }
        public DateTime CreationDate { get; set; }
        public DateTime OrderDate { get; set; }
        public DateTime ExpirationDate { get; set; }
        public DateTime DateRequested { get; set; }
        public DateTime ShipDate { get; set; }
        public string UserQuoteNumber { get; set; }
        public string QuoteNumber { get; set; }
        /// <summary>When the quote was first ordered; DateTime.MinValue while it never was.</summary>
        public DateTime FirstOrderDate { get; set; }
        /// <summary>Whether the quote is canceled (the name is spelled so by its callers).</summary>
        public CanceledStatus Cancled { get; set; }
        public string DealerPONumber { get; set; }
        public QuoteStatus Status { get; set; }
        /// <summary>The quote's header; an empty one until a header is stored.</summary>
        public clsQuoteHeader QuoteHeader { get; set; } = new clsQuoteHeader();
        /// <summary>The quote's extra fields, empty ones as many as a line item has.</summary>
        public ArrayList ExtraFields { get; set; } = new ArrayList(ArrayList.Repeat(string.Empty, clsLineItem.EXTRA_FIELD_COUNT));

        public void AddLineItemMaster(clsLineItemMaster oLIM)
        {
            LineItemMasters.Add(oLIM);
        }

        #region Contents
        public LineItemMasterList LineItemMasters { get; set; }
        public QuoteDiscountList QuoteDiscounts { get; set; }
        public QuoteDiscountTotals QuoteDiscountTotal { get; set; }
        public SetupChargeList SetupCharges { get; set; }
        public InsuranceChargeList InsuranceCharges { get; set; }
        public CashDepositList CashDeposits { get; set; }
        public string Notes { get; set; }
        #endregion

        #region Template
        public bool WasCreatedFromTemplate { get; set; }
        public TemplateInfo TemplateInfo { get; set; }
        #endregion

        #region Identity (new quote workflow)
        public string QuotationName { get; set; }
        public string ProjectName { get; set; }
        public Guid ClientID { get; set; }
        public Guid ParentClientID { get; set; }
        public string ClientIntegrationID { get; set; }
        /// <summary>The quote's contact; setting a stored contact makes it the quote's client.</summary>
        public ClientsStruct clientinfo
        {
            get { return m_oClientInfo; }
            set
            {
                m_oClientInfo = value;
                if (value.ClientID != Guid.Empty)
                {
                    ClientID = value.ClientID;
                }
            }
        }
        private ClientsStruct m_oClientInfo;
        public ChildQuoteTypes ChildType { get; set; }
        public bool StartedAsPO { get; set; }
        public int QuoteTemplateID { get; set; }
        /// <summary>True only while a new quote is being added to the window.</summary>
        public bool IsNewQuote { get; set; }
        /// <summary>True when the quote has changes not saved.</summary>
        public bool IsDirty { get; private set; }
        /// <summary>The quote preferences XML.</summary>
        public string Preferences { get; set; }
        public float TwoStepMarginAmtPreference { get; set; }
        public float TwoStepMarginPctPreference { get; set; }
        /// <summary>Promotional customer prices of the lines.</summary>
        public CustomerPriceItemDictionary CustomerPriceItems { get; set; }

        /// <summary>Marks the quote changed or unchanged.</summary>
        public void OnSetQuoteDirty(bool Dirty, clsQuotation Quote)
        {
            Quote.IsDirty = Dirty;
        }

        public void SetMarkupType(MarkupTypes MarkupType)
        {
            this.MarkupType = MarkupType;
        }

        /// <summary>
        /// The quote preferences XML: the quote-level markups, taxes, freight, labor and
        /// disclaimer, the discount and customer list price codes, the markup type and the
        /// configurator preferences (numbers in invariant culture).
        /// </summary>
        public static string GeneratePreferencesXML(ZALDETIA.CommonLibrary.Preferences.clsPreferencesList ConfiguratorPreferences, float MarginAmt, float MarginPct,
            double Tax1, double Tax2, float FreightPct, float FreightAmt, float LaborAmt, float LaborPct, bool FreightTaxable, bool LaborTaxable,
            string Disclaimer, float TwoStepMarginAmt, float TwoStepMarginPct, ZALDETIA.CommonLibrary.NameValue.DiscountCodeList DiscountCodes,
            ZALDETIA.CommonLibrary.NameValue.DiscountCodeList CustomerListPriceCodes, float CPCMarginAmt, float CPCMarginPct, object TouchTimePreferences,
            MarkupTypes MarkupType, PricingProfile PricingProfile = null)
        {
            System.Globalization.CultureInfo ci = System.Globalization.CultureInfo.InvariantCulture;
            System.Xml.Linq.XElement oPrefs = new System.Xml.Linq.XElement("QuotePreferences",
                new System.Xml.Linq.XElement("MarkupAmt", MarginAmt.ToString(ci)),
                new System.Xml.Linq.XElement("MarkupPct", MarginPct.ToString(ci)),
                new System.Xml.Linq.XElement("Tax1", Tax1.ToString(ci)),
                new System.Xml.Linq.XElement("Tax2", Tax2.ToString(ci)),
                new System.Xml.Linq.XElement("FreightPct", FreightPct.ToString(ci)),
                new System.Xml.Linq.XElement("FreightAmt", FreightAmt.ToString(ci)),
                new System.Xml.Linq.XElement("LaborAmt", LaborAmt.ToString(ci)),
                new System.Xml.Linq.XElement("LaborPct", LaborPct.ToString(ci)),
                new System.Xml.Linq.XElement("FreightTaxable", FreightTaxable),
                new System.Xml.Linq.XElement("LaborTaxable", LaborTaxable),
                new System.Xml.Linq.XElement("Disclaimer", Disclaimer ?? string.Empty),
                new System.Xml.Linq.XElement("TwoStepMarkupAmt", TwoStepMarginAmt.ToString(ci)),
                new System.Xml.Linq.XElement("TwoStepMarkupPct", TwoStepMarginPct.ToString(ci)),
                new System.Xml.Linq.XElement("CPCMarkupAmt", CPCMarginAmt.ToString(ci)),
                new System.Xml.Linq.XElement("CPCMarkupPct", CPCMarginPct.ToString(ci)),
                new System.Xml.Linq.XElement("MarkupType", MarkupType.ToString()),
                new System.Xml.Linq.XElement("ConfiguratorPreferences", System.Linq.Enumerable.Select(ConfiguratorPreferences ?? new ZALDETIA.CommonLibrary.Preferences.clsPreferencesList(),
                    p => new System.Xml.Linq.XElement("Preference", new System.Xml.Linq.XAttribute("Group", p.GroupName ?? string.Empty), new System.Xml.Linq.XAttribute("Header", p.HeaderName ?? string.Empty),
                        new System.Xml.Linq.XAttribute("Name", p.Name ?? string.Empty), new System.Xml.Linq.XAttribute("Answer", p.AnswerName ?? string.Empty),
                        new System.Xml.Linq.XAttribute("Value", p.AnswerValue ?? string.Empty), new System.Xml.Linq.XAttribute("BrandID", p.BrandID)))));
            return oPrefs.ToString();
        }
        #endregion

        #region Pricing settings
        public MarkupTypes MarkupType { get; set; }
        public QuoteTypes QuoteType { get; set; }
        public TwoStepCompanyMarkupPriceTypes TwoStepCompanyMarkupPriceType { get; set; }
        #endregion

        #region Totals
        public double TotalCustomerPrice { get; set; }
        public double TotalDealerPrice { get; set; }
        public double TotalSalesTax { get; set; }
        public double TotalFreightCharges { get; set; }

        public double TotalDealerTax1 { get; set; }
        public bool TotalDealerTax1OverRide { get; set; }
        public double TotalDealerTax2 { get; set; }
        public bool TotalDealerTax2OverRide { get; set; }
        public double TotalDealerSH { get; set; }
        public bool TotalDealerSHOverRide { get; set; }
        public double TotalDealerMisc { get; set; }
        public bool TotalDealerMiscOverRide { get; set; }
        public double TotalDealerH { get; set; }
        public bool TotalDealerHOverRide { get; set; }

        public decimal TotalSurtaxAmt { get; set; }
        public decimal TotalSurtaxRate { get; set; }
        public decimal TotalSurtaxLimit { get; set; }
        #endregion

        /// <summary>
        /// Sum of the cash deposits less their refunds; deposits not yet completed count only when
        /// asked for, voided ones never.
        /// </summary>
        public double CashDepositsTotal(bool includeIncompletePayments)
        {
            decimal total = 0;
            foreach (QuotePayment deposit in CashDeposits)
            {
                if (deposit.Completed || (includeIncompletePayments && deposit.CanComplete()))
                    total += deposit.IsRefund ? -deposit.Amount : deposit.Amount;
            }
            return (double)total;
        }

        public IEnumerator GetEnumerator()
        {
            return LineItemMasters.GetEnumerator();
        }

        #region Used by the server data layer (part 048)
        public System.Collections.Generic.List<QuoteAttachmentBase> QuoteAttachments { get; set; } = new System.Collections.Generic.List<QuoteAttachmentBase>();
        /// <summary>The project the quote belongs to; below 0 when not yet looked up.</summary>
        public int ProjectID { get; set; } = -1;
        public ProjectData ProjectInfo { get; set; }
        public Opportunity Opportunity { get; set; } = new Opportunity();
        public int HashCodeTypeVersion { get; set; }
        public Guid MyBuildTokenId { get; set; }
        public DateTime PriceLockExpiration { get; set; }
        public DateTime PriceLockReference { get; set; }
        #endregion
    

        #region Used by the quote helpers (part 022)
        public Guid SourceQuoteID { get; set; }

        public string PONumber { get; set; }

        public bool ReadOnly { get; set; }

        public bool IsAlternateQuote { get; set; }

        public bool WasBooked { get; set; }

        public bool WasCertified { get; set; }

        public bool SpecialOrderQuote { get; set; }

        public bool SpecialOrderUserRequestedReview { get; set; }

        public bool KeepExtraFieldsOnCopy { get; set; }

        public DateTime CompletionDate { get; set; }

        public DateTime ContractDate { get; set; }

        public DateTime EngineeringDate { get; set; }

        public DateTime FirstSentToEngineeringDate { get; set; }

        public DateTime LoadDate { get; set; }

        public DateTime WorkflowQueueLastChangedDate { get; set; }

        /// <summary>The workflow step the quote waits in.</summary>
        public int WorkflowQueueQuoteStatus { get; set; }

        public QuoteVerificationStatuses QuoteVerificationStatus { get; set; }

        public Guid ShippingBranchID { get; set; }

        public int ClientDisclaimerID { get; set; }

        public int ClientTaxCodeID { get; set; }

        public int CurrencyID { get; set; }

        public int PriceBook { get; set; }

        public PricingProfile PricingProfile { get; set; }

        public Guid TwoStepCompanyID { get; set; }

        public ZALDETIA.CommonLibrary.NameValue.clsNamefValueList TwoStepCompanyDiscounts { get; set; }

        public double Tax3 { get; set; }

        public double Tax4 { get; set; }

        /// <summary>The next free item ID of the quote's lines.</summary>
        public int NextItemID { get; set; }

        /// <summary>The workflow of the quote; one with an empty QuoteID while none was started.</summary>
        public QuoteWFInfo QuoteWFInfo { get; set; } = new QuoteWFInfo();

        /// <summary>Masters deleted from the quote and not yet deleted from the database.</summary>
        public LineItemMasterList LineItemMasterListToDelete { get; set; } = new LineItemMasterList();

        /// <summary>The quote's payments: its cash deposits.</summary>
        public QuotePaymentList QuotePayments
        {
            get
            {
                QuotePaymentList oPayments = CashDeposits as QuotePaymentList;
                if (oPayments == null)
                {
                    oPayments = new QuotePaymentList();
                    if (CashDeposits != null)
                        oPayments.AddRange(CashDeposits);
                    CashDeposits = oPayments;
                }
                return oPayments;
            }
            set { CashDeposits = value; }
        }

        #region Quote preferences (read from and written to the Preferences XML)
        public ZALDETIA.CommonLibrary.Preferences.clsPreferencesList ConfiguratorPreferences { get; set; }

        public float MarginAmtPreference { get; set; }

        public float MarginPctPreference { get; set; }

        public float FreightAmtPreference { get; set; }

        public float FreightPctPreference { get; set; }

        public bool FreightTaxablePreference { get; set; }

        public float LaborAmtPreference { get; set; }

        public float LaborPctPreference { get; set; }

        public bool LaborTaxablePreference { get; set; }

        public string DisclaimerPreference { get; set; }

        public ZALDETIA.CommonLibrary.NameValue.DiscountCodeList DiscountCodePreferences { get; set; }

        public ZALDETIA.CommonLibrary.NameValue.DiscountCodeList CustomerListPriceCodePreferences { get; set; }

        public float CPCMarginAmtPreference { get; set; }

        public float CPCMarginPctPreference { get; set; }

        public object TouchTimePreferences { get; set; }

        /// <summary>The markup type the dealer's point of sale gave the quote.</summary>
        public MarkupTypes MarkupTypeFromDealerPoint { get; set; }
        #endregion

        /// <summary>Whether any master of the quote is a return.</summary>
        public bool ContainsReturns
        {
            get
            {
                foreach (clsLineItemMaster lim in LineItemMasters)
                {
                    if (lim.ReturnLIM != ReturnLIMTypes.NotReturnLIM)
                        return true;
                }
                return false;
            }
        }

        /// <summary>The number the next new line item master gets: LineNumberStart for the first, else the highest plus LineNumberSeed.</summary>
        public int NextLineItemNumber
        {
            get
            {
                int iMax = 0;
                foreach (clsLineItemMaster lim in LineItemMasters)
                {
                    if (lim.Number > iMax)
                        iMax = lim.Number;
                }
                return iMax == 0 ? LineNumberStart : iMax + LineNumberSeed;
            }
        }

        /// <summary>The number the next new line item master gets (the name the load-test wrapper, 031, and 041 read).</summary>
        public int NextLineItemMasterNumber
        {
            get { return NextLineItemNumber; }
        }

        // The program's line numbering settings (the load-test wrapper, 031, sets them from the settings).
        /// <summary>The step between line numbers.</summary>
        public static int LineNumberSeed { get; set; } = 1;
        /// <summary>The number of a quote's first line.</summary>
        public static int LineNumberStart { get; set; } = 1;
        /// <summary>Sub-line numbers are unique in the quote.</summary>
        public static bool UniqueMinorLineNumber { get; set; }
        /// <summary>Lines carry their purchase order side.</summary>
        public static bool EnablePOFunctionality { get; set; }

        /// <summary>When the server last stored the quote.</summary>
        public DateTime LastServerUpdate { get; set; }

        /// <summary>Changes with every save so that a stale copy of the quote is noticed.</summary>
        public Guid QuoteToken { get; private set; }

        public void UpdateQuoteToken()
        {
            QuoteToken = Guid.NewGuid();
        }

        public int LineItemMasterCount()
        {
            return LineItemMasters.Count;
        }

        public clsLineItemMaster GetLineItemMaster(Guid LineItemMasterID)
        {
            return LineItemMasters.GetLineItemMaster(LineItemMasterID);
        }

        /// <summary>Puts the edited master in the place of the master with its ID (adds it when there is none).</summary>
        public void EditLineItemMaster(clsLineItemMaster oLIM)
        {
            for (int i = 0; i < LineItemMasters.Count; i++)
            {
                if (LineItemMasters[i].LineItemMasterID == oLIM.LineItemMasterID)
                {
                    LineItemMasters[i] = oLIM;
                    return;
                }
            }
            LineItemMasters.Add(oLIM);
        }

        /// <summary>Takes the master off the quote; it is kept to be deleted when the quote is saved.</summary>
        /// <summary>Takes the master off the quote (found by its ID, so a copy of it takes the original off too).</summary>
        public void DeleteLineItemMaster(clsLineItemMaster oLIM)
        {
            LineItemMasters.Remove(LineItemMasters.GetLineItemMaster(oLIM.LineItemMasterID) ?? oLIM);
            oLIM.Deleted = true;
            LineItemMasterListToDelete.Add(oLIM);
        }

        /// <summary>Numbers the masters 1, 2, 3 ... in quote order.</summary>
        public void ResetLineItemMasterNumber()
        {
            int i = 1;
            foreach (clsLineItemMaster lim in LineItemMasters)
            {
                lim.Number = i;
                lim.NumberForDisplay = i;
                i++;
            }
        }

        public void RemoveZeroQuantityLineItemMasters()
        {
            foreach (clsLineItemMaster lim in LineItemMasters.ToArray())
            {
                if (lim.Quantity == 0)
                    LineItemMasters.Remove(lim);
            }
        }

        /// <summary>Takes the line items with no quantity off every master.</summary>
        public void ClearZeroQuantityLineItemMasters()
        {
            foreach (clsLineItemMaster lim in LineItemMasters)
            {
                lim.RemoveZeroQuantityLineItems();
            }
        }

        public void RemoveLineItemMastersWithNoLineItems()
        {
            foreach (clsLineItemMaster lim in LineItemMasters.ToArray())
            {
                if (lim.LineItems.Count == 0)
                    LineItemMasters.Remove(lim);
            }
        }

        /// <summary>Takes the installation masters (all of whose lines are labor) off the quote.</summary>
        public void RemoveInstallLIM()
        {
            foreach (clsLineItemMaster lim in LineItemMasters.ToArray())
            {
                if (lim.LineItems.Count > 0 && lim.LineItems.TrueForAll(li => li.ConfiguratorType == ConfiguratorTypes.CONFIGURATOR_TYPE_LABOR))
                    LineItemMasters.Remove(lim);
            }
        }

        public void ClearExtraFields()
        {
            ExtraFields = new ArrayList();
        }

        /// <summary>Locks the lines of masters whose brand the user may not quote.</summary>
        public void LockLinesWithDisallowedBrands(List<int> AllowedBrandIDs)
        {
            if (AllowedBrandIDs == null)
                return;
            foreach (clsLineItemMaster lim in LineItemMasters)
            {
                if (lim.BrandID != 0 && !AllowedBrandIDs.Contains(lim.BrandID))
                {
                    foreach (clsLineItem li in lim.LineItems)
                        li.IsLocked = true;
                }
            }
        }

        /// <summary>The masters of the quote by brand.</summary>
        public Dictionary<int, LineItemMasterList> GetLineItemMastersByBrands()
        {
            Dictionary<int, LineItemMasterList> dMasters = new Dictionary<int, LineItemMasterList>();
            foreach (clsLineItemMaster lim in LineItemMasters)
            {
                LineItemMasterList oList;
                if (!dMasters.TryGetValue(lim.BrandID, out oList))
                {
                    oList = new LineItemMasterList();
                    dMasters.Add(lim.BrandID, oList);
                }
                oList.Add(lim);
            }
            return dMasters;
        }

        /// <summary>The masters of one brand that are priced together (the tiered promotions of the quote screen, 009); deleted ones left out.</summary>
        public LineItemMasterList GetLineItemMastersToReprice(int BrandID)
        {
            LineItemMasterList oList = new LineItemMasterList();
            foreach (clsLineItemMaster lim in LineItemMasters)
            {
                if (lim.BrandID == BrandID && !lim.Deleted)
                    oList.Add(lim);
            }
            return oList;
        }

        /// <summary>The totals of the quote's lines of one brand (canceled and deleted lines left out).</summary>
        public BrandTotal GetBrandTotal(int BrandID)
        {
            LineItemMasterList oList = new LineItemMasterList();
            foreach (clsLineItemMaster lim in LineItemMasters)
            {
                if (lim.BrandID == BrandID)
                    oList.Add(lim);
            }
            BrandTotal oTotal = GetBrandTotal(oList);
            oTotal.BrandID = BrandID;
            return oTotal;
        }

        /// <summary>The totals of the given masters (canceled and deleted lines left out).</summary>
        public BrandTotal GetBrandTotal(LineItemMasterList Masters)
        {
            BrandTotal oTotal = new BrandTotal();
            foreach (clsLineItemMaster lim in Masters)
            {
                if (lim.Deleted)
                    continue;
                oTotal.Quantity += lim.Quantity;
                foreach (clsLineItem li in lim.LineItems)
                {
                    if (li.Deleted || li.Canceled == CanceledStatus.True)
                        continue;
                    oTotal.DealerTotal += li.DealerExtendedPrice;
                    oTotal.CustomerTotal += li.CustomerExtendedPrice;
                    oTotal.ListTotal += li.ListPrice * li.Quantity;
                }
            }
            return oTotal;
        }

        /// <summary>
        /// A copy of the quote: its masters (only LinesToCopy when given, with the Quantities
        /// given) and lines are copied; NewIDs gives the copy and its masters and lines new IDs.
        /// A shallow copy shares the charges, discounts and attachments of the quote.
        /// </summary>
        public clsQuotation SmartClone(bool NewIDs, bool KeepLineNumbers, List<Guid> LinesToCopy, Dictionary<Guid, float> Quantities,
            bool CopyCharges, bool Shallow, bool CopyDiscounts, bool CopyAttachments)
        {
            clsQuotation copy = (clsQuotation)MemberwiseClone();
            if (NewIDs)
                copy.QuotationID = Guid.NewGuid();
            copy.LineItemMasters = new LineItemMasterList();
            copy.LineItemMasterListToDelete = new LineItemMasterList();
            foreach (clsLineItemMaster lim in LineItemMasters)
            {
                if (LinesToCopy != null && !LinesToCopy.Contains(lim.LineItemMasterID))
                    continue;
                clsLineItemMaster oCopy = lim.SmartClone(lim.Number, !NewIDs);
                oCopy.SourceLineItemMaster = lim.LineItemMasterID;
                float fQuantity;
                if (Quantities != null && Quantities.TryGetValue(lim.LineItemMasterID, out fQuantity))
                    oCopy.SetPricesQuantity(fQuantity, true, true);
                copy.LineItemMasters.Add(oCopy);
            }
            if (!KeepLineNumbers)
                copy.ResetLineItemMasterNumber();
            copy.ExtraFields = ExtraFields == null ? null : new ArrayList(ExtraFields);
            copy.ChildQuotes = new List<QuoteRelationShip>();
            copy.m_dSpecialHeaderData = new Dictionary<string, string>(m_dSpecialHeaderData, StringComparer.OrdinalIgnoreCase);
            if (!Shallow)
            {
                copy.SetupCharges = new SetupChargeList();
                if (CopyCharges)
                    copy.SetupCharges.AddRange(SetupCharges);
                copy.QuoteDiscounts = new QuoteDiscountList();
                if (CopyDiscounts)
                    copy.QuoteDiscounts.AddRange(QuoteDiscounts);
                copy.InsuranceCharges = new InsuranceChargeList();
                copy.InsuranceCharges.AddRange(InsuranceCharges);
                QuotePaymentList oPayments = new QuotePaymentList();
                oPayments.AddRange(QuotePayments);
                copy.CashDeposits = oPayments;
            }
            return copy;
        }

        /// <summary>A full copy of the quote (every master, its line numbers, charges, discounts and attachments).</summary>
        public clsQuotation SmartClone(bool NewIDs)
        {
            return SmartClone(NewIDs, true, null, null, true, false, true, true);
        }

        /// <summary>
        /// A child quote made from this one (a service order, a return ...): a full copy with new IDs whose
        /// masters point back at this quote's masters (SourceLineItemMaster), reset as a new quote and of the
        /// child type given; its lines point back at theirs (SourceLineItem). Its special order units need approval again; SetSpecialOrderPricesToNoCosting
        /// (vendor-independent pricing, see ResetLIMFieldsForCopy) clears their set prices.
        /// </summary>
        public clsQuotation CreateChildQuote(ChildQuoteTypes ChildType, bool SetSpecialOrderPricesToNoCosting)
        {
            clsQuotation child = SmartClone(true, false, null, null, true, false, true, true);
            child.ResetFieldsForCopy(false, false, null, false, false);
            child.ResetLIMFieldsForCopy(true, false, SetSpecialOrderPricesToNoCosting, false);
            foreach (clsLineItemMaster lim in child.LineItemMasters)
            {
                foreach (clsLineItem li in lim.LineItems)
                    li.SourceLineItem = li.OriginalLineItemID;
            }
            child.ChildType = ChildType;
            child.IsAlternateQuote = false;
            return child;
        }

        /// <summary>Copies the masters deleted from this quote into the target quote's list of masters to delete.</summary>
        public void CloneDeletedLines(clsQuotation Target, bool NewIDs)
        {
            foreach (clsLineItemMaster lim in LineItemMasterListToDelete)
            {
                Target.LineItemMasterListToDelete.Add(lim.SmartClone(lim.Number, !NewIDs));
            }
        }

        /// <summary>Clears what a copy must not take from its source (a copy of the whole quote, 031).</summary>
        public void ResetFieldsForCopy()
        {
            ResetFieldsForCopy(false, false, null, false, true);
        }

        /// <summary>
        /// Clears what a copy or an alternate must not take from its source: number, order and
        /// workflow state, and (as asked) the ship date, the date requested and the named fields.
        /// </summary>
        public void ResetFieldsForCopy(bool ClientChanged, bool ResetShipDate, string FieldsToReset, bool ResetDateRequested, bool IsCopy)
        {
            QuoteNumber = string.Empty;
            Status = QuoteStatus.Quote;
            CreationDate = DateTime.Now;
            OrderDate = DateTime.MinValue;
            FirstOrderDate = DateTime.MinValue;
            FirstSentToEngineeringDate = DateTime.MinValue;
            EngineeringDate = DateTime.MinValue;
            Cancled = CanceledStatus.False;
            WasBooked = false;
            WasCertified = false;
            ReadOnly = false;
            QuoteWFInfo = new QuoteWFInfo();
            ChildQuotes = new List<QuoteRelationShip>();
            if (ResetShipDate)
                ShipDate = DateTime.MinValue;
            if (ResetDateRequested)
                DateRequested = DateTime.MinValue;
            if (ClientChanged)
                ClientTaxCodeID = 0;
            if (!string.IsNullOrEmpty(FieldsToReset))
            {
                foreach (string sField in FieldsToReset.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    System.Reflection.PropertyInfo oProperty = GetType().GetProperty(sField.Trim());
                    if (oProperty != null && oProperty.CanWrite && oProperty.PropertyType == typeof(string))
                        oProperty.SetValue(this, string.Empty, null);
                }
            }
        }

        /// <summary>
        /// Clears the engineering state of the copied lines: the special order approval (when
        /// asked), the special order BOM (when asked) and the engineering time.
        /// </summary>
        public void ResetLIMFieldsForCopy(bool RemoveSpecialOrderApproval, bool PKSetsSpecialOrderPrice, bool SetSpecialOrderPricesToNoCosting, bool ResetSpecialOrderBOM)
        {
            foreach (clsLineItemMaster lim in LineItemMasters)
            {
                lim.LastEngineeringTime = DateTime.MinValue;
                foreach (clsLineItem li in lim.LineItems)
                {
                    if (RemoveSpecialOrderApproval && li.SpecialOrderUnit)
                    {
                        li.SpecialOrderApproval = false;
                        li.SpecialOrderProcessComplete = false;
                        li.specialOrderStatus = SpecialOrderStatus.NeedForEngineering;
                        if (!PKSetsSpecialOrderPrice && SetSpecialOrderPricesToNoCosting)
                            li.SpecialUnitPricingSet = false;
                    }
                    if (ResetSpecialOrderBOM)
                        li.SpecialOrderBOM = null;
                }
            }
        }
        #endregion
    

        #region Special header data and ordering (the customer add-ons 038 and 041)
        private Dictionary<string, string> m_dSpecialHeaderData = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>A value kept on the quote's header by name (compared without regard to case); empty when none is set.</summary>
        public string GetSpecialHeaderData(string Name)
        {
            string sValue;
            return m_dSpecialHeaderData.TryGetValue(Name, out sValue) ? sValue : string.Empty;
        }

        /// <summary>The value of that name read as true or false; false when none is set or it is no boolean.</summary>
        public bool GetSpecialHeaderDataBool(string Name)
        {
            bool bValue;
            return bool.TryParse(GetSpecialHeaderData(Name), out bValue) && bValue;
        }

        public void SetSpecialHeaderData(string Name, string Value)
        {
            m_dSpecialHeaderData[Name] = Value ?? string.Empty;
        }

        /// <summary>Keeps a date under that name, written in the invariant culture.</summary>
        public void SetSpecialHeaderDataDate(string Name, DateTime Value)
        {
            SetSpecialHeaderData(Name, Value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>The signed quote-status certificate sent with an order (SubmitOrderHelper.GenerateXMLCertificate).</summary>
        public string XMLCertificate { get; set; }
        #endregion

        #region Used by the quote helpers (part 022), lists
        /// <summary>The brands the quote may hold lines of (none until the brand filter fills it).</summary>
        public List<int> BrandsAllowed { get; set; } = new List<int>();

        /// <summary>The quotes made from this one (returns, service orders, adjustments).</summary>
        public List<QuoteRelationShip> ChildQuotes { get; set; } = new List<QuoteRelationShip>();
        #endregion
    

        #region Used by the quote export (part 022)
        /// <summary>
        /// The quote as export XML: the quote's fields, then its line item masters and their line
        /// items, each with its id (value attribute), its drawing (serializeddrawingprimes, Base64)
        /// and empty dxf and bmp nodes that the export fills with the rendered drawing, and its
        /// further drawings. Two step prices are written for a two step user only.
        /// </summary>
        public string GetExportSerialization(bool IsTwoStepper)
        {
            System.Globalization.CultureInfo ci = System.Globalization.CultureInfo.InvariantCulture;
            System.Xml.Linq.XElement oLIMs = new System.Xml.Linq.XElement("lineitemmasters");
            foreach (clsLineItemMaster lim in LineItemMasters)
            {
                System.Xml.Linq.XElement oLIs = new System.Xml.Linq.XElement("lineitems");
                foreach (clsLineItem li in lim.LineItems)
                {
                    System.Xml.Linq.XElement oLI = new System.Xml.Linq.XElement("lineitem",
                        new System.Xml.Linq.XElement("id", new System.Xml.Linq.XAttribute("value", li.LineItemID)),
                        new System.Xml.Linq.XElement("number", li.Number),
                        new System.Xml.Linq.XElement("description", li.Description ?? string.Empty),
                        new System.Xml.Linq.XElement("quantity", li.Quantity.ToString(ci)),
                        new System.Xml.Linq.XElement("listprice", li.ListPrice.ToString(ci)),
                        new System.Xml.Linq.XElement("dealerprice", li.DealerPrice.ToString(ci)),
                        new System.Xml.Linq.XElement("customerprice", li.CustomerPrice.ToString(ci)),
                        new System.Xml.Linq.XElement("serializeddrawingprimes", ExportDrawing(li.SerializedDrawingPrimes)),
                        new System.Xml.Linq.XElement("dxf"),
                        new System.Xml.Linq.XElement("bmp"),
                        ExportDrawings(li.AdditionalDrawings));
                    if (IsTwoStepper)
                        oLI.Add(new System.Xml.Linq.XElement("twostepprice", li.TwoStepPrice.ToString(ci)));
                    oLIs.Add(oLI);
                }
                oLIMs.Add(new System.Xml.Linq.XElement("lineitemmaster",
                    new System.Xml.Linq.XElement("id", new System.Xml.Linq.XAttribute("value", lim.LineItemMasterID)),
                    new System.Xml.Linq.XElement("number", lim.NumberForDisplay),
                    new System.Xml.Linq.XElement("description", lim.Description ?? string.Empty),
                    new System.Xml.Linq.XElement("quantity", lim.Quantity.ToString(ci)),
                    new System.Xml.Linq.XElement("serializeddrawingprimes", ExportDrawing(lim.SerializedDrawingPrimes)),
                    new System.Xml.Linq.XElement("dxf"),
                    new System.Xml.Linq.XElement("bmp"),
                    ExportDrawings(lim.AdditionalDrawings),
                    oLIs));
            }
            System.Xml.Linq.XElement oQuote = new System.Xml.Linq.XElement("quote",
                new System.Xml.Linq.XAttribute("CultureInfo", System.Globalization.CultureInfo.CurrentCulture.Name),
                new System.Xml.Linq.XElement("id", new System.Xml.Linq.XAttribute("value", QuotationID)),
                new System.Xml.Linq.XElement("quotenumber", QuoteNumber ?? string.Empty),
                new System.Xml.Linq.XElement("quotationname", QuotationName ?? string.Empty),
                new System.Xml.Linq.XElement("projectname", ProjectName ?? string.Empty),
                new System.Xml.Linq.XElement("status", Status.ToString()),
                new System.Xml.Linq.XElement("totalcustomerprice", TotalCustomerPrice.ToString(ci)),
                oLIMs);
            return oQuote.ToString(System.Xml.Linq.SaveOptions.DisableFormatting);
        }

        private static string ExportDrawing(System.IO.Stream Primes)
        {
            if (Primes == null || !Primes.CanRead)
                return string.Empty;
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            if (Primes.CanSeek)
                Primes.Position = 0;
            Primes.CopyTo(ms);
            if (Primes.CanSeek)
                Primes.Position = 0;
            return Convert.ToBase64String(ms.ToArray());
        }

        private static System.Xml.Linq.XElement ExportDrawings(LineItemDrawingList Drawings)
        {
            System.Xml.Linq.XElement oDrawings = new System.Xml.Linq.XElement("AdditionalDrawings");
            if (Drawings == null)
                return oDrawings;
            foreach (LineItemDrawing oDrawing in Drawings)
            {
                oDrawings.Add(new System.Xml.Linq.XElement("drawing",
                    new System.Xml.Linq.XElement("Name", oDrawing.Name ?? string.Empty),
                    new System.Xml.Linq.XElement("DrawingSection", oDrawing.DrawingSection),
                    new System.Xml.Linq.XElement("Primary", false),
                    new System.Xml.Linq.XElement("dxf"),
                    new System.Xml.Linq.XElement("bmp")));
            }
            return oDrawings;
        }
        #endregion

        #region Used by the line-item list (026)
        /// <summary>The quote's tablet (touch quote) data; null when the quote was not made on a tablet.</summary>
        public TouchQuote TouchQuote { get; set; }
        /// <summary>The kind of service order (child quotes of type ServiceOrder).</summary>
        public ServiceTypes ServiceType { get; set; }
        #endregion

        #region Binary Serialization
        private const short m_iBinarySerializeVersion = 1; // If you change the serialization methods, INCREMENT THIS!

        /// <summary>
        /// The quote's identity, dates, state, pricing settings and totals, then its line item
        /// masters (each with its line items); the field order here must match
        /// LoadBinarySerialization exactly.
        /// </summary>
        protected override byte[] GetBinarySerialization(SerializationWriter writer, bool CalledFromParent)
        {
            writer.WriteOptimized(m_iBinarySerializeVersion);
            writer.Write(QuotationID);
            writer.WriteOptimized(QuoteNumber);
            writer.WriteOptimized(UserQuoteNumber);
            writer.WriteOptimized(QuotationName);
            writer.WriteOptimized(ProjectName);
            writer.WriteOptimized(DealerPONumber);
            writer.WriteOptimized(PONumber);
            writer.WriteOptimized(Notes);
            writer.WriteOptimized(Preferences);
            writer.Write(ClientID);
            writer.Write(ParentClientID);
            writer.WriteOptimized(ClientIntegrationID);
            writer.Write(ShippingZoneID);
            writer.Write(CreationDate);
            writer.Write(OrderDate);
            writer.Write(FirstOrderDate);
            writer.Write(ExpirationDate);
            writer.Write(DateRequested);
            writer.Write(ShipDate);
            writer.WriteOptimized((int)Status);
            writer.WriteOptimized((int)Cancled);
            writer.WriteOptimized((int)ChildType);
            writer.WriteOptimized((int)QuoteType);
            writer.WriteOptimized((int)MarkupType);
            writer.WriteOptimized(BusinessSegment);
            writer.WriteOptimized(ProjectID);
            writer.WriteOptimized(CurrencyID);
            writer.WriteOptimized(PriceBook);
            writer.Write(ShippingBranchID);
            writer.WriteOptimized(NextItemID);
            writer.Write(ReadOnly);
            writer.Write(IsAlternateQuote);
            writer.Write(SpecialOrderQuote);
            writer.Write(TotalCustomerPrice);
            writer.Write(TotalDealerPrice);
            writer.Write(TotalSalesTax);
            writer.Write(TotalFreightCharges);
            writer.Write(Tax3);
            writer.Write(Tax4);
            writer.WriteOptimized(LineItemMasters.Count);
            foreach (clsLineItemMaster lim in LineItemMasters)
                lim.GetBinarySerialization(writer);
            return SerializationWriter.ReturnData(writer, CalledFromParent);
        }

        protected override void LoadBinarySerialization(SerializationReader reader, bool CalledFromParent)
        {
            if (reader.ReadOptimizedInt16() != m_iBinarySerializeVersion)
                throw new Exception(SerializationReader.GetVersionMismatchMessage());
            QuotationID = reader.ReadGuid();
            QuoteNumber = reader.ReadOptimizedString();
            UserQuoteNumber = reader.ReadOptimizedString();
            QuotationName = reader.ReadOptimizedString();
            ProjectName = reader.ReadOptimizedString();
            DealerPONumber = reader.ReadOptimizedString();
            PONumber = reader.ReadOptimizedString();
            Notes = reader.ReadOptimizedString();
            Preferences = reader.ReadOptimizedString();
            ClientID = reader.ReadGuid();
            ParentClientID = reader.ReadGuid();
            ClientIntegrationID = reader.ReadOptimizedString();
            ShippingZoneID = reader.ReadGuid();
            CreationDate = reader.ReadDateTime();
            OrderDate = reader.ReadDateTime();
            FirstOrderDate = reader.ReadDateTime();
            ExpirationDate = reader.ReadDateTime();
            DateRequested = reader.ReadDateTime();
            ShipDate = reader.ReadDateTime();
            Status = (QuoteStatus)reader.ReadOptimizedInt32();
            Cancled = (CanceledStatus)reader.ReadOptimizedInt32();
            ChildType = (ChildQuoteTypes)reader.ReadOptimizedInt32();
            QuoteType = (QuoteTypes)reader.ReadOptimizedInt32();
            MarkupType = (MarkupTypes)reader.ReadOptimizedInt32();
            BusinessSegment = reader.ReadOptimizedInt32();
            ProjectID = reader.ReadOptimizedInt32();
            CurrencyID = reader.ReadOptimizedInt32();
            PriceBook = reader.ReadOptimizedInt32();
            ShippingBranchID = reader.ReadGuid();
            NextItemID = reader.ReadOptimizedInt32();
            ReadOnly = reader.ReadBoolean();
            IsAlternateQuote = reader.ReadBoolean();
            SpecialOrderQuote = reader.ReadBoolean();
            TotalCustomerPrice = reader.ReadDouble();
            TotalDealerPrice = reader.ReadDouble();
            TotalSalesTax = reader.ReadDouble();
            TotalFreightCharges = reader.ReadDouble();
            Tax3 = reader.ReadDouble();
            Tax4 = reader.ReadDouble();
            LineItemMasters = new LineItemMasterList();
            int iCount = reader.ReadOptimizedInt32();
            for (int i = 0; i < iCount; i++)
            {
                clsLineItemMaster lim = new clsLineItemMaster();
                lim.LoadBinarySerialization(reader);
                LineItemMasters.Add(lim);
            }
            if (!CalledFromParent)
                reader.Close();
        }
        #endregion
    
        #region Read by the customer programming points (PeldaRo, part 041)
        /// <summary>The code of the quote's payment terms.</summary>
        public string PayTermsCode { get; set; }
        /// <summary>The error found on the quote and its message (QuoteErrors.NoError when none).</summary>
        public QuoteErrors QuoteError { get; set; }
        public string QuoteErrorMessage { get; set; }
        /// <summary>The ship date may not be changed by the user.</summary>
        public bool ShipDateLocked { get; set; }
        /// <summary>The quotes this one was made from (QuoteRelationShip items).</summary>
        public ArrayList ParentQuotes { get; set; } = new ArrayList();
        public DateTime CustomerDeliveryDate { get; set; }
        public Guid ShippingMethodID { get; set; }

        /// <summary>The completed cash deposits (refunds subtracted).</summary>
        public decimal CashDepositsTotal()
        {
            return (decimal)CashDepositsTotal(false);
        }

        /// <summary>The longest lead time (days) of the quote's line items; 0 when it has none.</summary>
        public int GetLongestLineItemLeadTime()
        {
            int iLongest = 0;
            foreach (clsLineItemMaster oLIM in LineItemMasters)
            {
                foreach (clsLineItem oLI in oLIM.LineItems)
                {
                    iLongest = Math.Max(iLongest, oLI.LeadTime);
                }
            }
            return iLongest;
        }

        /// <summary>Whether every line item has its lead time (a quote with no lines has them all).</summary>
        public bool LeadTimesComplete()
        {
            foreach (clsLineItemMaster oLIM in LineItemMasters)
            {
                foreach (clsLineItem oLI in oLIM.LineItems)
                {
                    if (oLI.LeadTime <= 0)
                        return false;
                }
            }
            return true;
        }
        #endregion
}
}
