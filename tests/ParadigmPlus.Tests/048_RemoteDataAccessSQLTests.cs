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
        private const string Connection = "Data Source=server;Initial Catalog=ParadigmPlus;Integrated Security=True";

        [Fact]
        public void LoggingWrapperHandsEachCallOnAndLogsIt()
        {
            RemoteDataAccessSQL inner = new RemoteDataAccessSQL();
            RemoteDataAccessSQLLogging logging = new RemoteDataAccessSQLLogging(inner);
            Guid machine = Guid.NewGuid();
            StringWriter log = new StringWriter();
            TextWriterTraceListener listener = new TextWriterTraceListener(log);
            Trace.Listeners.Add(listener);
            try
            {
                logging.MachineID = machine;
                logging.Initialize(Connection);
                logging.ClearCache();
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

            Assert.Throws<InvalidOperationException>(() => new RemoteDataAccessSQLLogging(logging));
        }

        [Fact]
        public void RemotingLogSearchesNeedBothDatesBeforeAnyQuery()
        {
            RemoteDataAccessSQL data = new RemoteDataAccessSQL();
            data.Initialize(Connection);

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

            string merged = new XMLMerger(group, user).MergeXML();

            Assert.True(ZALDETIA.User.UserSecurityParser.ValidateSecurity(merged, "EditQuotes"));
            Assert.False(ZALDETIA.User.UserSecurityParser.ValidateSecurity(merged, "DeleteQuotes"));
            Assert.True(ZALDETIA.User.UserSecurityParser.ValidateSecurity(merged, "WorkflowAdmin"));
            Assert.Equal(user, new XMLMerger(null, user).MergeXML());
        }

        [Fact]
        public void ArchiveColumnListsLeaveOutOneColumn()
        {
            TableToArchive table = new TableToArchive { TableName = "LineItemPriceMods", ColumnList = "ID,LineItemID,LineItemIDInt" };

            Assert.Equal("A.ID,A.LineItemID", table.GetColumnListWithExclusion("LineItemIDInt", "A"));
            Assert.Equal("ID,LineItemID", table.GetColumnListWithExclusion("LineItemIDInt", null));
        }

        [Fact]
        public void ClientContactsAreFoundByTheirID()
        {
            ClientContactList contacts = new ClientContactList();
            contacts.Add(new ClientContact { ClientContactID = 17, Name = "Ann" });

            Assert.Equal("Ann", contacts[17].Name);
            Assert.Null(contacts[0]);
        }

        [Fact]
        public void PricingProfilePreferencesSurviveTheirStoredForm()
        {
            PricingProfile profile = new PricingProfile();
            profile.ProfilePreferenceGroups.Add(new PreferenceGroup { GroupName = "Dealers", BrandID = 3, Security = "PricingAdmin" });

            PricingProfile loaded = new PricingProfile();
            loaded.ProfilePreferenceGroups.LoadSerialization(Zip.UnZipData(Zip.ZipData(profile.ProfilePreferenceGroups.GetSerialization())));

            Assert.Single(loaded.ProfilePreferenceGroups);
            Assert.Equal("Dealers", loaded.ProfilePreferenceGroups[0].GroupName);
            Assert.Equal(3, loaded.ProfilePreferenceGroups[0].BrandID);
            Assert.Equal("PricingAdmin", loaded.ProfilePreferenceGroups[0].Security);
        }
    }
}
