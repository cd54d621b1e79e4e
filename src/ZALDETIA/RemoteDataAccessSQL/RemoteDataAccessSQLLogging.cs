/*
 * Wraps another ARemoteDataAccessSQL and hands each member here on to it, adding a LogMethod scope
 * around most method calls. Properties go straight to the wrapped object with no LogMethod.
 * Configuration set on the wrapper therefore lands on the inner instance, and reads show the inner
 * state. Each logged method reads the wrapped instance's MachineID, UserID and ConnectionString,
 * creates a LogMethod with them and a literal method name, then calls the inner method with the
 * same arguments; the using block disposes the LogMethod whether that call returns or throws.
 * ClearQuoteError breaks the pattern and calls another method of this instance instead.
 */
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.NameValue;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.CommonLibrary.Preferences;
using ZALDETIA.CommonLibrary.MessageOfTheDay;
using ZALDETIA.ApplicationConfiguration;
using ZALDETIA.IDataAccess;
using ZALDETIA.ResourceSchedulingClassLibrary;
using ZALDETIA.StockUnitDataAccess;

namespace ZALDETIA.RemoteDataAccessSQL
{
    internal partial class RemoteDataAccessSQLLogging : ARemoteDataAccessSQL
    {
        /// <summary>
        /// The wrapped data access object. It receives every forwarded call and supplies the
        /// MachineID, UserID and ConnectionString for each LogMethod. It is set only in the
        /// constructor and is not reassigned anywhere in this code, so the wrapper stays bound to
        /// one inner instance for its lifetime.
        /// </summary>
        private ARemoteDataAccessSQL m_oRemoteDataAccessSQL;

        /// <summary>
        /// Takes the object to wrap. No null check is made: a null argument is stored as is, and
        /// the first member access on the wrapper then throws NullReferenceException rather than
        /// failing here.
        /// </summary>
        public RemoteDataAccessSQLLogging(ARemoteDataAccessSQL remoteDataAccessSQL)
        {
            // The test uses is, so it rejects this class and any type derived from it. That stops
            // one logging wrapper from wrapping another, which would open two nested LogMethod
            // scopes for every call.
            if (remoteDataAccessSQL is RemoteDataAccessSQLLogging)
            {
                throw new InvalidOperationException("Cannot pass an instance of this class to itself");
            }
            m_oRemoteDataAccessSQL = remoteDataAccessSQL;
        }

        #region ARemoteDataAccessSQL Members

        /// <summary>
        /// Both accessors go to the wrapped instance without a LogMethod. The wrapper keeps no
        /// copy, so a value set here is exactly what the inner object uses on its next call.
        /// </summary>
        public override clsApplicationConfiguration AppConfig
        {
            get
            {
                return m_oRemoteDataAccessSQL.AppConfig;
            }
            set
            {
                m_oRemoteDataAccessSQL.AppConfig = value;
            }
        }

        /// <summary>
        /// Read-only pass-through. The same inner value is also passed to every LogMethod below, so
        /// each logged call carries the connection string the inner instance holds at that moment.
        /// </summary>
        public override string ConnectionString
        {
            get { return m_oRemoteDataAccessSQL.ConnectionString; }
        }

        /// <summary>
        /// Pure pass-through with no logging scope. Reading and writing hit the inner instance's
        /// flag directly.
        /// </summary>
        public override bool GenerateLIHistory
        {
            get
            {
                return m_oRemoteDataAccessSQL.GenerateLIHistory;
            }
            set
            {
                m_oRemoteDataAccessSQL.GenerateLIHistory = value;
            }
        }

        /// <summary>
        /// Pure pass-through with no logging scope. A value set on the wrapper and one set directly
        /// on the inner instance are the same value.
        /// </summary>
        public override bool GenerateQuoteHistoryDetail
        {
            get
            {
                return m_oRemoteDataAccessSQL.GenerateQuoteHistoryDetail;
            }
            set
            {
                m_oRemoteDataAccessSQL.GenerateQuoteHistoryDetail = value;
            }
        }

