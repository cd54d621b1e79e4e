using System.Collections.Generic;

namespace ZALDETIA.AutoloaderLib
{
    /// <summary>A table of a database the update integrates, with the XML files of its rows.</summary>
    public class DBTable
    {
        public string TableName { get; set; }

        public List<string> alXMLFiles { get; set; } = new List<string>();
    }
}
