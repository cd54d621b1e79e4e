// Absent from the first commit; written in its plainest form from PreferenceResetModule, its only caller.
using System.Windows.Forms;
using ZALDETIA.CommonLibrary.Preferences;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.CustomUIFramework.Modularity;
using ZALDETIA.CustomUIFramework.Views;

namespace GalvaBex.Views
{
    /// <summary>The view the preference reset module puts in the preferences screen's custom region.</summary>
    public class PreferenceResetView : UserControl, IView
    {
        private string m_sViewName;

        public IModule Module { get; set; }

        public string ViewName
        {
            get { return string.IsNullOrEmpty(m_sViewName) ? Name : m_sViewName; }
            set { m_sViewName = value; }
        }

        public clsQuotation Quote { get; set; }

        public clsPreferencesList Preferences { get; set; }

        public TabControl PrefTabControl { get; set; }

        public void Initialize()
        {
            Name = "PreferenceResetView";
        }
    }
}
