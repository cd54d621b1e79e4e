using System;
using System.Linq;
using System.Windows.Forms;
using ResourceScheduling.CustomUI;
using Xunit;
using ZALDETIA.CustomUIFramework.Regions;
using ZALDETIA.ParadigmPlus.RequiredDataEdit.CustomUI;

namespace ParadigmPlus.Tests
{
    /// <summary>The customer's bootstrapper (041's TelneLia.CustomBootstrapper) places GalvaBex's modules (042) in their regions.</summary>
    public class GalvaBexTests
    {
        private static TelneLia.CustomBootstrapper Start()
        {
            var bootstrapper = new TelneLia.CustomBootstrapper();
            bootstrapper.Initialize();
            return bootstrapper;
        }

        [Fact]
        public void DateRangeModuleFillsItsRegionWithTheUserFromTheScreen()
        {
            Guid user = Guid.NewGuid();
            using (Panel host = new Panel())
            {
                IRegionWrapper region = Start().LoadCustomRegion(host, "DatePanelRegion", new ResourceSchedulingCustomUIParameters { UserID = user });

                var module = Assert.IsType<GalvaBex.ResourceScheduling.DateRangeControlModule>(Assert.Single(region.Modules));
                Assert.Equal(user, module.CurrentUserId);
                Assert.IsType<GalvaBex.ResourceScheduling.DateRangeControl>(Assert.Single(host.Controls.Cast<Control>()));
                Assert.Same(region.RegionEventAggregator, module.RegionEventAggregator);
            }
        }

        [Fact]
        public void CashDepositRulesModuleTakesThePayTermsAndRejectsAMissingConnection()
        {
            using (Panel host = new Panel())
            {
                Start().LoadCustomRegion(host, "pnlCustomControls", new EditPayTermsCustomUIParameters { PayTermsID = Guid.NewGuid(), SqlServerConnectionString = "Server=." });
                Assert.IsType<GalvaBex.CashDepositRules.CashDepositRules>(Assert.Single(host.Controls.Cast<Control>()));

                Assert.Throws<Exception>(() => Start().LoadCustomRegion(new Panel(), "pnlCustomControls",
                    new EditPayTermsCustomUIParameters { SqlServerConnectionString = string.Empty }));
            }
        }

        [Fact]
        public void UnmappedRegionGetsNothing()
        {
            Assert.Null(Start().LoadCustomRegion(new Panel(), "pnlCustomSplash", null));
        }
    }
}
