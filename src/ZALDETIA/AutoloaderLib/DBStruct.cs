using System.Collections.Generic;

namespace ZALDETIA.AutoloaderLib
{
    /// <summary>A database the update integrates or downloads.</summary>
    public class DBStruct
    {
        public string DBName { get; set; }

        /// <summary>The whole database file is downloaded anew.</summary>
        public bool DownloadNewDB { get; set; }

        public List<DBTable> alTables { get; set; } = new List<DBTable>();
    }
}
