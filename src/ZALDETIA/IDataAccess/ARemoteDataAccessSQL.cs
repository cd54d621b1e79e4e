// The base of the server data layer (RemoteDataAccessSQL and its logging wrapper), written from
// what the two classes override and read: the settings and connection they share, and one member
// for each call. The calls whose SQL is among RemoteDataAccessSQL's pieces are abstract; the calls
// whose SQL is not part of this source tree answer with NotSupportedException.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Transactions;
using System.Globalization;
using ZALDETIA.ApplicationConfiguration;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Brands;
using ZALDETIA.CommonLibrary.MessageOfTheDay;
using ZALDETIA.CommonLibrary.NameValue;
using ZALDETIA.CommonLibrary.Preferences;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.CommonLibrary.SeparationMode;
using ZALDETIA.ParadigmPlus.WebCommon;
using ZALDETIA.ResourceSchedulingClassLibrary;
using ZALDETIA.StockUnitDataAccess;

namespace ZALDETIA.IDataAccess
{
    public abstract partial class ARemoteDataAccessSQL : IDataAccess
    {
        /// <summary>
        /// ConnectionString returns this value unchanged, and GetSqlConnection opens every
        /// connection of this class with it. It must therefore hold a usable SQL Server connection
        /// string before any query method here runs; Initialize is the member that receives a
        /// DataBaseLocation.
        /// </summary>
        protected string sDataBaseLocation;
        /// <summary>
        /// AppConfig reads and writes this field directly, with no null check and no copy.
        /// </summary>
        protected clsApplicationConfiguration m_oAppConfig;
        /// <summary>
        /// These flags start as false, as bool fields do. The Settings properties below get and set
        /// them, but RunningOnServerForRemoting and RunningViaServerProcessing have setters only.
        /// Code that needs those two values must read m_bRunningOnServerForRemoting and
        /// m_bRunningViaServerProcessing directly.
        /// </summary>
        protected bool bGenerateLIHistory;
        protected bool bGenerateQuoteHistoryDetail;
        protected bool m_bSwitchToLatestDBSchemaVersion;
        protected bool m_bUseUnitConfigHashing;
        protected bool m_bUseUnCompressedDescription;
        protected bool m_bRunningFromApplication;
        protected bool m_bRunningOnServerForRemoting;
        protected bool m_bRunningViaServerProcessing;
        /// <summary>
        /// MachineID and UserID are plain get/set wrappers over this field and gUserID. Both start
        /// as Guid.Empty, and an assigned value is not checked.
        /// </summary>
        protected Guid m_gMachineID;
        protected Guid gUserID;
        /// <summary>
        /// This list is created with the instance, and OutputErrors hands out this same object. A
        /// caller holding that list therefore sees entries added later, and sees it emptied when
        /// ClearOutputErrors runs.
        /// </summary>
        protected OutputErrorList m_oOutputErrors = new OutputErrorList();
        /// <summary>
        /// StockUnitDataAccess returns this field typed as IStockUnitDataAccess. It stays null
        /// until a subclass assigns it, so that property can return null.
        /// </summary>
        protected SKURemoteDataAccessSQL m_oSKUDataAccess;
        protected string m_sFENMEROConnectionNoEnlist;
        protected ArchiveConfiguraton m_oArchiveConfiguration;
        protected ResourceSchedulingDataAccess.ResourceSchedulingDataAccess m_oResourceSchedulingDataAccess;
        /// <summary>The data access of each PK vendor client database opened so far.</summary>
        protected Dictionary<Guid, ARemoteDataAccessSQL> m_oPKVendorClientDAs;
        /// <summary>Cached answer of ApplicationDatabaseSchema.IsMasterpointEnvironment.</summary>
        protected bool? m_IsMasterpointEnvironment;

        /// <summary>Seconds a command may run (the SqlCommand default).</summary>
        protected int CommandTimeOut = 30;

        #region Settings
        /// <summary>
        /// Every property in Settings is virtual, so a subclass can redirect any of them. The base
        /// version of this one reads and writes m_oAppConfig as it stands.
        /// </summary>
        public virtual clsApplicationConfiguration AppConfig
        {
            get { return m_oAppConfig; }
            set { m_oAppConfig = value; }
        }

        /// <summary>
        /// This property is read-only here. GetSqlConnection reads this property rather than
        /// sDataBaseLocation, so an override of it changes the database that every query of this
        /// class opens.
        /// </summary>
        public virtual string ConnectionString
        {
            get { return sDataBaseLocation; }
        }

        public virtual bool GenerateLIHistory
        {
            get { return bGenerateLIHistory; }
            set { bGenerateLIHistory = value; }
        }

        public virtual bool GenerateQuoteHistoryDetail
        {
            get { return bGenerateQuoteHistoryDetail; }
            set { bGenerateQuoteHistoryDetail = value; }
        }

        public virtual Guid MachineID
        {
            get { return m_gMachineID; }
            set { m_gMachineID = value; }
        }

        public virtual Guid UserID
        {
            get { return gUserID; }
            set { gUserID = value; }
        }

        /// <summary>
        /// There is no setter, so the list can only be replaced through m_oOutputErrors.
        /// ClearOutputErrors empties it in place instead.
        /// </summary>
        public virtual OutputErrorList OutputErrors
        {
            get { return m_oOutputErrors; }
        }

        public virtual bool RunningFromApplication
        {
            get { return m_bRunningFromApplication; }
            set { m_bRunningFromApplication = value; }
        }

        /// <summary>
        /// This property is write-only: the value set here can be read back only through
        /// m_bRunningOnServerForRemoting.
        /// </summary>
        public virtual bool RunningOnServerForRemoting
        {
            set { m_bRunningOnServerForRemoting = value; }
        }

        public virtual bool RunningViaServerProcessing
        {
            set { m_bRunningViaServerProcessing = value; }
        }

