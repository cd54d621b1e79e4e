// Missing type written from its callers (the customer programming points PeldaRo, part 041).
using System.Windows.Forms;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>Columns of the program's search result grids.</summary>
    public static class DataGridViewHelper
    {
        /// <summary>A text column bound to the result field Name, with the header text, shown in the standard view only when asked.</summary>
        public static DataGridViewColumn MakeTextColumn(string Name, string HeaderText, bool Visible)
        {
            return new DataGridViewTextBoxColumn
            {
                Name = Name,
                DataPropertyName = Name,
                HeaderText = HeaderText,
                Visible = Visible,
                ReadOnly = true,
                SortMode = DataGridViewColumnSortMode.Automatic
            };
        }
    }
}
