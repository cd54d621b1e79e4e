/*
 * Covers the SQL data layer's logic that can be exercised without a server. This includes the
 * logging wrapper that forwards calls to an inner RemoteDataAccessSQL and traces them, and the
 * date check on remoting log searches. It also covers the security XML merge, archive column
 * lists, contact lookup, and the static helpers for workflow matching, paging, quote headers,
 * search commands and restoration. Each test builds its own objects. Only the logging test touches
 * shared state, the global Trace.Listeners collection, and it undoes its change in finally.
 */
using System;
using System.Diagnostics;
using System.IO;
using ZALDETIA.CommonLibrary;
using ZALDETIA.RemoteDataAccessSQL;
using Xunit;

namespace ParadigmPlus.Tests
{
    public class RemoteDataAccessSQLTests
    {
        /// <summary>
        /// After Initialize, this exact string is compared with the ConnectionString that both the
        /// wrapper and the inner object report.
        /// </summary>
        private const string Connection = "Data Source=server;Initial Catalog=ParadigmPlus;Integrated Security=True";

        [Fact]
        public void LoggingWrapperHandsEachCallOnAndLogsIt()
        {
            RemoteDataAccessSQL inner = new RemoteDataAccessSQL();
            RemoteDataAccessSQLLogging logging = new RemoteDataAccessSQLLogging(inner);
            Guid machine = Guid.NewGuid();
            // The wrapper's lines are captured through a trace listener writing into a
            // StringWriter. The listener is removed in finally so the global Trace.Listeners
            // collection stops writing into this test's writer even if a call throws.
            StringWriter log = new StringWriter();
            TextWriterTraceListener listener = new TextWriterTraceListener(log);
            Trace.Listeners.Add(listener);
            try
            {
                // MachineID is set before the logged calls because the expected log lines contain
                // this GUID. The assertions also show the value reaches the inner object.
                logging.MachineID = machine;
                logging.Initialize(Connection);
                logging.ClearCache();
                // Flush pushes buffered output into the StringWriter before the listener is
                // removed and the text is read.
                listener.Flush();
            }
            finally
            {
                Trace.Listeners.Remove(listener);
            }

            Assert.Equal(machine, inner.MachineID);
            Assert.Equal(Connection, inner.ConnectionString);
            Assert.Equal(Connection, logging.ConnectionString);
            Assert.Contains("Initialize machine " + machine, log.ToString());
            Assert.Contains("ClearCache machine " + machine, log.ToString());
        }

        [Fact]
        public void LoggingWrapperRefusesToWrapAnotherLoggingWrapper()
        {
            RemoteDataAccessSQLLogging logging = new RemoteDataAccessSQLLogging(new RemoteDataAccessSQL());

            // A second wrapper around a logging wrapper is refused in its constructor with
            // InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => new RemoteDataAccessSQLLogging(logging));
        }

        [Fact]
        public void RemotingLogSearchesNeedBothDatesBeforeAnyQuery()
        {
            RemoteDataAccessSQL data = new RemoteDataAccessSQL();
            data.Initialize(Connection);

            // The token search lacks StopDate and the audit search lacks StartDate.
            // Assert.Throws<Exception> matches the exact type, so a more specific exception type
            // here would fail the test.
            Exception token = Assert.Throws<Exception>(() => data.GetTokenRemotingMessageLogForDisplay(new BaseRemotingMessageLogSearch { StartDate = DateTime.Today }));
            Exception audit = Assert.Throws<Exception>(() => data.GetRemotingMessageLogForDisplay(new AuditRemotingMessageLogSearch { StopDate = DateTime.Today }));

            Assert.Equal("ERROR - start/stop dates must be specified", token.Message);
            Assert.Equal(token.Message, audit.Message);
        }