        /// <summary>
        /// Setting this changes the inner instance. Each method reads MachineID from there when
        /// building its LogMethod, so calls after a change are logged with the new value.
        /// </summary>
        public override Guid MachineID
        {
            get
            {
                return m_oRemoteDataAccessSQL.MachineID;
            }
            set
            {
                m_oRemoteDataAccessSQL.MachineID = value;
            }
        }

        /// <summary>
        /// Returns whatever collection the inner instance exposes. Errors the inner methods record
        /// are visible through the wrapper without any copying here.
        /// </summary>
        public override OutputErrorList OutputErrors
        {
            get { return m_oRemoteDataAccessSQL.OutputErrors; }
        }

        /// <summary>
        /// Pass-through in both directions; no LogMethod is opened for property access.
        /// </summary>
        public override bool RunningFromApplication
        {
            get
            {
                return m_oRemoteDataAccessSQL.RunningFromApplication;
            }
            set
            {
                m_oRemoteDataAccessSQL.RunningFromApplication = value;
            }
        }

        /// <summary>
        /// Only the setter is overridden in this class, and it forwards the value to the wrapped
        /// instance. A read of this property is not handled by this wrapper.
        /// </summary>
        public override bool RunningOnServerForRemoting
        {
            set
            {
                m_oRemoteDataAccessSQL.RunningOnServerForRemoting = value;
            }
        }

        /// <summary>
        /// Set-only override like the one above; the value is stored on the inner instance, not on
        /// the wrapper.
        /// </summary>
        public override bool RunningViaServerProcessing
        {
            set
            {
                m_oRemoteDataAccessSQL.RunningViaServerProcessing = value;
            }
        }

        /// <summary>
        /// Returns the inner instance's object itself. Calls made on that object go directly to it
        /// and bypass this wrapper, so they get no LogMethod scope.
        /// </summary>
        public override IStockUnitDataAccess StockUnitDataAccess
        {
            get { return m_oRemoteDataAccessSQL.StockUnitDataAccess; }
        }

        /// <summary>
        /// Pass-through in both directions; the wrapper holds no value of its own.
        /// </summary>
        public override bool SwitchToLatestDBSchemaVersion
        {
            get
            {
                return m_oRemoteDataAccessSQL.SwitchToLatestDBSchemaVersion;
            }
            set
            {
                m_oRemoteDataAccessSQL.SwitchToLatestDBSchemaVersion = value;
            }
        }

        /// <summary>
        /// Setting this changes the UserID the inner instance holds. Later logged calls read it
        /// back from there, so their LogMethod uses the new value.
        /// </summary>
        public override Guid UserID
        {
            get
            {
                return m_oRemoteDataAccessSQL.UserID;
            }
            set
            {
                m_oRemoteDataAccessSQL.UserID = value;
            }
        }

        /// <summary>
        /// Expression-bodied pass-through; both accessors act on the inner instance.
        /// </summary>
        public override bool UseUnCompressedDescription
        {
            get { return m_oRemoteDataAccessSQL.UseUnCompressedDescription; }
            set { m_oRemoteDataAccessSQL.UseUnCompressedDescription = value; }
        }

        /// <summary>
        /// Same pass-through shape as the property above, with no logging scope.
        /// </summary>
        public override bool UseUnitConfigHashing
        {
            get { return m_oRemoteDataAccessSQL.UseUnitConfigHashing; }
            set { m_oRemoteDataAccessSQL.UseUnitConfigHashing = value; }
        }

