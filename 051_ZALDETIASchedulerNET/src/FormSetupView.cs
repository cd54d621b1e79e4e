using System.Windows.Forms;
using ZALDETIA.User;
using ZALDETIA.View;

namespace ZALDETIA.SchedulerNET
{
    /// <summary>
    /// Shows a view's fields with their tables and filters.
    /// </summary>
    public class FormSetupView : Form
    {
        public FormSetupView(IView View, BaseDataAccess DataAccess, clsUser User, bool NewView, ViewTypes ViewType)
        {
            Width = 480;
            Height = 320;
            ListView lvFields = new ListView { Dock = DockStyle.Fill, View = System.Windows.Forms.View.Details, FullRowSelect = true };
            lvFields.Columns.Add("Field", 150);
            lvFields.Columns.Add("Table", 120);
            lvFields.Columns.Add("Filters", 180);
            foreach (ViewField oField in View.Fields)
            {
                string sFilters = "";
                foreach (ViewFieldFilter oFilter in oField.Filters)
                    sFilters += (sFilters.Length > 0 ? " or" : "") + oFilter.ToString();
                lvFields.Items.Add(new ListViewItem(new string[] { oField.BackendName, oField.DBTable.ToString(), sFilters }));
            }
            Button btnClose = new Button { Text = "&Close", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
            Controls.Add(lvFields);
            Controls.Add(btnClose);
            CancelButton = btnClose;
        }
    }
}
