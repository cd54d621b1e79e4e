/*
 * Exercises the global-changes series dialog against a configurator that runs inside the test.
 * Each test builds an application object over a fresh folder holding the local database schema and
 * a quote of line masters whose BrandID is 7. It registers a SeriesConfigurator under that brand
 * through ConfiguratorsByBrand and shows GlobalChangesSeriesStatus modally with the new series and
 * the masters to change. The configurator records each change it receives and rewrites the first
 * line item's description. The tests can therefore tell which lines the dialog sent to it and
 * whether the edited lines came back into the quote.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.GlobalChanges;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.ParadigmPlus.ProgrammingPoints;
using Xunit;

namespace ParadigmPlus.Tests
{
    public class GlobalChangesTests
    {
        /// <summary>A brand's configurator: the series change renames the line's product after the new series.</summary>
        private class SeriesConfigurator : IConfigurator
        {
            /// <summary>
            /// Every Change value the dialog sends, in order; one entry per selected line master is
            /// expected.
            /// </summary>
            public List<string> Changes = new List<string>();
            /// <summary>
            /// Copied into each answer's ResultXml; while it is left empty, the first test's dialog
            /// is expected to close with OK and Success.
            /// </summary>
            public string ResultXml = string.Empty;

            public bool ApplyGlobalChangesSeries(ref string Params)
            {
                // Params arrives serialised; the parameters are rebuilt from it, edited and
                // serialised back into the same ref string, which is how the changed line reaches
                // the caller.
                GlobalChangesSeriesParameters parameters = new GlobalChangesSeriesParameters(Params);
                Changes.Add(parameters.Change);
                clsLineItem item = parameters.LIM.LineItems[0];
                // Puts the new series before the second word of the old description: S400 with
                // S200 slider gives S400 slider. A description with no space would make the index
                // 1 lookup throw.
                item.Description = parameters.Change + " " + item.Description.Split(' ')[1];
                parameters.ResultXml = ResultXml;
                Params = parameters.GetSerialization();
                // Returning true reports the change as applied.
                return true;
            }
        }

        private static clsApplicationObject AppObject()
        {
            string folder = Path.Combine(Path.GetTempPath(), "gc_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // Starts at the test assembly's folder and climbs parent by parent to the first
            // ancestor whose ParadigmPlus folder holds LocalDatabase.sql; if none has it, dir
            // becomes null past the root and the next check throws.
            DirectoryInfo dir = new DirectoryInfo(Path.GetDirectoryName(typeof(GlobalChangesTests).Assembly.Location));
            while (!File.Exists(Path.Combine(dir.FullName, "ParadigmPlus", "LocalDatabase.sql")))
                dir = dir.Parent;
            File.Copy(Path.Combine(dir.FullName, "ParadigmPlus", "LocalDatabase.sql"), Path.Combine(folder, "LocalDatabase.sql"));
            return new clsApplicationObject(folder);
        }

        private static clsLineItemMaster Line(int number, string description)
        {
            // BrandID 7 is the key the tests use in ConfiguratorsByBrand, so every line is handled
            // by SeriesConfigurator; the display number mirrors the master's number.
            clsLineItemMaster lim = new clsLineItemMaster(number) { BrandID = 7, NumberForDisplay = number };
            // One line item per master, which is the item the configurator edits.
            lim.LineItems.Add(new clsLineItem { Description = description });
            return lim;
        }

        [Fact]
        public void SeriesChangeStatusRunsTheChangeOverTheSelectedLines()
        {
            clsApplicationObject appObject = AppObject();
            clsQuotation quote = new clsQuotation();
            clsLineItemMaster first = Line(1, "S200 casement"), second = Line(2, "S200 slider");
            quote.LineItemMasters.Add(first);
            quote.LineItemMasters.Add(second);
            SeriesConfigurator configurator = new SeriesConfigurator();
            AProgrammingPoints points = ProgrammingPointsHelper.CreateProgrammingPoints(appObject.AppConfig, appObject.AppPath);
            // Only the second master is selected for the change.
            var options = new GlobalSeriesChangeOptions { NewSeries = "S400", LineItemMastersToChange = new[] { second.LineItemMasterID } };

            // ConfiguratorsByBrand is set in the object initializer, so it is in place before
            // ShowDialog runs in the ByBrand context.
            using (var form = new GlobalChangesSeriesStatus(options, quote, appObject, false, false, new ConfiguratorStruct(), null,
                GlobalChangesContext.ByBrand, false, null, points) { ConfiguratorsByBrand = new Dictionary<int, IConfigurator> { { 7, configurator } } })
            {
                // ShowDialog returns here with no input, so the dialog is expected to close itself
                // with OK once the change succeeds.
                Assert.Equal(DialogResult.OK, form.ShowDialog());
                Assert.True(form.Success);
                Assert.Equal(new[] { second.LineItemMasterID }, form.AffectedLineItemMasters);
            }
            // A single S400 in Changes shows that the configurator was called once, for the
            // selected master only.
            Assert.Equal(new[] { "S400" }, configurator.Changes);
            Assert.Equal("S400 slider", quote.GetLineItemMaster(second.LineItemMasterID).LineItems[0].Description);
            // The unselected first master keeps its description.
            Assert.Equal("S200 casement", quote.GetLineItemMaster(first.LineItemMasterID).LineItems[0].Description);
        }

        [Fact]
        public void SeriesChangeWhoseAnswerHasNoResultLeavesTheStatusOpenToClose()
        {
            clsApplicationObject appObject = AppObject();
            clsQuotation quote = new clsQuotation();
            clsLineItemMaster line = Line(1, "S200 casement");
            quote.LineItemMasters.Add(line);
            // With <Results /> as the answer's result, the dialog is expected to stay open and
            // Success to be false.
            SeriesConfigurator configurator = new SeriesConfigurator { ResultXml = "<Results />" };
            AProgrammingPoints points = ProgrammingPointsHelper.CreateProgrammingPoints(appObject.AppConfig, appObject.AppPath);
            var options = new GlobalSeriesChangeOptions { NewSeries = "S400", LineItemMastersToChange = new[] { line.LineItemMasterID } };

            using (var form = new GlobalChangesSeriesStatus(options, quote, appObject, false, false, new ConfiguratorStruct(), null,
                GlobalChangesContext.ByBrand, false, null, points) { ConfiguratorsByBrand = new Dictionary<int, IConfigurator> { { 7, configurator } } })
            using (var timer = new Timer { Interval = 50 })
            {
                // butOK is a private field, reached by name through FormTesting.Field.
                Button ok = FormTesting.Field<Button>(form, "butOK");
                int ticks = 0;
                // OK is pressed once the dialog enables it; a dialog that never does is closed after five seconds.
                timer.Tick += (s, e) => { if (ok.Enabled) ok.PerformClick(); else if (++ticks > 100) form.DialogResult = DialogResult.Cancel; };
                timer.Start();
                // A Cancel from the timer's fallback would fail this assertion, so a dialog that
                // never enables OK fails the test instead of hanging.
                Assert.Equal(DialogResult.OK, form.ShowDialog());
                Assert.False(form.Success);
            }
        }
    }
}
