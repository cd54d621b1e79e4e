// Missing type of the server data layer (part 048), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>A table that quotes are archived from and restored to, with its comma-separated column list.</summary>
    public class TableToArchive
    {
        public string TableName { get; set; }
        public string ColumnList { get; set; }
        public bool HasIdentityColumn { get; set; }

        /// <summary>
        /// The column list without one column, each column prefixed with "Alias." when an alias is
        /// given: "ID,LineItemID,LineItemIDInt" less LineItemIDInt with alias A is "A.ID,A.LineItemID".
        /// </summary>
        public string GetColumnListWithExclusion(string ExcludedColumn, string Alias)
        {
            List<string> columns = new List<string>();
            foreach (string column in ColumnList.Split(','))
            {
                string name = column.Trim();
                if (name.Length == 0 || string.Equals(name, ExcludedColumn, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                columns.Add(string.IsNullOrEmpty(Alias) ? name : Alias + "." + name);
            }
            return string.Join(",", columns);
        }
    }
}
