/*
 * Tests for the common library. A/B test definitions and code collections must survive XML and
 * binary round trips, and they must enforce rules on required fields and on mixing control and
 * treatment groups. Further tests cover the versioned binary form of nested client-to-vendor
 * lists, user data lists, brand lists read from a SQLite file built in a temporary folder, and the
 * SQL text helpers that escape input, build IN and LIKE clauses and rewrite connection strings.
 * Each test builds its own data, and the database tests delete their temporary folders in finally
 * blocks.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Xml;
using ABTestLib;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.ABTesting;
using ZALDETIA.CommonLibrary.Brands;
using ZALDETIA.ParadigmPlus.WebCommon;
using Xunit;

namespace ParadigmPlus.Tests
{
    public class CommonLibraryCoreTests
    {
        #region A/B test definitions
        /// <summary>
        /// Produces the serialized XML of a minimal A/B test for the given code. Definition passes
        /// this XML to SetTestDefinition, so each built definition carries real test XML.
        /// </summary>
        private static string AbTestXml(string code)
        {
            return ABTestBuilder.New().SetCode(code).SetActionCode("QuoteSave")
                .SetStartDate(new DateTime(2024, 1, 1)).SetControlGroupProbability(0.5)
                .GetTest().GetSerialization();
        }

        /// <summary>
        /// Builds a current definition whose start includes a time of day, so the round trips can
        /// check that the time survives. endDate defaults to null, which gives a definition with no
        /// end.
        /// </summary>
        private static ABTestDefinition Definition(string code, DateTime? endDate = null)
        {
            return new ABTestDefinitionBuilder()
                .SetCode(code).SetActionCode("QuoteSave").SetStatus(ABTestStatus.Current)
                .SetStartDate(new DateTime(2024, 1, 1, 8, 30, 0)).SetEndDate(endDate)
                .SetTestDefinition(AbTestXml(code)).GetTestDefinition();
        }

        [Fact]
        public void AbTestDefinitionsRoundTripThroughXmlAndBinary()
        {
            var collection = new ABTestDefinitionCollection();
            collection.Add(Definition("T1", new DateTime(2024, 6, 30, 17, 0, 0)));
            collection.Add(Definition("T2"));

            var fromXml = ABTestDefinitionCollection.LoadSerialization(collection.GetSerialization());
            // The same collection is loaded from both its XML form and its binary form, and the
            // loop checks both in the same way.
            var fromBinary = ABTestDefinitionCollection.LoadSerialization(collection.GetBinarySerialization());

            foreach (var loaded in new[] { fromXml, fromBinary })
            {
                Assert.Equal(new[] { "T1", "T2" }, loaded.Keys.OrderBy(k => k));
                Assert.Equal(new DateTime(2024, 6, 30, 17, 0, 0), loaded["T1"].EndDate);
                // A null end date must stay null in both formats and must not turn into a default
                // date.
                Assert.Null(loaded["T2"].EndDate);
                // The 08:30 start must survive, which shows that both formats keep the time of day
                // and not only the date.
                Assert.Equal(new DateTime(2024, 1, 1, 8, 30, 0), loaded["T2"].StartDate);
                Assert.Equal(collection["T1"].TestDefinition, loaded["T1"].TestDefinition);
                Assert.Equal(ABTestStatus.Current, loaded["T1"].Status);
            }
        }

        [Fact]
        public void AbTestDefinitionValidationCollectsEveryMissingField()
        {
            var builder = new ABTestDefinitionBuilder().SetTestDefinition("<abtest/>");
            // Validation gathers every problem into one message instead of stopping at the first,
            // so all three missing fields are reported together.
            var ex = Assert.Throws<ABTestDefinitionArgumentException>(() => builder.GetTestDefinition());
            Assert.Contains("A code is required", ex.Message);
            Assert.Contains("An action code is required", ex.Message);
            Assert.Contains("start date", ex.Message);

            builder.SetCode("T1").SetActionCode("A").SetStartDate(new DateTime(2024, 1, 1));
            // Even with every required field set, definition text with a different element is
            // still refused.
            builder.SetTestDefinition("<other/>");
            Assert.Throws<ABTestDefinitionArgumentException>(() => builder.GetTestDefinition());
            // An unclosed element gets a message about invalid XML, which is a separate check from
            // the element check above.
            builder.SetTestDefinition("<abtest>");
            Assert.Contains("valid XML", Assert.Throws<ABTestDefinitionArgumentException>(() => builder.GetTestDefinition()).Message);

            string message;
            // ValidateDefinition returns true for a fully built definition and reports its result
            // through the out message.
            Assert.True(Definition("T1").ValidateDefinition(out message));
            Assert.Equal("ABTest is valid.", message);
        }

        [Fact]
        public void AbTestCodesMergeAndRoundTrip()
        {
            var order = new ABTestCodeCollection();
            order.AddTestCode("T1", "QuoteSave", ABTestGroup.Control, ABTestGroupReason.None);
            order.AddTestCode("T2", "QuoteSave", ABTestGroup.None, ABTestGroupReason.None);

            var other = new ABTestCodeCollection();
            other.AddTestCode("T1", "Other", ABTestGroup.None, ABTestGroupReason.None);
            other.AddTestCode("T3", "Print", ABTestGroup.Control, ABTestGroupReason.Copy);
            // Merging keeps the existing entry when a code is already present. T1 stays tied to
            // QuoteSave, not Other, and only T3 is added, so the count becomes 3.
            order.Merge(other);
            // Merge also accepts binary serialized bytes, and the bytes of an empty collection add
            // nothing.
            order.Merge(new ABTestCodeCollection { }.GetBinarySerialization());

            Assert.Equal(3, order.Count);
            Assert.Equal("QuoteSave", order.GetActionCode("T1"));
            // Two codes share QuoteSave, T1 in Control and T2 in None, and the lookup by action
            // code yields Control.
            Assert.Equal(ABTestGroup.Control, order.GetTestCodeGroupForActionCode("QuoteSave"));
            Assert.True(order.IsInControlGroup("T3"));
            Assert.True(order.HasActiveCode);

            // The binary form is read through the byte-array constructor. The XML form is read
            // through the constructor that takes the parsed document element, not the raw string.
            var fromBinary = new ABTestCodeCollection(order.GetBinarySerialization());
            var xml = new XmlDocument();
            xml.LoadXml(order.GetSerialization());
            var fromXml = new ABTestCodeCollection(xml.DocumentElement);
            foreach (var loaded in new[] { fromBinary, fromXml })
            {
                // The loaded entries are new objects, so this check only passes if each of them
                // compares equal to its original.
                Assert.Equal(order.Values.OrderBy(c => c.Code), loaded.Values.OrderBy(c => c.Code));
                Assert.Equal(ABTestGroupReason.Copy, loaded["T3"].Reason);
            }

            // In the alternate clone, T1, whose reason was None, becomes Alternate, while T3 keeps
            // its Copy reason.
            var alternate = order.CloneForAlternate();
            Assert.Equal(ABTestGroupReason.Alternate, alternate["T1"].Reason);
            Assert.Equal(ABTestGroupReason.Copy, alternate["T3"].Reason);
        }

        [Fact]
        public void AbTestCodesRejectMixedActiveGroups()
        {
            var codes = new ABTestCodeCollection();
            codes.AddTestCode("T1", "A", ABTestGroup.Control, ABTestGroupReason.None);
            // Adding an active Treatment code next to an active Control code throws, and the
            // failed add leaves no entry behind.
            Assert.Throws<ArgumentException>(() => codes.AddTestCode("T2", "B", ABTestGroup.Treatment, ABTestGroupReason.Alternate));
            Assert.False(codes.HasTestCode("T2"));

            // A treatment code kept for another reason is not active and is accepted.
            codes.AddTestCode("T3", "C", ABTestGroup.Treatment, (ABTestGroupReason)5);
            Assert.True(codes.IsInTreatmentGroup("T3"));

            var treated = new ABTestCodeCollection();
            treated.AddTestCode("T1", "A", ABTestGroup.Treatment, ABTestGroupReason.None);
            // A collection that already holds an active Treatment code also refuses a second
            // Treatment code for the same action code with reason Copy.
            Assert.Throws<ArgumentException>(() => treated.AddTestCode("T2", "A", ABTestGroup.Treatment, ABTestGroupReason.Copy));
            var control = new ABTestCodeCollection();
            control.AddTestCode("T9", "B", ABTestGroup.Control, ABTestGroupReason.None);
            // Merge applies the same group rule, so merging a Control collection into a Treatment
            // one throws.
            Assert.Throws<ArgumentException>(() => treated.Merge(control));
        }
        #endregion

        #region Binary serialization framework
        [Fact]
        public void NestedListsRoundTripAndVersionIsChecked()
        {
            // The list carries its own client ID, which is passed to the constructor and expected
            // back after loading.
            var client = new ClientToPKVendorClientDataList(Guid.NewGuid());
            var vendor = new ClientToPKVendorClientData { PKVendorID = 7, PKVendorClientID = Guid.NewGuid(), PKVendorClientName = "Smith" };
            vendor.ClientAddressToPKVendorClientAddresses.Add(new ClientAddressToPKVendorClientAddress
            {
                ShipAddressID = Guid.NewGuid(), ShipAddressName = "Main St", PKVendorShipAddressID = Guid.NewGuid(), PKVendorShipAddressName = null
            });
            client.Add(vendor);
            // An entry with only default values is added to check that it still round-trips and
            // reports empty IDs.
            client.Add(new ClientToPKVendorClientData());

            var loaded = new ClientToPKVendorClientDataList(client.GetBinarySerialization());

            Assert.Equal(client.ClientID, loaded.ClientID);
            // GetByPKVendor finds an entry by its vendor number, here 7.
            Assert.Equal("Smith", loaded.GetByPKVendor(7).PKVendorClientName);
            var address = loaded.GetByPKVendor(7).ClientAddressToPKVendorClientAddresses.Single();
            Assert.Equal("Main St", address.ShipAddressName);
            Assert.Null(address.PKVendorShipAddressName);
            Assert.True(loaded[1].HasEmptyIDs());

            var data = client.GetBinarySerialization();
            // Overwriting the first byte, which the test name treats as the version, must make
            // loading fail. Assert.Throws<Exception> requires exactly that type and not a
            // subclass.
            data[0] = 9;
            Assert.Throws<Exception>(() => new ClientToPKVendorClientDataList(data));
        }
        #endregion

        #region User data (055)
        [Fact]
        public void UserDataListRoundTripsThroughBinaryAndXml()
        {
            var users = new UserDataMgtList();
            users.Add(new UserDataMgt { UserName = "jdoe", FullName = "Jane Doe", Email = "jane@example.com", Phone = "555-0100", CellPhoneNumber = "555-0101", Fax = "" });
            // This user's name contains an ampersand, which the XML form must escape and restore.
            // The full name is null, which the binary form must keep as null.
            users.Add(new UserDataMgt { UserName = "bob & co", FullName = null });

            var fromBinary = new UserDataMgtList();
            fromBinary.LoadBinarySerialization(users.GetBinarySerialization());
            var fromXml = new UserDataMgtList();
            fromXml.LoadSerialization(users.GetSerialization());

            Assert.Equal(2, fromBinary.Count);
            Assert.Equal("555-0101", fromBinary[0].CellPhoneNumber);
            Assert.Null(fromBinary[1].FullName);
            Assert.Equal(2, fromXml.Count);
            Assert.Equal("jane@example.com", fromXml[0].Email);
            Assert.Equal("bob & co", fromXml[1].UserName);
        }
        #endregion

        #region Brands from a local SQLite database
        private static string CreateBrandDatabase()
        {
            // Each run gets a folder with a unique name, so repeated or parallel runs never share
            // a database file.
            string folder = Path.Combine(Path.GetTempPath(), "brands-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "ParadigmPlus.db3");
            // SQLite creates the file when a connection opens on a path that does not exist yet,
            // so this starts an empty database.
            using (var conn = new SQLiteConnection("Data Source=" + file))
            {
                conn.Open();
                using (var cmd = conn.CreateCommand())
                {
                    // One batch creates the table and three rows. Brand 1 is active and top level.
                    // Brand 2 has status 2, which the test expects to read as Inactive, and is top
                    // level. Brand 3 is active, is not top level and has -1 as its publish brand
                    // ID.
                    cmd.CommandText =
                        "CREATE TABLE BRANDS (BrandID INTEGER, BrandStatus INTEGER, BackendName TEXT, DisplayName TEXT, DatabaseName TEXT, " +
                        "BrandDescription TEXT, ProductTreeImageLocation TEXT, PKVendorBackendName TEXT, PublishBrandID INTEGER, IsTopLevel INTEGER, " +
                        "InfoLinkURL TEXT, InfoLinkIconURL TEXT, InfoLinkToolTipMessage TEXT, DefinesNomenclature INTEGER);" +
                        "INSERT INTO BRANDS VALUES (1, 1, 'north', 'Northwind', 'PKNorth', 'Windows', NULL, 'vendor', 11, 1, 'http://info', NULL, 'More', 1);" +
                        "INSERT INTO BRANDS VALUES (2, 2, 'old', 'Oldline', 'PKOld', NULL, NULL, NULL, NULL, 1, NULL, NULL, NULL, NULL);" +
                        "INSERT INTO BRANDS VALUES (3, 1, 'acc', 'Accessories', 'PKAcc', NULL, NULL, NULL, -1, 0, NULL, NULL, NULL, 0);";
                    cmd.ExecuteNonQuery();
                }
            }
            return file;
        }

        [Fact]
        public void BrandsLoadFromLocalSqliteDatabase()
        {
            string file = CreateBrandDatabase();
            try
            {
                // Exists_PPlusDBFile is given the folder, not the file, and reports which kind of
                // database it finds there.
                Assert.Equal(BrandDatabaseType.SqlLite, BrandsHelper.Exists_PPlusDBFile(Path.GetDirectoryName(file)));

                var active = BrandsHelper.GetBrands(file, BrandStatus.Active, false, BrandDatabaseType.SqlLite);
                // Only the two status-1 rows come back. The expected order is Accessories before
                // Northwind, that is brand 3 before brand 1, which is not BrandID order.
                Assert.Equal(new[] { "Accessories", "Northwind" }, active.Select(b => b.DisplayName));
                var north = active[1];
                Assert.Equal(1, north.BrandID);
                Assert.Equal("Windows", north.Description);
                Assert.Equal("vendor", north.PKVendorBackendName);
                Assert.Equal(11, north.PublishBrandID);
                Assert.Equal("http://info", north.InfoLinkURL);
                Assert.True(north.DefinesNomenclature);

                // This overload takes no database type. With both statuses requested, the expected
                // result is brands 1 and 2, so brand 3, the only row with IsTopLevel 0, is left
                // out. The IDs are sorted before comparing, because no order is assumed.
                var topLevel = BrandsHelper.GetBrands(file, false, BrandStatus.BothActiveAndInactive, null, true, null);
                Assert.Equal(new[] { 1, 2 }, topLevel.Select(b => b.BrandID).OrderBy(i => i));
                Assert.Equal(BrandStatus.Inactive, topLevel.Single(b => b.BrandID == 2).Status);
            }
            finally
            {
                // Pooled connections and objects not yet finalized can keep the file open. Pools
                // are therefore cleared and finalizers run before the delete, and a lock that
                // still remains only skips cleanup instead of failing the test.
                SQLiteConnection.ClearAllPools();
                GC.Collect();
                GC.WaitForPendingFinalizers();
                try { Directory.Delete(Path.GetDirectoryName(file), true); } catch (IOException) { }
            }
        }

        [Fact]
        public void BrandsFromMissingOrUnknownFilesAreEmpty()
        {
            string folder = Path.Combine(Path.GetTempPath(), "brands-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                Assert.Equal(BrandDatabaseType.NotFound, BrandsHelper.Exists_PPlusDBFile(folder));
                // A database file that does not exist yields an empty list, not an exception.
                Assert.Empty(BrandsHelper.GetBrands(Path.Combine(folder, "ParadigmPlus.db3"), BrandStatus.Active, false, BrandDatabaseType.SqlLite));

                string other = Path.Combine(folder, "brands.txt");
                File.WriteAllText(other, "not a database");
                // A file that is not a database also yields an empty list through the overload
                // that takes no database type.
                Assert.Empty(BrandsHelper.GetBrands(other, false, BrandStatus.Active, null, false, null));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
        #endregion

        #region SQLHelper text helpers
        [Fact]
        public void SqlTextHelpersEscapeAndBuildClauses()
        {
            // The * wildcard becomes % and the single quote is doubled.
            Assert.Equal("O''Brien%", SQLHelper.MakeSQLSafeWithWildcards("O'Brien*"));
            // Literal % and _ are bracketed so LIKE matches them as text. The ? becomes the
            // single-character wildcard _, and the semicolon and -- are dropped.
            Assert.Equal("100[%] a[_]b_ DROP TABLE x", SQLHelper.MakeSQLSafeWithWildcards("100% a_b?; DROP TABLE x--"));
            // An opening bracket is itself bracketed, while the closing bracket is left as it is.
            Assert.Equal("a[[]b]c", SQLHelper.MakeSQLSafeWithWildcards("a[b]c"));

            Assert.Equal("IN ('a', 'b''c')", SQLHelper.BuildInStatement(new List<string> { "a", "b'c" }));
            Assert.Equal("IN (1, 2)", SQLHelper.BuildInStatement(new List<int> { 1, 2 }));
            // An empty list gives an empty string, not IN ().
            Assert.Equal(string.Empty, SQLHelper.BuildInStatement(new List<int>()));

            // Field names match regardless of case, so database finds the Database field.
            Assert.Equal("PK", SQLHelper.GetConnectionStringField("Server=s;Database=PK;User=u", "database"));
            Assert.Equal("u", SQLHelper.GetConnectionStringField("Server=s;Database=PK;User=u", "User"));
            // A missing field returns the text UNKNOWN, not null.
            Assert.Equal("UNKNOWN", SQLHelper.GetConnectionStringField("Server=s", "Database"));
            // Only the Database value is replaced, here by the brand name Doors, and the other
            // fields are kept.
            Assert.Equal("Server=s;Database=Doors", Brand.CreateBrandedParadigmPlusConnectionStringFromParadigmPlusConnectionString("Server=s;Database=PK", "Doors"));

            Assert.True(SQLHelper.NeedsLikeClause("ab*"));
            Assert.False(SQLHelper.NeedsLikeClause("abc"));
            // A trailing * becomes four LIKE patterns joined by OR, so the term matches at the
            // start of the value or at the start of any word that follows a space.
            Assert.Equal("(Name LIKE 'a%' OR Name LIKE 'a% %' OR Name LIKE '% a%' OR Name LIKE '% a% %')",
                SQLHelper.MakeSQLStatementForFullTextWildCardSearch("a*", "Name"));
            // Sqlite takes a GUID as a quoted string, while SQL Server wraps the quoted GUID in a
            // braced guid escape.
            Assert.Equal("'" + Guid.Empty + "'", SQLHelper.GetGuidSyntax(DataProviderType.Sqlite, Guid.Empty));
            Assert.Equal("{guid '" + Guid.Empty + "'}", SQLHelper.GetGuidSyntax(DataProviderType.SqlServer, Guid.Empty));
        }
        #endregion
    }
}
