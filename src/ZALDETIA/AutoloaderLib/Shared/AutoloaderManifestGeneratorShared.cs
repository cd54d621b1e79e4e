using System.Collections.Generic;

namespace ZALDETIA.AutoloaderLib.Shared
{
    /// <summary>What the manifest generator and the autoloader agree on.</summary>
    public static class AutoloaderManifestGeneratorShared
    {
        /// <summary>
        /// Files of older configurators that are obsolete; the autoloader deletes them from the
        /// program folder and the configurator folders when DeleteObsoleteFiles is set.
        /// </summary>
        public static IEnumerable<string> GetConfiguratorFilesToDelete()
        {
            yield return "Configurator.chm";
            yield return "Configurator.chi";
            yield return "conf_help.dll";
        }
    }
}
