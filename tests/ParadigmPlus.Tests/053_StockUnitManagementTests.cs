/*
 * Tests the stock unit forms frmManageStockUnits and frmUpdateSKUs. For the update test,
 * CurrentPKConfigurator is registered in the local Configurators table and this test assembly is
 * copied into the application folder, so the program can load the configurator by assembly and
 * class name; PKVersions lists 6 and 7 for it. RecordingSKUData replaces the stock unit store with
 * in-memory collections, so locking, loading, saving and unlocking can be observed without a
 * server. The form then reports one result per unit in its list view, which the test reads back by
 * position.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.StockUnits;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.StockUnitDataAccess;
using ZALDETIA.StockUnitManagement;
using Xunit;

namespace ParadigmPlus.Tests
{
    public class StockUnitManagementTests
    {
        /// <summary>A program folder holding the local database schema that ships beside the program.</summary>
        private static string ProgramFolder()
        {
            // A GUID in "N" form gives each call its own folder, so runs do not share a database.
            string folder = Path.Combine(Path.GetTempPath(), "pp053_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            DirectoryInfo dir = new FileInfo(typeof(StockUnitManagementTests).Assembly.Location).Directory;
            // Climbs parent folders until ParadigmPlus/LocalDatabase.sql is found; if the root is
            // passed without finding it, the null parent ends the loop with an exception.
            while (!File.Exists(Path.Combine(dir.FullName, "ParadigmPlus", "LocalDatabase.sql")))
                dir = dir.Parent;
            File.Copy(Path.Combine(dir.FullName, "ParadigmPlus", "LocalDatabase.sql"), Path.Combine(folder, "LocalDatabase.sql"));
            return folder;
        }

        [Fact]
        public void TheManageStockUnitsFormNamesItsItemsAfterTheConfiguredSystemNames()
        {
            var appObject = new clsApplicationObject(ProgramFolder());
            appObject.CreateRemoteDataAccessSQL();
            using (var form = new frmManageStockUnits(appObject))
            {
                Assert.Equal("Manage Stock Units", form.Text);
            }
        }

        /// <summary>An installed configurator: it brings a configuration made on PK 6 to PK 7.</summary>
        public class CurrentPKConfigurator : IConfigurator
        {
            /// <summary>
            /// Parses Params, swaps PK="6" for PK="7" in the LIM unit configuration, writes the new
            /// serialization back through ref and returns UseLatestPK as received; "&lt;windowgroup
            /// PK=\"6\"/&gt;" thus becomes the PK="7" form checked at the end.
            /// </summary>
            public bool ApplyGlobalChangesSeries(ref string Params)
            {
                GlobalChangesSeriesParameters parameters = new GlobalChangesSeriesParameters(Params);
                parameters.LIM.UnitConfiguration = parameters.LIM.UnitConfiguration.Replace("PK=\"6\"", "PK=\"7\"");
                Params = parameters.GetSerialization();
                return parameters.UseLatestPK;
            }
        }

        /// <summary>The stock unit data access as frmUpdateSKUs reaches it: the units it holds and what it is handed.</summary>
        private class RecordingSKUData : SKURemoteDataAccessSQL
        {
            public readonly Dictionary<int, StockUnit> Units = new Dictionary<int, StockUnit>();
            public readonly List<int> HeldByOthers = new List<int>();
            public readonly List<StockUnit> Saved = new List<StockUnit>();
            public readonly List<int> Unlocked = new List<int>();

            /// <summary>
            /// A lock succeeds unless the SKUID is listed in HeldByOthers; the user ID plays no
            /// part.
            /// </summary>
            public override bool LockStockUnit(int SKUID, Guid UserID) { return !HeldByOthers.Contains(SKUID); }
            public override void UnLockStockUnit(int SKUID) { Unlocked.Add(SKUID); }
            /// <summary>
            /// An unknown SKUID throws KeyNotFoundException from the dictionary.
            /// </summary>
            public override StockUnit GetStockUnit(int SKUID) { return Units[SKUID]; }
            public override void SaveStockUnit(StockUnit oStockUnit) { Saved.Add(oStockUnit); }
        }

        // Job: Manage Stock Units' Update (btnUpdate_Click) on the checked level-0 units.
        [Fact]
        public void UpdateBringsEachCheckedUnitToTheCurrentCatalogueAndReportsPerUnit()
        {
            clsApplicationObject appObject = FormTesting.AppObject();
            // The registered configurator names the assembly ParadigmPlus.Tests, so the DLL must
            // sit in the application folder to be loaded.
            File.Copy(typeof(StockUnitManagementTests).Assembly.Location, Path.Combine(appObject.AppPath, "ParadigmPlus.Tests.dll"));
            using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + appObject.AppConfig.LocalBrabeRenDatabase))
            using (SQLiteCommand cmd = new SQLiteCommand("INSERT INTO Configurators VALUES (@id, 'Windows', 1, 'ParadigmPlus.Tests', @class);" +
                "INSERT INTO PKVersions (ConfiguratorID, PKVersion) VALUES (@id, 6), (@id, 7)", conn))
            {
                conn.Open();
                cmd.Parameters.AddWithValue("@id", Guid.NewGuid().ToString());
                cmd.Parameters.AddWithValue("@class", typeof(CurrentPKConfigurator).FullName);
                cmd.ExecuteNonQuery();
            }
            var data = new RecordingSKUData();
            data.Units[1] = new StockUnit { SKUID = 1, SKUNumber = "DH-3636", ConfiguratorType = 1, Version = 6, UnitConfiguration = "<windowgroup PK=\"6\"/>" };
            // Unit 2 has no configuration, but it is never loaded because its lock fails.
            data.Units[2] = new StockUnit { SKUID = 2, SKUNumber = "DH-2424", ConfiguratorType = 1, Version = 6 };
            data.Units[3] = new StockUnit { SKUID = 3, SKUNumber = "BOM-1", ConfiguratorType = (int)ConfiguratorTypes.Bom, Version = 2, UnitConfiguration = "<bom/>" };
            data.HeldByOthers.Add(2);
            // Results are checked by index, so this order of units (1, 2, 3) has to match the rows
            // of the list view.
            var units = data.Units.Values.Select(u => new StockUnitIDAndNumber { SKUID = u.SKUID, SKUNumber = u.SKUNumber }).ToList();

            using (var dlg = new frmUpdateSKUs(units, data, appObject))
            {
                dlg.Show();
                FormTesting.Field<Button>(dlg, "btnUpdate").PerformClick();
                // SubItems[1] is the per-unit status text.
                var results = FormTesting.Field<ListView>(dlg, "lsvStockUnits").Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text).ToList();

                Assert.Equal("Updated to version 7", results[0]);
                Assert.Equal("Locked", results[1]);                                 // held by someone else: left alone
                Assert.Equal("No configurator is installed to configure this item.", results[2]);   // none installed for its type
            }
            StockUnit saved = Assert.Single(data.Saved);
            Assert.Equal(1, saved.SKUID);
            Assert.Equal(7, saved.Version);
            Assert.Equal("<windowgroup PK=\"7\"/>", saved.UnitConfiguration);
            // Unit 2 is absent because its lock failed; unit 3 was locked and is released even
            // though it was not updated.
            Assert.Equal(new[] { 1, 3 }, data.Unlocked);                             // each unit it locked is released
        }
    }
}
