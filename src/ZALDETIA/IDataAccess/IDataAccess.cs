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

        /// <summary>The brands known here (the line-item list looks for their logos).</summary>
        ZALDETIA.CommonLibrary.Brands.CPBrandList GetAllBrands(bool IncludeInactive);

        /// <summary>The client tax code with its two rates; null when none is stored under the ID.</summary>
        ZALDETIA.CommonLibrary.ClientTaxCode GetClientTaxCode(int ClientTaxCodeID);

        /// <summary>The quote's preferences (with the user's own for the names the quote does not hold, when asked).</summary>
        ZALDETIA.CommonLibrary.Preferences.clsPreferencesList GetQuotePreferences(Guid QuoteID, bool IncludeUserPreferences);

        /// <summary>Reads an attachment's file into AttachmentData (listings leave it out); false when it is not stored.</summary>
        bool FillQuoteAttachmentData(QuoteAttachmentBase Attachment);

        /// <summary>The client's installation setting (0: the client does no installations).</summary>
        int GetClientInstallation(Guid ClientID);

        /// <summary>The client as the configurators see it (with its screen release setting); null when unknown.</summary>
        ZALDETIA.CommonLibrary.ClientInfo GetConfiguratorClientInfo(Guid ClientID);

        /// <summary>The markup type new quotes of the client take.</summary>
        MarkupTypes GetClientMarkupType(Guid ClientID);

        /// <summary>The user's two-step company for the client (its default one when none is tied to the client and ForceDefault); Guid.Empty when none.</summary>
        Guid GetDefaultTwoStepCompanyID(Guid UserID, bool ForceDefault, Guid ClientID);

        /// <summary>The user's favourite (with its unit configuration when asked); an empty favourite when none is stored under the ID. Read by 016's configurator.</summary>
        ZALDETIA.CommonLibrary.Favorite GetUserFavorite(int favoriteID, bool LoadUnitConfiguration);

        /// <summary>A program-wide setting by name (null when it is not set). Read by 016's configurator.</summary>
        string GetGlobalSetting(string Name);

        /// <summary>How a two-step company marks up.</summary>
        ZALDETIA.CommonLibrary.TwoStepCompanyMarkupTypes GetTwoStepCompanyMarkupType(Guid TwoStepCompanyID);

        /// <summary>The client's discounts (ID, name, percent) in effect on the date.</summary>
        ZALDETIA.CommonLibrary.NameValue.clsNamefValueList GetDiscountsForClient(Guid ClientID, DateTime EffectiveDate);

        /// <summary>The licence ID of a module (e.g. Workflow) that serves the client; 0 when none.</summary>
        int GetLicenseIDForClient(Guid ClientID, string Module);

        /// <summary>The workflow groups with the right that gives access to each.</summary>
        System.Collections.Generic.List<ZALDETIA.CommonLibrary.WorkflowGroup> GetAllWorkflowGroups();

        /// <summary>The days a workflow licence does not schedule tasks on.</summary>
        System.Collections.Generic.List<DateTime> GetWorkflowUnavailableDates(int LicenseID);

        /// <summary>The ID of the quote with the number; Guid.Empty when there is none.</summary>
        Guid GetQuoteID(string QuoteNumber);

        /// <summary>Gives up the user's lock on the quote.</summary>
        bool UnlockQuote(Guid QuoteID, Guid UserID);

        /// <summary>The signed-in user the data is read for.</summary>
        Guid UserID { get; }

        /// <summary>The catalogue setup charges of the kinds given (inactive and deleted ones only when asked).</summary>
        CustomSetupChargeList GetCustomSetupCharges(bool IncludeInactive, bool IncludeDeleted, System.Collections.Generic.List<CustomSetupChargeType> Types);

        /// <summary>The newest version of the configurator.</summary>
        ZALDETIA.CommonLibrary.ConfiguratorStruct GetNewestVersion(Guid ConfiguratorID);

        /// <summary>The quote's header (no lines) into Quote, found by its QuotationID; false when there is none.</summary>
        bool LoadQuoteWithoutLineInformation(ref clsQuotation Quote);

        /// <summary>The client's key in the customer's own systems.</summary>
        string GetClientIntegrationID(Guid ClientID);

        /// <summary>The client's default ship address (one table; ShippingBranchID among its columns).</summary>
        System.Data.DataSet GetClientShippingDefault(Guid ClientID);

        /// <summary>Every day on which nothing ships.</summary>
        ZALDETIA.CommonLibrary.ExcludedDatesList GetAllExcludedDates();

        /// <summary>The touch times of a component, service and problem (BrandID 0: any brand).</summary>
        ZALDETIA.CommonLibrary.Quotation.QuoteLineItem.TouchTimeRelationshipList GetTouchTimeRelationships(int ComponentID, int ServiceID, int ProblemID, int BrandID);

        /// <summary>The prices of touch times for the crew size (null: any) and rate type under the labor licence.</summary>
        ZALDETIA.CommonLibrary.Quotation.QuoteLineItem.TouchTimePricingList GetTouchTimePricing(int? CrewSize, int RateType, int LicenseID);

        /// <summary>The touch time; null when there is none.</summary>
        ZALDETIA.CommonLibrary.Quotation.QuoteLineItem.TouchTime GetTouchTime(int TouchTimeID);
    }
}
