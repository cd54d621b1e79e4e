using System.Collections.Generic;

namespace ZALDETIA.AutoloaderLib.Shared.DatabaseAccessLibrary
{
    /// <summary>A PK vendor's client database on this machine: to be updated by its version sets, or deleted.</summary>
    public class PKVendorAutoloaderInformation
    {
        public PKVendorInfo PKVendorInfoFromWebServices { get; set; } = new PKVendorInfo();

        public bool DeleteLocalPKVendorClientsDB { get; set; }

        public List<VersionsSet> LocalDBVersionInformation { get; set; } = new List<VersionsSet>();
    }
}
