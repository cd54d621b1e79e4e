/*
 * Sets up SQL Server connection strings and helper data-access objects, reads three kinds of
 * remoting message log through stored procedures, and queues outbound API update and delete
 * messages. Initialize must run before the other methods, because each query opens a connection
 * from the connection string it stores and the SKU helper is initialized there. The three log
 * readers share one pattern: reject a search that lacks either date, add optional filters only
 * when they hold a real value, and copy nullable columns by position onto display objects. A
 * client update is serialized to JSON and passed to SendUpdateMessage, while deletes are written
 * directly into the ApiMessageQueue table as rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Text;
using System.Transactions;
using ZALDETIA.ApplicationConfiguration;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.SeparationMode;
using ZALDETIA.IDataAccess;
using ZALDETIA.ParadigmPlus.WebCommon;
using ZALDETIA.ResourceSchedulingClassLibrary;
using ZALDETIA.ResourceSchedulingDataAccess;
using ZALDETIA.StockUnitDataAccess;
using ZALDETIA.User;
using ZALDETIA.UpdatePKBusinessLogic;
using Newtonsoft.Json;

namespace ZALDETIA.RemoteDataAccessSQL
{
	/// <summary>
	/// Summary description for RemoteDataAccessSQL.
	/// </summary>
    public partial class RemoteDataAccessSQL : ZALDETIA.IDataAccess.ARemoteDataAccessSQL
    {
        private object m_oLockObject = new object();

        private object m_oUnitConfigHashLock = new object();
        private byte[] m_EncryptionKey = new byte[24];
        private byte[] m_EncryptionIV = new byte[24];
        /// <summary>
        /// Keyed by string with the default comparer, so lookups are ordinal and case-sensitive; a
        /// key that differs only in case is a separate entry.
        /// </summary>
        Dictionary<string, Guid> m_dicVersionIDs = new Dictionary<string, Guid>();
        /// <summary>
        /// Uses the same string-key rules as m_dicVersionIDs: the default comparer, so ordinal and
        /// case-sensitive.
        /// </summary>
        Dictionary<string, ConfiguratorStruct> m_dicVersionInfo = new Dictionary<string, ConfiguratorStruct>();

        /// <summary>
        /// Starts with history generation, schema switching, unit-config hashing and server
        /// processing all switched off and no application configuration. The SKU helper is created
        /// here but receives its connection string only in Initialize.
        /// </summary>
        public RemoteDataAccessSQL()
        {
            bGenerateQuoteHistoryDetail = false;
            bGenerateLIHistory = false;
            m_bSwitchToLatestDBSchemaVersion = false;
            m_bUseUnitConfigHashing = false;
            // Because this starts as null, Initialize builds resource scheduling from the
            // connection string alone unless m_oAppConfig is assigned before Initialize is called.
            m_oAppConfig = null;
            m_oSKUDataAccess = new SKURemoteDataAccessSQL();
            m_bRunningViaServerProcessing = false;
        }

        /// <summary>
        /// Used to setup data base connection.
        /// </summary>
        /// <param name="DataBaseLocation">Database location</param>
        public override void Initialize(string DataBaseLocation)
        {
            // Passes no archive configuration, so m_oArchiveConfiguration ends up null on this
            // path.
            Initialize(DataBaseLocation, null);
        }

        public override void Initialize(string DataBaseLocation, ArchiveConfiguraton oArchiveConfiguration)
        {
            // Passes ForPKVendor as false, so the resource scheduling data access is always built
            // when this overload is used.
            Initialize(DataBaseLocation, oArchiveConfiguration, false);
        }

        /// <summary>
        /// Stores the connection string, derives a non-enlisting copy of it, and builds the
        /// resource scheduling data access unless this instance serves a PK vendor. It then hands
        /// the connection string to the SKU helper. The SqlConnectionStringBuilder throws on a
        /// malformed string before most of this state is set, but sDataBaseLocation has already
        /// been overwritten by then.
        /// </summary>
        public void Initialize(string DataBaseLocation, ArchiveConfiguraton oArchiveConfiguration, bool ForPKVendor)
        {
            // Assigned first because the log readers and the SKU helper both use this exact
            // string, not the non-enlisting copy built below.
            sDataBaseLocation = DataBaseLocation;

            // Enlist is turned off on a copy of the connection string, so connections opened with
            // m_sFENMEROConnectionNoEnlist do not join an ambient System.Transactions scope;
            // sDataBaseLocation itself keeps its original enlist setting.
            var oSqlConnectionStringBuilder = new SqlConnectionStringBuilder(sDataBaseLocation) { Enlist = false };
            m_sFENMEROConnectionNoEnlist = oSqlConnectionStringBuilder.ToString();

            // A PK vendor instance skips resource scheduling entirely and leaves
            // m_oResourceSchedulingDataAccess unchanged.
            if( ! ForPKVendor )
            {
                ResourceSchedulingConfiguration oResourceSchedulingConfiguration;
                // The application configuration's scheduling settings are used only when the
                // configuration object and its ResourceSchedulingConfiguration are both present.
                // Either one being null falls back to a configuration built from the connection
                // string alone.
                if (m_oAppConfig != null && m_oAppConfig.ResourceSchedulingConfiguration != null)
                {
                    oResourceSchedulingConfiguration = new ResourceSchedulingConfiguration(m_oAppConfig.ResourceSchedulingConfiguration, DataBaseLocation);
                }
                else
                {
                    oResourceSchedulingConfiguration = new ResourceSchedulingConfiguration(DataBaseLocation);
                }
                m_oResourceSchedulingDataAccess = new ResourceSchedulingDataAccess.ResourceSchedulingDataAccess(oResourceSchedulingConfiguration);
            }

            // May be null when the one-argument overload was used, so code that reads it must
            // handle null.
            m_oArchiveConfiguration = oArchiveConfiguration;

            //Don't think we need to do anything for ForPKVendor
            m_oSKUDataAccess.Initialize(sDataBaseLocation);
        }

        /// <summary>
        /// Provides implementation to dispose of resources. This method overrides ARemoteDataAccessSQL.Dispose.
        /// </summary>
        public override void Dispose()
        {
            // Each PK vendor client data access is disposed, and then the map is set to null.
            // After Dispose, ClearCache and ClearPKCache find no map and do nothing, and a
            // repeated Dispose skips that loop.
            if (m_oSKUDataAccess != null)
            {
                m_oSKUDataAccess.Dispose();
            }
            if (m_oPKVendorClientDAs != null)
            {
                foreach (var oPKClientRDA in m_oPKVendorClientDAs.Values)
                {
                    oPKClientRDA.Dispose();
                }
                m_oPKVendorClientDAs = null;
            }
        }

        /// <summary>
        /// Clears all caches
        /// </summary>
        public override void ClearCache()
        {
            // Only the PK vendor client data accesses are cleared here. A null map, whether none
            // was created or Dispose already ran, means there is nothing to clear.
            if (m_oPKVendorClientDAs != null)
            {
                foreach (var oPKClientRDA in m_oPKVendorClientDAs.Values)
                {
                    oPKClientRDA.ClearCache();
                }
            }
        }

        /// <summary>
        /// Walks the same PK vendor map as ClearCache but calls each client's ClearPKCache instead.
        /// A null map means no work is done.
        /// </summary>
        public override void ClearPKCache()
        {
            if (m_oPKVendorClientDAs != null)
            {
                foreach (var oPKClientRDA in m_oPKVendorClientDAs.Values)
                {
                    oPKClientRDA.ClearPKCache();
                }
            }
        }

        /// <summary>
        /// Reads rows from dbo.GetTokenRemotingMessageLog into a display list. Columns are read by
        /// position: 0 is the token ID, 1 the user name, 2 the machine name and 3 the entry date.
        /// The procedure's result set must keep that order and those types.
        /// </summary>
        public override TokenRemotingMessageLogDisplayList GetTokenRemotingMessageLogForDisplay(BaseRemotingMessageLogSearch search)
        {
            var oDisplayList = new TokenRemotingMessageLogDisplayList();

            // Both dates are required, and DateTime.MinValue counts as not set. The check runs
            // before any connection is opened, so a bad search costs no round trip.
            if (search.StartDate == DateTime.MinValue || search.StopDate == DateTime.MinValue)
            {
                throw new Exception("ERROR - start/stop dates must be specified");
            }

            // Opens a fresh connection on sDataBaseLocation rather than on the non-enlisting copy,
            // so it follows whatever enlist setting that string has.
            using (var oSqlConnection = new SqlConnection())
            {
                oSqlConnection.ConnectionString = sDataBaseLocation;
                oSqlConnection.Open();

                using (var oSqlCommand = new SqlCommand("dbo.GetTokenRemotingMessageLog", oSqlConnection))
                {
                    oSqlCommand.CommandType = CommandType.StoredProcedure;
                    // MaxRecords is always sent, whatever its value, so the limit is applied by
                    // the procedure.
                    oSqlCommand.Parameters.AddWithValue("@MaxRecords", search.MaxRecords);
                    // Both dates pass through GetValidSQLDateTime before they are bound as
                    // parameters.
                    oSqlCommand.Parameters.AddWithValue("@StartDate", GetValidSQLDateTime(search.StartDate));
                    oSqlCommand.Parameters.AddWithValue("@StopDate", GetValidSQLDateTime(search.StopDate));
                    // Optional filters are added only when they carry a value: a token ID above
                    // zero, or a non-empty GUID. Otherwise the parameter is left out entirely
                    // rather than sent as NULL.
                    if (search.TokenID > 0)
                    {
                        oSqlCommand.Parameters.AddWithValue("@TokenID", search.TokenID);
                    }
                    if (search.MachineID != Guid.Empty)
                    {
                        oSqlCommand.Parameters.AddWithValue("@MachineID", search.MachineID);
                    }
                    if (search.UserID != Guid.Empty)
                    {
                        oSqlCommand.Parameters.AddWithValue("@UserID", search.UserID);
                    }

                    using (var oSqlDataReader = oSqlCommand.ExecuteReader())
                    {
                        while (oSqlDataReader.Read())
                        {
                            var oDisplay = new TokenRemotingMessageLogDisplay();
                            // Every column is checked for DBNull first, and a null leaves the
                            // matching display property at its default value.
                            if (!oSqlDataReader.IsDBNull(0))
                            {
                                oDisplay.TokenID = oSqlDataReader.GetInt64(0);
                            }
                            if (!oSqlDataReader.IsDBNull(1))
                            {
                                oDisplay.UserName = oSqlDataReader.GetString(1);
                            }
                            if (!oSqlDataReader.IsDBNull(2))
                            {
                                oDisplay.MachineName = oSqlDataReader.GetString(2);
                            }
                            if (!oSqlDataReader.IsDBNull(3))
                            {
                                oDisplay.EntryDate = oSqlDataReader.GetDateTime(3);
                            }
                            oDisplayList.Add(oDisplay);
                        }
                        oSqlDataReader.Close();
                    }
                }
                oSqlConnection.Close();
            }

            return oDisplayList;
        }

        /// <summary>
        /// Follows the same flow as the token log reader but calls
        /// dbo.GetExceptionRemotingMessageLog. It returns six columns: an int ID, then token ID,
        /// error message, user name, machine name and entry date.
        /// </summary>
        public override ExceptionRemotingMessageLogDisplayList GetExceptionRemotingMessageLogForDisplay(BaseRemotingMessageLogSearch search)
        {
            var oDisplayList = new ExceptionRemotingMessageLogDisplayList();

            if (search.StartDate == DateTime.MinValue || search.StopDate == DateTime.MinValue)
            {
                throw new Exception("ERROR - start/stop dates must be specified");
            }

            using (var oSqlConnection = new SqlConnection())
            {
                oSqlConnection.ConnectionString = sDataBaseLocation;
                oSqlConnection.Open();

                using (var oSqlCommand = new SqlCommand("dbo.GetExceptionRemotingMessageLog", oSqlConnection))
                {
                    oSqlCommand.CommandType = CommandType.StoredProcedure;
                    oSqlCommand.Parameters.AddWithValue("@MaxRecords", search.MaxRecords);
                    oSqlCommand.Parameters.AddWithValue("@StartDate", GetValidSQLDateTime(search.StartDate));
                    oSqlCommand.Parameters.AddWithValue("@StopDate", GetValidSQLDateTime(search.StopDate));
                    if (search.TokenID > 0)
                    {
                        oSqlCommand.Parameters.AddWithValue("@TokenID", search.TokenID);
                    }
                    if (search.MachineID != Guid.Empty)
                    {
                        oSqlCommand.Parameters.AddWithValue("@MachineID", search.MachineID);
                    }
                    if (search.UserID != Guid.Empty)
                    {
                        oSqlCommand.Parameters.AddWithValue("@UserID", search.UserID);
                    }
                    // The web machine's ID and display name are always sent, whichever filters are
                    // set. They come from clsMachine and the shared resource strings.
                    oSqlCommand.Parameters.AddWithValue("@WebBraberenMachineID", clsMachine.WEB_BRABEREN_MACHINE_ID);
                    oSqlCommand.Parameters.AddWithValue("@WebBraberenMachineName", CommonLibraryResources.Strings.WebBraberenMachineName);

                    using (var oSqlDataReader = oSqlCommand.ExecuteReader())
                    {
                        while (oSqlDataReader.Read())
                        {
                            var oDisplay = new ExceptionRemotingMessageLogDisplay();
                            // Read without a DBNull check, so column 0 must never be null.
                            // GetInt32 also requires the column to be an int, not a bigint.
                            oDisplay.ID = oSqlDataReader.GetInt32(0);
                            if (!oSqlDataReader.IsDBNull(1))
                            {
                                oDisplay.TokenID = oSqlDataReader.GetInt64(1);
                            }
                            if (!oSqlDataReader.IsDBNull(2))
                            {
                                oDisplay.ErrorMessage = oSqlDataReader.GetString(2);
                            }
                            if (!oSqlDataReader.IsDBNull(3))
                            {
                                oDisplay.UserName = oSqlDataReader.GetString(3);
                            }
                            if (!oSqlDataReader.IsDBNull(4))
                            {
                                oDisplay.MachineName = oSqlDataReader.GetString(4);
                            }
                            if (!oSqlDataReader.IsDBNull(5))
                            {
                                oDisplay.EntryDate = oSqlDataReader.GetDateTime(5);
                            }
                            oDisplayList.Add(oDisplay);
                        }
                        oSqlDataReader.Close();
                    }
                }
                oSqlConnection.Close();
            }

            return oDisplayList;
        }

        /// <summary>
        /// Uses the same flow as the other log readers against dbo.GetAuditRemotingMessageLog, and
        /// adds an optional event filter. Here column 2 holds the event code, and user name,
        /// machine name and entry date move to columns 3 through 5.
        /// </summary>
        public override AuditRemotingMessageLogDisplayList GetRemotingMessageLogForDisplay(AuditRemotingMessageLogSearch search)
        {
            var oDisplayList = new AuditRemotingMessageLogDisplayList();

            if (search.StartDate == DateTime.MinValue || search.StopDate == DateTime.MinValue)
            {
                throw new Exception("ERROR - start/stop dates must be specified");
            }

            using (var oSqlConnection = new SqlConnection())
            {
                oSqlConnection.ConnectionString = sDataBaseLocation;
                oSqlConnection.Open();

                using (var oSqlCommand = new SqlCommand("dbo.GetAuditRemotingMessageLog", oSqlConnection))
                {
                    oSqlCommand.CommandType = CommandType.StoredProcedure;
                    oSqlCommand.Parameters.AddWithValue("@MaxRecords", search.MaxRecords);
                    oSqlCommand.Parameters.AddWithValue("@StartDate", GetValidSQLDateTime(search.StartDate));
                    oSqlCommand.Parameters.AddWithValue("@StopDate", GetValidSQLDateTime(search.StopDate));
                    if (search.TokenID > 0)
                    {
                        oSqlCommand.Parameters.AddWithValue("@TokenID", search.TokenID);
                    }
                    if (search.MachineID != Guid.Empty)
                    {
                        oSqlCommand.Parameters.AddWithValue("@MachineID", search.MachineID);
                    }
                    if (search.UserID != Guid.Empty)
                    {
                        oSqlCommand.Parameters.AddWithValue("@UserID", search.UserID);
                    }
                    // Event uses -1 to mean not set, so 0 is a real filter that gets sent. TokenID
                    // works differently: 0 there means no filter.
                    if (search.Event > -1)
                    {
                        oSqlCommand.Parameters.AddWithValue("@Event", search.Event);
                    }

                    using (var oSqlDataReader = oSqlCommand.ExecuteReader())
                    {
                        while (oSqlDataReader.Read())
                        {
                            var oDisplay = new AuditRemotingMessageLogDisplay();
                            // Column 0 is a bigint narrowed with Convert.ToInt32. An ID above
                            // 2,147,483,647 makes this throw OverflowException, which ends the
                            // whole read.
                            oDisplay.ID = Convert.ToInt32(oSqlDataReader.GetInt64(0));
                            if (!oSqlDataReader.IsDBNull(1))
                            {
                                oDisplay.TokenID = oSqlDataReader.GetInt64(1);
                            }
                            if (!oSqlDataReader.IsDBNull(2))
                            {
                                // Reads through the indexer and Convert.ToInt32, so the column may
                                // be any numeric SQL type. For example, a tinyint 3 and a smallint
                                // 3 both become 3, where GetInt32 would reject the tinyint.
                                oDisplay.Event = Convert.ToInt32(oSqlDataReader[2]);
                            }
                            if (!oSqlDataReader.IsDBNull(3))
                            {
                                oDisplay.UserName = oSqlDataReader.GetString(3);
                            }
                            if (!oSqlDataReader.IsDBNull(4))
                            {
                                oDisplay.MachineName = oSqlDataReader.GetString(4);
                            }
                            if (!oSqlDataReader.IsDBNull(5))
                            {
                                oDisplay.EntryDate = oSqlDataReader.GetDateTime(5);
                            }
                            oDisplayList.Add(oDisplay);
                        }
                        oSqlDataReader.Close();
                    }
                }
                oSqlConnection.Close();
            }

            return oDisplayList;
        }

        #region VMI Integration

        /// <summary>
        /// Builds a JSON body from a client record and hands it to SendUpdateMessage as a POST to
        /// the client endpoint, keyed by the client ID. Before serialization, sentinel values in
        /// the record become DBNull.Value: -1 for markups and taxes, zero or below for several IDs
        /// and options, empty GUIDs, and null strings.
        /// </summary>
        public void SendClientUpdate(ZALDETIA.ParadigmPlus.WebCommon.ClientData client)
        {
            // A markup of exactly -1 means unset. For example, MinMarkupPct -1 is sent as DBNull,
            // while 0 or -0.5 are real values and are sent as given.
            object oMinMarkupPct = DBNull.Value;
            if (client.MinMarkupPct != -1f)
            {
                oMinMarkupPct = client.MinMarkupPct;
            }

            object oMaxMarkupPct = DBNull.Value;
            if (client.MaxMarkupPct != -1f)
            {
                oMaxMarkupPct = client.MaxMarkupPct;
            }

            object oMinMarkupAmt = DBNull.Value;
            if (client.MinMarkupAmt != -1f)
            {
                oMinMarkupAmt = client.MinMarkupAmt;
            }

            object oMaxMarkupAmt = DBNull.Value;
            if (client.MaxMarkupAmt != -1f)
            {
                oMaxMarkupAmt = client.MaxMarkupAmt;
            }

            object oTax1 = DBNull.Value;
            // The taxes use the double sentinel -1d. Any other value, including other negatives,
            // goes out unchanged.
            if (client.Tax1 != -1d)
            {
                oTax1 = client.Tax1;
            }

            object oTax2 = DBNull.Value;
            if (client.Tax2 != -1d)
            {
                oTax2 = client.Tax2;
            }

            object oClientTaxCodeID = DBNull.Value;
            // Only a positive tax code ID is sent; 0 and negative IDs both become DBNull.
            if (client.ClientTaxCodeID > 0)
            {
                oClientTaxCodeID = client.ClientTaxCodeID;
            }

            // An empty GUID means there is no default ship address and becomes DBNull. Any other
            // GUID is boxed as object so both branches of the conditional share one type.
            object oDefaultShipAddressID = (client.DefaultShipAddressID == System.Guid.Empty) ? DBNull.Value : (object)client.DefaultShipAddressID;

            object oReleaseScreensOption = DBNull.Value;
            // Only 0 means unset here, so a negative option value is still sent.
            if (client.ReleaseScreensOption != 0)
            {
                oReleaseScreensOption = client.ReleaseScreensOption;
            }

            object oCurrencyID = DBNull.Value;
            // A currency ID of 0 means unset. Any other value is converted to int before it is
            // boxed.
            if (client.CurrencyID != 0 )
            {
                oCurrencyID = Convert.ToInt32(client.CurrencyID);
            }

            object oUseCustomerListPriceCodes = DBNull.Value;
            // Only true is sent as a value; false becomes DBNull rather than false.
            // RequiresRetention below behaves the same way.
            if (client.UseCustomerListPriceCodes)
            {
                oUseCustomerListPriceCodes = true;
            }

            // Unlike the neighbouring optional values, this one never becomes DBNull. A zero
            // charge is sent as 0, and the value is converted to double when the JSON is built.
            object iQuoteClientMarkupSetupCharge;
            if(client.QuoteClientMarkupSetupCharge != 0)
            {
                iQuoteClientMarkupSetupCharge = client.QuoteClientMarkupSetupCharge;
            }
            else
            {
                iQuoteClientMarkupSetupCharge = 0;
            }

            object oSalesTerritoryID = DBNull.Value;

            if (client.SalesTerritoryID > 0)
            {
                oSalesTerritoryID = client.SalesTerritoryID;
            }

            object oIntegrationGroup = DBNull.Value;

            // Both null and empty strings become DBNull here.
            if (!string.IsNullOrEmpty(client.IntegrationGroup))
            {
                oIntegrationGroup = client.IntegrationGroup;
            }

            object oSalesRepID = DBNull.Value;
            if (client.SalesRepID != Guid.Empty)
            {
                oSalesRepID = client.SalesRepID;
            }

            object oRequiresRetention = DBNull.Value;
            if (client.RequiresRetention)
            {
                oRequiresRetention = client.RequiresRetention;
            }

            object oDefaultRetentionPct = DBNull.Value;
            // The retention percentage, held-item delivery method and retention timespan are sent
            // only when positive; zero and negatives become DBNull.
            if (client.DefaultRetentionPct > 0)
            {
                oDefaultRetentionPct = client.DefaultRetentionPct;
            }

            object oDefaultHeldItemDeliveryMethod = DBNull.Value;
            if (client.DefaultHeldItemDeliveryMethod > 0)
            {
                oDefaultHeldItemDeliveryMethod = client.DefaultHeldItemDeliveryMethod;
            }

            object oRetentionBillDateTimespan = DBNull.Value;
            if (client.RetentionBillDateTimespan > 0)
            {
                oRetentionBillDateTimespan = client.RetentionBillDateTimespan;
            }

            object oInvoiceEDIAssembly = DBNull.Value;
            // The EDI strings are checked only for null, so an empty string is sent as an empty
            // string. The order integration strings below treat empty the same as unset.
            if (client.InvoiceEDIAssembly != null)
            {
                oInvoiceEDIAssembly = client.InvoiceEDIAssembly;
            }

            object oInvoiceEDIClass = DBNull.Value;
            if (client.InvoiceEDIClass != null)
            {
                oInvoiceEDIClass = client.InvoiceEDIClass;
            }

            object oInvoiceEDIPath = DBNull.Value;
            if (client.InvoiceEDIPath != null)
            {
                oInvoiceEDIPath = client.InvoiceEDIPath;
            }

            object oOrderAckEDIAssembly = DBNull.Value;
            if (client.OrderAckEDIAssembly != null)
            {
                oOrderAckEDIAssembly = client.OrderAckEDIAssembly;
            }

            object oOrderAckEDIClass = DBNull.Value;
            if (client.OrderAckEDIClass != null)
            {
                oOrderAckEDIClass = client.OrderAckEDIClass;
            }

            object oOrderAckEDIDirectory = DBNull.Value;
            if (client.OrderAckEDIDirectory != null)
            {
                oOrderAckEDIDirectory = client.OrderAckEDIDirectory;
            }

            object oOrderIntegrationAssembly = DBNull.Value;
            // Both null and zero-length strings become DBNull for the three order integration
            // fields.
            if (client.OrderIntegrationAssembly != null && client.OrderIntegrationAssembly.Length > 0)
            {
                oOrderIntegrationAssembly = client.OrderIntegrationAssembly;
            }

            object oOrderIntegrationCaption = DBNull.Value;
            if (client.OrderIntegrationCaption != null && client.OrderIntegrationCaption.Length > 0)
            {
                oOrderIntegrationCaption = client.OrderIntegrationCaption;
            }

            object oOrderIntegrationClass = DBNull.Value;
            if (client.OrderIntegrationClass != null && client.OrderIntegrationClass.Length > 0)
            {
                oOrderIntegrationClass = client.OrderIntegrationClass;
            }

            // Most text fields are passed through ?? string.Empty, so a null string goes out as
            // empty text. Email, billTo, billCounty, billMobilePhone and the extra fields go out
            // exactly as given. ExtraFields is indexed 0 through 24, so it must hold at least 25
            // entries. The boolean flags are converted to small integer types, and the output is
            // indented.
            var json = JsonConvert.SerializeObject(new
            {
                clientId = client.ClientID,
                clientName = client.ClientName ?? string.Empty,
                billName = client.BillName ?? string.Empty,
                billAddress1 = client.BillAddress1 ?? string.Empty,
                billAddress2 = client.BillAddress2 ?? string.Empty,
                billAddress3 = client.BillAddress3 ?? string.Empty,
                billCity = client.BillCity ?? string.Empty,
                billState = client.BillState ?? string.Empty,
                billZip = client.BillZip ?? string.Empty,
                billPhone = client.BillPhone ?? string.Empty,
                billFax = client.BillFax ?? string.Empty,
                integrationId = client.IntegrationID ?? string.Empty,
                extraData = client.ExtraData ?? string.Empty,
                minMarkupPct = oMinMarkupPct,
                maxMarkupPct = oMaxMarkupPct,
                minMarkupAmt = oMinMarkupAmt,
                maxMarkupAmt = oMaxMarkupAmt,
                clientSecurityXML = client.clientSecurityXML ?? string.Empty,
                tax1 = oTax1,
                tax2 = oTax2,
                comment = client.Comment ?? string.Empty,
                clientTerms = client.ClientTerms ?? string.Empty,
                creditHold = Convert.ToInt16(client.CreditHold),
                creditLimit = client.CreditLimit,
                productionPriority = client.ProductionPriority,
                billCountry = client.BillCountry ?? string.Empty,
                status = client.Status,
                defaultShipAddressID = oDefaultShipAddressID,
                needsAttention = Convert.ToInt32(client.NeedsAttention),
                orderAckType = client.OrderAckType,
                invoiceMethod = client.InvoiceMethod,
                currency = client.CurrencyCode,
                email = client.Email,
                markupType = client.MarkupType,
                clientTaxCodeID = oClientTaxCodeID,
                billTo = client.BillTo,
                extraField1 = client.ExtraFields[0],
                extraField2 = client.ExtraFields[1],
                extraField3 = client.ExtraFields[2],
                extraField4 = client.ExtraFields[3],
                extraField5 = client.ExtraFields[4],
                creditBalance = client.CreditBalance,
                automaticOrderHold = Convert.ToInt32(client.AutomaticOrderHold),
                prepayStatus = Convert.ToInt32(client.PrepayStatus),
                useShipToFax = Convert.ToInt16(client.UseShipToFax),
                creditCardID = client.CreditCardID,
                billCounty = client.BillCounty,
                salesRepID = oSalesRepID,
                automaticHoldDuration = client.AutomaticOrderHoldDuration,
                poRequired = Convert.ToByte(client.PORequired),
                contractAdjustments = Convert.ToByte(client.ContractAdjustments),
                installation = Convert.ToByte(client.Installation),
                clientHasCreditLimit = Convert.ToInt16(client.ClientHasCreditLimit),
                customUpcharge = client.CustomUpcharge,
                requireQuoteVerification = Convert.ToInt16(client.RequireQuoteVerification),
                extraField6 = client.ExtraFields[5],
                extraField7 = client.ExtraFields[6],
                extraField8 = client.ExtraFields[7],
                extraField9 = client.ExtraFields[8],
                extraField10 = client.ExtraFields[9],
                extraField11 = client.ExtraFields[10],
                extraField12 = client.ExtraFields[11],
                extraField13 = client.ExtraFields[12],
                extraField14 = client.ExtraFields[13],

                extraField15 = client.ExtraFields[14],
                clientType = client.DealerClientType,
                extraField16 = client.ExtraFields[15],
                extraField17 = client.ExtraFields[16],
                extraField18 = client.ExtraFields[17],
                extraField19 = client.ExtraFields[18],
                extraField20 = client.ExtraFields[19],
                extraField21 = client.ExtraFields[20],
                extraField22 = client.ExtraFields[21],
                extraField23 = client.ExtraFields[22],
                extraField24 = client.ExtraFields[23],
                extraField25 = client.ExtraFields[24],

                currencyID = oCurrencyID,

                lastPricingUpdate = client.LastPricingUpdate,

                releaseScreensOption = oReleaseScreensOption,

                useCustomerListPriceCodes = oUseCustomerListPriceCodes,

                salesTerritoryID = oSalesTerritoryID,
                quoteClientMarkupSetupCharge = Convert.ToDouble(iQuoteClientMarkupSetupCharge),
                integrationGroup = oIntegrationGroup,
                usedForTesting = Convert.ToInt16(client.UsedForTesting),

                requiresRetention = oRequiresRetention,
                defaultRetentionPct = oDefaultRetentionPct,
                defaultHeldItemDeliveryMethod = oDefaultHeldItemDeliveryMethod,
                retentionBillDateTimespan = oRetentionBillDateTimespan,

                invoiceEdiAssembly = oInvoiceEDIAssembly,
                invoiceEdiClass = oInvoiceEDIClass,
                invoiceEdiPath = oInvoiceEDIPath,

                orderAckEdiAssembly = oOrderAckEDIAssembly,
                orderAckEdiClass = oOrderAckEDIClass,
                orderAckEdiDirectory = oOrderAckEDIDirectory,

                twoStep = Convert.ToInt16(client.TwoStep),

                autoInvoice = Convert.ToInt16(client.AutoInvoice),
                autoSendInvoice = Convert.ToInt16(client.AutoSendInvoice),

                orderIntegrationAssembly = oOrderIntegrationAssembly,
                orderIntegrationClass = oOrderIntegrationClass,
                orderIntegrationCaption = oOrderIntegrationCaption,
                allowTwoStepCompanyDiscounts = Convert.ToInt16(client.AllowTwoStepCompanyDiscounts),
                billMobilePhone = client.BillMobilePhone,
                enableAutoGenerateSentQuoteXMLFile = Convert.ToInt16(client.EnableAutoGenerateSentQuoteXMLFile),
            }, new JsonSerializerSettings { Formatting = Newtonsoft.Json.Formatting.Indented });

            // The client ID's string form is the queue key value. Unlike the delete paths, this
            // path carries no ID segment, so the endpoint relies on the JSON body to identify the
            // client.
            SendUpdateMessage(ApiMessageKeyType.ClientID, client.ClientID.ToString(), "fenmero/v1/client", json, "POST");
        }

        /// <summary>
        /// Queues a delete by inserting one ApiMessageQueue row with method DELETE and no body. The
        /// queue time comes from the server clock as UTC via GETUTCDATE. Nothing is sent over the
        /// network here; the method only writes the row.
        /// </summary>
        public void SendDeleteMessage(ApiMessageKeyType keyType, string keyValue, string path)
        {
            // ExecuteNonQuery runs without calling Open first, so GetSqlConnection must return an
            // already open connection. The using block disposes that connection when the insert
            // finishes.
            using (var oSqlConnection = this.GetSqlConnection())
            {
                using (
                    var oSqlCommand =
                        new SqlCommand(
                            "INSERT INTO ApiMessageQueue (FirstQueuedTime, KeyType, KeyValue, Path, ApiMethod, MethodData, TargetType) VALUES (GETUTCDATE(), @KeyType, @KeyValue, @Path, @ApiMethod, @MethodData, @TargetType)",
                            oSqlConnection))
                {
                    // The enum key type is bound through AddWithValue, which sends its underlying
                    // numeric value.
                    oSqlCommand.Parameters.AddWithValue("@KeyType", keyType);
                    // A null key value is stored as SQL NULL instead of failing parameter binding.
                    oSqlCommand.Parameters.AddWithValue("@KeyValue", keyValue ?? (object)DBNull.Value);
                    oSqlCommand.Parameters.AddWithValue("@Path", path);
                    oSqlCommand.Parameters.AddWithValue("@ApiMethod", "DELETE");
                    oSqlCommand.Parameters.AddWithValue("@MethodData", DBNull.Value);
                    // Job-number keys are queued as extended targets; every other key type is
                    // queued as a base target.
                    if (keyType == ApiMessageKeyType.JobNumber)
                    {
                        oSqlCommand.Parameters.AddWithValue("@TargetType", APIMessageAPITargetPathType.ExtendedTarget);
                    }
                    else
                    {
                        oSqlCommand.Parameters.AddWithValue("@TargetType", APIMessageAPITargetPathType.BaseTarget);
                    }
                    oSqlCommand.ExecuteNonQuery();
                }
            }
        }

        public void SendGroupDelete(Guid groupID)
        {
            // The group ID appears both as the key value and as the last segment of the path.
            SendDeleteMessage(ApiMessageKeyType.GroupID, groupID.ToString(), $"fenmero/v1/group/{groupID.ToString()}");
        }

        public void SendGroupSecurityDelete(Guid groupID, List<Guid> securitiesToDelete)
        {
            // Queues one row per security setting, each keyed by the group ID with both IDs in the
            // query string. An empty list queues nothing.
            foreach (var settingID in securitiesToDelete)
            {
                SendDeleteMessage(
                    ApiMessageKeyType.GroupSecuritySetting,
                    groupID.ToString(),
                    $"fenmero/v1/grouptosecuritysetting/?groupID={groupID}&securitysettingID={settingID}");
            }
        }

        public void SendClientShipAddressDelete(Guid id)
        {
            SendDeleteMessage(ApiMessageKeyType.ClientShipAddress, id.ToString(), $"fenmero/v1/clientsshipaddress/{id}");
        }

        public void SendClientContactsDelete(ClientContactList contacts, bool forClient, Guid clientID)
        {
            foreach (ClientContact oClientContact in contacts)
            {
                // For a client, each contact queues two rows: first the client-to-contact link
                // removal, then the contact itself. Otherwise only the contact row is queued. For
                // example, 3 contacts with forClient true queue 6 rows.
                if (forClient)
                {
                    SendDeleteMessage(ApiMessageKeyType.ClientContact, oClientContact.ClientContactID.ToString(),
                        $"fenmero/v1/clienttoclientcontact?clientId={clientID}&clientContactId={oClientContact.ClientContactID}");
                }
                SendDeleteMessage(ApiMessageKeyType.ClientContact, oClientContact.ClientContactID.ToString(), $"fenmero/v1/clientcontact/{oClientContact.ClientContactID}");
            }
        }

        /// <summary>
        /// These single-entity deletes share one form: the ID's string form is both the key value
        /// and the last path segment, and only the key type and route differ.
        /// </summary>
        public void SendShippingBranchDelete(Guid ID)
        {
            SendDeleteMessage(ApiMessageKeyType.ShippingBranch, ID.ToString(), $"fenmero/v1/shippingbranch/{ID}");
        }

        public void SendShippingMethodDelete(Guid ID)
        {
            SendDeleteMessage(ApiMessageKeyType.ShippingMethod, ID.ToString(), $"fenmero/v1/shippingMethod/{ID}");
        }

        public void SendShippingZoneDelete(Guid ID)
        {
            SendDeleteMessage(ApiMessageKeyType.ShippingZone, ID.ToString(), $"fenmero/v1/shippingZone/{ID}");
        }

        public void SendSalesRepDelete(Guid ID)
        {
            SendDeleteMessage(ApiMessageKeyType.SalesRep, ID.ToString(), $"fenmero/v1/salesrep/{ID}");
        }

        public void SendPayTermsDelete(Guid ID)
        {
            SendDeleteMessage(ApiMessageKeyType.PayTerm, ID.ToString(), $"fenmero/v1/payterm/{ID}");
        }

        /// <summary>
        /// Integer IDs are formatted with ToString for both the key value and the path, so the
        /// receiving route must accept numeric IDs.
        /// </summary>
        public void SendSalesTerritoryDelete(int ID)
        {
            SendDeleteMessage(ApiMessageKeyType.SalesTerritory, ID.ToString(), $"fenmero/v1/salesterritory/{ID}");
        }

        /// <summary>
        /// Order types are queued under the SimpleID key type rather than a type of their own.
        /// </summary>
        public void SendOrderTypeDelete(int orderTypeID)
        {
            SendDeleteMessage(ApiMessageKeyType.SimpleID, orderTypeID.ToString(), $"fenmero/v1/ordertype/{orderTypeID}");
        }

        public void SendBusinessSegmentDelete(int ID)
        {
            SendDeleteMessage(ApiMessageKeyType.BusinessSegment, ID.ToString(), $"fenmero/v1/businesssegment/{ID}");
        }

        public void SendClientTaxCodeDelete(int ID)
        {
            SendDeleteMessage(ApiMessageKeyType.ClientShipAddress, ID.ToString(), $"fenmero/v1/clientstaxcode/{ID}");
        }

        public void SendDiscounts2ClientsDelete(Guid clientID, Guid discountID)
        {
            // The discount ID is the key value, while both IDs travel in the query string. The
            // ship-address variant below follows the same pattern.
            SendDeleteMessage(ApiMessageKeyType.DiscountClient, discountID.ToString(), $"fenmero/v1/discount2client/?clientId={clientID}&discountId={discountID}");
        }

        public void SendDiscounts2ClientsShipAddressesDelete(Guid clientShipAddressID, Guid discountID)
        {
            SendDeleteMessage(ApiMessageKeyType.DiscountClient, discountID.ToString(), $"fenmero/v1/discount2clientsshipaddress?discountId={discountID}&clientShipAddressId={clientShipAddressID}");
        }
        #endregion
    }
}
