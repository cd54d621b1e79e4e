using System;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.IDataAccess
{
    /// <summary>
    /// The program's quote data (the local database, or the server's for manufacturer users).
    /// </summary>
    public interface IDataAccess
    {
        /// <summary>Fills the quote whose QuotationID is set; false when it is not stored.</summary>
        bool LoadQuote(ref clsQuotation Quote);

        /// <summary>Stores the quote (new or changed).</summary>
        void SaveQuote(clsQuotation Quote);

        /// <summary>The rights XML of a client (with its parent's).</summary>
        string GetClientSecurityXML(Guid ParentClientID, Guid ClientID);

        /// <summary>The signed-in user's rights XML for a client.</summary>
        string GetUserClientSecurity(Guid ClientID);

        CustomerPriceItemDictionary GetQuoteCustomerPriceItems(Guid ClientID, Guid QuoteID);

        /// <summary>The IDs of the brands the user may work with (for the client, when one is given).</summary>
        System.Collections.Generic.List<int> GetBrandsAllowed(ZALDETIA.CommonLibrary.Brands.BrandFilterType BrandFilter, Guid UserID, Guid? ClientID, bool IncludeInactive);

        /// <summary>The installed configurators with their newest catalogue versions (test versions too, when asked).</summary>
        ZALDETIA.CommonLibrary.ConfiguratorStructList GetAllConfigurators(bool IncludeTestPK);

        /// <summary>The ID of the installed configurator of a kind (Guid.Empty when none is installed).</summary>
        Guid GetConfiguratorID(ZALDETIA.CommonLibrary.ConfiguratorTypes ConfiguratorType);

        /// <summary>The disclaimer the user accepts when signing off a quote's attributes; empty when there is none.</summary>
        string GetAttributeSignOffDisclaimer();
    }
}
