using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using ZALDETIA.CustomUIFramework.Events;
using ZALDETIA.CustomUIFramework.Modularity;
using ZALDETIA.CustomUIFramework.Regions;
using ZALDETIA.CustomUIFramework.Utilities;

namespace ZALDETIA.CustomUIFramework
{
    /// <summary>
    /// A customer's UI framework: fills named regions of the program's forms with its own controls.
    /// The customer's bootstrapper maps modules (assembly and class name) to region names; a region
    /// that is loaded gets an instance of each module mapped to it, whose view is placed on the host.
    /// </summary>
    public abstract class ABootstrapper
    {
        private readonly ModuleRegionMapCatalog m_oModuleRegionMapCatalog = new ModuleRegionMapCatalog();
        private readonly IEventAggregator m_oGlobalEventAggregator = new EventAggregator();

        /// <summary>Whether the framework traces what it loads; on until the customer turns it off.</summary>
        public bool EnableLogging { get; set; } = true;

        /// <summary>The mappings of modules to the regions they fill.</summary>
        public ModuleRegionMapCatalog ModuleRegionMapCatalog
        {
            get { return m_oModuleRegionMapCatalog; }
        }

        /// <summary>The aggregator shared by every region this framework loads.</summary>
        public IEventAggregator GlobalEventAggregator
        {
            get { return m_oGlobalEventAggregator; }
        }

        /// <summary>Builds the module-to-region catalog.</summary>
        public virtual void Initialize()
        {
            ConfigureModuleRegionMapCatalog();
            Log("Custom UI framework initialized with {0} mapping(s).", m_oModuleRegionMapCatalog.Mappings.Count);
        }

        /// <summary>Adds the mappings; the base framework maps none.</summary>
        protected virtual void ConfigureModuleRegionMapCatalog()
        {
        }

        /// <summary>
        /// Fills the panel with the customer's region of that name; null when no module is mapped
        /// to it. Context is handed to each module as its initialization arguments.
        /// </summary>
        public virtual IRegionWrapper LoadCustomRegion(Panel Host, string RegionName, object Context)
        {
            List<ModuleRegionMap> lMaps = m_oModuleRegionMapCatalog.GetMappings(RegionName);
            if (lMaps.Count == 0)
            {
                return null;
            }
            RegionWrapper oRegion = new RegionWrapper(RegionName, new EventAggregator());
            foreach (ModuleRegionMap oMap in lMaps)
            {
                IModule oModule = CreateModule(oMap.ModuleInfo);
                oModule.Initialize(new ModuleInitializationInfo(Context, oRegion.RegionEventAggregator, m_oGlobalEventAggregator));
                oRegion.Modules.Add(oModule);
                if (Host != null && oModule.View != null)
                {
                    Control oControl = ViewHostHelper.GetHostControl(oModule.View);
                    oControl.Dock = DockStyle.Fill;
                    Host.Controls.Add(oControl);
                }
                Log("Module {0} ({1}) loaded into region {2}.", oMap.ModuleInfo.ClassName, oMap.ModuleInfo.AssemblyName, RegionName);
            }
            return oRegion;
        }

        /// <summary>
        /// Loads the module's assembly by name (from beside the customer's bootstrapper when it is there, as the
        /// customisation folder of the settings may be another than the program's) and creates its class.
        /// </summary>
        protected virtual IModule CreateModule(ModuleInfo Info)
        {
            string sFile = Path.Combine(Path.GetDirectoryName(GetType().Assembly.Location), Info.AssemblyName + ".dll");
            Assembly oAssembly = File.Exists(sFile) ? Assembly.LoadFrom(sFile) : Assembly.Load(Info.AssemblyName);
            Type oType = oAssembly.GetType(Info.ClassName, true);
            return (IModule)Activator.CreateInstance(oType, true);
        }

        private void Log(string Format, params object[] Args)
        {
            if (EnableLogging)
            {
                Trace.WriteLine(string.Format(Format, Args), "CustomUIFramework");
            }
        }
    }
}