        [Fact]
        public void SecurityMergeLetsTheLaterDocumentWin()
        {
            string group = "<Security><EditQuotes>True</EditQuotes><DeleteQuotes>True</DeleteQuotes></Security>";
            string user = "<Security><DeleteQuotes>False</DeleteQuotes><WorkflowAdmin>True</WorkflowAdmin></Security>";

            // The second document is applied over the first: EditQuotes is kept from the group,
            // DeleteQuotes True becomes the user's False, and WorkflowAdmin is added from the
            // user.
            string merged = new XMLMerger(group, user).MergeXML();

            Assert.True(ZALDETIA.User.UserSecurityParser.ValidateSecurity(merged, "EditQuotes"));
            Assert.False(ZALDETIA.User.UserSecurityParser.ValidateSecurity(merged, "DeleteQuotes"));
            Assert.True(ZALDETIA.User.UserSecurityParser.ValidateSecurity(merged, "WorkflowAdmin"));
            // With a null first document the merge returns the second document's text unchanged.
            Assert.Equal(user, new XMLMerger(null, user).MergeXML());
        }

        [Fact]
        public void ArchiveColumnListsLeaveOutOneColumn()
        {
            TableToArchive table = new TableToArchive { TableName = "LineItemPriceMods", ColumnList = "ID,LineItemID,LineItemIDInt" };

            // LineItemIDInt is dropped and the remaining columns get the alias and a dot. With a
            // null alias the names stay bare.
            Assert.Equal("A.ID,A.LineItemID", table.GetColumnListWithExclusion("LineItemIDInt", "A"));
            Assert.Equal("ID,LineItemID", table.GetColumnListWithExclusion("LineItemIDInt", null));
        }

        [Fact]
        public void ClientContactsAreFoundByTheirID()
        {
            ClientContactList contacts = new ClientContactList();
            contacts.Add(new ClientContact { ClientContactID = 17, Name = "Ann" });

            // The indexer finds contacts by ClientContactID, not by position, and an ID with no
            // contact gives null rather than throwing.
            Assert.Equal("Ann", contacts[17].Name);
            Assert.Null(contacts[0]);
        }

        [Fact]
        public void PricingProfilePreferencesSurviveTheirStoredForm()
        {
            PricingProfile profile = new PricingProfile();
            profile.ProfilePreferenceGroups.Add(new PreferenceGroup { GroupName = "Dealers", BrandID = 3, Security = "PricingAdmin" });

            PricingProfile loaded = new PricingProfile();
            // The groups are serialized, zipped, unzipped and loaded into a new profile, and every
            // field set on the group must come back.
            loaded.ProfilePreferenceGroups.LoadSerialization(Zip.UnZipData(Zip.ZipData(profile.ProfilePreferenceGroups.GetSerialization())));

            Assert.Single(loaded.ProfilePreferenceGroups);
            Assert.Equal("Dealers", loaded.ProfilePreferenceGroups[0].GroupName);
            Assert.Equal(3, loaded.ProfilePreferenceGroups[0].BrandID);
            Assert.Equal("PricingAdmin", loaded.ProfilePreferenceGroups[0].Security);
        }

