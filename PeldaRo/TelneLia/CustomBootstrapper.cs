/*
 * Configures application startup by extending ABootstrapper, turning logging off and registering
 * which UI module classes go into which named regions. Each registration pairs a ModuleInfo
 * (module name, assembly and fully qualified class name) with a region name and adds it to
 * ModuleRegionMapCatalog. Initialize sets its flag before calling the base, and the catalog
 * override calls the base before adding its own mappings.
 */
using ZALDETIA.CustomUIFramework;
using ZALDETIA.CustomUIFramework.Modularity;

namespace TelneLia
{
    /// <summary>
    /// Startup bootstrapper whose only changes to the base class are the logging switch and the
    /// extra module-to-region mappings.
    /// </summary>
    class CustomBootstrapper : ABootstrapper
    {
        public override void Initialize()
        {
            // Assigned before base.Initialize so the base initialization already sees logging
            // switched off.
            EnableLogging = false;
            base.Initialize();
        }

        protected override void ConfigureModuleRegionMapCatalog()
        {
            // Keeps whatever mappings the base class configures; the six mappings below are added
            // after them.
            base.ConfigureModuleRegionMapCatalog();

            // The cash deposit rules module comes from the GalvaBex assembly and is placed in the
            // pnlCustomControls region.
            ModuleInfo _mod = new ModuleInfo()
            {
                ModuleName = "GalvaBex.CashDepositRules",
                AssemblyName = "GalvaBex",
                ClassName = "GalvaBex.CashDepositRules.CashDepositRulesModule"
            };

            ModuleRegionMapCatalog.AddMapping(
                 new ModuleRegionMap()
                 {
                     ModuleInfo = _mod,
                     RegionName = "pnlCustomControls"
                 });

            // Three modules share the module name "GalvaBex.ResourceScheduling"; they differ
            // only by class and target region.
            ModuleInfo _modSro = new ModuleInfo()
            {
                ModuleName = "GalvaBex.ResourceScheduling",
                AssemblyName = "GalvaBex",
                ClassName = "GalvaBex.ResourceScheduling.CustomUserShippingControlModule"
            };
            // The region name matches the short class name, as it does for the search filter
            // module further down.
            ModuleRegionMapCatalog.AddMapping(
            new ModuleRegionMap()
            {
                ModuleInfo = _modSro,
                RegionName = "CustomUserShippingControlModule"
            });

            // Unlike its two siblings, this module's region name is not taken from its class name.
            ModuleInfo _modDateRangeControl = new ModuleInfo()
            {
                ModuleName = "GalvaBex.ResourceScheduling",
                AssemblyName = "GalvaBex",
                ClassName = "GalvaBex.ResourceScheduling.DateRangeControlModule"
            };
            ModuleRegionMapCatalog.AddMapping(
            new ModuleRegionMap()
            {
                ModuleInfo = _modDateRangeControl,
                RegionName = "DatePanelRegion"
            });

            ModuleInfo _modCustomSearchFilterControl = new ModuleInfo()
            {
                ModuleName = "GalvaBex.ResourceScheduling",
                AssemblyName = "GalvaBex",
                ClassName = "GalvaBex.ResourceScheduling.CustomSearchFilterControlModule"
            };
            ModuleRegionMapCatalog.AddMapping(
            new ModuleRegionMap()
            {
                ModuleInfo = _modCustomSearchFilterControl,
                RegionName = "CustomSearchFilterControlModule"
            });
            // This module loads from its own assembly, MullJoineryConfigurator, so that assembly
            // must be present at startup, unlike the others which come from GalvaBex.
            ModuleInfo _modMullJoineryPanel = new ModuleInfo()
            {
                ModuleName = "GalvaBex.MullJoineryConfigurator",
                AssemblyName = "MullJoineryConfigurator",
                ClassName = "GalvaBex.MullJoineryConfigurator.MullJoineryButtonModule"
            };

            // Places the mull joinery button module in the stkMullPanel region.
            ModuleRegionMapCatalog.AddMapping(
                 new ModuleRegionMap()
                 {
                     ModuleInfo = _modMullJoineryPanel,
                     RegionName = "stkMullPanel"
                 });

            // Registered under the module name GalvaBex.Modules and shown in the
            // CustomPreferencesDisplay region.
            ModuleInfo _modPreferenceResetModule = new ModuleInfo()
            {
                ModuleName = "GalvaBex.Modules",
                AssemblyName = "GalvaBex",
                ClassName = "GalvaBex.Modules.PreferenceResetModule"
            };

            ModuleRegionMapCatalog.AddMapping(
                 new ModuleRegionMap()
                 {
                     ModuleInfo = _modPreferenceResetModule,
                     RegionName = "CustomPreferencesDisplay"
                 });
        }
    }
}
