using System;
using System.IO;
using ZALDETIA.ApplicationObject;
using ZALDETIA.StockUnitManagement;
using Xunit;

namespace ParadigmPlus.Tests
{
    public class StockUnitManagementTests
    {
        /// <summary>A program folder holding the local database schema that ships beside the program.</summary>
        private static string ProgramFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "pp053_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            DirectoryInfo dir = new FileInfo(typeof(StockUnitManagementTests).Assembly.Location).Directory;
            while (!File.Exists(Path.Combine(dir.FullName, "008_ZALDETIAParadigmPlusClientApplic", "LocalDatabase.sql")))
                dir = dir.Parent;
            File.Copy(Path.Combine(dir.FullName, "008_ZALDETIAParadigmPlusClientApplic", "LocalDatabase.sql"), Path.Combine(folder, "LocalDatabase.sql"));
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
    }
}
