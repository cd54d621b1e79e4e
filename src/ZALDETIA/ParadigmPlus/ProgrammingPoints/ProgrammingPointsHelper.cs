using System;
using System.IO;
using System.Linq;
using System.Reflection;

using ZALDETIA.ApplicationConfiguration;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>
    /// Creates the programming points: the customisation assembly named by the settings
    /// (ProgrammingPointsAssembly, looked for in the given folder) when there is one, else the
    /// defaults.
    /// </summary>
    public static class ProgrammingPointsHelper
    {
        public static AProgrammingPoints CreateProgrammingPoints(clsApplicationConfiguration AppConfig, string CustomAssemblyPath)
        {
            if (AppConfig != null && !string.IsNullOrEmpty(AppConfig.ProgrammingPointsAssembly))
            {
                string sFile = Path.Combine((CustomAssemblyPath ?? string.Empty).Replace('\\', Path.DirectorySeparatorChar), AppConfig.ProgrammingPointsAssembly);
                if (File.Exists(sFile))
                {
                    Type oType = Assembly.LoadFrom(sFile).GetTypes()
                        .FirstOrDefault(t => !t.IsAbstract && typeof(AProgrammingPoints).IsAssignableFrom(t));
                    if (oType != null)
                    {
                        return (AProgrammingPoints)Activator.CreateInstance(oType);
                    }
                }
            }
            return new DefaultProgrammingPoints();
        }

        /// <summary>The programming points when no customisation is installed.</summary>
        private sealed class DefaultProgrammingPoints : AProgrammingPoints
        {
        }
    }
}