        [Fact]
        public void QuoteWorkflowAndRestoreLogicBesideTheSqlRunsWithoutTheServer()
        {
            // FindWorkflow: the most specific fitting workflow, custom process ones left out.
            Guid client = Guid.NewGuid();
            Workflow general = new Workflow { WorkflowID = 1, ClientDefault = true, OrderTypeDefault = true, BusinessSegmentDefault = true };
            Workflow forClient = new Workflow { WorkflowID = 2, OrderTypeDefault = true, BusinessSegmentDefault = true };
            forClient.Clients.Add(client);
            Workflow customProcess = new Workflow { WorkflowID = 3, IsCustomProcessWF = true, OrderTypeDefault = true, BusinessSegmentDefault = true };
            customProcess.Clients.Add(client);
            customProcess.OrderTypes.Add(7);
            Workflow otherSegment = new Workflow { WorkflowID = 4, ClientDefault = true, OrderTypeDefault = true };
            otherSegment.BusinessSegments.Add(9);
            // The arguments are order type, business segment and client. For 7, 5 and the listed
            // client, workflow 3 names both the client and order type 7 but is a custom process,
            // so it is skipped. Workflow 4 wants segment 9. Workflow 2, which names the client,
            // then beats the all-default workflow 1.
            Assert.Equal(2, ZALDETIA.IDataAccess.ARemoteDataAccessSQL.MatchWorkflow(new[] { general, customProcess, forClient, otherSegment }, 7, 5, client).WorkflowID);
            // An unknown client no longer fits workflow 2, so the all-default workflow 1 is
            // chosen.
            Assert.Equal(1, ZALDETIA.IDataAccess.ARemoteDataAccessSQL.MatchWorkflow(new[] { general, forClient, otherSegment }, 7, 5, Guid.NewGuid()).WorkflowID);
            // Segment 9 lets workflow 4, which names that segment, win over the all-default
            // workflow 1.
            Assert.Equal(4, ZALDETIA.IDataAccess.ARemoteDataAccessSQL.MatchWorkflow(new[] { general, otherSegment }, 7, 9, Guid.NewGuid()).WorkflowID);
            // With no all-default workflow and nothing fitting, the result is null rather than an
            // exception.
            Assert.Null(ZALDETIA.IDataAccess.ARemoteDataAccessSQL.MatchWorkflow(new[] { forClient, otherSegment }, 7, 5, Guid.NewGuid()));

            // The task and workflow lists are paged after sorting.
            System.Collections.Generic.List<int> all = new System.Collections.Generic.List<int> { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 };
            // GetPage takes a start index and a page size, so starting at 3 with size 4 gives
            // items 3 to 6.
            Assert.Equal(new[] { 3, 4, 5, 6 }, ZALDETIA.IDataAccess.ARemoteDataAccessSQL.GetPage(all, 3, 4));
            // A page running past the end is cut short: from 8 with size 5, only 8 and 9 remain.
            Assert.Equal(new[] { 8, 9 }, ZALDETIA.IDataAccess.ARemoteDataAccessSQL.GetPage(all, 8, 5));
            // A start beyond the list gives an empty page, not an exception.
            Assert.Empty(ZALDETIA.IDataAccess.ARemoteDataAccessSQL.GetPage(all, 12, 2));
            // A size of 0 takes the rest of the list: from index 2, the remaining 8 of the 10
            // items come back.
            Assert.Equal(8, ZALDETIA.IDataAccess.ARemoteDataAccessSQL.GetPage(all, 2, 0).Count);

            // The quote's row holds its header alone; the quote keeps its line item masters.
            ZALDETIA.CommonLibrary.Quotation.clsQuotation quote = new ZALDETIA.CommonLibrary.Quotation.clsQuotation { QuoteNumber = "1042", Status = ZALDETIA.CommonLibrary.Quotation.QuoteStatus.Quote };
            quote.AddLineItemMaster(new ZALDETIA.CommonLibrary.Quotation.clsLineItemMaster(100));
            ZALDETIA.CommonLibrary.Quotation.clsQuotation header = new ZALDETIA.CommonLibrary.Quotation.clsQuotation();
            // The header bytes load the number and ID but no line item masters, while the source
            // quote still holds its one master afterwards. So building the header must leave the
            // given quote's masters in place.
            header.LoadBinarySerialization(ZALDETIA.IDataAccess.ARemoteDataAccessSQL.GetQuoteHeaderData(quote));
            Assert.Equal("1042", header.QuoteNumber);
            Assert.Equal(quote.QuotationID, header.QuotationID);
            Assert.Empty(header.LineItemMasters);
            Assert.Single(quote.LineItemMasters);

            // The search's parameters travel typed; the user's clients limit it when asked.
            ZALDETIA.CommonLibrary.AdvancedSearch.SqlSearchParameters search = new ZALDETIA.CommonLibrary.AdvancedSearch.SqlSearchParameters { MaxNumberOfResults = 1, SearchWithinViewableRights = true, UserID = client };
            Guid quoteID = Guid.NewGuid();
            search.WhereClauses.Add("Quotes.QuoteID = @QuoteID");
            // QuoteID comes in as a string typed UniqueIdentifier and must come back as a Guid,
            // and the string 3 typed Int must come back as the integer 3. The assertions look up
            // @QuoteID although the name here has no @, while @Status is given with it.
            search.SqlParameters.Add(new ZALDETIA.CommonLibrary.AdvancedSearch.SqlParameterInfo { ParameterName = "QuoteID", SqlDbType = System.Data.SqlDbType.UniqueIdentifier, Value = quoteID.ToString() });
            search.SqlParameters.Add(new ZALDETIA.CommonLibrary.AdvancedSearch.SqlParameterInfo { ParameterName = "@Status", SqlDbType = System.Data.SqlDbType.Int, Value = "3" });
            using (System.Data.SqlClient.SqlCommand command = ZALDETIA.IDataAccess.ARemoteDataAccessSQL.BuildQuoteSearchCommand(search))
            {
                Assert.Equal(quoteID, command.Parameters["@QuoteID"].Value);
                Assert.Equal(3, command.Parameters["@Status"].Value);
                // SearchWithinViewableRights adds @SearchUserID from UserID, and a limit of 1 adds
                // @MaxNumberOfResults.
                Assert.Equal(client, command.Parameters["@SearchUserID"].Value);
                Assert.Equal(1, command.Parameters["@MaxNumberOfResults"].Value);
            }
            // With the limit at 0 and rights filtering off, both extra parameters are left out.
            search.MaxNumberOfResults = 0;
            search.SearchWithinViewableRights = false;
            using (System.Data.SqlClient.SqlCommand command = ZALDETIA.IDataAccess.ARemoteDataAccessSQL.BuildQuoteSearchCommand(search))
            {
                Assert.False(command.Parameters.Contains("@MaxNumberOfResults"));
                Assert.False(command.Parameters.Contains("@SearchUserID"));
            }

            // Restoration: parent tables first; only the columns the live and archive tables share.
            Assert.Equal(new[] { "Quotes", "LineItemMaster", "LineItems", "LineItemPriceMods", "QuotePriceMods" },
                RemoteDataAccessSQL.OrderTablesForRestoration(new[] { "QuotePriceMods", "LineItems", "Quotes", "LineItemPriceMods", "LineItemMaster" }));
            var live = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, bool>>
            {
                new System.Collections.Generic.KeyValuePair<string, bool>("LineItemID", false),
                new System.Collections.Generic.KeyValuePair<string, bool>("LineItemIDInt", true),
                new System.Collections.Generic.KeyValuePair<string, bool>("AddedLater", false)
            };
            var archive = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, bool>>
            {
                new System.Collections.Generic.KeyValuePair<string, bool>("ArchiveQuoteID", true),
                new System.Collections.Generic.KeyValuePair<string, bool>("lineitemid", false),
                new System.Collections.Generic.KeyValuePair<string, bool>("LineItemIDInt", false)
            };
            // AddedLater exists only in the live table and ArchiveQuoteID only in the archive, so
            // neither is listed. The archive's lowercase lineitemid still matches, and the list
            // keeps the live spelling. HasIdentityColumn is true although the only shared column
            // with a true flag is LineItemIDInt on the live side.
            TableToArchive table = RemoteDataAccessSQL.BuildTableToArchive("LineItems", live, archive);
            Assert.Equal("LineItemID,LineItemIDInt", table.ColumnList);
            Assert.True(table.HasIdentityColumn);
            // An archive holding only ArchiveQuoteID shares no column with the live table, and the
            // result is null rather than a table with an empty list.
            Assert.Null(RemoteDataAccessSQL.BuildTableToArchive("Quotes", live, archive.GetRange(0, 1)));
        }
    }
}
