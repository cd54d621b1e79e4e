// Absent from the first commit; written in its plainest form from CustomSearchFilterControlModule, its only caller.
using System.Windows.Forms;
using ZALDETIA.CustomUIFramework.Modularity;
using ZALDETIA.CustomUIFramework.Views;

namespace GalvaBex.ResourceScheduling
{
    /// <summary>The view of the resource scheduling screen's custom search filter region.</summary>
    public class CustomSearchFilterControl : UserControl, IView
    {
        private string m_sViewName;

        public IModule Module { get; set; }

        public string ViewName
        {
            get { return string.IsNullOrEmpty(m_sViewName) ? Name : m_sViewName; }
            set { m_sViewName = value; }
        }
    }
}
