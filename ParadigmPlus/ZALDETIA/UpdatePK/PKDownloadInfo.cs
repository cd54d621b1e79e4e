using System;
using System.Collections.Generic;

namespace ZALDETIA.UpdatePK
{
    /// <summary>
    /// A catalogue (PK) version to download for a configurator: the version itself, or a version
    /// it depends on for some brands.
    /// </summary>
    public class PKDownloadInfo
    {
        public int PKNumber { get; set; }
        public Guid ConfiguratorID { get; set; }
        public bool IsDependency { get; set; }
        public List<int> Brands { get; set; }
        /// <summary>The version's files the update service lists (FillPKVersionData); null until asked.</summary>
        public ZALDETIA.AutoloaderLib.FileStructList Files { get; set; }
    }
}
