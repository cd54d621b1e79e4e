using System;
using System.Collections;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// A quote: its line item masters, quote discounts, setup and insurance charges, payments and
    /// the totals that pricing writes back. Enumerating a quote walks its line item masters.
    /// </summary>
    public class clsQuotation : IEnumerable
    {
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
        public clsQuoteHeader QuoteHeader { get; set; }
        public ArrayList ExtraFields { get; set; }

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
            MarkupTypes MarkupType, PricingProfile PricingProfile)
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
                new System.Xml.Linq.XElement("ConfiguratorPreferences", ConfiguratorPreferences == null ? 0 : ConfiguratorPreferences.Count));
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
        /// Sum of the cash deposits; deposits not yet completed count only when asked for.
        /// </summary>
        public double CashDepositsTotal(bool includeIncompletePayments)
        {
            double total = 0;
            foreach (CashDeposit deposit in CashDeposits)
            {
                if (deposit.Completed || includeIncompletePayments)
                    total += deposit.Amount;
            }
            return total;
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
    }
}
