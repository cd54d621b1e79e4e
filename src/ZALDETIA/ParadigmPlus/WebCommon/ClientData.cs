// Missing type of the server data layer (part 048), written from its callers.
using System;

namespace ZALDETIA.ParadigmPlus.WebCommon
{
    /// <summary>A client (dealer) record as the server keeps it. -1 marks the markup and tax values that are not set.</summary>
    public class ClientData
    {
        /// <summary>
        /// ClientID keeps Guid.Empty until it is set, because the constructor does not assign it,
        /// so an empty Guid here means the record has no identity yet.
        /// </summary>
        public Guid ClientID { get; set; }
        public string ClientName { get; set; }
        public string BillName { get; set; }
        public string BillAddress1 { get; set; }
        public string BillAddress2 { get; set; }
        public string BillAddress3 { get; set; }
        public string BillCity { get; set; }
        public string BillState { get; set; }
        public string BillZip { get; set; }
        public string BillCounty { get; set; }
        public string BillCountry { get; set; }
        public string BillPhone { get; set; }
        public string BillMobilePhone { get; set; }
        public string BillFax { get; set; }
        public string BillTo { get; set; }
        public string Email { get; set; }
        public string IntegrationID { get; set; }
        public string IntegrationGroup { get; set; }
        public string ExtraData { get; set; }
        /// <summary>
        /// The constructor makes this an array of 25 slots, each null until filled. The setter can
        /// still replace it with an array of any length, or with null.
        /// </summary>
        public string[] ExtraFields { get; set; }
        /// <summary>
        /// The four markup limits share the -1 marker for unset. A limit of 0 is therefore a real
        /// bound, so readers should test for -1 rather than for zero.
        /// </summary>
        public float MinMarkupPct { get; set; }
        public float MaxMarkupPct { get; set; }
        public float MinMarkupAmt { get; set; }
        public float MaxMarkupAmt { get; set; }
        public int MarkupType { get; set; }
        public string clientSecurityXML { get; set; }
        public double Tax1 { get; set; }
        public double Tax2 { get; set; }
        public int ClientTaxCodeID { get; set; }
        public string Comment { get; set; }
        public string ClientTerms { get; set; }
        public bool CreditHold { get; set; }
        public double CreditLimit { get; set; }
        public double CreditBalance { get; set; }
        public bool ClientHasCreditLimit { get; set; }
        public bool AutomaticOrderHold { get; set; }
        public int AutomaticOrderHoldDuration { get; set; }
        public bool PrepayStatus { get; set; }
        public int ProductionPriority { get; set; }
        public int Status { get; set; }
        /// <summary>
        /// Like ClientID and SalesRepID, this Guid stays Guid.Empty when no default ship address
        /// has been assigned.
        /// </summary>
        public Guid DefaultShipAddressID { get; set; }
        public bool NeedsAttention { get; set; }
        public int OrderAckType { get; set; }
        public int InvoiceMethod { get; set; }
        public string CurrencyCode { get; set; }
        public int CurrencyID { get; set; }
        public bool UseShipToFax { get; set; }
        /// <summary>
        /// Nullable, so "no card" (null, the default) is kept apart from a card whose id is 0.
        /// </summary>
        public int? CreditCardID { get; set; }
        public Guid SalesRepID { get; set; }
        public int SalesTerritoryID { get; set; }
        public bool PORequired { get; set; }
        public bool ContractAdjustments { get; set; }
        public bool Installation { get; set; }
        public double CustomUpcharge { get; set; }
        public bool RequireQuoteVerification { get; set; }
        public int DealerClientType { get; set; }
        /// <summary>
        /// Not set by the constructor, so it reads DateTime.MinValue until a pricing update time is
        /// stored.
        /// </summary>
        public DateTime LastPricingUpdate { get; set; }
        public int ReleaseScreensOption { get; set; }
        public bool UseCustomerListPriceCodes { get; set; }
        public double QuoteClientMarkupSetupCharge { get; set; }
        public bool UsedForTesting { get; set; }
        public bool RequiresRetention { get; set; }
        public double DefaultRetentionPct { get; set; }
        public int DefaultHeldItemDeliveryMethod { get; set; }
        public int RetentionBillDateTimespan { get; set; }
        public string InvoiceEDIAssembly { get; set; }
        public string InvoiceEDIClass { get; set; }
        public string InvoiceEDIPath { get; set; }
        public string OrderAckEDIAssembly { get; set; }
        public string OrderAckEDIClass { get; set; }
        public string OrderAckEDIDirectory { get; set; }
        public bool TwoStep { get; set; }
        public bool AutoInvoice { get; set; }
        public bool AutoSendInvoice { get; set; }
        public string OrderIntegrationAssembly { get; set; }
        public string OrderIntegrationClass { get; set; }
        public string OrderIntegrationCaption { get; set; }
        public bool AllowTwoStepCompanyDiscounts { get; set; }
        public bool EnableAutoGenerateSentQuoteXMLFile { get; set; }

        /// <summary>
        /// The constructor sets only the extra fields and the six -1 markers. Every other member
        /// keeps its language default: null strings, false flags, zero numbers, Guid.Empty ids,
        /// DateTime.MinValue and a null CreditCardID.
        /// </summary>
        public ClientData()
        {
            ExtraFields = new string[25];
            // Markup values are float and -1 is stored exactly, so an equality test against -1f is
            // reliable.
            MinMarkupPct = -1f;
            MaxMarkupPct = -1f;
            MinMarkupAmt = -1f;
            MaxMarkupAmt = -1f;
            // The taxes are double rather than float, so the unset test must compare against -1d.
            Tax1 = -1d;
            Tax2 = -1d;
        }
    }
}
