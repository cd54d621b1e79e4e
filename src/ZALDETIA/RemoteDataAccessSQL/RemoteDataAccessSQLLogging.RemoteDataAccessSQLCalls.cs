// The logging wrapper's forwarders for the calls that RemoteDataAccessSQL's pieces hold and the
// wrapper's other pieces do not: each opens a LogMethod scope and hands the call on unchanged.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Brands;
using ZALDETIA.CommonLibrary.NameValue;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.ApplicationConfiguration;
using ZALDETIA.IDataAccess;

namespace ZALDETIA.RemoteDataAccessSQL
{
    internal partial class RemoteDataAccessSQLLogging : ARemoteDataAccessSQL
    {
        /// <summary>
        /// Table and TranslationColumns go on unchanged, the list as the caller's reference; the
        /// deletion runs entirely in the inner DeleteEmptyRows, inside this scope.
        /// </summary>
        public override void DeleteEmptyRows(string Table, List<string> TranslationColumns)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "DeleteEmptyRows"))
            {
                m_oRemoteDataAccessSQL.DeleteEmptyRows(Table, TranslationColumns);
            }
        }

        /// <summary>
        /// orderTypeID is declared Int32, the same type as int, and is passed on as given.
        /// </summary>
        public override void DeleteOrderType(Int32 orderTypeID)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "DeleteOrderType"))
            {
                m_oRemoteDataAccessSQL.DeleteOrderType(orderTypeID);
            }
        }

        /// <summary>
        /// The Guid ID is handed on as given, and any exception from the inner delete leaves after
        /// the LogMethod is disposed.
        /// </summary>
        public override void DeletePayTerm(Guid ID)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "DeletePayTerm"))
            {
                m_oRemoteDataAccessSQL.DeletePayTerm(ID);
            }
        }

        /// <summary>
        /// Like the other delete forwarders here, this one is void, so the wrapper has no result to
        /// check; the scope spans only the inner call.
        /// </summary>
        public override void DeleteSalesPerson(Guid ID)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "DeleteSalesPerson"))
            {
                m_oRemoteDataAccessSQL.DeleteSalesPerson(ID);
            }
        }

        /// <summary>
        /// salesTerritoryID is an int key, unlike the Guid keys taken by the neighbouring delete
        /// forwarders.
        /// </summary>
        public override void DeleteSalesTerritory(int salesTerritoryID)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "DeleteSalesTerritory"))
            {
                m_oRemoteDataAccessSQL.DeleteSalesTerritory(salesTerritoryID);
            }
        }

        /// <summary>
        /// The Guid goes on unchanged to the inner DeleteShippingBranch.
        /// </summary>
        public override void DeleteShippingBranch(Guid ID)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "DeleteShippingBranch"))
            {
                m_oRemoteDataAccessSQL.DeleteShippingBranch(ID);
            }
        }

        /// <summary>
        /// The Guid goes on unchanged to the inner DeleteShippingMethod.
        /// </summary>
        public override void DeleteShippingMethod(Guid ID)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "DeleteShippingMethod"))
            {
                m_oRemoteDataAccessSQL.DeleteShippingMethod(ID);
            }
        }

        /// <summary>
        /// The Guid goes on unchanged to the inner DeleteShippingZone.
        /// </summary>
        public override void DeleteShippingZone(Guid ID)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "DeleteShippingZone"))
            {
                m_oRemoteDataAccessSQL.DeleteShippingZone(ID);
            }
        }

        /// <summary>
        /// The LogMethod arguments are read from the wrapped instance before its Dispose runs, and
        /// the LogMethod itself is disposed only after the inner Dispose returns or throws.
        /// </summary>
        public override void Dispose()
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "Dispose"))
            {
                m_oRemoteDataAccessSQL.Dispose();
            }
        }

        /// <summary>
        /// Attachment is the caller's object reference, so anything the inner call writes into it
        /// is visible to the caller; the bool result is returned after the scope ends.
        /// </summary>
        public override bool FillQuoteAttachmentData(QuoteAttachmentBase Attachment)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "FillQuoteAttachmentData"))
            {
                return m_oRemoteDataAccessSQL.FillQuoteAttachmentData(Attachment);
            }
        }

        /// <summary>
        /// The four GetAllConfigurators overloads all pass LogMethod the same name string, so that
        /// name alone does not tell which overload ran.
        /// </summary>
        public override ConfiguratorStructList GetAllConfigurators()
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "GetAllConfigurators"))
            {
                return m_oRemoteDataAccessSQL.GetAllConfigurators();
            }
        }

        /// <summary>
        /// IncludeTestPK goes on to the matching one-argument inner overload; the wrapper supplies
        /// no LCID of its own.
        /// </summary>
        public override ConfiguratorStructList GetAllConfigurators(bool IncludeTestPK)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "GetAllConfigurators"))
            {
                return m_oRemoteDataAccessSQL.GetAllConfigurators(IncludeTestPK);
            }
        }

        /// <summary>
        /// Both IncludeTestPK and the nullable LCID go on, a null LCID included.
        /// </summary>
        public override ConfiguratorStructList GetAllConfigurators(bool IncludeTestPK, int? LCID)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "GetAllConfigurators"))
            {
                return m_oRemoteDataAccessSQL.GetAllConfigurators(IncludeTestPK, LCID);
            }
        }

        /// <summary>
        /// Only LCID is given here; whatever applies for the missing flag is decided by the inner
        /// overload.
        /// </summary>
        public override ConfiguratorStructList GetAllConfigurators(int? LCID)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "GetAllConfigurators"))
            {
                return m_oRemoteDataAccessSQL.GetAllConfigurators(LCID);
            }
        }

        /// <summary>
        /// The quote number string is the inner call's result for QuoteID, returned after the
        /// LogMethod is disposed.
        /// </summary>
        public override string GetArchiveQuoteNumber(Guid QuoteID)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "GetArchiveQuoteNumber"))
            {
                return m_oRemoteDataAccessSQL.GetArchiveQuoteNumber(QuoteID);
            }
        }

        /// <summary>
        /// IsManufacturer passes through; the NameGUIDList returned is the inner one.
        /// </summary>
        public override NameGUIDList GetChildClients(bool IsManufacturer)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "GetChildClients"))
            {
                return m_oRemoteDataAccessSQL.GetChildClients(IsManufacturer);
            }
        }

        /// <summary>
        /// The two GetClientID overloads, by QuoteID and by IntegrationID, give LogMethod the same
        /// name string.
        /// </summary>
        public override Guid GetClientID(Guid QuoteID)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "GetClientID"))
            {
                return m_oRemoteDataAccessSQL.GetClientID(QuoteID);
            }
        }

        /// <summary>
        /// IntegrationID is passed as given, with no trimming or case change in the wrapper.
        /// </summary>
        public override Guid GetClientID(string IntegrationID)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "GetClientID"))
            {
                return m_oRemoteDataAccessSQL.GetClientID(IntegrationID);
            }
        }

        /// <summary>
        /// This GetClientIDsByClientName overload passes only SearchText, leaving the SubClients
        /// choice to the inner overload.
        /// </summary>
        public override List<Guid> GetClientIDsByClientName(string SearchText)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "GetClientIDsByClientName"))
            {
                return m_oRemoteDataAccessSQL.GetClientIDsByClientName(SearchText);
            }
        }

        /// <summary>
        /// SubClients goes on after SearchText, in the same order as the override's parameters.
        /// </summary>
        public override List<Guid> GetClientIDsByClientName(string SearchText, bool SubClients)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "GetClientIDsByClientName"))
            {
                return m_oRemoteDataAccessSQL.GetClientIDsByClientName(SearchText, SubClients);
            }
        }

        /// <summary>
        /// The list of Guid returned is the inner call's result.
        /// </summary>
        public override List<Guid> GetClientIDsByIntegrationID(string IntegrationID)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "GetClientIDsByIntegrationID"))
            {
                return m_oRemoteDataAccessSQL.GetClientIDsByIntegrationID(IntegrationID);
            }
        }

        /// <summary>
        /// The DataSet returned is the inner call's object itself; the wrapper keeps no copy.
        /// </summary>
        public override DataSet GetClientShipping(Guid ClientID)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "GetClientShipping"))
            {
                return m_oRemoteDataAccessSQL.GetClientShipping(ClientID);
            }
        }

        /// <summary>
        /// This overload adds IntegrationID to ClientID; both overloads share the GetClientShipping
        /// name string.
        /// </summary>
        public override DataSet GetClientShipping(Guid ClientID, string IntegrationID)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "GetClientShipping"))
            {
                return m_oRemoteDataAccessSQL.GetClientShipping(ClientID, IntegrationID);
            }
        }

        /// <summary>
        /// GetClientShipping2 has a name string of its own, so it stays distinct from the
        /// GetClientShipping overloads.
        /// </summary>
        public override DataSet GetClientShipping2(Guid ID)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "GetClientShipping2"))
            {
                return m_oRemoteDataAccessSQL.GetClientShipping2(ID);
            }
        }

        /// <summary>
        /// culture is the CultureInfo the caller gave, not replaced by the thread's culture;
        /// KeyColumns and TranslationColumns are the caller's lists.
        /// </summary>
        public override DataTable GetDataTableFromSQL(string Table, List<string> KeyColumns, List<string> TranslationColumns, CultureInfo culture)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "GetDataTableFromSQL"))
            {
                return m_oRemoteDataAccessSQL.GetDataTableFromSQL(Table, KeyColumns, TranslationColumns, culture);
            }
        }

        /// <summary>
        /// search is a BaseRemotingMessageLogSearch, the same base type
        /// GetTokenRemotingMessageLogForDisplay takes further down.
        /// </summary>
        public override ExceptionRemotingMessageLogDisplayList GetExceptionRemotingMessageLogForDisplay(BaseRemotingMessageLogSearch search)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "GetExceptionRemotingMessageLogForDisplay"))
            {
                return m_oRemoteDataAccessSQL.GetExceptionRemotingMessageLogForDisplay(search);
            }
        }

        /// <summary>
        /// clientID is passed on; the Guid result is the inner call's.
        /// </summary>
        public override Guid GetIDForDefaultShippingAddress(Guid clientID)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "GetIDForDefaultShippingAddress"))
            {
                return m_oRemoteDataAccessSQL.GetIDForDefaultShippingAddress(clientID);
            }
        }

        /// <summary>
        /// The dictionary keyed by Guid is the inner call's own object, handed back as is.
        /// </summary>
        public override Dictionary<Guid, MachineDownloadInformation> GetMachinePKDownloadInformationFromClient(Guid clientID)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "GetMachinePKDownloadInformationFromClient"))
            {
                return m_oRemoteDataAccessSQL.GetMachinePKDownloadInformationFromClient(clientID);
            }
        }

        /// <summary>
        /// LCID may be null and goes on as given with ConfiguratorID.
        /// </summary>
        public override ConfiguratorStruct GetNewestVersion(Guid ConfiguratorID, int? LCID)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "GetNewestVersion"))
            {
                return m_oRemoteDataAccessSQL.GetNewestVersion(ConfiguratorID, LCID);
            }
        }

        /// <summary>
        /// PKVersion is the int and ConfiguratorID the Guid, handed on in that order.
        /// </summary>
        public override Guid GetPKVersionID(int PKVersion, Guid ConfiguratorID)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "GetPKVersionID"))
            {
                return m_oRemoteDataAccessSQL.GetPKVersionID(PKVersion, ConfiguratorID);
            }
        }

        /// <summary>
        /// VersionID goes in; the int returned is the inner call's.
        /// </summary>
        public override int GetPKVersionNumber(Guid VersionID)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "GetPKVersionNumber"))
            {
                return m_oRemoteDataAccessSQL.GetPKVersionNumber(VersionID);
            }
        }

        /// <summary>
        /// Returns POLineItemStatusCodeList, the same list type as GetPOLineItemStatusCodes below,
        /// each filled by its own inner call.
        /// </summary>
        public override POLineItemStatusCodeList GetPOHeaderStatusCodes()
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "GetPOHeaderStatusCodes"))
            {
                return m_oRemoteDataAccessSQL.GetPOHeaderStatusCodes();
            }
        }

        /// <summary>
        /// No arguments; the list is the inner call's result.
        /// </summary>
        public override POLineItemStatusCodeList GetPOLineItemStatusCodes()
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "GetPOLineItemStatusCodes"))
            {
                return m_oRemoteDataAccessSQL.GetPOLineItemStatusCodes();
            }
        }

        /// <summary>
        /// PostalCode goes on as given; the result is the inner DataSet.
        /// </summary>
        public override DataSet GetPostalCodes(string PostalCode)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "GetPostalCodes"))
            {
                return m_oRemoteDataAccessSQL.GetPostalCodes(PostalCode);
            }
        }

        /// <summary>
        /// ProfileID is an int passed unchanged; the PricingProfile is the inner call's result.
        /// </summary>
        public override PricingProfile GetPricingProfile(int ProfileID)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "GetPricingProfile"))
            {
                return m_oRemoteDataAccessSQL.GetPricingProfile(ProfileID);
            }
        }

        /// <summary>
        /// The DateTime is returned as the inner call gives it, with no conversion.
        /// </summary>
        public override DateTime GetQuoteBookDate(Guid QuoteID)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "GetQuoteBookDate"))
            {
                return m_oRemoteDataAccessSQL.GetQuoteBookDate(QuoteID);
            }
        }

        /// <summary>
        /// The two GetQuoteID overloads, by line item Guid and by quote number string, share one
        /// name string.
        /// </summary>
        public override Guid GetQuoteID(Guid LineItemID)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "GetQuoteID"))
            {
                return m_oRemoteDataAccessSQL.GetQuoteID(LineItemID);
            }
        }

        /// <summary>
        /// QuoteNumber goes on as given, with no trimming or case change.
        /// </summary>
        public override Guid GetQuoteID(string QuoteNumber)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "GetQuoteID"))
            {
                return m_oRemoteDataAccessSQL.GetQuoteID(QuoteNumber);
            }
        }

        /// <summary>
        /// IntegrationID is passed unchanged; the Guid returned is the inner call's.
        /// </summary>
        public override Guid GetQuoteIDByIntegrationID(string IntegrationID)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "GetQuoteIDByIntegrationID"))
            {
                return m_oRemoteDataAccessSQL.GetQuoteIDByIntegrationID(IntegrationID);
            }
        }

        /// <summary>
        /// GetQuoteSchemaVersion has two overloads sharing one name string; the line item and line
        /// item master variants below have names of their own.
        /// </summary>
        public override QuoteRowSchemaVersions GetQuoteSchemaVersion(Guid QuoteID)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "GetQuoteSchemaVersion"))
            {
                return m_oRemoteDataAccessSQL.GetQuoteSchemaVersion(QuoteID);
            }
        }

        /// <summary>
        /// The quote number form passes its string on unchanged.
        /// </summary>
        public override QuoteRowSchemaVersions GetQuoteSchemaVersion(string QuoteNumber)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "GetQuoteSchemaVersion"))
            {
                return m_oRemoteDataAccessSQL.GetQuoteSchemaVersion(QuoteNumber);
            }
        }

        /// <summary>
        /// LineItemID is passed on; the schema versions returned are the inner call's.
        /// </summary>
        public override QuoteRowSchemaVersions GetQuoteSchemaVersionByLineItem(Guid LineItemID)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "GetQuoteSchemaVersionByLineItem"))
            {
                return m_oRemoteDataAccessSQL.GetQuoteSchemaVersionByLineItem(LineItemID);
            }
        }

        /// <summary>
        /// LineItemMasterID is passed on; the schema versions returned are the inner call's.
        /// </summary>
        public override QuoteRowSchemaVersions GetQuoteSchemaVersionByLineItemMaster(Guid LineItemMasterID)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "GetQuoteSchemaVersionByLineItemMaster"))
            {
                return m_oRemoteDataAccessSQL.GetQuoteSchemaVersionByLineItemMaster(LineItemMasterID);
            }
        }

        /// <summary>
        /// search here is an AuditRemotingMessageLogSearch rather than the base type that the
        /// exception and token variants take.
        /// </summary>
        public override AuditRemotingMessageLogDisplayList GetRemotingMessageLogForDisplay(AuditRemotingMessageLogSearch search)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "GetRemotingMessageLogForDisplay"))
            {
                return m_oRemoteDataAccessSQL.GetRemotingMessageLogForDisplay(search);
            }
        }

        /// <summary>
        /// ID is passed on; the ShippingMethod is the inner call's result.
        /// </summary>
        public override ShippingMethod GetShippingMethod(Guid ID)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "GetShippingMethod"))
            {
                return m_oRemoteDataAccessSQL.GetShippingMethod(ID);
            }
        }

        /// <summary>
        /// ClientShippingID is nullable and goes on as given, null included, with
        /// OnlyVisibleToConsumer.
        /// </summary>
        public override ShippingMethodList GetShippingMethods(Guid? ClientShippingID, bool OnlyVisibleToConsumer)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "GetShippingMethods"))
            {
                return m_oRemoteDataAccessSQL.GetShippingMethods(ClientShippingID, OnlyVisibleToConsumer);
            }
        }

        /// <summary>
        /// ID is passed on; the ShippingZone is the inner call's result.
        /// </summary>
        public override ShippingZone GetShippingZone(Guid ID)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "GetShippingZone"))
            {
                return m_oRemoteDataAccessSQL.GetShippingZone(ID);
            }
        }

        /// <summary>
        /// GetShippingZoneList returns a typed list while GetShippingZones below returns a DataSet,
        /// each from its own inner call.
        /// </summary>
        public override ShippingZoneList GetShippingZoneList()
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "GetShippingZoneList"))
            {
                return m_oRemoteDataAccessSQL.GetShippingZoneList();
            }
        }

        /// <summary>
        /// The DataSet is the inner call's object, returned after the scope closes.
        /// </summary>
        public override DataSet GetShippingZones()
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "GetShippingZones"))
            {
                return m_oRemoteDataAccessSQL.GetShippingZones();
            }
        }

        /// <summary>
        /// DateParameters is the caller's array reference; SpecialUnitStatus and SearchCriteria go
        /// on unchanged.
        /// </summary>
        public override SpecialOrderDisplayList GetSpecialOrderLines(int SpecialUnitStatus, string SearchCriteria, DateTime[] DateParameters)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "GetSpecialOrderLines"))
            {
                return m_oRemoteDataAccessSQL.GetSpecialOrderLines(SpecialUnitStatus, SearchCriteria, DateParameters);
            }
        }

        /// <summary>
        /// search is the same base type taken by GetExceptionRemotingMessageLogForDisplay.
        /// </summary>
        public override TokenRemotingMessageLogDisplayList GetTokenRemotingMessageLogForDisplay(BaseRemotingMessageLogSearch search)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "GetTokenRemotingMessageLogForDisplay"))
            {
                return m_oRemoteDataAccessSQL.GetTokenRemotingMessageLogForDisplay(search);
            }
        }

        /// <summary>
        /// clientID goes on; the string returned is the inner call's.
        /// </summary>
        public override string GetUserClientSecurity(Guid clientID)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "GetUserClientSecurity"))
            {
                return m_oRemoteDataAccessSQL.GetUserClientSecurity(clientID);
            }
        }

        /// <summary>
        /// The Guid result is the inner call's result for QuoteID.
        /// </summary>
        public override Guid GetUserID(Guid QuoteID)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "GetUserID"))
            {
                return m_oRemoteDataAccessSQL.GetUserID(QuoteID);
            }
        }

        /// <summary>
        /// userID and activeOnly go on in order; the PricingProfiles object is the inner one.
        /// </summary>
        public override PricingProfiles GetUserPricingProfiles(Guid userID, bool activeOnly)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "GetUserPricingProfiles"))
            {
                return m_oRemoteDataAccessSQL.GetUserPricingProfiles(userID, activeOnly);
            }
        }

        /// <summary>
        /// No arguments; the string is the inner call's result.
        /// </summary>
        public override string GetUserSecurity()
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "GetUserSecurity"))
            {
                return m_oRemoteDataAccessSQL.GetUserSecurity();
            }
        }

        /// <summary>
        /// The LogMethod arguments, ConnectionString among them, are read before the inner
        /// Initialize runs, so the scope gets the values from before initialization.
        /// </summary>
        public override void Initialize(string DataBaseLocation)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "Initialize"))
            {
                m_oRemoteDataAccessSQL.Initialize(DataBaseLocation);
            }
        }

        /// <summary>
        /// Same ordering as the one-argument Initialize; oArchiveConfiguration is handed on as the
        /// caller's reference.
        /// </summary>
        public override void Initialize(string DataBaseLocation, ArchiveConfiguraton oArchiveConfiguration)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "Initialize"))
            {
                m_oRemoteDataAccessSQL.Initialize(DataBaseLocation, oArchiveConfiguration);
            }
        }

        /// <summary>
        /// Table goes on as given; the bool is the inner call's answer.
        /// </summary>
        public override bool IsTableNeedExport(string Table)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "IsTableNeedExport"))
            {
                return m_oRemoteDataAccessSQL.IsTableNeedExport(Table);
            }
        }

        /// <summary>
        /// No arguments; the question list is the inner call's result.
        /// </summary>
        public override ProjectConfigQuestionList LoadProjectQuestionsConfig()
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "LoadProjectQuestionsConfig"))
            {
                return m_oRemoteDataAccessSQL.LoadProjectQuestionsConfig();
            }
        }

        /// <summary>
        /// The parameter named CultureInfo shares its type's name and is passed on as the caller's
        /// culture.
        /// </summary>
        public override DataSet LoadTranslationData(string Table, List<string> KeyColumns, List<string> TranslationColumns, CultureInfo CultureInfo)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "LoadTranslationData"))
            {
                return m_oRemoteDataAccessSQL.LoadTranslationData(Table, KeyColumns, TranslationColumns, CultureInfo);
            }
        }

        /// <summary>
        /// The byte array returned is the inner call's array itself, not a copy.
        /// </summary>
        public override byte[] LoadUnitConfigHash(string hashCode, int checkDigit)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "LoadUnitConfigHash"))
            {
                return m_oRemoteDataAccessSQL.LoadUnitConfigHash(hashCode, checkDigit);
            }
        }

        /// <summary>
        /// wgl is the caller's list, so whatever the inner LoadWorkflowGroup puts into it reaches
        /// the caller.
        /// </summary>
        public override void LoadWorkflowGroup(WorkflowGrpList wgl)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "LoadWorkflowGroup"))
            {
                m_oRemoteDataAccessSQL.LoadWorkflowGroup(wgl);
            }
        }

        /// <summary>
        /// wsl is the caller's list and type an int, both handed on unchanged.
        /// </summary>
        public override void LoadWorkflowStatus(WorkflowStatusList wsl, int type)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "LoadWorkflowStatus"))
            {
                m_oRemoteDataAccessSQL.LoadWorkflowStatus(wsl, type);
            }
        }

        /// <summary>
        /// The two QuoteExists overloads, by Guid and by quote number, share one name string.
        /// </summary>
        public override bool QuoteExists(Guid quoteID)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "QuoteExists"))
            {
                return m_oRemoteDataAccessSQL.QuoteExists(quoteID);
            }
        }

        /// <summary>
        /// QuoteNumber goes on as given; the bool is the inner call's answer.
        /// </summary>
        public override bool QuoteExists(string QuoteNumber)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "QuoteExists"))
            {
                return m_oRemoteDataAccessSQL.QuoteExists(QuoteNumber);
            }
        }

        /// <summary>
        /// IntegrationID goes on as given; the bool is the inner call's answer.
        /// </summary>
        public override bool QuoteIntegrationIDExists(string IntegrationID)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "QuoteIntegrationIDExists"))
            {
                return m_oRemoteDataAccessSQL.QuoteIntegrationIDExists(IntegrationID);
            }
        }

        /// <summary>
        /// quoteID and lineNumber go on in order; the bool is the inner call's answer.
        /// </summary>
        public override bool QuoteLineNumberExists(Guid quoteID, int lineNumber)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "QuoteLineNumberExists"))
            {
                return m_oRemoteDataAccessSQL.QuoteLineNumberExists(quoteID, lineNumber);
            }
        }

        /// <summary>
        /// DatabasesWithStoredProcedureAlreadyGenerated is the caller's own list, so any change the
        /// inner restore makes to it stays visible for the caller's next call; ThreadID may be
        /// null, and the scope spans the whole inner restore.
        /// </summary>
        public override bool RestoreQuoteFromArchive(string QuoteNumber, int? ThreadID, List<string> DatabasesWithStoredProcedureAlreadyGenerated)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "RestoreQuoteFromArchive"))
            {
                return m_oRemoteDataAccessSQL.RestoreQuoteFromArchive(QuoteNumber, ThreadID, DatabasesWithStoredProcedureAlreadyGenerated);
            }
        }

        /// <summary>
        /// businessSegment is handed on as the caller's object reference.
        /// </summary>
        public override void SaveBusinessSegment(BusinessSegment businessSegment)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "SaveBusinessSegment"))
            {
                m_oRemoteDataAccessSQL.SaveBusinessSegment(businessSegment);
            }
        }

        /// <summary>
        /// Discount is a float passed without conversion; the four Guids go on in the order
        /// ClientID, DiscountID, PresetID, NewDiscountID.
        /// </summary>
        public override void SaveClientDiscount(Guid ClientID, Guid DiscountID, Guid PresetID, float Discount, Guid NewDiscountID)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "SaveClientDiscount"))
            {
                m_oRemoteDataAccessSQL.SaveClientDiscount(ClientID, DiscountID, PresetID, Discount, NewDiscountID);
            }
        }

        /// <summary>
        /// Same argument order as SaveClientDiscount, with ShipID in place of ClientID.
        /// </summary>
        public override void SaveClientShipAddrDiscount(Guid ShipID, Guid DiscountID, Guid PresetID, float Discount, Guid NewDiscountID)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "SaveClientShipAddrDiscount"))
            {
                m_oRemoteDataAccessSQL.SaveClientShipAddrDiscount(ShipID, DiscountID, PresetID, Discount, NewDiscountID);
            }
        }

        /// <summary>
        /// updateClients is handed on as the caller's ClientShipData object.
        /// </summary>
        public override void SaveClientShipping(ClientShipData updateClients)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "SaveClientShipping"))
            {
                m_oRemoteDataAccessSQL.SaveClientShipping(updateClients);
            }
        }

        /// <summary>
        /// The six bool flags go on in their declared order; swapping two in either signature would
        /// pass values to the wrong flag without a compile error.
        /// </summary>
        public override void SaveGroupsToApps(Guid GroupID, bool BrabeRen, bool MasterPoint, bool PKTools, bool CreateNewPK, bool EMU, bool CacheManager)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "SaveGroupsToApps"))
            {
                m_oRemoteDataAccessSQL.SaveGroupsToApps(GroupID, BrabeRen, MasterPoint, PKTools, CreateNewPK, EMU, CacheManager);
            }
        }

        /// <summary>
        /// orderType is handed on as the caller's object reference.
        /// </summary>
        public override void SaveOrderType(OrderType orderType)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "SaveOrderType"))
            {
                m_oRemoteDataAccessSQL.SaveOrderType(orderType);
            }
        }

        /// <summary>
        /// payTerm is handed on as the caller's object reference.
        /// </summary>
        public override void SavePayTerm(PayTerms payTerm)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "SavePayTerm"))
            {
                m_oRemoteDataAccessSQL.SavePayTerm(payTerm);
            }
        }

        /// <summary>
        /// row is the caller's DataRow, and KeyColumns and TranslationColumns the caller's lists;
        /// culture goes on as given.
        /// </summary>
        public override void SaveRowToDatabase(string Table, List<string> KeyColumns, List<string> TranslationColumns, DataRow row, CultureInfo culture)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "SaveRowToDatabase"))
            {
                m_oRemoteDataAccessSQL.SaveRowToDatabase(Table, KeyColumns, TranslationColumns, row, culture);
            }
        }

        /// <summary>
        /// salesTerritory is handed on as the caller's object reference.
        /// </summary>
        public override void SaveSalesTerritory(SalesTerritory salesTerritory)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "SaveSalesTerritory"))
            {
                m_oRemoteDataAccessSQL.SaveSalesTerritory(salesTerritory);
            }
        }

        /// <summary>
        /// data is the caller's DataTable; the bool result is returned after the LogMethod is
        /// disposed.
        /// </summary>
        public override bool SaveTranslationData(string Table, DataTable data, List<string> KeyColumns, List<string> TranslationColumns, CultureInfo CultureInfo)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "SaveTranslationData"))
            {
                return m_oRemoteDataAccessSQL.SaveTranslationData(Table, data, KeyColumns, TranslationColumns, CultureInfo);
            }
        }

        /// <summary>
        /// Same six flags as SaveGroupsToApps, in the same order, keyed here by UserID.
        /// </summary>
        public override void SaveUsersToApps(Guid UserID, bool BrabeRen, bool MasterPoint, bool PKTools, bool CreateNewPK, bool EMU, bool CacheManager)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "SaveUsersToApps"))
            {
                m_oRemoteDataAccessSQL.SaveUsersToApps(UserID, BrabeRen, MasterPoint, PKTools, CreateNewPK, EMU, CacheManager);
            }
        }

        /// <summary>
        /// wgl goes on as the caller's list reference.
        /// </summary>
        public override void SaveWorkflowGroup(WorkflowGrpList wgl)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "SaveWorkflowGroup"))
            {
                m_oRemoteDataAccessSQL.SaveWorkflowGroup(wgl);
            }
        }

        /// <summary>
        /// wsl goes on as the caller's list reference.
        /// </summary>
        public override void SaveWorkflowStatus(WorkflowStatusList wsl)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "SaveWorkflowStatus"))
            {
                m_oRemoteDataAccessSQL.SaveWorkflowStatus(wsl);
            }
        }

        /// <summary>
        /// hashCode and checkDigit go on in order; the bool is the inner call's answer.
        /// </summary>
        public override bool UnitDrawingHashExists(string hashCode, int checkDigit)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "UnitDrawingHashExists"))
            {
                return m_oRemoteDataAccessSQL.UnitDrawingHashExists(hashCode, checkDigit);
            }
        }

        /// <summary>
        /// Same two arguments as UnitDrawingHashExists, in the same order, passed to a separate
        /// inner call.
        /// </summary>
        public override bool UnitHashAttributeXMLExists(string hashCode, int checkDigit)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "UnitHashAttributeXMLExists"))
            {
                return m_oRemoteDataAccessSQL.UnitHashAttributeXMLExists(hashCode, checkDigit);
            }
        }

        /// <summary>
        /// Takes checkAttributeXML on top of hashCode and checkDigit and passes all three in order.
        /// </summary>
        public override bool UnitHashExists(string hashCode, int checkDigit, bool checkAttributeXML)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "UnitHashExists"))
            {
                return m_oRemoteDataAccessSQL.UnitHashExists(hashCode, checkDigit, checkAttributeXML);
            }
        }

        /// <summary>
        /// projectID and projectName go on unchanged; the bool is the inner call's result.
        /// </summary>
        public override bool UpdateProjectName(int projectID, string projectName)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "UpdateProjectName"))
            {
                return m_oRemoteDataAccessSQL.UpdateProjectName(projectID, projectName);
            }
        }

        /// <summary>
        /// DirtyBit is a LocalQuoteDirtyBit value passed as given with QuoteID.
        /// </summary>
        public override void UpdateQuoteDirtyBit(Guid QuoteID, LocalQuoteDirtyBit DirtyBit)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "UpdateQuoteDirtyBit"))
            {
                m_oRemoteDataAccessSQL.UpdateQuoteDirtyBit(QuoteID, DirtyBit);
            }
        }
    }
}