        /// <summary>
        /// The SKU data access is exposed only through its interface type. It is null whenever
        /// m_oSKUDataAccess has not been assigned.
        /// </summary>
        public virtual IStockUnitDataAccess StockUnitDataAccess
        {
            get { return m_oSKUDataAccess; }
        }

        public virtual bool SwitchToLatestDBSchemaVersion
        {
            get { return m_bSwitchToLatestDBSchemaVersion; }
            set { m_bSwitchToLatestDBSchemaVersion = value; }
        }

        public virtual bool UseUnCompressedDescription
        {
            get { return m_bUseUnCompressedDescription; }
            set { m_bUseUnCompressedDescription = value; }
        }

        public virtual bool UseUnitConfigHashing
        {
            get { return m_bUseUnitConfigHashing; }
            set { m_bUseUnitConfigHashing = value; }
        }
        #endregion

        #region Connection and commands
        /// <summary>
        /// An open connection to the server database (ConnectionString, which the logging wrapper
        /// takes from the data access it wraps).
        /// </summary>
        protected SqlConnection GetSqlConnection()
        {
            // The connection is opened before it is returned, so a server that cannot be reached
            // surfaces here as an exception from Open, and a caller never receives an unopened
            // connection. The caller owns the result. Each method here disposes it with a using
            // block, which closes it or returns it to the pool.
            SqlConnection connection = new SqlConnection(ConnectionString);
            connection.Open();
            return connection;
        }

        protected SqlCommand CreateCommand(SqlConnection connection, string commandText, CommandType commandType)
        {
            // Each command built here takes CommandTimeOut as it stands at creation, so changing
            // that field only affects commands created afterwards. The connection is neither
            // opened nor checked here.
            return new SqlCommand(commandText, connection) { CommandType = commandType, CommandTimeout = CommandTimeOut };
        }

        /// <summary>
        /// The date limited to what a SQL Server datetime holds (1753-01-01 to 9999-12-31 23:59:59.997).
        /// </summary>
        protected static DateTime GetValidSQLDateTime(DateTime value)
        {
            // This compares against SqlDateTime.MinValue, 1753-01-01. For example,
            // DateTime.MinValue (0001-01-01) comes back as 1753-01-01 00:00:00.
            if (value < System.Data.SqlTypes.SqlDateTime.MinValue.Value)
            {
                return System.Data.SqlTypes.SqlDateTime.MinValue.Value;
            }
            // SqlDateTime.MaxValue is 9999-12-31 23:59:59.997, so even DateTime.MaxValue
            // (9999-12-31 23:59:59.9999999) is over the limit and is cut to the .997 value. Any
            // value between the two limits is returned unchanged.
            if (value > System.Data.SqlTypes.SqlDateTime.MaxValue.Value)
            {
                return System.Data.SqlTypes.SqlDateTime.MaxValue.Value;
            }
            return value;
        }

