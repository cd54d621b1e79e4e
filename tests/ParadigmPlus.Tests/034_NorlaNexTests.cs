using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Drawing;
using System.Windows.Forms;
using NorlaNex;
using TenTec.Windows.iGridLib;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;
using Xunit;

namespace ParadigmPlus.Tests
{
    public class NorlaNexTests
    {
        /// <summary>A program folder holding the local database schema that ships beside the program.</summary>
        private static string ProgramFolder()
        {
            // A fresh folder per call keeps each form's local database separate.
            string folder = Path.Combine(Path.GetTempPath(), "pp034_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            DirectoryInfo dir = new FileInfo(typeof(NorlaNexTests).Assembly.Location).Directory;
            // The walk goes up from the test assembly until a folder holds
            // ParadigmPlus/LocalDatabase.sql.
            while (!File.Exists(Path.Combine(dir.FullName, "ParadigmPlus", "LocalDatabase.sql")))
                dir = dir.Parent;
            File.Copy(Path.Combine(dir.FullName, "ParadigmPlus", "LocalDatabase.sql"), Path.Combine(folder, "LocalDatabase.sql"));
            return folder;
        }

        /// <summary>Two units of the window and door configurator whose colours differ (a consistency-checked question).</summary>
        private static VALDENORFormAttributeDisplay OpenDisplay(out clsQuotation Quote, bool AllowEdit = false, bool SignOff = false)
        {
            string folder = ProgramFolder();
            clsApplicationObject app = new clsApplicationObject(folder);
            app.User.UserName = "tester";
            Guid gConfigurator = app.DataAccess.GetConfiguratorID(ConfiguratorTypes.WindowAndDoor);
            Quote = new clsQuotation();
            // This flag makes the Colour answers checked for consistency across the units.
            string sFlag = "<checkconsistency Value=\"True\"/>";
            foreach (string sColour in new[] { "White", "Tan" })
            {
                // Masters are numbered 1 and 2, which gives the row labels "1-1" and "2-1".
                clsLineItemMaster oMaster = AttributeDisplayDataTests.Master(Quote.LineItemMasterCount() + 1,
                    AttributeDisplayDataTests.UnitConfiguration(AttributeDisplayDataTests.Question("Colour", sColour, sFlag)));
                oMaster.ConfiguratorID = gConfigurator;
                Quote.LineItemMasters.Add(oMaster);
            }
            AttributeDisplayConfig oConfig = new AttributeDisplayConfig(Path.Combine(folder, "NorlaNex.dll"), "tester");
            VALDENORFormAttributeDisplay form = new VALDENORFormAttributeDisplay(SystemIcons.Application, Quote, app, false, false, null, oConfig, null, false, false, SignOff) { AllowEditLineItem = AllowEdit };
            // DoEvents lets the form's load handlers fill the grid before any assertion reads it.
            form.Show();
            Application.DoEvents();
            return form;
        }

        private static T Find<T>(Control Form, string Name) where T : Control
        {
            // The search is recursive. Single throws if the name is missing or appears twice.
            return (T)Form.Controls.Find(Name, true).Single();
        }

        [Fact]
        public void TheAttributeDisplayShowsEachUnitsAnswersAndMarksTheInconsistentColumn()
        {
            clsQuotation oQuote;
            using (VALDENORFormAttributeDisplay form = OpenDisplay(out oQuote))
            {
                iGrid grid = Find<iGrid>(form, "iGridAttributes");
                iGCol colour = grid.Cols.Cast<iGCol>().Single(c => c.Text.ToString() == "Colour");

                Assert.Equal(new object[] { "White", "Tan" }, grid.Rows.Cast<iGRow>().Select(r => r.Cells[colour.Index].Value).ToArray());
                Assert.Equal(new object[] { "1-1", "2-1" }, grid.Rows.Cast<iGRow>().Select(r => r.Cells[0].Value).ToArray());
                // Yellow marks the column whose answers differ between units.
                Assert.Equal(Color.Yellow, colour.CellStyle.BackColor);
                Assert.True(Find<Label>(form, "lblMessage").Visible);
            }
        }

        [Fact]
        public void InSignOffModeRowZeroHoldsTheCheckboxesAndAnInconsistentColumnMustBeSignedByHand()
        {
            clsQuotation oQuote;
            using (VALDENORFormAttributeDisplay form = OpenDisplay(out oQuote, false, true))
            {
                iGrid grid = Find<iGrid>(form, "iGridAttributes");
                iGCol colour = grid.Cols.Cast<iGCol>().Single(c => c.Text.ToString() == "Colour");

                Assert.Equal(iGCellType.CheckBox, grid.Rows[0].Cells[colour.Index].Type);
                // Row zero holds the checkboxes, so unit rows start at row 1.
                Assert.Equal(new object[] { "1-1", "2-1" }, grid.Rows.Cast<iGRow>().Skip(1).Select(r => r.Cells[0].Value).ToArray());
                // Select All leaves the inconsistent colour unticked, so Accept stays disabled
                Find<Button>(form, "btnSelectAllConsistencies").PerformClick();
                Assert.False(Find<Button>(form, "btnContinue").Enabled);
            }
        }

        [Fact]
        public void EditingARowLaunchesTheConfiguratorOnThatRowsLine()
        {
            clsQuotation oQuote;
            using (VALDENORFormAttributeDisplay form = OpenDisplay(out oQuote, true))
            {
                int iLaunched = -1;
                ((IAttributeDisplay)form).SetLaunchConfiguratorHandler((index, quote) => iLaunched = index);
                iGrid grid = Find<iGrid>(form, "iGridAttributes");
                // The iGrid hosts a DataGridView, and the click is made on that inner view.
                DataGridView view = grid.Controls.OfType<DataGridView>().Single();

                // a click on the second row's cell, as the user makes it
                view.CurrentCell = view.Rows[1].Cells[0];
                // Setting CurrentCell raises no click. OnCellClick is protected, so it is called
                // through reflection to select the row the Edit button acts on.
                typeof(DataGridView).GetMethod("OnCellClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(view, new object[] { new DataGridViewCellEventArgs(0, 1) });
                Find<Button>(form, "btnEdit").PerformClick();

                // The index is zero-based, so the second unit is 1.
                Assert.Equal(1, iLaunched);
            }
        }
    }
}
