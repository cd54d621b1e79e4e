using System.Collections.Generic;

namespace ZALDETIA.View
{
    /// <summary>
    /// A column a view shows: its name in the program (BackendName), its database column and table,
    /// and the filters on it (any one of which lets a row through).
    /// </summary>
    public class ViewField
    {
        public ViewField()
        {
            BackendName = "";
            DBColumnName = "";
            Filters = new List<ViewFieldFilter>();
        }

        public string BackendName { get; set; }
        public string DBColumnName { get; set; }
        public ViewFieldDBTable DBTable { get; set; }
        public List<ViewFieldFilter> Filters { get; set; }
    }
}
