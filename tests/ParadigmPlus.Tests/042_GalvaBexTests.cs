/*
 * Drives the customisation path from the settings to a loaded region. Start writes a settings file
 * into a fresh temporary folder and reads it with clsApplicationConfiguration. It then has
 * ProgrammingPointsHelper load the named programming-points assembly from the test's own output
 * folder and returns the UI bootstrapper that assembly hands out. Each test asks that bootstrapper
 * to load a named region into a WinForms Panel with region-specific parameters, then checks which
 * module or control lands there, or that nothing does. Start is called afresh for each load, so no
 * bootstrapper is shared between calls.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ResourceScheduling.CustomUI;
using Xunit;
using ZALDETIA.ApplicationConfiguration;
using ZALDETIA.CustomUIFramework;
using ZALDETIA.CustomUIFramework.Regions;
using ZALDETIA.ParadigmPlus.ProgrammingPoints;
using ZALDETIA.ParadigmPlus.RequiredDataEdit.CustomUI;

namespace ParadigmPlus.Tests
{
    /// <summary>
    /// The customisation the settings name (PeldaRo, 041), loaded as the program's start loads it, hands out its UI framework
    /// (TelneLia.CustomBootstrapper), which places GalvaBex's modules (042) in their regions.
    /// </summary>
    public class GalvaBexTests
    {
        private static ABootstrapper Start()
        {
            // the settings of a program folder name the customisation assembly and the folder that holds it
            string folder = Path.Combine(Path.GetTempPath(), "pp042_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string settings = Path.Combine(folder, "ParadigmPlus.settings.xml");
            // CustomizationPath points at the test assembly's folder, where PeldaRo.dll has to be
            // present for the load to succeed.
            File.WriteAllText(settings, "<configuration><appSettings><add key=\"ProgrammingPointsAssembly\" value=\"PeldaRo.dll\" />" +
                "<add key=\"CustomizationPath\" value=\"" + Path.GetDirectoryName(typeof(GalvaBexTests).Assembly.Location) + "\" /></appSettings></configuration>");
            clsApplicationConfiguration config = new clsApplicationConfiguration(settings);

            AProgrammingPoints points = ProgrammingPointsHelper.CreateProgrammingPoints(config, config.CustomizationPath);
            // Fails early with a clear reason if some other programming-points implementation was
            // picked up instead of PeldaRo.
            Assert.Equal("PeldaRo", points.GetType().Assembly.GetName().Name);
            return points.GetCustomUIFrameworkInstance();
        }

        [Fact]
        public void DateRangeModuleFillsItsRegionWithTheUserFromTheScreen()
        {
            Guid user = Guid.NewGuid();
            using (Panel host = new Panel())
            {
                // The UserID passed in the parameters is what the module is expected to expose as
                // CurrentUserId.
                IRegionWrapper region = Start().LoadCustomRegion(host, "DatePanelRegion", new ResourceSchedulingCustomUIParameters { UserID = user });

                // Assert.Single requires exactly one module in the region and exactly one control
                // added to the host panel.
                var module = Assert.IsType<GalvaBex.ResourceScheduling.DateRangeControlModule>(Assert.Single(region.Modules));
                Assert.Equal(user, module.CurrentUserId);
                Assert.IsType<GalvaBex.ResourceScheduling.DateRangeControl>(Assert.Single(host.Controls.Cast<Control>()));
                // Assert.Same checks that the module was given the region's own event aggregator
                // instance.
                Assert.Same(region.RegionEventAggregator, module.RegionEventAggregator);
            }
        }

        [Fact]
        public void CashDepositRulesModuleTakesThePayTermsAndRejectsAMissingConnection()
        {
            using (Panel host = new Panel())
            {
                // With a pay-terms ID and a non-empty connection string, the region is expected to
                // get a single CashDepositRules control.
                Start().LoadCustomRegion(host, "pnlCustomControls", new EditPayTermsCustomUIParameters { PayTermsID = Guid.NewGuid(), SqlServerConnectionString = "Server=." });
                Assert.IsType<GalvaBex.CashDepositRules.CashDepositRules>(Assert.Single(host.Controls.Cast<Control>()));

                // An empty connection string must raise exactly System.Exception, because
                // Assert.Throws does not accept derived exception types.
                Assert.Throws<Exception>(() => Start().LoadCustomRegion(new Panel(), "pnlCustomControls",
                    new EditPayTermsCustomUIParameters { SqlServerConnectionString = string.Empty }));
            }
        }

        [Fact]
        public void UnmappedRegionGetsNothing()
        {
            // A region name with no mapping returns null rather than throwing, even when the
            // parameters are null.
            Assert.Null(Start().LoadCustomRegion(new Panel(), "pnlCustomSplash", null));
        }
    }
}