        /// <summary>
        /// The three LogMethod arguments are read from the wrapped instance before the inner call
        /// starts, so the scope records the state on entry even if the call changes it. The return
        /// inside using evaluates the inner result first, then disposes the LogMethod, then returns
        /// the value.
        /// </summary>
        public override bool ActivePKVendorsExist(bool OnlyUsingClientDB)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "ActivePKVendorsExist"))
            {
                return m_oRemoteDataAccessSQL.ActivePKVendorsExist(OnlyUsingClientDB);
            }
        }

        /// <summary>
        /// Shares the name string with the VersionID overload below, so the method name passed to
        /// LogMethod alone does not tell which overload ran.
        /// </summary>
        public override void AddClientGroupingToCustomGroup(List<Guid> ChildIDs, Guid ParentID)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "AddClientGroupingToCustomGroup"))
            {
                m_oRemoteDataAccessSQL.AddClientGroupingToCustomGroup(ChildIDs, ParentID);
            }
        }

        /// <summary>
        /// VersionID is forwarded unchanged; the wrapper does no range or existence check on it.
        /// </summary>
        public override void AddClientGroupingToCustomGroup(List<Guid> ChildIDs, Guid ParentID, int VersionID)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "AddClientGroupingToCustomGroup"))
            {
                m_oRemoteDataAccessSQL.AddClientGroupingToCustomGroup(ChildIDs, ParentID, VersionID);
            }
        }

        /// <summary>
        /// The list is a reference type and is passed on as the same object. Any change the inner
        /// method makes to it is visible to the caller.
        /// </summary>
        public override void AddClientsToBrands(Guid ClientID, List<int> lBrands)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "AddClientsToBrands"))
            {
                m_oRemoteDataAccessSQL.AddClientsToBrands(ClientID, lBrands);
            }
        }

        /// <summary>
        /// ClientIDs goes to the inner call as the same list instance. An empty or null list is
        /// forwarded as is, with no check in this wrapper.
        /// </summary>
        public override void AddClientToCustomGroup(List<Guid> ClientIDs, Guid GroupID)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "AddClientToCustomGroup"))
            {
                m_oRemoteDataAccessSQL.AddClientToCustomGroup(ClientIDs, GroupID);
            }
        }

        /// <summary>
        /// Same as the overload above plus VersionID. Both overloads log under one name.
        /// </summary>
        public override void AddClientToCustomGroup(List<Guid> ClientIDs, Guid GroupID, int VersionID)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "AddClientToCustomGroup"))
            {
                m_oRemoteDataAccessSQL.AddClientToCustomGroup(ClientIDs, GroupID, VersionID);
            }
        }

        /// <summary>
        /// The userID argument is separate from the UserID property given to LogMethod, and the two
        /// may differ. The scope uses the property, while the inner call receives the argument.
        /// </summary>
        public override void AddContact(ClientsStruct oCD, Guid userID)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "AddContact"))
            {
                m_oRemoteDataAccessSQL.AddContact(oCD, userID);
            }
        }

        /// <summary>
        /// All seven arguments are forwarded in their original order. The boolean result is
        /// returned after the LogMethod has been disposed.
        /// </summary>
        public override bool AddCustomGroupToClientGroupings(Guid GroupID, string GroupBackendName, string GroupType, bool ExcludeFromVendorExport, int GroupHierarchyID, string IntegrationID, string IntegrationID2)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "AddCustomGroupToClientGroupings"))
            {
                return m_oRemoteDataAccessSQL.AddCustomGroupToClientGroupings(GroupID, GroupBackendName, GroupType, ExcludeFromVendorExport, GroupHierarchyID, IntegrationID, IntegrationID2);
            }
        }

        /// <summary>
        /// The DiscountCode object is passed through by reference. The wrapper neither inspects it
        /// nor changes it.
        /// </summary>
        public override void AddEditDiscountCode(DiscountCode DiscountCode)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "AddEditDiscountCode"))
            {
                m_oRemoteDataAccessSQL.AddEditDiscountCode(DiscountCode);
            }
        }

        /// <summary>
        /// Forwards the message object unchanged inside a logging scope.
        /// </summary>
        public override void AddEditMessageOfTheDay(clsMessageOfTheDay MOTD)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "AddEditMessageOfTheDay"))
            {
                m_oRemoteDataAccessSQL.AddEditMessageOfTheDay(MOTD);
            }
        }

        /// <summary>
        /// The preferences list goes to the inner call as the same object; groupID is not checked
        /// here.
        /// </summary>
        public override void AddEditPKTestGroupAttributes(int groupID, clsPreferencesList attributes)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "AddEditPKTestGroupAttributes"))
            {
                m_oRemoteDataAccessSQL.AddEditPKTestGroupAttributes(groupID, attributes);
            }
        }

        /// <summary>
        /// The byte array is forwarded without copying. A null or empty array reaches the inner
        /// method as given.
        /// </summary>
        public override void AddEditPKTestGroupAttributesComp(int groupID, byte[] attributes)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "AddEditPKTestGroupAttributesComp"))
            {
                m_oRemoteDataAccessSQL.AddEditPKTestGroupAttributesComp(groupID, attributes);
            }
        }

        /// <summary>
        /// The DateTime is forwarded as a value, including its Kind; no conversion is done here.
        /// </summary>
        public override void AddExclusionDate(DateTime date, int ID)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "AddExclusionDate"))
            {
                m_oRemoteDataAccessSQL.AddExclusionDate(date, ID);
            }
        }

        /// <summary>
        /// GroupValue is an int passed on unchanged; the wrapper adds no range check.
        /// </summary>
        public override void AddGroupsToSecuritySettings(Guid GroupID, Guid SecuritySettingID, int GroupValue)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "AddGroupsToSecuritySettings"))
            {
                m_oRemoteDataAccessSQL.AddGroupsToSecuritySettings(GroupID, SecuritySettingID, GroupValue);
            }
        }

        /// <summary>
        /// This overload and the one with a Note both log under the same name string.
        /// </summary>
        public override void AddHashCodeAuditRecord(Guid LineItemMasterID, string HashCode, string XML)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "AddHashCodeAuditRecord"))
            {
                m_oRemoteDataAccessSQL.AddHashCodeAuditRecord(LineItemMasterID, HashCode, XML);
            }
        }
        /// <summary>
        /// Adds Note to the forwarded arguments. Otherwise it has the same logging scope and name
        /// as the three-argument overload.
        /// </summary>
        public override void AddHashCodeAuditRecord(Guid LineItemMasterID, string HashCode, string XML, string Note)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "AddHashCodeAuditRecord"))
            {
                m_oRemoteDataAccessSQL.AddHashCodeAuditRecord(LineItemMasterID, HashCode, XML, Note);
            }
        }

        /// <summary>
        /// The IntegrationLog object is forwarded to the inner instance. The LogMethod scope
        /// surrounds this call just as it does the others.
        /// </summary>
        public override void AddIntegrationLog(IntegrationLog.IntegrationLog log)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "AddIntegrationLog"))
            {
                m_oRemoteDataAccessSQL.AddIntegrationLog(log);
            }
        }

        /// <summary>
        /// Six arguments, including pkVersion, are forwarded in order with no check in the wrapper.
        /// </summary>
        public override void AddLineItemMasterBomUpdateHistory(Guid QuoteID, Guid LineItemID, Guid userID, int MasterNumber, int MinorNumber, int pkVersion)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "AddLineItemMasterBomUpdateHistory"))
            {
                m_oRemoteDataAccessSQL.AddLineItemMasterBomUpdateHistory(QuoteID, LineItemID, userID, MasterNumber, MinorNumber, pkVersion);
            }
        }

        /// <summary>
        /// Five-argument counterpart of the method above, with the same forwarding and logging
        /// scope.
        /// </summary>
        public override void AddLineItemMasterVerificationHoldHistory(Guid QuoteID, Guid LineItemID, Guid userID, int MasterNumber, int MinorNumber)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "AddLineItemMasterVerificationHoldHistory"))
            {
                m_oRemoteDataAccessSQL.AddLineItemMasterVerificationHoldHistory(QuoteID, LineItemID, userID, MasterNumber, MinorNumber);
            }
        }

        /// <summary>
        /// The LockResult from the inner call is returned as is, after the scope is disposed. A
        /// thrown exception propagates after disposal.
        /// </summary>
        public override LockResult AddLock(IDataAccess.Lock oLock)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "AddLock"))
            {
                return m_oRemoteDataAccessSQL.AddLock(oLock);
            }
        }

        /// <summary>
        /// Returns the inner instance's int without change.
        /// </summary>
        public override int AddNewClientGroupVersion(Guid GroupID)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "AddNewClientGroupVersion"))
            {
                return m_oRemoteDataAccessSQL.AddNewClientGroupVersion(GroupID);
            }
        }

        /// <summary>
        /// projectID is assigned only by the inner call. If that call throws, the LogMethod is
        /// still disposed, and the exception reaches the caller without the out value being set.
        /// </summary>
        public override bool AddOrSaveProject(ProjectData project, out int projectID, DateTime lastServerUpdate)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "AddOrSaveProject"))
            {
                return m_oRemoteDataAccessSQL.AddOrSaveProject(project, out projectID, lastServerUpdate);
            }
        }

        /// <summary>
        /// The int result from the inner instance is returned unchanged once the scope closes.
        /// </summary>
        public override int AddPKTest(PKTest Test)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "AddPKTest"))
            {
                return m_oRemoteDataAccessSQL.AddPKTest(Test);
            }
        }

        /// <summary>
        /// Same shape as AddPKTest: the argument goes in, the int comes out, inside one scope.
        /// </summary>
        public override int AddPKTestGroup(PKTestGroup Group)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "AddPKTestGroup"))
            {
                return m_oRemoteDataAccessSQL.AddPKTestGroup(Group);
            }
        }

        /// <summary>
        /// The pricing profile object is passed by reference, and the inner int result is returned.
        /// </summary>
        public override int AddPricingProfile(PricingProfile pricingProfile)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "AddPricingProfile"))
            {
                return m_oRemoteDataAccessSQL.AddPricingProfile(pricingProfile);
            }
        }

        /// <summary>
        /// Shares its logging name with the overload below that also returns quoteHistoryID.
        /// </summary>
        public override bool AddQuote(clsQuotation oQD)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "AddQuote"))
            {
                return m_oRemoteDataAccessSQL.AddQuote(oQD);
            }
        }

        /// <summary>
        /// quoteHistoryID is written by the inner call and passes straight back to the caller
        /// through the out parameter.
        /// </summary>
        public override bool AddQuote(clsQuotation oQD, out Guid quoteHistoryID)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "AddQuote"))
            {
                return m_oRemoteDataAccessSQL.AddQuote(oQD, out quoteHistoryID);
            }
        }

        /// <summary>
        /// The list is forwarded as the same object, and the boolean result comes back unchanged.
        /// </summary>
        public override bool AddQuoteHeaderExpandableFields(QuoteHeaderExpandableFieldList oList)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "AddQuoteHeaderExpandableFields"))
            {
                return m_oRemoteDataAccessSQL.AddQuoteHeaderExpandableFields(oList);
            }
        }

        /// <summary>
        /// The machineID and userID arguments go to the inner call. The LogMethod instead uses the
        /// wrapped instance's MachineID and UserID properties, which may differ from them.
        /// </summary>
        public override void AddQuoteToUserAndMachine(Guid quoteID, DateTime quoteLastModified, Guid machineID, Guid userID)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "AddQuoteToUserAndMachine"))
            {
                m_oRemoteDataAccessSQL.AddQuoteToUserAndMachine(quoteID, quoteLastModified, machineID, userID);
            }
        }

        /// <summary>
        /// Two overloads share the AddSmartLineItemMaster name in their logging scope.
        /// </summary>
        public override bool AddSmartLineItemMaster(Guid QuoteID, clsLineItemMaster oIM)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "AddSmartLineItemMaster"))
            {
                return m_oRemoteDataAccessSQL.AddSmartLineItemMaster(QuoteID, oIM);
            }
        }

        /// <summary>
        /// Adds an explicit quoteHistoryID, which is forwarded as given.
        /// </summary>
        public override bool AddSmartLineItemMaster(Guid QuoteID, clsLineItemMaster oIM, Guid quoteHistoryID)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "AddSmartLineItemMaster"))
            {
                return m_oRemoteDataAccessSQL.AddSmartLineItemMaster(QuoteID, oIM, quoteHistoryID);
            }
        }

        /// <summary>
        /// This is the first of three AddSmartQuote overloads, all logged under the same name.
        /// </summary>
        public override bool AddSmartQuote(clsQuotation oQD, Guid gUserID)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "AddSmartQuote"))
            {
                return m_oRemoteDataAccessSQL.AddSmartQuote(oQD, gUserID);
            }
        }

        /// <summary>
        /// quoteHistoryID is assigned by the inner call through the out parameter.
        /// </summary>
        public override bool AddSmartQuote(clsQuotation oQD, Guid gUserID, out Guid quoteHistoryID)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "AddSmartQuote"))
            {
                return m_oRemoteDataAccessSQL.AddSmartQuote(oQD, gUserID, out quoteHistoryID);
            }
        }

        /// <summary>
        /// The nullable historyAction is forwarded as is, null included. All three out values come
        /// from the inner call and are unset on the caller's side if it throws.
        /// </summary>
        public override void AddSmartQuote(clsQuotation oQD, HistoryAction? historyAction, out Guid quoteHistoryID, out bool wasLikelyFirstSave, out DateTime quoteLastModified)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "AddSmartQuote"))
            {
                m_oRemoteDataAccessSQL.AddSmartQuote(oQD, historyAction, out quoteHistoryID, out wasLikelyFirstSave, out quoteLastModified);
            }
        }

        /// <summary>
        /// The template list is passed through by reference, and the boolean result is returned.
        /// </summary>
        public override bool AddTemplates(clsTemplateList oList)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "AddTemplates"))
            {
                return m_oRemoteDataAccessSQL.AddTemplates(oList);
            }
        }

        /// <summary>
        /// The body, subject and address strings are forwarded without validation; empty or null
        /// strings reach the inner method as given.
        /// </summary>
        public override void AddToEmailQueue(Guid lineItemID, string fromAddress, string toAddresses, string body, string subject, string calendarText)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "AddToEmailQueue"))
            {
                m_oRemoteDataAccessSQL.AddToEmailQueue(lineItemID, fromAddress, toAddresses, body, subject, calendarText);
            }
        }

        /// <summary>
        /// Takes no arguments; the LogMethod scope still uses the inner instance's identifiers.
        /// </summary>
        public override bool AllBandsHasPKDLLListFile()
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "AllBandsHasPKDLLListFile"))
            {
                return m_oRemoteDataAccessSQL.AllBandsHasPKDLLListFile();
            }
        }

        /// <summary>
        /// Returns the inner boolean after the scope is disposed.
        /// </summary>
        public override bool AreParentChildClientRelationshipsUsed()
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "AreParentChildClientRelationshipsUsed"))
            {
                return m_oRemoteDataAccessSQL.AreParentChildClientRelationshipsUsed();
            }
        }

        /// <summary>
        /// Single-ID overload. It shares the BuildQuoteTree name with the list overload below.
        /// </summary>
        public override QuoteLimitedInfo BuildQuoteTree(Guid QuoteID, bool loadChildren)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "BuildQuoteTree"))
            {
                return m_oRemoteDataAccessSQL.BuildQuoteTree(QuoteID, loadChildren);
            }
        }

        /// <summary>
        /// The ID list is passed by reference. The QuoteLimitedInfoList returned is the inner
        /// instance's object.
        /// </summary>
        public override QuoteLimitedInfoList BuildQuoteTree(List<Guid> QuoteIDs, bool loadChildren)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "BuildQuoteTree"))
            {
                return m_oRemoteDataAccessSQL.BuildQuoteTree(QuoteIDs, loadChildren);
            }
        }

        /// <summary>
        /// UserContext is an int forwarded unchanged alongside the appointment object.
        /// </summary>
        public override void CancelAppointment(AppointmentObject oAppointment, int UserContext)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "CancelAppointment"))
            {
                m_oRemoteDataAccessSQL.CancelAppointment(oAppointment, UserContext);
            }
        }

        /// <summary>
        /// Forwards the quote ID inside a logging scope; no result is returned.
        /// </summary>
        public override void CancelQuoteVerificationHold(Guid QuoteID)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "CancelQuoteVerificationHold"))
            {
                m_oRemoteDataAccessSQL.CancelQuoteVerificationHold(QuoteID);
            }
        }

        /// <summary>
        /// The parameter type is fully qualified because it comes from another namespace. The value
        /// is forwarded, and the inner result is returned.
        /// </summary>
        public override DuplicateClientList CheckForDuplicateClients(ParadigmPlus.WebCommon.ClientData client)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "CheckForDuplicateClients"))
            {
                return m_oRemoteDataAccessSQL.CheckForDuplicateClients(client);
            }
        }

        /// <summary>
        /// Returns the inner boolean unchanged.
        /// </summary>
        public override bool CheckForPKVersion(Guid VersionID)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "CheckForPKVersion"))
            {
                return m_oRemoteDataAccessSQL.CheckForPKVersion(VersionID);
            }
        }

        /// <summary>
        /// The data object goes in and the inner result list comes back, with no filtering in the
        /// wrapper.
        /// </summary>
        public override LineItemMasterHashCodeReturnDataList CheckLineItemMasterUnitHashCodes(LineItemMasterHashCodeData data)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "CheckLineItemMasterUnitHashCodes"))
            {
                return m_oRemoteDataAccessSQL.CheckLineItemMasterUnitHashCodes(data);
            }
        }

        /// <summary>
        /// userID here is the argument, not the UserID property that LogMethod receives.
        /// </summary>
        public override bool CheckUserAccessToResourceSchedules(Guid userID)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "CheckUserAccessToResourceSchedules"))
            {
                return m_oRemoteDataAccessSQL.CheckUserAccessToResourceSchedules(userID);
            }
        }

        /// <summary>
        /// The input list is forwarded as the same object. The returned list is whatever the inner
        /// call produces.
        /// </summary>
        public override List<DateTime> CheckUserAvailability(Guid userID, List<DateTime> dateTimes)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "CheckUserAvailability"))
            {
                return m_oRemoteDataAccessSQL.CheckUserAvailability(userID, dateTimes);
            }
        }

        /// <summary>
        /// Argument-less maintenance call wrapped in the usual logging scope.
        /// </summary>
        public override void CleanUpDuplicateSecuritySettings()
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "CleanUpDuplicateSecuritySettings"))
            {
                m_oRemoteDataAccessSQL.CleanUpDuplicateSecuritySettings();
            }
        }

        /// <summary>
        /// Argument-less call; an exception from the inner method propagates after the scope is
        /// disposed.
        /// </summary>
        public override void CleanupUnusedImagePaths()
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "CleanupUnusedImagePaths"))
            {
                m_oRemoteDataAccessSQL.CleanupUnusedImagePaths();
            }
        }

        /// <summary>
        /// Forwards the request to the inner instance under its own scope name.
        /// </summary>
        public override void ClearCache()
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "ClearCache"))
            {
                m_oRemoteDataAccessSQL.ClearCache();
            }
        }

        /// <summary>
        /// Unlike reads of OutputErrors, which get no LogMethod, this call runs inside a logging
        /// scope.
        /// </summary>
        public override void ClearOutputErrors()
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "ClearOutputErrors"))
            {
                m_oRemoteDataAccessSQL.ClearOutputErrors();
            }
        }

        /// <summary>
        /// Forwards the request to the inner instance under the ClearPKCache scope name.
        /// </summary>
        public override void ClearPKCache()
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "ClearPKCache"))
            {
                m_oRemoteDataAccessSQL.ClearPKCache();
            }
        }

        /// <summary>
        /// No LogMethod is opened here under the name ClearQuoteError. The call goes through this
        /// instance's own UpdateQuoteErrorStatusAndMessage with status 0 and a null message.
        /// Because that call is virtual, the override reached through this instance decides what
        /// happens, including any logging.
        /// </summary>
        public override void ClearQuoteError(Guid QuoteID)
        {
            UpdateQuoteErrorStatusAndMessage(QuoteID, 0, null);
        }

        /// <summary>
        /// Forwards the quote ID unchanged within its own scope.
        /// </summary>
        public override void ClearQuoteFlag(Guid QuoteID)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "ClearQuoteFlag"))
            {
                m_oRemoteDataAccessSQL.ClearQuoteFlag(QuoteID);
            }
        }

        /// <summary>
        /// The grouping object is passed by reference, and the inner boolean is returned.
        /// </summary>
        public override bool ClientGroupingVersionExists(ClientGroupingForAdmin ClientGroup)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "ClientGroupingVersionExists"))
            {
                return m_oRemoteDataAccessSQL.ClientGroupingVersionExists(ClientGroup);
            }
        }

        /// <summary>
        /// Returns the inner boolean after the scope is disposed.
        /// </summary>
        public override bool ClientHasUserWithTwoStepSecurity(Guid clientID)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "ClientHasUserWithTwoStepSecurity"))
            {
                return m_oRemoteDataAccessSQL.ClientHasUserWithTwoStepSecurity(clientID);
            }
        }

        /// <summary>
        /// This overload and the one taking a note type share one logging name.
        /// </summary>
        public override int ClientNoteCount(Guid ClientID)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "ClientNoteCount"))
            {
                return m_oRemoteDataAccessSQL.ClientNoteCount(ClientID);
            }
        }

        /// <summary>
        /// NoteType is forwarded unchanged; the wrapper adds no filtering of its own.
        /// </summary>
        public override int ClientNoteCount(Guid ClientID, ClientNoteTypes NoteType)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "ClientNoteCount"))
            {
                return m_oRemoteDataAccessSQL.ClientNoteCount(ClientID, NoteType);
            }
        }

        /// <summary>
        /// Both flags are forwarded as given, so the combination false, false reaches the inner
        /// method unchanged.
        /// </summary>
        public override bool ClientRelationshipExists(Guid clientID, bool checkForParent, bool checkForChildren)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "ClientRelationshipExists"))
            {
                return m_oRemoteDataAccessSQL.ClientRelationshipExists(clientID, checkForParent, checkForChildren);
            }
        }

        /// <summary>
        /// Same forwarding shape as CancelAppointment, but it calls the inner CompleteAppointment.
        /// </summary>
        public override void CompleteAppointment(AppointmentObject oAppointment, int UserContext)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "CompleteAppointment"))
            {
                m_oRemoteDataAccessSQL.CompleteAppointment(oAppointment, UserContext);
            }
        }

        /// <summary>
        /// userID is forwarded as an argument, separate from the UserID that LogMethod uses.
        /// </summary>
        public override void CompleteQuoteVerificationHold(Guid QuoteID, Guid userID)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "CompleteQuoteVerificationHold"))
            {
                m_oRemoteDataAccessSQL.CompleteQuoteVerificationHold(QuoteID, userID);
            }
        }

        /// <summary>
        /// The DataTable returned is the inner instance's object, handed back without copying after
        /// the scope is disposed.
        /// </summary>
        public override System.Data.DataTable CopyBrandVersionRulesForClient(Guid clientID, List<Guid> destinationClientIDs, VersionType RuleType, bool includeInactiveRules)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "CopyBrandVersionRulesForClient"))
            {
                return m_oRemoteDataAccessSQL.CopyBrandVersionRulesForClient(clientID, destinationClientIDs, RuleType, includeInactiveRules);
            }
        }

        /// <summary>
        /// The destination list is passed by reference, and the inner DataTable is returned as is.
        /// </summary>
        public override System.Data.DataTable CopyCentralizedProductFilterRulesForClient(Guid clientID, List<Guid> destinationClientIDs)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "CopyCentralizedProductFilterRulesForClient"))
            {
                return m_oRemoteDataAccessSQL.CopyCentralizedProductFilterRulesForClient(clientID, destinationClientIDs);
            }
        }
        #endregion
    }
}
