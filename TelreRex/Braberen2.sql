-- Schema of the customer's local database Braberen2.db3 (SQLite), kept beside the program's local
-- database: the tables and columns that TelreRex's LocalDataAccess reads. LocalDataAccess runs this
-- file when the database file is absent; the rows come from the customer (none are shipped).
CREATE TABLE VALDENOR_Item (ShortDesc TEXT, LongDesc TEXT);
CREATE TABLE VALDENOR_CashDepositRequired (PayTermsID TEXT, Required BOOLEAN);
CREATE TABLE VALDENOR_ShippingBranchToShippingZone (ShippingBranchID TEXT, ShippingZoneID TEXT);
CREATE TABLE VALDENOR_SalesRepToShippingBranch (SalesRepID TEXT, ShippingBranchID TEXT, [Default] BOOLEAN);
CREATE TABLE VALDENOR_SalesRepToBusinessSegment (SalesRepID TEXT, BusinessSegmentID INTEGER, [Default] BOOLEAN);
CREATE TABLE VALDENOR_LockoutValue (Market INTEGER, ZoneID TEXT, LockoutValue TEXT);
CREATE TABLE VALDENOR_LockoutCharge (Market INTEGER, Code TEXT, ZoneID TEXT, Rate REAL, Inactive BOOLEAN);
CREATE TABLE VALDENOR_LeadTimeVariables (ShippingZoneID TEXT, ShipZoneName TEXT, DaysToBranch INTEGER, DaysToSite INTEGER,
    Sunday BOOLEAN, Monday BOOLEAN, Tuesday BOOLEAN, Wednesday BOOLEAN, Thursday BOOLEAN, Friday BOOLEAN, Saturday BOOLEAN);
CREATE TABLE IXNETRO_Discounts (ClientIntegrationID TEXT, PriceGroup TEXT, DiscountValue REAL);
