-- Schema of the program's local database (SQLite). clsDataAccess runs this file when the database
-- file is absent. One demonstration user is created: user name "demo", password "demo"; its last
-- online login is the moment the database is made, so the offline grace period counts from then.
CREATE TABLE Users (
    UserID TEXT PRIMARY KEY,
    UserName TEXT NOT NULL UNIQUE COLLATE NOCASE,
    Salt BLOB NOT NULL,
    HashedPassword BLOB NOT NULL,
    Manufacturer INTEGER NOT NULL DEFAULT 0,
    Active INTEGER NOT NULL DEFAULT 1,
    PasswordExpirationDate TEXT,
    LastOnlineLogin TEXT,
    MaxComputerNames INTEGER NOT NULL DEFAULT 0,
    SecurityXML TEXT
);
CREATE TABLE UserComputers (
    UserID TEXT NOT NULL,
    ComputerName TEXT NOT NULL COLLATE NOCASE,
    PRIMARY KEY (UserID, ComputerName)
);
CREATE TABLE MachineInfo (
    MID TEXT NOT NULL,
    ServerTimeStamp TEXT,
    ReportsVersion INTEGER NOT NULL DEFAULT 0
);
CREATE TABLE Configurators (
    ConfiguratorID TEXT PRIMARY KEY,
    ConfiguratorName TEXT NOT NULL,
    ConfiguratorType INTEGER NOT NULL,
    AssemblyName TEXT,
    ClassName TEXT
);
CREATE TABLE PKVersions (
    ConfiguratorID TEXT NOT NULL,
    PKVersion INTEGER NOT NULL,
    Valid INTEGER NOT NULL DEFAULT 1,
    PKVersionXML TEXT,
    Preferences TEXT,
    VersionID TEXT,
    PRIMARY KEY (ConfiguratorID, PKVersion)
);
CREATE TABLE PKDependencies (
    ConfiguratorID TEXT NOT NULL,
    PKVersion INTEGER NOT NULL,
    DependsOnPKVersion INTEGER NOT NULL,
    PRIMARY KEY (ConfiguratorID, PKVersion, DependsOnPKVersion)
);
CREATE TABLE PKBrands (
    ConfiguratorType INTEGER NOT NULL,
    PKVersion INTEGER NOT NULL,
    BrandID INTEGER NOT NULL,
    BrandName TEXT,
    PRIMARY KEY (ConfiguratorType, PKVersion, BrandID)
);
CREATE TABLE Clients (
    ClientID TEXT PRIMARY KEY,
    UserID TEXT,
    IntegrationID TEXT,
    Name TEXT,
    Addr1 TEXT,
    Addr2 TEXT,
    City TEXT,
    State TEXT,
    Zip TEXT,
    County TEXT,
    Country TEXT,
    Phone TEXT,
    MobilePhone TEXT,
    Fax TEXT,
    Email TEXT,
    CustomerInfo TEXT,
    UseCustomerListPriceCodes INTEGER NOT NULL DEFAULT 0,
    MarkupType INTEGER NOT NULL DEFAULT 0,
    Installation INTEGER NOT NULL DEFAULT 0,
    ReleaseScreensOption INTEGER NOT NULL DEFAULT 0,
    CurrencyID INTEGER,
    Synced INTEGER NOT NULL DEFAULT 0,
    LastServerUpdate TEXT,
    -- the contact's preferences for its new quotes (clsQuotation.GeneratePreferencesXML); NULL when it has none
    Preferences TEXT
);
CREATE TABLE Quotes (
    QuoteID TEXT PRIMARY KEY,
    UserID TEXT,
    ClientID TEXT,
    ProjectName TEXT,
    QuoteName TEXT,
    QuoteNumber INTEGER,
    CreateDate TEXT,
    LastModified TEXT,
    QuoteXML TEXT,
    DirtyBit INTEGER NOT NULL DEFAULT 0
);
-- Shipping branches and zones, business segments, client ship addresses and sales reps: read by the
-- customer add-ons (TelreRex, WelviVex) through clsDataAccess.Shipping.cs.
CREATE TABLE ShippingZone (ShippingZoneID TEXT PRIMARY KEY, Name TEXT, Notes TEXT);
CREATE TABLE ShippingBranch (ShippingBranchID TEXT PRIMARY KEY, Name TEXT, Address1 TEXT, Address2 TEXT, City TEXT, State TEXT, Zip TEXT, Phone TEXT);
CREATE TABLE BusinessSegments (BusinessSegmentID INTEGER PRIMARY KEY, Name TEXT, Code TEXT);
CREATE TABLE ClientsShipAddresses (ClientID TEXT, DefaultShipAddress INTEGER, ShippingBranchID TEXT, ShipZone TEXT);
CREATE TABLE SalesRep (SalesRepID TEXT PRIMARY KEY, UserID TEXT);
-- Pay terms, days nothing ships and touch times (service minutes and their prices): read by the customer
-- programming points (PeldaRo, 041) through clsDataAccess.Customer.cs.
CREATE TABLE PayTerms (PayTermsID TEXT PRIMARY KEY, PayTermsCode TEXT, Abbrev TEXT, Terms TEXT);
CREATE TABLE ExcludedDates (ExcludedDay TEXT);
CREATE TABLE TouchTimes (TouchTimeID INTEGER PRIMARY KEY, Time INTEGER);
CREATE TABLE TouchTimeRelationships (TouchTimeID INTEGER, ComponentID INTEGER, ServiceID INTEGER, ProblemID INTEGER, BrandID INTEGER NOT NULL DEFAULT 0);
CREATE TABLE TouchTimePricing (CrewSize INTEGER, RateType INTEGER, LicenseID INTEGER, Rate REAL, Interval REAL, MinChargeFactor REAL, MinChargeCutoff INTEGER);
-- Client tax codes and quote/user preferences: read by clsDataAccess.Pricing.cs (setup-charge pricing).
CREATE TABLE ClientsTaxCodes (ClientTaxCodeID INTEGER PRIMARY KEY, Name TEXT, State TEXT, Tax1 REAL, Tax2 REAL);
CREATE TABLE QuotePreferences (QuoteID TEXT, Name TEXT, QuestionAnswerValue TEXT);
CREATE TABLE Preferences (UserID TEXT, Name TEXT, QuestionAnswerValue TEXT);
-- Two-step companies, client discounts and licences, attachments and workflow groups/days off: read by
-- clsDataAccess.HelperClasses.cs (the quote helpers, part 022).
CREATE TABLE TwoStepCompanies (TwoStepCompanyID TEXT PRIMARY KEY, Name TEXT, MarkupType INTEGER NOT NULL DEFAULT 0);
CREATE TABLE TwoStepCompanyUsers (TwoStepCompanyID TEXT, UserID TEXT, ClientID TEXT, IsDefault INTEGER NOT NULL DEFAULT 0);
CREATE TABLE ClientDiscounts (ClientID TEXT, DiscountID INTEGER, Name TEXT, Discount REAL, EffectiveDate TEXT);
CREATE TABLE ClientLicenses (ClientID TEXT, Module TEXT, LicenseID INTEGER);
CREATE TABLE QuoteAttachments (AttachmentID TEXT PRIMARY KEY, QuoteID TEXT, AttachmentData BLOB);
CREATE TABLE WorkflowGroups (GroupID INTEGER PRIMARY KEY, Name TEXT, SecuritySetting TEXT);
CREATE TABLE WorkflowUnavailableDates (LicenseID INTEGER, UnavailableDate TEXT);
-- Client extra fields (by number, 1 based) and the catalogue setup charges: read by the quote header add-on (036).
CREATE TABLE ClientExtraFields (ClientID TEXT, FieldNumber INTEGER, Value TEXT, PRIMARY KEY (ClientID, FieldNumber));
CREATE TABLE CustomSetupCharges (CustomSetupChargeID INTEGER PRIMARY KEY, Name TEXT, Description TEXT, ProductCode TEXT, ChargeType INTEGER NOT NULL DEFAULT 0, Active INTEGER NOT NULL DEFAULT 1, Deleted INTEGER NOT NULL DEFAULT 0, ListPrice REAL, DealerPrice REAL);
-- The payments (cash deposits) of quotes and their refunds: written and read by clsDataAccess.Quotes.cs (part 021's dialog).
CREATE TABLE QuotePayments (PaymentID INTEGER PRIMARY KEY, QuoteID TEXT NOT NULL, ClientID TEXT, Amount REAL, Description TEXT, PaymentDate TEXT,
    PaymentType INTEGER, PaymentStatus INTEGER, VoidStatus INTEGER, ErrorMessage TEXT, PaymentXMLData TEXT, IsRefund INTEGER, HasRefund INTEGER,
    RefundDate TEXT, RefundXMLData TEXT, RefundedPaymentID INTEGER, RefundedPaymentQuoteID TEXT, AmountRemainingForRefund REAL,
    CreditCardNumber TEXT, CreditCardExpirationDate TEXT, NameOnCard TEXT, CreditCardStreetAddress TEXT, CreditCardZipCode TEXT);
-- The user's brands and licences and the vendors whose catalogue is installed: read at login by clsDataAccess.Login.cs.
CREATE TABLE UsersToBrands (UserID TEXT NOT NULL, BrandID INTEGER NOT NULL, PRIMARY KEY (UserID, BrandID));
CREATE TABLE UserLicenses (UserID TEXT NOT NULL, UserContext INTEGER NOT NULL DEFAULT 0, Module TEXT NOT NULL, LicenseID INTEGER NOT NULL);
CREATE TABLE PKVendors (PKVendorID INTEGER PRIMARY KEY, Name TEXT NOT NULL, DatabaseFile TEXT NOT NULL, Active INTEGER NOT NULL DEFAULT 1);
INSERT INTO MachineInfo (MID, ReportsVersion) VALUES (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-4' || substr(hex(randomblob(2)),2) || '-8' || substr(hex(randomblob(2)),2) || '-' || hex(randomblob(6))), 1);
-- demo / demo : Salt 16 bytes, HashedPassword = PBKDF2-SHA1(password, salt, 1000 iterations, 32 bytes)
INSERT INTO Users (UserID, UserName, Salt, HashedPassword, PasswordExpirationDate, LastOnlineLogin, SecurityXML)
VALUES ('6f1d2a3e-0b7c-4c55-9a10-1d2e3f405162', 'demo', X'000102030405060708090A0B0C0D0E0F', X'4B5A585844765C56C7367E970AB501037554B891D053EBC1841CA1F95B9B5FAF', date('now', '+180 days'), datetime('now'), '<Security></Security>');