        /// <summary>
        /// Queues a message for the web API in ApiMessageQueue, as SendDeleteMessage does for deletes:
        /// the JSON body travels as MethodData, JobNumber keys go to the extended target.
        /// </summary>
        protected void SendUpdateMessage(ApiMessageKeyType keyType, string keyValue, string path, string json, string apiMethod)
        {
            // The message is inserted on a connection of its own from GetSqlConnection, which is
            // disposed as soon as the insert finishes.
            using (SqlConnection connection = GetSqlConnection())
            {
                // This command is built directly rather than through CreateCommand, so it runs
                // with the SqlCommand default timeout and not with CommandTimeOut. FirstQueuedTime
                // comes from GETUTCDATE, the server's UTC clock, whereas GetServerTime reads the
                // server's local GETDATE.
                using (SqlCommand command = new SqlCommand("INSERT INTO ApiMessageQueue (FirstQueuedTime, KeyType, KeyValue, Path, ApiMethod, MethodData, TargetType) VALUES (GETUTCDATE(), @KeyType, @KeyValue, @Path, @ApiMethod, @MethodData, @TargetType)", connection))
                {
                    command.Parameters.AddWithValue("@KeyType", keyType);
                    // A null key is written as SQL NULL. Passing null itself to AddWithValue would
                    // leave the parameter unsent, and the insert would fail.
                    command.Parameters.AddWithValue("@KeyValue", keyValue ?? (object)DBNull.Value);
                    // path, and apiMethod below, get no DBNull substitution. A null in either
                    // leaves its parameter without a value, and ExecuteNonQuery then fails instead
                    // of queueing the message.
                    command.Parameters.AddWithValue("@Path", path);
                    command.Parameters.AddWithValue("@ApiMethod", apiMethod);
                    command.Parameters.AddWithValue("@MethodData", json ?? (object)DBNull.Value);
                    // Only JobNumber keys are queued for the extended target; every other key type
                    // goes to the base target.
                    command.Parameters.AddWithValue("@TargetType", keyType == ApiMessageKeyType.JobNumber ? APIMessageAPITargetPathType.ExtendedTarget : APIMessageAPITargetPathType.BaseTarget);
                    // The affected row count is ignored. A SQL error propagates as a SqlException,
                    // and in that case no row is queued.
                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>Indents a generated script one step further.</summary>
        protected static void IncreaseIndent(ref string indent)
        {
            // Because indent is passed by ref, the change shows in the caller's variable. Each
            // call appends one tab, so three calls starting from "" give "\t\t\t". A null indent
            // becomes "\t", since string concatenation treats null as empty.
            indent += "\t";
        }

        /// <summary>Takes one step of indentation off a generated script.</summary>
        protected static void DecreaseIndent(ref string indent)
        {
            // The length check makes a call at zero indentation a no-op rather than a Substring
            // error. A null indent would throw at this Length read, so callers should start from
            // an empty string.
            if (indent.Length > 0)
            {
                // Only the last character is dropped, so "\t\t" becomes "\t". This matches
                // IncreaseIndent only because each of its steps adds exactly one character.
                indent = indent.Substring(0, indent.Length - 1);
            }
        }

        /// <summary>The database server's clock.</summary>
        public DateTime GetServerTime()
        {
            // GETDATE gives the server's local time. It can differ from the caller's clock and
            // from the UTC time that SendUpdateMessage stores.
            using (SqlConnection connection = GetSqlConnection())
            using (SqlCommand command = CreateCommand(connection, "SELECT GETDATE()", CommandType.Text))
            {
                // ExecuteScalar returns the first column of the first row, and Convert.ToDateTime
                // turns that boxed value into a DateTime.
                return Convert.ToDateTime(command.ExecuteScalar());
            }
        }
        #endregion

        /// <summary>
        /// The answer of a call whose SQL is not part of this source tree.
        /// </summary>
        protected static NotSupportedException NotInThisBuild(string method)
        {
            // The exception is returned rather than thrown, so callers write "throw
            // NotInThisBuild(...)". The compiler then sees that the member ends in a throw, which
            // lets members with return values compile without a return statement. The message is
            // the given method name followed by the fixed text.
            return new NotSupportedException(method + " is not part of this server data layer.");
        }

        #region Calls whose SQL is not part of this source tree
        // the program's quote data (IDataAccess) when a manufacturer's user works on the server's database (031)
        public virtual void SaveQuote(clsQuotation Quote) { throw NotInThisBuild("SaveQuote"); }
        /// <summary>
        /// Each one-line member of this region throws the exception from NotInThisBuild under its
        /// own name, so the message names the call that was made. Being virtual, any of them can be
        /// overridden with a working body.
        /// </summary>
        public virtual string GetClientSecurityXML(Guid ParentClientID, Guid ClientID) { throw NotInThisBuild("GetClientSecurityXML"); }
        public virtual CustomerPriceItemDictionary GetQuoteCustomerPriceItems(Guid ClientID, Guid QuoteID) { throw NotInThisBuild("GetQuoteCustomerPriceItems"); }
        public virtual List<int> GetBrandsAllowed(BrandFilterType BrandFilter, Guid UserID, Guid? ClientID, bool IncludeInactive) { throw NotInThisBuild("GetBrandsAllowed"); }
        public virtual string GetAttributeSignOffDisclaimer() { throw NotInThisBuild("GetAttributeSignOffDisclaimer"); }
        public virtual ZALDETIA.CommonLibrary.Favorite GetUserFavorite(int favoriteID, bool LoadUnitConfiguration) { throw NotInThisBuild("GetUserFavorite"); }
        public virtual string GetGlobalSetting(string Name) { throw NotInThisBuild("GetGlobalSetting"); }
        public virtual CPBrandList GetAllBrands(bool IncludeInactive) { throw NotInThisBuild("GetAllBrands"); }
        public virtual clsPreferencesList GetQuotePreferences(Guid QuoteID, bool IncludeUserPreferences) { throw NotInThisBuild("GetQuotePreferences"); }
        public virtual int GetClientInstallation(Guid ClientID) { throw NotInThisBuild("GetClientInstallation"); }
        public virtual ClientInfo GetConfiguratorClientInfo(Guid ClientID) { throw NotInThisBuild("GetConfiguratorClientInfo"); }
        public virtual MarkupTypes GetClientMarkupType(Guid ClientID) { throw NotInThisBuild("GetClientMarkupType"); }
        public virtual TwoStepCompanyMarkupTypes GetTwoStepCompanyMarkupType(Guid TwoStepCompanyID) { throw NotInThisBuild("GetTwoStepCompanyMarkupType"); }
        public virtual clsNamefValueList GetDiscountsForClient(Guid ClientID, DateTime EffectiveDate) { throw NotInThisBuild("GetDiscountsForClient"); }
        public virtual int GetLicenseIDForClient(Guid ClientID, string Module) { throw NotInThisBuild("GetLicenseIDForClient"); }
        public virtual List<WorkflowGroup> GetAllWorkflowGroups() { throw NotInThisBuild("GetAllWorkflowGroups"); }
        public virtual List<DateTime> GetWorkflowUnavailableDates(int LicenseID) { throw NotInThisBuild("GetWorkflowUnavailableDates"); }
        public virtual CustomSetupChargeList GetCustomSetupCharges(bool IncludeInactive, bool IncludeDeleted, List<CustomSetupChargeType> Types) { throw NotInThisBuild("GetCustomSetupCharges"); }
        // The names the quote history (009's QuoteHistoryLookupCache) shows, read through the lookups of the records.
        public virtual string GetClientName(Guid ClientID)
        {
            // A client that GetClientData does not return yields an empty string rather than null.
            // A client that is found but whose ClientName is null still yields null.
            ClientData oClient = GetClientData(ClientID);
            return oClient == null ? string.Empty : oClient.ClientName;
        }
        public virtual string GetShippingMethodName(Guid ShippingMethodID)
        {
            // The lookup goes through the abstract GetShippingMethod, so the result depends on the
            // subclass's implementation. An ID that returns no method gives an empty string.
            ShippingMethod oMethod = GetShippingMethod(ShippingMethodID);
            return oMethod == null ? string.Empty : oMethod.Name;
        }
        public virtual string GetShippingZoneName(Guid ShippingZoneID)
        {
            // This follows the same pattern on the abstract GetShippingZone: a null zone gives an
            // empty string, otherwise the zone's Name as stored.
            ShippingZone oZone = GetShippingZone(ShippingZoneID);
            return oZone == null ? string.Empty : oZone.Name;
        }
        /// <summary>Whether the LineItems table still has its uncompressed Description column.</summary>
        protected bool HaveDescriptionColumn()
        {
            // COL_LENGTH returns NULL when either the table or the column does not exist, so a
            // missing LineItems table also reads here as no Description column.
            using (SqlConnection connection = GetSqlConnection())
            using (SqlCommand command = CreateCommand(connection, "SELECT COL_LENGTH('LineItems', 'Description')", CommandType.Text))
            {
                object length = command.ExecuteScalar();
                // A NULL from the server arrives as DBNull, and null covers an empty result. Any
                // actual length, whatever its size, means the column exists.
                return length != null && length != DBNull.Value;
            }
        }

        /// <summary>
        /// Puts a pooled connection back to the default isolation level after a transaction scope
        /// changed it.
        /// </summary>
        protected void ResetIsolationLevel(SqlConnection Connection)
        {
            // The statement runs on the caller's connection, which must already be open. This
            // method neither opens nor disposes it, so the caller keeps ownership and decides when
            // it goes back to the pool.
            using (SqlCommand command = CreateCommand(Connection, "SET TRANSACTION ISOLATION LEVEL READ COMMITTED", CommandType.Text))
            {
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Whether the server database has completed a deferred conversion (its row in
        /// GetDeferredConversionData); a conversion without a row counts as not completed.
        /// </summary>
        protected bool HasDeferredConversionCompleted(ZALDETIA.CommonLibrary.DeferredConversion Conversion)
        {
            // The stored procedure is run with no parameters, and its rows are scanned one by one
            // here until an ID matches or the rows run out.
            using (SqlConnection connection = GetSqlConnection())
            using (SqlCommand command = CreateCommand(connection, "GetDeferredConversionData", CommandType.StoredProcedure))
            using (SqlDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    // ID is read through ToString and int.Parse, so a NULL ID (DBNull prints as an
                    // empty string) or a non-numeric one throws a FormatException instead of being
                    // skipped. The first row whose ID equals the enum's integer value decides the
                    // answer.
                    if (int.Parse(reader["ID"].ToString()) == (int)Conversion)
                    {
                        // Completed must arrive as an int, because the cast throws for any other
                        // column type. Any non-zero value counts as completed: 1 gives true and 0
                        // gives false. Returning here still disposes the reader, command and
                        // connection through the using blocks.
                        return Convert.ToBoolean((Int32)reader["Completed"]);
                    }
                }
            }
            return false;
        }

        /// <summary>The ID of the installed configurator of a kind (Guid.Empty when none is installed).</summary>
        public Guid GetConfiguratorID(ConfiguratorTypes ConfiguratorType)
        {
            using (SqlConnection connection = GetSqlConnection())
            using (SqlCommand command = CreateCommand(connection, "SELECT ConfiguratorID FROM Configurators WHERE ConfiguratorType = @ConfiguratorType", CommandType.Text))
            {
                // The enum is sent as its integer value to compare with the ConfiguratorType
                // column.
                command.Parameters.AddWithValue("@ConfiguratorType", (int)ConfiguratorType);
                // ExecuteScalar keeps only the first column of the first row. With no ORDER BY, if
                // several configurators share the type, the ID returned is whichever matching row
                // the server yields first.
                object result = command.ExecuteScalar();
                // A null result means no row, and DBNull means a row whose ConfiguratorID is NULL;
                // both become Guid.Empty. The direct cast expects a uniqueidentifier column and
                // throws for any other type.
                return (result == null || result == DBNull.Value) ? Guid.Empty : (Guid)result;
            }
        }

        #endregion

        #region Calls
        /// <summary>
        /// A concrete subclass must implement every abstract member below. Some of them back
        /// concrete code in this class: GetShippingMethod and GetShippingZone feed the name lookups
        /// above, and GetNewestVersion(Guid, int?) is what the one-argument GetNewestVersion calls.
        /// </summary>
        public abstract bool AddOrSaveProject(ProjectData project, out int projectID, DateTime lastServerUpdate);
        public abstract int AddPricingProfile(PricingProfile pricingProfile);
        public abstract void AddSmartQuote(clsQuotation quote, HistoryAction? overrideHistoryAction, out Guid quoteHistoryID, out bool wasLikelyFirstSave, out DateTime quoteLastModified);
        public abstract bool CheckForPKVersion(Guid VersionID);
        public abstract void ClearCache();
        public abstract void ClearPKCache();
        public abstract void DeleteEmptyRows(string Table, List<string> TranslationColumns);
        public abstract void DeleteOrderType(Int32 orderTypeID);
        public abstract void DeletePayTerm(Guid ID);
        public abstract void DeleteSalesPerson(Guid ID);
        public abstract void DeleteSalesTerritory(int salesTerritoryID);
        public abstract void DeleteShippingBranch(Guid ID);
        public abstract void DeleteShippingMethod(Guid ID);
        public abstract void DeleteShippingZone(Guid ID);
        public abstract void Dispose();
        public abstract bool FillQuoteAttachmentData(QuoteAttachmentBase Attachment);
        public abstract ConfiguratorStructList GetAllConfigurators();
        public abstract ConfiguratorStructList GetAllConfigurators(bool IncludeTestPK);
        public abstract ConfiguratorStructList GetAllConfigurators(bool IncludeTestPK, int? LCID);
        public abstract ConfiguratorStructList GetAllConfigurators(int? LCID);
        public abstract string GetArchiveQuoteNumber(Guid QuoteID);
        public abstract NameGUIDList GetChildClients(bool IsManufacturer);
        public abstract Guid GetClientID(Guid QuoteID);
        public abstract Guid GetClientID(string IntegrationID);
        public abstract List<Guid> GetClientIDsByClientName(string SearchText);
        public abstract List<Guid> GetClientIDsByClientName(string SearchText, bool SubClients);
        public abstract List<Guid> GetClientIDsByIntegrationID(string IntegrationID);
        public abstract DataSet GetClientShipping(Guid ClientID);
        public abstract DataSet GetClientShipping(Guid ClientID, string IntegrationID);
        public abstract DataSet GetClientShipping2(Guid ID);
        public abstract DataTable GetDataTableFromSQL(string Table, List<string> KeyColumns, List<string> TranslationColumns, CultureInfo culture);
        public abstract ExceptionRemotingMessageLogDisplayList GetExceptionRemotingMessageLogForDisplay(BaseRemotingMessageLogSearch search);
        public abstract Guid GetIDForDefaultShippingAddress(Guid clientID);
        public abstract Dictionary<Guid, MachineDownloadInformation> GetMachinePKDownloadInformationFromClient(Guid clientID);
        public abstract ConfiguratorStruct GetNewestVersion(Guid ConfiguratorID, int? LCID);
        public abstract Guid GetPKVersionID(int PKVersion, Guid ConfiguratorID);
        public abstract int GetPKVersionNumber(Guid VersionID);
        public abstract POLineItemStatusCodeList GetPOHeaderStatusCodes();
        public abstract POLineItemStatusCodeList GetPOLineItemStatusCodes();
        public abstract DataSet GetPostalCodes(string PostalCode);
        public abstract PricingProfile GetPricingProfile(int ProfileID);
        public abstract DateTime GetQuoteBookDate(Guid QuoteID);
        public abstract Guid GetQuoteID(Guid LineItemID);
        public abstract Guid GetQuoteID(string QuoteNumber);
        public abstract Guid GetQuoteIDByIntegrationID(string IntegrationID);
        public abstract QuoteRowSchemaVersions GetQuoteSchemaVersion(Guid QuoteID);
        public abstract QuoteRowSchemaVersions GetQuoteSchemaVersion(string QuoteNumber);
        public abstract QuoteRowSchemaVersions GetQuoteSchemaVersionByLineItem(Guid LineItemID);
        public abstract QuoteRowSchemaVersions GetQuoteSchemaVersionByLineItemMaster(Guid LineItemMasterID);
        public abstract AuditRemotingMessageLogDisplayList GetRemotingMessageLogForDisplay(AuditRemotingMessageLogSearch search);
        public abstract ShippingMethod GetShippingMethod(Guid ID);
        public abstract ShippingMethodList GetShippingMethods(Guid? ClientShippingID, bool OnlyVisibleToConsumer);
        public abstract ShippingZone GetShippingZone(Guid ID);
        public abstract ShippingZoneList GetShippingZoneList();
        public abstract DataSet GetShippingZones();
        public abstract SpecialOrderDisplayList GetSpecialOrderLines(int SpecialUnitStatus, string SearchCriteria, DateTime[] DateParameters);
        public abstract TokenRemotingMessageLogDisplayList GetTokenRemotingMessageLogForDisplay(BaseRemotingMessageLogSearch search);
        public abstract string GetUserClientSecurity(Guid clientID);
        public abstract Guid GetUserID(Guid QuoteID);
        public abstract PricingProfiles GetUserPricingProfiles(Guid userID, bool activeOnly);
        public abstract string GetUserSecurity();
        public abstract void Initialize(string DataBaseLocation);
        public abstract void Initialize(string DataBaseLocation, ArchiveConfiguraton oArchiveConfiguration);
        public abstract bool IsTableNeedExport(string Table);
        public abstract ProjectConfigQuestionList LoadProjectQuestionsConfig();
        public abstract DataSet LoadTranslationData(string Table, List<string> KeyColumns, List<string> TranslationColumns, CultureInfo CultureInfo);
        public abstract byte[] LoadUnitConfigHash(string hashCode, int checkDigit);
        public abstract void LoadWorkflowGroup(WorkflowGrpList wgl);
        public abstract void LoadWorkflowStatus(WorkflowStatusList wsl, int type);
        public abstract bool QuoteExists(Guid quoteID);
        public abstract bool QuoteExists(string QuoteNumber);
        public abstract bool QuoteIntegrationIDExists(string IntegrationID);
        public abstract bool QuoteLineNumberExists(Guid quoteID, int lineNumber);
        public abstract bool RestoreQuoteFromArchive(string QuoteNumber, int? ThreadID, List<string> DatabasesWithStoredProcedureAlreadyGenerated);
        public abstract void SaveBusinessSegment(BusinessSegment businessSegment);
        public abstract void SaveClientDiscount(Guid ClientID, Guid DiscountID, Guid PresetID, float Discount, Guid NewDiscountID);
        public abstract void SaveClientShipAddrDiscount(Guid ShipID, Guid DiscountID, Guid PresetID, float Discount, Guid NewDiscountID);
        public abstract void SaveClientShipping(ClientShipData updateClients);
        public abstract void SaveGroupsToApps(Guid GroupID, bool BrabeRen, bool MasterPoint, bool PKTools, bool CreateNewPK, bool EMU, bool CacheManager);
        public abstract void SaveOrderType(OrderType orderType);
        public abstract void SavePayTerm(PayTerms payTerm);
        public abstract void SaveRowToDatabase(string Table, List<string> KeyColumns, List<string> TranslationColumns, DataRow row, CultureInfo culture);
        public abstract void SaveSalesTerritory(SalesTerritory salesTerritory);
        public abstract bool SaveTranslationData(string Table, DataTable data, List<string> KeyColumns, List<string> TranslationColumns, CultureInfo CultureInfo);
        public abstract void SaveUsersToApps(Guid UserID, bool BrabeRen, bool MasterPoint, bool PKTools, bool CreateNewPK, bool EMU, bool CacheManager);
        public abstract void SaveWorkflowGroup(WorkflowGrpList wgl);
        public abstract void SaveWorkflowStatus(WorkflowStatusList wsl);
        public abstract bool UnitDrawingHashExists(string hashCode, int checkDigit);
        public abstract bool UnitHashAttributeXMLExists(string hashCode, int checkDigit);
        public abstract bool UnitHashExists(string hashCode, int checkDigit, bool checkAttributeXML);
        public abstract bool UpdateProjectName(int projectID, string projectName);
        public abstract void UpdateQuoteDirtyBit(Guid QuoteID, LocalQuoteDirtyBit DirtyBit);

        /// <summary>
        /// From here to the end of the region, every virtual member except ClearOutputErrors throws
        /// the exception from NotInThisBuild. Overloads such as both AddClientGroupingToCustomGroup
        /// members pass the same name, so the message alone does not tell which overload was
        /// called.
        /// </summary>
        public virtual bool ActivePKVendorsExist(bool OnlyUsingClientDB)
        {
            throw NotInThisBuild("ActivePKVendorsExist");
        }
        public virtual void AddClientGroupingToCustomGroup(List<Guid> ChildIDs, Guid ParentID)
        {
            throw NotInThisBuild("AddClientGroupingToCustomGroup");
        }
        public virtual void AddClientGroupingToCustomGroup(List<Guid> ChildIDs, Guid ParentID, int VersionID)
        {
            throw NotInThisBuild("AddClientGroupingToCustomGroup");
        }
        public virtual void AddClientToCustomGroup(List<Guid> ClientIDs, Guid GroupID)
        {
            throw NotInThisBuild("AddClientToCustomGroup");
        }
        public virtual void AddClientToCustomGroup(List<Guid> ClientIDs, Guid GroupID, int VersionID)
        {
            throw NotInThisBuild("AddClientToCustomGroup");
        }
        public virtual void AddClientsToBrands(Guid ClientID, List<int> lBrands)
        {
            throw NotInThisBuild("AddClientsToBrands");
        }
        public virtual bool AddCustomGroupToClientGroupings(Guid GroupID, string GroupBackendName, string GroupType, bool ExcludeFromVendorExport, int GroupHierarchyID, string IntegrationID, string IntegrationID2)
        {
            throw NotInThisBuild("AddCustomGroupToClientGroupings");
        }
        public virtual void AddEditDiscountCode(DiscountCode DiscountCode)
        {
            throw NotInThisBuild("AddEditDiscountCode");
        }
        public virtual void AddEditMessageOfTheDay(clsMessageOfTheDay MOTD)
        {
            throw NotInThisBuild("AddEditMessageOfTheDay");
        }
        public virtual void AddEditPKTestGroupAttributes(int groupID, clsPreferencesList attributes)
        {
            throw NotInThisBuild("AddEditPKTestGroupAttributes");
        }
        public virtual void AddEditPKTestGroupAttributesComp(int groupID, byte[] attributes)
        {
            throw NotInThisBuild("AddEditPKTestGroupAttributesComp");
        }
        public virtual void AddExclusionDate(DateTime date, int ID)
        {
            throw NotInThisBuild("AddExclusionDate");
        }
        public virtual void AddGroupsToSecuritySettings(Guid GroupID, Guid SecuritySettingID, int GroupValue)
        {
            throw NotInThisBuild("AddGroupsToSecuritySettings");
        }
        public virtual void AddHashCodeAuditRecord(Guid LineItemMasterID, string HashCode, string XML)
        {
            throw NotInThisBuild("AddHashCodeAuditRecord");
        }
        public virtual void AddHashCodeAuditRecord(Guid LineItemMasterID, string HashCode, string XML, string Note)
        {
            throw NotInThisBuild("AddHashCodeAuditRecord");
        }
        public virtual void AddIntegrationLog(IntegrationLog.IntegrationLog log)
        {
            throw NotInThisBuild("AddIntegrationLog");
        }
        public virtual void AddLineItemMasterBomUpdateHistory(Guid QuoteID, Guid LineItemID, Guid userID, int MasterNumber, int MinorNumber, int pkVersion)
        {
            throw NotInThisBuild("AddLineItemMasterBomUpdateHistory");
        }
        public virtual void AddLineItemMasterVerificationHoldHistory(Guid QuoteID, Guid LineItemID, Guid userID, int MasterNumber, int MinorNumber)
        {
            throw NotInThisBuild("AddLineItemMasterVerificationHoldHistory");
        }
        public virtual LockResult AddLock(ZALDETIA.IDataAccess.Lock oLock)
        {
            throw NotInThisBuild("AddLock");
        }
        public virtual int AddNewClientGroupVersion(Guid GroupID)
        {
            throw NotInThisBuild("AddNewClientGroupVersion");
        }
        public virtual int AddPKTest(PKTest Test)
        {
            throw NotInThisBuild("AddPKTest");
        }
        public virtual int AddPKTestGroup(PKTestGroup Group)
        {
            throw NotInThisBuild("AddPKTestGroup");
        }
        public virtual bool AddQuoteHeaderExpandableFields(QuoteHeaderExpandableFieldList oList)
        {
            throw NotInThisBuild("AddQuoteHeaderExpandableFields");
        }
        /// <summary>
        /// These two AddSmartQuote overloads sit beside the abstract AddSmartQuote that has out
        /// parameters. Only that abstract one must be implemented; these two throw unless a
        /// subclass overrides them.
        /// </summary>
        public virtual bool AddSmartQuote(clsQuotation oQD, Guid gUserID)
        {
            throw NotInThisBuild("AddSmartQuote");
        }
        public virtual bool AddSmartQuote(clsQuotation oQD, Guid gUserID, out Guid quoteHistoryID)
        {
            throw NotInThisBuild("AddSmartQuote");
        }
        public virtual bool AddTemplates(clsTemplateList oList)
        {
            throw NotInThisBuild("AddTemplates");
        }
        public virtual void AddToEmailQueue(Guid lineItemID, string fromAddress, string toAddresses, string body, string subject, string calendarText)
        {
            throw NotInThisBuild("AddToEmailQueue");
        }
        public virtual bool AllBandsHasPKDLLListFile()
        {
            throw NotInThisBuild("AllBandsHasPKDLLListFile");
        }
        public virtual bool AreParentChildClientRelationshipsUsed()
        {
            throw NotInThisBuild("AreParentChildClientRelationshipsUsed");
        }
        public virtual QuoteLimitedInfo BuildQuoteTree(Guid QuoteID, bool loadChildren)
        {
            throw NotInThisBuild("BuildQuoteTree");
        }
        public virtual QuoteLimitedInfoList BuildQuoteTree(List<Guid> QuoteIDs, bool loadChildren)
        {
            throw NotInThisBuild("BuildQuoteTree");
        }
        public virtual void CancelAppointment(AppointmentObject oAppointment, int UserContext)
        {
            throw NotInThisBuild("CancelAppointment");
        }
        public virtual void CancelQuoteVerificationHold(Guid QuoteID)
        {
            throw NotInThisBuild("CancelQuoteVerificationHold");
        }
        public virtual DuplicateClientList CheckForDuplicateClients(ParadigmPlus.WebCommon.ClientData client)
        {
            throw NotInThisBuild("CheckForDuplicateClients");
        }
        public virtual LineItemMasterHashCodeReturnDataList CheckLineItemMasterUnitHashCodes(LineItemMasterHashCodeData data)
        {
            throw NotInThisBuild("CheckLineItemMasterUnitHashCodes");
        }
        public virtual bool CheckUserAccessToResourceSchedules(Guid userID)
        {
            throw NotInThisBuild("CheckUserAccessToResourceSchedules");
        }
        public virtual List<DateTime> CheckUserAvailability(Guid userID, List<DateTime> dateTimes)
        {
            throw NotInThisBuild("CheckUserAvailability");
        }
        public virtual void CleanUpDuplicateSecuritySettings()
        {
            throw NotInThisBuild("CleanUpDuplicateSecuritySettings");
        }
        public virtual void CleanupUnusedImagePaths()
        {
            throw NotInThisBuild("CleanupUnusedImagePaths");
        }
        public virtual void ClearOrderHoldForOrder(Guid QuoteID, Guid UserID, bool UseOrderHoldQueue)
        {
            throw NotInThisBuild("ClearOrderHoldForOrder");
        }
        public virtual void ClearOutputErrors()
        {
            // This is the one member of the region with a working body. It empties the list in
            // place and does not replace m_oOutputErrors, so the OutputErrors instance that
            // callers already hold is cleared as well.
            m_oOutputErrors.Clear();
        }
        public virtual void ClearQuoteError(Guid QuoteID)
        {
            throw NotInThisBuild("ClearQuoteError");
        }
        public virtual void ClearQuoteFlag(Guid QuoteID)
        {
            throw NotInThisBuild("ClearQuoteFlag");
        }
        public virtual void ClearUpdatePKFlag(Guid QuoteID)
        {
            throw NotInThisBuild("ClearUpdatePKFlag");
        }
        public virtual bool ClientGroupingVersionExists(ClientGroupingForAdmin ClientGroup)
        {
            throw NotInThisBuild("ClientGroupingVersionExists");
        }
        public virtual bool ClientHasUserWithTwoStepSecurity(Guid clientID)
        {
            throw NotInThisBuild("ClientHasUserWithTwoStepSecurity");
        }
        public virtual int ClientNoteCount(Guid ClientID)
        {
            throw NotInThisBuild("ClientNoteCount");
        }
        public virtual bool ClientRelationshipExists(Guid clientID, bool checkForParent, bool checkForChildren)
        {
            throw NotInThisBuild("ClientRelationshipExists");
        }
        public virtual void CompleteAppointment(AppointmentObject oAppointment, int UserContext)
        {
            throw NotInThisBuild("CompleteAppointment");
        }
        public virtual void CompleteQuoteVerificationHold(Guid QuoteID, Guid userID)
        {
            throw NotInThisBuild("CompleteQuoteVerificationHold");
        }
        public virtual System.Data.DataTable CopyBrandVersionRulesForClient(Guid clientID, List<Guid> destinationClientIDs, VersionType RuleType, bool includeInactiveRules)
        {
            throw NotInThisBuild("CopyBrandVersionRulesForClient");
        }
        public virtual System.Data.DataTable CopyCentralizedProductFilterRulesForClient(Guid clientID, List<Guid> destinationClientIDs)
        {
            throw NotInThisBuild("CopyCentralizedProductFilterRulesForClient");
        }
        public virtual ProductBuilderRecordList FindProductBuilderSKURecords(Guid ClientID, Guid CompanyID, string SKUIdentifier, string FilterOption1, string FilterOption2, string FilterOption3, string FilterOption4, string Description)
        {
            throw NotInThisBuild("FindProductBuilderSKURecords");
        }
        public virtual Guid GetDefaultTwoStepCompanyID(Guid userId, Guid clientId)
        {
            throw NotInThisBuild("GetDefaultTwoStepCompanyID");
        }
        public virtual Guid GetDefaultTwoStepCompanyID(Guid userId, bool forceDefault, Guid clientId)
        {
            throw NotInThisBuild("GetDefaultTwoStepCompanyID");
        }
        public virtual ZALDETIA.ParadigmPlus.WebCommon.QuoteHashCodeTypeVersion GetQuoteHashCodeTypeVersion(Guid quoteID)
        {
            throw NotInThisBuild("GetQuoteHashCodeTypeVersion");
        }
        /// <summary>
        /// The default of clientId is bound at each call site from the declared type of the
        /// receiver. An override that declares a different default therefore only applies to
        /// callers using the subclass type.
        /// </summary>
        public virtual UserToTwoStepCompanyList GetTwoStepCompaniesForUser(System.Guid userId, System.Guid? clientId = null)
        {
            throw NotInThisBuild("GetTwoStepCompaniesForUser");
        }
        public virtual UserToTwoStepCompanyList GetUsersToTwoStepCompanies(System.Guid userId, ClientsList clientList)
        {
            throw NotInThisBuild("GetUsersToTwoStepCompanies");
        }
        public virtual bool RemoveTwoStepCompanyAssociationsForCompany(Guid twoStepCompanyId)
        {
            throw NotInThisBuild("RemoveTwoStepCompanyAssociationsForCompany");
        }
        public virtual bool RemoveTwoStepCompanyForUser(Guid userId, Guid twoStepCompanyId)
        {
            throw NotInThisBuild("RemoveTwoStepCompanyForUser");
        }
        public virtual bool SaveSKUFilteringInformation(clsQuotation quote, string FilterOption1, string FilterOption2, string FilterOption3, string FilterOption4)
        {
            throw NotInThisBuild("SaveSKUFilteringInformation");
        }
        public virtual bool SaveUserTwoStepCompany(Guid userId, Guid twoStepCompanyId, bool setDefault)
        {
            throw NotInThisBuild("SaveUserTwoStepCompany");
        }
        public virtual void TransitionUserQuoteLockToServerProcessingLock(Guid QuoteID)
        {
            throw NotInThisBuild("TransitionUserQuoteLockToServerProcessingLock");
        }
        public virtual void UpdateHasLinesThatHaveNotBeenOrdered(Guid QuoteID)
        {
            throw NotInThisBuild("UpdateHasLinesThatHaveNotBeenOrdered");
        }
        public virtual bool WillQuoteExceedClientCreditLimit(Guid ClientID, Guid QuoteID, double QuotePrice, decimal CashDeposits, bool CalculateQuoteInfoOnServer, bool CheckOutstandingQuotes, bool DeductCashDeposits, bool DeductCreditMemos, bool PackingChargeInHandling, bool PackingChargeUseQuantity)
        {
            throw NotInThisBuild("WillQuoteExceedClientCreditLimit");
        }
        public virtual bool WorkOrderPricingAdjusted(Guid LineItemID, double price)
        {
            throw NotInThisBuild("WorkOrderPricingAdjusted");
        }
        #endregion

        #region Client look-ups of the quote header add-on (036)
        /// <summary>The client tax code with its two rates; null when none is stored under the ID.</summary>
        public virtual ClientTaxCode GetClientTaxCode(int ClientTaxCodeID)
        {
            // The tax code is looked up by its integer key, and only the first row read is used.
            using (SqlConnection connection = GetSqlConnection())
            using (SqlCommand command = CreateCommand(connection, "SELECT ClientTaxCodeID, Name, Tax1, Tax2 FROM ClientsTaxCodes WHERE ClientTaxCodeID = @ClientTaxCodeID", CommandType.Text))
            {
                command.Parameters.AddWithValue("@ClientTaxCodeID", ClientTaxCodeID);
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    // When no row matches, the result is null rather than an exception.
                    if (!reader.Read())
                        return null;
                    // Name uses "as string", so a NULL or non-string column yields null, and a
                    // NULL tax rate becomes 0. For example, the row (5, 'State', 6.25, NULL) gives
                    // ID 5, Tax1 6.25 and Tax2 0.
                    return new ClientTaxCode
                    {
                        ID = Convert.ToInt32(reader[0], CultureInfo.InvariantCulture),
                        Name = reader[1] as string,
                        Tax1 = reader.IsDBNull(2) ? 0 : Convert.ToDouble(reader[2], CultureInfo.InvariantCulture),
                        Tax2 = reader.IsDBNull(3) ? 0 : Convert.ToDouble(reader[3], CultureInfo.InvariantCulture)
                    };
                }
            }
        }

        /// <summary>The client's extra field by its number (1 based, column ExtraFieldN of Clients); empty when it is not set.</summary>
        public virtual string GetClientExtraField(Guid ClientID, int ExtraField)
        {
            // The column name is built from the number, so ExtraField 3 selects ExtraField3, and
            // InvariantCulture fixes how the digits are written. A number with no matching column
            // makes the server reject the query with a SqlException instead of returning an empty
            // string.
            using (SqlConnection connection = GetSqlConnection())
            using (SqlCommand command = CreateCommand(connection, "SELECT ExtraField" + ExtraField.ToString(CultureInfo.InvariantCulture) + " FROM Clients WHERE ClientID = @ClientID", CommandType.Text))
            {
                command.Parameters.AddWithValue("@ClientID", ClientID);
                object value = command.ExecuteScalar();
                // A missing client gives null and a NULL field gives DBNull; both become
                // string.Empty, so callers cannot tell the two cases apart. Other column types
                // come back through ToString.
                return value == null || value == DBNull.Value ? string.Empty : value.ToString();
            }
        }
        #endregion
    
        #region Read by the customer programming points (PeldaRo, part 041)
        public ConfiguratorStruct GetNewestVersion(Guid ConfiguratorID)
        {
            // This overload is non-virtual and passes a null LCID to the abstract two-argument
            // overload. What a missing LCID means is therefore decided by the subclass's
            // implementation.
            return GetNewestVersion(ConfiguratorID, null);
        }
        /// <summary>
        /// The ref parameter lets an implementation replace the caller's quote object. Here, as
        /// with the rest of this region, the call throws the exception from NotInThisBuild.
        /// </summary>
        public virtual bool LoadQuoteWithoutLineInformation(ref clsQuotation Quote)
        {
            throw NotInThisBuild("LoadQuoteWithoutLineInformation");
        }
        public virtual string GetClientIntegrationID(Guid ClientID)
        {
            throw NotInThisBuild("GetClientIntegrationID");
        }
        public virtual DataSet GetClientShippingDefault(Guid ClientID)
        {
            throw NotInThisBuild("GetClientShippingDefault");
        }
        public virtual ExcludedDatesList GetAllExcludedDates()
        {
            throw NotInThisBuild("GetAllExcludedDates");
        }
        public virtual ZALDETIA.CommonLibrary.Quotation.QuoteLineItem.TouchTimeRelationshipList GetTouchTimeRelationships(int ComponentID, int ServiceID, int ProblemID, int BrandID)
        {
            throw NotInThisBuild("GetTouchTimeRelationships");
        }
        public virtual ZALDETIA.CommonLibrary.Quotation.QuoteLineItem.TouchTimePricingList GetTouchTimePricing(int? CrewSize, int RateType, int LicenseID)
        {
            throw NotInThisBuild("GetTouchTimePricing");
        }
        public virtual ZALDETIA.CommonLibrary.Quotation.QuoteLineItem.TouchTime GetTouchTime(int TouchTimeID)
        {
            throw NotInThisBuild("GetTouchTime");
        }
        #endregion
}
}
