using System;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// One installed configurator (product catalogue engine) and the catalogue (PK) version it runs.
    /// ConfiguratorType holds a ConfiguratorTypes value as a number.
    /// </summary>
    public class ConfiguratorStruct
    {
        public Guid ConfiguratorID { get; set; }
        public string ConfiguratorName { get; set; }
        public int ConfiguratorType { get; set; }
        public string AssemblyName { get; set; }
        public string ClassName { get; set; }
        public int PKVersion { get; set; }
        /// <summary>The catalogue version's preferences XML.</summary>
        public string Preferences { get; set; }
        public DateTime LastUpdateCheck { get; set; }
        /// <summary>Hours between update checks.</summary>
        public int TTL { get; set; }
        public int VersionNumber { get; set; }
        public Guid Version { get; set; }
        public string WorkingPath { get; set; }
        public int IncrementalPKType { get; set; }
        public int CompiledPKDLLType { get; set; }
        public int LocalDataAccessType { get; set; }
        public string PKVersionXML { get; set; }
        /// <summary>PK version of each brand, by brand ID.</summary>
        public System.Collections.Generic.Dictionary<int, int> BrandPKVersionInformation { get; set; }
        public System.Collections.Generic.List<int> BrandIDs { get; set; }
        public string GlobalChanges { get; set; }
        public string GlobalChangesSeries { get; set; }
    }
}
