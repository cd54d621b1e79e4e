using System.Collections.Generic;

namespace ZALDETIA.AutoloaderLib.Shared.DatabaseAccessLibrary
{
    /// <summary>One step of a local database's schema update: from a version to the next, with its scripts.</summary>
    public class VersionsSet
    {
        public int FromVersion { get; set; }

        public int ToVersion { get; set; }

        public List<string> Scripts { get; set; } = new List<string>();
    }
}
