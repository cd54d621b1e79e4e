/*
 * Checks server data-layer helpers that run beside its SQL, with no database query. The nested
 * Probe subclass makes ReadClientData and BuildSecurityXML callable as statics. In-memory
 * DataTables are fed to them through DataTableReader. The other tests build SqlCommand objects
 * without a connection and check that filter values and part-tree IDs become parameters instead of
 * command text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using ZALDETIA.CommonLibrary;
using ZALDETIA.PartsConfigurator;
using ZALDETIA.PartsConfigurator.Data;
using ZALDETIA.ParadigmPlus.WebCommon;
using ZALDETIA.RemoteDataAccessSQL;
using ZALDETIA.User;
using Xunit;

namespace ParadigmPlus.Tests
{
    /// <summary>The server data layer's client, security and add-on search logic that runs beside its SQL.</summary>
    public class RemoteDataAccessClientsTests
    {
        /// <summary>
        /// Derives from the data layer only to reach its row readers; it adds no behaviour of its
        /// own.
        /// </summary>
        private class Probe : RemoteDataAccessSQL
        {
            public static ClientData Client(IDataRecord record) { return ReadClientData(record); }
            public static string Security(IDataReader reader) { return BuildSecurityXML(reader); }
        }

        [Fact]
        public void ClientRowsAndSecurityRowsBecomeWhatTheCallersRead()
        {
            Guid clientID = Guid.NewGuid(), salesRepID = Guid.NewGuid();
            DataTable clients = new DataTable();
            // ClientID and SalesRepID are Guid, CreditHold is byte and MinMarkupPct is decimal;
            // all other columns are plain object, so the reader must convert from their stored
            // types.
            foreach (string column in new[] { "ClientID", "ClientName", "CurrencyID", "CreditHold", "MinMarkupPct", "Tax1", "SalesRepID", "ExtraField3", "ExtraField26", "NotAProperty" })
                clients.Columns.Add(column, column == "ClientID" || column == "SalesRepID" ? typeof(Guid) : column == "CreditHold" ? typeof(byte) : column == "MinMarkupPct" ? typeof(decimal) : typeof(object));
            // The byte 1 must read as true and the decimal 12.5 as the float 12.5. ExtraField3
            // lands in ExtraFields[2], so ExtraFieldN goes to index N-1. With 25 slots,
            // ExtraField26 has no slot, and it and NotAProperty must be passed over without an
            // exception.
            clients.Rows.Add(clientID, "Acme", 3, (byte)1, 12.5m, DBNull.Value, salesRepID, "lockout", "past the end", "x");
            using (DataTableReader reader = clients.CreateDataReader())
            {
                Assert.True(reader.Read());
                ClientData client = Probe.Client(reader);

                Assert.Equal(clientID, client.ClientID);
                Assert.Equal("Acme", client.ClientName);
                Assert.Equal(3, client.CurrencyID);
                Assert.True(client.CreditHold);
                Assert.Equal(12.5f, client.MinMarkupPct);
                Assert.Equal(-1d, client.Tax1);               // NULL keeps "not set"
                Assert.Equal(salesRepID, client.SalesRepID);  // what 041's branch filter compares
                Assert.Equal("lockout", client.ExtraFields[2]);
                Assert.Equal(25, client.ExtraFields.Length);
            }

            DataTable rights = new DataTable();
            rights.Columns.Add("Name", typeof(string));
            rights.Columns.Add("Value", typeof(object));
            // The rows cover a 0 value, a row with a null Name, a repeated name and a boolean. The
            // expected XML has no element for the null name, one UseServerContacts element holding
            // 1, and the boolean written as True.
            rights.Rows.Add("UseServerContacts", 0);
            rights.Rows.Add(DBNull.Value, 1);
            rights.Rows.Add("UseServerContacts", 1);
            rights.Rows.Add("WorkflowAdmin", true);
            string user = Probe.Security(rights.CreateDataReader());

            Assert.Equal("<Security><UseServerContacts>1</UseServerContacts><WorkflowAdmin>True</WorkflowAdmin></Security>", user);
            Assert.True(UserSecurityParser.ValidateSecurity(user, "UseServerContacts"));
            DataTable none = rights.Clone();
            none.Rows.Add("WorkflowAdmin", 0);
            // The user document's WorkflowAdmin True wins over the other document's 0 when the
            // user document is passed second to XMLMerger.
            string merged = new XMLMerger(Probe.Security(none.CreateDataReader()), user).MergeXML();
            Assert.True(UserSecurityParser.ValidateSecurity(merged, "WorkflowAdmin"));
            // A reader with no rows yields an empty Security element rather than an empty string.
            Assert.Equal("<Security />", Probe.Security(rights.Clone().CreateDataReader()));
        }

        [Fact]
        public void ServiceQuoteSearchFiltersBecomeParameters()
        {
            SqlCommand command = new SqlCommand();
            // The null Status value and the null middle argument add no clause. The ] inside a
            // column name is doubled within the brackets. Both values, including the apostrophe in
            // O'Brien, travel only as parameters, numbered @F0 and @F1 in the order they are added
            // across the dictionaries.
            string where = TelreRex.RemoteDataAccess.AddFilterParameters(command,
                new Dictionary<string, object> { { "ClientName", "O'Brien" }, { "Status", null } },
                null,
                new Dictionary<string, object> { { "Trade]Day", "1" } });

            Assert.Equal(" AND r.[ClientName] = @F0 AND r.[Trade]]Day] = @F1", where);
            Assert.Equal("O'Brien", command.Parameters["@F0"].Value);
            Assert.Equal("1", command.Parameters["@F1"].Value);
        }

        [Fact]
        public void PartsRestrictionsCarryTheirIDsAsParameters()
        {
            // All three IDs share the prefix 9120, so the check that the text lacks 9120 proves
            // none was written inline. 91203 is restricted twice, yet the expected parameters hold
            // it once.
            SqlCommand command = new SqlCommand("SELECT ID FROM Tree WHERE Status = 0"
                + DataAccessCommon.SecurityRestrictionForTree("<Security><HiddenPartTreeID>91201</HiddenPartTreeID><HiddenPartTreeID>91202</HiddenPartTreeID></Security>")
                + DataAccessCommon.TokenRestrictionForTree(91203) + DataAccessCommon.TokenRestrictionForTree(91203));
            DataAccessCommon.AddRestrictionParameters(command);

            Assert.DoesNotContain("9120", command.CommandText);
            Assert.Equal(new object[] { 91201, 91202, 91203 }, command.Parameters.Cast<SqlParameter>().Select(p => p.Value).ToArray());

            PartTreeNode node = new PartTreeNode(0) { ID = 91204 };
            Dictionary<string, object> args;
            // The node ID must reach the caller through the out dictionary as the single argument,
            // not be written into the WHERE text.
            string where = DataAccessCommon.BuildPartSearchOptionsWhereClause(new PartSearchOptions { PartTreeNodes = new List<PartTreeNode> { node } }, out args);
            Assert.DoesNotContain("91204", where);
            Assert.Equal(91204, Assert.Single(args).Value);
        }
    }
}
