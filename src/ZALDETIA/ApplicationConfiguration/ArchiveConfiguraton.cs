// Missing type of the server data layer (part 048), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.ApplicationConfiguration
{
    /// <summary>Where archived quotes are kept: the live and the archive server and database.</summary>
    public class ArchiveConfiguraton
    {
        public string SourceServerName { get; set; }
        public string BraberenDatabase { get; set; }
        public string ArchiveServerName { get; set; }
        public string ArchiveBraberenDatabase { get; set; }
        public string ArchiveConnectionString { get; set; }
    }
}
